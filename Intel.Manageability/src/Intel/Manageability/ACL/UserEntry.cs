/*
 * Abstract base for user stores over an entry struct T. Subclasses create, update, delete and
 * fetch users, with the password passed as a separate byte array. All members are internal, so
 * only this assembly can implement or call them.
 */
using System;
using System.Collections.Generic;

namespace Intel.Manageability.ACL
{
    /// <summary>
    /// Object that represents one digest AMT user. It is an abstacted class and must be derived
    /// to provide specific interfacing (WMI or TSS2).
    /// </summary>
    public abstract class UserEntry<T> where T : struct
    {
        // Interface for IPT-proprietary structures
        internal abstract void UpdateUser(T user, byte[] digestPass);
        internal abstract void CreateUser(T user, byte[] digestPass);
        internal abstract void DeleteUser(string name);
        internal abstract List<T> GetAllUsers();
        internal abstract T GetUser(string userName);
    }
}
