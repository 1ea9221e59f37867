// Stand-in for WPF's FontStyle and FontStyles (PresentationCore) under Mono: the normal and italic
// styles that the view models give their status texts.
namespace System.Windows
{
    public struct FontStyle
    {
        private readonly int _style;

        internal FontStyle(int style)
        {
            _style = style;
        }
    }

    public static class FontStyles
    {
        public static FontStyle Normal
        {
            get { return new FontStyle(0); }
        }

        public static FontStyle Italic
        {
            get { return new FontStyle(2); }
        }
    }
}
