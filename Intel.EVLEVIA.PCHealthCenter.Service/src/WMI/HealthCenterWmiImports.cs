using System.ComponentModel.Composition;

namespace Intel.EVLEVIA.PCHealthCenter.Service.WMI
{
	/// <summary>
	/// The health center, handed by the composition container to the WMI classes, which can't be
	/// given it themselves.
	/// </summary>
	[Export]
	public sealed class HealthCenterWmiImports
	{
		public IHealthCenter HealthCenter { get; private set; }

		[ImportingConstructor]
		public HealthCenterWmiImports(IHealthCenter healthCenter)
		{
			HealthCenter = healthCenter;
		}
	}
}
