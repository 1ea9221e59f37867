/*
 * Code-behind for the about window, a ScalingWindow that only builds its markup; its activation
 * override just calls the base class, so scaling and activation behaviour come entirely from
 * ScalingWindow.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Intel.EVLEVIA.Common.UI.Controls;
using System.Windows.Interop;
using System.ComponentModel;
using Intel.EVLEVIA.UI.Services;

namespace Intel.EVLEVIA.UI.Views
{
    [DesignTimeVisible(false)]
    partial class AboutView : ScalingWindow
    {
        public AboutView()
        {
            InitializeComponent();
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
        }
    }
}
