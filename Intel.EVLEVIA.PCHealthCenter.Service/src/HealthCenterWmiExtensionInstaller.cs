/*
 * Declares an installer that takes all its behavior from WmiExtensionInstallerBase and adds no
 * members of its own.
 */
using System.ComponentModel.Composition;
using Intel.EVLEVIA.Common;
using System.ServiceProcess;
using Intel.EVLEVIA.PCHealthCenter.Common;

namespace Intel.EVLEVIA.PCHealthCenter.Service
{
	public class HealthCenterWmiExtensionInstaller : WmiExtensionInstallerBase
	{
		/// <summary>
		/// The empty body means construction only runs the base class's parameterless constructor.
		/// </summary>
		public HealthCenterWmiExtensionInstaller()
		{
		}
	}
}
