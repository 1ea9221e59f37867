/*
 * Code-behind for a XAML resource dictionary tagged ApplicationResources; its constructor loads
 * the markup through InitializeComponent.
 */
using System.Windows;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Contracts;


namespace Intel.EVLEVIA.UsbBlocker.UI {
    [ApplicationResources]
    partial class ApplicationDictionary : ResourceDictionary {
        // constructor:
        public ApplicationDictionary() {
            InitializeComponent();
        }
        
    }
}
