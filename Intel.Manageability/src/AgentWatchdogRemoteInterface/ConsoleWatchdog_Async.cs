using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using HLAPI.General;
using Intel.Manageability.Exceptions;

namespace AgentWatchdogRemoteInterface {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void ConsoleWatchdogCreateCompletedEventHandler(object sender, ConsoleWatchdogCreateCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void ConsoleWatchdogGetMaxEacAgentsCompletedEventHandler(object sender, ConsoleWatchdogGetMaxEacAgentsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void ConsoleWatchdogQueryCapabilitiesCompletedEventHandler(object sender, ConsoleWatchdogQueryCapabilitiesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void ConsoleWatchdogDeleteCompletedEventHandler(object sender, ConsoleWatchdogDeleteCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void ConsoleWatchdogEnumerateCompletedEventHandler(object sender, ConsoleWatchdogEnumerateCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void ConsoleWatchdogSetActionsCompletedEventHandler(object sender, ConsoleWatchdogSetActionsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void ConsoleWatchdogSetCbPolicyCompletedEventHandler(object sender, ConsoleWatchdogSetCbPolicyCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void ConsoleWatchdogEnumerateVACompletedEventHandler(object sender, ConsoleWatchdogEnumerateVACompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void ConsoleWatchdogGetActionsCompletedEventHandler(object sender, ConsoleWatchdogGetActionsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void ConsoleWatchdogGetCbPolicyCompletedEventHandler(object sender, ConsoleWatchdogGetCbPolicyCompletedEventArgs e);
}
