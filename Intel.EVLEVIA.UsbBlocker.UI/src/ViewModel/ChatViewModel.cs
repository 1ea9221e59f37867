/*
 * The chat beside an unblock conversation: the lines both sides wrote, each after its writer's
 * name, and the line being typed. Sending hands the line to the conversation and shows it as
 * ours; the conversation shows the other side's lines through AddTheirMessage.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel
{
    public class ChatViewModel : ViewModelBase
    {
        private readonly EvleviaAssociate _me;
        private readonly EvleviaAssociate _them;
        private readonly Action<string> _sendMessage;
        private bool _isChatEnabled = true;
        private string _message;

        public ChatViewModel(EvleviaAssociate me, EvleviaAssociate them, Action<string> sendMessage)
        {
            _me = me;
            _them = them;
            _sendMessage = sendMessage;
            Messages = new ObservableCollection<string>();
        }

        public ObservableCollection<string> Messages { get; private set; }

        public bool IsChatEnabled
        {
            get { return _isChatEnabled; }
            set
            {
                _isChatEnabled = value;
                NotifyPropertyChanged("IsChatEnabled");
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                NotifyPropertyChanged("Message");
            }
        }

        /// <summary>
        /// Sends the typed line; an empty line or a closed chat sends nothing.
        /// </summary>
        public ICommand SendCommand
        {
            get
            {
                return new RelayCommand(param =>
                {
                    if (!IsChatEnabled || string.IsNullOrWhiteSpace(Message))
                    {
                        return;
                    }

                    _sendMessage(Message);
                    AddMessage(_me, Message);
                    Message = string.Empty;
                });
            }
        }

        public void AddTheirMessage(string text)
        {
            AddMessage(_them, text);
        }

        private void AddMessage(EvleviaAssociate writer, string text)
        {
            Messages.Add(string.Format("{0}: {1}", writer == null ? string.Empty : writer.CcfAssociateName, text));
        }
    }
}
