/*
 * Code-behind for the update download window; ProgressViewModel.LaunchProgressWindow sets its
 * DataContext, owner and placement.
 */
using Intel.EVLEVIA.Common.UI.Controls;

namespace Intel.EVLEVIA.UI.Views
{
    internal partial class ProgressView : ScalingWindow
    {
        public ProgressView()
        {
            InitializeComponent();
        }
    }
}
