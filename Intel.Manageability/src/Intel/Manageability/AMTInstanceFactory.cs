/*
 * Builds IAMTInstance objects in three ways. CreateEX works from a ConnectionInfoEX, and the
 * obsolete Create overloads wrap a ConnectionInfo in a ManagedSystem; both wrap any construction
 * failure in a ManageabilityException that keeps the original as its inner exception. The
 * parameterless Create reads local admin credentials through WMI and connects to 127.0.0.1.
 */
using System;
using System.Management;
using Intel.Manageability.Impl;

namespace Intel.Manageability
{
    public static class AMTInstanceFactory
    {
        public static IAMTInstance CreateEX(ConnectionInfoEX info)
        {
            AMTInstanceManager amtInstance;
            try
            {
                amtInstance = new AMTInstanceManager(info, false);
            }
            catch (Exception e)
            {
                // A message containing "404" gets a hint about the target machine prefixed to it;
                // every other failure keeps its message unchanged.
                if (e.Message.Contains("404"))
                    throw new Exceptions.ManageabilityException("Unable to connect: check if the machine exist " + e.Message, e);

                throw new Exceptions.ManageabilityException(e.Message, e);
            }
            return amtInstance;
        }
        
        [Obsolete("Create method with ConnectionInfo has been deprecated. Use CreateEx instead.")]
        public static IAMTInstance Create(ConnectionInfo info)
        {
            // The obsolete overloads all end in the three-argument Create, which defaults the
            // transport to "ws-man" and the certificate password to null.
            return Create(info, "ws-man", null);
        }

        [Obsolete("Create method with ConnectionInfo class has been deprecated. Use CreateEx instead.")]
        public static IAMTInstance CreateWithCertificatePassword(ConnectionInfo info, string certPassword)
        {
            return Create(info, "ws-man", certPassword);
        }

        [Obsolete("Create method with ConnectionInfo class has been deprecated. Use CreateEx instead.")]
        public static IAMTInstance Create(ConnectionInfo info, string transport)
        {
            return Create(info, transport, null);
        }

        [Obsolete("Create method with ConnectionInfo class has been deprecated. Use CreateEx instead.")]
        public static IAMTInstance Create(ConnectionInfo info, string transport, string certPassword)
        {
            AMTInstanceManager amtInstance;
            try
            {
                ManagedSystem ms = new ManagedSystem(info, transport);
                amtInstance = new AMTInstanceManager(ms, certPassword, false);
            }
            catch (Exception e)
            {
                if (e.Message.Contains("404"))
                    throw new Exceptions.ManageabilityException("Unable to connect: check if the machine exist " + e.Message, e);

                throw new Exceptions.ManageabilityException(e.Message, e);
            }
            return amtInstance;
        }

        public static IAMTInstance Create()
        {            
            string username;
            string password;

            //the provider always returns the os admin user credentials
            GetOsAdminCridentials(out username, out password);

            ConnectionInfoEX info = new ConnectionInfoEX("127.0.0.1", username, password);            

            // Unlike the other factory methods, this one does not wrap failures from the
            // constructor. It passes true where the remote-connection methods pass false.
            return new AMTInstanceManager(info, true);
        }

        private static void GetOsAdminCridentials(out string username, out string password)
        {
            ManagementClass meClass = null;
            try
            {
                // Queries the OOB_Service class in the ROOT\Intel_ME WMI namespace. Any failure
                // here, including a missing Username or Password value, becomes one
                // ManageabilityException without the original exception attached.
                meClass = new ManagementClass("ROOT\\Intel_ME:OOB_Service");

                ManagementBaseObject outParams = meClass.InvokeMethod("GetLocalAdminCredentials", null, null);

                username = outParams["Username"].ToString();
                password = outParams["Password"].ToString();
            }
            catch
            {
                throw new Exceptions.ManageabilityException("OsAdmin credentials not found.  Please check that you are running the sample from local and WMI provider is installed.");
            }
            finally
            {
                // The ManagementClass is disposed whether or not the call succeeded.
                if (meClass!=null)
                    meClass.Dispose();
            }
        }
    }
}
