/*
 * Merges the health-center resource dictionary into the application's resources; the
 * ApplicationResources attribute marks the class for the shared UI layer to load.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Contracts;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.PCHealthCenter.UI.ViewModel;

namespace Intel.EVLEVIA.PCHealthCenter.UI
{
    [ApplicationResources]
    internal partial class ApplicationDictionary : ResourceDictionary
    {
        public ApplicationDictionary()
        {
            // Loads the XAML-defined resources; the dictionary stays empty without this call.
            InitializeComponent();
        }
    }
}
