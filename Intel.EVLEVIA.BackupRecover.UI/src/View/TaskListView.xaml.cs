/*
 * Code-behind for the task list user control, hidden from designer toolboxes; it only loads its
 * XAML.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace Intel.EVLEVIA.BackupRecover.UI.View
{
    [DesignTimeVisible(false)]
    partial class TaskListView : UserControl
    {
        public TaskListView()
        {
            InitializeComponent();
        }
    }
}
