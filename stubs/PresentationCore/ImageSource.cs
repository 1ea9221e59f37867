// Stand-in for WPF's ImageSource (PresentationCore) under Mono: only the type, the base of
// BitmapImage, so that the view models holding an image in a field of this type load.
namespace System.Windows.Media
{
    public abstract class ImageSource
    {
    }
}
