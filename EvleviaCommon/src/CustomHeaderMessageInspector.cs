/*
 * Adds a fixed set of HTTP headers to every reply that an endpoint dispatches. The header pairs
 * are captured once at construction and written into the reply's HTTP response property just
 * before it is sent, while incoming requests pass through untouched.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace EvleviaCommon
{
    public class CustomHeaderMessageInspector : IDispatchMessageInspector
    {
        private readonly Dictionary<string, string> _requiredHeaders;

        public CustomHeaderMessageInspector(Dictionary<string, string> headers)
        {
            // A null argument becomes an empty set, so replies then go out with no added headers.
            _requiredHeaders = headers ?? new Dictionary<string, string>();
        }

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            var httpHeader = reply.Properties["httpResponse"] as HttpResponseMessageProperty;
            foreach (var item in _requiredHeaders)
            {
                if (httpHeader != null)
                {
                    httpHeader.Headers.Add(item.Key, item.Value);
                }
            }
        }
    }
}
