/*
 * Builds images from resources compiled into a given assembly, addressed by a relative component
 * URI.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Reflection;

namespace Intel.EVLEVIA.Common.UI.Extentions
{
    public static class ViewModelExtensions
    {
        public static BitmapImage SetBitmap(this Assembly assemblyName, string resourcePath)
        {
            // A resource path such as Images/logo.png becomes /<assembly full
            // name>;component/Images/logo.png.
            string dllUri = String.Format(@"/{0};component/{1}", assemblyName.FullName, resourcePath);
            return new BitmapImage(new Uri(dllUri, UriKind.Relative));
        }
    }
}
