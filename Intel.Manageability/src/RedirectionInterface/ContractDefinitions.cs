using System.CodeDom.Compiler;
using Intel.Manageability.WmiBridge.Helpers;

namespace RedirectionInterface
{
    [URL(RedirectionConstants.REDIRECTION_LISTENER_PATH)]
    public partial class RedirectionListener
    {
    }

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetIderSessionLogCompletedEventHandler(object sender, GetIderSessionLogCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetRedirectionListenerStateCompletedEventHandler(object sender, GetRedirectionListenerStateCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void SetRedirectionListenerStateCompletedEventHandler(object sender, SetRedirectionListenerStateCompletedEventArgs e);
}
