/*
 * The start and end of the import panel's view model: it opens on the initial page with this
 * station's CCF data (null when none is defined), and it holds nothing that needs releasing
 * (ImportExportViewModel disposes it when it is disposed itself).
 */
using System;

namespace Intel.EVLEVIA.UI.ViewModels
{
    /// <summary>
    /// Raised after an import, whatever its outcome, so that views re-read the service's state.
    /// </summary>
    internal delegate void RefreshServiceStatusHandler();

    internal partial class ImportControlViewModel
    {
        public ImportControlViewModel()
        {
            _myCcfData = EvleviaCcf.EvleviaCcf.Instance.Me();
            ShowInitialPage = true;
            ShieldSource.PropertyChanged += NotifyPropertyChanged;
        }

        private void Dispose(bool disposing)
        {
            _disposed = true;
        }
    }
}
