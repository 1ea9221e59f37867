// Stand-in for WPF's Window (PresentationFramework) under Mono: only the type, the base of the
// product's windows, so that the classes that name those windows load.
namespace System.Windows
{
    public class Window
    {
    }
}
