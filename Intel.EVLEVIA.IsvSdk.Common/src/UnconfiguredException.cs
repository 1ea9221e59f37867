using System;

namespace Intel.EVLEVIA.IsvSdk.Common
{
    /// <summary>
    /// Thrown to the ISV application when the product has not been configured yet.
    /// </summary>
    [Serializable]
    public class UnconfiguredException : Exception
    {
        public UnconfiguredException(string message)
            : base(message)
        {
        }
    }
}
