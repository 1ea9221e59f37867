/*
 * Backs the first window of a USB unblock request: it finds a manager among the trusted people and
 * shows that manager's name, avatar and online text, with buttons to unblock or to send a request.
 * AssociatesChange runs once from Init and again on each associates change that the ccf reports.
 * Each run refreshes _manager on the UI dispatcher and then raises the bound property
 * notifications. The commands do not act themselves; they raise WindowsHandler with a
 * WindowCommand so the view can open the next window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.EvleviaCcf;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel
{
	public class UsbUnblockRequesterMainViewModel : ViewModelBase
	{
		private readonly string _deviceId;
		private readonly string _deviceName;
		/// <summary>
		/// Written only inside the dispatcher action in AssociatesChange and read by ManagerName
		/// and ManagerAvatar; null shows an empty name and no avatar.
		/// </summary>
		private EvleviaAssociate _manager;

		internal event ViewEventHandler WindowsHandler;

		public UsbUnblockRequesterMainViewModel(string deviceName, string deviceId)
		{
			_deviceId = deviceId;
			_deviceName = deviceName;
			Init();
		}

		private void Init()
		{
			WindowEnabled = true;
			// Loads the manager at once instead of waiting for the first change callback; the
			// argument is never read.
			this.AssociatesChange(1);
			//Register to the ccf
			EvleviaCcf.EvleviaCcf.Instance.SetTheAssociatesChangeHandler(this.AssociatesChange);
		}

		/// <summary>
		/// Returns 0 at once, and the lookup runs later on the UI thread through BeginInvoke, so
		/// the callback may arrive on any thread. With no trusted people, neither _manager nor the
		/// bindings change.
		/// </summary>
		private int AssociatesChange(int val)
		{
			Application.Current.Dispatcher.BeginInvoke(
				   new Action(() =>
				   {
					   var serviceManager = new ServiceManager.Common.ServiceManager();
					   var trustedPeople = serviceManager.CCF_GetManagersFromTrustedPeople();

					   if (trustedPeople != null && trustedPeople.Count > 0)
					   {
						   // _manager stays null when no trusted person is a manager, and the
						   // associate lookup below is then skipped.
						   _manager = trustedPeople.FirstOrDefault(man => man.EvleviaUser.IsManager);

						   // Outside the Ok state the trusted-people entry is kept, so its own
						   // name and avatar are what the window shows.
						   if (_manager != null && EvleviaCcfManagerCheck.CheckUsbUnblockConditions() == EvleviaCcfManagerCheck.ManagerState.Ok)
						   {
							   var evleviaCcfAssociates = new List<EvleviaCcfAssociate>();
							   EvleviaCcf.EvleviaCcf.Instance.FindAssociates(evleviaCcfAssociates);
							   // new Guid throws FormatException for an ID that is not GUID text,
							   // which stops the queued action.
							   EvleviaCcfAssociate evleviaCcfAssociate = evleviaCcfAssociates.FirstOrDefault(ccfAssociate =>
										   _manager.CcfAssociateId == new Guid(ccfAssociate.ID));

							   if (evleviaCcfAssociate != null)
							   {
								   // Replaces the trusted-people entry with one holding only
								   // avatar and name, so CcfAssociateId and EvleviaUser are lost after
								   // this point.
								   _manager = new EvleviaAssociate
								   {
									   CcfAssociateAvatar = evleviaCcfAssociate.Avatar,
									   CcfAssociateName = _manager.CcfAssociateName
								   };
							   }
						   }

						   this.NotifyPropertyChanged("ManagerAvatar");
						   this.NotifyPropertyChanged("ManagerOnline");
						   this.NotifyPropertyChanged("SendRequestEnabled");
					   }
				   }));

			return 0;
		}

		public string ManagerOnline 
		{
			// Reading this calls CheckUsbUnblockConditions again through SendRequestEnabled; with
			// no manager the name placed in the text is empty.
			get { return SendRequestEnabled ? string.Format(Resources.CCFUnblock_isOnline, ManagerName) : string.Format(Resources.CCFUnblock_isOffline, ManagerName); } 
		}

		public string ManagerName { get { return _manager == null ? string.Empty : _manager.CcfAssociateName; } }
		public BitmapImage ManagerAvatar { get { return _manager == null ? null : GetUserAvatar(_manager.CcfAssociateAvatar); } }

		public bool SendRequestVisible
		{
			get
			{
				ServiceManager.Common.EvleviaCcfManagerCheck.ManagerState managerShipState = ServiceManager.Common.EvleviaCcfManagerCheck.CheckUsbUnblockConditions();
				// Also visible for MngrMsgPackWrong, while SendRequestEnabled is true only for Ok,
				// so in that state the button shows but is disabled.
				return managerShipState == ServiceManager.Common.EvleviaCcfManagerCheck.ManagerState.Ok || managerShipState == ServiceManager.Common.EvleviaCcfManagerCheck.ManagerState.MngrMsgPackWrong;
			}
		}

		bool _windowEnabled;
		public bool WindowEnabled
		{
			get { return _windowEnabled; }
			set
			{
				_windowEnabled = value;
				NotifyPropertyChanged("WindowEnabled");
			}
		}

		private void InvokeWindowEvent(WindowCommand windowsCommand)
		{
			if (WindowsHandler != null)
				WindowsHandler(windowsCommand);
		}

		public bool SendRequestEnabled 
		{ 
			get 
			{ 
				return EvleviaCcfManagerCheck.CheckUsbUnblockConditions() == EvleviaCcfManagerCheck.ManagerState.Ok; 
			} 
		}

		public ICommand UnblockCommand
		{
			get
			{
				// A new RelayCommand is built on every read of this property.
				return new RelayCommand(param =>
				{
					InvokeWindowEvent(WindowCommand.UnblockWindow);
				});
			}
		}

		public ICommand SendRequestCommand
		{
			get
			{
				return new RelayCommand(param =>
				{
					InvokeWindowEvent(WindowCommand.RequestWindow);
				});
			}
		}

		public ICommand CancelCommand
		{
			get
			{
				// The view passes its Window as the parameter; a null parameter does nothing.
				return new RelayCommand<Window>(param =>
				{
					if (param != null)
						param.Close();
				});
			}
		}
		/// <summary>
		/// A null array or bytes that fail to decode end in the empty catch and give null.
		/// </summary>
		private BitmapImage GetUserAvatar(byte[] AvatarByteArr)
		{
			try
			{
				var stream = new MemoryStream(AvatarByteArr);
				var image = new BitmapImage();
				image.BeginInit();
				image.StreamSource = stream;
				image.EndInit();
				return image;
			}
			catch { }
			return null;
		}
	}
}
