// Stand-in for WPF's SolidColorBrush (PresentationCore) under Mono: the brush of one colour that
// the view models give their status texts. Nothing is painted here.
namespace System.Windows.Media
{
    public class SolidColorBrush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; private set; }
    }
}
