/*
 * Marks an applet's view model for the main program, which imports all of them under the
 * contract name "ApplicationViewModel".
 */
using System;
using System.ComponentModel.Composition;

namespace Intel.EVLEVIA.Common.UI.Contracts
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ApplicationViewModelAttribute : ExportAttribute
    {
        public const string ContractName = "ApplicationViewModel";

        public ApplicationViewModelAttribute() : base(ContractName, typeof(object))
        {
        }
    }
}
