using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using HLAPI.General;
using Intel.Management.Wsman;
using Intel.Manageability.CimFrameworkSPIImpl.wrapper;
using Intel.Manageability.Exceptions;
using Intel.Manageability.InternalSPI;
using Intel.Manageability.InternalSPI.Realms;
using Intel.Manageability.Impl;
using Intel.Manageability.Redirection;
using Intel.Manageability.Utils;

using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Net;
using System.Security.Authentication;

using System.Management;

using System.Linq;

namespace Intel.Manageability.CimFrameworkSPIImpl
{
    /// <summary>
    /// Owns one host's redirection client id, the two session states, the receive buffer and the
    /// loop-completion events. It shares the native wrapper, the library reference count, the
    /// trusted-root PEM path and the alternate-transport tables with every other instance through
    /// static fields.
    /// </summary>
    internal class RedirectionImpl : CimFrameworkBase, IRedirectionRealm, IDisposable
    {
        #region Definitions

        #region ListenerCallback delegations

        /// <summary>
        /// These four callback signatures use StdCall to match the function pointers handed to the
        /// native library's InitEx when alternate transport is on. Their array order is open,
        /// close, receive, send.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int OpenHandler(UInt32 clientID, UInt32 conID);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int CloseHandler(UInt32 conID);

        /// <summary>
        /// Here length is in/out: on entry it holds the capacity of the native buffer, and on
        /// return it holds the number of bytes copied into it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int ReceiveHandler(IntPtr buffer, ref UInt32 length, UInt32 conID);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int SendHandler(IntPtr buffer, UInt32 length, UInt32 conID);

        #endregion

        /// <summary>
        /// Selects which interface a state query or change acts on, which session OpenTLSSession
        /// opens, and part of the trusted-root PEM file name.
        /// </summary>
        internal enum RedirectionType
        {
            SOL,
            IDER
        }

        /// <summary>
        /// The numeric values are passed to the native AddClient; CLI_TLS is chosen when the WSMan
        /// connection is secure.
        /// </summary>
        internal enum IMRClientType
        {
            CLI_TCP = 1,
            CLI_TLS = 2
        }

        // WSMan redirection services service's states
        private enum RedirectionServiceStates : ushort
        {
            NONE = 0x8000,
            IDER = 0x8001,
            SOL = 0x8002,
            IDER_SOL = 0x8003
        };

        /// <summary>
        /// Filled by GetClientInfo from the library's client record. The ip field is the first DNS
        /// result for the stored host string, so it can be compared with a resolved IPAddress.
        /// </summary>
        private struct ClientInfo
        {
            public IMRClientType type;
            public System.Net.IPAddress ip;
            public Guid guid;
        }

        /// <summary>
        /// Written as a 4-byte uint into the session parameter packet built by
        /// CreateTCPSessionParamsEx2, and it decides which proxy block follows.
        /// </summary>
        private enum PROXY_TYPE
        {
            PROXY_NO_PROXY = 0,
            PROXY_SOCKS_V5 = 1
        };

        /// <summary>
        /// Written as the first int of the device-state packet in ExIDERSetDeviceState. StartIDER
        /// sends IDER_ENABLE and StopIDER sends IDER_DISABLE.
        /// </summary>
        private enum RedirectOperations
        {
            IDER_ENABLE = 0, IDER_DISABLE = 1, IDER_NOP = 2
        }

        /// <summary>
        /// The option id passed to the native SetOpt as an int.
        /// </summary>
        private enum SetClientOption
        {
            SET_CLIENT_OPTION_LINK_PREFERENCE = 0,
            SET_CLIENT_OPTION_VERIFY_CERT = 1000
        }

        /// <summary>
        /// Members without initialisers count on from the previous one, so LEGACY_ME_LINK_CONTROL
        /// is 0, CONSOLE_LINK_PREFERENCE is 1, VERIFY_CERT_CHECK_CN is 0 and VERIFY_CERT_SKIP_CN is
        /// 1. Only the numeric value reaches SetOpt.
        /// </summary>
        private enum CLIENT_LINK_PREFERENCE_OPTION
        {
            LEGACY_ME_LINK_CONTROL,
            CONSOLE_LINK_PREFERENCE,
            VERIFY_CERT_CHECK_CN = 0,
            VERIFY_CERT_SKIP_CN
        }

        #endregion

        /// <summary>
        /// Guards all static library state: init/close, the reference count, the client list and
        /// the PEM path. Session open and close also run under it. Monitor locks are reentrant, so
        /// StopSOL can reach CleanAll while already holding it.
        /// </summary>
        private static object _GlobalLock = new object();

        /// <summary>
        /// Per-instance lock that serialises init, the per-session cleanup flags and disposal.
        /// </summary>
        private object _Lock = new object();

        private Impl.AMTInstanceManager Context;

        #region Constructor.

        /// <summary>
        /// Takes the WSMan client, connection and firmware version from the instance manager. It
        /// creates the static native wrapper only once, choosing x64 when pointers are 8 bytes. It
        /// also installs a process-wide ServicePointManager certificate callback.
        /// </summary>
        internal RedirectionImpl(Impl.AMTInstanceManager context)
        {
            Client = context.WsManClient;
            Connection = context.WsManConnection;
            // Builds the version string used by every CompareVersions check; for example, major 6
            // and minor 0 give "6.0", which selects the WSMan paths and the link-preference
            // option.
            version = context.MajorVersion + "." + context.MinorVersion;
            if (_imrSdkWrapper == null)
            {
                if (IntPtr.Size == 8)
                {
                    _imrSdkWrapper = new x64NativeMethods(); 
                }
                else
                {
                    _imrSdkWrapper = new x32NativeMethods();
                }
            }
            Context = context;
            ServicePointManager.ServerCertificateValidationCallback = RemoteCertificateValidationCallbackSink;
            // The flag is static, so each new instance overwrites it, and Initialize uses whatever
            // the most recently constructed instance set.
            _libAlternateTransport = context.ConnectionInfoEX.Forwarder != null;
        }

        #endregion

        #region SetRedirectionListenerStatus

        /// <summary>
        /// Routes by firmware version: 3.2 and later change ListenerEnabled over WSMan, and older
        /// firmware calls the SOAP redirection service.
        /// </summary>
        public void SetRedirectionListenerStatus(bool enabled)
        {
            if (Utils.Utils.CompareVersions(version, "3.2") >= 0)
            {
                SetRedirectionListenerStatusWSMan(enabled);
            }
            else
            {
                SetRedirectionListenerStatusEOI(enabled);
            }
        }

        #endregion

        #region GetRedirectionListenerStatus

        /// <summary>
        /// Uses the same 3.2 version split as SetRedirectionListenerStatus. Init stores the result
        /// so CleanAll can restore it.
        /// </summary>
        public bool GetRedirectionListenerStatus()
        {
            if (Utils.Utils.CompareVersions(version, "3.2") >= 0)
            {
                return GetRedirectionListenerStatusWSMan();
            }
            else
            {
                return GetRedirectionListenerStatusEOI();
            }
        }


        /// <summary>
        /// SOAP path for firmware before 3.2. It reads the full list of enabled interfaces, adds or
        /// removes the IDE-redirection or serial-over-LAN entry, and writes the whole list back.
        /// When the list already matches the request, it returns without writing, and the finally
        /// block still disposes the service.
        /// </summary>
        private void SetInterfaceStateEOI(bool enabled, RedirectionType redirectionType)
        {
            SecurityAdministrationInterface.SecurityAdministrationService wsMan = new SecurityAdministrationInterface.SecurityAdministrationService();

            // Any failure, including the SOAP calls, is wrapped in a ManageabilityException that
            // names the host.
            try
            {
                // init the AMT security service implementation

                SOAPConnection.SOAPServiceInit(wsMan, Context.ConnectionInfoEX);

                SecurityAdministrationInterface.EnabledInterfacesType[] enabledInterfacesArr;

                wsMan.GetEnabledInterfaces(out enabledInterfacesArr);

                // Copying to a List allows Contains, Add and Remove. Other interfaces in the list
                // are kept unchanged when it is written back.
                List<SecurityAdministrationInterface.EnabledInterfacesType> enabledInterfaceList = enabledInterfacesArr.ToList();

                if (redirectionType == RedirectionType.IDER)
                {
                    if (enabled)
                    {
                        if (enabledInterfaceList.Contains(SecurityAdministrationInterface.EnabledInterfacesType.IdeRedirection))
                        {
                            return;
                        }

                        enabledInterfaceList.Add(SecurityAdministrationInterface.EnabledInterfacesType.IdeRedirection);

                    }
                    else
                    {
                        if (!enabledInterfaceList.Contains(SecurityAdministrationInterface.EnabledInterfacesType.IdeRedirection))
                        {
                            return;
                        }
                        enabledInterfaceList.Remove(SecurityAdministrationInterface.EnabledInterfacesType.IdeRedirection);
                    }
                }
                else // redirectionType == SOL
                {
                    if (enabled)
                    {
                        if (enabledInterfaceList.Contains(SecurityAdministrationInterface.EnabledInterfacesType.SerialOverLAN))
                        {
                            return;
                        }

                        enabledInterfaceList.Add(SecurityAdministrationInterface.EnabledInterfacesType.SerialOverLAN);

                    }
                    else
                    {
                        if (!enabledInterfaceList.Contains(SecurityAdministrationInterface.EnabledInterfacesType.SerialOverLAN))
                        {
                            return;
                        }
                        enabledInterfaceList.Remove(SecurityAdministrationInterface.EnabledInterfacesType.SerialOverLAN);
                    }
                }
                // SetEnabledInterfaces takes an array, so the edited list is copied back element
                // by element in its current order.
                SecurityAdministrationInterface.EnabledInterfacesType[] enabledList = new SecurityAdministrationInterface.EnabledInterfacesType[enabledInterfaceList.Count];
                for (int i = 0; i < enabledInterfaceList.Count; i++)
                {
                    enabledList[i] = enabledInterfaceList[i];
                }
                wsMan.SetEnabledInterfaces(enabledList);

            }
            catch (Exception ex)
            {
                throw new ManageabilityException("Failed to change the interface state for " + Client.Connection.Host + ": " + ex.Message, ex);
            }
            finally
            {
                wsMan.Dispose();
            }
        }
        #endregion

        #region SetInterfaceStateWSMan

        /// <summary>
        /// WSMan path. It reads EnabledState from the redirection service and derives the new state
        /// by setting or clearing one bit. For example, enabling IDER from SOL (0x8002) gives
        /// IDER_SOL (0x8003), and disabling SOL from IDER_SOL gives IDER. A current state outside
        /// the four known values leaves newState unchanged, so no request is sent.
        /// </summary>
        private void SetInterfaceStateWSMan(bool enabled, RedirectionType redirectionType)
        {
            try
            {
                IManagedReference redirectionServiceReference = Connection.NewReference(_ReiderctionServiceSQL);
                IManagedInstance redirectionServiceInstance = redirectionServiceReference.Get();
                ushort currentState = ushort.Parse(redirectionServiceInstance.GetProperty("EnabledState").ToString());
                ushort newState = currentState;
                if (redirectionType == RedirectionType.IDER)
                {
                    if (enabled)
                    {
                        if (currentState == (ushort)RedirectionServiceStates.NONE)
                        {
                            newState = (ushort)RedirectionServiceStates.IDER;
                        }
                        if (currentState == (ushort)RedirectionServiceStates.SOL)
                        {
                            newState = (ushort)RedirectionServiceStates.IDER_SOL;
                        }
                    }
                    else
                    {
                        if (currentState == (ushort)RedirectionServiceStates.IDER_SOL)
                        {
                            newState = (ushort)RedirectionServiceStates.SOL;
                        }
                        if (currentState == (ushort)RedirectionServiceStates.IDER)
                        {
                            newState = (ushort)RedirectionServiceStates.NONE;
                        }
                    }
                }
                else
                {
                    if (enabled)
                    {
                        if (currentState == (ushort)RedirectionServiceStates.NONE)
                        {
                            newState = (ushort)RedirectionServiceStates.SOL;
                        }
                        if (currentState == (ushort)RedirectionServiceStates.IDER)
                        {
                            newState = (ushort)RedirectionServiceStates.IDER_SOL;
                        }
                    }
                    else
                    {
                        if (currentState == (ushort)RedirectionServiceStates.IDER_SOL)
                        {
                            newState = (ushort)RedirectionServiceStates.IDER;
                        }
                        if (currentState == (ushort)RedirectionServiceStates.SOL)
                        {
                            newState = (ushort)RedirectionServiceStates.NONE;
                        }
                    }
                }
                // RequestStateChange is called only when the value actually changes, so repeating
                // a request that is already satisfied causes no WSMan call.
                if (newState != currentState)
                {
                    #region RequestStateChange

                    IManagedInstance requestStateChangeInput = redirectionServiceReference.CreateMethodInput("RequestStateChange");
                    requestStateChangeInput.SetProperty("RequestedState", newState.ToString());
                    IManagedInstance requestStateChangeOutput = redirectionServiceReference.InvokeMethod(requestStateChangeInput);
                    IWsmanItem returnValue = requestStateChangeOutput.GetProperty("ReturnValue");
                    // A non-zero ReturnValue from RequestStateChange is reported as "error code N"
                    // and then wrapped again by the catch below with the host name.
                    if (uint.Parse(returnValue.ToString()) != 0)
                    {
                        string exceptionString = "error code " + returnValue.ToString();
                        throw new ManageabilityException(exceptionString);
                    }

                    //double check, that the change is actually done in AMT

                    if (enabled)
                    {
                        // After an enable, the service is read again and must report exactly the
                        // requested state; otherwise the call fails and points the user to the
                        // MEBx settings. Disables are not re-read.
                        redirectionServiceInstance = redirectionServiceReference.Get();
                        if (ushort.Parse(redirectionServiceInstance.GetProperty("EnabledState").ToString()) != newState)
                        {
                            throw new ManageabilityException("Check the interface state in the MEBx");
                        }
                    }

                    #endregion
                }
            }
            catch (Exception ex)
            {
                throw new ManageabilityException("Failed to change the interface state for " + Client.Connection.Host + ": " + ex.Message, ex);
            }
        }


        /// <summary>
        /// SOAP path for firmware before 3.2. It returns whether the enabled-interface list
        /// contains IDE redirection or serial-over-LAN, for the requested type.
        /// </summary>
        private bool GetInterfaceStateEOI(RedirectionType redirectionType)
        {
            SecurityAdministrationInterface.SecurityAdministrationService wsMan = new SecurityAdministrationInterface.SecurityAdministrationService();
            try
            {
                // init the AMT security service implementation
                SOAPConnection.SOAPServiceInit(wsMan, Context.ConnectionInfoEX);
                SecurityAdministrationInterface.EnabledInterfacesType[] enabledInterfacesArr;
                wsMan.GetEnabledInterfaces(out enabledInterfacesArr);
                if (redirectionType == RedirectionType.IDER)
                {
                    return (Array.Exists(enabledInterfacesArr, t => t == SecurityAdministrationInterface.EnabledInterfacesType.IdeRedirection));
                }
                else
                {
                    return (Array.Exists(enabledInterfacesArr, t => t == SecurityAdministrationInterface.EnabledInterfacesType.SerialOverLAN));
                }
            }
            catch (Exception ex)
            {
                throw new ManageabilityException("Failed to get the Interface state for " + Client.Connection.Host + ": " + ex.Message, ex);
            }
            finally
            {
                wsMan.Dispose();
            }
        }

        /// <summary>
        /// WSMan path: SOL counts as enabled for SOL or IDER_SOL, and IDER counts as enabled for
        /// IDER or IDER_SOL. Any other EnabledState value returns false.
        /// </summary>
        private bool GetIntefaceStateWSMan(RedirectionType redirectionType)
        {
            try
            {
                IManagedReference redirectionServiceReference = Connection.NewReference(_ReiderctionServiceSQL);
                IManagedInstance redirectionServiceInstance = redirectionServiceReference.Get();
                ushort currentState = ushort.Parse(redirectionServiceInstance.GetProperty("EnabledState").ToString());

                if (redirectionType == RedirectionType.SOL)
                {
                    return (currentState == (ushort)RedirectionServiceStates.IDER_SOL || currentState == (ushort)RedirectionServiceStates.SOL);
                }
                else
                {
                    return (currentState == (ushort)RedirectionServiceStates.IDER_SOL || currentState == (ushort)RedirectionServiceStates.IDER);
                }
            }
            catch (Exception ex)
            {
                throw new ManageabilityException("Failed to get the Interface state for " + Client.Connection.Host + ": " + ex.Message, ex);
            }

        }
        #endregion

        #region GetInterfaceState

        /// <summary>
        /// Public entry that picks WSMan for firmware 3.2 and later and SOAP below that.
        /// </summary>
        public bool GetInterfaceState(RedirectionType redirectionType)
        {
            if (Utils.Utils.CompareVersions(version, "3.2") >= 0)
            {
                return GetIntefaceStateWSMan(redirectionType);
            }
            else
            {
                return GetInterfaceStateEOI(redirectionType);
            }
        }

        #endregion
        #region SetInterfaceState

        /// <summary>
        /// Public entry with the same version split. It has no effect when the requested state is
        /// already set.
        /// </summary>
        public void SetInterfaceState(bool enabled, RedirectionType redirectionType)
        {
            if (Utils.Utils.CompareVersions(version, "3.2") >= 0)
            {
                SetInterfaceStateWSMan(enabled, redirectionType);
            }
            else
            {
                SetInterfaceStateEOI(enabled, redirectionType);
            }
        }
        #endregion

        #region GetRedirectionListenerStatusEOI

        /// <summary>
        /// Reads the listener flag through the SOAP redirection service on firmware before 3.2. The
        /// service is disposed even when the call throws.
        /// </summary>
        private bool GetRedirectionListenerStatusEOI()
        {
            RedirectionInterface.RedirectionService wsMan = new RedirectionInterface.RedirectionService();
            try
            {
                // init the AMT security service implementation
                SOAPConnection.SOAPServiceInit(wsMan, Context.ConnectionInfoEX);


                bool enabled;
                // Get enabled interfaces

                wsMan.GetRedirectionListenerState(out enabled);

                return enabled;
            }
            catch (Exception ex)
            {
                throw new ManageabilityException("Failed to get the redirection listener status for " + Client.Connection.Host + ": " + ex.Message, ex);
            }
            finally
            {
                wsMan.Dispose();
            }
        }
        #endregion

        #region GetRedirectionListenerStatusWSMan

        /// <summary>
        /// Parses ListenerEnabled from the redirection service instance with bool.Parse, so the
        /// property text must be "true" or "false" in any letter case.
        /// </summary>
        private bool GetRedirectionListenerStatusWSMan()
        {
            try
            {
                IManagedReference redirectionServiceReference = Connection.NewReference(_ReiderctionServiceSQL);
                IManagedInstance redirectionServiceInstance = redirectionServiceReference.Get();
                return bool.Parse(redirectionServiceInstance.GetProperty("ListenerEnabled").ToString());
            }
            catch (Exception ex)
            {
                throw new ManageabilityException("Failed to get the redirection listener status for " + Client.Connection.Host + ": " + ex.Message, ex);
            }
        }
        #endregion

        #region SetRedirectionListenerStatusEOI

        /// <summary>
        /// Sets the listener flag through the SOAP redirection service on firmware before 3.2,
        /// wrapping failures with the host name.
        /// </summary>
        private void SetRedirectionListenerStatusEOI(bool enabled)
        {
            RedirectionInterface.RedirectionService wsMan = new RedirectionInterface.RedirectionService();
            try
            {

                #region Prepare WSMan packet
                // init the AMT security service implementation
                SOAPConnection.SOAPServiceInit(wsMan, Context.ConnectionInfoEX);

                #endregion
                wsMan.SetRedirectionListenerState(enabled);

            }
            catch (Exception ex)
            {
                throw new ManageabilityException("Failed to set the redirection listener status for " + Client.Connection.Host + ": " + ex.Message, ex);
            }
            finally
            {
                wsMan.Dispose();
            }
        }
        #endregion

        #region SetRedirectionListenerStatusWSMan

        /// <summary>
        /// Reads the service instance, replaces ListenerEnabled with a lowercase "true" or "false",
        /// and writes the whole instance back with Put.
        /// </summary>
        private void SetRedirectionListenerStatusWSMan(bool enabled)
        {
            try
            {
                IManagedReference redirectionServiceReference = Connection.NewReference(_ReiderctionServiceSQL);
                IManagedInstance redirectionServiceInstance = redirectionServiceReference.Get();
                redirectionServiceInstance.SetProperty("ListenerEnabled", enabled.ToString().ToLower());
                redirectionServiceReference.Put(redirectionServiceInstance);

            }
            catch (Exception ex)
            {
                throw new ManageabilityException("Failed to set the redirection listener status for " + Client.Connection.Host + ": " + ex.Message, ex);
            }
        }
        #endregion

        #region initialize,addClient,close
        /// <summary>
        /// Only the first caller, when the reference count is 0, loads the native library; every
        /// call increments the count, and CleanAll decrements it. It needs an MC.ini: the one next
        /// to the executable if present, otherwise a minimal file written to the temp directory.
        /// With alternate transport, InitEx also receives the four callback pointers.
        /// </summary>
        private static void Initialize()
        {
            // if libs were opened already, skip this stage. 
            lock (_GlobalLock)
            {
                if (_libRefCounter == 0)
                {
                    string mcINIPath;
                    IMRResult result;

                    ImrSdkVersion sdkVersion = new ImrSdkVersion();

                    FileStream mcFileIni = null;
                    try
                    {
                        if (!File.Exists((Application.StartupPath + "\\MC.ini")))
                        {
                            // The default MC.ini holds a single [COMMON] section. The FileStream
                            // is flushed here and disposed in the finally block before the result
                            // is checked.
                            byte[] buf = Encoding.UTF8.GetBytes("[COMMON]\r\nDebug_Level=1\r\nStorage_Enabled=0\r\n");
                            mcFileIni = new FileStream(HLAPIVariables.TempFilesDirectory + "\\MC.ini", FileMode.Create);
                            mcFileIni.Write(buf, 0, buf.Length);
                            mcFileIni.Flush();

                            mcINIPath = HLAPIVariables.TempFilesDirectory + "\\MC.ini";
                        }
                        else
                        {
                            mcINIPath = Application.StartupPath + "\\MC.ini";
                        }
                        if (_libAlternateTransport)
                        {
                            fptrsArray = new IntPtr[4];
                            // The delegates sit in static fields so they are not garbage-collected
                            // while the native library still holds the function pointers made from
                            // them. They are created once and reused on later initialisations.
                            if (d1 == null)
                            {
                                d1 = new OpenHandler(IMRCALLBACK_OpenSink);
                                d2 = new CloseHandler(IMRCALLBACK_CloseSink);
                                d3 = new ReceiveHandler(IMRCALLBACK_ReceiveSink);
                                d4 = new SendHandler(IMRCALLBACK_SendSink);
                            }
                            fptrsArray[0] = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(d1);
                            fptrsArray[1] = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(d2);
                            fptrsArray[2] = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(d3);
                            fptrsArray[3] = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(d4);
                            result = (_imrSdkWrapper).InitEx(ref sdkVersion, mcINIPath, fptrsArray);
                        }
                        else
                        {
                            result = (_imrSdkWrapper).Init(ref sdkVersion, mcINIPath);
                        }

                    }
                    finally
                    {
                        if (mcFileIni != null)
                        {
                            mcFileIni.Dispose();
                        }
                    }
                    // A failed init throws before the reference count is incremented, so a later
                    // caller tries to initialise again.
                    if (result != IMRResult.IMR_RES_OK)
                    {
                        throw new IMRException("Failed to init imrsdk.dll", result);
                    }
                    // remove all clients that are still pending (if initialize queried before, by previous instance)
                    UInt32[] clientList = ExGetClientList();
                    // Removes every client the library still lists, so that leftovers from an
                    // earlier use in this process do not collide with the client AddClient
                    // registers next. A null or empty list is skipped.
                    if ((clientList != null) && (clientList.Length != 0))
                    {
                        foreach (UInt32 id in clientList)
                        {
                            (_imrSdkWrapper).RemoveClient(id);
                        }
                    }
                }
                _libRefCounter++;
            }
        }

        /// <summary>
        /// Registers the host with the library as a TLS or TCP client under a fresh random GUID and
        /// stores the returned id in _clientId. When the library reports a duplicate client, the
        /// code scans its client list and reuses the id whose stored IP equals the first DNS
        /// address of the host. Any other failure resets _clientId to UInt32.MaxValue and throws.
        /// </summary>
        private void AddClient()
        {
            lock (_GlobalLock)
            {
                IMRClientType clientType = Client.Connection.Secure ? IMRClientType.CLI_TLS : IMRClientType.CLI_TCP;
                IMRResult result = (_imrSdkWrapper).AddClient(clientType, Client.Connection.Host, Guid.NewGuid().ToByteArray(),
                                                    out _clientId);
                if (result != IMRResult.IMR_RES_OK)
                {
                    // we failed, probably the client allready exist so we try to search for him in the IMR clients lists
                    // This is normal in case of two MA running at the same time on different process 

                    if (result == IMRResult.IMR_RES_DUPLICATE_CLIENT)
                    {
                        var tmpList = ExGetClientList();
                        foreach (uint id in tmpList)
                        {
                            ClientInfo tmpClientInfo = GetClientInfo(id);
                            // The host is resolved again on each pass through the loop, and only
                            // the first returned address is compared.
                            System.Net.IPAddress[] ipAddr = Dns.GetHostAddresses(Client.Connection.Host);
                            if (tmpClientInfo.ip.Equals(ipAddr[0]))
                            {
                                //found the correct client
                                _clientId = id;
                                break;
                            }
                        }
                    }
                    else
                    {
                        _clientId = UInt32.MaxValue;
                        throw new IMRException("Faild to add client to " + Client.Connection.Host, result);
                    }

                }

                // With alternate transport, the client id is mapped to this instance so that
                // IMRCALLBACK_OpenSink can find the connection settings when the library opens a
                // socket for the client.
                if (_libAlternateTransport)
                    AlternateTransportTable2[_clientId] = this;
            }
        }

        /// <summary>
        /// Packs the option value into the first byte of a 4-byte buffer and leaves the other three
        /// bytes zero. For example, CONSOLE_LINK_PREFERENCE (1) is sent as bytes 01 00 00 00. This
        /// needs _clientId, so it runs after AddClient.
        /// </summary>
        private void SetOpt(SetClientOption optionName, CLIENT_LINK_PREFERENCE_OPTION optionValue)
        {
            byte[] optionValueArray = new byte[4];

            optionValueArray[0] = (byte)optionValue;
            int optionValueArrayLen = 4;

            IMRResult result = _imrSdkWrapper.SetOpt(_clientId, (int)optionName, optionValueArray, optionValueArrayLen);

            if (result != IMRResult.IMR_RES_OK)
            {
                throw new IMRException("Failed to SetOpt to Console link preference", result);
            }


        }
        /// <summary>
        /// Opens a SOL or IDER session over TLS while holding the global lock. On Windows NT 5.1,
        /// it writes PEM files for the trusted roots (plus the host's cached TLS chain) and for
        /// each client certificate, and passes them to the library. On other systems, it passes the
        /// client certificate reference directly. It returns OK on success and throws IMRException
        /// on any failure.
        /// </summary>
        private IMRResult OpenTLSSession(RedirectionType seesionType)
        {
            OperatingSystem osVersion = Environment.OSVersion;
            lock (_GlobalLock)
            {
                if (osVersion.Platform == PlatformID.Win32NT
                    && osVersion.Version.Major == 5
                    && osVersion.Version.Minor == 1)
                {
                    // The trusted-root PEM file is built once and reused while the static path is
                    // non-empty. The name includes the host and session type, and any stale file
                    // with that name is deleted first.
                    if (string.IsNullOrEmpty(_trustedRootCertificatesPemFile))
                    {
                        _trustedRootCertificatesPemFile = @"\HLAPI_TrustedRootCertificates" + Client.Connection.Host + seesionType + ".pem";
                        // remove old files that might be still there.
                        if (System.IO.File.Exists(HLAPIVariables.TempFilesDirectory + _trustedRootCertificatesPemFile))
                            System.IO.File.Delete(HLAPIVariables.TempFilesDirectory + _trustedRootCertificatesPemFile);
                        CertificateOperations.AllTrustedRootsToPemFile(HLAPIVariables.TempFilesDirectory + _trustedRootCertificatesPemFile);
                    }
                    var rmtCert = CertificateOperations.GetTlsCertificates(Client.Connection.Host);
                    // GetTlsCertificates returns the chain cached by
                    // RemoteCertificateValidationCallbackSink for this host, if any, and that
                    // chain is appended to the trusted-root file.
                    if (rmtCert != null)
                        CertificateOperations.AllRootsToPemFile(HLAPIVariables.TempFilesDirectory + _trustedRootCertificatesPemFile, rmtCert);
                    if (!string.IsNullOrEmpty(Client.Connection.Certificate))
                    {
                        if (!Directory.Exists(Application.StartupPath + @"\openSSL"))
                        {
                            throw new ManageabilityException("To use TLS MA, a folder named \"openSSL\" should exists, with the relevant DLLs. More details can be found in the documentation");
                        }

                        var certs = CertificateOperations.getCertFromStore(Client.Connection.Certificate);
                        IMRResult sslResult = IMRResult.IMR_RES_OK;
                        IMRResult openResult = IMRResult.IMR_RES_OK;
                        // Tries each matching store certificate in turn: it writes the certificate
                        // and key chain to PrivateCert.pem, sets it, and opens the session. It
                        // returns on the first success. The finally block deletes the private-key
                        // file after every attempt, whether it succeeded or failed.
                        foreach (var cert in certs)
                        {
                            var rawBytes = (X509Certificate2)cert;
                            try
                            {
                                CertificateOperations.CertAndKeyChainToPemFile(rawBytes, HLAPIVariables.TempFilesDirectory + @"\PrivateCert.pem", null);
                                sslResult = _imrSdkWrapper.SetCertificateInfo(HLAPIVariables.TempFilesDirectory + _trustedRootCertificatesPemFile,
                                                         HLAPIVariables.TempFilesDirectory + @"\PrivateCert.pem", null);
                                if (sslResult == IMRResult.IMR_RES_OK)
                                {
                                    openResult = (seesionType == RedirectionType.SOL) ? ExSOLOpenTCPSession() : ExIDEROpenTCPSession();
                                    if (openResult == IMRResult.IMR_RES_OK)
                                    {
                                        return IMRResult.IMR_RES_OK;
                                    }

                                }
                            }
                            finally
                            {
                                if (System.IO.File.Exists(HLAPIVariables.TempFilesDirectory + @"\PrivateCert.pem"))
                                    System.IO.File.Delete(HLAPIVariables.TempFilesDirectory + @"\PrivateCert.pem");
                            }
                        }
                        // After all certificates fail, an open failure is reported before a TLS
                        // setup failure.
                        if (openResult != IMRResult.IMR_RES_OK)
                        {
                            throw new IMRException("Failed to open session to:" + Client.Connection.Host, openResult);
                        }
                        if (sslResult != IMRResult.IMR_RES_OK)
                        {
                            throw new IMRException("Failed to set TLS info", sslResult);
                        }

                        return IMRResult.IMR_RES_OK;
                    }
                    // Without a client certificate, only the trusted-root file is given to the
                    // library before the session is opened.
                    IMRResult tmpResult = IMRResult.IMR_RES_OK;
                    tmpResult = _imrSdkWrapper.SetCertificateInfo(HLAPIVariables.TempFilesDirectory + _trustedRootCertificatesPemFile, null, null);
                    if (tmpResult == IMRResult.IMR_RES_OK)
                    {
                        IMRResult openResult = (seesionType == RedirectionType.SOL) ? ExSOLOpenTCPSession() : ExIDEROpenTCPSession();
                        if (openResult != IMRResult.IMR_RES_OK)
                        {
                            throw new IMRException("Failed to open session to:" + Client.Connection.Host, openResult);
                        }
                    }
                    else
                    {
                        throw new IMRException("Failed to set TLS info", tmpResult);
                    }
                    return IMRResult.IMR_RES_OK;

                }
                else
                {
                    IMRResult tmpResult = IMRResult.IMR_RES_OK;
                    // On systems other than NT 5.1, the library takes the certificate reference
                    // string itself, and no PEM files are written.
                    if (!string.IsNullOrEmpty(Client.Connection.Certificate))
                    {
                        IMRResult sslResult = IMRResult.IMR_RES_OK;
                        sslResult = _imrSdkWrapper.SetClientCertificateInfo(Client.Connection.Certificate);
                        if (sslResult == IMRResult.IMR_RES_OK)
                        {
                            tmpResult = (seesionType == RedirectionType.SOL) ? ExSOLOpenTCPSession() : ExIDEROpenTCPSession();
                            if (tmpResult == IMRResult.IMR_RES_OK)
                            {
                                return IMRResult.IMR_RES_OK;
                            }

                        }
                        if (tmpResult != IMRResult.IMR_RES_OK)
                        {
                            throw new IMRException("Failed to open session to:" + Client.Connection.Host, tmpResult);
                        }
                        if (sslResult != IMRResult.IMR_RES_OK)
                        {
                            throw new IMRException("Failed to set TLS info", sslResult);
                        }
                    }
                    else
                    {
                        IMRResult openResult = (seesionType == RedirectionType.SOL) ? ExSOLOpenTCPSession() : ExIDEROpenTCPSession();
                        if (openResult != IMRResult.IMR_RES_OK)
                        {
                            throw new IMRException("Failed to open session to:" + Client.Connection.Host, openResult);
                        }

                    }
                    return IMRResult.IMR_RES_OK;
                }
            }
        }
        /// <summary>
        /// Used both as the process-wide ServicePointManager callback and by SslStream in the
        /// alternate transport. For HttpWebRequest senders, it caches the presented chain by host
        /// for later use in OpenTLSSession. It accepts a certificate only when there are no SSL
        /// policy errors.
        /// </summary>
        private static bool RemoteCertificateValidationCallbackSink(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sender.GetType() == typeof(HttpWebRequest))
            {
                HttpWebRequest request = ((HttpWebRequest)sender);
                X509Certificate2[] x509_chain = new X509Certificate2[chain.ChainElements.Count];
                for (int i = 0; i < chain.ChainElements.Count; i++)
                {
                    x509_chain[i] = (X509Certificate2)chain.ChainElements[i].Certificate;
                }
                // if the ConnectionGroupName is null, then the call was made from inside AMTInstanceManager constructor
                if (request.ConnectionGroupName != null)
                {
                    CertificateOperations.AddTlsCertificateCache(request.Address.Host, x509_chain);
                }
            }
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Supplies the client certificate for SslStream in the alternate transport. It returns
        /// null when no certificate reference is set or when the store has no match, which lets the
        /// handshake go ahead without a client certificate.
        /// </summary>
        private X509Certificate LocalCertificateSelectionSink(object sender,
                                                              string targetHost,
                                                              X509CertificateCollection localCertificates,
                                                              X509Certificate remoteCertificate,
                                                              string[] acceptableIssuers)
        {
            if (Client.Connection.Certificate == null)
            {
                return null;
            }

            var tmpcert = CertificateOperations.getCertFromStore((Client.Connection.Certificate));
            if (tmpcert != null && tmpcert.Count > 0)
            {
                return tmpcert[0];
            }
            // If with this Certificate Hash we can't find corresponding certificate in the store we'll allow using default certificate
            return null;
        }

        /// <summary>
        /// Uses two native calls: the first, with a null buffer, returns only the client count; the
        /// second fills a buffer of 4 bytes per client. For example, 3 clients need 12 bytes, read
        /// as ints at offsets 0, 4 and 8. It returns null if either call fails.
        /// </summary>
        private static UInt32[] ExGetClientList()
        {
            int clientNum;
            IMRResult localResult =
                _imrSdkWrapper.GetAllClients(IntPtr.Zero,
                                             out clientNum);
            if (localResult != IMRResult.IMR_RES_OK)
            {
                return null;
            }

            IntPtr ptr = IntPtr.Zero;

            UInt32[] clients;
            try
            {
                ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(4 * clientNum);
                localResult = _imrSdkWrapper.GetAllClients(ptr,
                                                           out clientNum);
                if (localResult != IMRResult.IMR_RES_OK)
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
                    ptr = IntPtr.Zero;
                    return null;
                }
                clients = new UInt32[clientNum];
                for (int i = 0; i < clientNum; i++)
                {
                    clients[i] = (UInt32)System.Runtime.InteropServices.Marshal.ReadInt32(ptr, i * 4);
                }
            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
                }
            }
            return clients;
        }

        /// <summary>
        /// Reads one client record from a 148-byte native buffer. The record holds the client type
        /// as an int at offset 0, an ANSI host string from offset 4 up to its first NUL, and a
        /// 16-byte GUID at offset 132. The host is resolved with DNS. If the lookup returns no
        /// addresses, the method returns a default ClientInfo with a null ip.
        /// </summary>
        private static ClientInfo GetClientInfo(UInt32 clientId)
        {
            lock (_GlobalLock)
            {
                IntPtr clientInfoPtr = IntPtr.Zero;
                try
                {
                    // 2 * sizeof(int) + 128 + (255 + 10) + 16
                    clientInfoPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(148);
                    IMRResult localResult = _imrSdkWrapper.GetClientInfo(clientId, clientInfoPtr);
                    if (localResult == IMRResult.IMR_RES_OK)
                    {
                        ClientInfo clientInfo = new ClientInfo();

                        clientInfo.type = (IMRClientType)System.Runtime.InteropServices.Marshal.ReadInt32(
                            clientInfoPtr, 0);

                        // Reads 132 bytes as characters from the start of the buffer. Substring(4)
                        // then drops the four characters taken from the type int, and the cut at
                        // the first NUL leaves only the host text.
                        string ip = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(clientInfoPtr, 128 + 4);

                        ip = ip.Substring(4);
                        ip = ip.Substring(0, ip.IndexOf("\0"));
                        System.Net.IPAddress[] tmpIP = Dns.GetHostAddresses(ip);

                        if ((tmpIP == null) || (tmpIP.Length == 0))
                        {
                            System.Runtime.InteropServices.Marshal.FreeHGlobal(clientInfoPtr);
                            clientInfoPtr = IntPtr.Zero;
                            return new ClientInfo();
                        }

                        clientInfo.ip = tmpIP[0];

                        byte[] guidInBytes = new byte[16];

                        for (int i = 0; i < 16; i++)
                        {
                            guidInBytes[i] = System.Runtime.InteropServices.Marshal.ReadByte(clientInfoPtr, i + 128 + 4);
                        }


                        clientInfo.guid = new Guid(guidInBytes);
                        // Each exit frees the buffer and sets the pointer to zero, so the finally
                        // block does not free it a second time.
                        System.Runtime.InteropServices.Marshal.FreeHGlobal(clientInfoPtr);
                        clientInfoPtr = IntPtr.Zero;
                        return clientInfo;
                    }
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(clientInfoPtr);
                    clientInfoPtr = IntPtr.Zero;
                    throw new IMRException("Failed to get client info", localResult);


                }
                finally
                {
                    if (clientInfoPtr != IntPtr.Zero)
                    {
                        System.Runtime.InteropServices.Marshal.FreeHGlobal(clientInfoPtr);
                    }
                }
            }
        }
        #endregion
        #region IDER_Specific

        /// <summary>
        /// Fills a caller-supplied statistics object from a 40-byte native record holding ten
        /// 4-byte ints at offsets 0 to 36. ErrorState and DataTransfer are true when their int is
        /// 0. On failure, it sets the caller's reference to null and returns the library result.
        /// </summary>
        private IMRResult ExIDERGetSessionStatistics(ref IDERStatistics statistics)
        {
            IMRResult localResult;
            IntPtr ptr = IntPtr.Zero;
            try
            {
                #region Prepare Stuff

                ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(40);

                #endregion

                localResult = _imrSdkWrapper.IDERGetSessionStatistics(_clientId,
                                                                      ptr);

                if (localResult != IMRResult.IMR_RES_OK)
                {
                    statistics = null;
                    return localResult;
                }
                //transfer from pointer to statistics object

                statistics.ErrorState = System.Runtime.InteropServices.Marshal.ReadInt32(ptr, 0) == 0;
                statistics.DataTransfer = System.Runtime.InteropServices.Marshal.ReadInt32(ptr, 4) == 0;
                // The three counters are narrowed to ushort and keep only the low 16 bits; the
                // byte and packet counts are reinterpreted as uint.
                statistics.NumReopen = (ushort)System.Runtime.InteropServices.Marshal.ReadInt32(ptr, 8);
                statistics.NumError = (ushort)System.Runtime.InteropServices.Marshal.ReadInt32(ptr, 12);
                statistics.NumReset = (ushort)System.Runtime.InteropServices.Marshal.ReadInt32(ptr, 16);
                statistics.LastCmdLength = (uint)System.Runtime.InteropServices.Marshal.ReadInt32(ptr, 20);
                statistics.DataSent = (uint)System.Runtime.InteropServices.Marshal.ReadInt32(ptr, 24);
                statistics.DataReceived = (uint)System.Runtime.InteropServices.Marshal.ReadInt32(ptr, 28);
                statistics.PacketsSent = (uint)System.Runtime.InteropServices.Marshal.ReadInt32(ptr, 32);
                statistics.PacketsReceived = (uint)System.Runtime.InteropServices.Marshal.ReadInt32(ptr, 36);

            }
            finally
            {
                if (ptr != IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);

                }
            }
            return localResult;
        }
        #endregion

        #region SOL_IDER_General
        /// <summary>
        /// Builds the 1036-byte session parameter packet for the library: a version int of 3, then
        /// fixed zero-padded UTF-8 fields of 257 bytes for the user, 128 for the password and 255
        /// for the domain, a 4-byte proxy type, and a 388-byte proxy block. The proxy block holds a
        /// 128-byte host, a 4-byte port and 256 bytes of credentials or zeros, so both branches
        /// give the same length: 4+257+128+255+4+388 = 1036.
        /// </summary>
        private byte[] CreateTCPSessionParamsEx2()
        {
            byte[] tmp;

            MemoryStream stream = new MemoryStream(1036);
            try
            {
                #region Prepare Packet

                stream.Write(System.BitConverter.GetBytes(3), 0, 4);

                string username, domain;

                if (Client.Connection.Auth == ConnectionInfo.AuthMethod.Digest)
                {
                    username = Client.Connection.UserName;
                    domain = string.Empty;
                }
                else
                {
                    if (!string.IsNullOrEmpty(Client.Connection.UserName))
                    {
                        string[] splitString = Client.Connection.UserName.Split('\\');
                        if (splitString.Length != 2)
                        {
                            throw new ManageabilityException(
                                "Invalid Kerberos parameters. Please enter Domain\\username or an empty string for current user");
                        }
                        domain = splitString[0];
                        username = splitString[1];
                    }
                    else
                    {
                        username = domain = string.Empty;
                    }
                }
                // These checks keep the character counts within their fields. Because the password
                // must be at most 127 characters, a password of single-byte characters always
                // leaves at least one trailing zero in its 128-byte field.
                if (username.Length > 256)
                {
                    throw new ManageabilityException("The user name is limited to 254 characters");
                }
                if (Client.Connection.Password.Length > 127)
                {
                    throw new ManageabilityException("The password is limited to 254 characters");
                }
                if (domain.Length > 254)
                {
                    throw new ManageabilityException("The Domain name is limited to 254 characters");
                }

                tmp = new byte[257];

                Encoding.UTF8.GetBytes(username, 0, Math.Min(username.Length, 257), tmp, 0);

                stream.Write(tmp, 0, tmp.Length);

                tmp = new byte[128];
                Encoding.UTF8.GetBytes(Client.Connection.Password, 0,
                                       Math.Min(Client.Connection.Password.Length, 128), tmp,
                                       0);

                stream.Write(tmp, 0, tmp.Length);

                tmp = new byte[255];

                Encoding.UTF8.GetBytes(domain, 0, Math.Min(domain.Length, 255), tmp, 0);

                stream.Write(tmp, 0, tmp.Length);

                // A plain HTTP proxy without a SOCKS proxy is rejected, because the packet can
                // only describe no proxy or SOCKS5.
                if (Client.Connection.Proxy != null && Client.Connection.SoxProxy == null)
                {
                    throw new ManageabilityException("In order to set proxy settings to redirection, need to fill the SockProxy parameter");
                }

                if (Client.Connection.SoxProxy == null)
                {
                    stream.Write(System.BitConverter.GetBytes((uint)PROXY_TYPE.PROXY_NO_PROXY), 0, 4);

                    tmp = new byte[388];

                    stream.Write(tmp, 0, tmp.Length);
                }
                else
                {
                    stream.Write(System.BitConverter.GetBytes((uint)PROXY_TYPE.PROXY_SOCKS_V5), 0, 4);

                    tmp = new byte[128];

                    Encoding.UTF8.GetBytes(Client.Connection.SoxProxy.Host, 0,
                                           Math.Min(Client.Connection.SoxProxy.Host.Length, 128), tmp,
                                           0);

                    stream.Write(tmp, 0, tmp.Length);
                    stream.Write(System.BitConverter.GetBytes((uint)Client.Connection.SoxProxy.Port), 0, 4);

                    // When a SOCKS user name is set, the password field is encoded too, so a SOCKS
                    // user name needs a non-null password. Otherwise 256 zero bytes stand in for
                    // both credential fields.
                    if (Client.Connection.SoxProxy.UserName != null)
                    {
                        tmp = new byte[128];

                        Encoding.UTF8.GetBytes(Client.Connection.SoxProxy.UserName, 0,
                                               Math.Min(Client.Connection.SoxProxy.UserName.Length,
                                                        128), tmp, 0);

                        stream.Write(tmp, 0, tmp.Length);

                        tmp = new byte[128];

                        Encoding.UTF8.GetBytes(Client.Connection.SoxProxy.Password, 0,
                                               Math.Min(Client.Connection.SoxProxy.Password.Length,
                                                        128), tmp, 0);

                        stream.Write(tmp, 0, tmp.Length);
                    }
                    else
                    {
                        tmp = new byte[256];
                        stream.Write(tmp, 0, tmp.Length);

                    }
                }

                #endregion
                return stream.ToArray();

            }
            finally
            {
                stream.Close();
            }
        }
        #endregion

        #region SOL_Specific

        /// <summary>
        /// Runs on a thread-pool thread while the SOL state is alive or has data available. Each
        /// pass receives once. Data is passed to StatusSOLChangedEvent as DataAvailable without any
        /// pause. An empty read resets the state to ConnectionAlive and waits 50 ms. A receive
        /// error marks the session dropped and stops it. On exit, the loop reports the final state,
        /// frees the receive buffer and signals doneEvent.
        /// </summary>
        private void SOLLoop(object doneEvent)
        {
            try
            {
                IMRResult localResult;
                byte[] tmp;
                while (
                    (_currentSOLSessionState == SOLState.ConnectionAlive) ||
                    (_currentSOLSessionState == SOLState.DataAvailable))
                {
                    localResult = ExSOLReceiveText(out tmp);

                    // A failed receive while the session is still open marks it ConnectionDropped
                    // before StopSOL. StopSOL keeps that value, unless the native close succeeds,
                    // and the loop condition then ends the loop.
                    if (localResult != IMRResult.IMR_RES_OK)
                    {
                        if (_currentSOLSessionState != SOLState.ConnectionClosed)
                        {
                            _currentSOLSessionState = SOLState.ConnectionDropped;
                            StopSOL();
                        }
                        continue;
                    }
                    // Received bytes go out only through the event; when no handler is subscribed,
                    // they are discarded and the loop treats the pass like an empty read.
                    if ((tmp != null) && (StatusSOLChangedEvent != null))
                    {
                        if ((_currentSOLSessionState == SOLState.ConnectionAlive) ||
                            (_currentSOLSessionState == SOLState.DataAvailable))
                        {
                            _currentSOLSessionState = SOLState.DataAvailable;
                            if (StatusSOLChangedEvent != null)
                                StatusSOLChangedEvent(_currentSOLSessionState, tmp);
                            continue;
                        }

                    }
                    // StopSOL may change the state on another thread between passes, so the state
                    // is checked again before it is overwritten with ConnectionAlive.
                    if ((_currentSOLSessionState == SOLState.ConnectionClosed) ||
                        (_currentSOLSessionState == SOLState.ConnectionDropped))
                    {
                        break;
                    }
                    _currentSOLSessionState = SOLState.ConnectionAlive;
                    Thread.Sleep(50);
                }
                if (StatusSOLChangedEvent != null)
                {
                    StatusSOLChangedEvent(_currentSOLSessionState, null);
                }

            }
            catch (ThreadInterruptedException)
            {
                // This is normal when we decide to shut down.
            }
            finally
            {
                // The shared receive buffer is freed here. StartSOLSession allocates a new one
                // when the next session starts.
                if (_GlobalReceiveBuffer != IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(_GlobalReceiveBuffer);
                    _GlobalReceiveBuffer = IntPtr.Zero;
                }
                ((ManualResetEvent)doneEvent).Set();
            }
        }


        /// <summary>
        /// Receives into the shared 1024-byte native buffer, with buflen passed in as the capacity
        /// and returned as the byte count. It copies the bytes into a new managed array. A missing
        /// buffer returns IMR_RES_NOT_INITIALIZED, and a zero-length read returns the library
        /// result with a null array.
        /// </summary>
        private IMRResult ExSOLReceiveText(out byte[] buf)
        {
            if (_GlobalReceiveBuffer == IntPtr.Zero)
            {
                buf = null;
                return IMRResult.IMR_RES_NOT_INITIALIZED;
            }
            int buflen = GlobalReceiveBufferlen;

            IMRResult localResult = (_imrSdkWrapper).SOLReceiveText(_clientId,
                                                                    _GlobalReceiveBuffer,
                                                                    ref buflen);
            if ((localResult != IMRResult.IMR_RES_OK) || (buflen == 0))
            {
                buf = null;
                return localResult;
            }

            buf = new byte[buflen];
            System.Runtime.InteropServices.Marshal.Copy(_GlobalReceiveBuffer, buf, 0, buflen);

            return localResult;
        }

        /// <summary>
        /// Packs the IDER timeouts into 6 bytes as three Int16 values (Rx, Tx, heartbeat) and opens
        /// the IDER session with the parameter packet and the floppy and CD image paths stored by
        /// StartIDER. Each cast keeps only the low 16 bits of its timeout.
        /// </summary>
        private IMRResult ExIDEROpenTCPSession()
        {
            IMRResult localResult;
            IntPtr IDERtimeoutStruct = IntPtr.Zero;
            try
            {
                #region Prepare Stuff

                IDERtimeoutStruct = System.Runtime.InteropServices.Marshal.AllocHGlobal(6);

                System.Runtime.InteropServices.Marshal.WriteInt16(IDERtimeoutStruct, 0, (Int16)_IDERtimeout.RxTimeout);
                System.Runtime.InteropServices.Marshal.WriteInt16(IDERtimeoutStruct, 2, (Int16)_IDERtimeout.TxTimeout);
                System.Runtime.InteropServices.Marshal.WriteInt16(IDERtimeoutStruct, 4, (Int16)_IDERtimeout.HBTimeout);

                byte[] packet = CreateTCPSessionParamsEx2();

                #endregion

                localResult = (_imrSdkWrapper).IDEROpenTCPSessionEx(_clientId,
                                                                    packet,
                                                                    IDERtimeoutStruct,
                                                                    _floppy,
                                                                    _cd);
            }
            finally
            {
                if (IDERtimeoutStruct != IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(IDERtimeoutStruct);
                }
            }

            return localResult;

        }

        /// <summary>
        /// Packs the five SOL timeouts into 10 bytes as Int16 values at offsets 0, 2, 4, 6 and 8 in
        /// this order: Tx overflow, Tx buffer, heartbeat, FIFO Rx flush, Rx. It then opens the SOL
        /// session with the same parameter packet used by IDER.
        /// </summary>
        private IMRResult ExSOLOpenTCPSession()
        {
            IMRResult localResult;
            IntPtr solTimeoutStruct = IntPtr.Zero;

            try
            {
                #region Prepare Stuff

                solTimeoutStruct = System.Runtime.InteropServices.Marshal.AllocHGlobal(10);

                System.Runtime.InteropServices.Marshal.WriteInt16(solTimeoutStruct, 0, (Int16)_SOLtimeout.TxOverTimeout);
                System.Runtime.InteropServices.Marshal.WriteInt16(solTimeoutStruct, 2, (Int16)_SOLtimeout.TxBufTimeout);
                System.Runtime.InteropServices.Marshal.WriteInt16(solTimeoutStruct, 4, (Int16)_SOLtimeout.HBInterval);
                System.Runtime.InteropServices.Marshal.WriteInt16(solTimeoutStruct, 6,
                                                                  (Int16)_SOLtimeout.FifoRxFlushTimeout);
                System.Runtime.InteropServices.Marshal.WriteInt16(solTimeoutStruct, 8, (Int16)_SOLtimeout.RxTimeout);


                byte[] packet = CreateTCPSessionParamsEx2();

                #endregion

                localResult = (_imrSdkWrapper).SOLOpenTCPSessionEx(_clientId,
                                                                   packet,
                                                                   solTimeoutStruct,
                                                                   IntPtr.Zero);
            }
            finally
            {
                if (solTimeoutStruct != IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(solTimeoutStruct);

                }
            }

            return localResult;
        }

        /// <summary>
        /// Sends a 16-byte request of four ints: operation, state, the constant 2 and state again.
        /// The library writes a status into an 8-byte output buffer. If the result is OK but the
        /// first output int is not 1, the result becomes IMR_RES_UNKNOWN.
        /// </summary>
        private IMRResult ExIDERSetDeviceState(RedirectOperations operation, RedirectState state)
        {
            MemoryStream stream = new MemoryStream();
            IntPtr ptr = IntPtr.Zero;
            try
            {
                #region Prepare Stuff

                stream.Write(System.BitConverter.GetBytes((int)operation), 0, 4);
                stream.Write(System.BitConverter.GetBytes((int)state), 0, 4);
                //this might look as removing all floppy/cd options and overwrite it with int32(2) - this is how it is.
                //IDER_FIRST_BOOT_DEVICE_OPTION = 2
                stream.Write(System.BitConverter.GetBytes(2), 0, 4);
                stream.Write(System.BitConverter.GetBytes((int)state), 0, 4);

                byte[] state2 = stream.ToArray();

                ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(8);

                #endregion

                IMRResult localRes = (_imrSdkWrapper).IDERSetDeviceState(_clientId,
                                                                         state2,
                                                                         ptr);
                int shouldBeZero = System.Runtime.InteropServices.Marshal.ReadInt32(ptr, 0);
                if ((shouldBeZero != 1) && (localRes == IMRResult.IMR_RES_OK))
                {
                    localRes = IMRResult.IMR_RES_UNKNOWN;
                }
                return localRes;
            }
            finally
            {
                stream.Close();
                if (ptr != IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);

                }
            }

        }

        /// <summary>
        /// Closes only the native IDER session; state and cleanup are left to the callers.
        /// </summary>
        private IMRResult ExIDERCloseSession()
        {
            return (_imrSdkWrapper).IDERCloseSession(_clientId);
        }


        /// <summary>
        /// Runs on a thread-pool thread and polls the IDER statistics every 50 ms while the session
        /// is alive. A failed poll marks the session dropped and stops it. On exit it reports the
        /// final state through StatusIDERChangedEvent.
        /// </summary>
        private void IDERLoop(object doneEvent)
        {
            try
            {
                IDERStatistics statistics = new IDERStatistics();

                while (_currentIDERSesstionState == IDERState.ConnectionAlive)
                {
                    IMRResult localResult;
                    localResult = ExIDERGetSessionStatistics(ref statistics);
                    if (localResult != IMRResult.IMR_RES_OK)
                    {
                        if (_currentIDERSesstionState != IDERState.ConnectionClosed)
                        {
                            _currentIDERSesstionState = IDERState.ConnectionDropped;

                            StopIDER();
                        }
                        continue;
                    }
                    Thread.Sleep(50);
                }
                if (StatusIDERChangedEvent != null)
                {
                    StatusIDERChangedEvent(_currentIDERSesstionState, null);
                }

            }
            catch (ThreadInterruptedException)
            {
                // This is normal when we decide to shut down.
            }
            finally
            {
                // DisposeResources closes this event after stopping the sessions. The handle is
                // checked first so that Set is not called on a closed handle.
                if (!((ManualResetEvent)doneEvent).SafeWaitHandle.IsClosed) // this could be called from idersol
                    ((ManualResetEvent)doneEvent).Set();
            }
        }

        #endregion

        #region Cleaning resources

        /// <summary>
        /// Runs CleanAll at most once per SOL session; StartSOLSession clears the flag.
        /// </summary>
        private void CleanSOL()
        {
            lock (_Lock)
            {
                if (_SOLCleaned)
                {
                    return;
                }
                _SOLCleaned = true;
                CleanAll();
            }
        }

        /// <summary>
        /// Runs CleanAll at most once per IDER session; StartIDER clears the flag.
        /// </summary>
        private void CleanIDER()
        {
            lock (_Lock)
            {
                if (_IDERCleaned)
                {
                    return;
                }
                _IDERCleaned = true;
                CleanAll();
            }
        }

        /// <summary>
        /// Does nothing until both sessions are closed or dropped, so the first session to stop
        /// leaves shared resources for the second. When neither was dropped, it restores the
        /// listener status recorded by init and ignores errors. It then removes the client,
        /// decrements the library count and, when the count reaches 0, deletes the trusted-root PEM
        /// file and closes the library.
        /// </summary>
        private void CleanAll()
        {
            lock (_GlobalLock)
            {
                if (_initialized)
                {
                    if ((_currentSOLSessionState == SOLState.ConnectionClosed) || (_currentSOLSessionState == SOLState.ConnectionDropped))
                    {
                        if ((_currentIDERSesstionState == IDERState.ConnectionClosed) || (_currentIDERSesstionState == IDERState.ConnectionDropped))
                        {
                            if (_currentSOLSessionState != SOLState.ConnectionDropped && _currentIDERSesstionState != IDERState.ConnectionDropped)
                            {
                                try
                                {
                                    SetRedirectionListenerStatus(_LastListenerStatus);
                                }
                                catch (Exception) { }
                            }
                            // UInt32.MaxValue marks "no client", which prevents a second
                            // RemoveClient for an id that is already gone.
                            if (_clientId != UInt32.MaxValue)
                            {
                                (_imrSdkWrapper).RemoveClient(_clientId);
                            }
                            _clientId = UInt32.MaxValue;
                            _libRefCounter--;
                            if (_libRefCounter == 0)
                            {
                                if (!string.IsNullOrEmpty(HLAPIVariables.TempFilesDirectory + _trustedRootCertificatesPemFile) && System.IO.File.Exists((HLAPIVariables.TempFilesDirectory + _trustedRootCertificatesPemFile)))
                                    System.IO.File.Delete(HLAPIVariables.TempFilesDirectory + _trustedRootCertificatesPemFile);
                                _trustedRootCertificatesPemFile = string.Empty;

                                (_imrSdkWrapper).Close();
                            }
                            _initialized = false;
                        }
                    }
                }

            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Stops both sessions and closes their completion events, at most once per instance. The
        /// finalizer calls it too.
        /// </summary>
        protected virtual void DisposeResources()
        {
            lock (_Lock)
            {
                if (_disposed)
                {
                    return;
                }

                StopIDER();
                StopSOL();

                if (_IDERdoneEvent != null)
                {
                    _IDERdoneEvent.Close();
                }
                if (_SOLdoneEvent != null)
                {
                    _SOLdoneEvent.Close();
                }

                _disposed = true;
            }
        }

        public void Dispose()
        {
            DisposeResources();
            GC.SuppressFinalize(this);
        }

        ~RedirectionImpl()
        {
            // If disposed equals false, the finalizer has been called because the
            // user did not correctly dispose these resources.
            DisposeResources();
        }

        #endregion

        #region PublicAPIs

        #region Common

        /// <summary>
        /// Can be called more than once; work happens only while _initialized is false. The order
        /// matters: the listener status is recorded and enabled first, then the library is loaded,
        /// then the client is added, and client options come last because they need the client id.
        /// </summary>
        public void init()
        {
            lock (_Lock)
            {
                if (!_initialized)
                {
                    _LastListenerStatus = GetRedirectionListenerStatus();
                    if (!_LastListenerStatus)
                    {
                        SetRedirectionListenerStatus(true);
                    }
                    Initialize();

                    AddClient();

                    if (Utils.Utils.CompareVersions(version, "6.0") >= 0)
                    {
                        //set the console link preference
                        SetOpt(SetClientOption.SET_CLIENT_OPTION_LINK_PREFERENCE,
                            CLIENT_LINK_PREFERENCE_OPTION.CONSOLE_LINK_PREFERENCE);
                    }
                    // This passes CONSOLE_LINK_PREFERENCE, whose value 1 is the same number as
                    // VERIFY_CERT_SKIP_CN, under the verify-certificate option id.
                    if (Context.AllowHostnameMismatch)
                    {
                        SetOpt(SetClientOption.SET_CLIENT_OPTION_VERIFY_CERT,
                            CLIENT_LINK_PREFERENCE_OPTION.CONSOLE_LINK_PREFERENCE);
                    }
                    _initialized = true;
                }
            }
        }



        #endregion

        #region SOL

        /// <summary>
        /// Raised with the new SOL state. The data argument carries received bytes for
        /// DataAvailable and is null otherwise.
        /// </summary>
        public delegate void StatusSOLChanged_D(SOLState state, object data);

        public event StatusSOLChanged_D StatusSOLChangedEvent;

        public delegate void StatusIDERChanged_D(IDERState state, object data);

        public event StatusIDERChanged_D StatusIDERChangedEvent;

        /// <summary>
        /// StartIDER raises this when the library asks for user consent and another attempt is
        /// left.
        /// </summary>
        public delegate void UserConsentRequired();

        public event UserConsentRequired UserConsentRequiredEvent;

        /// <summary>
        /// Needs init first, which sets _clientId. It opens the session over TLS or TCP, deletes
        /// any trusted-root PEM file, and on success marks the session alive. It then allocates the
        /// 1024-byte receive buffer if none exists, starts SOLLoop with a fresh completion event
        /// and reports the state. Any failure to open throws IMRException.
        /// </summary>
        public void StartSOLSession(SOLTimeouts timeout)
        {
            _SOLCleaned = false;
            _SOLtimeout = timeout;
            if (_clientId == UInt32.MaxValue)
            {
                throw new ManageabilityException("Not initialized. Please call Initialize and AddClient first");
            }
            IMRResult localResult;

            if (Client.Connection.Secure)
            {
                localResult = OpenTLSSession(RedirectionType.SOL);
                if (System.IO.File.Exists((HLAPIVariables.TempFilesDirectory + _trustedRootCertificatesPemFile)))
                    System.IO.File.Delete(HLAPIVariables.TempFilesDirectory + _trustedRootCertificatesPemFile);
                _trustedRootCertificatesPemFile = string.Empty;
            }
            else
            {
                localResult = ExSOLOpenTCPSession();
            }

            if (localResult == IMRResult.IMR_RES_OK)
            {
                _currentSOLSessionState = SOLState.ConnectionAlive;

                if (_GlobalReceiveBuffer == IntPtr.Zero)
                    _GlobalReceiveBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal((GlobalReceiveBufferlen));

                _SOLdoneEvent = new ManualResetEvent(false);
                ThreadPool.QueueUserWorkItem(SOLLoop, _SOLdoneEvent);
                if (StatusSOLChangedEvent != null) StatusSOLChangedEvent(_currentSOLSessionState, null);
            }
            else
            {
                throw new IMRException("Failed to open SOL session to " + Client.Connection.Host, localResult);
            }
        }

        /// <summary>
        /// Sends the text UTF-8 encoded; the session must be alive or have data available.
        /// </summary>
        public void Write(string text)
        {
            if ((_currentSOLSessionState != SOLState.ConnectionAlive) && (_currentSOLSessionState != SOLState.DataAvailable))
            {
                throw new ManageabilityException(Client.Connection.Host + ": SOL not initialized. Please call StartSOL first");
            }

            byte[] tmp = Encoding.UTF8.GetBytes(text);

            IMRResult result = (_imrSdkWrapper).SOLSendText(_clientId, tmp, tmp.Length);

            if (result != IMRResult.IMR_RES_OK)
            {
                throw new IMRException("Failed to send text to " + Client.Connection.Host, result);
            }
        }

        /// <summary>
        /// Sends raw bytes unchanged through the same native send call as Write.
        /// </summary>
        public void WriteBytes(byte[] buffer)
        {
            if ((_currentSOLSessionState != SOLState.ConnectionAlive) && (_currentSOLSessionState != SOLState.DataAvailable))
            {
                throw new ManageabilityException(Client.Connection.Host + ": SOL not initialized. Please call StartSOL first");
            }
            IMRResult result = (_imrSdkWrapper).SOLSendText(_clientId, buffer, buffer.Length);

            if (result != IMRResult.IMR_RES_OK)
            {
                throw new IMRException("Failed to send text to " + Client.Connection.Host, result);
            }
        }

        /// <summary>
        /// Returns the timeouts given to StartSOLSession, and only while a session is open.
        /// </summary>
        public SOLTimeouts SOLTimeout
        {
            get
            {
                if ((_currentSOLSessionState != SOLState.ConnectionAlive) && (_currentSOLSessionState != SOLState.DataAvailable))
                {
                    throw new ManageabilityException("SOL session is closed");
                }

                return _SOLtimeout;
            }
        }

        public SOLState CurrentSOLSessionState
        {
            get { return _currentSOLSessionState; }
        }

        /// <summary>
        /// Marks the session ConnectionClosed unless it was already dropped, closes the native
        /// session and ignores errors. If the close succeeds, the state becomes ConnectionClosed
        /// even after a drop. CleanSOL then runs. If the session was already closed, only CleanAll
        /// runs, so calling this twice still lets shared cleanup happen after the other session
        /// stops.
        /// </summary>
        public void StopSOL()
        {
            #region Stop
            lock (_GlobalLock)
            {
                if (_currentSOLSessionState == SOLState.ConnectionClosed)
                {
                    CleanAll();
                    return;
                }
                if (_currentSOLSessionState != SOLState.ConnectionDropped)
                {
                    _currentSOLSessionState = SOLState.ConnectionClosed;
                }


                try
                {// to ignore any failures that might rise from the previous call 
                    IMRResult result = (_imrSdkWrapper).SOLCloseSession(_clientId);
                    if (result == IMRResult.IMR_RES_OK)
                    {
                        _currentSOLSessionState = SOLState.ConnectionClosed;
                    }
                }
                catch (Exception) { }
                finally
                {

                    CleanSOL();
                }
            }
            #endregion
        }

        /// <summary>
        /// Creates an empty file in the temp directory named "DummyFile-" plus host plus extension.
        /// It appends "x" until the name is unused; for example, host "h" and ".iso" give
        /// DummyFile-h.iso, then DummyFile-h.isox. It returns the full path.
        /// </summary>
        public string CreateDummyFile(string extention)
        {
            _dummyFile = "\\DummyFile-" + Client.Connection.Host + extention;
            // make sure we don't collide with current active file
            while (System.IO.File.Exists(HLAPIVariables.TempFilesDirectory + _dummyFile))
            {
                _dummyFile = _dummyFile + "x";
            }
            System.IO.FileStream tmpFileStream = new FileStream(HLAPIVariables.TempFilesDirectory + _dummyFile,
                                                                FileMode.Create);
            tmpFileStream.Close();
            return HLAPIVariables.TempFilesDirectory + _dummyFile;
        }

        #endregion

        #region IDER_Public

        /// <summary>
        /// Stores the image paths and timeouts, then makes up to RETRY_TIMES (2) attempts to open
        /// the session. On attempt 0, a consent request with a subscribed handler raises
        /// UserConsentRequiredEvent and retries. On the last attempt, the same result throws. After
        /// opening, it enables the device; if that fails, it closes the session and throws.
        /// </summary>
        public void StartIDER(string cd, string floppy, IDERTimeouts timeout, RedirectState state)
        {
            _IDERCleaned = false;
            _cd = cd;
            _floppy = floppy;
            _IDERtimeout = timeout;

            bool success = false;

            for (int x = 0; (x < RETRY_TIMES) && (!success); x++)
            {
                IMRResult localResult;

                if (Client.Connection.Secure)
                {
                    localResult = OpenTLSSession(RedirectionType.IDER);

                    if (System.IO.File.Exists((HLAPIVariables.TempFilesDirectory + _trustedRootCertificatesPemFile)))
                        System.IO.File.Delete(HLAPIVariables.TempFilesDirectory + _trustedRootCertificatesPemFile);
                    _trustedRootCertificatesPemFile = string.Empty;
                }
                else
                {
                    localResult = ExIDEROpenTCPSession();
                }

                if (localResult == IMRResult.IMR_RES_USER_CONSENT_REQUIRED && UserConsentRequiredEvent != null && x < RETRY_TIMES - 1)
                {
                    UserConsentRequiredEvent();
                    continue;
                }

                if (localResult == IMRResult.IMR_RES_OK)
                {
                    success = true;
                    // The state is set to alive before the device is enabled, and is left alive if
                    // enabling fails and the session is closed.
                    _currentIDERSesstionState = IDERState.ConnectionAlive;
                    lock (_GlobalLock)
                        localResult = ExIDERSetDeviceState(RedirectOperations.IDER_ENABLE, state);

                    if (localResult == IMRResult.IMR_RES_OK)
                    {
                        _IDERdoneEvent = new ManualResetEvent(false);
                        ThreadPool.QueueUserWorkItem(IDERLoop, _IDERdoneEvent);

                        if (StatusIDERChangedEvent != null) StatusIDERChangedEvent(_currentIDERSesstionState, null);

                    }
                    else
                    {
                        ExIDERCloseSession();
                        throw new IMRException("Failed to set the IDE-R device state to " + Client.Connection.Host,
                               localResult);
                    }
                }
                else
                {
                    throw new IMRException("Failed to open IDE-R session to " + Client.Connection.Host, localResult);
                }
            }
        }

        /// <summary>
        /// Returns the timeouts given to StartIDER, only while the session is alive.
        /// </summary>
        public IDERTimeouts IDERTimeout
        {
            get
            {
                if (_currentIDERSesstionState != IDERState.ConnectionAlive)
                {
                    throw new ManageabilityException("IDE-R session is close");
                }
                return _IDERtimeout;
            }
        }

        public IDERState CurrentIDERSessionState
        {
            get { return _currentIDERSesstionState; }
        }

        public string CD
        {
            get
            {
                if (_currentIDERSesstionState != IDERState.ConnectionAlive)
                {
                    throw new ManageabilityException("IDE-R session is closed");
                }

                return _cd;
            }
        }

        public string Floppy
        {
            get
            {
                if (_currentIDERSesstionState != IDERState.ConnectionAlive)
                {
                    throw new ManageabilityException("IDE-R session is closed");
                }
                return _floppy;
            }
        }

        /// <summary>
        /// Makes a single on-demand statistics query, separate from IDERLoop's polling, and throws
        /// if the session is not alive or the query fails.
        /// </summary>
        public IDERStatistics GetIDERStatistics()
        {
            if (_currentIDERSesstionState != IDERState.ConnectionAlive)
            {
                throw new ManageabilityException("IDE-R session is closed");
            }

            IDERStatistics statistics = new IDERStatistics();

            IMRResult result = ExIDERGetSessionStatistics(ref statistics);

            if (result != IMRResult.IMR_RES_OK)
            {
                throw new IMRException("Failed to get IDE-R statistics for" + Client.Connection.Host, result);
            }

            return statistics;
        }

        /// <summary>
        /// Keeps a dropped state, otherwise marks the session closed. It sends IDER_DISABLE
        /// immediately and closes the session, ignoring errors, then runs CleanIDER. If the session
        /// was already closed, it only runs CleanAll.
        /// </summary>
        public void StopIDER()
        {
            lock (_GlobalLock)
            {
                if (_currentIDERSesstionState == IDERState.ConnectionClosed)
                {
                    CleanAll();
                    return;
                }

                if (_currentIDERSesstionState != IDERState.ConnectionDropped)
                {
                    _currentIDERSesstionState = IDERState.ConnectionClosed;
                }
                try
                {
                    IMRResult result = ExIDERSetDeviceState(RedirectOperations.IDER_DISABLE, RedirectState.IDER_SET_IMMEDIATELY);
                    result = ExIDERCloseSession();
                }
                catch (Exception) { }
                finally
                {
                    CleanIDER();
                }
            }
        }

        #endregion
        #endregion

        #region Globals

        private bool _disposed;

        /// <summary>
        /// the identifier of the IMR Client that uses this redirection object
        /// </summary>
        private UInt32 _clientId = UInt32.MaxValue;

        /// <summary>
        /// Shared by every instance and by the static callbacks. The first constructor creates it,
        /// and later ones reuse it.
        /// </summary>
        private static ImrSdkWrapper _imrSdkWrapper;

        /// <summary>
        /// Relative name of the trusted-root PEM file under the temp directory. It is empty when no
        /// file is in use, which makes OpenTLSSession build a new one.
        /// </summary>
        private static String _trustedRootCertificatesPemFile = string.Empty;

        /// <summary>
        /// the current state of the SOL session
        /// </summary>
        private SOLState _currentSOLSessionState = SOLState.ConnectionClosed;

        /// <summary>
        /// the current state of the IDE-R session
        /// </summary>
        private IDERState _currentIDERSesstionState = IDERState.ConnectionClosed;

        /// <summary>
        ///  the SOL time out structure
        /// </summary>
        private SOLTimeouts _SOLtimeout;

        /// <summary>
        ///  the IDE-R time out structure
        /// </summary>
        private IDERTimeouts _IDERtimeout;

        /// <summary>
        /// path to floppy image
        /// </summary>
        private string _floppy;

        /// <summary>
        /// path to CD image
        /// </summary>
        private string _cd;

        /// <summary>
        /// a string with the name of the dummy file. used for storage redirection
        /// </summary>
        private string _dummyFile = string.Empty;

        /// <summary>
        /// should we remove the client from the IMR client list or this was done allready
        /// </summary>
        private bool _SOLCleaned;
        private bool _IDERCleaned;

        /// <summary>
        /// is the library initialized already
        /// </summary>
        private bool _initialized;



        /// <summary>
        /// WQL query that selects the single redirection service instance read and changed by all
        /// the WSMan methods in this class.
        /// </summary>
        static private string _ReiderctionServiceSQL =
"SELECT * FROM AMT_RedirectionService WHERE Name='Intel(r) AMT Redirection Service'";

        /// <summary>
        /// The listener state read by init before enabling the listener. CleanAll writes it back
        /// when neither session was dropped.
        /// </summary>
        private bool _LastListenerStatus;



        /// <summary>
        /// Capacity in bytes of _GlobalReceiveBuffer and the largest chunk a single SOL receive can
        /// return.
        /// </summary>
        const int GlobalReceiveBufferlen = 1024;
        const int RETRY_TIMES = 2;
        /// <summary>
        /// Counts library users across all instances: Initialize increments it, and CleanAll
        /// decrements it and closes the library at 0.
        /// </summary>
        static private int _libRefCounter = 0;
        IntPtr _GlobalReceiveBuffer = IntPtr.Zero; // used when we want to receive data from the FW

        private ManualResetEvent _SOLdoneEvent;
        private ManualResetEvent _IDERdoneEvent;

        string version;

        #endregion

        #region AlternateTransport

        /// <summary>
        /// True when the connection has a forwarder. Initialize then passes the managed socket
        /// callbacks to the library.
        /// </summary>
        static private bool _libAlternateTransport = true;

        static private OpenHandler d1;
        static private CloseHandler d2;
        static private ReceiveHandler d3;
        static private SendHandler d4;

        static private IntPtr[] fptrsArray;

        /// <summary>
        /// One managed connection opened for the library. It holds the 4096-byte read buffer, a
        /// queue of received chunks waiting for ReceiveSink, and the plain or TLS stream. CloseSink
        /// sets the dispose flag so later callbacks ignore the connection.
        /// </summary>
        class AlternateTransportState
        {
            public uint clientID;
            public uint conID;
            public System.Net.Sockets.TcpClient client;
            public byte[] buffer;
            public System.Collections.ArrayList readbuffers;
            public System.IO.Stream stream;
            public System.Net.Security.SslStream ssl;
            public bool dispose;
        }

        static object AlternateTransportLock = new Object();

        /// <summary>
        /// Maps a library connection id to its AlternateTransportState.
        /// </summary>
        static Hashtable AlternateTransportTable = new Hashtable();

        /// <summary>
        /// Maps a library client id to the RedirectionImpl that added it; AddClient fills it.
        /// </summary>
        static Hashtable AlternateTransportTable2 = new Hashtable();

        /// <summary>
        /// Called by the library to open a socket for a client. It connects IPv4 TCP to the
        /// forwarder's redirect port if that is non-zero, otherwise to 16995 for secure connections
        /// and 16994 for plain ones. The target host is the redirection proxy, then the forwarder
        /// host, then the connection host. It returns 0 for OK and 1 on any failure, closing the
        /// socket.
        /// </summary>
        private static int IMRCALLBACK_OpenSink(UInt32 clientID, UInt32 conID)
        {
            AlternateTransportState state;
            System.Net.Sockets.TcpClient client = null;

            try
            {
                RedirectionImpl redir = (RedirectionImpl)AlternateTransportTable2[clientID];

                string host;

                int port;

                port = redir.Context.ConnectionInfoEX.Forwarder != null && redir.Context.ConnectionInfoEX.Forwarder.Value.RedirectPort != 0 ? redir.Context.ConnectionInfoEX.Forwarder.Value.RedirectPort : redir.Context.ConnectionInfoEX.Secure ? 16995 : 16994;
                host = redir.Context.ConnectionInfoEX.RedirectionProxy != null ? redir.Context.ConnectionInfoEX.RedirectionProxy.Value.Host : redir.Context.ConnectionInfoEX.Forwarder != null && redir.Context.ConnectionInfoEX.Forwarder.Value.Host != null ? redir.Context.ConnectionInfoEX.Forwarder.Value.Host : redir.Context.ConnectionInfoEX.Host;

                client = new System.Net.Sockets.TcpClient(System.Net.Sockets.AddressFamily.InterNetwork);

                client.Connect(host, port);

                state = new AlternateTransportState()
                {
                    clientID = clientID,
                    conID = conID,
                    client = client,
                    buffer = new byte[4096],
                    readbuffers = new System.Collections.ArrayList(),
                    dispose = false
                };

                if (redir.Client.Connection.Secure)
                {
                    // TLS uses the shared validation callback and this instance's client
                    // certificate selector. The handshake offers only SslProtocols.Tls and skips
                    // revocation checks.
                    var ssl = new SslStream(client.GetStream(), false, new RemoteCertificateValidationCallback(RemoteCertificateValidationCallbackSink), new LocalCertificateSelectionCallback(redir.LocalCertificateSelectionSink));
                    ssl.AuthenticateAsClient(redir.Client.Connection.Host, null, SslProtocols.Tls, false);
                    state.ssl = ssl;
                    state.stream = ssl;
                }
                else
                {
                    state.stream = client.GetStream();
                }
                AlternateTransportTable[conID] = state;

                // The first asynchronous read starts after the state is registered, so
                // OnDataHandler can find it by connection id.
                state.stream.BeginRead(state.buffer, 0, state.buffer.Length, new AsyncCallback(OnDataHandler), conID);
            }
            catch (Exception)
            {
                if (client != null)
                {
                    client.Close();
                }
                return 1;
            }
            return (int)IMRResult.IMR_RES_OK;
        }
        /// <summary>
        /// Closes the TCP client, flags the state as disposed for any read still pending, and drops
        /// it from the table. An unknown connection id still returns OK.
        /// </summary>
        private static int IMRCALLBACK_CloseSink(UInt32 conID)
        {
            try
            {
                lock (AlternateTransportLock)
                {
                    AlternateTransportState state = (AlternateTransportState)AlternateTransportTable[conID];

                    if (state == null)
                    {
                        return (int)IMRResult.IMR_RES_OK;
                    }

                    state.client.Close();
                    state.dispose = true;
                    AlternateTransportTable.Remove(conID);
                    return (int)IMRResult.IMR_RES_OK;
                }
            }
            catch (Exception)
            {
                return 1;
            }
        }

        /// <summary>
        /// Gives the library the oldest queued chunk, whole. If the native capacity in length is
        /// smaller than that chunk, it returns 1 and keeps the chunk queued. A missing or disposed
        /// connection returns OK with length 0.
        /// </summary>
        private static int IMRCALLBACK_ReceiveSink(IntPtr buffer, ref UInt32 length, UInt32 conID)
        {
            AlternateTransportState state;
            byte[] sourceBytes;

            try
            {
                lock (AlternateTransportLock)
                {
                    state = (AlternateTransportState)AlternateTransportTable[conID];

                    if (state == null || state.dispose)
                    {
                        length = 0;
                        return (int)IMRResult.IMR_RES_OK;
                    }

                    // An empty queue makes this index throw, and the catch turns that into a
                    // return of 1.
                    sourceBytes = (byte[])state.readbuffers[0];

                    if (length < sourceBytes.Length)
                    {
                        return 1;
                    }
                    state.readbuffers.RemoveAt(0);

                    System.Runtime.InteropServices.Marshal.Copy(sourceBytes, 0, buffer, sourceBytes.Length);

                    length = (uint)sourceBytes.Length;
                    return (int)IMRResult.IMR_RES_OK;

                }
            }
            catch (Exception)
            {
                return 1;
            }
        }

        /// <summary>
        /// Copies length bytes from the native buffer and writes them to the plain or TLS stream
        /// synchronously, while holding the transport lock. It returns OK without sending when the
        /// connection is gone or disposed.
        /// </summary>
        private static int IMRCALLBACK_SendSink(IntPtr buffer, UInt32 length, UInt32 conID)
        {
            AlternateTransportState state;
            byte[] bytes;

            try
            {
                lock (AlternateTransportLock)
                {
                    state = (AlternateTransportState)AlternateTransportTable[conID];

                    if (state == null || state.dispose)
                    {
                        return (int)IMRResult.IMR_RES_OK;
                    }

                    bytes = new byte[length];
                    System.Runtime.InteropServices.Marshal.Copy(buffer, bytes, 0, (int)length);

                    state.stream.Write(bytes, 0, bytes.Length);
                    return (int)IMRResult.IMR_RES_OK;

                }

            }
            catch (Exception)
            {
                return 1;
            }
        }

        /// <summary>
        /// Completion handler for each asynchronous read. It queues a copy of the bytes read and
        /// tells the library through ReadyReadSock that data is waiting, then starts the next read.
        /// A zero-byte read, meaning the peer closed the connection, or a read error ends the chain
        /// without queueing anything.
        /// </summary>
        private static void OnDataHandler(IAsyncResult ar)
        {
            UInt32 conID = (UInt32)ar.AsyncState;
            AlternateTransportState state = (AlternateTransportState)AlternateTransportTable[conID];
            if (state == null || state.dispose)
            {
                return;
            }

            int read;

            try
            {
                read = state.stream.EndRead(ar);

                if (read == 0)
                {
                    return;
                }
            }
            catch (Exception)
            {
                return;
            }

            byte[] bytes;

            lock (AlternateTransportLock)
            {
                // The bytes are copied out because state.buffer is reused by the next BeginRead.
                bytes = new byte[read];
                Array.Copy(state.buffer, 0/*buff offset*/, bytes, 0/*arr offset*/, read);

                state.readbuffers.Add(bytes);
            }
            // The library is notified only after the chunk is queued, so the
            // IMRCALLBACK_ReceiveSink call it triggers finds the data.
            _imrSdkWrapper.ReadyReadSock(conID);

            try { state.stream.BeginRead(state.buffer, 0, state.buffer.Length, new AsyncCallback(OnDataHandler), conID); }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
