using System;
using Intel.Manageability.Impl;
using Intel.Manageability.Utils;
using System.Collections.Generic;

namespace Intel.Manageability.ACL
{
    /// <summary>
    /// Encapsulates Kerburus Users
    /// </summary>
    public class KerberosUser : UserEntry<KerberosEntry>, IDisposable
    {
        //Delegation to internal implementation
        private IACLInternal _aclInternal;
        private bool _disposed;

        /// <summary>
        /// KerberosUser constructor
        /// </summary>
        /// <param name="amtInstanceManager">An instance of Amt connection</param>
        internal KerberosUser(Impl.AMTInstanceManager amtInstanceManager)
        {
            // The version string is built from major and minor numbers and compared with 3.2, the
            // same threshold the event manager uses to choose WS-Management.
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
        /// Update kerberos user's permissions 
        /// </summary>
        /// <param name="user">KerberosEntry class. See user entry class to set its permissions</param>
        /// <param name="digestPass">NA here</param>
        internal override void UpdateUser(KerberosEntry user, byte[] digestPass)
        {
            // The digest password is passed through as given, since this class uses no password of
            // its own.
            _aclInternal.UpdateUser(user, digestPass);
        }

        /// <summary>
        /// Create new kerberos user.
        /// </summary>
        /// <param name="user"> KerberosEntry class. See user entry class to set its permissions</param>
        /// <param name="digestPass">NA here</param>
        internal override void CreateUser(KerberosEntry user, byte[] digestPass)
        {
            _aclInternal.CreateUser(user, digestPass);           
        }

        /// <summary>
        /// Delete kerberos user. 
        /// </summary>
        /// <param name="name">user name - windows defined (domain/UserName) </param>
        internal override void DeleteUser(string name)
        {
            _aclInternal.DeleteUser(name);
        }

        /// <summary>
        /// Get collection of all Kerberos users in AMT
        /// </summary>
        /// <returns>Kerberos users</returns>
        internal override List<KerberosEntry> GetAllUsers()
        {
            return _aclInternal.GetAllKerbUsers();
        }

        /// <summary>
        /// Get kerberos user and it's permissions
        /// </summary>
        /// <param name="userName">Windows defined username - (domain\username)  </param>
        /// <returns>KerberosEntry class</returns>
        internal override KerberosEntry GetUser(string userName)
        {
            return _aclInternal.GetKerberosUser(userName);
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
                // Whichever implementation the constructor chose is disposed. _disposed is set
                // only on the disposing path, so a later call with disposing false does nothing.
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
