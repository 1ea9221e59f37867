namespace Intel.Manageability.CimFrameworkSPIImpl
{
    using Intel.Manageability.BootControl;
    using Intel.Manageability.Impl;
    using Intel.Manageability.InternalSPI.Realms;

    /// <summary>
    /// The boot control realm over the CIM interface (AMT 3.2 and later): the WS-Management boot
    /// control, where setting the boot options is its SetNextBoot.
    /// </summary>
    internal class CimBootControlImpl : BootControlWSMAN, IBootControlRealm
    {
        public CimBootControlImpl(AMTInstanceManager context)
            : base(context)
        {
        }

        public void SetBootOptions(BootOptionsFlags options, FirmwareVerbosityEnum FWVerbosity)
        {
            SetNextBoot(options, FWVerbosity);
        }
    }
}
