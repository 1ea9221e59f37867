/*
 * An invisible form (borderless, zero-sized, minimized, not shown in the taskbar) that subscribes
 * the supplied handlers to system time changes and to monitor power changes while it is loaded,
 * and unsubscribes them when it closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.ApplicationServices;
using Microsoft.Win32;

namespace Intel.EVLEVIA.ServiceManager.Service
{
    internal class HiddenForm : Form
    {
        private readonly EventHandler _onTimeChanged;
        private readonly EventHandler _onMonitorOn;

        public HiddenForm(EventHandler onTimeChanged, EventHandler onMonitorOn)
        {
            InitializeComponent();
            _onTimeChanged = onTimeChanged;
            _onMonitorOn = onMonitorOn;
        }
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(0, 0);
            FormBorderStyle = FormBorderStyle.None;
            Name = "HiddenForm";
            Text = "HiddenForm";
            WindowState = FormWindowState.Minimized;
            ShowInTaskbar = false;
            Load += HiddenFormLoad;
            FormClosing += HiddenFormFormClosing;
            ResumeLayout(false);
        }

        private void HiddenFormLoad(object sender, EventArgs e)
        {
            SystemEvents.TimeChanged += _onTimeChanged;
            if (_onMonitorOn != null)
            {
                // The monitor handler is optional. Removal at close builds a delegate from the
                // same target and method, which compares equal, so the unsubscribe matches this
                // subscription.
                PowerManager.IsMonitorOnChanged += _onMonitorOn.Invoke;
            }
        }

        private void HiddenFormFormClosing(object sender, FormClosingEventArgs e)
        {
            SystemEvents.TimeChanged -= _onTimeChanged;
            if (_onMonitorOn != null)
            {
                PowerManager.IsMonitorOnChanged -= _onMonitorOn.Invoke;
            }
        }
    }
}
