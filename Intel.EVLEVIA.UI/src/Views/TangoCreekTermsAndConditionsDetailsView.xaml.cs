/*
 * Code-behind for the TangoCreek terms details panel; the constructor only builds the element tree
 * from its markup.
 */
using System.Windows;
using System.Windows.Controls;
using Intel.EVLEVIA.UI.ViewModels;

namespace Intel.EVLEVIA.UI.Views
{
    /// <summary>
    /// Interaction logic for TangoCreekTermsAndConditionsDetailsView.xaml.
    /// </summary>
    public partial class TangoCreekTermsAndConditionsDetailsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TangoCreekTermsAndConditionsDetailsView"/> class.
        /// </summary>
        public TangoCreekTermsAndConditionsDetailsView()
        {
            // This loads the markup-defined elements; without it the control would be empty.
            InitializeComponent();
        }
    }
}
