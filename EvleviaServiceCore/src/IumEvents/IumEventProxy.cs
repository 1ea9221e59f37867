/*
 * Client-side helper that forwards an EULA acceptance to the running service over the named pipe,
 * opening a new channel for each call.
 */
using System;
using System.ServiceModel;
using EvleviaCommon;

namespace EvleviaServiceCore.IumEvents
{
    public class IumEventProxy
    {
        public static void EulaAccepted()
        {
            IIumEvent client = null;
            try
            {
                client = ChannelFactory<IIumEvent>.CreateChannel(IumEventPipeConsts.GetBinding(),
                    new EndpointAddress(IumEventPipeConsts.WcfEndPoint));
                // On success the channel is closed. On any failure it is aborted, because a
                // faulted channel cannot be closed cleanly, and the error is rethrown wrapped in
                // EvleviaException.
                client.EulaAccepted();

                ((ICommunicationObject)client).Close();
            }
            catch (Exception e)
            {
                (client as ICommunicationObject)?.Abort();
                throw new EvleviaException("UsbBlocking GetDevices Communication exception", e);
            }
        }
    }
}
