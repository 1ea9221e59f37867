/*
 * Exposes the EULA-accepted notification as a WCF service backed by one shared IumEvent instance,
 * which owns the IumProcessor that records and sends the event. The static factory methods build
 * hosts on either a named-pipe or an HTTP endpoint. Both hand WCF the same object, which requires
 * InstanceContextMode.Single. CreateServiceHostsAndCheckStatus also starts the send timer, so a
 * status left at AcceptedNotSent from an earlier run is retried at startup.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using EvleviaCommon;
using EvleviaServiceCore.PlatformDetection;

namespace EvleviaServiceCore.IumEvents
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class IumEvent : IIumEvent
    {
        private static IumEvent _instance;
        private readonly IumProcessor _processor;

        /// <summary>
        /// Wires the processor to the registry, the HTTP helper, the shared event web socket and a
        /// platform detector that reads CPU information once, here.
        /// </summary>
        private IumEvent(bool setupForTesting)
        {
            var platformDetection = new EvleviaServiceCore.PlatformDetection.PlatformDetection(new WmiCpuInfo(), new LegacyEvleviaDetector());
            
            _processor = new IumProcessor(new ResitryReader(), new HttpSendAndRecieve(),
                                          EvleviaServiceCore.WebSocket.EventWebSocket.Instance, platformDetection);
        }

        /// <summary>
        /// Lazily creates the single instance on the first call; later calls return that instance
        /// whatever argument they pass.
        /// </summary>
        private static IumEvent GetInstance(bool setupForTesting)
        {
            if (_instance != null)
                return _instance;
            return _instance = new IumEvent(setupForTesting);
        }

        public static List<ServiceHost> CreateServiceHostsAndCheckStatus(bool setupForTesting)
        {
            var list = new List<ServiceHost> {CreateWebServiceHost(setupForTesting)};
            // Starting the timer runs its callback immediately, so any pending EULA status is
            // acted on as soon as the host list is built. The host is returned unopened, and the
            // caller must open it.
            GetInstance(setupForTesting)._processor.StartEulaAcceptedTimer();
            return list;
        }

        public static ServiceHost CreateServiceHost(bool setupForTesting)
        {
            var binding = IumEventPipeConsts.GetBinding();
            var address = new Uri(IumEventPipeConsts.WcfEndPoint);
            var service = new ServiceHost(GetInstance(setupForTesting), new Uri[] { });
            service.AddServiceEndpoint(typeof(IIumEvent), binding, address);
            return service;
        }

        public static ServiceHost CreateWebServiceHost(bool setupForTesting)
        {
            var binding = IumEventWebConsts.GetBinding();
            var address = new Uri(IumEventWebConsts.WcfEndPoint);
            var service = new ServiceHost(GetInstance(setupForTesting), new Uri[] { });
            var endpoint = service.AddServiceEndpoint(typeof(IIumEvent), binding, address);
            // WebHttpBehavior makes the operations callable as plain HTTP requests rather than
            // SOAP messages.
            endpoint.Behaviors.Add(new WebHttpBehavior());
            endpoint.Behaviors.Add(new EnableCrossOriginResourceSharingBehavior()); 
            return service;
        }

        public void GetOptions()
        {
        }

        /// <summary>
        /// Delegates to the processor, which acts only when the stored status is NotAccepted.
        /// </summary>
        public void EulaAccepted()
        {
            _processor.EulaAccepted();
        }
    }
}
