using System;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.Common
{
    /// <summary>
    /// Represents abstract service plugin.
    /// Now it inherits IUnconfigure but this is subject to change.
    /// </summary>
    public interface IApplicationBase : IUnconfigure
    {
        /// <summary>
        /// Recovers on connection restoration after some time after the service stop.
        /// </summary>
        void Recover();

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; }

        /// <summary>
        /// Gets the application Guid.
        /// </summary>
        /// <value>
        /// The application id.
        /// </value>
        Guid ApplicationId { get; }

        /// <summary>
        /// Gets the severity.
        /// </summary>
        /// <value>
        /// The severity.
        /// </value>
        SeverityLevel SeverityLevel { get; }
    }
}
