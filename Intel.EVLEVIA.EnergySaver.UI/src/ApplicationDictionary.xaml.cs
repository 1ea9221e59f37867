/*
 * Resource dictionary whose XAML content is loaded by InitializeComponent and which is tagged with
 * the ApplicationResources attribute.
 */
using System.Windows;
using Intel.EVLEVIA.Common.UI.Contracts;

namespace Intel.EVLEVIA.EnergySaver.UI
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
