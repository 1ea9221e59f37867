/*
 * Base of the product's windows: when the window loads, its content is scaled by the UI scale
 * (ViewModelBase.UIScale), so every window follows the same text size.
 */
using System.Windows;
using System.Windows.Media;

namespace Intel.EVLEVIA.Common.UI.Controls
{
    public class ScalingWindow : Window
    {
        public ScalingWindow()
        {
            Loaded += ScalingWindowLoaded;
        }

        private void ScalingWindowLoaded(object sender, RoutedEventArgs e)
        {
            var content = Content as FrameworkElement;
            if (content != null)
            {
                content.LayoutTransform = new ScaleTransform(ViewModelBase.UIScale, ViewModelBase.UIScale);
            }
        }
    }
}
