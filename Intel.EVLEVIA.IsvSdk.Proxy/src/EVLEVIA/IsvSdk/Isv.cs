/*
 * A client-side facade that forwards ISV requests to a local service, mostly through WMI methods
 * and, for registration, a per-user named pipe. Each public method first checks the file of the
 * process's entry assembly, either its Authenticode signature or its file trust. It then validates
 * its arguments, starts the service if needed, invokes a WMI method and turns the integer
 * ReturnValue into an exception via ThrowOnError. Any result is handed back as a serialized
 * XmlHolder stamped with the Common assembly's product version. Registration also hashes the host
 * file to check and record a lock. It exchanges an RSA public key over the pipe so the server can
 * return an encrypted token.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Globalization;
using System.Management;
using System.ServiceProcess;

using Intel.EVLEVIA.IsvSdk.Common;
using Intel.EVLEVIA.Security.Authenticode;
using AuthenticDlls = Intel.EVLEVIA.Security.Authenticode.Authenticode;

using Intel.EVLEVIA.Common.Unsafe;

using System.Security.Cryptography;
using System.Security;
using System.Security.Cryptography.X509Certificates;

namespace Intel.EVLEVIA.IsvSdk
{
    #region AssemblyInfoHelper

    /// <summary>
    /// Resolves the on-disk path of an assembly. Isv applies it to the entry assembly, so the
    /// signature, trust and hash checks examine the host executable.
    /// </summary>
    internal class AssemblyInfoHelper
    {
        #region Members

        private Assembly _assembly;

        #endregion Members

        #region CTOR

        internal AssemblyInfoHelper(Assembly callingAssembly)
        {
            _assembly = callingAssembly;
        }

        #endregion CTOR

        #region Properties

        /// <summary>
        /// Goes through FileVersionInfo, whose FileName is the full path of the file passed in. The
        /// value is re-read on every get.
        /// </summary>
        internal string FilePath
        {
            get
            {
                FileVersionInfo assemblyInfo = FileVersionInfo.GetVersionInfo(_assembly.Location);
                return assemblyInfo.FileName;
            }
        }


        #endregion Properties
    }

    #endregion AssemblyInfoHelper

    public class Isv
    {
        #region Members

        /// <summary>
        /// Loaded by name in CreateHolder to stamp its product version onto every response holder.
        /// </summary>
        private const string _localIsvCommonAssembly = "Intel.EVLEVIA.IsvSdk.Common";
        private string _callingAssemblyPath;

        /// <summary>
        /// Depends on the logged-in user, so each user maps to a distinct pipe name.
        /// </summary>
        private readonly string _pipeName;

        #endregion Members

        public Isv()
        {
            _pipeName = "IntelSmallBusinessAdvantageIsvNamedPipe" + IsvUtils.GetCurrentLoggedInUser().Replace('\\', '_');
            // Captured once here. Every public API checks this file rather than the immediate
            // caller.
            _callingAssemblyPath = new AssemblyInfoHelper(Assembly.GetEntryAssembly()).FilePath;
        }

        #region Isv Api Methods


        /// <summary>
        /// Steps, in order: unwrap and validate the request, and require an Authenticode signature
        /// on the host file. Refuse if the file's SHA-256 hash is locked or a matching application
        /// already exists, and make sure the application is running. Over the pipe, send the UI
        /// name, signer CN and a fresh RSA public key, and receive a status plus registration info
        /// whose token is encrypted to that key. The token is decrypted, registered through WMI and
        /// tied to the hash. The result is returned wrapped in an XmlHolder.
        /// </summary>
        public string RegisterApplication(string xmlRequest, string applicationName)
        {
            // The input is an XmlHolder envelope. Its Version is the caller's version, used for
            // every ThrowOnError below, and its InnerXml carries the serialized request.
            XmlHolder xmlHolder = (Serializer.DeserializeObject(xmlRequest, typeof(XmlHolder))) as XmlHolder; ;
            ApplicationRegistrationRequest request = Serializer.DeserializeObject(xmlHolder.InnerXml, typeof(ApplicationRegistrationRequest)) as ApplicationRegistrationRequest;

            ValidateRequest(applicationName, request);
            
            FileCertInfo fi = AuthenticDlls.GetFileSignature(_callingAssemblyPath);
            // Only the presence of a signature is required here, unlike the VerifyFileTrust check
            // the other public methods use. The signer's CN is sent to the server below.
            if (!fi.IsSign)
            {
                throw new System.Security.Authentication.AuthenticationException();
            }

            bool isLocked;
            // Hash of the host file, or null if it could not be read. It is used both to query the
            // lock and, after success, to bind the new GUID to this file.
            string appHash = GetFileHash(_callingAssemblyPath);

            IsIsvAppLocked(appHash, xmlHolder.Version, out isLocked);
            if (isLocked)
            {
                throw new UnauthorizedAccessException("registration request blocked");
            }
            // Throws through ThrowOnError when the service reports an existing app, so
            // registration stops before anything is sent over the pipe.
            ValidateIsvAppAlreadyExist(xmlHolder.InnerXml, xmlHolder.Version);

            if (!IsvUtils.IsEvleviaRunning)
            {
                IsvUtils.StartApplication();
            }

            // When UIApp is marked Empty, the applicationName argument becomes the display name;
            // otherwise the request's own name does.
            string uiName = request.UIApp.Empty ? applicationName : request.UIApp.ApplicationName;

            // A new key pair is made per call and only its public half is exported and sent. The
            // token the server returns can therefore be decrypted only with this instance.
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                RSAParameters publicKey = rsa.ExportParameters(false);
                string publicKeyXml = Serializer.SerializeObject(publicKey);

                // Three lines are written in this order, and the reply is read as two lines: a
                // status and the serialized encrypted info.
                string[] writeLines = new[] { uiName, fi.CN, publicKeyXml };
                
                using (NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", _pipeName, PipeDirection.InOut))
                {
                    // Connect without a timeout waits until the server pipe is available.
                    pipeClient.Connect();
                    using (StreamReaderAndWriter srw = new StreamReaderAndWriter(pipeClient))
                    {
                        srw.Write(writeLines);
                        string[] readLines = srw.Read(2);
                        if (readLines != null && readLines.Length > 0)
                        {
                            // Two empty lines are treated as a busy server. The same three lines
                            // are resent once after a random pause of 3000 to 10999 ms, and a
                            // second empty reply throws ServerTooBusyException.
                            if (string.IsNullOrEmpty(readLines[0]) && string.IsNullOrEmpty(readLines[1]))
                            {
                                // Server is busy with other Isv. 
                                
                                var randomtimeOut = new Random().Next(3000, 11000);
                                System.Threading.Thread.Sleep(randomtimeOut);

                                srw.Write(writeLines);
                                readLines = srw.Read(2);

                                if (string.IsNullOrEmpty(readLines[0]) && string.IsNullOrEmpty(readLines[1]))
                                {
                                    throw new ServerTooBusyException(IsvResources.Multiple_registering_app_exception);
                                }
                            }

                            // Enum.Parse accepts either the member name or its numeric value as
                            // text. A non-Success status throws here, before the payload is read.
                            var status = (IsvStatus)Enum.Parse(typeof(IsvStatus), readLines[0]);
                            status.ThrowOnError(xmlHolder.Version);

                            if (readLines.Length > 1)
                            {
                                EncryptedApplicationRegistrationInfo encryptedApplicationRegistrationInfo =
                                    (EncryptedApplicationRegistrationInfo)Serializer.DeserializeObject(readLines[1], typeof(EncryptedApplicationRegistrationInfo));

                                // Only the Guid and the decrypted token are carried into the
                                // returned info.
                                var rtnInfo = DecryptApplicationRegistrationInfo(rsa, encryptedApplicationRegistrationInfo);

                                // The key pair is no longer needed once the token is decrypted.
                                rsa.Clear();
                                // Send information to WMI Provider.
                                RegisterIsvApplication(rtnInfo.IsvToken, rtnInfo.Guid, request, xmlHolder.Version);

                                // Runs only after the WMI registration succeeded, so the hash is
                                // bound to a GUID the service has already accepted.
                                UpdateIsvLockData(appHash, rtnInfo.Guid, xmlHolder.Version);

                                // Prepare data to IsvClient
                                return SerializeObjectAndCreateHolder(rtnInfo);
                            }
                        }
                    } // end of dispose of reader and writer
                } // end of dispose of pipe client
            } // end of dispose of rsa

            // Reached when the reply is null, empty or has no second line, so there is no payload
            // to decrypt.
            throw new Exception(IsvResources.Operation_failed_exception);
        }

        /// <summary>
        /// Reads the file through a 1 MiB buffer and returns the SHA-256 digest in BitConverter
        /// text form: uppercase hex byte pairs joined by hyphens. The 32 bytes therefore become 95
        /// characters. Any failure to open or read gives null instead of an exception.
        /// </summary>
        private static string GetFileHash(string fileName)
        {
            try
            {
                using (var bs = new BufferedStream(File.OpenRead(fileName), 1024 * 1024))
                {
                    SHA256 shaM = new SHA256Managed();
                    return BitConverter.ToString(shaM.ComputeHash(bs));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A request that did not deserialize gets the generic failure. An empty applicationName is
        /// allowed only when UIApp supplies a name. The method also starts the service, so the
        /// later WMI calls in RegisterApplication find it running.
        /// </summary>
        private static void ValidateRequest(string applicationName, ApplicationRegistrationRequest request)
        {
            if (request == null)
            {
                throw new Exception(IsvResources.Operation_failed_exception);
            }
            // Validate Input
            if (String.IsNullOrEmpty(applicationName))
            {
                if ((request.UIApp == null) || string.IsNullOrEmpty(request.UIApp.ApplicationName))
                {
                    throw new ArgumentException(IsvResources.Input_exception_application_name);
                }
            }

            // RegisterApplication passes true to this check, while UpdateIsvRegistration passes
            // false.
            ValidateIsvInputData.ValidateRegistrationInformation(request, true);

            IsvUtils.StartServiceIfNotRunning();
        }

        /// <summary>
        /// The Guid is copied as is. Only the password comes encrypted, and it is decrypted with
        /// the private half of the given key pair to form IsvToken.
        /// </summary>
        private static ApplicationRegistrationInfo DecryptApplicationRegistrationInfo(RSACryptoServiceProvider rsa,
                                                                    EncryptedApplicationRegistrationInfo encryptedApplicationRegistrationInfo)
        {
            ApplicationRegistrationInfo rtnInfo = new ApplicationRegistrationInfo();
            rtnInfo.Guid = encryptedApplicationRegistrationInfo.Guid;
            rtnInfo.IsvToken = SecurityUtilsUnsafe.DecryptSymmetricKeyWithRsa(encryptedApplicationRegistrationInfo.EncryptedPassword, rsa);
            return rtnInfo;
        }

        private static string SerializeObjectAndCreateHolder(object rtnInfo)
        {
            return CreateHolder(Serializer.SerializeObject(rtnInfo));
        }
        /// <summary>
        /// Every string result leaves through here. The payload is serialized and wrapped in an
        /// XmlHolder whose Version is the Common assembly's product version, the same envelope
        /// shape the inputs arrive in.
        /// </summary>
        private static string CreateHolder(string serializObject)
        {
            // Resolved by simple name on each call, so the assembly must be loadable through the
            // host's normal probing.
            Assembly asm = Assembly.Load(_localIsvCommonAssembly);
            XmlHolder xmlHolder = new XmlHolder();
            xmlHolder.Version = FileVersionInfo.GetVersionInfo(asm.Location).ProductVersion;
            xmlHolder.InnerXml = serializObject;

            return Serializer.SerializeObject(xmlHolder);
        }   

        /// <summary>
        /// Hands the token, GUID and re-serialized request to the SetIsvApplication WMI method,
        /// with the token sent as a char array. A non-Success ReturnValue throws.
        /// </summary>
        private void RegisterIsvApplication(SecureString isvToken, string guid, ApplicationRegistrationRequest request, string version)
        {
            var managementClass = new ManagementClass("root\\SynoLor:EVLEVIA_IsvSdkManager");
            var methodParams = managementClass.GetMethodParameters("SetIsvApplication");

            methodParams["isvPassword"] = IsvCommomnUtils.SecureStringToString(isvToken).ToCharArray();
            methodParams["applicationId"] = guid;
            methodParams["applicationRequest"] = Serializer.SerializeObject(request);

            var managementBaseObject = managementClass.InvokeMethod("SetIsvApplication", methodParams, null);

            // Each WMI call in this class reports its outcome as an integer ReturnValue. That
            // value is cast to IsvStatus and checked with the caller's version.
            var status = (IsvStatus)Convert.ToInt32(managementBaseObject.Properties["ReturnValue"].Value, CultureInfo.InvariantCulture);
            status.ThrowOnError(version);
        }

        /// <summary>
        /// Sends the still-serialized inner request rather than the deserialized object. The
        /// service status is checked first, so a WMI failure wins over the exists flag. An existing
        /// app goes through the same version-dependent mapping as a server-side
        /// AppAlreadyExistException.
        /// </summary>
        private void ValidateIsvAppAlreadyExist(string serializedApplicationRequest, string version)
        {
            IsvUtils.StartServiceIfNotRunning();

            var managementClass = new ManagementClass("root\\SynoLor:EVLEVIA_IsvSdkManager");
            var methodParams = managementClass.GetMethodParameters("IsIsvAppAlreadyExist");

            methodParams["serializedApplicationRequest"] = serializedApplicationRequest;

            var managementBaseObject = managementClass.InvokeMethod("IsIsvAppAlreadyExist", methodParams, null);

            bool isExist = Convert.ToBoolean(managementBaseObject.Properties["isvAppExist"].Value);

            var status = (IsvStatus)Convert.ToInt32(managementBaseObject.Properties["ReturnValue"].Value, CultureInfo.InvariantCulture);
            status.ThrowOnError(version);

            if (isExist)
            {
                IsvExtensions.ThrowOnError(IsvStatus.AppAlreadyExistException, version);
            }
        }


        /// <summary>
        /// isLocked is assigned before the status is checked, so the out value is set even when
        /// ThrowOnError then throws. Callers only act on it after a successful return.
        /// </summary>
        private void IsIsvAppLocked(string appHash, string version, out bool isLocked)
        {
            IsvUtils.StartServiceIfNotRunning();

            var managementClass = new ManagementClass("root\\SynoLor:EVLEVIA_IsvSdkManager");
            var methodParams = managementClass.GetMethodParameters("IsIsvAppLocked");

            methodParams["appHash"] = appHash;

            var managementBaseObject = managementClass.InvokeMethod("IsIsvAppLocked", methodParams, null);

            isLocked = Convert.ToBoolean(managementBaseObject.Properties["isLocked"].Value);

            var status = (IsvStatus)Convert.ToInt32(managementBaseObject.Properties["ReturnValue"].Value, CultureInfo.InvariantCulture);
            status.ThrowOnError(version);
        }

        /// <summary>
        /// Records the file hash against the newly issued application id. The service is started
        /// first in case it stopped during the pipe exchange.
        /// </summary>
        private void UpdateIsvLockData(string appHash, string appId, string version)
        {
            IsvUtils.StartServiceIfNotRunning();

            var managementClass = new ManagementClass("root\\SynoLor:EVLEVIA_IsvSdkManager");
            var methodParams = managementClass.GetMethodParameters("UpdateIsvLockData");

            methodParams["appHash"] = appHash;
            methodParams["appId"] = appId;

            var managementBaseObject = managementClass.InvokeMethod("UpdateIsvLockData", methodParams, null);

            var status = (IsvStatus)Convert.ToInt32(managementBaseObject.Properties["ReturnValue"].Value, CultureInfo.InvariantCulture);
            status.ThrowOnError(version);
        }

        /// <summary>
        /// Order: trust check on the host file, argument checks, service start, then the
        /// UnregisterIsvApplication WMI call. The version is used only to choose exception types.
        /// </summary>
        public void UnregisterApplication(string version, SecureString isvToken, string guid)
        {
            if (!AuthenticDlls.VerifyFileTrust(_callingAssemblyPath))
            {
                throw new System.Security.Authentication.AuthenticationException();
            }

            if (String.IsNullOrEmpty(guid))
            {
                throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, IsvResources.Empty_or_null_parameter_exception, "applicationId"));
            }

            if (isvToken == null)
            {
                throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, IsvResources.Empty_or_null_parameter_exception, "isvPassword"));
            }

            IsvUtils.StartServiceIfNotRunning();


            var managementClass = new ManagementClass("root\\SynoLor:EVLEVIA_IsvSdkManager");
            var methodParams = managementClass.GetMethodParameters("UnregisterIsvApplication");

            methodParams["isvPassword"] = IsvCommomnUtils.SecureStringToString(isvToken).ToCharArray();
            methodParams["applicationId"] = guid;

            var managementBaseObject = managementClass.InvokeMethod("UnregisterIsvApplication", methodParams, null);

            var status = (IsvStatus)Convert.ToInt32(managementBaseObject.Properties["ReturnValue"].Value, CultureInfo.InvariantCulture);
            status.ThrowOnError(version);
        }

        /// <summary>
        /// Unlike the other public methods, this one deserializes and validates the request before
        /// the trust check. The version for ThrowOnError comes from the holder rather than from a
        /// parameter.
        /// </summary>
        public void UpdateIsvRegistration(string xmlRequest, SecureString isvToken, string guid)
        {
            var holder = (Serializer.DeserializeObject(xmlRequest, typeof(XmlHolder))) as XmlHolder;
            var request = Serializer.DeserializeObject(holder.InnerXml, typeof(ApplicationRegistrationRequest)) as ApplicationRegistrationRequest;

            if (request == null)
            {
                throw new Exception(IsvResources.Operation_failed_exception);
            }

            ValidateIsvInputData.ValidateRegistrationInformation(request, false);

            if (!AuthenticDlls.VerifyFileTrust(_callingAssemblyPath))
            {
                throw new System.Security.Authentication.AuthenticationException();
            }

            if (String.IsNullOrEmpty(guid))
            {
                throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, IsvResources.Empty_or_null_parameter_exception, "applicationId"));
            }

            if (isvToken == null)
            {
                throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, IsvResources.Empty_or_null_parameter_exception, "isvPassword"));
            }

            IsvUtils.StartServiceIfNotRunning();

            var managementClass = new ManagementClass("root\\SynoLor:EVLEVIA_IsvSdkManager");
            var methodParams = managementClass.GetMethodParameters("UpdateIsvRegistration");

            methodParams["isvPassword"] = IsvCommomnUtils.SecureStringToString(isvToken).ToCharArray();
            methodParams["applicationId"] = guid;
            methodParams["applicationRequest"] = Serializer.SerializeObject(request);

            var managementBaseObject = managementClass.InvokeMethod("UpdateIsvRegistration", methodParams, null);

            var status = (IsvStatus)Convert.ToInt32(managementBaseObject.Properties["ReturnValue"].Value, CultureInfo.InvariantCulture);
            status.ThrowOnError(holder.Version);
        }

        /// <summary>
        /// Severity arrives as an int and is cast to MessageSeverityLevel only for validation. The
        /// raw int is what the service receives.
        /// </summary>
        public void AddMessage(string version, SecureString isvToken, string guid, int eventId, int eventSeverityLevel, string eventTitle, string message)
        {
            ValidateIsvInputData.IsAddMessageParametersValid(guid, (MessageSeverityLevel)eventSeverityLevel, eventTitle, message);

            if (!AuthenticDlls.VerifyFileTrust(_callingAssemblyPath))
            {
                throw new System.Security.Authentication.AuthenticationException();
            }

            IsvUtils.StartServiceIfNotRunning();
            
            // The private overload returns the raw ReturnValue, which is cast to IsvStatus here.
            var status = (IsvStatus)AddMessage(guid, eventId, eventSeverityLevel, eventTitle, message, IsvCommomnUtils.SecureStringToCharArray(isvToken));

            status.ThrowOnError(version);
        }

        /// <summary>
        /// Forwards every field to AddIsvMessage. The password arrives already converted to a char
        /// array by the public overload.
        /// </summary>
        private static int AddMessage(string applicationId, int eventId, int eventSeverityLevel, string eventTitle, string message, char[] isvPassword)
        {
            ManagementBaseObject methodParams = null;
            var managementClass = new ManagementClass("root\\SynoLor:EVLEVIA_IsvSdkManager");
            
            methodParams = managementClass.GetMethodParameters("AddIsvMessage");
            methodParams["applicationId"] = applicationId;
            methodParams["eventId"] = eventId;
            methodParams["eventSeverityLevel"] = eventSeverityLevel;
            methodParams["eventTitle"] = eventTitle;
            methodParams["message"] = message;
            methodParams["isvPassword"] = isvPassword;
            
            var managementBaseObject = managementClass.InvokeMethod("AddIsvMessage", methodParams, null);

            return Convert.ToInt32(managementBaseObject.Properties["ReturnValue"].Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The service returns the profile as bytes in profileData. They are Base64-encoded so the
        /// payload can travel as text inside the XML holder.
        /// </summary>
        public string ExportProfile(string version, SecureString servicePassword)
        {
            if (!AuthenticDlls.VerifyFileTrust(_callingAssemblyPath))
            {
                throw new System.Security.Authentication.AuthenticationException();
            }

            IsvUtils.StartServiceIfNotRunning();

            ManagementBaseObject methodParams = null;
            var managementClass = new ManagementClass("root\\SynoLor:EVLEVIA_ExportImport");

            methodParams = managementClass.GetMethodParameters("ExportProfile");
            methodParams["servicePassword"] = IsvCommomnUtils.SecureStringToString(servicePassword).ToCharArray() ;

            var managementBaseObject = managementClass.InvokeMethod("ExportProfile", methodParams, null);

            var status = (IsvStatus)Convert.ToInt32(managementBaseObject.Properties["ReturnValue"].Value, CultureInfo.InvariantCulture);
            status.ThrowOnError(version);

            return SerializeObjectAndCreateHolder(Convert.ToBase64String(managementBaseObject.Properties["profileData"].Value as byte[]));
        }

        /// <summary>
        /// Of the inputs, only profileData is null-checked. The flag and the bytes are passed to
        /// the service unchanged.
        /// </summary>
        public void ImportProfile(string version, SecureString encryptionPassword, SecureString servicePassword, bool overridePasswordSettings, byte[] profileData)
        {
            if (!AuthenticDlls.VerifyFileTrust(_callingAssemblyPath))
            {
                throw new System.Security.Authentication.AuthenticationException();
            }

            if (profileData == null)
            {
                throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, IsvResources.Empty_or_null_parameter_exception, "profileData"));
            }

            IsvUtils.StartServiceIfNotRunning();

            ManagementBaseObject methodParams = null;
            var managementClass = new ManagementClass("root\\SynoLor:EVLEVIA_ExportImport");

            methodParams = managementClass.GetMethodParameters("ImportProfile");
            methodParams["encryptionPassword"] = IsvCommomnUtils.SecureStringToString(encryptionPassword).ToCharArray();
            methodParams["servicePassword"] = IsvCommomnUtils.SecureStringToString(servicePassword).ToCharArray(); ;
            methodParams["overridePasswordSettings"] = overridePasswordSettings;
            methodParams["profileData"] = profileData;

            var managementBaseObject = managementClass.InvokeMethod("ImportProfile", methodParams, null);

            var status = (IsvStatus)Convert.ToInt32(managementBaseObject.Properties["ReturnValue"].Value, CultureInfo.InvariantCulture);
            status.ThrowOnError(version);
        }

        /// <summary>
        /// Sends the profile bytes with their encryption password. After the status check, the
        /// service's integer profileDataStatus is returned wrapped in the holder.
        /// </summary>
        public string CheckProfile(string version, SecureString encryptionPassword, byte[] profileData)
        {
            if (!AuthenticDlls.VerifyFileTrust(_callingAssemblyPath))
            {
                throw new System.Security.Authentication.AuthenticationException();
            }

            if (profileData == null)
            {
                throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, IsvResources.Empty_or_null_parameter_exception, "profileData"));
            }

            IsvUtils.StartServiceIfNotRunning();

            ManagementBaseObject methodParams = null;
            var managementClass = new ManagementClass("root\\SynoLor:EVLEVIA_ExportImport");

            methodParams = managementClass.GetMethodParameters("CheckProfile");
            methodParams["encryptionPassword"] = IsvCommomnUtils.SecureStringToString(encryptionPassword).ToCharArray();
            methodParams["profileData"] = profileData;

            var managementBaseObject = managementClass.InvokeMethod("CheckProfile", methodParams, null);

            var status = (IsvStatus)Convert.ToInt32(managementBaseObject.Properties["ReturnValue"].Value, CultureInfo.InvariantCulture);
            status.ThrowOnError(version);
            return SerializeObjectAndCreateHolder(System.Convert.ToInt32(managementBaseObject.Properties["profileDataStatus"].Value));
        }


        /// <summary>
        /// Takes no input parameters. methodParams stays null and is passed as null to
        /// InvokeMethod.
        /// </summary>
        public string GetApplicationsStatus(string version)
        {
            if (!AuthenticDlls.VerifyFileTrust(_callingAssemblyPath))
            {
                throw new System.Security.Authentication.AuthenticationException();
            }

            IsvUtils.StartServiceIfNotRunning();

            ManagementBaseObject methodParams = null;
            var managementClass = new ManagementClass("root\\SynoLor:EVLEVIA_ApplicationState");

            var managementBaseObject = managementClass.InvokeMethod("GetApplicationsStatus", methodParams, null);

            var status = (IsvStatus)Convert.ToInt32(managementBaseObject.Properties["ReturnValue"].Value, CultureInfo.InvariantCulture);
            status.ThrowOnError(version);

            // The status list arrives as a string property and is wrapped without further parsing.
            return SerializeObjectAndCreateHolder(Convert.ToString(managementBaseObject.Properties["statusXmlStream"].Value));
        }

        /// <summary>
        /// Filters by the given guid. The overload below calls the same WMI method with its
        /// parameters left at their defaults.
        /// </summary>
        public string GetAlerts(string version, string guid)
        {
            if (!AuthenticDlls.VerifyFileTrust(_callingAssemblyPath))
            {
                throw new System.Security.Authentication.AuthenticationException();
            }

            if (String.IsNullOrEmpty(guid))
            {
                throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, IsvResources.Empty_or_null_parameter_exception, "guid"));
            }

            IsvUtils.StartServiceIfNotRunning();

            ManagementBaseObject methodParams = null;

            var managementClass = new ManagementClass("root\\SynoLor:EVLEVIA_Messages");
            methodParams = managementClass.GetMethodParameters("GetAlerts");

            methodParams["guid"] = guid;

            var managementBaseObject = managementClass.InvokeMethod("GetAlerts", methodParams, null);

            var status = (IsvStatus)Convert.ToInt32(managementBaseObject.Properties["ReturnValue"].Value, CultureInfo.InvariantCulture);
            status.ThrowOnError(version);

            return SerializeObjectAndCreateHolder(Convert.ToString(managementBaseObject.Properties["alertsXmlStream"].Value));
        }

        /// <summary>
        /// Same flow as the guid overload, but no argument check is needed and no parameter is set
        /// before the call.
        /// </summary>
        public string GetAlerts(string version)
        {
            if (!AuthenticDlls.VerifyFileTrust(_callingAssemblyPath))
            {
                throw new System.Security.Authentication.AuthenticationException();
            }

            IsvUtils.StartServiceIfNotRunning();

            ManagementBaseObject methodParams = null;

            var managementClass = new ManagementClass("root\\SynoLor:EVLEVIA_Messages");
            methodParams = managementClass.GetMethodParameters("GetAlerts");

            var managementBaseObject = managementClass.InvokeMethod("GetAlerts", methodParams, null);

            var status = (IsvStatus)Convert.ToInt32(managementBaseObject.Properties["ReturnValue"].Value, CultureInfo.InvariantCulture);
            status.ThrowOnError(version);

            return SerializeObjectAndCreateHolder(Convert.ToString(managementBaseObject.Properties["alertsXmlStream"].Value));
        }
        #endregion Isv Api Methods
    }
}
