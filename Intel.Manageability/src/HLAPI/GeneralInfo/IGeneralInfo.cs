using Intel.Manageability;

namespace HLAPI.GeneralInfo
{
    /// <summary>
    /// General information of an Intel AMT device.
    /// </summary>
    public interface IGeneralInfo
    {
        string GetFQDN(FQDN fqdn);
    }
}
