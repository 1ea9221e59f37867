using System.Runtime.InteropServices;

namespace Intel.Manageability.KVM
{
    /// <summary>
    /// Represent the session state.
    /// </summary>
    [Guid("F9AD4F9E-7E9B-4542-B139-71839BD4C256")]
    [ComVisible(true)]
    public enum KVMSessionState
    {
        Open,
        Close
    }

    /// <summary>
    /// Represents all the options for KVM ports state.
    /// </summary>
    [Guid("91CEC86E-2808-49b4-BC51-72D3DAF12FD2")]
    [ComVisible(true)]
    public enum KVMPortsState
    {
        DisableAllPorts,
        EnableDefaultPortOnly,
        EnableRedirectionPortOnly,
        EnableAllPorts
    }

    /// <summary>
    /// Represents all the options for visible screens.
    /// </summary>
    [Guid("A89F5F74-572F-45cd-B2ED-258D191C6F96")]
    [ComVisible(true)]
    public enum VisibleScreen
    {
        Monitor0,
        Monitor1,
        Monitor2,
        Unknown = 100
    }

    public enum GraphicsMode
    {
        Integrated = 0,
        Discrete,
    }
}
