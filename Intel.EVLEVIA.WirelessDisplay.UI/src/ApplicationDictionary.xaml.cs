/*
 * Resource dictionary tagged with ApplicationResources; its constructor loads the resources
 * defined in its XAML through InitializeComponent.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Intel.EVLEVIA.Common.UI.Contracts;

namespace Intel.EVLEVIA.WirelessDisplay.UI
{
  /// <summary>
  /// Interaction logic for ApplicationDictionary.xaml
  /// </summary>
  [ApplicationResources]
  partial class ApplicationDictionary : ResourceDictionary
  {
    public ApplicationDictionary()
    {
      InitializeComponent();
    }
  }
}
