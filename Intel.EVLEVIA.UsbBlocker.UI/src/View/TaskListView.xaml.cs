/*
 * Code-behind for the list of device categories and whether each is allowed, which only loads its XAML.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace Intel.EVLEVIA.UsbBlocker.UI.View
{
    [DesignTimeVisible(false)]
    internal partial class TaskListView : UserControl
    {
        public TaskListView()
        {
            InitializeComponent();
        }
    }
}
