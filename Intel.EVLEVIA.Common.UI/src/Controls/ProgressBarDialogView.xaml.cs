/*
 * A modal progress dialog that runs a lengthy operation on a worker thread. When the operation
 * ends the dialog hides, which returns ShowDialog, and the caller closes it; the user cannot close
 * it before. The operation receives the window it was started for, and an exception it throws is
 * logged.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.Common.UI.Controls
{
    public partial class ProgressBarDialogView : Window
    {
        private readonly Action<Window> _operation;
        private readonly Window _parent;
        private bool _operationEnded;

        public ProgressBarDialogView(Action<Window> operation) : this(operation, null)
        {
        }

        public ProgressBarDialogView(Action<Window> operation, Window parent)
        {
            InitializeComponent();
            _operation = operation;
            _parent = parent;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var worker = new Thread(() =>
            {
                try
                {
                    _operation(_parent);
                }
                catch (Exception ex)
                {
                    EvleviaLogger.Instance.Error(ex);
                }
                finally
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _operationEnded = true;
                        Hide();
                    }));
                }
            });
            worker.IsBackground = true;
            worker.SetApartmentState(ApartmentState.STA);
            worker.Start();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = !_operationEnded;
        }
    }
}
