namespace Intel.EVLEVIA.UsbBlocker.UI.ViewModel
{
    /// <summary>
    /// Icons indices in the system
    /// </summary>
    public enum IconsIndices
    {
        /// <summary>
        /// Storage devices icon index
        /// </summary>
        StorageDevicesIconIndex = 2525,

        /// <summary>
        /// Other devices icon index
        /// </summary>
        OtherDevicesIconIndex = 2067,

        /// <summary>
        /// Office devices icon index
        /// </summary>
        OfficeDevicesIconIndex = 2412,

        /// <summary>
        /// Video camera index
        /// </summary>
        VideoCameraIndex = 2552,

        /// <summary>
        /// VOIP headset index
        /// </summary>
        VOIPHeadsetIndex = 2032,

        /// <summary>
        /// USB speakers index
        /// </summary>
        USBSpeakersIndex = 2015,

        /// <summary>
        /// Microphone index
        /// </summary>
        MicrophoneIndex = 2014,

        /// <summary>
        /// Digital camera index
        /// </summary>
        DigitalCameraIndex = 2553,

        /// <summary>
        /// Gaming controller index
        /// </summary>
        GamingcontrollerIndex = 2207,

        /// <summary>
        /// Audio player index
        /// </summary>
        AudioplayerIndex = 2359,

        /// <summary>
        /// Tablet index
        /// </summary>
        TabletIndex = 2202,

        /// <summary>
        /// Thumb drive index, 
        /// Also used for Digital player index
        /// </summary>
        ThumbdriveIndex = 2526,

        /// <summary>
        /// External hard drive index
        /// </summary>
        ExternalHarddriveIndex = 2511,

        /// <summary>
        /// Printer index
        /// </summary>
        PrinterIndex = 2414,

        /// <summary>
        /// Scanner Index
        /// </summary>
        ScannerIndex = 2554,

        /// <summary>
        /// Projector index
        /// </summary>
        ProjectorIndex = 2107,

        /// <summary>
        /// Blood pressure cuff index
        /// </summary>
        BloodpressurecuffIndex = 2241,

        /// <summary>
        /// PDA index
        /// </summary>
        PDADeviceIndex = 2067,

        /// <summary>
        /// Blood glucose monitor index
        /// </summary>
        BloodGlucoseMonitorIndex = 2447,
    }
}
