/*
 * Code-behind for the software update settings window; UpdateViewModel.LaunchUpdateWindow sets its
 * DataContext, owner and placement.
 */
using Intel.EVLEVIA.Common.UI.Controls;

namespace Intel.EVLEVIA.UI.Views
{
    internal partial class UpdateView : ScalingWindow
    {
        public UpdateView()
        {
            InitializeComponent();
        }
    }
}
