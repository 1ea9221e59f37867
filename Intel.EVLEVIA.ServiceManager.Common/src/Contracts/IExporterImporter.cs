/*
 * Declares one application's part in profile export and import: ExportData yields an opaque
 * object, which CanImportData, CheckData and ImportData later take back.
 */
namespace Intel.EVLEVIA.ServiceManager.Common.Contracts
{
    using System;
    using System.Security;

    public interface IExporterImporter
    {
        Guid ApplicationId { get; }

        string Name { get; }

        object ExportData();

        string ImportData(object data, SecureString key, string[] currentData);

        string CanImportData(object data);

        ExpImpProfileStatus CheckData(object data);

        ExpImpAppStatus StatusDetails { get; }
    }
}
