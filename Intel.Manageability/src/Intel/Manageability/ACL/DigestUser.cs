using System;
using System.Collections.Generic;
using Intel.Manageability.Utils;
using Intel.Manageability.Impl;

namespace Intel.Manageability.ACL
{
    /// <summary>
    /// Encapsulating of digest funcitonality.
    /// </summary>
    public class DigestUser : UserEntry<DigestEntry>, IDisposable
    {
        //Delegation to internal implementation
        private IACLInternal _aclInternal;
        private bool _disposed;

        /// <summary>
        /// DigestUser constructor
        /// </summary>
        /// <param name="amtInstanceManager">An instance of Amt connection</param>
        internal DigestUser(Impl.AMTInstanceManager amtInstanceManager)
        {
            // The version string is built from major and minor numbers. Version 3.2 and later uses
            // WS-Management, and earlier versions use EOI.
            if (Utils.Utils.CompareVersions(amtInstanceManager.MajorVersion + "." + amtInstanceManager.MinorVersion, "3.2") >= 0)
            {
                _aclInternal = new ACLWSMAN(amtInstanceManager);
            }
            else
            {
                _aclInternal = new ACLEOI(amtInstanceManager);
            }
        }

        #region private functions
        /// <summary>
        /// Update digest user details (permisions)
        /// </summary>
        /// <param name="user">DigestEntry. See digest entry to see the settable fields</param>
        /// <param name="digestPass">NA here</param>
        internal override void UpdateUser(DigestEntry user, byte[] digestPass)
        {
            // The password bytes are forwarded without being checked here. Any validation belongs
            // to the internal implementation.
            _aclInternal.UpdateUser(user, digestPass);            
        }

        /// <summary>
        /// Create new digest usere 
        /// </summary>
        /// <param name="user">DigestEntry. See digest entry to see the settable fields</param>
        /// <param name="digestPass">NA here</param>
        internal override void CreateUser(DigestEntry user, byte[] digestPass)
        {
            _aclInternal.CreateUser(user, digestPass);
        }

        /// <summary>
        /// Delete digest user
        /// </summary>
        /// <param name="user">user name (digest) to delete</param>
        internal override void DeleteUser(string user)
        {            
             _aclInternal.DeleteUser(user);
        }

        /// <summary>
        /// Get all digest users (collection) int AMT
        /// </summary>
        /// <returns>A collection of digest users</returns>
        internal override List<DigestEntry> GetAllUsers()
        {
            return (_aclInternal.GetAllDigestUsers());
        }

        /// <summary>
        /// get user and its permissions
        /// </summary>
        /// <param name="userName">user name (digest)</param>
        /// <returns>DigestEntry. See digest entry to see the settable fields</returns>
        internal override DigestEntry GetUser(string userName)
        {
            return _aclInternal.GetDigestUser(userName);            
        }
        #endregion

        /// <summary>
        /// Releases the internal implementation when disposing
        /// </summary>
        /// <param name="disposing">Client input</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Either implementation type is released. _disposed is set even if neither cast
                // matches, so repeated Dispose calls are harmless.
                ACLWSMAN aclWsman = _aclInternal as ACLWSMAN;
                if (aclWsman != null)
                {
                    aclWsman.Dispose();
                }
                else
                {
                    ACLEOI aclEoi = _aclInternal as ACLEOI;
                    if (aclEoi != null)
                    {
                        aclEoi.Dispose();
                    }
                }
                _disposed = true;
            }
        }

        /// <summary>
        /// Dispose the user manager
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
