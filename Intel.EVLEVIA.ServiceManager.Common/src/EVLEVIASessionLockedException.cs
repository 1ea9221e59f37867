/*
 * Signals a locked session, handing the base exception a message id plus the configured product
 * name.
 */
using System.Runtime.Serialization;

using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.ServiceManager.Common
{
  [System.Serializable]
  internal class EVLEVIASessionLockedException : EVLEVIAException
  {
    public EVLEVIASessionLockedException(MessagesId msg)
      : base(msg, GlobalApplicationInfo.ProductName)
    {
    }

    /// <summary>
    /// Rebuilds the exception when it is deserialized, as the Serializable attribute needs.
    /// </summary>
    protected EVLEVIASessionLockedException(SerializationInfo info, StreamingContext context) :
      base(info, context)
    {
    }
  }
}
