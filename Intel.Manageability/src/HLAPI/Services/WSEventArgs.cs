using System;
using System.Xml;

namespace HLAPI.Services
{
    /// <summary>
    /// WSManagement event args
    /// </summary>
    public class WSEventArgs : EventArgs
    {
        /// <summary>
        /// The cname of the sender. May be coded in the event itself
        /// </summary>
        public String Sender { get; internal set; }
            
            
        /// <summary>
        /// WS Event data specific to AMT Events over WS
        /// </summary>
        public WSEventData EventData { get; internal set; }

        public WSEventArgs(String sender, WSEventData eventData)
        {
            Sender = sender;
            if(eventData != null)
                EventData = eventData;
        }
        public WSEventArgs() { }
    }

    /// <summary>
    /// Ws Event types - Full or Partial AlertingElementFormat
    /// </summary>
    public class WSEventData
    {
        public AlertTypes AlertType { get; set; }
        public AlertingElementFormats AlertingElementFormat { get; set; }
        public string IndicationFilterName { get; set; }
        public DateTime IndicationTime { get; set; }
        public XmlElement ReferenceParameters { get; set; }
        
        public String MessageID { get; set; }        
        public String MessageDescription { get; set; }
        public String[] MessageArguments { get; set; }

        public WSEventData() { }
    }

}
