/*
 * Handles the peer's AuthenticationRequest as the IConversationHandler that EvleviaConversation
 * forwards messages to. It shows the associate's name and avatar and fills AuthText from the
 * request. ConfirmCommand checks the entered password, adds the requesting associate to the
 * trusted list and sends AcceptAssociate with Accept. DenyCommand sends Decline while the
 * connection is up. Both commands end the handler on the conversation before closing the window. A
 * null message marks the communication as lost, which disables the window and turns Deny into
 * Close.
 */
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.Utils;
using System.IO;
using System.Security;
using Intel.EVLEVIA.UsbBlocker.UI.Properties;
using System.Windows;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Intel.EVLEVIA.UsbBlocker.UI.ViewModel;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.EvleviaCcf;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel
{
    public class AuthorizationRequestDetailsViewModel : ViewModelBase , IConversationHandler
    {

        private const string _logMsgPrefix = "Authentication Response: ";

        /// <summary>
        /// Used to send replies and to end the handler after the user answers.
        /// </summary>
        public EvleviaConversation _EvleviaConversation;
        private EvleviaCcfAssociate _evleviaCcfAssociate;
        /// <summary>
        /// Set by NewMsgRecieved; until it is set, ConfirmCommand does nothing after the password
        /// check.
        /// </summary>
        private AuthenticationData authenticationRequest;

        private PasswordCheckViewModel _passwordCheckViewModel;
        public PasswordCheckViewModel PasswordCheckViewModel
        {
            get
            {
                return _passwordCheckViewModel;
            }
            set
            {
                _passwordCheckViewModel = value;
                NotifyPropertyChanged("PasswordCheckViewModel");
            }
        }

        /// <summary>
        /// Set only by ConversationClosed; it drives IsWindowEnabled and DenyContent.
        /// </summary>
        private bool CommunicationLost { get; set; }

        private string _authText;
        private BitmapImage _requesterAvatar;

        public AuthorizationRequestDetailsViewModel(EvleviaConversation evleviaConversation)
        {            
            _EvleviaConversation = evleviaConversation;
            _evleviaCcfAssociate = evleviaConversation._evleviaCcfAssociate;
            Init();
        }
            
        public void Init()
        {
            // Holds the entered password, its validation and the error text shown in the window.
            PasswordCheckViewModel = new PasswordCheckViewModel(null);
            
            Name = _evleviaCcfAssociate.Name;
            // The avatar bytes are decoded here; undecodable data leaves Avatar null.
            Avatar = GetUserAvatar(_evleviaCcfAssociate.Avatar);
        }

        public void ConversationClosed()
        {
            CommunicationLost = true;
            PasswordCheckViewModel.ErrorString = Intel.EVLEVIA.Common.UI.Properties.Resources.CcfUnblock_RequestHalted;
            PasswordCheckViewModel.ErrorVisable = true;

            // These properties derive from CommunicationLost, which raises no notification itself,
            // so the view is told explicitly.
            NotifyPropertyChanged("IsWindowEnabled");
            NotifyPropertyChanged("DenyContent");
        }
        
        public bool NewMsgRecieved(CcfMessage ccfMessage, string originalMessage)
        {
            // A null message is the closing signal sent from
            // ConversationHandler_CloseConversation; returning true keeps the forwarder from
            // logging it as an incorrect flow.
            if (ccfMessage == null)
            {
                ConversationClosed();
                return true;
            }

            EvleviaLogger.Instance.Verbose(_logMsgPrefix + "Message Received: " + ccfMessage.CcfMessageType);

            switch (ccfMessage.CcfMessageType)
            {
                case CcfMessageType.AuthenticationRequest:
                    // An unparsable payload sets a status and returns false; the forwarder then
                    // only logs it, and no corrupted reply is sent.
                    authenticationRequest = BaseCcfData.FromByteArray<AuthenticationData>(ccfMessage.MsgData);
                    if (authenticationRequest == null)
                    {
                        MsgStatus = Intel.EVLEVIA.Common.UI.Properties.Resources.CcfUnblock_InvalidDataStr;
                        return false;
                    }
                    // Formats the text from this associate's Name and the sender name carried in
                    // the request.
                    AuthText = String.Format(Intel.EVLEVIA.Common.UI.Properties.Resources.CcfUnblock_AuthenticationText, Name, authenticationRequest.SenderName);
                    break;
                default:
                    // Any other message type is rejected while this window handles the
                    // conversation.
                    return false;
            }

            return true;

        }

        private void SendAcceptAssociateMessage(CcfUsbUnlockResponseType iAnswer)
        {
            EvleviaLogger.Instance.Verbose(_logMsgPrefix + "Sending Accept Associate");

            AcceptAssociate response = new AcceptAssociate() { Answer = iAnswer };
            CcfMessage message = new CcfMessage()
            {
                CcfMessageType = CcfMessageType.AcceptAssociate,
                SecurityFlags = SecurityFlags.None,
                MsgData = response.ToByteArray()
            };

            // MsgStatus is set only on success; a failure is recorded in the conversation's Status
            // instead.
            if (_EvleviaConversation.SendAnyMessage(message, null))
            {
                MsgStatus = Intel.EVLEVIA.Common.UI.Properties.Resources.CcfUnblock_AcceptAssociateSent;
            }
        }

        private BitmapImage GetUserAvatar(byte[] AvatarByteArr)
        {
            // Any exception, such as a null array raising ArgumentNullException in the
            // MemoryStream constructor, yields a null image.
            try
            {
                var stream = new MemoryStream(AvatarByteArr);
                var image = new BitmapImage();

                image.BeginInit();
                image.StreamSource = stream;
                image.EndInit();

                return image;
            }
            catch
            {
                // ignored
            }

            return null;
        }

        public string DenyContent
        {
            get
            {
                // The label reads Deny while the connection is up and Close after
                // ConversationClosed.
                if (IsWindowEnabled)
                {
                    return Intel.EVLEVIA.Common.UI.Properties.Resources.CcfUnblock_Deny;
                }
                return Intel.EVLEVIA.Common.UI.Properties.Resources.CcfUnblock_Close;
            }
        }

        public bool IsWindowEnabled
        {
            get { return !CommunicationLost; }
        }
        

        public string AuthText
        {
            get { return _authText; }
            set
            {
                _authText = value;
                NotifyPropertyChanged("AuthText");
            }
        }

        public BitmapImage Avatar
        {
            get { return _requesterAvatar; }
            set
            {
                _requesterAvatar = value;
                NotifyPropertyChanged("Avatar");
            }
        }
        
        /// <summary>
        /// Only logs; it raises no property notification, so the view does not show it.
        /// </summary>
        public string MsgStatus
        {
            get { return _status; }
            set
            {
                _status = value;
                EvleviaLogger.Instance.Verbose(_logMsgPrefix + _status);

            }
        }

        private string _status;

        public string Name
        {
            get
            {
                return _requesterName;
            }

            set
            {
                _requesterName = value;
                NotifyPropertyChanged("Name");
            }
        }

        private string _requesterName;

        #region Commands

        /// <summary>
        /// A new command object is created on each read. The order is: validate the password,
        /// require a received request, trust the requesting associate using the entered password,
        /// send Accept, end the handler, then close the window passed as the parameter.
        /// </summary>
        public ICommand ConfirmCommand => new RelayCommand<Window>((param) =>
                                                                  // close the main window
                                                                  {
                                                                      if (!PasswordCheckViewModel.ValidatePassword())
                                                                      {
                                                                          return;
                                                                      }

                                                                      if (authenticationRequest == null)
                                                                      {
                                                                          return;
                                                                      }

                                                                      CcfOperationsMng.Instance.AddEvleviaInstanceToTheListOfTrustedSbas(PasswordCheckViewModel.Password, authenticationRequest.EvleviaAssociate);

                                                                      SendAcceptAssociateMessage(CcfUsbUnlockResponseType.Accept);

                                                                      // Detaches this handler and releases the window
                                                                      // count before the window closes.
                                                                      _EvleviaConversation.ConversationHandler_Ended();
                                                                      
                                                                      if (param != null)
                                                                      {
                                                                          param.Close();
                                                                      }

                                                                  }
                                                                  );

        public ICommand DenyCommand => new RelayCommand<Window>((param) =>
                                                                  // Closing the window if the connection is up. If disconnected the title should be close and will behave like this command.
                                                                  {
                                                                      // After the connection is lost the command only
                                                                      // closes the window, without sending Decline or
                                                                      // ending the handler.
                                                                      if (IsWindowEnabled)
                                                                      {
                                                                          SendAcceptAssociateMessage(CcfUsbUnlockResponseType.Decline);
                                                                          _EvleviaConversation.ConversationHandler_Ended();
                                                                      }

                                                                      if (param != null)
                                                                      {
                                                                          param.Close();
                                                                      }
                                                                  }
                                                                  );
        #endregion
    }
}
