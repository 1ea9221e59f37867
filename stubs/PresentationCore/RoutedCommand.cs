// Stand-in for WPF's RoutedCommand (PresentationCore) under Mono: only the type, which the message
// box window holds in its static fields.
namespace System.Windows.Input
{
    public class RoutedCommand
    {
    }
}
