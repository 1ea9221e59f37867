// Stand-in for WPF's BitmapImage (PresentationCore) under Mono: the type, so that the classes
// holding images in their fields (024's GlobalApplicationInfo and settings classes) load, and the
// constructor from a file address, which checks (through System.Drawing) that the file is an image,
// as 028's ISV input validation needs (an image built into an assembly is not checked). Only the
// address is kept; nothing is kept for display.
using System.Drawing;
using System.IO;

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage()
        {
        }

        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;

            // A relative address such as /Assembly;component/Images/icon.png names an image built into
            // an assembly, as the view models load their icons: there is no file to check.
            if (!uriSource.IsAbsoluteUri && uriSource.OriginalString.Contains(";component/"))
            {
                return;
            }

            using (var stream = File.OpenRead(uriSource.IsAbsoluteUri ? uriSource.LocalPath : uriSource.OriginalString))
            using (Image.FromStream(stream))
            {
            }
        }

        public Uri UriSource { get; set; }
    }
}
