namespace Intel.Manageability.Exceptions
{
    /// <summary>
    /// Why a boot control call failed.
    /// </summary>
    public enum BootControlFailure
    {
        GeneralError,
        InvalidArguments,
        NotSupported
    }
}
