/*
 * Wraps one CCF conversation with a peer associate. Notifications arrive through
 * ReceiveNotifications. Each new message has its signature checked for its type's trust level and
 * is decrypted if that level needs it. It then goes to the attached IConversationHandler on the UI
 * dispatcher. With no handler attached, Trust checks are answered here, and Associates or
 * AuthenticationRequest messages open a window whose view model becomes the handler. Outgoing
 * messages pass through SendAnyMessage, which signs, or signs and encrypts, according to the
 * message type's trust level. A static window count is shared by all instances, while each
 * instance tracks only the window it opened.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.Windows;
using System.Windows.Threading;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.UsbBlocker.UI.ViewModel;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.UsbBlocker.UI.View;
using Intel.EVLEVIA.UsbBlocker.UI.Properties;
using Intel.EVLEVIA.EvleviaCcf;


namespace Intel.EVLEVIA.UsbBlocker.UI
{
    public class EvleviaConversation
    {
        /// <summary>
        /// Prepended to every log line, including each value assigned to Status.
        /// </summary>
        private const string _logMsgPrefix = "EvleviaConversation: ";

        /// <summary>
        /// Used only to prompt for a password when an RSA-keyed, signed-and-encrypted message
        /// arrives on a manager instance.
        /// </summary>
        private LoginService _loginService = new LoginService();

        /// <summary>
        /// Replaced by the value CloseConversation returns; when it is null, new-message
        /// notifications are logged and dropped, and SendAnyMessage refuses with "No
        /// Conversation!".
        /// </summary>
        private EvleviaCcfConversation _ccfConversation;

        /// <summary>
        /// The receiver of validated messages; while it is null, ResponseToMessage handles
        /// Associates, Trust and AuthenticationRequest itself, and ForwardMsgToHandler does
        /// nothing.
        /// </summary>
        private IConversationHandler _conversationHandler;

        /// <summary>
        /// Its ID keys signature validation, trust checks and the encryption target in
        /// SendAnyMessage; the details view models read its name and avatar from here.
        /// </summary>
        public EvleviaCcfAssociate _evleviaCcfAssociate;

        /// <summary>
        /// Static, so it is shared by every conversation. Each new UsbUnblockView receives the
        /// current value and the count is then incremented. ConversationHandler_Ended decrements
        /// it. Example: two windows open give 2, and ending one gives 1.
        /// </summary>
        private static int NumOfOpenedWindows = 0;
        /// <summary>
        /// The window this instance opened; while it is non-null, its share of NumOfOpenedWindows
        /// has not yet been released.
        /// </summary>
        private Window OpenedWindow = null;

        #region Constructors

        /// <summary>
        /// Constructor to be called by new client requests.
        /// </summary>
        /// <param name="conversation"></param>
        public EvleviaConversation(EvleviaCcfConversation conversation) 
        {
            _ccfConversation = conversation;
            _evleviaCcfAssociate = conversation.Associate;

            if (_ccfConversation != null)
            {
                // Routes the conversation's notifications into this object; without this hook no
                // incoming message would be processed.
                _ccfConversation.NotificationHandler = ReceiveNotifications;
            }  
        }


        /// <summary>
        /// Leaves conversation, handler and associate unset until SetRequesterData supplies them.
        /// </summary>
        public EvleviaConversation()
        {

        }
        /// <summary>
        /// Unlike the notification constructor, this attaches a handler up front and does not hook
        /// NotificationHandler.
        /// </summary>
        public void SetRequesterData(EvleviaCcfConversation conversation, IConversationHandler conversationHandler)
        {
            
            _conversationHandler = conversationHandler;
            _ccfConversation = conversation;
            _evleviaCcfAssociate = conversation.Associate;
        }
        #endregion

        /// <summary>
        /// Monitoring messages from the Conversation
        /// </summary>
        /// <param name="what"></param>
        /// <param name="data"></param>
        public void ReceiveNotifications(int what, object data)
        {
            // The data argument is ignored; only the notification code drives handling.
            DoOnreceiveNotifications(what);  
        }

        /// <summary>
        /// Careful! It's not being called only once for each conversation object so you may want to do what you need in this flow only once. Use a guard if neccessery.
        /// </summary>
        public void ConversationHandler_Ended()
        {
            // Detaching the handler sends later messages back through the dispatch switch in
            // ResponseToMessage. The OpenedWindow check makes repeated calls decrement the shared
            // count at most once per opened window.
            _conversationHandler = null;
            if (OpenedWindow != null)
            {
                NumOfOpenedWindows--;
                OpenedWindow = null;
            }
        }

        public void ConversationHandler_CloseConversation()
        {
            _ccfConversation = CcfOperationsMng.Instance.CloseConversation(_ccfConversation);
            // Invoke is synchronous, so the handler receives the null close signal before it is
            // detached on the next line.
            Application.Current.Dispatcher.Invoke(delegate
                {                                       // Null means that the conversation is over. views can handle this in their methods.
                    ForwardMsgToHandler(null, null);
                });
            _conversationHandler = null;
        }

        /// <summary>
        /// This method is handling messages from the Conversation.
        /// It's responsible for all the messages between the two since the conversation started.
        /// </summary>
        /// <param name="what"></param>
        private void DoOnreceiveNotifications(int what)
        {
            // Casts the raw int to the notification enum; any value without a matching case falls
            // to the default and is ignored.
            var evleviaTestCcfMsgType = (EvleviaCcfConversationNotification)what;
            EvleviaLogger.Instance.Verbose(_logMsgPrefix + "Got notification: " + evleviaTestCcfMsgType);
            switch (evleviaTestCcfMsgType)                              
            {
                // Closed, bad-data and broken notifications all end the conversation in the same
                // way.
                case EvleviaCcfConversationNotification.EVLEVIA_CCF_CONV_NOTIFY_CLOSED:
                case EvleviaCcfConversationNotification.EVLEVIA_CCF_CONV_NOTIFY_BAD_DATA:
                case EvleviaCcfConversationNotification.EVLEVIA_CCF_CONV_NOTIFY_BROKEN:
                    EvleviaLogger.Instance.Verbose(_logMsgPrefix + evleviaTestCcfMsgType);
                    ConversationHandler_CloseConversation();
                    break;

                case EvleviaCcfConversationNotification.EVLEVIA_CCF_CONV_NOTIFY_NEW_MSG:
                    if (_ccfConversation == null)
                    {
                        EvleviaLogger.Instance.Verbose(_logMsgPrefix + "_ccfConversation is null - Closed Conversation");
                        Status = "Recieved message from closed conversation ";
                    }
                    else
                    {
                        string sCcfMessage = _ccfConversation.GetNextMessage();

                        var serviceManager = new ServiceManager.Common.ServiceManager();
                        CcfMessage ccfMessage;
                        string unsignedMsg;
                        bool bTrusted;

                        // This first check only unwraps the envelope so its message type can be
                        // read, and the trusted flag is ignored here. A non-zero result stops
                        // handling with a status and sends no corrupted reply. GetAnyMessage later
                        // re-checks according to the type's trust level.
                        if (serviceManager.CCF_ValidateSignature(_evleviaCcfAssociate.ID, sCcfMessage, out unsignedMsg, out bTrusted) == 0)
                        {
                            ccfMessage = ServiceManager.Common.CcfMessage.ExtractTheMessage(unsignedMsg);
                        }
                        else
                        {
                            Status = "invalid signature in recieved messgae!";
                            break;
                        }

                        // A false result triggers a MessageCorrupted reply. It comes from blank
                        // input, failed validation, unparsable trust data, a failed trust check,
                        // or an unhandled type while no handler is attached.
                        if (!ResponseToMessage(ccfMessage, sCcfMessage))
                        {
                            Status = "Message Corrupted";
                            SendMessageCorrupted();
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Handling incoming messages.
        /// The message is validated according to its trust level (and decrypted if needed) before it is handled.
        /// </summary>
        /// <param name="ccfMessage"></param>
        /// <param name="originalMessage"></param>
        /// <returns></returns>
        private bool ResponseToMessage(CcfMessage ccfMessage, string originalMessage)
        {
            // A null message or blank original text counts as not handled.
            if (ccfMessage == null || originalMessage.IsTrimmedStringNullOrEmpty())
            {
                return false;
            }

            EvleviaLogger.Instance.Verbose(_logMsgPrefix + "Message Received: " + ccfMessage.CcfMessageType);

            // From here on ccfMessage is the re-extracted message, or null if validation failed.
            ccfMessage = GetAnyMessage(ccfMessage, originalMessage);  // validate the message signature, and if needed, decrypt it

            if (ccfMessage == null)
            {
                return false;
            }

            // Moving forward the validated messages by the conversation
            if (_conversationHandler != null)
            {
                // With a handler attached, every validated message goes to it asynchronously on
                // the UI thread, and true is returned whether or not the handler accepts it.
                Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                {                                       
                    ForwardMsgToHandler(ccfMessage, originalMessage);
                }));

                return true;
                
            }

            // Note, that we will get only to the case below if the conversation is not initialized.
            switch (ccfMessage.CcfMessageType)
            {
                // The window is built inside BeginInvoke, so true is returned before it exists.
                // The handler is set from the responder view model's DetailsViewModel before the
                // first message is forwarded, because ForwardMsgToHandler drops messages while no
                // handler is set.
                case CcfMessageType.Associates:
                    Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        OpenedWindow = new UsbUnblockView(NumOfOpenedWindows++) { DataContext = new UsbUnblockResponderViewModel(this) };
                        OpenedWindow.Show();
                        // Initializing the conversation handler for responser
                        _conversationHandler = ((UsbUnblockResponderViewModel)OpenedWindow.DataContext).DetailsViewModel;
                        ForwardMsgToHandler(ccfMessage, originalMessage);
                    }));
                    break;
                case CcfMessageType.Trust:
                    // The payload is parsed only to reject invalid data; CCF_CheckTrust receives
                    // the raw MsgData.
                    CheckTrust checkTrust = BaseCcfData.FromByteArray<CheckTrust>(ccfMessage.MsgData);
                    if (checkTrust == null)
                    {
                        Status = "Invalid Data received";
                        return false;
                    }
                    Status = "checkTrust";
                    CheckTrustStatus trustStatus;
                    var serviceManager = new ServiceManager.Common.ServiceManager();
                    int ret = serviceManager.CCF_CheckTrust(_evleviaCcfAssociate.ID, ccfMessage.MsgData, out trustStatus);
                    if (ret != 0)
                    {
                        Status = "Internal Error";
                        return false;
                    }
                    // Replies to the peer with the resulting trust status.
                    SendResponseTrustMessage(trustStatus);
                    break;
                // Same window pattern as Associates, using AuthorizationRequestViewModel and its
                // DetailsViewModel as the handler.
                case CcfMessageType.AuthenticationRequest:
                        Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                        {
                            OpenedWindow = new UsbUnblockView(NumOfOpenedWindows++) { DataContext = new AuthorizationRequestViewModel(this) };
                            OpenedWindow.Show();
                            // Initializing the conversation handler for responser
                            _conversationHandler = ((AuthorizationRequestViewModel)OpenedWindow.DataContext).DetailsViewModel;
                            ForwardMsgToHandler(ccfMessage, originalMessage);
                        }));
                    break;
                default:
                    // Any other message type is refused, which leads to a MessageCorrupted reply.
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Passing the message to the conversation handler
        /// </summary>
        /// <param name="ccfMessage"></param>
        /// <param name="originalMessage"></param>
        private void ForwardMsgToHandler(CcfMessage ccfMessage, string originalMessage)
        {
            // Without a handler, messages and the close signal are silently dropped.
            if (_conversationHandler == null)
            {
                return;
            }

            // A message the handler rejects is logged and does not bring the window forward.
            if (!_conversationHandler.NewMsgRecieved(ccfMessage, originalMessage))
            {
                EvleviaLogger.Instance.Verbose(_logMsgPrefix + "Incorrect message flow : " + ccfMessage.CcfMessageType);
                return;
            }

            // The window is restored and focused only after the handler has accepted the message.
            if (OpenedWindow != null)
            {
                OpenedWindow.WindowState = WindowState.Normal; // Appears from the tray
                OpenedWindow.Focus();  // Appear on top of other windows
            }
        }

        /// <summary>
        /// Validates the original text according to the trust level of the type the envelope
        /// declares. Returns the re-extracted message, the same object for Always, or null on any
        /// failure.
        /// </summary>
        private CcfMessage GetAnyMessage(CcfMessage ccfMessage, string originalMessage)
        {
            ServiceManager.Common.ServiceManager serviceManager;
            string unsignedMsg;
            bool bTrusted;
            TrustLevel trustlevel = CcfMessage.GetTrustLevel(ccfMessage.CcfMessageType);

            switch (trustlevel)
            {
                case TrustLevel.SignedEncrypted:
                    // An empty password is used unless this is an RSA-keyed message on a manager
                    // instance, in which case the user is prompted.
                    SecureString password = new SecureString();

                    if (ccfMessage.CcfKeyType == PublicKeyType.Rsa &&
                         CcfOperationsMng.Instance.IsManager)
                    {
                        bool ret = _loginService.GetPassword(out password);
                        // A cancelled or failed prompt rejects the message before any decryption
                        // is attempted.
                        if (!ret)
                        {
                            Status = "Wrong Password - unable to validate the message";
                            return null;
                        }
                    }

                    serviceManager = new ServiceManager.Common.ServiceManager();
                    // A non-zero result means the message is corrupted. A zero result with an
                    // untrusted sender is also rejected, but only logged, without setting Status.
                    if (serviceManager.CCF_ValidateSignatureAndDecryptMessage(_evleviaCcfAssociate.ID, originalMessage, password, out unsignedMsg, out bTrusted) == 0)
                    {
                        if (!bTrusted)
                        {
                            EvleviaLogger.Instance.Verbose(_logMsgPrefix + "Not trusted");
                            return null;
                        }

                        ccfMessage = ServiceManager.Common.CcfMessage.ExtractTheMessage(unsignedMsg);
                    }
                    else
                    {
                        Status = "Corrupted message!";
                        return null;
                    }
                    break;

                // SignedTrusted requires both a valid signature and a trusted signer.
                case TrustLevel.SignedTrusted:
                    serviceManager = new ServiceManager.Common.ServiceManager();
                    if (serviceManager.CCF_ValidateSignature(_evleviaCcfAssociate.ID, originalMessage, out unsignedMsg, out bTrusted) == 0)
                    {
                        if (!bTrusted)
                        {
                            EvleviaLogger.Instance.Verbose(_logMsgPrefix + "Not trusted");
                            return null;
                        }

                        ccfMessage = ServiceManager.Common.CcfMessage.ExtractTheMessage(unsignedMsg);
                    }
                    else
                    {
                        Status = "invalid signature in the received message!";
                        return null;
                    }
                    break;

                // Signed accepts a valid signature even when the signer is not trusted.
                case TrustLevel.Signed:
                    serviceManager = new ServiceManager.Common.ServiceManager();
                    if (serviceManager.CCF_ValidateSignature(_evleviaCcfAssociate.ID, originalMessage, out unsignedMsg, out bTrusted) == 0)
                    {
                        ccfMessage = ServiceManager.Common.CcfMessage.ExtractTheMessage(unsignedMsg);
                    }
                    else
                    {
                        Status = "invalid signature in the received message!";
                        return null;
                    }
                    break;

                // Always skips validation and returns the message as it was passed in.
                case TrustLevel.Always:
                    break;

                default:
                    // An unknown trust level rejects the message.
                    return null;
            }

            return ccfMessage;
        }

        /// <summary>
        /// Every assignment is logged with the prefix, so Status also acts as a trace of each
        /// outcome.
        /// </summary>
        public string Status
        {
            get { return _status; }
            set
            {
                _status = value;
                EvleviaLogger.Instance.Verbose(_logMsgPrefix + _status);

            }
        }
        private string _status;

        /// <summary>
        ///  Sending a simple chat message. 
        /// </summary>
        /// <param name="ChatMsg"></param>
        public void SendChatMessage(string ChatMsg)
        {
            EvleviaLogger.Instance.Verbose(_logMsgPrefix + "Sending Chat Message");

            // No password is passed, so SendAnyMessage signs with an empty SecureString.
            CcfChat chatMessage = new CcfChat() { Text = ChatMsg};
            CcfMessage message = new CcfMessage()
            {
                CcfMessageType = CcfMessageType.Chat,
                SecurityFlags = SecurityFlags.None,
                MsgData = chatMessage.ToByteArray()
            };
            if (SendAnyMessage(message, null))
            {
                Status = "Chat sent";
            }
        }
        /// <summary>
        /// a message that represents an answer to the verification flow 
        /// </summary>
        private void SendResponseTrustMessage(CheckTrustStatus status)
        {
            EvleviaLogger.Instance.Verbose(_logMsgPrefix + "Sending Response Trust");

            ResponseTrust response = new ResponseTrust() { TrustStatus = status };
            CcfMessage message = new CcfMessage()
            {
                CcfMessageType = CcfMessageType.ResponseTrust,
                SecurityFlags = SecurityFlags.None,
                MsgData = response.ToByteArray()
            };

            if (SendAnyMessage(message, null))
            {
                Status = "Response Trust sent";
            }
        }
        /// <summary>
        /// a message that tells the peer that the received message was corrupted
        /// </summary>
        private void SendMessageCorrupted()
        {
            EvleviaLogger.Instance.Verbose(_logMsgPrefix + "Sending Message Corrupted");
            Status = "";
            MessageCorrupted message1 = new MessageCorrupted() { Text = "Message Corrupted" };

            CcfMessage message = new CcfMessage()
            {
                CcfMessageType = CcfMessageType.MessageCorrupted,
                SecurityFlags = SecurityFlags.None,
                MsgData = message1.ToByteArray()
            };
            if (SendAnyMessage(message, null))
            {
                Status = "Message Corrupted sent";
            }
        }


        /// <summary>
        /// Builds the wire text, signs it or signs and encrypts it for the type's trust level, and
        /// sends it. Any failure, including an exception, sets Status and returns false. A null
        /// password becomes an empty SecureString.
        /// </summary>
        public bool SendAnyMessage(CcfMessage ccfMessage, SecureString password = null)
        {
            Status = "";

            try
            {
                if (_ccfConversation == null)
                {
                    Status = "No Conversation!";
                    return false;
                }

                string message = ccfMessage.BuildTheMessage();

                var serviceManager = new ServiceManager.Common.ServiceManager();
                if (password == null)
                {
                    password = new SecureString();
                }

                string signedEncryptedMsg = "";
                TrustLevel trustlevel = CcfMessage.GetTrustLevel(ccfMessage.CcfMessageType);

                switch (trustlevel)
                {
                    case TrustLevel.SignedEncrypted:
                        // Encrypts for the associate, whose ID must parse as a Guid; a malformed
                        // ID throws, and the catch below reports "Failed to Send Message".
                        if (serviceManager.CCF_SignAndEncryptMessage(password, message, new Guid(_evleviaCcfAssociate.ID), out signedEncryptedMsg) != 0)
                        {
                            Status = "Failed to sign the data";
                            return false;
                        }
                        break;

                    case TrustLevel.Signed:
                        if (serviceManager.CCF_SignMessage(password, message, out signedEncryptedMsg) != 0)
                        {
                            Status = "Failed to sign the data";
                            return false;
                        }
                        break;

                    // Always-level messages are sent unsigned.
                    case TrustLevel.Always:
                        signedEncryptedMsg = message;
                        break;
                }

                // Trust levels without a case here, SignedTrusted among them, leave the text empty
                // and are refused; an empty result from a signing call is refused the same way.
                if (signedEncryptedMsg == "")
                {
                    Status = "Failed to Send Message, message is Empty!";
                    return false;
                }

                // Any non-zero code from SendMessage counts as a failed send.
                if (_ccfConversation.SendMessage(signedEncryptedMsg) != 0)
                {
                    Status = "Failed to Send Message";
                    return false;
                }
            }
            catch (Exception)
            {
                Status = "Failed to Send Message";
                return false;
            }

            return true;
        }
    }
}
