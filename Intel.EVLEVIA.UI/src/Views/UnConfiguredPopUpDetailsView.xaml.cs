/*
 * Code-behind for the content of the unconfigured reminder; the constructor only builds the
 * element tree from its markup.
 */
using System.Windows;
using System.Windows.Controls;
using Intel.EVLEVIA.UI.ViewModels;

namespace Intel.EVLEVIA.UI.Views
{
    /// <summary>
    /// Interaction logic for UnConfiguredPopUpDetailsView.xaml.
    /// </summary>
    public partial class UnConfiguredPopUpDetailsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnConfiguredPopUpDetailsView" /> class.
        /// </summary>
        public UnConfiguredPopUpDetailsView()
        {
            // This loads the markup-defined elements, including the never-remind choice that the
            // hosting window reads when it closes.
            InitializeComponent();
        }
    }
}
