// Stand-in for WPF's CheckBox (PresentationFramework) under Mono: only the type, which the message
// box window holds in a field.
namespace System.Windows.Controls
{
    public class CheckBox
    {
    }
}
