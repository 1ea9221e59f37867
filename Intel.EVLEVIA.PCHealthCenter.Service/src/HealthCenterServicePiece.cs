using System.ComponentModel.Composition;
using Intel.EVLEVIA.Common.Contracts;

namespace Intel.EVLEVIA.PCHealthCenter.Service
{
	/// <summary>
	/// Links the host's service lifecycle to the PC health center.
	/// </summary>
	[Export(typeof(ServicePiece))]
	class HealthCenterServicePiece : ServicePiece
	{
		[Import]
		private IHealthCenter _healthCenter;

		public override void Start()
		{
			_healthCenter.HealthCenterStart();
		}

		public override void Stop()
		{
			_healthCenter.HealthCenterStop();
		}
	}
}
