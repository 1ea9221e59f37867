namespace HLAPI.Services
{
    /// <summary>
    /// A decoded BER octet string.
    /// </summary>
    public class BerOCTETS
    {
        public byte[] octets;

        public BerOCTETS(byte[] octets)
        {
            this.octets = octets;
        }
    }
}
