using System;
using System.Runtime.InteropServices;
using wsman = Intel.Wsman;
using Intel.Manageability;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Types;
using Intel.Manageability.Impl;
using Intel.Manageability.Impl.COMTLB;
using Intel.Manageability.Redirection;

namespace Intel.Manageability.COM
{
    /// <summary>
    /// This class provides COM access to the AMT IDE-R Feature
    /// </summary>
	[System.Runtime.InteropServices.Guid("F975D578-8DA9-4049-A28D-1F22F58EC913")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	[System.Runtime.InteropServices.ComVisible(true)]

    public class IDER : IRedirectionIDER, IRedirectionAdmin, IDisposable
    {
        
        /// <summary>
        /// Tolerates a null redirection by skipping the event hookup, but every other member then
        /// dereferences _redirection and will throw.
        /// </summary>
        public IDER(Intel.Manageability.Impl.Redirection redirection)
        {
            _redirection = redirection;
            // read from HLAPI API and direct to COM object.
            if (_redirection != null)
            {
                _redirection.IDER.OnStatusChange += new EventHandler<IDEREventArgs>(IDER_OnStatusChange);
            }
        }
		#region Privates
		private Impl.Redirection _redirection;
		#endregion
        /// <summary>
        /// Forwards the inner IDE-R status change with the original sender. It does nothing when no
        /// one has subscribed.
        /// </summary>
        void IDER_OnStatusChange(object sender, IDEREventArgs e)
        {
            if (OnStatusChange != null)
                OnStatusChange(sender, e);
        }

        /// <summary>
        /// Starts the IDE-R session using the specified boot media
        /// </summary>
        /// <param name="cd">The CD media to redirect</param>
        /// <param name="floppy">The floppy media to redirect</param>
        public void StartIDER(string cd, string floppy)
        {
            // Every overload below passes its arguments straight to the inner IDE-R object, so
            // media and state checks happen there.
            _redirection.IDER.StartIDER(cd,floppy);
        }

        /// <summary>
        /// Starts the IDE-R session using the specified boot media
        /// </summary>
        /// <param name="cd">The CD media to redirect</param>
        public void StartIDERCD(string cd)
        {
            _redirection.IDER.StartIDERCD(cd);
        }

        /// <summary>
        /// Starts the IDE-R session using the specified boot media
        /// </summary>
        /// <param name="floppy">The floppy media to redirect</param>
        public void StartIDERFloppy(string floppy)
        {
            _redirection.IDER.StartIDERFloppy(floppy);
        }

        /// <summary>
        /// Starts the IDE-R session using the specified boot media and timeouts
        /// </summary>
        /// <param name="cd">The CD media to redirect</param>
        /// <param name="floppy">The floppy media to redirect</param>
        /// <param name="timeouts">The timeouts to use for this IDE-R session</param>
        public void StartIDERWithTimeout(string cd, string floppy, IDERTimeouts timeouts)
        {
            _redirection.IDER.StartIDER(cd, floppy,timeouts);
        }

        /// <summary>
        /// Starts the IDE-R session using the specified boot media and timeouts and redirection state
        /// </summary>
        /// <param name="cd">The CD media to redirect</param>
        /// <param name="floppy">The floppy media to redirect</param>
        /// <param name="timeouts">The timeouts to use for this IDE-R session</param>
        /// <param name="redirectionState">Redirection state: media to redirect (CDR, FDD or both)</param>
        public void StartIDERWithTimeoutAndState(string cd, string floppy, IDERTimeouts timeouts, RedirectState redirectionState)
        {
            _redirection.IDER.StartIDER(cd, floppy, timeouts,redirectionState);
        }

        /// <summary>
        /// Starts the IDE-R session using the specified boot media and redirection state
        /// </summary>
        /// <param name="cd">The CD media to redirect</param>
        /// <param name="floppy">The floppy media to redirect</param>
        /// <param name="redirectionState">Redirection state: media to redirect (CDR, FDD or both)</param>
        public void StartIDERWithState(string cd, string floppy, RedirectState redirectionState)
        {
            _redirection.IDER.StartIDER(cd, floppy,redirectionState);
        }

        /// <summary>
        /// Starts the IDE-R session using the specified CD-Rom and timeouts
        /// </summary>
        /// <param name="cd">The CD-Rom boot media to redirect</param>
        /// <param name="timeouts">The timeouts to use for this IDE-R session</param>
        public void StartIDERCDWithTimeout(string cd, IDERTimeouts timeouts)
        {
            _redirection.IDER.StartIDERCD(cd, timeouts);
        }

        /// <summary>
        /// Starts the IDE-R session using the specified CD-Rom, timeouts and redirection state 
        /// </summary>
        /// <param name="cd">The CD-Rom boot media to redirect</param>
        /// <param name="timeouts">The timeouts to use for this IDE-R session</param>
        /// <param name="redirectionState">Redirection state: media to redirect (CDR or device default)</param>
        public void StartIDERCDWithTimeoutAndState(string cd, IDERTimeouts timeouts, RedirectState redirectionState)
        {
            _redirection.IDER.StartIDERCD(cd, timeouts,redirectionState);
        }

        /// <summary>
        /// Starts the IDE-R session using the specified CD-Rom, redirection state 
        /// </summary>
        /// <param name="cd">The CD-Rom boot media to redirect</param>
        /// <param name="redirectionState">Redirection state: media to redirect (CDR or device default)</param>
        public void StartIDERCDWithState(string cd, RedirectState redirectionState)
        {
            _redirection.IDER.StartIDERCD(cd,redirectionState);
        }

        /// <summary>
        /// Starts the IDE-R session using the specified floppy and timeouts
        /// </summary>
        /// <param name="floppy">The floppy boot media to redirect</param>
        /// <param name="timeouts">The timeouts to use for this IDE-R session</param>
        public void StartIDERFloppyWithTimeout(string floppy, IDERTimeouts timeouts)
        {
            _redirection.IDER.StartIDERFloppy(floppy,timeouts);
        }

        /// <summary>
        /// Starts the IDE-R session using the specified floppy, timeouts and redirection state
        /// </summary>
        /// <param name="floppy">The floppy boot media to redirect</param>
        /// <param name="timeouts">The timeouts to use for this IDE-R session</param>
        /// <param name="redirectionState">Redirection state: media to redirect (FDD or device default)</param>
        public void StartIDERFloppyWithTimeoutAndState(string floppy, IDERTimeouts timeouts, RedirectState redirectionState)
        {
            _redirection.IDER.StartIDERFloppy(floppy,timeouts,redirectionState);
        }

        /// <summary>
        /// Starts the IDE-R session using the specified floppy, redirection state
        /// </summary>
        /// <param name="floppy">The floppy boot media to redirect</param>
        /// <param name="redirectionState">Redirection state: media to redirect (FDD or device default)</param>
        public void StartIDERFloppyWithState(string floppy, RedirectState redirectionState)
        {
            _redirection.IDER.StartIDERFloppy(floppy,redirectionState);
        }

        /// <summary>
        /// Stops the IDE-R session by instructing the ME to close the session
        /// </summary>
        public void StopIDER()
        {
            _redirection.IDER.StopIDER();
        }

        /// <summary>
        /// Gets the CD URI of the remote boot image
        /// </summary>
        public string CD
        {
            get { 
                return _redirection.IDER.CD; 
            }
        }

        /// <summary>
        /// Gets the Floppy URI of the remote floppy image
        /// </summary>
        public string Floppy
        {
            get 
            {
                return _redirection.IDER.Floppy;
            }
        }

        /// <summary>
        /// Returns the current state of the IDE-R session
        /// </summary>
        /// <value>The state of the IDE-R session</value>
        public IDERState CurrentSessionState
        {
            get { 
                return _redirection.IDER.CurrentSessionState; 
            }
        }

        /// <summary>
        /// Triggered when the IDE-R session state is changed
        /// </summary>
        [method: System.Runtime.InteropServices.ComVisible(true)]
        public event EventHandler<IDEREventArgs> OnStatusChange;

        /// <summary>
        /// Triggered when IDE-R redirection request requires user consent
        /// </summary>
        [method: System.Runtime.InteropServices.ComVisible(true)]
        public event EventHandler OnUserConsentRequired;

        /// <summary>
        /// Gets IDE-R statistics for this session
        /// </summary>
        /// <returns>Session statistics for IDE-R</returns>
        public IDERStatistics GetStatistics()
        {
            return _redirection.IDER.GetStatistics();
        }

        /// <summary>
        /// Gets the current IDE-R session timeouts
        /// </summary>
        public IDERTimeouts Timeouts
        {
            get { return _redirection.IDER.Timeouts; }
        }

        /// <summary>
        /// Gets the state of the redirection interface
        /// </summary>
        /// <returns>Booleans indicating enabled/disabled</returns>
        public bool GetInterfaceState()
        {
            return _redirection.IDER.GetInterfaceState();
        }

        /// <summary>
        /// Sets the state of the redirection interface
        /// </summary>
        /// <param name="enabled">Boolean Flag indicating enabled/disabled</param>
        public void SetInterfaceState(bool enabled)
        {
            _redirection.IDER.SetInterfaceState(enabled);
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
                // Disposes only the inner IDE-R object, not the shared Redirection.
                _redirection.IDER.Dispose();
            }

            _disposed = true;
        }
		#region Privates
		private bool _disposed = false;
		#endregion

    }
}
