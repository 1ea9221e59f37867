/*
 * Code-behind for the task list control, hidden from designer toolboxes, whose constructor only
 * loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace Intel.EVLEVIA.EnergySaver.UI.View
{
    /// <summary>
    /// Interaction logic for TaskListView.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    internal partial class TaskListView : UserControl
    {
        public TaskListView()
        {
            InitializeComponent();
        }
    }
}
