/*
 * Marks an applet's resource dictionary, which the programs import under the contract name
 * "ApplicationResources" and merge into their application resources.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;

namespace Intel.EVLEVIA.Common.UI.Contracts
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ApplicationResourcesAttribute : ExportAttribute
    {
        public const string ContractName = "ApplicationResources";

        public ApplicationResourcesAttribute() : base(ContractName, typeof(ResourceDictionary))
        {
        }
    }
}
