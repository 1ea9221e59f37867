/*
 * Setup window code-behind: it loads its XAML and fixes its aspect ratio and native width.
 */
namespace Intel.EVLEVIA.SoftwareMonitor.UI.View
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    using Intel.EVLEVIA.Common.UI.Controls;

    [DesignTimeVisible(false)]
    internal partial class SetupView
    {
        public SetupView()
        {
            this.InitializeComponent();
        }

        protected override double ClientAspect
        {
            // The d suffix keeps the division fractional, about 1.495; integer division would give
            // 1.
            get { return (734 / 491d); }
        }

        protected override double NativeWidth
        {
            get { return 750; }
        }
    }
}
