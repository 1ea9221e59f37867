using System.Collections.Generic;
using System.Xml.Serialization;

namespace Intel.EVLEVIA.Common.Configuration
{
    /// <summary>
    /// Which applications may pop up notifications while the hybrid desk band shows.
    /// </summary>
    public class HybridFiltering
    {
        [XmlElement("HybridApplicationFiltering")]
        public List<HybridApplicationFiltering> HybridApplicationFilterings { get; set; }
    }
}
