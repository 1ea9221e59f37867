/*
 * Code-behind for the terms details panel; the constructor only builds the element tree from its
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using Intel.EVLEVIA.UI.ViewModels;

namespace Intel.EVLEVIA.UI.Views
{
    /// <summary>
    /// Interaction logic for TermsAndConditionsDetailsView.xaml.
    /// </summary>
    public partial class TermsAndConditionsDetailsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TermsAndConditionsDetailsView"/> class.
        /// </summary>
        public TermsAndConditionsDetailsView()
        {
            // This loads the markup-defined elements; without it the control would show nothing.
            InitializeComponent();
        }
    }
}
