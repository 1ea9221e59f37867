/*
 * Declares the callback type that receives a single EvleviaMessage alert.
 */
namespace Intel.EVLEVIA.ServiceManager.Common
{
    public delegate void MessageEventArrivedEventHandler(EvleviaMessage alert);
}
