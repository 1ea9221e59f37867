using System.ServiceProcess;

namespace Intel.EVLEVIA.Common.Contracts
{
    public abstract class ServicePiece
    {
        public virtual void Restart()
        {
            Start();
        }

        public virtual void Start()
        {
        }
        public virtual void Stop()
        {
        }

        /// <summary>Called for every power event in the System</summary>
        /// <param name="powerStatus">Windows defined status codes
        /// http://msdn.microsoft.com/en-us/library/aa372721(VS.85).aspx</param>
        /// <returns>True if power state change is OK to proceed else false</returns>
        public virtual bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            return true;
        }

        public virtual void Shutdown()
        {
        }
    }
}
