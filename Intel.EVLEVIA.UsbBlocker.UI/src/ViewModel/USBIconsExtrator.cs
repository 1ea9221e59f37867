/*
 * The device category icons of the USB blocker, taken from the system's device icon library by
 * their IconsIndices resource ids.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel
{
    /// <summary>
    /// Each property reads the system device icon library again through ExtractIcon on every
    /// access, since nothing is cached. IconFromLibrary asks shell32 for one large icon handle,
    /// turns it into a WPF bitmap, encodes it as PNG in memory and rebuilds a BitmapImage from
    /// those bytes, and then frees the native handle. ExtractIcon wraps this so that any exception
    /// becomes a logged null.
    /// </summary>
    internal static class USBIconsExtrator
    {
        /// <summary>
        /// Combined with Environment.SystemDirectory below, so the library is loaded by its full
        /// system path.
        /// </summary>
        private const string DeviceIconsLibrary = "DDORes.dll";

        public static BitmapImage VideoCameraImage
        {
            get { return ExtractIcon(IconsIndices.VideoCameraIndex); }
        }

        public static BitmapImage GamingcontrollerImage
        {
            get { return ExtractIcon(IconsIndices.GamingcontrollerIndex); }
        }

        public static BitmapImage StorageDevicesImage
        {
            get { return ExtractIcon(IconsIndices.StorageDevicesIconIndex); }
        }

        public static BitmapImage OfficeDevicesImage
        {
            get { return ExtractIcon(IconsIndices.OfficeDevicesIconIndex); }
        }

        public static BitmapImage OtherDevicesImage
        {
            get { return ExtractIcon(IconsIndices.OtherDevicesIconIndex); }
        }

        /// <summary>
        /// An icon the system cannot give, where the library or the imaging is missing, is logged
        /// and left empty.
        /// </summary>
        private static BitmapImage ExtractIcon(IconsIndices index)
        {
            try
            {
                return IconFromLibrary(index);
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
                return null;
            }
        }

        private static BitmapImage IconFromLibrary(IconsIndices index)
        {
            // Holds one large icon handle; no small icons are requested, so their array is null.
            var icons = new IntPtr[1];
            // A negative index asks for the icon by its resource id.
            if (ExtractIconEx(Path.Combine(Environment.SystemDirectory, DeviceIconsLibrary), -(int)index, icons, null, 1) == 0 || icons[0] == IntPtr.Zero)
            {
                // A zero count or empty handle gives null without logging, unlike the exception
                // path in ExtractIcon.
                return null;
            }

            try
            {
                // The PNG bytes hold their own copy of the pixels, so the returned image does not
                // depend on the handle freed below.
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(Imaging.CreateBitmapSourceFromHIcon(icons[0], Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions())));
                using (var stream = new MemoryStream())
                {
                    encoder.Save(stream);
                    return WindowsUtils.CreateBitmapImageFromByteArray(stream.ToArray());
                }
            }
            finally
            {
                // Runs after success and after an encoding failure, so the native handle is
                // released either way; the exception still reaches ExtractIcon.
                DestroyIcon(icons[0]);
            }
        }

        /// <summary>
        /// CharSet.Unicode marshals the library path as a wide string.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern uint ExtractIconEx(string fileName, int iconIndex, IntPtr[] largeIcons, IntPtr[] smallIcons, uint icons);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr icon);
    }
}
