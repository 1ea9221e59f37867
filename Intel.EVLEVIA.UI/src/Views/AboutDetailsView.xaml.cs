/*
 * Code-behind for the about window's details panel: it only builds its markup, and the attribute
 * keeps it out of designer toolboxes.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.UI.Services;

namespace Intel.EVLEVIA.UI.Views
{
    [DesignTimeVisible(false)]
    partial class AboutDetailsView : UserControl
    {
        public AboutDetailsView()
        {
            InitializeComponent();
        }
    }
}
