namespace Intel.Manageability.Events
{
    /// <summary>
    /// Credentials the firmware uses to deliver events to a listener.
    /// </summary>
    public class DigestAuthentication
    {
        public DigestAuthentication(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; private set; }

        public string Password { get; private set; }
    }
}
