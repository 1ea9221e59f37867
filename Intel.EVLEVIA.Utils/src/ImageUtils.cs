using System;
using System.Windows.Media.Imaging;

namespace Intel.EVLEVIA.Utils
{
    public static class ImageUtils
    {
        /// <summary>
        /// Loads the image at a file path or URI fully into memory, so the file is not kept open.
        /// </summary>
        public static BitmapImage GetBitmapFromUri(string uri)
        {
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.UriSource = new Uri(uri, UriKind.RelativeOrAbsolute);
            bitmap.EndInit();
            bitmap.Freeze();
            return bitmap;
        }
    }
}
