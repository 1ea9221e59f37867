/*
 * Replaces the dispatch formatter of each wrapped-request operation with Formatter, which parses
 * JSON bodies itself, one element per parameter, and passes every other request and every reply to
 * the formatter it wraps. ApplyDispatchBehavior does the swap once per operation while the
 * endpoint is built.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Xml;

namespace EvleviaCommon
{
    /// <summary>
    /// Under Mono, reads the parameters of wrapped JSON requests: Mono's web formatter reads only the
    /// first one. Add it to an endpoint after its WebHttpBehavior; elsewhere it changes nothing.
    /// </summary>
    public class WrappedJsonRequestBehavior : IEndpointBehavior
    {
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // Type.GetType finds Mono.Runtime only under Mono; without a WebHttpBehavior on the
            // endpoint, no operation is touched.
            if (Type.GetType("Mono.Runtime") == null || endpoint.Behaviors.Find<WebHttpBehavior>() == null)
            {
                return;
            }

            foreach (var operation in endpoint.Contract.Operations)
            {
                // Operations without WebInvoke, such as WebGet ones, or with a Bare or
                // WrappedResponse body keep their formatter.
                var webInvoke = operation.Behaviors.Find<WebInvokeAttribute>();
                var dispatchOperation = endpointDispatcher.DispatchRuntime.Operations[operation.Name];
                if (webInvoke != null && dispatchOperation != null &&
                    (webInvoke.BodyStyle == WebMessageBodyStyle.Wrapped || webInvoke.BodyStyle == WebMessageBodyStyle.WrappedRequest))
                {
                    // Messages[0] is the request message, whose body parts give each parameter's
                    // name, type and index; the current formatter becomes _inner.
                    dispatchOperation.Formatter = new Formatter(dispatchOperation.Formatter, operation.Messages[0].Body.Parts.ToArray());
                }
            }
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        private class Formatter : IDispatchMessageFormatter
        {
            private readonly IDispatchMessageFormatter _inner;
            private readonly MessagePartDescription[] _parts;

            public Formatter(IDispatchMessageFormatter inner, MessagePartDescription[] parts)
            {
                _inner = inner;
                _parts = parts;
            }

            public void DeserializeRequest(Message message, object[] parameters)
            {
                object property;
                // Without a body-format property, or with a non-JSON format, the request goes
                // unchanged to the inner formatter.
                if (!message.Properties.TryGetValue(WebBodyFormatMessageProperty.Name, out property) ||
                    ((WebBodyFormatMessageProperty)property).Format != WebContentFormat.Json)
                {
                    _inner.DeserializeRequest(message, parameters);
                    return;
                }

                // The JSON object arrives as a "root" element holding one element per parameter.
                using (var reader = message.GetReaderAtBodyContents())
                {
                    reader.ReadStartElement("root");
                    while (reader.MoveToContent() == XmlNodeType.Element)
                    {
                        // Names match exactly and case-sensitively: for a body {"a":1,"x":2} and
                        // one part named a, x is skipped, and a parameter with no matching member
                        // keeps whatever its array slot already holds.
                        var part = _parts.FirstOrDefault(p => p.Name == reader.LocalName);
                        if (part == null)
                        {
                            reader.Skip();
                            continue;
                        }

                        try
                        {
                            // With verifyObjectName false the element is read whatever its name,
                            // and the reader moves past it, so MoveToContent reaches the next
                            // member or the end of root.
                            parameters[part.Index] = new DataContractJsonSerializer(part.Type, part.Name).ReadObject(reader, false);
                        }
                        catch (SerializationException e)
                        {
                            // Fail as Mono's own formatter does: its listener drops a request that throws an
                            // XmlException, while the fault it writes for any other exception ends the process.
                            throw new XmlException(e.Message, e);
                        }
                    }
                }
            }

            public Message SerializeReply(MessageVersion messageVersion, object[] parameters, object result)
            {
                // Replies never pass through the JSON reading above.
                return _inner.SerializeReply(messageVersion, parameters, result);
            }
        }
    }
}
