using System;
using System.Runtime.InteropServices;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Redirection;


namespace Intel.Manageability.COM
{
    /// <summary>
    /// This is the class that represents the top level manageability operations on a single AMT enabled client
    /// </summary>
    [System.Runtime.InteropServices.Guid("C1F8FA61-562C-4b18-9286-9317C8724373")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class RedirectionA : IRedirection, IDisposable
    {
     
        /// <summary>
        /// This class provides an interface to the Redirection feature of AMT.
        /// Use the properties SOL and IDER to perform the Redirection operations.
        /// </summary>
        /// <returns>An object composed of IRedirection interfaces</returns>
        public RedirectionA(AMTInstance context)
        {
            //Creation of redirection objects
            // managed redirection object communicates with HLAPI and Arbiter link.
            _redirection = new Impl.Redirection(context.instance);
         }
        /// <summary>
        /// This class provides an interface to perform Serial Over LAN operations on an AMT enable client
        /// </summary>
        public IRedirectionSOL SOL
        {
            // Created on first access and reused after that. The SOL and IDER wrappers both share
            // the single _redirection object.
            get 
            {
                if (_sol == null)
                {
                    _sol = new SOL(_redirection);
                }
                return _sol; 
            }
        }

        /// <summary>
        /// This class provides an interface to perform IDE-R operations on an AMT enable client
        /// </summary>
        public IRedirectionIDER IDER
        { get 
               {
                    if (_ider == null)
                    {
                        _ider = new IDER(_redirection);
                    }
                   return _ider; 
        }  }

        /// <summary>
        /// Implements IDisposable interface.
        /// </summary>
        /// <param name="disposing">Called with true to dispose of Managed and Unmanaged resources 
        /// and with false to dispose of only Unamanged resources</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            // The wrappers are disposed before the shared Redirection they use, and it is disposed
            // once here.
            if (disposing)
            {
                if (_sol != null)
                    _sol.Dispose();
                if (_ider != null)
                    _ider.Dispose();
                _redirection.Dispose(); 
            }

            _disposed = true;
        }

        ///<summary>
        /// Implements IDisposable interface.  Can be called by user to dispose of object.
        ///</summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


		#region Privates
		private SOL _sol = null;
		private IDER _ider = null;
        private Intel.Manageability.Impl.Redirection _redirection;

		private bool _disposed = false;
		#endregion
	}
}
