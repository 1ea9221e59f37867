/*
 * Shows the application's modal message dialog, with a system-tray balloon as an alternative. The
 * static Warn, Inform, Error, WarnConfirm, Confirm and Ask helpers fill in a title and button
 * definitions, then pass everything to ShowMsg, which moves the work onto the application
 * dispatcher. ShowMsgInThread then either raises a balloon through the main window's notify icon,
 * when that window is minimized and balloons are allowed, or opens the dialog through
 * ShowMsgWindow. A balloon request stores its arguments in the static currentData until a click or
 * close handler consumes it. The dialog closes through two class-level routed commands that set
 * DialogResult, and that value becomes the bool? passed to reply callbacks.
 */
using System;
using System.Windows;
using Intel.EVLEVIA.Common.Configuration;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Forms;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Reflection;
using Intel.EVLEVIA.UI.Services;
using Intel.EVLEVIA.Common.UI.Properties;
using System.Windows.Data;
using System.Collections.ObjectModel;
using Intel.EVLEVIA.Utils;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using CheckBox = System.Windows.Controls.CheckBox;
using SystemFonts = System.Drawing.SystemFonts;

namespace Intel.EVLEVIA.Common.UI.Controls
{
    /// <summary>
    /// Interaction logic for MessageBoxView.xaml
    /// </summary>
    public partial class MessageBoxView : ScalingWindow
    {
        #region Constants

        /// <summary>
        /// Thirty seconds, passed to ShowBalloonTip, which takes its timeout in milliseconds. Both
        /// balloon paths use it.
        /// </summary>
        private const int DefaultBalloonTipTimeout = 30000;

        #endregion

        #region Fields

        /// <summary>
        /// Backing store for ButtonDefinitions. It stays null until the property getter first runs.
        /// </summary>
        private ObservableCollection<MessageBoxButtonDefinition> _buttonDefinitions = null;
        /// <summary>
        /// The single pending balloon request, shared by every balloon path. A new balloon replaces
        /// whatever is stored here, so only the latest request is consumed when a balloon is
        /// clicked or closed. Each handler sets it back to null once it has dealt with the request.
        /// </summary>
        private static MessageData currentData;
        /// <summary>
        /// True from ShowBalloonTip until any click or close handler runs. SimulateBalloonClicke
        /// checks it so it acts only while a balloon is on screen.
        /// </summary>
        private static bool _isBalloonShowing = false;
        /// <summary>
        /// Found through reflection on the main window the first time it is needed, then reused for
        /// every later balloon.
        /// </summary>
        private static NotifyIcon appNotifyIcon = null;

        #endregion

        #region Properties

        /// <summary>
        /// The icon source for this window. The constructor sets it to the built-in pack resource,
        /// may replace it with the configured desktop icon, and then decodes it into Icon.
        /// </summary>
        public Uri WindowIcon
        {
            get;
            set;
        }

        #endregion

        #region Insert from XAML

        /// <summary>
        /// The dialog's heading text, which defaults to an empty string. ShowMsgWindow sets it to
        /// the title.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(string), typeof(MessageBoxView), new PropertyMetadata(string.Empty));

        /// <summary>
        /// The body text of the dialog. It has no default value, so it stays null until
        /// ShowMsgWindow sets it.
        /// </summary>
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(MessageBoxView));

        public static readonly DependencyProperty MessageIconProperty =
                    DependencyProperty.Register("MessageIcon", typeof(ImageSource), typeof(MessageBoxView));

        /// <summary>
        /// Changing this value runs OnStopShowingBindingChanged, which attaches the binding to the
        /// checkbox.
        /// </summary>
        public static readonly DependencyProperty StopShowingBindingProperty =
            DependencyProperty.Register("StopShowingBinding", typeof(BindingBase), typeof(MessageBoxView), new PropertyMetadata(new PropertyChangedCallback(OnStopShowingBindingChanged)));

        /// <summary>
        /// Has no explicit metadata, so it reads false until ShowMsgWindow assigns it.
        /// </summary>
        public static readonly DependencyProperty CanStopShowingProperty =
            DependencyProperty.Register("CanStopShowing", typeof(bool), typeof(MessageBoxView));

        /// <summary>
        /// Handled on the class by OnConfirmExecuted, which closes the dialog with DialogResult
        /// true.
        /// </summary>
        public static RoutedCommand CloseConfirmCommand = new RoutedCommand("CloseConfirm", typeof(MessageBoxView));

        /// <summary>
        /// Handled on the class by OnCancelExecuted, which closes the dialog with DialogResult
        /// false.
        /// </summary>
        public static RoutedCommand CancelCommand = new RoutedCommand("Cancel", typeof(MessageBoxView));

        #endregion

        #region Construction/Initialization

        /// <summary>
        /// Registers both commands once per type, so any button inside any MessageBoxView that
        /// invokes them reaches the static handlers. The window arrives as the sender.
        /// </summary>
        static MessageBoxView()
        {
            CommandManager.RegisterClassCommandBinding(typeof(MessageBoxView), new CommandBinding(CloseConfirmCommand, OnConfirmExecuted));
            CommandManager.RegisterClassCommandBinding(typeof(MessageBoxView), new CommandBinding(CancelCommand, OnCancelExecuted));
        }

        /// <summary>
        /// useDefaultIcon forces the built-in icon even when a custom desktop icon is configured.
        /// ShowMsgWindow passes true when the title matches GlobalApplicationInfo's default product
        /// name, so the Wizard helpers always get the built-in icon.
        /// </summary>
        public MessageBoxView(bool useDefaultIcon = false)
        {            
            InitializeComponent();
            WindowIcon = new Uri("pack://application:,,,/Intel.EVLEVIA.Common.UI;component/Controls/Images/SynoLorGreenIcon.ico");
            bool configCorrupted;
            // configCorrupted is an out value reported by the loader. It is checked before
            // anything from settings is used.
            var settings = UiSettingsData.Load(out configCorrupted);
            try
            {
                // The configured icon is used only when every condition holds: the configuration
                // loaded cleanly, a DesktopIcon exists, its original string is not blank after
                // trimming, and the caller did not ask for the default. Otherwise the built-in URI
                // from the line above stays in place.
                if (!configCorrupted && settings != null && settings.DesktopIcon != null && !StringUtils.IsTrimmedStringNullOrEmpty(settings.DesktopIconOriginalString) && !useDefaultIcon)
                {
                    WindowIcon = new Uri(settings.DesktopIconOriginalString);
                }
                // The window's Icon takes the first frame of the .ico file. If the URI is
                // malformed or the decoder fails, the catch below logs the error and Icon is left
                // unset instead of failing construction.
                IconBitmapDecoder bitmapDecoder = new IconBitmapDecoder(WindowIcon, BitmapCreateOptions.None, BitmapCacheOption.Default);
                Icon = bitmapDecoder.Frames[0];
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
            }
        } 

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the header of this item.
        /// </summary>
        /// <returns>
        /// The header of this item. 
        /// </returns>
        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// Gets or sets the message of this item.
        /// </summary>
        /// <returns>
        /// The message of this item. 
        /// </returns>
        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public ImageSource MessageIcon
        {
            get { return (ImageSource)GetValue(MessageIconProperty); }
            set { SetValue(MessageIconProperty, value); }
        }

        /// <summary>
        /// Binding applied to the DontShowAgain checkbox
        /// </summary>
        public BindingBase StopShowingBinding
        {
            get { return (BindingBase)GetValue(StopShowingBindingProperty); }
            set { SetValue(StopShowingBindingProperty, value); }
        }

        /// <summary>
        /// Copies a new binding onto the dontShowCheck checkbox's IsChecked, so the user's choice
        /// flows straight to the bound source. Clearing the property, or a sender of another type,
        /// leaves the checkbox untouched.
        /// </summary>
        private static void OnStopShowingBindingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var mbView = sender as MessageBoxView;
            var binding = e.NewValue as BindingBase;

            if (mbView == null || binding == null)
            {
                return;
            }

            mbView.dontShowCheck.SetBinding(CheckBox.IsCheckedProperty, binding);
        }

        /// <summary>
        /// Defines whether the message box has the DontShowAgain checkbox or not
        /// </summary>
        public bool CanStopShowing
        {
            get { return (bool)GetValue(CanStopShowingProperty); }
            set { SetValue(CanStopShowingProperty, value); }
        }

        public ObservableCollection<MessageBoxButtonDefinition> ButtonDefinitions
        {
            // Created on first access, so ShowMsgWindow can add definitions without an explicit
            // initialization step. Buttons appear in the order the definitions were added.
            get { return _buttonDefinitions ?? (_buttonDefinitions = new ObservableCollection<MessageBoxButtonDefinition>()); } 
        }

        #endregion

        /// <summary>
        /// Entry point for every helper below. It can be called from any thread, and any failure is
        /// answered by falling back to the standard WPF MessageBox.
        /// </summary>
        public static void ShowMsg(string title, string message, MessageBoxType msgType, bool canStopShowing, BindingBase stopShowBinding, object dataContext, Action<bool?> replyCallback, bool canShowAsBalloon, params MessageBoxButtonDefinition[] definitions)
        {
            // Records whether the caller's callback has already run. Without it, an exception
            // thrown by the callback itself would reach the catch and show a second, fallback box
            // that calls the callback again.
            bool replied = false;
            // Wraps the callback only when there is one, so a null callback stays null downstream
            // and the code there can still tell the reply and no-reply cases apart.
            Action<bool?> guardedCallback = replyCallback == null ? null : new Action<bool?>(r => { replied = true; replyCallback(r); });
            try
            {
                // Off the UI thread, Dispatcher.Invoke runs the work synchronously on the
                // application's dispatcher. The calling thread therefore blocks until a modal
                // dialog is dismissed, and exceptions from that work are rethrown here, where the
                // catch below handles them.
                if (Dispatcher.CurrentDispatcher != Application.Current.Dispatcher)
                {
                    Application.Current.Dispatcher.Invoke(() => { ShowMsgInThread(title, message, msgType, canStopShowing, stopShowBinding, dataContext, guardedCallback, canShowAsBalloon, definitions); });
                    return;
                }
                ShowMsgInThread(title, message, msgType, canStopShowing, stopShowBinding, dataContext, guardedCallback, canShowAsBalloon, definitions);
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
                // If the callback already ran before the failure, the caller has its answer and no
                // fallback box is shown.
                if (replied)
                {
                    return;
                }
                var image = MessageBoxImage.None;
                var buttons = MessageBoxButton.OK;
                // Maps the message type to a standard icon. Only Confirmation gets Yes/No/Cancel;
                // every other type gets a single OK button.
                switch (msgType)
                {
                    case MessageBoxType.Confirmation:
                        image = MessageBoxImage.Question;
                        buttons = MessageBoxButton.YesNoCancel;
                        break;
                    case MessageBoxType.Information:
                        image = MessageBoxImage.Asterisk;
                        break;
                    case MessageBoxType.Warning:
                        image = MessageBoxImage.Exclamation;
                        break;
                    case MessageBoxType.Error:
                        image = MessageBoxImage.Hand;
                        break;
                }
                var result = MessageBox.Show(message, title, buttons, image);
                if (replyCallback != null)
                {
                    // Converts the fallback result into the same tri-state answer the custom
                    // dialog gives. For example, Cancel in a Confirmation box gives false, OK or
                    // Yes gives true, and any other result such as None gives null.
                    if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                    {
                        replyCallback.Invoke(true);
                    }
                    else if (result == MessageBoxResult.Cancel || result == MessageBoxResult.No)
                    {
                        replyCallback.Invoke(false);
                    }
                    else
                    {
                        replyCallback.Invoke(null);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Must run on the UI thread; ShowMsg guarantees this. A balloon is used only when a main
        /// window exists, is minimized and canShowAsBalloon is true. In every other case the modal
        /// dialog opens immediately.
        /// </summary>
        public static void ShowMsgInThread(string title, string message, MessageBoxType msgType, bool canStopShowing, BindingBase stopShowBinding, object dataContext, Action<bool?> replyCallback, bool canShowAsBalloon, params MessageBoxButtonDefinition[] definitions)
        {
            if (Application.Current.MainWindow != null &&
                Application.Current.MainWindow.WindowState == WindowState.Minimized)
            {
                // For EVLEVIA we show a ballon instead of message box
                if (canShowAsBalloon)
                {
                    if (appNotifyIcon == null)
                    {
                        // Reads a property named NotifyIcon from the main window, then a
                        // NotifyIcon property from that object, to reach the WinForms tray icon.
                        // Both lookups go by name through reflection.
                        var notificationIcon = Application.Current.MainWindow.GetType().GetProperty("NotifyIcon").GetValue(Application.Current.MainWindow, null);
                        appNotifyIcon = notificationIcon.GetType().GetProperty("NotifyIcon").GetValue(notificationIcon, null) as NotifyIcon;
                        if (appNotifyIcon == null)
                        {
                            // Without a tray icon nothing is shown and the callback is never
                            // invoked.
                            return;
                        }
                    }

                    // Information and Confirmation share the Info icon. Any other message type
                    // keeps None.
                    var icon = ToolTipIcon.None;
                    switch (msgType)
                    {
                        case MessageBoxType.Information:
                        case MessageBoxType.Confirmation:
                            icon = ToolTipIcon.Info;
                            break;
                        case MessageBoxType.Warning:
                            icon = ToolTipIcon.Warning;
                            break;
                        case MessageBoxType.Error:
                            icon = ToolTipIcon.Error;
                            break;
                    }

                    // Stores every argument, including the button definitions, so that
                    // OnBalloonClicked can later rebuild the full dialog with the same content.
                    currentData = new MessageData()
                    {
                        Title = title,
                        Message = message,
                        MessageType = msgType,
                        CanStopShowing = canStopShowing,
                        DataContext = dataContext,
                        StopShowingBinding = stopShowBinding,
                        ButtonDefinitions = definitions,
                        Callback = replyCallback
                    };
                    // Removing the handlers before adding them keeps each one subscribed at most
                    // once, however many balloons are raised.
                    appNotifyIcon.BalloonTipClicked -= OnBalloonClicked;
                    appNotifyIcon.BalloonTipClosed -= OnBalloonClosed;
                    appNotifyIcon.BalloonTipClicked += OnBalloonClicked;
                    appNotifyIcon.BalloonTipClosed += OnBalloonClosed;
                    _isBalloonShowing = true;
                    appNotifyIcon.ShowBalloonTip(DefaultBalloonTipTimeout, title, message, icon);
                    return;
                }
            }

            if (replyCallback != null)
            {
                // Runs the callback with the dialog's DialogResult. ShowMsgWindow does not return
                // until the dialog closes.
                replyCallback.Invoke(ShowMsgWindow(title, message, msgType, canStopShowing, stopShowBinding, dataContext, definitions));
            }
            else
            {
                ShowMsgWindow(title, message, msgType, canStopShowing, stopShowBinding, dataContext, definitions);
            }
        }

        /// <summary>
        /// Raises a tray balloon whenever a main window exists, whether or not it is minimized, and
        /// never opens the dialog. A click answers true and a close gives no answer. With no main
        /// window it does nothing.
        /// </summary>
        public static void ShowBallonMessage(string title, string message, MessageBoxType msgType, object dataContext, Action<bool?> replyCallback)
        {
            if (Application.Current.MainWindow != null)
            {
                if (appNotifyIcon == null)
                {
                    var notificationIcon = Application.Current.MainWindow.GetType().GetProperty("NotifyIcon").GetValue(Application.Current.MainWindow, null);
                    appNotifyIcon = notificationIcon.GetType().GetProperty("NotifyIcon").GetValue(notificationIcon, null) as NotifyIcon;
                    if (appNotifyIcon == null)
                    {
                        return;
                    }
                }

                var icon = ToolTipIcon.None;
                switch (msgType)
                {
                    case MessageBoxType.Information:
                    case MessageBoxType.Confirmation:
                        icon = ToolTipIcon.Info;
                        break;
                    case MessageBoxType.Warning:
                        icon = ToolTipIcon.Warning;
                        break;
                    case MessageBoxType.Error:
                        icon = ToolTipIcon.Error;
                        break;
                }
                // Has no button definitions, so SimulateBalloonClicke ignores balloons raised
                // here.
                currentData = new MessageData()
                {
                    Title = title,
                    Message = message,
                    MessageType = msgType,
                    DataContext = dataContext,
                    Callback = replyCallback
                };
                // Uses the OnBalloonTip handler pair, not the OnBalloon pair, which is what gives
                // this path its different click and close behaviour.
                appNotifyIcon.BalloonTipClicked -= OnBalloonTipClicked;
                appNotifyIcon.BalloonTipClosed -= OnBalloonTipClosed;
                appNotifyIcon.BalloonTipClicked += OnBalloonTipClicked;
                appNotifyIcon.BalloonTipClosed += OnBalloonTipClosed;
                _isBalloonShowing = true;
                appNotifyIcon.ShowBalloonTip(DefaultBalloonTipTimeout, title, message, icon);
            }
        }

        /// <summary>
        /// Clears the showing flag even when nothing is pending, then detaches this pair of
        /// handlers so later balloons do not reuse it.
        /// </summary>
        private static void OnBalloonTipClicked(object sender, EventArgs e)
        {
            _isBalloonShowing = false;
            if (currentData == null)
            {
                return;
            }
            if (appNotifyIcon != null)
            {
                appNotifyIcon.BalloonTipClicked -= OnBalloonTipClicked;
                appNotifyIcon.BalloonTipClosed -= OnBalloonTipClosed;
            }
            var mainWin = Application.Current.MainWindow;
            if (mainWin != null)
            {
                // restore EVLEVIA from system tray if minimized
                var methodInfo = mainWin.GetType().GetMethod("RestoreFromSysTray");
                if (methodInfo != null)
                {
                    methodInfo.Invoke(mainWin, null);
                }
            }
            if (currentData.Callback != null)
            {
                // A click counts as acceptance: the callback receives true without any dialog
                // being shown.
                currentData.Callback.Invoke(true);
            }
            currentData = null;
        }

        /// <summary>
        /// Dismissing this kind of balloon drops the request without invoking the callback, unlike
        /// OnBalloonClosed, which answers false.
        /// </summary>
        private static void OnBalloonTipClosed(object sender, EventArgs e)
        {
            _isBalloonShowing = false;
            if (currentData == null)
            {
                return;
            }
            currentData = null;
            if (appNotifyIcon != null)
            {
                appNotifyIcon.BalloonTipClicked -= OnBalloonTipClicked;
                appNotifyIcon.BalloonTipClosed -= OnBalloonTipClosed;
            }
        }

        /// <summary>
        /// Handles a pending balloon from ShowMsgInThread as if the user had clicked it, which
        /// opens the dialog. Balloons from ShowBallonMessage, which carry no button definitions,
        /// are ignored.
        /// </summary>
        public static void SimulateBalloonClicke()
        {
            if (_isBalloonShowing && currentData != null && currentData.ButtonDefinitions != null)
            {
                OnBalloonClicked(null, null);
            }
        }

        /// <summary>
        /// Turns a clicked balloon into the real dialog. The handlers are detached first, the main
        /// window is restored, and then the stored arguments are replayed through ShowMsgWindow.
        /// </summary>
        private static void OnBalloonClicked(object Sender, EventArgs e)
        {
            _isBalloonShowing = false;
            if (currentData == null)
            {
                return;
            }
            // Read before the handlers are detached. It may be null if no main window is currently
            // set.
            var mainWin = Application.Current.MainWindow;
            if (appNotifyIcon != null)
            {
                appNotifyIcon.BalloonTipClicked -= OnBalloonClicked;
                appNotifyIcon.BalloonTipClosed -= OnBalloonClosed;
            }
            if (mainWin != null)
            {
                // restore EVLEVIA from system tray if minimized
                var methodInfo = mainWin.GetType().GetMethod("RestoreFromSysTray");
                if (methodInfo != null)
                {
                    methodInfo.Invoke(mainWin, null);
                }
            }
            if (currentData.Callback != null)
            {
                // The dialog is modal, so this call blocks until it closes. The callback then
                // receives DialogResult, exactly as if the dialog had been shown directly.
                currentData.Callback.Invoke(ShowMsgWindow(currentData.Title, currentData.Message, currentData.MessageType, currentData.CanStopShowing, currentData.StopShowingBinding, currentData.DataContext, currentData.ButtonDefinitions));
            }
            else
            {
                ShowMsgWindow(currentData.Title, currentData.Message, currentData.MessageType, currentData.CanStopShowing, currentData.StopShowingBinding, currentData.DataContext, currentData.ButtonDefinitions);
            }
            // Cleared only after the dialog closes. While the dialog is open, currentData still
            // holds this request.
            currentData = null;
        }

        /// <summary>
        /// Treats dismissal of a ShowMsgInThread balloon as a refusal: the callback receives false
        /// before the stored request is dropped.
        /// </summary>
        private static void OnBalloonClosed(object Sender, EventArgs e)
        {
            _isBalloonShowing = false;
            if (currentData == null)
            {
                return;
            }
            if (currentData.Callback != null)
            {
                currentData.Callback.Invoke(false);
            }
            currentData = null;
            if (appNotifyIcon != null)
            {
                appNotifyIcon.BalloonTipClicked -= OnBalloonClicked;
                appNotifyIcon.BalloonTipClosed -= OnBalloonClosed;
            }
        }


        /// <summary>
        /// Builds, configures and shows one dialog modally. The return value is its DialogResult,
        /// which is set by whichever close command ran.
        /// </summary>
        private static bool? ShowMsgWindow(string title, string message, MessageBoxType msgType, bool canStopShowing, BindingBase stopShowBinding, object dataContext, params MessageBoxButtonDefinition[] definitions)
        {
            // Captured before the dialog is constructed. WPF makes the first window created in an
            // application its MainWindow, so checking afterwards could find the new dialog itself.
            var hasMainWin = Application.Current.MainWindow != null;
            // Comparison ignores case under the current culture. For example, any title equal to
            // the default product name in any letter case selects the built-in icon.
            var msgWin = new MessageBoxView(title.Equals(GlobalApplicationInfo.DefaultIntelProductName, StringComparison.CurrentCultureIgnoreCase));
            msgWin.DataContext = dataContext;
            // With no main window, no theme or scale has been set up yet, so the dialog applies
            // the default theme and resets the shared UI scale to 1 before it is shown.
            if (!hasMainWin)
            {
                // Apply default skin settings
                ThemeService.ApplyDefaultTheme(msgWin);
                // Apply default UI font scale
                ViewModelBase.UIScale = 1;
            }
            // Gives the dialog an owner only when the main window is some other window; a window
            // cannot own itself.
            if (Application.Current.MainWindow != null && Application.Current.MainWindow != msgWin)
            {
                msgWin.Owner = Application.Current.MainWindow;
            }

            msgWin.Header = title;
            msgWin.Message = message;
            // Information and Confirmation keep the help image; only Error and Warning replace it.
            Uri iconUri = new Uri("Images/help.png", UriKind.Relative);
            switch (msgType)
            {
                case MessageBoxType.Error:            
                    iconUri = new Uri("Images/icon_status_critical_warninig.png", UriKind.Relative);
                    break;
                case MessageBoxType.Warning:
                    iconUri = new Uri("Images/non_critical_small.png", UriKind.Relative);
                    break;
            }
            var iconImg = new System.Windows.Media.Imaging.BitmapImage(iconUri);
            msgWin.MessageIcon = iconImg;
            // Copies the definitions in the order given, which is the order the buttons appear.
            foreach (var definition in definitions)
            {
                msgWin.ButtonDefinitions.Add(definition);
            }
            if (stopShowBinding == null)
            {
                // Hidden, not Collapsed, so the checkbox keeps its layout space even when no
                // binding is supplied.
                msgWin.dontShowCheck.Visibility = Visibility.Hidden;
            }
            msgWin.CanStopShowing = canStopShowing;

            // For this specific message - leave the default UI text
            msgWin.dontShowCheck.Content = LocalizedMessages.GetMessage(MessagesId.DONT_SHOW_MSG_AGAIN);

            // Assigning the binding fires OnStopShowingBindingChanged, which binds the checkbox.
            // Without both the flag and the binding, the checkbox is never bound.
            if (canStopShowing && stopShowBinding != null)
            {
                msgWin.StopShowingBinding = stopShowBinding;
            }

            // Blocks until OnConfirmExecuted or OnCancelExecuted sets DialogResult and closes the
            // window, or until the window is closed another way.
            return msgWin.ShowDialog();
        }

        public static void ShowMsg(string title, string message, MessageBoxType msgType, bool canStopShowing, BindingBase stopShowBinding, Action<bool?> relpyCallback, bool canShowAsBalloon, params MessageBoxButtonDefinition[] definitions)
        {
            // Same as the main ShowMsg overload, with no data context.
            ShowMsg(title, message, msgType, canStopShowing, stopShowBinding, null, relpyCallback, canShowAsBalloon, definitions);
        }
        public static void ShowMsgNoReply(string title, string message, MessageBoxType msgType, String buttonText, bool canStopShowing, BindingBase stopShowBinding, bool canShowAsBalloon)
        {
            // A single button that runs CloseConfirmCommand. Since no callback is passed, the
            // dialog result is discarded.
            ShowMsg(title, message, msgType, canStopShowing, stopShowBinding, null, canShowAsBalloon, new MessageBoxButtonDefinition(buttonText, CloseConfirmCommand, true));
        }

        public static void ShowMsgNoReply(string title, string message, MessageBoxType msgType, String buttonText, bool canShowAsBalloon)
        {
            // Same as the overload above, except there is no "don't show again" option.
            ShowMsg(title, message, msgType, false, null, null, canShowAsBalloon, new MessageBoxButtonDefinition(buttonText, CloseConfirmCommand, true));
        }


        ///Warning type messages
        ///Warning message where the user can't hide the message
        public static void Warn(string title, string message, bool canStopShowing, BindingBase stopShowBinding, bool canShowAsBalloon)
        {
            // Every Warn overload ends here, with one OK button.
            ShowMsgNoReply(title, message, MessageBoxType.Warning, Properties.Resources.OK, canStopShowing, stopShowBinding, canShowAsBalloon);
        }

        public static void Warn(string title, string message, bool canShowAsBalloon)
        {
            Warn(title, message, false, null, canShowAsBalloon);
        }

        public static void Warn(string msg, bool canShowAsBalloon)
        {
            Warn(GlobalApplicationInfo.ProductName, msg, canShowAsBalloon);
        }

        public static void Warn(string msg)
        {
            // Uses the product name as the title and allows a balloon by default.
            Warn(GlobalApplicationInfo.ProductName, msg, true);
        }

        public static void WizardWarn(string msg)
        {
            // Uses the default product name as the title, which gives the built-in icon, and never
            // shows a balloon.
            Warn(GlobalApplicationInfo.DefaultIntelProductName, msg, false);
        }

        ///Information type messages
        ///Information message
        public static void Inform(string title, string message, bool canStopShowing, BindingBase stopShowBinding, bool canShowAsBalloon)
        {
            // Every Inform overload ends here, with one OK button.
            ShowMsgNoReply(title, message, MessageBoxType.Information, Properties.Resources.OK, canStopShowing, stopShowBinding, canShowAsBalloon);
        }

        public static void Inform(string title, string message, bool canShowAsBalloon)
        {
            Inform(title, message, false, null, canShowAsBalloon);
        }

        public static void Inform(string msg, bool canShowAsBalloon)
        {
            Inform(GlobalApplicationInfo.ProductName, msg, canShowAsBalloon);
        }

        public static void Inform(string msg)
        {
            // Uses the product name as the title and allows a balloon by default.
            Inform(GlobalApplicationInfo.ProductName, msg, true);
        }

        public static void WizardInform(string msg)
        {
            // Uses the default product name as the title, which gives the built-in icon, and never
            // shows a balloon.
            Inform(GlobalApplicationInfo.DefaultIntelProductName, msg, false);
        }

        ///Error type messages
        ///Error message
        public static void Error(string title, string message, bool canShowAsBalloon)
        {
            // Error messages have no "don't show again" option and show one OK button.
            ShowMsgNoReply(title, message, MessageBoxType.Error, Properties.Resources.OK, canShowAsBalloon);
        }

        public static void Error(string msg, bool canShowAsBalloon)
        {
            Error(GlobalApplicationInfo.ProductName, msg, canShowAsBalloon);
        }

        public static void Error(string msg)
        {
            // Uses the product name as the title and allows a balloon by default.
            Error(GlobalApplicationInfo.ProductName, msg, true);
        }

        public static void WizardError(string msg)
        {
            // Uses the default product name as the title and never shows a balloon.
            Error(GlobalApplicationInfo.DefaultIntelProductName, msg, false);
        }

        ///Warning Confirm type message
        ///Warning confirm message that tells the user to click cancel to stop or OK to continue
        public static void WarnConfirm(string title, string message, bool canStopShowing, BindingBase stopShowBinding, Action<bool?> replyCallback, bool canShowAsBalloon)
        {
            // Puts Cancel before OK. Cancel returns false and OK returns true through the
            // callback.
            ShowMsg(title, message, MessageBoxType.Warning, canStopShowing, stopShowBinding, replyCallback, canShowAsBalloon, new MessageBoxButtonDefinition(Properties.Resources.Cancel, CancelCommand, true), new MessageBoxButtonDefinition(Properties.Resources.OK, CloseConfirmCommand, false));
        }

        public static void WarnConfirm(string title, string message, Action<bool?> replyCallback, bool canShowAsBalloon)
        {
            WarnConfirm(title, message, false, null, replyCallback, canShowAsBalloon);
        }

        public static void WarnConfirm(string msg, Action<bool?> replyCallback, bool canShowAsBalloon)
        {
            WarnConfirm(GlobalApplicationInfo.ProductName, msg, replyCallback, canShowAsBalloon);
        }

        public static void WizardWarnConfirm(string msg, Action<bool?> replyCallback)
        {
            // Never shows a balloon and uses the default product name as the title.
            WarnConfirm(GlobalApplicationInfo.DefaultIntelProductName, msg, replyCallback, false);
        }

        ///Confirmation type messages
        ///Confirmation message that allows the user to stop showing messages and check is the message shown on a balloon
        public static void Confirm(string title, string message, bool canStopShowing, BindingBase stopShowBinding, Action<bool?> replyCallback, bool canShowAsBalloon)
        {
            // Puts OK before Cancel, and the Confirmation type maps a balloon to the Info icon.
            ShowMsg(title, message, MessageBoxType.Confirmation, canStopShowing, stopShowBinding, replyCallback, canShowAsBalloon, new MessageBoxButtonDefinition(Properties.Resources.OK, CloseConfirmCommand, true), new MessageBoxButtonDefinition(Properties.Resources.Cancel, CancelCommand, false));
        }

        public static void Confirm(string title, string message, Action<bool?> replyCallback, bool canShowAsBalloon)
        {
            Confirm(title, message, false, null, replyCallback, canShowAsBalloon);
        }
        /// <summary>
        /// Confirm message that allows the user to check if the message shown on a balloon
        /// </summary>
        /// <param name="msg">The Confirm Message</param>
        /// <param name="replyCallback"></param>
        /// <param name="canShowAsBalloon">Is shown on a balloon</param>
        public static void Confirm(string msg, Action<bool?> replyCallback, bool canShowAsBalloon)
        {
            Confirm(GlobalApplicationInfo.ProductName, msg, replyCallback, canShowAsBalloon);
        }

        public static void WizardConfirm(string msg, Action<bool?> replyCallback)
        {
            // Never shows a balloon and uses the default product name as the title.
            Confirm(GlobalApplicationInfo.DefaultIntelProductName, msg, replyCallback, false);
        }


        ///Ask type messages
        ///Ask message that allows the user to stop showing messages and check is the message shown on a balloon
        public static void Ask(string title, string message, bool canStopShowing, BindingBase stopShowBinding, Action<bool?> replyCallback, bool canShowAsBalloon)
        {
            // Uses the same Confirmation type and commands as Confirm, with Yes and No labels: Yes
            // answers true and No answers false.
            ShowMsg(title, message, MessageBoxType.Confirmation, canStopShowing, stopShowBinding, replyCallback, canShowAsBalloon, new MessageBoxButtonDefinition(Properties.Resources.YES, CloseConfirmCommand, false), new MessageBoxButtonDefinition(Properties.Resources.NO, CancelCommand, true));
        }

        public static void Ask(string title, string message, Action<bool?> replyCallback, bool canShowAsBalloon)
        {
            Ask(title, message, false, null, replyCallback, canShowAsBalloon);
        }

        public static void Ask(string msg, Action<bool?> replyCallback, bool canShowAsBalloon)
        {
            Ask(GlobalApplicationInfo.ProductName, msg, replyCallback, canShowAsBalloon);
        }

        public static void WizardAsk(string msg, Action<bool?> replyCallback)
        {
            // Never shows a balloon and uses the default product name as the title.
            Ask(GlobalApplicationInfo.DefaultIntelProductName, msg, replyCallback, false);
        }

        /// <summary>
        /// Ignores senders that are not a MessageBoxView. Otherwise it sets DialogResult to true,
        /// which ShowDialog returns, and closes the window.
        /// </summary>
        private static void OnConfirmExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var messageWindow = sender as MessageBoxView;

            if (messageWindow == null)
            {
                return;
            }
            messageWindow.DialogResult = true;
            messageWindow.Close();
        }

        /// <summary>
        /// Same as OnConfirmExecuted, but sets DialogResult to false.
        /// </summary>
        private static void OnCancelExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var messageWindow = sender as MessageBoxView;

            if (messageWindow == null)
            {
                return;
            }
            messageWindow.DialogResult = false;
            messageWindow.Close();
        }

        /// <summary>
        /// Holds a balloon request's arguments until one of the balloon handlers consumes them.
        /// </summary>
        private class MessageData
        {
            public Action<bool?> Callback;
            /// <summary>
            /// Left null by ShowBallonMessage. SimulateBalloonClicke relies on this to tell the two
            /// balloon kinds apart.
            /// </summary>
            public MessageBoxButtonDefinition[] ButtonDefinitions;

            public string Title { get; set; }
            public string Message { get; set; }
            public MessageBoxType MessageType { get; set; }
            public bool CanStopShowing { get; set; }
            public BindingBase StopShowingBinding { get; set; }
            public object DataContext { get; set; }
        }

        /// <summary>
        /// Widens the dialog once, when it loads, if the window Title measured in the system
        /// caption font is wider than the caption bar's text area.
        /// </summary>
        private void msgView_Loaded(object sender, RoutedEventArgs e)
        {
            // widen the message box if the title doesn't fit into the caption bar
            var textMessageSize = TextRenderer.MeasureText(Title, SystemFonts.CaptionFont);
            // Worked example: if DpiHelper.DpiX is 1.25 and Width is 400, the width used is 500.
            // Subtracting a 36-pixel caption button and a 32-pixel icon leaves 432, so a title
            // measured at 450 triggers widening.
            double messageBoxLogicalWidth = DpiHelper.DpiX * Width;
            double textWidth = messageBoxLogicalWidth - SystemInformation.CaptionButtonSize.Width - SystemInformation.IconSize.Width;
            if (textMessageSize.Width > textWidth)
            {
                // Switches to Manual so the new Width can be applied, then adds 100. Restoring
                // SizeToContent.Height afterwards lets the height keep following the content.
                SizeToContent = SizeToContent.Manual;
                Width += 100;
                SizeToContent = SizeToContent.Height;
            }
        }
    }
}
