/*
 * Code-behind for the resizable action center window: it gives the ResizableWindow base the client
 * aspect ratio and native width it sizes by, and on the first activation shifts the window
 * sideways so it lies fully inside its monitor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Intel.EVLEVIA.Common.UI.Controls;
using System.Windows.Interop;

namespace Intel.EVLEVIA.UI.Views
{
    /// <summary>
    /// A class of action center view.
    /// </summary>
    public partial class ActionCenterView : ResizableWindow
    {
        /// <summary>
        /// Set on the first activation so the horizontal correction runs once; later activations
        /// leave wherever the user has moved the window alone.
        /// </summary>
        private bool _pushedIntoView = false;

        public ActionCenterView()
        {
            InitializeComponent();
        }

        protected override double ClientAspect
        {
            // 934 / 506 gives a width of about 1.85 per unit of height.
            get { return 934.0 / 506.0; }
        }

        protected override double NativeWidth
        {
            get { return 950; }
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            if (false == _pushedIntoView)
            {
                _pushedIntoView = true;

                System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle);
                double scaleX = PresentationSource.FromVisual(this).CompositionTarget.TransformToDevice.M11;
                double screenLeft = screen.Bounds.Left / scaleX;
                double screenRight = screen.Bounds.Right / scaleX;
                double screenWidth = screen.Bounds.Width / scaleX;
                // The monitor is found from the window's native handle, and the window is moved
                // only when it fits across that monitor; a wider window keeps its position.
                // The bounds are in device pixels, so they are scaled to the window's units first.
                // Example at 100%: bounds 0 to 1920, Left 1200, ActualWidth 950 gives a right edge
                // at 2150, so Left becomes 970.
                if (screenWidth > this.ActualWidth)
                {
                    if (this.Left < screenLeft)
                    {
                        this.Left = screenLeft;
                    }
                    else if (this.Left + this.ActualWidth > screenRight)
                    {
                        this.Left = screenRight - this.ActualWidth;
                    }
                }
            }
        }
    }
}
