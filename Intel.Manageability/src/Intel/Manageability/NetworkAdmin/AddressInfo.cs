namespace Intel.Manageability.NetworkAdmin
{
    /// <summary>
    /// One IPv6 address an interface holds, with how it got it and its state.
    /// </summary>
    public struct AddressInfo
    {
        public string Address { get; internal set; }

        public IPv6Type Type { get; internal set; }

        public IPv6State State { get; internal set; }
    }
}
