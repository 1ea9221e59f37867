using System;

namespace EvleviaCommon
{
    public abstract class Disposable : IDisposable
    {
        /// <summary>
        /// Finalizes an instance of the <see cref="Disposable"/> class.
        /// </summary>
        ~Disposable()
        {
            this.Dispose(false);
        }

        private bool _disposed;

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // free managed resources
                this.DisposeManaged();
            }

            // free unmanaged resources
            this.DisposeUnmanaged();

            // make sure we don't do this twice
            this._disposed = true;
        }

        public virtual void DisposeManaged() { }
        public virtual void DisposeUnmanaged() { }
    }
}
