/*
 * Runs the responder side of a USB unblock conversation. As the conversation's handler, it
 * receives the requester's unlock request and chat messages, shows the device details and a chat,
 * and sends back a confirmed or denied response. A request message rebuilds the chat with the
 * sender's computer name and stores the request, which the allow and deny commands then require.
 * Allowing needs a valid password, which travels with the confirmed response. Once the
 * conversation closes, the chat is disabled, the window state turns disabled and the deny button
 * becomes a close button.
 */
using System;
using System.Windows;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.EvleviaCcf;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel {
  using System.Security;

  using Intel.EVLEVIA.UsbBlocker.Common;

  using Intel.EVLEVIA.Common.UI.Properties;

  public class UsbUnblockResponderDetailsViewModel : ViewModelBase, IConversationHandler {
    /// <summary>
    /// Prefix put in front of every status line logged by the MsgStatus setter.
    /// </summary>
    private const string _logMsgPrefix = "CCF Usb Unblocked Response: ";
    public EvleviaConversation _EvleviaConversation;
    private PasswordCheckViewModel _passwordCheckViewModel;
    private string _status;
    private EvleviaCcfAssociate _evleviaCcfAssociate;
    /// <summary>
    /// Null until an UsbUnlockRequest message has been parsed; every path that sends a response
    /// checks it first.
    /// </summary>
    private CcfUsbUnlockRequest _usbUnlockRequest;
    private string _deviceDetails;
    private ChatViewModel _chatViewModel;

    public UsbUnblockResponderDetailsViewModel(EvleviaConversation evleviaConversation) {
      _EvleviaConversation = evleviaConversation;
      _evleviaCcfAssociate = evleviaConversation._evleviaCcfAssociate;
      PasswordCheckViewModel = new PasswordCheckViewModel(null);
      // Starts a chat with no computer name, so the window has a chat before any request arrives;
      // a later request rebuilds it.
      InitChat();
    }

    /// <summary>
    /// Builds a new ChatViewModel on each call, replacing the previous one; text typed into it goes
    /// to OnNewChatMessage. The local side stays null when no "me" associate is available.
    /// </summary>
    public void InitChat(string computerName = null) {
      EvleviaAssociate local = null;
      // MeAssociate is queried separately for the check, the avatar and the name.
      if (EvleviaCcf.EvleviaCcf.Instance.MeAssociate() != null)
        local = new EvleviaAssociate {
                                   CcfAssociateAvatar = EvleviaCcf.EvleviaCcf.Instance.MeAssociate().Avatar,
                                   CcfAssociateName = EvleviaCcf.EvleviaCcf.Instance.MeAssociate().Name
                                 };

      EvleviaAssociate evleviaAssociate = LoadRequester(computerName);

      ChatViewModel = new ChatViewModel(local, evleviaAssociate, OnNewChatMessage);
    }

    /// <summary>
    /// Combines the conversation's associate (avatar, name, id) with the cached user record, looked
    /// up by that id through the service manager. A non-null computer name then overrides the
    /// user's name.
    /// </summary>
    private EvleviaAssociate LoadRequester(string computerName) {
      var serviceManager = new ServiceManager.Common.ServiceManager();
      var evleviaAssociateCache = serviceManager.CCF_GetAssociate(_evleviaCcfAssociate.ID);
      var associate = new EvleviaAssociate {
                                         CcfAssociateAvatar = _evleviaCcfAssociate.Avatar,
                                         CcfAssociateName = _evleviaCcfAssociate.Name,
                                         CcfAssociateId = new Guid(_evleviaCcfAssociate.ID)
                                       };

      if (evleviaAssociateCache != null)
        associate.EvleviaUser = evleviaAssociateCache.EvleviaUser;

      // If the cache returned nothing, EvleviaUser is not set here, so setting its name depends on how
      // EvleviaAssociate initialises it.
      if (computerName != null)
        associate.EvleviaUser.Name = computerName;

      return associate;
    }

    public PasswordCheckViewModel PasswordCheckViewModel {
      get {
        return _passwordCheckViewModel;
      }
      set {
        _passwordCheckViewModel = value;
        NotifyPropertyChanged("PasswordCheckViewModel");
      }
    }

    /// <summary>
    /// Forwards text typed in the chat to the requester over the conversation.
    /// </summary>
    private void OnNewChatMessage(string ChatMsg) {
      _EvleviaConversation.SendChatMessage(ChatMsg);
    }

    /// <summary>
    /// Returns true when the message was handled and false for unparsable data or an unknown type.
    /// A null message is treated as the end of the conversation and still returns true.
    /// </summary>
    public bool NewMsgRecieved(CcfMessage ccfMessage, string originalMessage) {
      if (ccfMessage == null) {
        ConversationClosed();
        return true;
      }

      EvleviaLogger.Instance.Verbose(_logMsgPrefix + "Message Received: " + ccfMessage.CcfMessageType);

      switch (ccfMessage.CcfMessageType) {
        case CcfMessageType.UsbUnlockRequest:
          // A repeated request replaces the stored one and rebuilds the chat, so any response
          // refers to the latest request.
          _usbUnlockRequest = CcfUsbUnlockRequest.FromByteArray<CcfUsbUnlockRequest>(ccfMessage.MsgData);
          if (_usbUnlockRequest == null) {
            MsgStatus = Resources.CcfUnblock_InvalidDataReceived;
            return false;
          }

          // The sender name overrides the requester user's name shown in the chat.
          InitChat(_usbUnlockRequest.SenderName);
          DeviceDetails = _usbUnlockRequest.DeviceName;
          MsgStatus = Resources.CcfUnblock_RequestReceived;
          break;

        case CcfMessageType.Chat:
          var chat = CcfChat.FromByteArray<CcfChat>(ccfMessage.MsgData);

          if (chat == null) {
            MsgStatus = Resources.CcfUnblock_InvalidDataReceived;
            return false;
          }

          ChatViewModel.AddTheirMessage(chat.Text);
          break;

        default:
          return false;
      }

      return true;
    }

    /// <summary>
    /// IsWindowEnabled and DenyContent both derive from ChatViewModel.IsChatEnabled, so both are
    /// re-notified once the chat is disabled.
    /// </summary>
    public void ConversationClosed() {
      ChatViewModel.IsChatEnabled = false;

      PasswordCheckViewModel.ErrorString = Resources.CcfUnblock_RequestHalted;
      PasswordCheckViewModel.ErrorVisable = true;
      NotifyPropertyChanged("IsWindowEnabled");
      NotifyPropertyChanged("DenyContent");
    }

    /// <summary>
    /// Requires a stored request, because its device name and id are copied into the response;
    /// every caller checks for one first.
    /// </summary>
    private void SendUsbUnblockResponseMessage(bool isConfirmed, CcfUsbUnlockAllowPeriod allowPeriod) {
      EvleviaLogger.Instance.Verbose("CCF Usb Unblocked Response: Sending Unblock USB response");
      var serviceManager = new ServiceManager.Common.ServiceManager();

      var usbUnlockResponse = new CcfUsbUnlockResponse {
                                                         DeviceName = _usbUnlockRequest.DeviceName,
                                                         DeviceId = _usbUnlockRequest.DeviceId,
                                                         AllowPeriod = allowPeriod,
                                                         SenderName = serviceManager.GetComputerName(),
                                                         ResponseType =
                                                           (isConfirmed
                                                              ? CcfUsbUnlockResponseType.Confirmed
                                                              : CcfUsbUnlockResponseType.Denied)
                                                       };

      // A confirmed response uses the Encrypt key type and a denied one uses Confirm; the password
      // is supplied to the send below only when the response is confirmed.
      var msg = new CcfMessage {
                                 CcfMessageType = CcfMessageType.UsbUnlockResponse,
                                 SecurityFlags = SecurityFlags.None,
                                 MsgData = usbUnlockResponse.ToByteArray(),
                                 CcfKeyType = isConfirmed ? PublicKeyType.Encrypt : PublicKeyType.Confirm
                               };

      // The status is updated only when the send reports success; a failed send keeps the previous
      // status.
      if (_EvleviaConversation.SendAnyMessage(msg, isConfirmed ? PasswordCheckViewModel.Password : null)) {
        MsgStatus = "Unblock USB response sent";
      }
    }

    public string MsgStatus {
      get {
        return _status;
      }
      // Logs each status with the prefix. No change notification is raised, so bound views do not
      // refresh.
      set {
        _status = value;
        EvleviaLogger.Instance.Verbose(_logMsgPrefix + _status);
      }
    }

    public string DenyContent {
      get {
        // Reads Deny while the conversation is open; after it closes, the button reads Close and
        // the command only closes the window.
        return IsWindowEnabled ? Resources.CcfUnblock_Deny : Resources.CcfUnblock_Close;
      }
    }

    public int WindowsHeight {
      get {
        return 500;
      }
    }

    public bool IsWindowEnabled {
      get {
        // True until a chat exists; after that it follows the chat's enabled flag.
        return ChatViewModel == null ? true : ChatViewModel.IsChatEnabled;
      }
    }

    public string DeviceDetails {
      get {
        return _deviceDetails;
      }
      set {
        // Stores the device name already formatted into the localized template, so the getter
        // returns the full sentence rather than the raw name; assigning the getter's value back
        // would format it twice.
        _deviceDetails = string.Format(Resources.CcfUnblock_DeviceDetailsRequestedFor, value);
        NotifyPropertyChanged("DeviceDetails");
      }
    }

    public System.Windows.Input.ICommand DenyCommand {
      get {
        return new RelayCommand<Window>(param => {
                                           // Once the conversation has closed, the command only
                                           // closes the window, without sending or ending
                                           // anything.
                                           if (IsWindowEnabled) {
                                             if (_usbUnlockRequest != null)
                                               SendUsbUnblockResponseMessage(false, CcfUsbUnlockAllowPeriod.AllowOnce);
                                             _EvleviaConversation.ConversationHandler_Ended();
                                           }
                                           if (param != null) {
                                             param.Close();
                                           }
                                         });
      }
    }

    public ChatViewModel ChatViewModel {
      get {
        return _chatViewModel;
      }
      set {
        _chatViewModel = value;
        NotifyPropertyChanged("ChatViewModel");
      }
    }

    public System.Windows.Input.ICommand AllowAlwaysCommand {
      get {
        return new RelayCommand<Window>(param => {
                                          // No request yet, or an invalid password, leaves the window open with
                                          // nothing sent.
                                          if (_usbUnlockRequest == null || PasswordCheckViewModel.ValidatePassword() == false)
                                            return;

                                          SendUsbUnblockResponseMessage(true, CcfUsbUnlockAllowPeriod.AllowAlways);
                                          // The conversation is ended only after the response has
                                          // been sent; the window is closed last.
                                          _EvleviaConversation.ConversationHandler_Ended();
                                          if (param != null) {
                                            param.Close();
                                          }
                                        });
      }
    }

    public System.Windows.Input.ICommand AllowOnceCommand {
      get {
        return new RelayCommand<Window>(param => {
                                          if (_usbUnlockRequest == null || PasswordCheckViewModel.ValidatePassword() == false)
                                            return;

                                          // Identical to AllowAlwaysCommand except that the
                                          // confirmed response carries AllowOnce.
                                          SendUsbUnblockResponseMessage(true, CcfUsbUnlockAllowPeriod.AllowOnce);
                                          _EvleviaConversation.ConversationHandler_Ended();
                                          if (param != null) {
                                            param.Close();
                                          }
                                        });
      }
    }
  }
}
