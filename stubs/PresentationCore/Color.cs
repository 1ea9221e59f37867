// Stand-in for WPF's Color and Colors (PresentationCore) under Mono: an sRGB colour and the named
// colours the view models use for their status texts.
namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; private set; }

        public byte R { get; private set; }

        public byte G { get; private set; }

        public byte B { get; private set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public static class Colors
    {
        public static Color Black
        {
            get { return Color.FromArgb(0xFF, 0x00, 0x00, 0x00); }
        }

        public static Color White
        {
            get { return Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF); }
        }

        public static Color Red
        {
            get { return Color.FromArgb(0xFF, 0xFF, 0x00, 0x00); }
        }

        public static Color Green
        {
            get { return Color.FromArgb(0xFF, 0x00, 0x80, 0x00); }
        }

        public static Color Gray
        {
            get { return Color.FromArgb(0xFF, 0x80, 0x80, 0x80); }
        }
    }
}
