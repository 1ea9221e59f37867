using System.CodeDom.Compiler;
using Intel.Manageability.WmiBridge.Helpers;

namespace RemoteControlInterface
{
    [URL(RemoteControlConstants.REMOTE_CONTROL_PATH)]
    public partial class RemoteControl
    {
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetAlarmWakeUpCompletedEventHandler(object sender, GetAlarmWakeUpCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetRemoteControlCapabilitiesCompletedEventHandler(object sender, GetRemoteControlCapabilitiesCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetSystemPowerStateCompletedEventHandler(object sender, GetSystemPowerStateCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void RemoteControlCompletedEventHandler(object sender, RemoteControlCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SetAlarmWakeUpCompletedEventHandler(object sender, SetAlarmWakeUpCompletedEventArgs e);
}
