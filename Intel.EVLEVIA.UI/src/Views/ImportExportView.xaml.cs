/*
 * Code-behind for the import/export page; the constructor only builds the element tree from the
 * paired markup, and there is no other logic here.
 */
using System.Windows;
using System.Windows.Controls;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.UI.ViewModels;
using Intel.EVLEVIA.Common;


namespace Intel.EVLEVIA.UI.Views
{
    /// <summary>
    /// Interaction logic for ImportExportView.xaml.
    /// </summary>
    public partial class ImportExportView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportExportView"/> class.
        /// </summary>
        public ImportExportView()
        {
            // This creates the named elements and event hookups declared in markup, so it has to
            // run before the control is used.
            InitializeComponent();
        }
    }
}
