/*
 * Code-behind for the setup dialog window, which the summary tab's setup command opens modally
 * with a setup view model as its data context. It loads its XAML and gives ResizableWindow a fixed
 * client aspect and a fixed native width through the two overrides below.
 */
using System.Windows;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.ViewModels;
using System.ComponentModel;
using System.Windows.Controls;
using Intel.EVLEVIA.Common.UI.Controls;

namespace Intel.EVLEVIA.EnergySaver.UI.View
{
    /// <summary>
    /// Setup View
    /// </summary>
    [DesignTimeVisible(false)]
    internal partial class SetupView : ResizableWindow
    {
        /// <summary>
        /// Initializes a new instance of the SetupView class.
        /// </summary>
        public SetupView()
        {
            InitializeComponent();
        }

        protected override double ClientAspect
        {
            get { return 1.494908350305499; }
        }

        protected override double NativeWidth
        {
            get { return 750; }
        }
    }
}
