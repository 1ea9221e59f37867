/*
 * Code-behind for the resizable alert center window, which only supplies the sizing values the
 * ResizableWindow base reads.
 */
using System.Windows;
using System.Windows.Controls;

using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.UI.Services;
using System.ComponentModel;
using System.Windows.Forms;

namespace Intel.EVLEVIA.UI.Views
{
    [DesignTimeVisible(false)]
    partial class AlertCenterView : ResizableWindow
    {
        public AlertCenterView()
        {
            InitializeComponent();
        }

        protected override double ClientAspect
        {
            // 740 / 460 gives an aspect ratio of about 1.61.
            get { return 740.0 / 460.0; }
        }

        protected override double NativeWidth
        {
            get { return 830; }
        }
    }
}
