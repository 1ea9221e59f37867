/*
 * The plainest view model: it only raises property changes for the bindings, for rows and items
 * that need no validation.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Intel.EVLEVIA.Common.UI
{
    public class NotifyPropertyChangedViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
