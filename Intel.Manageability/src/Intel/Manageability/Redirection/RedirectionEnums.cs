using System.Runtime.InteropServices;
using System;
namespace Intel.Manageability.Redirection
{
    /// <summary>
    /// IMR Result codes
    /// For more information about the Intel(R) Manageability Runtime code, please refer to the IMR SDK documentation
    /// </summary>
    [ComVisible( true )]
    public enum IMRResult
    {
        IMR_RES_OK = 0,
        IMR_RES_ERROR,
        IMR_RES_INVALID_PARAMETER,
        IMR_RES_NOT_INITIALIZED,
        IMR_RES_ALREADY_INITIALIZED,
        IMR_RES_MEMALLOC_FAILED,
        IMR_RES_UNSUPPORTED,
        IMR_RES_CLIENT_NOT_FOUND,
        IMR_RES_DUPLICATE_CLIENT,
        IMR_RES_CLIENT_NOT_ACTIVE,
        IMR_RES_CLIENT_ACTIVE,
        IMR_RES_SESSION_ALREADY_OPEN,
        IMR_RES_SESSION_CLOSED,
        IMR_RES_SOCKET_ERROR,
        IMR_RES_UNKNOWN_PROTOCOL,
        IMR_RES_PROTOCOL_ALREADY_REGISTERED,
        IMR_RES_PENDING,
        IMR_RES_UNEXPECTED_PACKET,
        IMR_RES_TIMEOUT,
        IMR_RES_CORRUPT_PACKET,
        IMR_RES_OS_ERROR,
        IMR_RES_IDER_VERSION_NOT_SUPPORTED,
        IMR_RES_IDER_COMMAND_RUNNING, 
        IMR_RES_STORAGE_FAILURE,
        IMR_RES_UNKNOWN,
        IMR_RES_AUTH_FAILED,
        IMR_RES_CLIENT_TYPE_UNKNOWN,
        IMR_RES_CLIENT_BUSY,
        IMR_RES_CLIENT_UNSUPPORTED,
        IMR_RES_CLIENT_ERROR,
        IMR_RES_NOT_ENOUGH_SPACE,
        IMR_RES_SESSION_LOOPBACK,
        IMR_RES_TLS_CONNECTION_FAILED,
        IMR_RES_SOCKS_ERROR,
        IMR_RES_SOCKS_AUTH_FAIL,
        IMR_RES_OOB_SOL_DISABLED,
        IMR_RES_AUDIT_LOG_FULL,
        IMR_RES_CLIENT_INVALID_OPTION,
        IMR_RES_USER_CONSENT_REQUIRED
    }

    /// <summary>
    /// Specifies options on how the IDER CD and Floppy session timeouts are handled.
    /// </summary>
    [ComVisible( true )]
    [Guid("E05C4856-EC12-4ee6-9405-99804E7DEB9C")]
    public enum RedirectState
    {
        IDER_SET_ONRESET    = 0,
        IDER_SET_GRACEFULLY = 1,
        IDER_SET_IMMEDIATELY = 2
    }

    /// <summary>
    /// SOL session state.
    /// </summary>
    [ComVisible( true )]
    public enum SOLState
    {
        /// <summary>
        /// The SOL session is still open.
        /// </summary>
        ConnectionAlive = 0,
        /// <summary>
        /// The SOL session has been closed. 
        /// </summary>
        ConnectionClosed,
        /// <summary>
        /// The SOL session has been closed unexpectedly.
        /// </summary>
        ConnectionDropped,
        /// <summary>
        /// Data is available over SOL.
        /// </summary>
        DataAvailable
    }

    /// <summary>
    /// IDER session state
    /// </summary>
    [ComVisible( true )]
    public enum IDERState
    {
        /// <summary>
        /// The IDER session is still open.
        /// </summary>
        ConnectionAlive = 0,
        /// <summary>
        /// The IDER session has been closed. 
        /// </summary>
        ConnectionClosed,
        /// <summary>
        /// The IDER session has been closed unexpectedly.
        /// </summary>
        ConnectionDropped
    }
    
    /// <summary>
    /// Defines the file type (CD or Floppy) for floppy or hard disk drive that is being redirected by Intel CIRA device. 
    /// </summary>
    internal enum IDERFileType
    {
        /// <summary>
        /// Undefined.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// The floppy or hard disk drive that is being redirected by Intel CIRA device.
        /// is CD or DVD.
        /// </summary>
        CD_DVD,
        /// <summary>
        /// The floppy or hard disk drive that is being redirected by Intel CIRA device.
        /// is a Floppy.
        /// </summary>
        Floppy
    }
}
