/*
 * Runs the tray icon of the desktop UI. The constructor first loads the three status icons,
 * falling back to the built-in resources. When ToastLauncher.win8 is set, it also launches and
 * watches a separate toast process. It then builds the Exit/Open menu and starts a message
 * watcher. Each watched message updates a per-application severity map that picks the icon, and
 * its mapped notification type decides whether it becomes a balloon tip, a USB unblock request or
 * an update-available event. _messagesFilter, which gates the balloon tips, is shared with a
 * HybridPopFilterationService that can retune it at any time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.Security.Authenticode;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.UI.Services;
using Intel.EVLEVIA.UI.Views;
using Intel.EVLEVIA.Utils;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;

namespace Intel.EVLEVIA.UI
{

	/// <summary>
	/// Owns the NotifyIcon, the watcher, the hybrid service and the three icons, and releases them
	/// in Dispose.
	/// </summary>
	internal sealed class NotificationIcon : IDisposable
	{
		/// <summary>
		/// Each event is raised with no arguments, except UsbUnblockRequestMessageArrived. Raising
		/// checks for subscribers first, so an event with none attached is simply skipped.
		/// </summary>
		public event NotificationIconDoubleClickHandler DoubleClick;
		public event NotificationIconClickHandler ExitClick;
		public event NotificationIconClickHandler OpenApplicationClick;
		public event NotificationIconClickHandler CheckUpdateClick;
		public event NotificationIconUsbUnblockRequestMessageArrivedHandler UsbUnblockRequestMessageArrived;
		public event NotificationIconUpdateAvailableMessageArrivedHandler UpdateAvailableMessageArrived;

		// 30 sec as default for balloon tip tiomeout
		private const int DefaultBalloonTipTimeout = 30000;
		// 4 sec as minimal time between showing ToolTips to user
		private const int MinimalBalloonTipTimeoutShowUp = 4000;

		/// <summary>
		/// Returns null once Dispose has run.
		/// </summary>
		public NotifyIcon NotifyIcon
		{
			get
			{
				return _notifyIcon;
			}
		}

		public static int CheckForUpdateIndex = 2;

        private NotifyIcon _notifyIcon;
		/// <summary>
		/// Decides which balloon tips appear, by application, event id and severity. The
		/// constructor hides NewFilterDataAvailable, and the hybrid service changes per-source
		/// levels on its own timer.
		/// </summary>
		private readonly Intel.EVLEVIA.ServiceManager.Common.NotificationMessagesFilter _messagesFilter = new Intel.EVLEVIA.ServiceManager.Common.NotificationMessagesFilter();

		/// <summary>
		/// Used only by UpdateIcon, which always passes event id 0, to decide whether a source's
		/// severity may colour the icon.
		/// </summary>
		private readonly Intel.EVLEVIA.ServiceManager.Common.NotificationMessagesFilter _iconFilter = new Intel.EVLEVIA.ServiceManager.Common.NotificationMessagesFilter();

		private Intel.EVLEVIA.ServiceManager.Common.MessageEventWatcherImpl _watcher;
		/// <summary>
		/// Holds the latest severity per application id. UpdateKnownSources replaces it whole, and
		/// each watched message overwrites one entry.
		/// </summary>
		private Dictionary<Guid, Intel.EVLEVIA.ServiceManager.Common.SeverityLevel> _knownSources;

		private readonly HybridPopFilterationService _hybridPopFilterationService;
		private readonly Icon _okIcon;
		private readonly Icon _warningIcon;
		private readonly Icon _errorIcon;
		private readonly ToastCommon _notificationInfo;

		public NotificationIcon()
		{
			_okIcon = Properties.Resources.TrayIcon;
			_warningIcon = Properties.Resources.TrayIcon_yellow;
			_errorIcon = Properties.Resources.TrayIcon_red;

			bool isSettingFileEmpty;
			// An empty settings file keeps the resource icons. All three overrides share one try
			// block, so if the warning icon fails to load, the success override already set stays
			// and the error icon keeps its default.
			var tmp = UiSettingsData.Load(out isSettingFileEmpty);
			if (!isSettingFileEmpty)
			{
				try
				{
					if (tmp.TrayIconSuccess != null)
					{
						_okIcon = new Icon(tmp.TrayIconSuccessOriginalString);
					}
					if (tmp.TrayIconWarning != null)
					{
						_warningIcon = new Icon(tmp.TrayIconWarningOriginalString);
					}
					if (tmp.TrayIconError != null)
					{
						_errorIcon = new Icon(tmp.TrayIconErrorOriginalString);
					}
				}
				catch (Exception e)
				{
					//unable to parse Icose - continue with rge defult one
					EvleviaLogger.Instance.Error(e);
				}
			}

			// prepare instance of toast common
			_notificationInfo = new ToastCommon();

			// ---> start ToastProcess.exe on win8 and above
			if (ToastLauncher.win8)
			{
				// Resolves "<assembly dir>\..\ToastNotifications\<TOAST_PROCESS>.exe". An empty
				// path is used if the directory cannot be determined.
				var path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty;
				var exePath = string.Format(@"..\ToastNotifications\{0}.exe", pipes.TOAST_PROCESS);
				var path2 = Path.Combine(path, exePath);
				if (File.Exists(path2))
				{
					Action<string, string> action = delegate(string message, string caption)
					{
						MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Hand);
					};
					// Any problem this reports is shown through the hand-icon message box built
					// above.
					SafeCode.TestAnyProcess(path2, action);
				}

				ToastLauncher.LaunchProcess(path2);

				// On a failed toast process this handler logs, shows a dialog only while
				// MainWindow.CloseCount is below 2, and then tears down the tray icon and the
				// application on the WPF dispatcher. It finally ends the process with exit code
				// -1.
				ToastProcessMonitor.Instance.ToastNotRunning += delegate
				{
					string message;

					message = String.Format(Intel.EVLEVIA.Common.UI.Properties.Resources.ToastNotRunning_ToastTablet, GlobalApplicationInfo.ProductName);

					EvleviaLogger.Instance.Error("Failed to start ToastNotification monitoring.");

					if (MainWindow.CloseCount < 2)
						MessageBoxView.Error(GlobalApplicationInfo.ProductName, message, false);

					Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
					{
						NotifyIcon.Dispose();
						Application.Current.Shutdown();
						System.Environment.Exit(-1);
					}));
				};

				// Monitoring starts only after the handler is attached, so a failure found at
				// start still reaches it.
				ToastProcessMonitor.Instance.StartMonitor();
			}
			// <--- end
			_notifyIcon = new NotifyIcon
				{
					Icon = _okIcon,
					Visible = true
				};
			_notifyIcon.DoubleClick += NotifyIconDoubleClick;

			// Attach a context menu.
			var contextMenu1 = new ContextMenuStrip();
			contextMenu1.Name = "TrayIconContextMenu";

			// Attach the actions to the context menu.
			var toolStripItem1 =
				new ToolStripMenuItem {AccessibleName = "Exit", Text = Intel.EVLEVIA.Common.UI.Properties.Resources.NotificationIconExit};
			var toolStripItem2 = new ToolStripMenuItem
			{
				AccessibleName = "OpenApplication",
				Text = Intel.EVLEVIA.Common.UI.Properties.Resources.NotificationIconOpenApplication
			};
			contextMenu1.Items.AddRange(new ToolStripItem[] { toolStripItem1, toolStripItem2});
			
			_notifyIcon.ContextMenuStrip = contextMenu1;

			toolStripItem1.Click += NotifyIconExitClick;
			toolStripItem2.Click += NotifyIconOpenApplicationClick;
			// NotifyIcon.Text rejects strings of 64 characters or more. Longer names are cut to 60
			// characters plus "...", so a 70-character name becomes 63 characters.
			if(GlobalApplicationInfo.ProductName.Length <  64)
				_notifyIcon.Text = GlobalApplicationInfo.ProductName;
			else
				_notifyIcon.Text = GlobalApplicationInfo.ProductName.Substring(0,60)+"...";

			// Attach a watcher.
			_watcher = new MessageEventWatcherImpl();
			// The handler is attached before Start so that no early message is lost.
			_watcher.EventArrived += WatcherEventArrived;
			_watcher.Start();
			// The hybrid service receives the same filter instance, so its changes take effect on
			// the balloon tips directly.
			_hybridPopFilterationService = new HybridPopFilterationService(_messagesFilter);

			//--> hide "NewFilterDataAvailable" by default <--
			_messagesFilter.SetEventFilter((int)MessagesId.NewFilterDataAvailable,
				SeverityLevel.Error);

			// Sets the first icon from the application states reported by the service manager.
			RefreshNotifyIconStatuses();
		}

		/// <summary>
		/// Rebuilds the severity map from the service manager and recolours the icon. Severities
		/// learned only from messages are dropped if the manager no longer reports them.
		/// </summary>
		public void RefreshNotifyIconStatuses()
		{

			UpdateKnownSources();
			UpdateIcon();
		}

		private void UpdateKnownSources()
		{
			// A fresh dictionary is created on every call. If an application id appears twice, the
			// first state is kept and the repeat is logged.
			_knownSources = new Dictionary<Guid, SeverityLevel>();

			var serviceManager = new Intel.EVLEVIA.ServiceManager.Common.ServiceManager();
			var appStates = serviceManager.ApplicationsState();
			foreach (var state in appStates)
			{
				EvleviaLogger.Instance.Verbose(state.ApplicationId.ToString() + ": " + state.ApplicationSeverityLevel);
				if (_knownSources.ContainsKey(state.ApplicationId))
				{
					EvleviaLogger.Instance.Verbose("Already contains.");
					continue;
				}
				_knownSources.Add(state.ApplicationId, state.ApplicationSeverityLevel);
			}
		}

		/// <summary>
		/// Hides and disposes the tray icon first, then stops the watcher, then disposes the hybrid
		/// service, the icons and the toast monitor.
		/// </summary>
		public void Dispose()
		{
			// ---> released-toast only
			if (ToastLauncher.win8)
			{
				ToastProcessMonitor.Instance.ShutDown();
			}
			// <--- end

			if (_notifyIcon != null)
			{
				// The icon is hidden before disposal so it leaves the notification area straight
				// away.
				_notifyIcon.Visible = false;

				var icon = _notifyIcon.Icon;
				_notifyIcon.Icon = null;
				icon.Dispose();

				_notifyIcon.Dispose();
				_notifyIcon = null;
			}
			if (_watcher != null)
			{
				_watcher.Stop();
				_watcher.Dispose();
				_watcher = null;
			}
			if (_hybridPopFilterationService != null)
				_hybridPopFilterationService.Dispose();
			if (_okIcon != null)
				_okIcon.Dispose();
			if (_warningIcon != null)
				_warningIcon.Dispose();
			if (_errorIcon != null)
				_errorIcon.Dispose();

			// ToastProcessMonitor dispose
			ToastProcessMonitor.Instance.Dispose();
		}

		private void WatcherEventArrived(EvleviaMessage evleviaMessage)
		{
			// The map is updated for every message, even UpdateAvailable. That message returns
			// before UpdateIcon, so its severity shows only at the next message or refresh.
			_knownSources[evleviaMessage.ApplicationId] = evleviaMessage.ApplicationSeverityLevel;
			EvleviaLogger.Instance.Verbose(evleviaMessage.ApplicationId.ToString() + ": " + evleviaMessage.ApplicationSeverityLevel);

			// ---> UpdateAvailable

			if (evleviaMessage.EventId == (int)MessagesId.UpdateAvailable)
			{
				// When not running as admin, an UpdateAvailable message is dropped without further
				// action.
				if (WindowsUtils.IsUserAdmin()) //---> only for save to show this in elevated mode <---
				{
					GlobalApplicationInfo.UpdateAvailable = true;
					if (UpdateAvailableMessageArrived != null)
					{
						UpdateAvailableMessageArrived();
					}
				}

				// update was invoked
				return;
			}

			// <--- end
			UpdateIcon();
			// The icon is recoloured for every non-update message, but only messages addressed to
			// the tray go further.
			if (!AlertDestinationExtensions.HasFlag(evleviaMessage.AlertDestination, AlertDestination.Tray))
			{
				return;
			}
			var notificationType = _notificationInfo.GetNotificationType((MessagesId)evleviaMessage.EventId);

			// ---> BallonTip

			if (notificationType == ToastCommon.NotificationType.BaloonTip)
			{
				if (evleviaMessage.EventId == (int)MessagesId.LaunchAgentDetailsReplyCurrent ||
					evleviaMessage.EventId == (int)MessagesId.ApplicationStarted)
				{
					if (!evleviaMessage.Message.IsTrimmedStringNullOrEmpty())
					{
						// For these two events only the text before the first '|' is shown, so
						// "Started|details" becomes "Started". Blank or whitespace-only text is
						// left as it is.
						evleviaMessage.Message = evleviaMessage.Message.Split('|')[0];
					}
				}
				ShowBalloonTip(evleviaMessage);
			}

			// <--- end
			// ---> UsbUnblockRequestMessageArrived

			else if (notificationType == ToastCommon.NotificationType.AvastRequestReceived)
			{
				if (UsbUnblockRequestMessageArrived != null)
				{
					// Subscribers receive the quoted parts of the message, as extracted by
					// StringUtils.GetSubStrings.
					UsbUnblockRequestMessageArrived(
						StringUtils.GetSubStrings(evleviaMessage.Message, "\"", "\""));
				}
			}

			// <--- end
		}

		// ---> Balon Tip <---

		private void ShowBalloonTip(EvleviaMessage evleviaMessage)
		{
			// Messages rejected by the shared filter show no tip.
			if (!_messagesFilter.DoesMessagePassFilter(
				evleviaMessage.ApplicationId,
				evleviaMessage.EventId,
				evleviaMessage.EventSeverityLevel))
			{
				return;
			}
			ToolTipIcon tipIcon;
			// Severities other than these three show the tip with no icon.
			switch (evleviaMessage.EventSeverityLevel)
			{
				case SeverityLevel.Error:
					tipIcon = ToolTipIcon.Error;
					break;
				case SeverityLevel.Warning:
					tipIcon = ToolTipIcon.Warning;
					break;
				case SeverityLevel.Info:
					tipIcon = ToolTipIcon.Info;
					break;
				default:
					tipIcon = ToolTipIcon.None;
					break;
			}

			string message;
			if (!string.IsNullOrEmpty(evleviaMessage.Message))
			{
				message = evleviaMessage.Message;
			}
			else
			{
				message = evleviaMessage.EventTitle;
			}

			// If both Message and EventTitle are empty, no tip is shown.
			if (string.IsNullOrEmpty(message)) return;

			// if message to long to display - trim it's grater part in quotes 
			if (message.Length > 255)
			{
				// Long text is cut to 255 characters, that is 252 plus "...". Where possible only
				// the first quoted span is shortened. For example, a 300-character message with a
				// 200-character quoted span leaves a rest of 100, so allowedSize is 152 and the
				// result is 100 + 152 + 3 = 255.
				var firstPartInQoutes = message.IndexOf('"');

				if (firstPartInQoutes != -1)
				{
					var secondPartInQoutes = message.IndexOf('"', firstPartInQoutes + 1);
					if (secondPartInQoutes != -1)
					{
						var trimPart = message.Substring(firstPartInQoutes + 1, secondPartInQoutes - firstPartInQoutes - 1);

						var rest = message.Remove(firstPartInQoutes + 1, secondPartInQoutes - firstPartInQoutes - 1);

						// The message is over 255 characters, so the quoted span is always longer
						// than allowedSize and the Substring below stays in range.
						var allowedSize = 252 - rest.Length;

						if (allowedSize >= 0)
						{
							var trimmed = trimPart.Substring(0, allowedSize) + "...";

							message = message.Replace(trimPart, trimmed);
						}
						else
						{
							// The text outside the quotes alone is over 252 characters, so the
							// whole message is cut instead.
							message = message.Substring(0, 252) + "...";
						}
					}
				}
				else // no quotes - trim the whole text
				{
					var trimmed = message.Substring(0, 252);

					message = trimmed + "...";
				}
			}

			// The tip is titled with the application name and requests a 30-second display.
			_notifyIcon.ShowBalloonTip(DefaultBalloonTipTimeout, evleviaMessage.ApplicationName, message, tipIcon);

			// The sleep blocks the thread delivering watcher events, so consecutive tips are
			// spaced at least 4 seconds apart.
			System.Threading.Thread.Sleep(MinimalBalloonTipTimeoutShowUp); // must be here for incremental messages processing
		}

		private void UpdateIcon()
		{
			// Sources that fail _iconFilter count as Info. The highest remaining level wins, and
			// an empty map gives Info and the ok icon. For example, {A: Warning, B: Error} yields
			// the error icon.
			var sourceSeverities =
				_knownSources.Select(
					src => _iconFilter.DoesMessagePassFilter(src.Key, 0, src.Value) ? src.Value : SeverityLevel.Info);
			var severityLevel = sourceSeverities.Any() ? sourceSeverities.Max() : SeverityLevel.Info;
			// A level other than these three leaves the current icon unchanged.
			switch (severityLevel)
			{
				case SeverityLevel.Error:
					_notifyIcon.Icon = _errorIcon;
					break;
				case SeverityLevel.Warning:
					_notifyIcon.Icon = _warningIcon;
					break;
				case SeverityLevel.Info:
					_notifyIcon.Icon = _okIcon;
					break;
			}
		}

		private void NotifyIconDoubleClick(object sender, EventArgs e)
		{
			if (DoubleClick != null)
			{
				DoubleClick();
			}
		}

		private void NotifyIconExitClick(object sender, EventArgs e)
		{
			// ---> released-toast only
			if (ToastLauncher.win8)
			{
				ToastProcessMonitor.Instance.ShutDown();
				ToastLauncher.ShutDown();
			}
			// <--- end

			if (ExitClick != null)
			{
				ExitClick();
			}
		}

		private void NotifyIconOpenApplicationClick(object sender, EventArgs e)
		{
			if (OpenApplicationClick != null)
			{
				OpenApplicationClick();
			}
		}

		private void NotifyIconCheckForUpdateClick(object sender, EventArgs e)
		{
			if (CheckUpdateClick != null)
			{
				CheckUpdateClick();
			}
		}
	}
}
