// Completion handlers and results of the asynchronous HardwareAssetService calls, in the shape wsdl.exe generates them.
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace HardwareAssetInterface
{
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void EnumerateAssetTypesCompletedEventHandler(object sender, EnumerateAssetTypesCompletedEventArgs e);

    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public delegate void GetAssetDataCompletedEventHandler(object sender, GetAssetDataCompletedEventArgs e);
}
