namespace HLAPI.Wireless
{
    /// <summary>
    /// 802.1X user credentials.
    /// </summary>
    public class UserCredential
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Domain { get; set; }
    }
}
