/*
 * Tracks one dashboard application by its Guid and reads its severity from a ModelHelper built in
 * the constructor. It releases that helper through the standard dispose pattern.
 */
using System;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.Common.UI
{
    public class DashboardApplicationModel : ApplicationModelBase, IDisposable
    {
        private bool _isDisposed;
        public DashboardApplicationModel(Guid guid)
        {
            Guid = guid;
            // The helper must exist before the next line asks it for severity.
            Model = new ModelHelper(this);
            Status = Model.GetApplicationSeverity();
        }

        protected ModelHelper Model { get; set; }

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed) return;

            // The flag is set in finally, so a throwing Model.Dispose still marks the object
            // disposed and later calls return early.
            try
            {
                if (disposing)
                {
                    Model.Dispose();
                }
            }
            finally
            {
                _isDisposed = true;
            }
        }

        ~DashboardApplicationModel()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
