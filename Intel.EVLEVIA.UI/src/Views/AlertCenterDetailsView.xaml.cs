/*
 * Code-behind for the alert center details panel: when the filter combo box selection changes, it
 * finds the ScrollViewer inside the alert list's visual tree and scrolls the list back to its
 * first item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Automation;
using Intel.EVLEVIA.Common;
using System.ComponentModel;


namespace Intel.EVLEVIA.UI.Views
{
    [DesignTimeVisible(false)]
    partial class AlertCenterDetailsView : UserControl
    {
        public AlertCenterDetailsView()
        {
            InitializeComponent();
        }

        private void IgnoreCheckBox_Changed(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Depth-first search of the visual tree that tests d itself first, then each child in
        /// order; it returns the first ScrollViewer found, or null when the whole subtree has none.
        /// </summary>
        private static DependencyObject GetScrollViewer(DependencyObject d)
        {
            if (d is ScrollViewer) return d;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(d); i++)
            {
                var child = VisualTreeHelper.GetChild(d, i);

                var result = GetScrollViewer(child);
                if (result != null) return result;
            }

            return null;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When no ScrollViewer is found nothing happens, so a selection change before the list
            // has built its visual tree is harmless.
            ScrollViewer viewer = GetScrollViewer(AlertListView) as ScrollViewer;
            if (viewer != null)
            {
                viewer.ScrollToTop();
            }
        }

    }
}
