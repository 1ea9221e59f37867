namespace Intel.Manageability.BootControl
{
    /// <summary>
    /// Device of the next boot and, for hard drive and CD/DVD, the index of the medium.
    /// </summary>
    public class BootSource
    {
        public BootSource()
            : this(BootSourceEnum.NONE, 0)
        {
        }

        public BootSource(BootSourceEnum source)
            : this(source, 0)
        {
        }

        public BootSource(BootSourceEnum source, ushort index)
        {
            Source = source;
            Index = index;
        }

        public BootSourceEnum Source { get; set; }

        public ushort Index { get; set; }
    }
}
