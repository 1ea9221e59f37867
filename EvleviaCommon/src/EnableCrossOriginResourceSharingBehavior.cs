/*
 * Endpoint behavior that attaches cross-origin response headers to a service endpoint. Because it
 * is a configuration extension element, service configuration can name it and builds it through
 * CreateBehavior. The dispatcher then calls ApplyDispatchBehavior, which registers a header
 * inspector so that every reply carries the headers, and the other interface methods do nothing.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;

namespace EvleviaCommon
{
    public class EnableCrossOriginResourceSharingBehavior : BehaviorExtensionElement, IEndpointBehavior
    {
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // Allows any origin, only the POST and OPTIONS methods, and a Content-Type request
            // header, so each reply gets exactly these three pairs.
            var requiredHeaders = new Dictionary<string, string>
            {
                {"Access-Control-Allow-Origin", "*"},
                {"Access-Control-Allow-Methods", "POST,OPTIONS"},
                {"Access-Control-Allow-Headers", "Content-Type"}
            };
            
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(new CustomHeaderMessageInspector(requiredHeaders));
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public override Type BehaviorType
        {
            get
            {
                return typeof(EnableCrossOriginResourceSharingBehavior);
            }
        }

        /// <summary>
        /// Returns a fresh behavior instance rather than this configuration element.
        /// </summary>
        protected override object CreateBehavior()
        {
            return new EnableCrossOriginResourceSharingBehavior();
        }
        
    }
}
