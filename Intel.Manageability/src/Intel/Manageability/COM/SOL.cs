using System;
using System.Runtime.InteropServices;
using wsman = Intel.Wsman;
using Intel.Manageability;
using Intel.Manageability.Types;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Impl;
using Intel.Manageability.Impl.COMTLB;
using Intel.Manageability.Redirection;


namespace Intel.Manageability.COM
{
    /// <summary>
    /// This class provides COM access to the AMT SOL Feature
    /// </summary>
    [System.Runtime.InteropServices.Guid("7634FFEF-C6A1-44c3-8E40-B2381D4C9A0A")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.ComVisible(true)]

    public class SOL : IRedirectionSOL, IRedirectionAdmin, IDisposable
    {
      
        /// <summary>
        /// Subscribes to the inner SOL's status events and re-raises them to COM clients with the
        /// original sender.
        /// </summary>
        public SOL(Intel.Manageability.Impl.Redirection redirection)
        {
            _redirection = redirection;
            // read from HLAPI API and direct to COM object.
            _redirection.SOL.OnStatusChange += new EventHandler<SOLEventArgs>(SOL_OnStatusChange);
        }

        /// <summary>
        /// Does nothing when no COM client has subscribed.
        /// </summary>
        void SOL_OnStatusChange(object sender, SOLEventArgs e)
        {
            if (OnStatusChange != null)
                OnStatusChange(sender, e);
        }

        /// <summary>
        /// Starts the SOL session using the specified timeout values
        /// </summary>
        /// <param name="timeouts">Timeout values to use</param>
        public void StartSOLWithTimeout(SOLTimeouts timeouts)
        {
           _redirection.SOL.StartSOL(timeouts);
        }
        

        /// <summary>
        /// Starts the SOL session using the default timeout values
        /// </summary>
        public void StartSOL()
        {
            _redirection.SOL.StartSOL();
        }

        /// <summary>
        /// Stops the SOL session by instructing the ME to close the session
        /// </summary>
        public void StopSOL()
        {
            _redirection.SOL.StopSOL();
        }

        /// <summary>
        /// Writes a string to the SOL session
        /// </summary>
        /// <param name="text">The string to write</param>
        public void Write(string text)
        {
            _redirection.SOL.Write(text);
        }

        /// <summary>
        /// Writes bytes to the SOL session
        /// </summary>
        /// <param name="text">The byte array to write</param>
        public void WriteBytes(byte[] text)
        {
            _redirection.SOL.WriteBytes(text);
        }

        /// <summary>
        /// Returns the current state of the SOL session
        /// </summary>
        /// <value>The state of the SOL session</value>
        public SOLState CurrentSessionState
        {
            get { return _redirection.SOL.CurrentSessionState;}
        }

        /// <summary>
        /// Gets the timeouts of the underlying SOL session
        /// </summary>
        public SOLTimeouts Timeouts
        {
            get { return _redirection.SOL.Timeouts; }
        }

        /// <summary>
        /// Triggered when the SOL session state is changed
        /// </summary>
        public event EventHandler<SOLEventArgs> OnStatusChange;

        /// <summary>
        /// Gets the state of the redirection interface
        /// </summary>
        /// <returns>true if redirection interface is enabled, false if it is disabled</returns>
        public bool GetInterfaceState()
        {
            return _redirection.SOL.GetInterfaceState();
        }

        /// <summary>
        /// Sets the redirection interface state
        /// </summary>
        /// <param name="enabled">Boolean Flag indicating enabled/disabled</param>
        public void SetInterfaceState(bool enabled)
        {
            _redirection.SOL.SetInterfaceState(enabled);
        }

        ///<summary>
        /// Implements IDisposable interface.  Can be called by user to dispose of object.
        ///</summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Implements IDisposable interface.
        /// </summary>
        /// <param name="disposing">Called with true to dispose of Managed and Unmanaged resources 
        /// and with false to dispose of only Unamanged resources</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                // Disposes only the inner SOL. The shared Redirection object belongs to
                // RedirectionA, which disposes it.
                _redirection.SOL.Dispose();
            }

            _disposed = true;
        }


		#region Privates
		private Intel.Manageability.Impl.Redirection _redirection;
		private bool _disposed = false;
		#endregion
    
    }
}
