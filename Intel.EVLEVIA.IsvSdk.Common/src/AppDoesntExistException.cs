using System;

namespace Intel.EVLEVIA.IsvSdk.Common
{
    /// <summary>
    /// Thrown when the application GUID is not registered; the service maps it to IsvStatus.AppDoesntExistException.
    /// </summary>
    [Serializable]
    public class AppDoesntExistException : Exception
    {
        public AppDoesntExistException()
        {
        }
    }
}
