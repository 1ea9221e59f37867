/*
 * Exposes IDE-R sessions, which redirect a CD and a floppy image or drive, by forwarding to the
 * redirectionImpl of a shared Redirection object. Start overloads fill in default timeouts and
 * redirect state. The CD-only and floppy-only variants first create a placeholder image for the
 * other side and record it in _dummyFile. The full StartIDER then validates and normalizes both
 * paths before calling init and StartIDER on the shared implementation. Status changes are
 * re-raised on thread pool threads, and consent requests are raised on the caller's thread.
 * MembersCounter counts wrappers over one Redirection, and the last wrapper disposed disposes
 * redirectionImpl.
 */
using System;
using System.IO;
using Intel.Manageability.CimFrameworkSPIImpl;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Redirection;

namespace Intel.Manageability.Impl
{
    internal class RedirectionIDERImpl : IRedirectionIDER, IRedirectionAdmin, IDisposable
    {
        /// <summary>
        /// Shared with other wrappers of the same Redirection. Its redirectionImpl does all the
        /// work, and its MembersCounter decides when that implementation is disposed.
        /// </summary>
        private Redirection _redirection;
        private bool _disposed;
        /// <summary>
        /// Used by the overloads that take no RedirectState.
        /// </summary>
        private const RedirectState defaultRedirectState = RedirectState.IDER_SET_IMMEDIATELY;
        /// <summary>
        /// Records which side of the session was filled with a placeholder file created by
        /// StartIDERCD or StartIDERFloppy. It stays default for a plain StartIDER call, so both cd
        /// and floppy must then be real. Each StartIDER call reads and resets it, so a later call
        /// on the same instance requires both sides again.
        /// </summary>
        private IDERFileType _dummyFile;

        /// <summary>
        /// Bumps the shared counter and subscribes to the implementation's events. Dispose undoes
        /// both, so each instance must be disposed for the implementation ever to be released.
        /// </summary>
        internal RedirectionIDERImpl(Redirection redirection)
        {
            _redirection = redirection;
            _redirection.MembersCounter++;
            _redirection.redirectionImpl.StatusIDERChangedEvent += new RedirectionImpl.StatusIDERChanged_D(redirerctionImp_StatusRedirectionChangedEvent);
            _redirection.redirectionImpl.UserConsentRequiredEvent += new RedirectionImpl.UserConsentRequired(redirectionImpl_UserConsentRequiredEvent);
        }

        /// <summary>
        /// Drops notifications once disposed. Queuing to the thread pool means subscribers run off
        /// the raising thread, and the order of closely spaced notifications is not guaranteed.
        /// </summary>
        private void redirerctionImp_StatusRedirectionChangedEvent(IDERState state, object data)
        {
            if (_disposed)
                return;

            // State and data are packed into one IDEREventArgs because WaitCallback accepts a
            // single object.
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(RaiseEvent), new IDEREventArgs(state, data));

        }

        private void redirectionImpl_UserConsentRequiredEvent()
        {
            // Unlike status changes, this runs synchronously on the implementation's thread.
            if (OnUserConsentRequired != null)
                OnUserConsentRequired(this, EventArgs.Empty);
        }

        private void RaiseEvent(Object eventArgs)
        {
            // Runs on a pool thread; if nobody is subscribed by then, the notification is lost.
            if (OnStatusChange != null)
                OnStatusChange(this, (IDEREventArgs)eventArgs);
        }

        #region IRedirectionIDER Members

        /// <summary>
        /// Method StartIDER - start an IDE-R session with image files or drives of CD & floppy.
        ///                  if cd or floppy are not drives (for example, iso image file), and
        ///                  there is an error, IntelAMTDeviceRedirection interface will return 
        ///                  no error, in this case, the Remote Redirection client will keep 
        ///                  trying to connect and retry.
        /// </summary>
        /// <param name="floppy">Floppy name</param>
        /// <param name="cd">May be empty</param>
        /// <param name="timeouts">Timeouts data</param>
        /// <param name="redirectionState">State</param>
        public void StartIDER(string cd, string floppy, IDERTimeouts timeouts, RedirectState redirectionState)
        {
            if (_disposed) throw new ObjectDisposedException("RedirectionIDER");
            // The flag is read and cleared before any validation, so it is reset even when this
            // call throws.
            IDERFileType dummyFile = _dummyFile;
            _dummyFile = default(IDERFileType);
            // An undefined cast value such as (RedirectState)99 is rejected before the interface
            // is queried.
            if (!Enum.IsDefined(typeof(RedirectState), redirectionState))
                throw new ManageabilityIllegalInputException("Redirection State");
            if (!GetInterfaceState()) throw new ManageabilityException("The IDE-R interface is disabled");
            // A drive root such as " D:\ " becomes "D:", so it can match a DriveInfo name. A file
            // path like "D:\x.iso" is longer than three characters and is left as is. cd and
            // floppy must not be null, since Trim is called on them.
            cd = cd.Trim();
            if ((cd.Length == 3) && (cd[1] == ':')) cd = cd.TrimEnd(new char[] { '\\' });
            floppy = floppy.Trim();
            if ((floppy.Length == 3) && (floppy[1] == ':')) floppy = floppy.TrimEnd(new char[] { '\\' });
            DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
            bool bCD = false;
            bool bFloppy = false;
            // DriveInfo names look like "D:\", so a "\\" is appended and both sides are
            // lowercased. For example, cd "d:" matches drive "D:\". A path that names a drive of
            // the wrong type throws at once.
            foreach (DriveInfo di in drives)
            {
                if (di.Name.ToLower().CompareTo(cd.ToLower() + "\\") == 0)
                {
                    if (di.DriveType == DriveType.CDRom)
                        bCD = true;
                    else
                        throw new ManageabilityException(cd + " is not a CDRom drive");
                }
                if (di.Name.ToLower().CompareTo(floppy.ToLower() + "\\") == 0)
                {
                    if (di.DriveType == DriveType.Removable)
                        bFloppy = true;
                    else
                        throw new ManageabilityException(floppy + " is not a Removable drive");
                }
                
            }
            // At least one side must be a matching drive or an existing file, whatever the
            // placeholder state.
            if (!bCD && !File.Exists(cd) && !bFloppy && !File.Exists(floppy))
                throw new ManageabilityException(cd + " not found and " + floppy + " not found");
            // When one side is a placeholder from StartIDERCD or StartIDERFloppy, only the other,
            // user-supplied side is checked. For example, _dummyFile Floppy means cd must be a CD
            // drive or an existing file.
            if (dummyFile != default(IDERFileType))
            {
                if ((dummyFile == IDERFileType.CD_DVD) && !File.Exists(floppy) && !bFloppy)
                    throw new ManageabilityException(floppy + " not found");
                if ((dummyFile == IDERFileType.Floppy) && !File.Exists(cd) && !bCD)
                    throw new ManageabilityException(cd + " not found");
            }
            else
            {
                // Without a placeholder, both sides must be real. An existing file is accepted in
                // place of a drive.
                if (!bCD && !File.Exists(cd))
                    throw new ManageabilityException(cd + " is not a CDRom drive");
                if (!bFloppy && !File.Exists(floppy))
                    throw new ManageabilityException(floppy + " is not a Removable drive");
            }
            // The implementation is initialised before each session start.
            _redirection.redirectionImpl.init();
            _redirection.redirectionImpl.StartIDER(cd, floppy, timeouts, redirectionState);
        }

        /// <summary>
        /// Uses default timeouts and, through the three-argument overload, defaultRedirectState.
        /// </summary>
        public void StartIDER(string cd, string floppy)
        {
            if (_disposed) throw new ObjectDisposedException("RedirectionIDER");
            IDERTimeouts timeouts = new IDERTimeouts();
            StartIDER(cd, floppy, timeouts);
        }

        public void StartIDER(string cd, string floppy, IDERTimeouts timeouts)
        {
            if (_disposed) throw new ObjectDisposedException("RedirectionIDER");
            StartIDER(cd, floppy, timeouts, defaultRedirectState);
        }

        public void StartIDER(string cd, string floppy, RedirectState redirectionState)
        {
            // The state is validated here as well, so a bad value fails before any timeouts object
            // is built.
            if (_disposed) throw new ObjectDisposedException("RedirectionIDER");
            if (!Enum.IsDefined(typeof(RedirectState), redirectionState))
                throw new ManageabilityIllegalInputException("Redirection State");
            IDERTimeouts timeouts = new IDERTimeouts();
            StartIDER(cd, floppy, timeouts, redirectionState);
        }

        public void StartIDERCD(string cd)
        {
            if (_disposed) throw new ObjectDisposedException("RedirectionIDER");
            IDERTimeouts timeouts = new IDERTimeouts();
            StartIDERCD(cd, timeouts);
        }

        /// <summary>
        /// The floppy side gets a placeholder ".img" file from the implementation. _dummyFile is
        /// set after it is created, so the inner StartIDER checks only cd.
        /// </summary>
        public void StartIDERCD(string cd, IDERTimeouts timeouts, RedirectState redirectionState)
        {
            if (_disposed) throw new ObjectDisposedException("RedirectionIDER");
            if (!Enum.IsDefined(typeof(RedirectState), redirectionState))
                throw new ManageabilityIllegalInputException("Redirection State");
            string floppy = _redirection.redirectionImpl.CreateDummyFile(".img");
            _dummyFile = IDERFileType.Floppy;
            StartIDER(cd, floppy, timeouts, redirectionState);
        }

        /// <summary>
        /// Passes the caller's timeouts with defaultRedirectState.
        /// </summary>
        public void StartIDERCD(string cd, IDERTimeouts timeouts)
        {
            if (_disposed) throw new ObjectDisposedException("RedirectionIDER");
            StartIDERCD(cd, timeouts, defaultRedirectState);
        }

        public void StartIDERCD(string cd, RedirectState redirectionState)
        {
            if (_disposed) throw new ObjectDisposedException("RedirectionIDER");
            if (!Enum.IsDefined(typeof(RedirectState), redirectionState))
                throw new ManageabilityIllegalInputException("Redirection State");
            IDERTimeouts timeouts = new IDERTimeouts();
            StartIDERCD(cd, timeouts, redirectionState);
        }

        public void StartIDERFloppy(string floppy)
        {
            if (_disposed) throw new ObjectDisposedException("RedirectionIDER");
            IDERTimeouts timeouts = new IDERTimeouts();
            StartIDERFloppy(floppy, timeouts);
        }

        /// <summary>
        /// Mirror of StartIDERCD: a placeholder ".iso" stands in for the CD, and only floppy is
        /// checked.
        /// </summary>
        public void StartIDERFloppy(string floppy, IDERTimeouts timeouts, RedirectState redirectionState)
        {
            if (_disposed) throw new ObjectDisposedException("RedirectionIDER");
            if (!Enum.IsDefined(typeof(RedirectState), redirectionState))
                throw new ManageabilityIllegalInputException("Redirection State");
            string cd = _redirection.redirectionImpl.CreateDummyFile(".iso");
            _dummyFile = IDERFileType.CD_DVD;
            StartIDER(cd, floppy, timeouts, redirectionState);
        }

        public void StartIDERFloppy(string floppy, IDERTimeouts timeouts)
        {
            // The caller's timeouts are passed on with defaultRedirectState.
            if (_disposed) throw new ObjectDisposedException("RedirectionIDER");
            IDERTimeouts to = new IDERTimeouts();
            StartIDERFloppy(floppy, timeouts, defaultRedirectState);
        }

        public void StartIDERFloppy(string floppy, RedirectState redirectionState)
        {
            if (_disposed) throw new ObjectDisposedException("RedirectionIDER");
            if (!Enum.IsDefined(typeof(RedirectState), redirectionState))
                throw new ManageabilityIllegalInputException("Redirection State");
            IDERTimeouts timeouts = new IDERTimeouts();
            StartIDERFloppy(floppy, timeouts, redirectionState);
        }

        /// <summary>
        /// Forwards to the shared implementation, which other wrappers of the same Redirection also
        /// use.
        /// </summary>
        public void StopIDER()
        {
            if (_disposed) throw new ObjectDisposedException("RedirectionIDER");
            _redirection.redirectionImpl.StopIDER();
        }

        /*
         * CD and Floppy can't be empty. at least one of them must have a valid value, or 
         * both of them.
         */
        public string CD
        {
            get
            {
                // Returns whatever path the shared implementation currently holds, which may be a
                // placeholder file.
                if (_disposed) throw new ObjectDisposedException("RedirectionIDER");
                return _redirection.redirectionImpl.CD;
            }
        }

        public string Floppy
        {
            get
            {
                if (_disposed) throw new ObjectDisposedException("RedirectionIDER");
                return _redirection.redirectionImpl.Floppy;
            }
        }

        public IDERState CurrentSessionState
        {
            get
            {
                // State is read from the implementation, the same source that raises
                // OnStatusChange.
                if (_disposed) throw new ObjectDisposedException("RedirectionIDER");
                return _redirection.redirectionImpl.CurrentIDERSessionState;
            }
        }

        public event EventHandler<IDEREventArgs> OnStatusChange;
        public event EventHandler OnUserConsentRequired;

        public IDERStatistics GetStatistics()
        {
            if (_disposed) throw new ObjectDisposedException("RedirectionIDER");
            return _redirection.redirectionImpl.GetIDERStatistics();
        }

        public IDERTimeouts Timeouts
        {
            get
            {
                if (_disposed) throw new ObjectDisposedException("RedirectionIDER");
                return _redirection.redirectionImpl.IDERTimeout;
            }
        }

        /// <summary>
        /// The full StartIDER refuses to start when this returns false.
        /// </summary>
        public bool GetInterfaceState()
        {
            if (_disposed) throw new ObjectDisposedException("RedirectionIDER");
            return _redirection.redirectionImpl.GetInterfaceState(RedirectionImpl.RedirectionType.IDER);
        }

        /// <summary>
        /// Forwards the enable or disable request for the IDE-R interface type only.
        /// </summary>
        public void SetInterfaceState(bool enabled)
        {
            if (_disposed) throw new ObjectDisposedException("RedirectionIDER");
            _redirection.redirectionImpl.SetInterfaceState(enabled, RedirectionImpl.RedirectionType.IDER);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Idempotent. Removal with new delegate instances works because delegate equality compares
        /// target and method. The session is stopped before the counter is decremented.
        /// </summary>
        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            _redirection.redirectionImpl.StatusIDERChangedEvent -= new RedirectionImpl.StatusIDERChanged_D(redirerctionImp_StatusRedirectionChangedEvent);
            _redirection.redirectionImpl.UserConsentRequiredEvent -= new RedirectionImpl.UserConsentRequired(redirectionImpl_UserConsentRequiredEvent);
            _redirection.redirectionImpl.StopIDER();
            // With two wrappers the counter goes 2 to 1 on the first Dispose and 1 to 0 on the
            // second, which disposes the implementation and clears the reference.
            if ((--_redirection.MembersCounter) == 0)
            {
                if (_redirection.redirectionImpl != null)
                {
                    _redirection.redirectionImpl.Dispose();
                    _redirection.redirectionImpl = null;
                }
            }
            // After an explicit Dispose the finalizer no longer runs.
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Covers instances never disposed explicitly.
        /// </summary>
        ~RedirectionIDERImpl()
        {
            this.Dispose();
        }
    }
}
