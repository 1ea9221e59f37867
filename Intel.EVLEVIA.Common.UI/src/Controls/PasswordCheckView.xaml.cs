/*
 * Code-behind for a password control: when it loads, it puts keyboard focus in the password box,
 * and each key press shows or hides the Caps Lock warning.
 */
using System.Windows;
using System.Windows.Input;

namespace Intel.EVLEVIA.Common.UI.Controls
{
    /// <summary>
    /// Interaction logic for PasswordCheckView.xaml
    /// </summary>
    public partial class PasswordCheckView
    {
        public PasswordCheckView()
        {
            InitializeComponent();
        }

        private void Password_KeyDown(object sender, KeyEventArgs e)
        {
            // Hidden, not Collapsed, keeps the warning's space reserved, so the layout does not
            // shift when it appears.
            capslockOnPassword.Visibility = System.Console.CapsLock ? Visibility.Visible : Visibility.Hidden;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Password.Focus();
        }
    }
}
