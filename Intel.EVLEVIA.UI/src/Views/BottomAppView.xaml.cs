/*
 * Code-behind for the bottom app panel; it only builds its markup and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Intel.EVLEVIA.Common.Contracts;
using System.ComponentModel.Composition;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.UI.Services;
using Intel.EVLEVIA.UI.ViewModels;
using Common = Intel.EVLEVIA.Common;

namespace Intel.EVLEVIA.UI.Views
{
    public partial class BottomAppView : UserControl
    {
        public BottomAppView()
        {
            InitializeComponent();
        }
    }
}
