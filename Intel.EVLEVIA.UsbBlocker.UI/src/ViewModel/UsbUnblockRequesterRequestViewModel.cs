/*
 * Drives the second window of a USB unblock request: it takes the first online manager, opens a
 * conversation with them on a worker thread and steps through a message exchange until the manager
 * answers. The outgoing order is trust check, then associate data when the trust answer is Public
 * or PublicKeyNotMatch, then the device unblock request. NewMsgRecieved picks the next step from
 * each reply and applies the final answer. Status, StatusIcon and CancelContent carry progress to
 * the view. Chat is enabled when the request is sent and disabled again by the answer or a close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.EvleviaCcf;
using Intel.EVLEVIA.UsbBlocker.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel
{
	public class UsbUnblockRequesterRequestViewModel : ViewModelBase, IConversationHandler
	{
		private const string _logMsgPrefix = "CCF Usb Unblocked Request: ";
		private string _deviceId;
		private string _deviceName;
		private EvleviaAssociate _manager;
		/// <summary>
		/// Stays null when MeAssociate returns null, and ChatViewModel is then built with a null
		/// local associate.
		/// </summary>
		private EvleviaAssociate _me;

		private readonly LoginService _loginService = new LoginService();
		/// <summary>
		/// Created in StartInvite on the worker thread; every later send and CloseConversation goes
		/// through it.
		/// </summary>
		public EvleviaConversation _EvleviaConversation;
		private EvleviaCcfAssociate _evleviaCcfAssociate;
		private List<EvleviaCcfAssociate> _colleagueList = new List<EvleviaCcfAssociate>();
		private EvleviaCcfConversation _currentConversation;
		private ChatViewModel _chatViewModel;
		private string _cancelContent;
		private string _status;
		private BitmapImage _statusIcon;

		/// <summary>
		/// TrySendMessage clears this at the end of Init, so associate changes reported after that
		/// no longer reload the manager.
		/// </summary>
		private bool _setAssociatesChange = true;

		public UsbUnblockRequesterRequestViewModel(string deviceName, string deviceId)
		{
			_deviceId = deviceId;
			_deviceName = deviceName;
			Init();
		}

		private void Init()
		{
			// LoadManager must run before TrySendMessage, because StartInvite reads _colleagueList
			// and SendCheckTrust reads _manager.CcfAssociateId.
			CancelContent = Resources.ApplicationSettingsView_Cancel_Command;

			//Register to the ccf
			EvleviaCcf.EvleviaCcf.Instance.SetTheAssociatesChangeHandler(this.AssociatesChange);
			//Load the manager
			LoadManager();
			//Update the status
			Status = Resources.CcfUnblock_WaitingForAproval;
			//Start the notification of the manager
			TrySendMessage();

			if (EvleviaCcf.EvleviaCcf.Instance.MeAssociate() != null)
			{
				_me = new EvleviaAssociate()
				{
					CcfAssociateAvatar = EvleviaCcf.EvleviaCcf.Instance.MeAssociate().Avatar,
					CcfAssociateName = EvleviaCcf.EvleviaCcf.Instance.MeAssociate().Name
				};
			}

			//Chat
			ChatViewModel = new ChatViewModel(_me, _manager, OnNewChatMessage) { IsChatEnabled = false };
		}

		void OnNewChatMessage(string ChatMsg)
		{
			// _EvleviaConversation is only set once StartInvite runs on its thread, so this must not
			// be reached before the conversation exists.
			_EvleviaConversation.SendChatMessage(ChatMsg);
		}

		public ChatViewModel ChatViewModel
		{
			get { return _chatViewModel; }
			set
			{
				_chatViewModel = value;
				NotifyPropertyChanged("ChatViewModel");
			}
		}

		private int AssociatesChange(int val)
		{
			EvleviaLogger.Instance.Verbose(_logMsgPrefix + "In AssociatesChange");
			if (_setAssociatesChange)
			{
				// The reload is queued on the UI thread because LoadManager sets Status, which
				// raises PropertyChanged for the view.
				Application.Current.Dispatcher.BeginInvoke(new Action(LoadManager));
			}
			return 0;
		}

		private void LoadManager()
		{
			// A false return or an empty list only sets the status, and any earlier _manager is
			// kept.
			if (!CcfOperationsMng.Instance.GetAllOnlineManagers(out _colleagueList))
			{
				Status = Resources.CcfUnblock_NoUsersConnected;
				return;
			}

			if (_colleagueList == null || _colleagueList.Count == 0)
			{
				Status = Resources.CcfUnblock_NoUsersConnected;
				return;
			}

			// The first online manager is taken here, the same entry StartInvite invites.
			_manager = _colleagueList.Select(collegue =>
							new EvleviaAssociate()
							{
								CcfAssociateAvatar = collegue.Avatar,
								CcfAssociateName = collegue.Name,
								CcfAssociateId = new Guid(collegue.ID)
							}).First();

			var serviceManager = new ServiceManager.Common.ServiceManager();
			// The Guid goes to the service in its default hyphenated text form.
			var manager = serviceManager.CCF_GetAssociate(_manager.CcfAssociateId.ToString());
			//Set the manager data
			if (manager != null)
			{
				// EvleviaUser is only filled when the service manager knows this associate; otherwise
				// it stays unset.
				_manager.EvleviaUser = manager.EvleviaUser;
			}
		}

		private void TrySendMessage()
		{
			// InitiateConversation runs on a new thread, so the constructor returns without
			// waiting for the connection.
			if (CurrentConversation == null)
			{
				Status = Resources.CcfUnblock_ConnectingToManager;
				EvleviaLogger.Instance.Verbose(_logMsgPrefix + Status);
				Thread conversationDataThread = new Thread(StartInvite);
				conversationDataThread.Start();
			}
			else
			{
				//An old session 
				SendCheckTrust();
			}
			// Cleared right after the thread starts, before StartInvite ends, so associate changes
			// during the connection attempt are ignored.
			_setAssociatesChange = false;
		}

		private void StartInvite()
		{
			// With no online manager the attempt ends here and the button changes to Close.
			if (_colleagueList == null || _colleagueList.Count == 0)
			{
				CancelContent = Resources.CcfUnblock_Close;
				Status = Resources.CcfUnblock_UnableToConnectToManager;
				return;
			}

			_evleviaCcfAssociate = _colleagueList[0];

			_EvleviaConversation = new EvleviaConversation();
			//Create new one
			CurrentConversation = CcfOperationsMng.Instance.InitiateConversation(_evleviaCcfAssociate, _EvleviaConversation.ReceiveNotifications);
			if (CurrentConversation != null)
			{
				//Set the data to the conversation
				_EvleviaConversation.SetRequesterData(CurrentConversation, this);
				//Go back to our thread
				Application.Current.Dispatcher.Invoke(new Action(SendCheckTrust));
			}
			else
			{
				CancelContent = Resources.CcfUnblock_Close;
				Status = Resources.CcfUnblock_UnableToConnectToManager;
			}
		}

		private void SendCheckTrust()
		{
			EvleviaLogger.Instance.Verbose(_logMsgPrefix + "Sending Check Trust");
			// The old status is cleared first, so a failed send leaves the status empty.
			Status = "";

			byte[] data;
			var cmService = new ServiceManager.Common.ServiceManager();
			// A non-zero result means there is no trust data, and nothing is sent.
			int ret = cmService.CCF_GetCheckTrustData(_manager.CcfAssociateId.ToString(), out data);

			if (ret != 0)
			{
				Status = Resources.CcfUnblock_InvalidDataStr;
				return;
			}
			

			var ccfMessage = new CcfMessage
			{
				CcfMessageType = CcfMessageType.TrustMessage,
				SecurityFlags = SecurityFlags.None,
				MsgData = data
			};

			if (_EvleviaConversation.SendAnyMessage(ccfMessage))
			{
				Status = Resources.CcfUnblock_EstablishingCommunications;
			}
		}

		private void SendAssociateData()
		{
			EvleviaLogger.Instance.Verbose(_logMsgPrefix + "Sending Associate Data");
			Status = "";
			var serviceMng = new ServiceManager.Common.ServiceManager();
			var myAssociate = serviceMng.CCF_GetMyAssociate();
			if (myAssociate == null)
			{
				Status = Resources.CcfUnblock_InvalidDataStr;
				StatusIcon = StatusBadgeGet(ApplicationStatus.Critical);
				EvleviaLogger.Instance.Verbose(_logMsgPrefix + Status);
				return;
			}

			// myAssociate.EvleviaUser must be set, or this line throws.
			var authenticationData = new AuthenticationData { EvleviaAssociate = myAssociate, SenderName = myAssociate.EvleviaUser.Name };
			var ccfMessage = new CcfMessage
			{
				CcfMessageType = CcfMessageType.EvleviaAssociateMessage,
				SecurityFlags = SecurityFlags.None,
				MsgData = authenticationData.ToByteArray()
			};

			if (_EvleviaConversation.SendAnyMessage(ccfMessage))
			{
				Status = Resources.CcfUnblock_EstablishingCommunications;
			}
		}

		private void SendUsbUnlockRequest()
		{
			EvleviaLogger.Instance.Verbose(_logMsgPrefix + "Sending USB Unblock request");
			// Chat opens as the request goes out, so the user can talk to the manager while
			// waiting for the answer.
			ChatViewModel.IsChatEnabled = true;
			Status = "";

			var serviceManager = new ServiceManager.Common.ServiceManager();
			// RequestId is read through the type name, so it is one static counter for every
			// request in the process, raised before each new request.
			CcfUsbUnlockRequest.RequestId++;
			var usbUnlockRequest = new CcfUsbUnlockRequest
			{
				DeviceName = _deviceName,
				DeviceId = _deviceId,
				SenderName = serviceManager.GetComputerName()
			};

			var ccfMessage = new CcfMessage
			{
				CcfMessageType = CcfMessageType.AskForResourceMessage,
				SecurityFlags = SecurityFlags.None,
				MsgData = usbUnlockRequest.ToByteArray()
			};
			EvleviaLogger.Instance.Verbose(_logMsgPrefix + "Sending USB Unblock request");

			if (_EvleviaConversation.SendAnyMessage(ccfMessage))
			{
				Status = Resources.CcfUnblock_UnblockRequestSent;
			}
		}

		/// <summary>
		/// Clearing CurrentConversation marks that no conversation is open; the view can then only
		/// close.
		/// </summary>
		public void ConversationClosed()
		{
			ChatViewModel.IsChatEnabled = false;
			CancelContent = Resources.CcfUnblock_Close;
			Status = Resources.CcfUnblock_CommunicationClose;
			CurrentConversation = null;
		}

		/// <summary>
		/// Returns false for unreadable or failed replies and true otherwise; a null message counts
		/// as the conversation closing.
		/// </summary>
		public bool NewMsgRecieved(CcfMessage ccfMessage, string originalMessage)
		{
			if (ccfMessage == null)
			{
				ConversationClosed();
				return true;
			}
			
			EvleviaLogger.Instance.Verbose(_logMsgPrefix + "Message Received: " + ccfMessage.CcfMessageType);
			switch (ccfMessage.CcfMessageType)
			{
				case CcfMessageType.ResponseTrust:
					{
						var responseTrust = BaseCcfData.FromByteArray<ResponseTrust>(ccfMessage.MsgData);
						if (responseTrust == null)
						{
							Status = Resources.CcfUnblock_InvalidDataReceived;
							StatusIcon = StatusBadgeGet(ApplicationStatus.Critical);
							EvleviaLogger.Instance.Verbose(_logMsgPrefix + Status);
							return false;
						}

						// A failed trust check removes the manager's associate ID from trusted
						// people and ends the exchange.
						if (responseTrust.TrustStatus == CheckTrustStatus.Error || responseTrust.TrustStatus == CheckTrustStatus.ErrorWithPublicKey)
						{
							//Manager Security Validation Failed
							var serviceManager = new ServiceManager.Common.ServiceManager();
							serviceManager.CCF_RemoveAssociateFromTrustedPeople(_manager.CcfAssociateId.ToString());

							Status = string.Format(Resources.CCFUnblock_InvalidRemoteRequest,_manager.CcfAssociateName);
							StatusIcon = StatusBadgeGet(ApplicationStatus.Critical);
							EvleviaLogger.Instance.Verbose(_logMsgPrefix + Status);
							return false;
						}
						// In this case the unblock request goes out later, from the
						// PublicKeyResponseMessage case, and only when Answer is Accepted.
						if (responseTrust.TrustStatus == CheckTrustStatus.Public || responseTrust.TrustStatus == CheckTrustStatus.PublicKeyNotMatch)
						{
							//Send Associate
							SendAssociateData();
							return true;
						}
						//Send the request
						SendUsbUnlockRequest();
						break;
					}
				case CcfMessageType.PublicKeyResponseMessage:
					{
						var acceptAssociate = BaseCcfData.FromByteArray<AcceptAssociate>(ccfMessage.MsgData);
						if (acceptAssociate == null)
						{
							Status = Resources.CcfUnblock_InvalidDataReceived;
							StatusIcon = StatusBadgeGet(ApplicationStatus.Critical);
							EvleviaLogger.Instance.Verbose(_logMsgPrefix + Status);
							return false;
						}
						if (acceptAssociate.Answer == CcfUsbUnlockResponseType.Accepted)
						{
							SendUsbUnlockRequest();
							return true;
						}
						else
						{
							Status = Resources.CcfUnblock_CommunicationsRejected;
							StatusIcon = StatusBadgeGet(ApplicationStatus.Critical);
							EvleviaLogger.Instance.Verbose(_logMsgPrefix + Status);
							return true;
						}
					}
				case CcfMessageType.ResponseToResourceMessage:
					{
						// Chat closes and the button becomes Close as soon as an answer arrives,
						// before it is parsed.
						ChatViewModel.IsChatEnabled = false;
						CancelContent = Resources.CcfUnblock_Close;

						var usbUnlockResponse = BaseCcfData.FromByteArray<CcfUsbUnlockResponse>(ccfMessage.MsgData);
						if (usbUnlockResponse == null)
						{
							Status = Resources.CcfUnblock_InvalidDataReceived;
							StatusIcon = StatusBadgeGet(ApplicationStatus.Critical);
							EvleviaLogger.Instance.Verbose(_logMsgPrefix + Status);
							return false;
						}
						if (usbUnlockResponse.ResponseType == CcfUsbUnlockResponseType.Rejected)
						{
							Status = Resources.CcfUnblock_RequestRejected;
							StatusIcon = StatusBadgeGet(ApplicationStatus.Critical);
							EvleviaLogger.Instance.Verbose(_logMsgPrefix + Status);
							return false;
						}
						else
						{
							// Only an SSL key while IsManager is true asks for a password;
							// otherwise an empty SecureString is passed.
							var password = new SecureString();
							if (ccfMessage.CcfKeyType == PublicKeyType.SSL && CcfOperationsMng.Instance.IsManager)
							{
								var isPassChanged = _loginService.GetPassword(out password);
								if (!isPassChanged)
								{
									Status = Resources.CcfUnblock_WrongPassword;
									EvleviaLogger.Instance.Verbose(_logMsgPrefix + Status);
									return false;
								}
							}

							// The raw originalMessage text, not the parsed response, is passed to
							// the service to perform the unblock.
							var unblockResult = PreformUsbUnblock(originalMessage, password);
							if (unblockResult == CcfUsbUnblockResult.OK)
							{
								CancelContent = Resources.CcfUnblock_Done;
								Status = Resources.CcfUnblock_RequestAuthorized;
								StatusIcon = StatusBadgeGet(ApplicationStatus.Success);
							}
							else
							{
								// Shows the enum member's name as the status text.
								Status = unblockResult.ToString();
								StatusIcon = StatusBadgeGet(ApplicationStatus.Critical);
								return false;
							}
							break;
						}
					}
				case CcfMessageType.ChatMessage:
					var receivedChatMessage = BaseCcfData.FromByteArray<CcfChat>(ccfMessage.MsgData);
					if (receivedChatMessage == null)
					{
						Status = Resources.CcfUnblock_InvalidDataReceived;
						return false;
					}
					ChatViewModel.AddTheirMessage(receivedChatMessage.Text);

					break;
			
			// An ErrorMessage sets a critical status but still returns true.
			case CcfMessageType.ErrorMessage:
					Status = Resources.CcfUnblock_MessageCoroupted;
					StatusIcon = StatusBadgeGet(ApplicationStatus.Critical);
					break;
			}

			return true;
		}

		private CcfUsbUnblockResult PreformUsbUnblock(string originalMessage, SecureString password)
		{
			var serviceManager = new ServiceManager.Common.ServiceManager();
			// _evleviaCcfAssociate is set in StartInvite, so an answer can only be applied after an
			// invite.
			return serviceManager.RemoteUsbUnblockDevice(_evleviaCcfAssociate.ID, originalMessage, password);
		}

		/// <summary>
		/// Before StartInvite has made the conversation this does nothing; otherwise the
		/// conversation is ended first and then closed.
		/// </summary>
		public void CloseConversation()
		{
			if (_EvleviaConversation == null)
				return;
			_EvleviaConversation.ConversationHandler_Ended();
			_EvleviaConversation.ConversationHandler_CloseConversation();
		}

		private BitmapImage StatusBadgeGet(ApplicationStatus applicationStatus)
		{
			// Statuses without a case below keep this default image.
			var imagePath = "/Intel.EVLEVIA.Common.UI;component/Controls/Images/default_small.png";
			switch (applicationStatus)
			{
				case ApplicationStatus.Critical:
					imagePath = "/Intel.EVLEVIA.Common.UI;component/Controls/Images/icon_status_critical_warninig.png";
					break;
				case ApplicationStatus.Warning:
					imagePath = "/Intel.EVLEVIA.Common.UI;component/Controls/Images/non_critical_small.png";
					break;
				case ApplicationStatus.OutOfSchedule:
					imagePath = "/Intel.EVLEVIA.Common.UI;component/Controls/Images/icon_status_out_of_schedule.png";
					break;
				case ApplicationStatus.Success:
					imagePath = "/Intel.EVLEVIA.Common.UI;component/Controls/Images/icon_status_successful.png";
					break;
			}

			// A relative WPF pack path into the Common.UI assembly's resources.
			return new BitmapImage(new Uri(imagePath, UriKind.Relative));
		}

		/// <summary>
		/// Holds no change notification; it only records whether a conversation is open, for
		/// TrySendMessage.
		/// </summary>
		private EvleviaCcfConversation CurrentConversation
		{
			get { return _currentConversation; }
			set { _currentConversation = value; }
		}

		public string CancelContent
		{
			get { return _cancelContent; }
			set
			{
				_cancelContent = value;
				NotifyPropertyChanged("CancelContent");
			}
		}

		public string Status
		{
			get { return _status; }
			set
			{
				_status = value;
				NotifyPropertyChanged("Status");
			}
		}

		public BitmapImage StatusIcon
		{
			get { return _statusIcon; }
			set
			{
				_statusIcon = value;
				NotifyPropertyChanged("StatusIcon");
			}
		}

		public ICommand CancelCommand
		{
			get
			{
				// The conversation is closed before the Window passed as the parameter is closed.
				return new RelayCommand<Window>(param =>
				{
					CloseConversation();
					if (param != null)
						param.Close();
				});
			}
		}
	}
}
