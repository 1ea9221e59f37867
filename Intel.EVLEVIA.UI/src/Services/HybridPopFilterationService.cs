/*
 * Suppresses or restores tray balloon tips for each application while a configured deskband is
 * shown. When the hybrid settings are complete, the constructor creates a COM object from a fixed
 * CLSID and starts a timer. Each tick asks that object whether the deskband with the configured
 * class id is shown. When it becomes shown, source filters on the shared
 * NotificationMessagesFilter are set from each application's ShowPopup flag. When it is hidden
 * again, every source goes back to the lowest severity. A COM failure disposes the service, which
 * stops further checks.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Timers;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI.Services
{
	public sealed class HybridPopFilterationService : IDisposable
	{
		private Timer _timer;
		private HybridCommonSettingData _hybridSettings;
		private NotificationMessagesFilter _messageFilter;
		private ITrayDeskband _trayDeskBand;
		private Type _trayDeskbandType;
		private Guid _deskbandGuid;
		/// <summary>
		/// Records the last observed deskband state, so the filters change only when that state
		/// changes.
		/// </summary>
		private bool _isActive;
		private ServiceManager.Common.ServiceManager _serviceManager;

		public HybridPopFilterationService(NotificationMessagesFilter messageFilter)
		{
			if (!HybridCommonSettingData.FileExists)
			{
				// Each early return leaves _timer null, so the service stays inert and Dispose has
				// nothing to stop.
				return;
			}
			_hybridSettings = HybridCommonSettingData.Load();
			if (_hybridSettings == null || _hybridSettings.HybridSoftware == null ||
				_hybridSettings.HybridFiltering == null ||
				_hybridSettings.HybridFiltering.HybridApplicationFilterings == null)
			{
				return;
			}
			if (_hybridSettings.HybridSoftware.ComClassId == Guid.Empty ||
				_hybridSettings.HybridSoftware.Timeout <= 0)
			{
				return;
			}

			try
			{
				_trayDeskbandType = Type.GetTypeFromCLSID(new Guid("E6442437-6C68-4f52-94DD-2CFED267EFB9"));
				_trayDeskBand = (ITrayDeskband) Activator.CreateInstance(_trayDeskbandType);
			}
			catch (Exception ex)
			{
				EvleviaLogger.Instance.Error(ex, SupportInfo.HybridPopupFilterationFails);
				// Releases whatever was created so far and leaves the service without a timer.
				Dispose();
				return;
			}
			_isActive = false;
			_serviceManager = new ServiceManager.Common.ServiceManager();
			_messageFilter = messageFilter;
			// Timeout is in seconds, so a Timeout of 5 gives a 5000 ms interval.
			_timer = new Timer(_hybridSettings.HybridSoftware.Timeout*1000);
			_timer.Elapsed += CheckSimpleTab;
			_timer.Enabled = true;
		}

		private void CheckSimpleTab(object sender, ElapsedEventArgs e)
		{
			if (IsSimpleTabActive())
			{
				if (!_isActive)
				{
					SetPopNotification();
					_isActive = true;
				}
			}
			else
			{
				if (_isActive)
				{
					ResetPopFilteration();
					_isActive = false;
				}
			}
		}

		private bool IsSimpleTabActive()
		{
			try
			{
				_deskbandGuid = _hybridSettings.HybridSoftware.ComClassId;
				// S_OK means the deskband is shown and S_FALSE means it is not. Any other code is
				// logged and treated as not shown.
				var result = (HRESLUT)_trayDeskBand.IsDeskBandShown(ref _deskbandGuid);
				switch (result)
				{
					case HRESLUT.S_OK:
						return true;
					case HRESLUT.S_FALSE:
						return false;
					default:
						ReportError(result);
						return false;
				}
			}
			catch (Exception ex)
			{
				EvleviaLogger.Instance.Error(ex, SupportInfo.HybridPopupFilterationFails);
				// Disposing stops the timer. Returning false here also resets the filters on this
				// tick if they were active.
				Dispose();
				return false;
			}
		}

		private void SetPopNotification()
		{
			var hybridApps = _hybridSettings.HybridFiltering.HybridApplicationFilterings;
			foreach (var application in _serviceManager.ApplicationsState())
			{
				// Applications missing from the settings get the lowest level. Listed ones get the
				// lowest level when ShowPopup is set and the highest otherwise.
				var currentApp = hybridApps.Find(app => app.ApplicationId == application.ApplicationId);
				if (currentApp == null)
				{
					_messageFilter.SetSourceFilter(application.ApplicationId, MinSeverityLevel);
					continue;
				}
				var selectedApplicationSevirity = currentApp.ShowPopup ? MinSeverityLevel : MaxSeverityLevel;
				_messageFilter.SetSourceFilter(application.ApplicationId, selectedApplicationSevirity);
			}

			//Set Filteration on Service Manager
			var serviceManager =
				hybridApps.Find(app => app.ApplicationId == Intel.EVLEVIA.ServiceManager.Common.ServiceManager.ApplicationId);
			if (serviceManager == null)
			{
				_messageFilter.SetSourceFilter(Intel.EVLEVIA.ServiceManager.Common.ServiceManager.ApplicationId, MinSeverityLevel);
				return;
			}
			var selectedSevirity = serviceManager.ShowPopup ? MinSeverityLevel : MaxSeverityLevel;
			_messageFilter.SetSourceFilter(Intel.EVLEVIA.ServiceManager.Common.ServiceManager.ApplicationId, selectedSevirity);
		}

		private void ResetPopFilteration()
		{
			foreach (var app in _serviceManager.ApplicationsState())
			{
				_messageFilter.SetSourceFilter(app.ApplicationId, MinSeverityLevel);
			}
			_messageFilter.SetSourceFilter(Intel.EVLEVIA.ServiceManager.Common.ServiceManager.ApplicationId, MinSeverityLevel);
		}

		private SeverityLevel MaxSeverityLevel
		{
			get
			{
				try
				{
					// Takes the largest underlying value of SeverityLevel. If enumerating the
					// values fails, it logs the error and falls back to Error.
					return
						(SeverityLevel)
						Enum.GetValues(typeof (SeverityLevel)).Cast<int>().Max();
				}
				catch (Exception ex)
				{
					EvleviaLogger.Instance.Error(ex);
					return SeverityLevel.Error;
				}
			}
		}

		private SeverityLevel MinSeverityLevel
		{
			get
			{
				try
				{
					// Takes the smallest underlying value of SeverityLevel. If enumerating the
					// values fails, it logs the error and falls back to DontCare.
					return
						(SeverityLevel)
						Enum.GetValues(typeof (SeverityLevel)).Cast<int>().Min();
				}
				catch (Exception ex)
				{
					EvleviaLogger.Instance.Error(ex);
					return SeverityLevel.DontCare;
				}
			}
		}

		private void ReportError(HRESLUT result)
		{
			var errorMsg = string.Format(SupportInfo.CheckSimpleTabError, result);
			EvleviaLogger.Instance.Error(errorMsg);
		}

		/// <summary>
		/// Can run from a failed creation or check and again from the owner. The timer is disabled
		/// before disposal so no further ticks run.
		/// </summary>
		public void Dispose()
		{
			try
			{
				if (_trayDeskBand != null && Marshal.IsComObject(_trayDeskBand))
				{
					Marshal.ReleaseComObject(_trayDeskBand);
				}
				if (_timer != null)
				{
					_timer.Enabled = false;
					_timer.Dispose();
				}
			}
			catch (Exception ex)
			{
				EvleviaLogger.Instance.Error(ex);
			}
		}
	}
}
