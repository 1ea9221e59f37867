namespace AgentWatchdogLocalInterface {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using Intel.Manageability.Exceptions;
    using Intel.Manageability.Impl;
    using Intel.Manageability;
    using HLAPI.General;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void AgentWatchdogRegisterCompletedEventHandler(object sender, AgentWatchdogRegisterCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void AgentWatchdogHeartbeatCompletedEventHandler(object sender, AgentWatchdogHeartbeatCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void AgentWatchdogShutdownCompletedEventHandler(object sender, AgentWatchdogShutdownCompletedEventArgs e);
}
