/*
 * Applies the product's default look (Themes/DefaultTheme.xaml) to a window that has no themed
 * owner to take it from, such as the main window or a message shown before it: the theme's
 * brushes join the element's resources and colour a control's background and text.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Intel.EVLEVIA.UI.Services
{
    public static class ThemeService
    {
        private static readonly Uri DefaultThemeUri =
            new Uri("pack://application:,,,/Intel.EVLEVIA.Common.UI;component/Themes/DefaultTheme.xaml");

        public static void ApplyDefaultTheme(FrameworkElement element)
        {
            element.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = DefaultThemeUri });

            var control = element as Control;
            if (control != null)
            {
                control.SetResourceReference(Control.BackgroundProperty, "WindowBackgroundBrush");
                control.SetResourceReference(Control.ForegroundProperty, "TextBrush");
            }
        }
    }
}
