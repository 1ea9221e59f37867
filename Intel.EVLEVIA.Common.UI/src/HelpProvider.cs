/*
 * Opens context help for WPF elements through two attached properties: ChmFile names a help file
 * and Id a topic number. The static constructor binds the Help command for every FrameworkElement.
 * CanExecute enables the command only where ChmFile is set, and Executed passes the file path
 * under the culture's documentation folder, together with the Id, to
 * HelpMessage.HtmlHelp_HelpContext. The folder is computed once per process from the UI culture.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace Intel.EVLEVIA.Common.UI
{
    public static class HelpProvider
    {
        public static readonly DependencyProperty ChmFileProperty =
            DependencyProperty.RegisterAttached("ChmFile", typeof(string),
            typeof(HelpProvider));
        public static readonly DependencyProperty IdProperty =
            DependencyProperty.RegisterAttached("Id", typeof(uint),
            typeof(HelpProvider));
        
        static readonly string ChmPathLocation = Path.DirectorySeparatorChar +
                                        "Documentation" +
                                        Path.DirectorySeparatorChar;
        static readonly string LocalCulture = GetLocalCulture();
        /// <summary>
        /// With base directory C:\App\, GetDirectoryName drops the trailing separator, giving
        /// C:\App\Documentation\en-US\. This field depends on LocalCulture and ChmPathLocation
        /// being initialised first, so it must stay declared below them.
        /// </summary>
        static string CultureDocumentationPath = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory)
                                     + ChmPathLocation + LocalCulture + Path.DirectorySeparatorChar;
        static HelpProvider()
        {
            // This runs once, on first use of the class, for example when the attached properties
            // are set from XAML.
            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), new CommandBinding(ApplicationCommands.Help, Executed, CanExecute));
        }

        static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            // When ChmFile is unset, CanExecute stays false and this element does not take the
            // Help command.
            if ((fe != null) && (GetChmFile(fe) != null))
                e.CanExecute = true;
        }
        static void Executed(object sender, ExecutedRoutedEventArgs e)
        {
            HelpMessage.HtmlHelp_HelpContext(0, CultureDocumentationPath +
                                             GetChmFile(sender as FrameworkElement),
                                             GetId(sender as FrameworkElement));
        }

        public static string GetChmFile(DependencyObject obj)
        {
            return (string)obj.GetValue(ChmFileProperty);
        }
        public static void SetChmFile(DependencyObject obj, string value)
        {
            obj.SetValue(ChmFileProperty, value);
        }
        public static uint GetId(DependencyObject obj)
        {
            // An element that never had Id set reads 0, the uint default.
            return (uint)obj.GetValue(IdProperty);
        }
        public static void SetId(DependencyObject obj, uint value)
        {
            obj.SetValue(IdProperty, value);
        }
        /// <summary>
       /// This method receives the local culture. 
       /// </summary>
        public static string GetLocalCulture()
        {
            // The culture name, such as de-DE, is checked against the application's Documentation
            // directory. When no directory of that name exists, the result falls back to en-US.
            if (Thread.CurrentThread.CurrentUICulture.Name.Length == 0 ||
                !Directory.Exists(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory)
                                  + ChmPathLocation + Thread.CurrentThread.CurrentUICulture.Name))
            {
                return "en-US";
            }
            else
            {
                return Thread.CurrentThread.CurrentUICulture.Name;
            }
        }
    }
}
