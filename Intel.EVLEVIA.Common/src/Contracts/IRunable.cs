/*
 * Exposes a parameterless Run entry point, and InheritedExport makes each implementing type a MEF
 * export.
 */
using System.ComponentModel.Composition;

namespace Intel.EVLEVIA.Common.Contracts
{
    [InheritedExport]
    public interface IRunable
    {
        void Run();
    }
}
