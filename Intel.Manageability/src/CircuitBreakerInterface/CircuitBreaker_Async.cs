namespace CircuitBreakerInterface {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using Intel.Manageability.Exceptions;
    using Intel.Manageability.Impl;
    using Intel.Manageability;
    using HLAPI.General;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void CbFilterCreateCompletedEventHandler(object sender, CbFilterCreateCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void CbFilterDeleteCompletedEventHandler(object sender, CbFilterDeleteCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void CbFilterEnumerateCompletedEventHandler(object sender, CbFilterEnumerateCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void CbFilterGetCompletedEventHandler(object sender, CbFilterGetCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void CbPolicyCreateCompletedEventHandler(object sender, CbPolicyCreateCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void CbPolicyDeleteCompletedEventHandler(object sender, CbPolicyDeleteCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void CbPolicyDisableCompletedEventHandler(object sender, CbPolicyDisableCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void CbPolicyEnableCompletedEventHandler(object sender, CbPolicyEnableCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void CbPolicyEnumerateCompletedEventHandler(object sender, CbPolicyEnumerateCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void CbPolicyGetActiveStatisticsCompletedEventHandler(object sender, CbPolicyGetActiveStatisticsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void CbPolicyGetCompletedEventHandler(object sender, CbPolicyGetCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public delegate void CbPolicyGetEnabledCompletedEventHandler(object sender, CbPolicyGetEnabledCompletedEventArgs e);
}
