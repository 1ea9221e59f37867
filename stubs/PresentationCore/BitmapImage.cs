// Stand-in for WPF's BitmapImage (PresentationCore) under Mono: only the type, so that the classes
// holding images in their fields (024's GlobalApplicationInfo and settings classes) load. No image
// is decoded here.
namespace System.Windows.Media.Imaging
{
    public class BitmapImage
    {
    }
}
