/*
 * A window that opens at its native width (scaled, and no wider than the work area) and keeps its
 * client aspect when the user changes its width. Each window gives its aspect and native width.
 * When the program starts minimized (IsFirstActivation), the first window is sized when it is
 * first activated instead of when it is created.
 */
using System;
using System.Windows;

namespace Intel.EVLEVIA.Common.UI.Controls
{
    public class ResizableWindow : ScalingWindow
    {
        public static bool IsFirstActivation { get; set; }

        public ResizableWindow()
        {
            SourceInitialized += (sender, e) =>
            {
                if (!IsFirstActivation)
                {
                    FitToWorkArea();
                }
            };
            SizeChanged += ResizableWindowSizeChanged;
        }

        /// <summary>
        /// Width of the client area divided by its height.
        /// </summary>
        protected virtual double ClientAspect
        {
            get { return 4.0 / 3.0; }
        }

        protected virtual double NativeWidth
        {
            get { return 800; }
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (IsFirstActivation)
            {
                IsFirstActivation = false;
                FitToWorkArea();
            }
        }

        private void FitToWorkArea()
        {
            var workArea = SystemParameters.WorkArea;
            Width = Math.Min(NativeWidth * ViewModelBase.UIScale, workArea.Width);
            Height = Math.Min(Width / ClientAspect, workArea.Height);
        }

        private void ResizableWindowSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged && WindowState == WindowState.Normal)
            {
                Height = e.NewSize.Width / ClientAspect;
            }
        }
    }
}
