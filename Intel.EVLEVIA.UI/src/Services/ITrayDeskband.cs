/*
 * The shell's tray desk band object (CLSID E6442437-6C68-4f52-94DD-2CFED267EFB9) as
 * HybridPopFilterationService asks it whether the hybrid software's desk band is shown. The methods
 * stand in the order of the shell's interface, so each call reaches its own slot; each returns its
 * HRESULT.
 */
using System;
using System.Runtime.InteropServices;

namespace Intel.EVLEVIA.UI.Services
{
    [ComImport]
    [Guid("6D67E846-5B9C-4db8-9CBC-DDE12F4254F1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ITrayDeskband
    {
        [PreserveSig]
        int ShowDeskBand(ref Guid clsid);

        [PreserveSig]
        int HideDeskBand(ref Guid clsid);

        /// <summary>
        /// S_OK when the desk band is shown, S_FALSE when it is not.
        /// </summary>
        [PreserveSig]
        int IsDeskBandShown(ref Guid clsid);

        [PreserveSig]
        int DeskBandRegistrationChanged();
    }
}
