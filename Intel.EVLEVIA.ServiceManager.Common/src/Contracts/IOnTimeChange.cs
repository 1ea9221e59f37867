/*
 * Declares an internal handler, in standard EventHandler shape, for time changes.
 */
namespace Intel.EVLEVIA.ServiceManager.Common.Contracts
{
    using System;

    internal interface IOnTimeChange
    {
        void OnTimeChange(object sender, EventArgs e);
    }
}
