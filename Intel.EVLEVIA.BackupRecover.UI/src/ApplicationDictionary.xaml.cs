/*
 * Resource dictionary marked with the ApplicationResources attribute; its constructor only loads
 * the resources declared in its paired XAML.
 */
using Intel.EVLEVIA.Common.UI.Contracts;

namespace Intel.EVLEVIA.BackupRecover.UI
{
    /// <summary>
    /// Interaction logic for ApplicationDictionary.xaml
    /// </summary>
    [ApplicationResources]
    internal partial class ApplicationDictionary : System.Windows.ResourceDictionary
    {
        public ApplicationDictionary()
        {
            this.InitializeComponent();
        }
    }
}
