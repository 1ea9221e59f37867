/*
 * Code-behind for the setup dialog window. Besides loading its XAML, it gives the base class a
 * fixed aspect ratio and a native width of 780.
 */
using System.ComponentModel;

using Intel.EVLEVIA.Common.UI.Controls;

namespace Intel.EVLEVIA.PCHealthCenter.UI.View
{
    /// <summary>
    /// Interaction logic for SetupView.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    internal partial class SetupView
    {
        public SetupView()
        {
            InitializeComponent();
        }

        protected override double ClientAspect
        {
            get
            {
                return 1.5560081466395113;
            }
        }

        protected override double NativeWidth
        {
            get { return 780; }
        }
    }
}
