/*
 * WPF window code-behind that only loads its XAML-defined content, hidden from designer toolboxes.
 */
using System.ComponentModel;
using System.Windows;

namespace Intel.EVLEVIA.Common.UI.Controls
{
    [DesignTimeVisible(false)]
    public partial class DecryptPasswordView : Window
    {
        public DecryptPasswordView()
        {
            // Loads the paired XAML markup; without this call the window shows no content.
            this.InitializeComponent();
        }
    }
}
