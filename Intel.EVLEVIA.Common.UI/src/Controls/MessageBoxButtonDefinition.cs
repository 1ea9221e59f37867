/*
 * One button of a MessageBoxView: its text, the command it runs (the view's confirm or cancel
 * command) and whether Enter presses it.
 */
using System.Windows.Input;

namespace Intel.EVLEVIA.Common.UI.Controls
{
    public class MessageBoxButtonDefinition
    {
        public MessageBoxButtonDefinition(string text, ICommand command) : this(text, command, false)
        {
        }

        public MessageBoxButtonDefinition(string text, ICommand command, bool isDefault)
        {
            Text = text;
            Command = command;
            IsDefault = isDefault;
        }

        public string Text { get; private set; }

        public ICommand Command { get; private set; }

        public bool IsDefault { get; private set; }
    }
}
