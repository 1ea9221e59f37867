namespace Intel.EVLEVIA.Utils
{
    /// <summary>
    /// Ids of the product's fixed names: folders, files and event log names. They are kept in
    /// LocalizedMessages.resx under the member's name and are always read in en-US.
    /// </summary>
    public enum NonLocalizedMessagesId
    {
        ApplicationDirName,
        ApplicationUiDirName,
        ApplicationUiGuiDirName,
        CurrentComputerId,
        CustomizedFilePrefix,
        DashboardEventLogName,
        DATA,
        EventLogLogName,
        EVLEVIA_OPS_CFG_FILENAME,
        GuiEventLogName,
        HealthCenterOrderAndDefaultDataFileName,
        HealthCenterTaskFileNamePrefix,
        HybridSettingsDataFileName,
        IDS_Common_HealthCenterMetaDataXmlFileName,
        INTEL,
        IntelApplicationFileName,
        IntelHealthCenterTasksFileName,
        MsgEnergySaverUiFileName,
        OrderAndDefaultToMonitorXml,
        path_LogFile,
        ProgramDataFolderName,
        ResellerUiSettingsData,
        SERVICE_MANAGER_CONFIG_FILENAME,
        ServiceEventLogName,
        SwMonitorDataXml,
        SynoLorPath,
        TMLoggerFilename,
        UiApplicationsOrderDataFileName,
        UiSettingsFilename,
        UiSettingsXmlFileName,
        UserInter
    }
}
