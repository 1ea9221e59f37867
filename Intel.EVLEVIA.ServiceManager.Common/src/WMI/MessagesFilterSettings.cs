/*
 * Client of the service's EVLEVIA_MessagesFilterSettings WMI class (root\SynoLor): the severity
 * filters of each message destination.
 */
using System.Management;

namespace Intel.EVLEVIA.ServiceManager.Common.WMI
{
    public class MessagesFilterSettings : WmiClassBase
    {
        public MessagesFilterSettings(ManagementBaseObject lateBoundObject) : base(lateBoundObject)
        {
        }

        public static ManagementScope StaticScope { get; set; }
    }
}
