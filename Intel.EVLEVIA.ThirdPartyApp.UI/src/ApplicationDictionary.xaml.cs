/*
 * Resource dictionary of the partner-application UI, tagged ApplicationResources, whose
 * constructor only loads its XAML.
 */
using System.Windows;
using Intel.EVLEVIA.Common.UI.Contracts;

namespace Intel.EVLEVIA.ThirdPartyApp.UI
{
    [ApplicationResources]
    partial class ApplicationDictionary : ResourceDictionary
    {
        public ApplicationDictionary()
        {
            InitializeComponent();
        }
    }
}
