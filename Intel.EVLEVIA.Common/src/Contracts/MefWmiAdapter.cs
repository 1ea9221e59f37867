using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

namespace Intel.EVLEVIA.Common.Contracts
{
    public class MefWmiAdapter
    {
        private static CompositionContainer _exportProvider;

        /// <summary>
        /// Initializes the MEF to WMI interface with the provided MEF catalogs.
        /// </summary>
        /// <param name="exportProvider">catalog of all available WMI sources</param>
        public static void Initialize(CompositionContainer exportProvider)
        {
            if (exportProvider == null)
            {
                throw new ArgumentNullException("exportProvider");
            }
            if (_exportProvider != null)
            {
                throw new InvalidOperationException("Initialize may not be called twice.");
            }
            _exportProvider = exportProvider;
        }

        public static void SatisfyImportsOnce<T>(WmiImportedBase<T> compositionTarget) where T : class
        {
            if (_exportProvider == null)
            {
                throw new InvalidOperationException("MefWmiAdapter not yet initialized.");
            }
            try
            {
                AttributedModelServices.SatisfyImportsOnce(_exportProvider, compositionTarget);
            }
            catch
            {
                throw;
            }
        }
    }

    /// <summary>
    /// This MEF attribute is used to export the WME metadata to the container.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false), MetadataAttribute]
    public class WmiMefExportAttribute : ExportAttribute
    {
        public WmiMefExportAttribute()
        {
        }
    }
}
