namespace HLAPI.Wireless
{
    /// <summary>
    /// EAP-FAST protected access credential.
    /// </summary>
    public class PAC
    {
        public byte[] ProtectedAccessCredential { get; set; }
        public string PACPassword { get; set; }
    }
}
