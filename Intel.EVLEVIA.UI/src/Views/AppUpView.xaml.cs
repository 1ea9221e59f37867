/*
 * Code-behind for the store promotion panel; its only logic sends hyperlink clicks to a shared URL
 * helper.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Intel.EVLEVIA.UI.ViewModels;
using Intel.EVLEVIA.UI.Services;
using Intel.EVLEVIA.Utils;
using System.Windows.Controls.Primitives;
using Forms = System.Windows.Forms;
using Intel.EVLEVIA.Common.Contracts;
using System.ComponentModel.Composition;

namespace Intel.EVLEVIA.UI.Views
{
    partial class AppUpView : UserControl
    {
        public AppUpView()
        {
            InitializeComponent();
        }

        //deal with all URL routing through the shared navigation helper
        private void Hyperlink_RequestNavigate(object sender,
                                              RequestNavigateEventArgs e)
        {
            // Handled takes the helper's return value, so when it returns false the event stays
            // unhandled and keeps routing to other handlers.
            e.Handled = WindowsUtils.NevigateToUrl(e.Uri);
        }
    }
}
