/*
 * A password box whose password binds: Password is a SecureString that follows what the user
 * types, and setting it to an empty (or no) password clears the box.
 */
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace Intel.EVLEVIA.Common.UI.CustomControls
{
    public class SecurePasswordBox : UserControl
    {
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register("Password", typeof(SecureString), typeof(SecurePasswordBox),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordChanged));

        private readonly PasswordBox _passwordBox = new PasswordBox();
        private bool _isTyping;

        public SecurePasswordBox()
        {
            Content = _passwordBox;
            _passwordBox.PasswordChanged += (sender, e) =>
            {
                _isTyping = true;
                Password = _passwordBox.SecurePassword;
                _isTyping = false;
            };
        }

        public SecureString Password
        {
            get { return (SecureString)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }

        /// <summary>
        /// Puts the keyboard focus into the box.
        /// </summary>
        public new bool Focus()
        {
            return _passwordBox.Focus();
        }

        private static void OnPasswordChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var box = (SecurePasswordBox)sender;
            var password = e.NewValue as SecureString;
            if (!box._isTyping && (password == null || password.Length == 0))
            {
                box._passwordBox.Clear();
            }
        }
    }
}
