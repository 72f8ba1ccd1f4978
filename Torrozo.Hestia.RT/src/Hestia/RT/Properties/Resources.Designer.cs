namespace Torrozo.Hestia.RT.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Torrozo.Hestia.RT.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string _0IsIn1CanNotDo2 {
            get {
                return ResourceManager.GetString("_0IsIn1CanNotDo2", resourceCulture);
            }
        }
        
        internal static string AlarmingCanNotAutoRun {
            get {
                return ResourceManager.GetString("AlarmingCanNotAutoRun", resourceCulture);
            }
        }
        
        internal static string AutoRuningCanNotManual {
            get {
                return ResourceManager.GetString("AutoRuningCanNotManual", resourceCulture);
            }
        }
        
        internal static string ChamberLidShouldBeOpen {
            get {
                return ResourceManager.GetString("ChamberLidShouldBeOpen", resourceCulture);
            }
        }
        
        internal static string ChamberPlatformEntity_FsmProcessDone_ChamberShouldBeIdle {
            get {
                return ResourceManager.GetString("ChamberPlatformEntity_FsmProcessDone_ChamberShouldBeIdle", resourceCulture);
            }
        }
        
        internal static string ChamberPlatformEntity_FsmProcessDone_ChamberShouldBeInAutoMode {
            get {
                return ResourceManager.GetString("ChamberPlatformEntity_FsmProcessDone_ChamberShouldBeInAutoMode", resourceCulture);
            }
        }
        
        internal static string ChamberPlatformEntity_FsmProcessDone_LidShouldBeOpen {
            get {
                return ResourceManager.GetString("ChamberPlatformEntity_FsmProcessDone_LidShouldBeOpen", resourceCulture);
            }
        }
        
        internal static string ChamberShouldBeInIdleStatus {
            get {
                return ResourceManager.GetString("ChamberShouldBeInIdleStatus", resourceCulture);
            }
        }
        
        internal static string CommonRoutine_CheckDoor_BackpanelDoorNotClosed {
            get {
                return ResourceManager.GetString("CommonRoutine_CheckDoor_BackpanelDoorNotClosed", resourceCulture);
            }
        }
        
        internal static string CommonRoutine_CheckDoor_ChamberDoorNotClosed {
            get {
                return ResourceManager.GetString("CommonRoutine_CheckDoor_ChamberDoorNotClosed", resourceCulture);
            }
        }
        
        internal static string CommonRoutine_CheckDoor_CheckBackpanelDoor {
            get {
                return ResourceManager.GetString("CommonRoutine_CheckDoor_CheckBackpanelDoor", resourceCulture);
            }
        }
        
        internal static string CommonRoutine_CheckDoor_CheckChamberDoor {
            get {
                return ResourceManager.GetString("CommonRoutine_CheckDoor_CheckChamberDoor", resourceCulture);
            }
        }
        
        internal static string CommonRoutine_CheckVAC_PumpBelow0 {
            get {
                return ResourceManager.GetString("CommonRoutine_CheckVAC_PumpBelow0", resourceCulture);
            }
        }
        
        internal static string CommonRoutine_CloseAllValve_CanNotCloseValve01 {
            get {
                return ResourceManager.GetString("CommonRoutine_CloseAllValve_CanNotCloseValve01", resourceCulture);
            }
        }
        
        internal static string CommonRoutine_CloseAllValve_CanNotCloseValve0In1S {
            get {
                return ResourceManager.GetString("CommonRoutine_CloseAllValve_CanNotCloseValve0In1S", resourceCulture);
            }
        }
        
        internal static string CommonRoutine_CloseValve_0CanNotBeClose {
            get {
                return ResourceManager.GetString("CommonRoutine_CloseValve_0CanNotBeClose", resourceCulture);
            }
        }
        
        internal static string CommonRoutine_CloseValve_Close0 {
            get {
                return ResourceManager.GetString("CommonRoutine_CloseValve_Close0", resourceCulture);
            }
        }
        
        internal static string CommonRoutine_CyclePump_PumpingPressureTo0MTor {
            get {
                return ResourceManager.GetString("CommonRoutine_CyclePump_PumpingPressureTo0MTor", resourceCulture);
            }
        }
        
        internal static string CommonRoutine_CycleVent_VentPressureTo0Mtor {
            get {
                return ResourceManager.GetString("CommonRoutine_CycleVent_VentPressureTo0Mtor", resourceCulture);
            }
        }
        
        internal static string CommonRoutine_Delay_Delaying0Seconds {
            get {
                return ResourceManager.GetString("CommonRoutine_Delay_Delaying0Seconds", resourceCulture);
            }
        }
        
        internal static string CommonRoutine_Delay_Delaying0Seconds1 {
            get {
                return ResourceManager.GetString("CommonRoutine_Delay_Delaying0Seconds1", resourceCulture);
            }
        }
        
        internal static string CommonRoutine_End_0FinishedIn1Minitues {
            get {
                return ResourceManager.GetString("CommonRoutine_End_0FinishedIn1Minitues", resourceCulture);
            }
        }
        
        internal static string CommonRoutine_OpenValve_0CanNotBeOpen {
            get {
                return ResourceManager.GetString("CommonRoutine_OpenValve_0CanNotBeOpen", resourceCulture);
            }
        }
        
        internal static string CommonRoutine_OpenValve_Open0 {
            get {
                return ResourceManager.GetString("CommonRoutine_OpenValve_Open0", resourceCulture);
            }
        }
        
        internal static string CommunicationFailureWithYaskawaAlarm {
            get {
                return ResourceManager.GetString("CommunicationFailureWithYaskawaAlarm", resourceCulture);
            }
        }
        
        internal static string ConfirmExit {
            get {
                return ResourceManager.GetString("ConfirmExit", resourceCulture);
            }
        }
        
        internal static string CoolingRoutine_Monitor_OpenElectrodeCoolingWaterValve {
            get {
                return ResourceManager.GetString("CoolingRoutine_Monitor_OpenElectrodeCoolingWaterValve", resourceCulture);
            }
        }
        
        internal static string CoolingRoutine_Monitor_StartCoolingElectrode {
            get {
                return ResourceManager.GetString("CoolingRoutine_Monitor_StartCoolingElectrode", resourceCulture);
            }
        }
        
        internal static string CyclePurgeRoutine_CyclePurgeRoutine_CyclePurge {
            get {
                return ResourceManager.GetString("CyclePurgeRoutine_CyclePurgeRoutine_CyclePurge", resourceCulture);
            }
        }
        
        internal static string CyclePurgeRoutine_Monitor_CheckIfThePumpValveOpen {
            get {
                return ResourceManager.GetString("CyclePurgeRoutine_Monitor_CheckIfThePumpValveOpen", resourceCulture);
            }
        }
        
        internal static string CyclePurgeRoutine_Monitor_CyclePurgeFinished {
            get {
                return ResourceManager.GetString("CyclePurgeRoutine_Monitor_CyclePurgeFinished", resourceCulture);
            }
        }
        
        internal static string CyclePurgeRoutine_Monitor_KeepInPumpingStatus {
            get {
                return ResourceManager.GetString("CyclePurgeRoutine_Monitor_KeepInPumpingStatus", resourceCulture);
            }
        }
        
        internal static string CyclePurgeRoutine_Monitor_Pumping {
            get {
                return ResourceManager.GetString("CyclePurgeRoutine_Monitor_Pumping", resourceCulture);
            }
        }
        
        internal static string CyclePurgeRoutine_Monitor_StartCyclePurge {
            get {
                return ResourceManager.GetString("CyclePurgeRoutine_Monitor_StartCyclePurge", resourceCulture);
            }
        }
        
        internal static string CyclePurgeRoutine_Monitor_Venting {
            get {
                return ResourceManager.GetString("CyclePurgeRoutine_Monitor_Venting", resourceCulture);
            }
        }
        
        internal static string EMStopCanNotManualAndAuto {
            get {
                return ResourceManager.GetString("EMStopCanNotManualAndAuto", resourceCulture);
            }
        }
        
        internal static string GasFlowRoutine_CheckStable_GasFlowPressureNotStableIn0Seconds {
            get {
                return ResourceManager.GetString("GasFlowRoutine_CheckStable_GasFlowPressureNotStableIn0Seconds", resourceCulture);
            }
        }
        
        internal static string GasFlowRoutine_FlowMfc_MFCNotFlowNoramllyIn0Senconds {
            get {
                return ResourceManager.GetString("GasFlowRoutine_FlowMfc_MFCNotFlowNoramllyIn0Senconds", resourceCulture);
            }
        }
        
        internal static string GasFlowRoutine_GasFlowRoutine_GasFlow {
            get {
                return ResourceManager.GetString("GasFlowRoutine_GasFlowRoutine_GasFlow", resourceCulture);
            }
        }
        
        internal static string GasFlowRoutine_Monitor_GasFlowCompleted {
            get {
                return ResourceManager.GetString("GasFlowRoutine_Monitor_GasFlowCompleted", resourceCulture);
            }
        }
        
        internal static string GasFlowRoutine_Monitor_OpenValveAndFlowMfc {
            get {
                return ResourceManager.GetString("GasFlowRoutine_Monitor_OpenValveAndFlowMfc", resourceCulture);
            }
        }
        
        internal static string GasFlowRoutine_Start_PumpingValveNotOpenOpenPumpValveFirst {
            get {
                return ResourceManager.GetString("GasFlowRoutine_Start_PumpingValveNotOpenOpenPumpValveFirst", resourceCulture);
            }
        }
        
        internal static string GlobalLableAutoMode {
            get {
                return ResourceManager.GetString("GlobalLableAutoMode", resourceCulture);
            }
        }
        
        internal static string GlobalLableManualMode {
            get {
                return ResourceManager.GetString("GlobalLableManualMode", resourceCulture);
            }
        }
        
        internal static string IoEmo_Monitor_EmergencyOffButtonWasPressed {
            get {
                return ResourceManager.GetString("IoEmo_Monitor_EmergencyOffButtonWasPressed", resourceCulture);
            }
        }
        
        internal static string IoEmo_Monitor_MainContactorIsOff {
            get {
                return ResourceManager.GetString("IoEmo_Monitor_MainContactorIsOff", resourceCulture);
            }
        }
        
        internal static string IoLoadStationIn_Monitor_LoadStationInMagazinePickedFromLine0 {
            get {
                return ResourceManager.GetString("IoLoadStationIn_Monitor_LoadStationInMagazinePickedFromLine0", resourceCulture);
            }
        }
        
        internal static string IoLoadStationIn_Monitor_LoadStationInMagazinePlacedOnLine0 {
            get {
                return ResourceManager.GetString("IoLoadStationIn_Monitor_LoadStationInMagazinePlacedOnLine0", resourceCulture);
            }
        }
        
        internal static string IoLoadStationIn_Monitor_PushBarInSticked {
            get {
                return ResourceManager.GetString("IoLoadStationIn_Monitor_PushBarInSticked", resourceCulture);
            }
        }
        
        internal static string IoLoadStationOut_Monitor_LoadStationOutMagazinePickedFromLine0 {
            get {
                return ResourceManager.GetString("IoLoadStationOut_Monitor_LoadStationOutMagazinePickedFromLine0", resourceCulture);
            }
        }
        
        internal static string IoLoadStationOut_Monitor_LoadStationOutMagazinePlacedOnLine0 {
            get {
                return ResourceManager.GetString("IoLoadStationOut_Monitor_LoadStationOutMagazinePlacedOnLine0", resourceCulture);
            }
        }
        
        internal static string IoLoadStationOut_Monitor_PushBarOutSticked {
            get {
                return ResourceManager.GetString("IoLoadStationOut_Monitor_PushBarOutSticked", resourceCulture);
            }
        }
        
        internal static string IoMonitorModule_Monitor_ChamberDoorCloseInterlockNotSatisfied {
            get {
                return ResourceManager.GetString("IoMonitorModule_Monitor_ChamberDoorCloseInterlockNotSatisfied", resourceCulture);
            }
        }
        
        internal static string IoMonitorModule_Monitor_TransferEmergencyButtonPushed {
            get {
                return ResourceManager.GetString("IoMonitorModule_Monitor_TransferEmergencyButtonPushed", resourceCulture);
            }
        }
        
        internal static string IoMonitorModule_Monitor_TransferSafeInterlockTriggered {
            get {
                return ResourceManager.GetString("IoMonitorModule_Monitor_TransferSafeInterlockTriggered", resourceCulture);
            }
        }
        
        internal static string IoMotion_Monitor_CanNotInitAllMotorsIn0Seconds {
            get {
                return ResourceManager.GetString("IoMotion_Monitor_CanNotInitAllMotorsIn0Seconds", resourceCulture);
            }
        }
        
        internal static string IoMotion_Monitor_InitAllMotorsComplete {
            get {
                return ResourceManager.GetString("IoMotion_Monitor_InitAllMotorsComplete", resourceCulture);
            }
        }
        
        internal static string IoPm_Monitor_PMIsError {
            get {
                return ResourceManager.GetString("IoPm_Monitor_PMIsError", resourceCulture);
            }
        }
        
        internal static string IoPm_Monitor_PushBarChamberSticked {
            get {
                return ResourceManager.GetString("IoPm_Monitor_PushBarChamberSticked", resourceCulture);
            }
        }
        
        internal static string IoSensorFactory_Product_BackPanelDoorIsOpened {
            get {
                return ResourceManager.GetString("IoSensorFactory_Product_BackPanelDoorIsOpened", resourceCulture);
            }
        }
        
        internal static string IoSensorFactory_Product_ChamberDoorIsOpened {
            get {
                return ResourceManager.GetString("IoSensorFactory_Product_ChamberDoorIsOpened", resourceCulture);
            }
        }
        
        internal static string IoSensorFactory_Product_PrecursorDoorIsOpened {
            get {
                return ResourceManager.GetString("IoSensorFactory_Product_PrecursorDoorIsOpened", resourceCulture);
            }
        }
        
        internal static string IoSensorFactory_Product_PumpDoorIsOpened {
            get {
                return ResourceManager.GetString("IoSensorFactory_Product_PumpDoorIsOpened", resourceCulture);
            }
        }
        
        internal static string IoStatistics_Initialize_ResetStatisticsOf0 {
            get {
                return ResourceManager.GetString("IoStatistics_Initialize_ResetStatisticsOf0", resourceCulture);
            }
        }
        
        internal static string IoStatistics_Initialize_ResetStatisticsOf0FailedNotDefineConfigEntry {
            get {
                return ResourceManager.GetString("IoStatistics_Initialize_ResetStatisticsOf0FailedNotDefineConfigEntry", resourceCulture);
            }
        }
        
        internal static string IoTransferPlatform_InitDevice_SetTMInitialize {
            get {
                return ResourceManager.GetString("IoTransferPlatform_InitDevice_SetTMInitialize", resourceCulture);
            }
        }
        
        internal static string IoTransferPlatform_InitDevice_TMRunningCanNotInitialize {
            get {
                return ResourceManager.GetString("IoTransferPlatform_InitDevice_TMRunningCanNotInitialize", resourceCulture);
            }
        }
        
        internal static string IoTransferPlatform_Initialize_BOXNotPlacedWellAlarm {
            get {
                return ResourceManager.GetString("IoTransferPlatform_Initialize_BOXNotPlacedWellAlarm", resourceCulture);
            }
        }
        
        internal static string IoTransferPlatform_Initialize_EMOPushedAndNotReset {
            get {
                return ResourceManager.GetString("IoTransferPlatform_Initialize_EMOPushedAndNotReset", resourceCulture);
            }
        }
        
        internal static string IoTransferPlatform_Initialize_RecipeNotUploadedAlarm {
            get {
                return ResourceManager.GetString("IoTransferPlatform_Initialize_RecipeNotUploadedAlarm", resourceCulture);
            }
        }
        
        internal static string IoTransferPlatform_Initialize_ReplaceTheBoxOvertimeAlarm {
            get {
                return ResourceManager.GetString("IoTransferPlatform_Initialize_ReplaceTheBoxOvertimeAlarm", resourceCulture);
            }
        }
        
        internal static string IoTransferPlatform_Initialize_ReplaceTheFeedingBoxAlarm {
            get {
                return ResourceManager.GetString("IoTransferPlatform_Initialize_ReplaceTheFeedingBoxAlarm", resourceCulture);
            }
        }
        
        internal static string IoTransferPlatform_Initialize_RNRNStickErrorPleaseRN1ManuallyFixTheIssueRN2ClickResetToContinueRun {
            get {
                return ResourceManager.GetString("IoTransferPlatform_Initialize_RNRNStickErrorPleaseRN1ManuallyFixTheIssueRN2ClickResetT" +
                        "oContinueRun", resourceCulture);
            }
        }
        
        internal static string IoTransferPlatform_Initialize_TMAlarmed {
            get {
                return ResourceManager.GetString("IoTransferPlatform_Initialize_TMAlarmed", resourceCulture);
            }
        }
        
        internal static string IoTransferPlatform_Monitor_SafeDoorIsOpen {
            get {
                return ResourceManager.GetString("IoTransferPlatform_Monitor_SafeDoorIsOpen", resourceCulture);
            }
        }
        
        internal static string JobEntity_FsmEnterAuto_TMInErrorStateCanNotChangeToAutoMode {
            get {
                return ResourceManager.GetString("JobEntity_FsmEnterAuto_TMInErrorStateCanNotChangeToAutoMode", resourceCulture);
            }
        }
        
        internal static string JobEntity_FsmEnterAuto_TMStateIs0CanNotSetAuto {
            get {
                return ResourceManager.GetString("JobEntity_FsmEnterAuto_TMStateIs0CanNotSetAuto", resourceCulture);
            }
        }
        
        internal static string JobEntity_FsmEnterManual_ChamberBusyCanNotSwitchToManual {
            get {
                return ResourceManager.GetString("JobEntity_FsmEnterManual_ChamberBusyCanNotSwitchToManual", resourceCulture);
            }
        }
        
        internal static string JobEntity_FsmEnterManual_PlatformBusyCanNotSwitchToManual {
            get {
                return ResourceManager.GetString("JobEntity_FsmEnterManual_PlatformBusyCanNotSwitchToManual", resourceCulture);
            }
        }
        
        internal static string JobEntity_FsmRun_SafeDoorIsOpenCanNotAutoRun {
            get {
                return ResourceManager.GetString("JobEntity_FsmRun_SafeDoorIsOpenCanNotAutoRun", resourceCulture);
            }
        }
        
        internal static string LeakCheckRoutine_CalcLeakCheck_LeakCheckTime0StartPressure1StopPressure2LeakTime3LeakRate4 {
            get {
                return ResourceManager.GetString("LeakCheckRoutine_CalcLeakCheck_LeakCheckTime0StartPressure1StopPressure2LeakTime3LeakRa" +
                        "te4", resourceCulture);
            }
        }
        
        internal static string LeakCheckRoutine_LeakCheckRoutine_LeakCheck {
            get {
                return ResourceManager.GetString("LeakCheckRoutine_LeakCheckRoutine_LeakCheck", resourceCulture);
            }
        }
        
        internal static string LeakCheckRoutine_Monitor_CalculateLeakCheckRate {
            get {
                return ResourceManager.GetString("LeakCheckRoutine_Monitor_CalculateLeakCheckRate", resourceCulture);
            }
        }
        
        internal static string LeakCheckRoutine_Monitor_LeakCheckDelay0Seconds {
            get {
                return ResourceManager.GetString("LeakCheckRoutine_Monitor_LeakCheckDelay0Seconds", resourceCulture);
            }
        }
        
        internal static string LeakCheckRoutine_Monitor_LeakCheckFinished {
            get {
                return ResourceManager.GetString("LeakCheckRoutine_Monitor_LeakCheckFinished", resourceCulture);
            }
        }
        
        internal static string LeakCheckRoutine_Monitor_OpenGasFinalValve {
            get {
                return ResourceManager.GetString("LeakCheckRoutine_Monitor_OpenGasFinalValve", resourceCulture);
            }
        }
        
        internal static string LeakCheckRoutine_Monitor_PumpDelay0Seconds {
            get {
                return ResourceManager.GetString("LeakCheckRoutine_Monitor_PumpDelay0Seconds", resourceCulture);
            }
        }
        
        internal static string LoadStationInSlotChanged {
            get {
                return ResourceManager.GetString("LoadStationInSlotChanged", resourceCulture);
            }
        }
        
        internal static string LoadStationOutSlotChanged {
            get {
                return ResourceManager.GetString("LoadStationOutSlotChanged", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon logo {
            get {
                object obj = ResourceManager.GetObject("logo", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string LSOUTEntranceStickingAlarm {
            get {
                return ResourceManager.GetString("LSOUTEntranceStickingAlarm", resourceCulture);
            }
        }
        
        internal static string MagazineManager_CreateMagazine_SystemNotSetMagazineTypeCanNotCreateMagazine {
            get {
                return ResourceManager.GetString("MagazineManager_CreateMagazine_SystemNotSetMagazineTypeCanNotCreateMagazine", resourceCulture);
            }
        }
        
        internal static string MagazineTypeFile_SaveType_MagazineConfigurationUpdated {
            get {
                return ResourceManager.GetString("MagazineTypeFile_SaveType_MagazineConfigurationUpdated", resourceCulture);
            }
        }
        
        internal static string MagazineTypeFile_SaveType_SaveMagazineConfigurationFileFailed {
            get {
                return ResourceManager.GetString("MagazineTypeFile_SaveType_SaveMagazineConfigurationFileFailed", resourceCulture);
            }
        }
        
        internal static string ManualModelCanNotAutoRun {
            get {
                return ResourceManager.GetString("ManualModelCanNotAutoRun", resourceCulture);
            }
        }
        
        internal static string MaterialNotClearedAlarm {
            get {
                return ResourceManager.GetString("MaterialNotClearedAlarm", resourceCulture);
            }
        }
        
        internal static string Monitor_PumpDelay0Seconds {
            get {
                return ResourceManager.GetString("Monitor_PumpDelay0Seconds", resourceCulture);
            }
        }
        
        internal static string OfflineMode {
            get {
                return ResourceManager.GetString("OfflineMode", resourceCulture);
            }
        }
        
        internal static string OMRONCpuBatteryAlarm {
            get {
                return ResourceManager.GetString("OMRONCpuBatteryAlarm", resourceCulture);
            }
        }
        
        internal static string OnlineMode {
            get {
                return ResourceManager.GetString("OnlineMode", resourceCulture);
            }
        }
        
        internal static string PB_CHBPushOutFailAlarm {
            get {
                return ResourceManager.GetString("PB_CHBPushOutFailAlarm", resourceCulture);
            }
        }
        
        internal static string PBCHBStickingAlarm {
            get {
                return ResourceManager.GetString("PBCHBStickingAlarm", resourceCulture);
            }
        }
        
        internal static string PBINStickingAlarm {
            get {
                return ResourceManager.GetString("PBINStickingAlarm", resourceCulture);
            }
        }
        
        internal static string PBOUTStickingAlarm {
            get {
                return ResourceManager.GetString("PBOUTStickingAlarm", resourceCulture);
            }
        }
        
        internal static string PlatformShouldBeInIdleStatus {
            get {
                return ResourceManager.GetString("PlatformShouldBeInIdleStatus", resourceCulture);
            }
        }
        
        internal static string PlatformShouldBeInitialized {
            get {
                return ResourceManager.GetString("PlatformShouldBeInitialized", resourceCulture);
            }
        }
        
        internal static string PMEntity_Check_0IsIn1CanNotDo2 {
            get {
                return ResourceManager.GetString("PMEntity_Check_0IsIn1CanNotDo2", resourceCulture);
            }
        }
        
        internal static string PMEntity_Check_0NotRunningRecipeCanNotDo1 {
            get {
                return ResourceManager.GetString("PMEntity_Check_0NotRunningRecipeCanNotDo1", resourceCulture);
            }
        }
        
        internal static string PMEntity_fAbortPostProcess_RecipeAborted {
            get {
                return ResourceManager.GetString("PMEntity_fAbortPostProcess_RecipeAborted", resourceCulture);
            }
        }
        
        internal static string PMEntity_fAbortPreProcess_RunRecipePumpingDownAborted {
            get {
                return ResourceManager.GetString("PMEntity_fAbortPreProcess_RunRecipePumpingDownAborted", resourceCulture);
            }
        }
        
        internal static string PMEntity_fAbortProcess_RunningRecipeAborted {
            get {
                return ResourceManager.GetString("PMEntity_fAbortProcess_RunningRecipeAborted", resourceCulture);
            }
        }
        
        internal static string PMEntity_fAbortProcess_RunRecipeAborted {
            get {
                return ResourceManager.GetString("PMEntity_fAbortProcess_RunRecipeAborted", resourceCulture);
            }
        }
        
        internal static string PMEntity_fLeakCheck_LeakCheckStoppedDueToError {
            get {
                return ResourceManager.GetString("PMEntity_fLeakCheck_LeakCheckStoppedDueToError", resourceCulture);
            }
        }
        
        internal static string PMEntity_fPostProcess_RecipeCompleted {
            get {
                return ResourceManager.GetString("PMEntity_fPostProcess_RecipeCompleted", resourceCulture);
            }
        }
        
        internal static string PMEntity_fPostProcess_RunRecipeCyclePurge {
            get {
                return ResourceManager.GetString("PMEntity_fPostProcess_RunRecipeCyclePurge", resourceCulture);
            }
        }
        
        internal static string PMEntity_fPostProcess_RunRecipeCyclePurgeError {
            get {
                return ResourceManager.GetString("PMEntity_fPostProcess_RunRecipeCyclePurgeError", resourceCulture);
            }
        }
        
        internal static string PMEntity_fPreProcess_RunRecipePumpingDown {
            get {
                return ResourceManager.GetString("PMEntity_fPreProcess_RunRecipePumpingDown", resourceCulture);
            }
        }
        
        internal static string PMEntity_fPreProcess_RunRecipePumpingDownFailed {
            get {
                return ResourceManager.GetString("PMEntity_fPreProcess_RunRecipePumpingDownFailed", resourceCulture);
            }
        }
        
        internal static string PMEntity_fProcess_RunningRecipe {
            get {
                return ResourceManager.GetString("PMEntity_fProcess_RunningRecipe", resourceCulture);
            }
        }
        
        internal static string PMEntity_fProcessLoadRecipe_LoadingRecipeFile {
            get {
                return ResourceManager.GetString("PMEntity_fProcessLoadRecipe_LoadingRecipeFile", resourceCulture);
            }
        }
        
        internal static string PMEntity_fProcessLoadRecipe_LoadingRecipeFileFailed {
            get {
                return ResourceManager.GetString("PMEntity_fProcessLoadRecipe_LoadingRecipeFileFailed", resourceCulture);
            }
        }
        
        internal static string PMEntity_fResumeRecipe_RunRecipeResumed {
            get {
                return ResourceManager.GetString("PMEntity_fResumeRecipe_RunRecipeResumed", resourceCulture);
            }
        }
        
        internal static string PMEntity_fSkipStep_RunRecipeSkipped {
            get {
                return ResourceManager.GetString("PMEntity_fSkipStep_RunRecipeSkipped", resourceCulture);
            }
        }
        
        internal static string PMEntity_fStartPostProcess_RunRecipePostProcess {
            get {
                return ResourceManager.GetString("PMEntity_fStartPostProcess_RunRecipePostProcess", resourceCulture);
            }
        }
        
        internal static string PMEntity_fStartPreProcess_PreparingRunningRecipe {
            get {
                return ResourceManager.GetString("PMEntity_fStartPreProcess_PreparingRunningRecipe", resourceCulture);
            }
        }
        
        internal static string PMEntity_fStartPreProcess_PreparingRunningRecipeFailed {
            get {
                return ResourceManager.GetString("PMEntity_fStartPreProcess_PreparingRunningRecipeFailed", resourceCulture);
            }
        }
        
        internal static string PMEntity_fStartProcess_RunRecipeFailed {
            get {
                return ResourceManager.GetString("PMEntity_fStartProcess_RunRecipeFailed", resourceCulture);
            }
        }
        
        internal static string PMEntity_fStartProcess_StartRunningRecipe {
            get {
                return ResourceManager.GetString("PMEntity_fStartProcess_StartRunningRecipe", resourceCulture);
            }
        }
        
        internal static string PMRecipeNotSelected {
            get {
                return ResourceManager.GetString("PMRecipeNotSelected", resourceCulture);
            }
        }
        
        internal static string PostProcess_Monitor_ATMCycleDelay {
            get {
                return ResourceManager.GetString("PostProcess_Monitor_ATMCycleDelay", resourceCulture);
            }
        }
        
        internal static string PostProcess_Monitor_Delay0SecondsForClosePumpValve {
            get {
                return ResourceManager.GetString("PostProcess_Monitor_Delay0SecondsForClosePumpValve", resourceCulture);
            }
        }
        
        internal static string PostProcess_Monitor_Delay3Seconds {
            get {
                return ResourceManager.GetString("PostProcess_Monitor_Delay3Seconds", resourceCulture);
            }
        }
        
        internal static string PostProcess_Monitor_PostProcessFinished {
            get {
                return ResourceManager.GetString("PostProcess_Monitor_PostProcessFinished", resourceCulture);
            }
        }
        
        internal static string PostProcess_Monitor_PumpDelay0Seconds {
            get {
                return ResourceManager.GetString("PostProcess_Monitor_PumpDelay0Seconds", resourceCulture);
            }
        }
        
        internal static string PostProcess_Monitor_PumpTo0MTorr {
            get {
                return ResourceManager.GetString("PostProcess_Monitor_PumpTo0MTorr", resourceCulture);
            }
        }
        
        internal static string PostProcess_Monitor_PumpValve {
            get {
                return ResourceManager.GetString("PostProcess_Monitor_PumpValve", resourceCulture);
            }
        }
        
        internal static string PostProcess_Monitor_Purge0Senconds {
            get {
                return ResourceManager.GetString("PostProcess_Monitor_Purge0Senconds", resourceCulture);
            }
        }
        
        internal static string PostProcess_Monitor_PurgeDelay0Seconds {
            get {
                return ResourceManager.GetString("PostProcess_Monitor_PurgeDelay0Seconds", resourceCulture);
            }
        }
        
        internal static string PostProcess_Monitor_PurgeValve {
            get {
                return ResourceManager.GetString("PostProcess_Monitor_PurgeValve", resourceCulture);
            }
        }
        
        internal static string PostProcess_Monitor_RFPowerOff {
            get {
                return ResourceManager.GetString("PostProcess_Monitor_RFPowerOff", resourceCulture);
            }
        }
        
        internal static string PostProcess_Monitor_StopAllTheGasFlow {
            get {
                return ResourceManager.GetString("PostProcess_Monitor_StopAllTheGasFlow", resourceCulture);
            }
        }
        
        internal static string PostProcess_Monitor_VentDelay0Seconds {
            get {
                return ResourceManager.GetString("PostProcess_Monitor_VentDelay0Seconds", resourceCulture);
            }
        }
        
        internal static string PostProcess_Monitor_WaitFor10Seconds {
            get {
                return ResourceManager.GetString("PostProcess_Monitor_WaitFor10Seconds", resourceCulture);
            }
        }
        
        internal static string PostProcess_PostProcess_PostProcess {
            get {
                return ResourceManager.GetString("PostProcess_PostProcess_PostProcess", resourceCulture);
            }
        }
        
        internal static string PostProcess_Stop_0FailedAfterRunningRecipe {
            get {
                return ResourceManager.GetString("PostProcess_Stop_0FailedAfterRunningRecipe", resourceCulture);
            }
        }
        
        internal static string PreProcess_LoadRecipe_LoadRecipe0Failed {
            get {
                return ResourceManager.GetString("PreProcess_LoadRecipe_LoadRecipe0Failed", resourceCulture);
            }
        }
        
        internal static string PreProcess_Monitor_CheckChamberPressure {
            get {
                return ResourceManager.GetString("PreProcess_Monitor_CheckChamberPressure", resourceCulture);
            }
        }
        
        internal static string PreProcess_Monitor_PreprocessFinished {
            get {
                return ResourceManager.GetString("PreProcess_Monitor_PreprocessFinished", resourceCulture);
            }
        }
        
        internal static string PreProcess_Monitor_SetRFMatchMode {
            get {
                return ResourceManager.GetString("PreProcess_Monitor_SetRFMatchMode", resourceCulture);
            }
        }
        
        internal static string PreProcess_Start_BasePressure0NotValid {
            get {
                return ResourceManager.GetString("PreProcess_Start_BasePressure0NotValid", resourceCulture);
            }
        }
        
        internal static string HostControlModeChangeTo_stateNotifySystemChangeToAutoMode {
            get {
                return ResourceManager.GetString("HostControlModeChangeTo_stateNotifySystemChangeToAutoMode", resourceCulture);
            }
        }

        internal static string PreProcess_Start_CanNotRunRecipeBecausePumpPMNeeded {
            get {
                return ResourceManager.GetString("PreProcess_Start_CanNotRunRecipeBecausePumpPMNeeded", resourceCulture);
            }
        }
        
        internal static string PreProcess_Start_CanNotRunRecipeBecauseRFPMNeeded {
            get {
                return ResourceManager.GetString("PreProcess_Start_CanNotRunRecipeBecauseRFPMNeeded", resourceCulture);
            }
        }
        
        internal static string PreProcess_Start_PumpDownLimit0NotValid {
            get {
                return ResourceManager.GetString("PreProcess_Start_PumpDownLimit0NotValid", resourceCulture);
            }
        }
        
        internal static string PreProcess_Stop_Recipe0RNFailedReason1 {
            get {
                return ResourceManager.GetString("PreProcess_Stop_Recipe0RNFailedReason1", resourceCulture);
            }
        }
        
        internal static string Process_AbortRecipe_UserAbortedRecipe {
            get {
                return ResourceManager.GetString("Process_AbortRecipe_UserAbortedRecipe", resourceCulture);
            }
        }
        
        internal static string Process_Exit_0RecipeCompletelyRun {
            get {
                return ResourceManager.GetString("Process_Exit_0RecipeCompletelyRun", resourceCulture);
            }
        }
        
        internal static string Process_Exit_0RecipeWasAborted {
            get {
                return ResourceManager.GetString("Process_Exit_0RecipeWasAborted", resourceCulture);
            }
        }
        
        internal static string Process_Exit_Recipe0RNStartTime1RNEndTime2RNTotalTime3 {
            get {
                return ResourceManager.GetString("Process_Exit_Recipe0RNStartTime1RNEndTime2RNTotalTime3", resourceCulture);
            }
        }
        
        internal static string Process_Monitor_RecipeRunningStartStep01 {
            get {
                return ResourceManager.GetString("Process_Monitor_RecipeRunningStartStep01", resourceCulture);
            }
        }
        
        internal static string Process_PauseRecipe_工艺运行中当前第0步暂停 {
            get {
                return ResourceManager.GetString("Process_PauseRecipe_工艺运行中当前第0步暂停", resourceCulture);
            }
        }
        
        internal static string Process_Process_Process {
            get {
                return ResourceManager.GetString("Process_Process_Process", resourceCulture);
            }
        }
        
        internal static string PumpDownRoutine_Monitor_CheckDoorStatus {
            get {
                return ResourceManager.GetString("PumpDownRoutine_Monitor_CheckDoorStatus", resourceCulture);
            }
        }
        
        internal static string PumpDownRoutine_Monitor_CheckPumpStatus {
            get {
                return ResourceManager.GetString("PumpDownRoutine_Monitor_CheckPumpStatus", resourceCulture);
            }
        }
        
        internal static string PumpDownRoutine_Monitor_CloseAllTheValves {
            get {
                return ResourceManager.GetString("PumpDownRoutine_Monitor_CloseAllTheValves", resourceCulture);
            }
        }
        
        internal static string PumpDownRoutine_Monitor_OpenPumpingValve {
            get {
                return ResourceManager.GetString("PumpDownRoutine_Monitor_OpenPumpingValve", resourceCulture);
            }
        }
        
        internal static string PumpDownRoutine_Monitor_PumpingDownCompleted {
            get {
                return ResourceManager.GetString("PumpDownRoutine_Monitor_PumpingDownCompleted", resourceCulture);
            }
        }
        
        internal static string PumpDownRoutine_Monitor_WaitChamberPressureUntilBelow0 {
            get {
                return ResourceManager.GetString("PumpDownRoutine_Monitor_WaitChamberPressureUntilBelow0", resourceCulture);
            }
        }
        
        internal static string PumpDownRoutine_PumpDownRoutine_PumpingDown {
            get {
                return ResourceManager.GetString("PumpDownRoutine_PumpDownRoutine_PumpingDown", resourceCulture);
            }
        }
        
        internal static string RfPowerRoutine_AbortRf_StopRFError {
            get {
                return ResourceManager.GetString("RfPowerRoutine_AbortRf_StopRFError", resourceCulture);
            }
        }
        
        internal static string RfPowerRoutine_Monitor_RfPowerCompleted {
            get {
                return ResourceManager.GetString("RfPowerRoutine_Monitor_RfPowerCompleted", resourceCulture);
            }
        }
        
        internal static string RfPowerRoutine_Monitor_RFPowerOn {
            get {
                return ResourceManager.GetString("RfPowerRoutine_Monitor_RFPowerOn", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_ExtendPushBar_CanNotExtendPushBarInIn0Seconds {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_ExtendPushBar_CanNotExtendPushBarInIn0Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_ExtendPushBar_ExtendPushBarIn {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_ExtendPushBar_ExtendPushBarIn", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_HomeLoadStationIn_CanNotHomeLoadStationInIn0Seconds {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_HomeLoadStationIn_CanNotHomeLoadStationInIn0Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_HomeLoadStationIn_HomeLoadStationIn {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_HomeLoadStationIn_HomeLoadStationIn", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_HomePushBar_CanNotHomePushBarInIn0Seconds {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_HomePushBar_CanNotHomePushBarInIn0Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_HomePushBar_HomePushBarIn {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_HomePushBar_HomePushBarIn", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_MapSubstratePresent_CheckSubstratePresent {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_MapSubstratePresent_CheckSubstratePresent", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_MapSubstratePresent_NoSubstrateAtSlot0 {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_MapSubstratePresent_NoSubstrateAtSlot0", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_MoveMagazine_CanNotMoveLoadStationInMagazineToSlot0In1Seconds {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_MoveMagazine_CanNotMoveLoadStationInMagazineToSlot0In1Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_MoveMagazine_MoveMagazineToSlot0 {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_MoveMagazine_MoveMagazineToSlot0", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_ResetStickSignal_ResetLoadStationInStickSignal {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_ResetStickSignal_ResetLoadStationInStickSignal", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_ResetStickSignal_ResetStickSignalTimeout {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_ResetStickSignal_ResetStickSignalTimeout", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_RetractPushBar_CanNotRetractPushBarInIn0Seconds {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_RetractPushBar_CanNotRetractPushBarInIn0Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_RetractPushBar_RetractPushBarIn {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_RetractPushBar_RetractPushBarIn", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_RollRail_0RollRailIn {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_RollRail_0RollRailIn", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_RollRail_CanNot0RollRailIn {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_RollRail_CanNot0RollRailIn", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_RollRail_CanNot0RollRailInIn1Seconds {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_RollRail_CanNot0RollRailInIn1Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_RollRail_Start {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_RollRail_Start", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_RollRail_Stop {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_RollRail_Stop", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_RoutineLoadStationIn_LoadStationIn {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_RoutineLoadStationIn_LoadStationIn", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_ServoOnLoadStationIn_CanNotServoOnLoadStationInIn0Seconds {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_ServoOnLoadStationIn_CanNotServoOnLoadStationInIn0Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_ServoOnLoadStationIn_ServoOnLoadStationIn {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_ServoOnLoadStationIn_ServoOnLoadStationIn", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_ServoOnPushBar_CanNotServoOnPushBarInIn0Seconds {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_ServoOnPushBar_CanNotServoOnPushBarInIn0Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_ServoOnPushBar_ServoOnPushBarIn {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_ServoOnPushBar_ServoOnPushBarIn", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_WaitLoadStationInMotorInSafePosition_CheckLoadStationInMotorAtSafePosition {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_WaitLoadStationInMotorInSafePosition_CheckLoadStationInMotorAtSafe" +
                        "Position", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationIn_WaitLoadStationInMotorInSafePosition_LoadStationInMotorPositionNotSafe {
            get {
                return ResourceManager.GetString("RoutineLoadStationIn_WaitLoadStationInMotorInSafePosition_LoadStationInMotorPositionNotS" +
                        "afe", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationOut_HomeLoadStationOut_CanNotHomeLoadStationOut {
            get {
                return ResourceManager.GetString("RoutineLoadStationOut_HomeLoadStationOut_CanNotHomeLoadStationOut", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationOut_HomeLoadStationOut_CanNotHomeLoadStationOutIn0Seconds {
            get {
                return ResourceManager.GetString("RoutineLoadStationOut_HomeLoadStationOut_CanNotHomeLoadStationOutIn0Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationOut_HomeLoadStationOut_HomeLoadStationOut {
            get {
                return ResourceManager.GetString("RoutineLoadStationOut_HomeLoadStationOut_HomeLoadStationOut", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationOut_MoveMagazine_CanNotMoveLoadStationOutMagazineToSlot0In1Seconds {
            get {
                return ResourceManager.GetString("RoutineLoadStationOut_MoveMagazine_CanNotMoveLoadStationOutMagazineToSlot0In1Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationOut_MovePushBarLeftRight_Left {
            get {
                return ResourceManager.GetString("RoutineLoadStationOut_MovePushBarLeftRight_Left", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationOut_MovePushBarLeftRight_Right {
            get {
                return ResourceManager.GetString("RoutineLoadStationOut_MovePushBarLeftRight_Right", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationOut_MovePushBarUpDown_CanNotMovePushBarOut0 {
            get {
                return ResourceManager.GetString("RoutineLoadStationOut_MovePushBarUpDown_CanNotMovePushBarOut0", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationOut_MovePushBarUpDown_CanNotMovePushBarOut0In1Seconds {
            get {
                return ResourceManager.GetString("RoutineLoadStationOut_MovePushBarUpDown_CanNotMovePushBarOut0In1Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationOut_MovePushBarUpDown_Down {
            get {
                return ResourceManager.GetString("RoutineLoadStationOut_MovePushBarUpDown_Down", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationOut_MovePushBarUpDown_MovePushBarOut0 {
            get {
                return ResourceManager.GetString("RoutineLoadStationOut_MovePushBarUpDown_MovePushBarOut0", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationOut_MovePushBarUpDown_Up {
            get {
                return ResourceManager.GetString("RoutineLoadStationOut_MovePushBarUpDown_Up", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationOut_ResetStickSignal_CanNotResetStickSignalIn0Seconds {
            get {
                return ResourceManager.GetString("RoutineLoadStationOut_ResetStickSignal_CanNotResetStickSignalIn0Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationOut_ResetStickSignal_ResetLoadStationOutStickSignal {
            get {
                return ResourceManager.GetString("RoutineLoadStationOut_ResetStickSignal_ResetLoadStationOutStickSignal", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationOut_RoutineLoadStationOut_LoadStationOut {
            get {
                return ResourceManager.GetString("RoutineLoadStationOut_RoutineLoadStationOut_LoadStationOut", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationOut_ServoOnLoadStationOut_CanNotServoOnLoadStationOut {
            get {
                return ResourceManager.GetString("RoutineLoadStationOut_ServoOnLoadStationOut_CanNotServoOnLoadStationOut", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationOut_ServoOnLoadStationOut_CanNotServoOnLoadStationOutIn0Seconds {
            get {
                return ResourceManager.GetString("RoutineLoadStationOut_ServoOnLoadStationOut_CanNotServoOnLoadStationOutIn0Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationOut_ServoOnLoadStationOut_ServoOnLoadStationOut {
            get {
                return ResourceManager.GetString("RoutineLoadStationOut_ServoOnLoadStationOut_ServoOnLoadStationOut", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationOut_WaitSubstrateFullyIn_ErrorInWaitSubstrateFullyIn {
            get {
                return ResourceManager.GetString("RoutineLoadStationOut_WaitSubstrateFullyIn_ErrorInWaitSubstrateFullyIn", resourceCulture);
            }
        }
        
        internal static string RoutineLoadStationOut_WaitSubstrateFullyIn_WaitSubstrateFullyIn {
            get {
                return ResourceManager.GetString("RoutineLoadStationOut_WaitSubstrateFullyIn_WaitSubstrateFullyIn", resourceCulture);
            }
        }
        
        internal static string RoutinePm_HomePushBar_CanNotHomePushBarChamber {
            get {
                return ResourceManager.GetString("RoutinePm_HomePushBar_CanNotHomePushBarChamber", resourceCulture);
            }
        }
        
        internal static string RoutinePm_HomePushBar_CanNotHomePushBarChamberIn0Seconds {
            get {
                return ResourceManager.GetString("RoutinePm_HomePushBar_CanNotHomePushBarChamberIn0Seconds", resourceCulture);
            }
        }
        
        internal static string RoutinePm_HomePushBar_HomePushBarChamber {
            get {
                return ResourceManager.GetString("RoutinePm_HomePushBar_HomePushBarChamber", resourceCulture);
            }
        }
        
        internal static string RoutinePm_MonitorProcess_SystemInATMCycleModeSkipRecipe {
            get {
                return ResourceManager.GetString("RoutinePm_MonitorProcess_SystemInATMCycleModeSkipRecipe", resourceCulture);
            }
        }
        
        internal static string RoutinePm_MovePushBarUpDown_CanNotMovePushBarChamber0 {
            get {
                return ResourceManager.GetString("RoutinePm_MovePushBarUpDown_CanNotMovePushBarChamber0", resourceCulture);
            }
        }
        
        internal static string RoutinePm_MovePushBarUpDown_CanNotMovePushBarChamber0In1Seconds {
            get {
                return ResourceManager.GetString("RoutinePm_MovePushBarUpDown_CanNotMovePushBarChamber0In1Seconds", resourceCulture);
            }
        }
        
        internal static string RoutinePm_MovePushBarUpDown_MovePushBarChamber0 {
            get {
                return ResourceManager.GetString("RoutinePm_MovePushBarUpDown_MovePushBarChamber0", resourceCulture);
            }
        }
        
        internal static string RoutinePm_MovePushBarUpDown_MovePushBarChamber0AtPosition {
            get {
                return ResourceManager.GetString("RoutinePm_MovePushBarUpDown_MovePushBarChamber0AtPosition", resourceCulture);
            }
        }
        
        internal static string RoutinePm_OpenCloseLid_0Lid {
            get {
                return ResourceManager.GetString("RoutinePm_OpenCloseLid_0Lid", resourceCulture);
            }
        }
        
        internal static string RoutinePm_OpenCloseLid_CanNot0Lid {
            get {
                return ResourceManager.GetString("RoutinePm_OpenCloseLid_CanNot0Lid", resourceCulture);
            }
        }
        
        internal static string RoutinePm_OpenCloseLid_CanNot0LidIn1Seconds {
            get {
                return ResourceManager.GetString("RoutinePm_OpenCloseLid_CanNot0LidIn1Seconds", resourceCulture);
            }
        }
        
        internal static string RoutinePm_OpenCloseLid_Close {
            get {
                return ResourceManager.GetString("RoutinePm_OpenCloseLid_Close", resourceCulture);
            }
        }
        
        internal static string RoutinePm_OpenCloseLid_Open {
            get {
                return ResourceManager.GetString("RoutinePm_OpenCloseLid_Open", resourceCulture);
            }
        }
        
        internal static string RoutinePm_ResetStickSignal_CanNotResetPMStickSignalIn0Seconds {
            get {
                return ResourceManager.GetString("RoutinePm_ResetStickSignal_CanNotResetPMStickSignalIn0Seconds", resourceCulture);
            }
        }
        
        internal static string RoutinePm_ResetStickSignal_ResetPMStickSignal {
            get {
                return ResourceManager.GetString("RoutinePm_ResetStickSignal_ResetPMStickSignal", resourceCulture);
            }
        }
        
        internal static string RoutinePm_RoutinePm_PM {
            get {
                return ResourceManager.GetString("RoutinePm_RoutinePm_PM", resourceCulture);
            }
        }
        
        internal static string RoutinePm_ServoOnPushBar_CanNotServoOnPushBarChamber {
            get {
                return ResourceManager.GetString("RoutinePm_ServoOnPushBar_CanNotServoOnPushBarChamber", resourceCulture);
            }
        }
        
        internal static string RoutinePm_ServoOnPushBar_CanNotServoOnPushBarChamberIn0Seconds {
            get {
                return ResourceManager.GetString("RoutinePm_ServoOnPushBar_CanNotServoOnPushBarChamberIn0Seconds", resourceCulture);
            }
        }
        
        internal static string RoutinePm_ServoOnPushBar_ServoOnPushBarChamber {
            get {
                return ResourceManager.GetString("RoutinePm_ServoOnPushBar_ServoOnPushBarChamber", resourceCulture);
            }
        }
        
        internal static string RoutinePm_StartRecoverError_PMInErrorStatusResetErrorFirst {
            get {
                return ResourceManager.GetString("RoutinePm_StartRecoverError_PMInErrorStatusResetErrorFirst", resourceCulture);
            }
        }
        
        internal static string RoutinePm_VentToAtm_CanNotVentPMToATM {
            get {
                return ResourceManager.GetString("RoutinePm_VentToAtm_CanNotVentPMToATM", resourceCulture);
            }
        }
        
        internal static string RoutinePm_VentToAtm_CanNotVentPMToATMIn0Seconds {
            get {
                return ResourceManager.GetString("RoutinePm_VentToAtm_CanNotVentPMToATMIn0Seconds", resourceCulture);
            }
        }
        
        internal static string RoutinePm_VentToAtm_VentPM {
            get {
                return ResourceManager.GetString("RoutinePm_VentToAtm_VentPM", resourceCulture);
            }
        }
        
        internal static string RoutinePm_WaitProcessed_WaitRecipeFinish {
            get {
                return ResourceManager.GetString("RoutinePm_WaitProcessed_WaitRecipeFinish", resourceCulture);
            }
        }
        
        internal static string RoutinePm_WaitRecoverProcess_CanNotRecoverProcess {
            get {
                return ResourceManager.GetString("RoutinePm_WaitRecoverProcess_CanNotRecoverProcess", resourceCulture);
            }
        }
        
        internal static string RoutinePm_WaitRecoverProcess_WaitPostProcessFinish {
            get {
                return ResourceManager.GetString("RoutinePm_WaitRecoverProcess_WaitPostProcessFinish", resourceCulture);
            }
        }
        
        internal static string RoutinePm_WaitRunRecipe_CanNotStartRunRecipe {
            get {
                return ResourceManager.GetString("RoutinePm_WaitRunRecipe_CanNotStartRunRecipe", resourceCulture);
            }
        }
        
        internal static string RoutinePm_WaitRunRecipe_CanNotStartRunRecipeIn0Seconds {
            get {
                return ResourceManager.GetString("RoutinePm_WaitRunRecipe_CanNotStartRunRecipeIn0Seconds", resourceCulture);
            }
        }
        
        internal static string RoutinePm_WaitRunRecipe_WaitRunningRecipe {
            get {
                return ResourceManager.GetString("RoutinePm_WaitRunRecipe_WaitRunningRecipe", resourceCulture);
            }
        }
        
        internal static string RoutineRailIn_MovePin_CanNotMoveRailInPin0 {
            get {
                return ResourceManager.GetString("RoutineRailIn_MovePin_CanNotMoveRailInPin0", resourceCulture);
            }
        }
        
        internal static string RoutineRailIn_MovePin_CanNotMoveRailInPin0In1Seconds {
            get {
                return ResourceManager.GetString("RoutineRailIn_MovePin_CanNotMoveRailInPin0In1Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineRailIn_MovePin_MoveRailInPin0 {
            get {
                return ResourceManager.GetString("RoutineRailIn_MovePin_MoveRailInPin0", resourceCulture);
            }
        }
        
        internal static string RoutineRailIn_MoveRail_CanNotMoveRailInRail0 {
            get {
                return ResourceManager.GetString("RoutineRailIn_MoveRail_CanNotMoveRailInRail0", resourceCulture);
            }
        }
        
        internal static string RoutineRailIn_MoveRail_CanNotMoveRailInRail0In1Seconds {
            get {
                return ResourceManager.GetString("RoutineRailIn_MoveRail_CanNotMoveRailInRail0In1Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineRailIn_MoveRail_MoveRailInRail0 {
            get {
                return ResourceManager.GetString("RoutineRailIn_MoveRail_MoveRailInRail0", resourceCulture);
            }
        }
        
        internal static string RoutineRailIn_RoutineRailIn_RailIn {
            get {
                return ResourceManager.GetString("RoutineRailIn_RoutineRailIn_RailIn", resourceCulture);
            }
        }
        
        internal static string RoutineRailIn_WaitSubstrateLoaded_CanNotLoadRailInSubstrateIn0Seconds {
            get {
                return ResourceManager.GetString("RoutineRailIn_WaitSubstrateLoaded_CanNotLoadRailInSubstrateIn0Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineRailIn_WaitSubstrateLoaded_WaitRailInSubstrateLoaded {
            get {
                return ResourceManager.GetString("RoutineRailIn_WaitSubstrateLoaded_WaitRailInSubstrateLoaded", resourceCulture);
            }
        }
        
        internal static string RoutineRailIn_WaitSubstrateUnloaded_CanNotUnloadRailInSubstrateIn0Seconds {
            get {
                return ResourceManager.GetString("RoutineRailIn_WaitSubstrateUnloaded_CanNotUnloadRailInSubstrateIn0Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineRailIn_WaitSubstrateUnloaded_WaitRailInSubstrateUnloaded {
            get {
                return ResourceManager.GetString("RoutineRailIn_WaitSubstrateUnloaded_WaitRailInSubstrateUnloaded", resourceCulture);
            }
        }
        
        internal static string RoutineRailOut_CheckNoSubstrate_CheckRailOut0NoSubstrate {
            get {
                return ResourceManager.GetString("RoutineRailOut_CheckNoSubstrate_CheckRailOut0NoSubstrate", resourceCulture);
            }
        }
        
        internal static string RoutineRailOut_CheckNoSubstrate_Railout0HasSubstrate {
            get {
                return ResourceManager.GetString("RoutineRailOut_CheckNoSubstrate_Railout0HasSubstrate", resourceCulture);
            }
        }
        
        internal static string RoutineRailOut_MovePin_CanNotMoveRailOutPin0 {
            get {
                return ResourceManager.GetString("RoutineRailOut_MovePin_CanNotMoveRailOutPin0", resourceCulture);
            }
        }
        
        internal static string RoutineRailOut_MovePin_CanNotMoveRailOutPin0In1Seconds {
            get {
                return ResourceManager.GetString("RoutineRailOut_MovePin_CanNotMoveRailOutPin0In1Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineRailOut_MovePin_MoveRailOutPin0 {
            get {
                return ResourceManager.GetString("RoutineRailOut_MovePin_MoveRailOutPin0", resourceCulture);
            }
        }
        
        internal static string RoutineRailOut_MoveRail_CanNotMoveRailOutRail0 {
            get {
                return ResourceManager.GetString("RoutineRailOut_MoveRail_CanNotMoveRailOutRail0", resourceCulture);
            }
        }
        
        internal static string RoutineRailOut_MoveRail_CanNotMoveRailOutRail0In1Seconds {
            get {
                return ResourceManager.GetString("RoutineRailOut_MoveRail_CanNotMoveRailOutRail0In1Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineRailOut_MoveRail_MoveRailOutRail0 {
            get {
                return ResourceManager.GetString("RoutineRailOut_MoveRail_MoveRailOutRail0", resourceCulture);
            }
        }
        
        internal static string RoutineRailOut_RollRail_0RollRailOut {
            get {
                return ResourceManager.GetString("RoutineRailOut_RollRail_0RollRailOut", resourceCulture);
            }
        }
        
        internal static string RoutineRailOut_RollRail_CanNot0RollRailOut {
            get {
                return ResourceManager.GetString("RoutineRailOut_RollRail_CanNot0RollRailOut", resourceCulture);
            }
        }
        
        internal static string RoutineRailOut_RollRail_CanNot0RollRailOutIn1Seconds {
            get {
                return ResourceManager.GetString("RoutineRailOut_RollRail_CanNot0RollRailOutIn1Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineRailOut_RoutineRailOut_RailOut {
            get {
                return ResourceManager.GetString("RoutineRailOut_RoutineRailOut_RailOut", resourceCulture);
            }
        }
        
        internal static string RoutineRailOut_WaitSubstrateLoaded_CanNotLoadRailOutSubstrateIn0Seconds {
            get {
                return ResourceManager.GetString("RoutineRailOut_WaitSubstrateLoaded_CanNotLoadRailOutSubstrateIn0Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineRailOut_WaitSubstrateLoaded_WaitRailOutSubstrateLoaded {
            get {
                return ResourceManager.GetString("RoutineRailOut_WaitSubstrateLoaded_WaitRailOutSubstrateLoaded", resourceCulture);
            }
        }
        
        internal static string RoutineRailOut_WaitSubstrateUnloaded_CanNotUnloadSubstrateIn0Seconds {
            get {
                return ResourceManager.GetString("RoutineRailOut_WaitSubstrateUnloaded_CanNotUnloadSubstrateIn0Seconds", resourceCulture);
            }
        }
        
        internal static string RoutineRailOut_WaitSubstrateUnloaded_WaitRailOutSubstrateUnloaded {
            get {
                return ResourceManager.GetString("RoutineRailOut_WaitSubstrateUnloaded_WaitRailOutSubstrateUnloaded", resourceCulture);
            }
        }
        
        internal static string RoutineUnitBase_StartInit_StartInit {
            get {
                return ResourceManager.GetString("RoutineUnitBase_StartInit_StartInit", resourceCulture);
            }
        }
        
        internal static string RoutineUnitBase_StartLoad_StartLoad {
            get {
                return ResourceManager.GetString("RoutineUnitBase_StartLoad_StartLoad", resourceCulture);
            }
        }
        
        internal static string RoutineUnitBase_StartPostLoad_StartPostLoad {
            get {
                return ResourceManager.GetString("RoutineUnitBase_StartPostLoad_StartPostLoad", resourceCulture);
            }
        }
        
        internal static string RoutineUnitBase_StartPostUnload_StartPostUnload {
            get {
                return ResourceManager.GetString("RoutineUnitBase_StartPostUnload_StartPostUnload", resourceCulture);
            }
        }
        
        internal static string RoutineUnitBase_StartPrepareLoad_StartPrepareLoad {
            get {
                return ResourceManager.GetString("RoutineUnitBase_StartPrepareLoad_StartPrepareLoad", resourceCulture);
            }
        }
        
        internal static string RoutineUnitBase_StartPrepareUnload_StartPrepareUnload {
            get {
                return ResourceManager.GetString("RoutineUnitBase_StartPrepareUnload_StartPrepareUnload", resourceCulture);
            }
        }
        
        internal static string RoutineUnitBase_StartProcess_StartProcess {
            get {
                return ResourceManager.GetString("RoutineUnitBase_StartProcess_StartProcess", resourceCulture);
            }
        }
        
        internal static string RoutineUnitBase_StartRecoverError_StartRecoverError {
            get {
                return ResourceManager.GetString("RoutineUnitBase_StartRecoverError_StartRecoverError", resourceCulture);
            }
        }
        
        internal static string RoutineUnitBase_StartRecoverStick_StartRecoverStick {
            get {
                return ResourceManager.GetString("RoutineUnitBase_StartRecoverStick_StartRecoverStick", resourceCulture);
            }
        }
        
        internal static string RoutineUnitBase_StartStopTask_StartStopTask {
            get {
                return ResourceManager.GetString("RoutineUnitBase_StartStopTask_StartStopTask", resourceCulture);
            }
        }
        
        internal static string RoutineUnitBase_StartUnload_StartUnload {
            get {
                return ResourceManager.GetString("RoutineUnitBase_StartUnload_StartUnload", resourceCulture);
            }
        }
        
        internal static string RTEntity_EnableDeviceOperation_PlatformInAutoModeCanNotExecute01 {
            get {
                return ResourceManager.GetString("RTEntity_EnableDeviceOperation_PlatformInAutoModeCanNotExecute01", resourceCulture);
            }
        }
        
        internal static string RTEntity_Invoke_ChamberInAutoModeCanNotDo0 {
            get {
                return ResourceManager.GetString("RTEntity_Invoke_ChamberInAutoModeCanNotDo0", resourceCulture);
            }
        }
        
        internal static string RTEntity_Invoke_ErrorDuringReadRecipeFile0 {
            get {
                return ResourceManager.GetString("RTEntity_Invoke_ErrorDuringReadRecipeFile0", resourceCulture);
            }
        }
        
        internal static string RTEntity_Invoke_Invoke0Exception {
            get {
                return ResourceManager.GetString("RTEntity_Invoke_Invoke0Exception", resourceCulture);
            }
        }
        
        internal static string RTEntity_Invoke_Operation01 {
            get {
                return ResourceManager.GetString("RTEntity_Invoke_Operation01", resourceCulture);
            }
        }
        
        internal static string RTEntity_Invoke_RecipeFileContentNotValid0 {
            get {
                return ResourceManager.GetString("RTEntity_Invoke_RecipeFileContentNotValid0", resourceCulture);
            }
        }
        
        internal static string RTEntity_Invoke_RecipeFileNotValid0 {
            get {
                return ResourceManager.GetString("RTEntity_Invoke_RecipeFileNotValid0", resourceCulture);
            }
        }
        
        internal static string RTEntity_Invoke_UndefinedOperation0 {
            get {
                return ResourceManager.GetString("RTEntity_Invoke_UndefinedOperation0", resourceCulture);
            }
        }
        
        internal static string RTLoadModuleFailed {
            get {
                return ResourceManager.GetString("RTLoadModuleFailed", resourceCulture);
            }
        }
        
        internal static string Scheduler_DoInit_SchedulerInitAll {
            get {
                return ResourceManager.GetString("Scheduler_DoInit_SchedulerInitAll", resourceCulture);
            }
        }
        
        internal static string Scheduler_DoInited_SchedulerUnitInited0 {
            get {
                return ResourceManager.GetString("Scheduler_DoInited_SchedulerUnitInited0", resourceCulture);
            }
        }
        
        internal static string Scheduler_DoRun_StartAutoRun {
            get {
                return ResourceManager.GetString("Scheduler_DoRun_StartAutoRun", resourceCulture);
            }
        }
        
        internal static string Scheduler_DoStop_StopAutoRun {
            get {
                return ResourceManager.GetString("Scheduler_DoStop_StopAutoRun", resourceCulture);
            }
        }
        
        internal static string Scheduler_DoTaskStepDone_Line0SubstrateNotMatch {
            get {
                return ResourceManager.GetString("Scheduler_DoTaskStepDone_Line0SubstrateNotMatch", resourceCulture);
            }
        }
        
        internal static string Scheduler_DoTaskStepDone_SchedulerStepDone01Slot2 {
            get {
                return ResourceManager.GetString("Scheduler_DoTaskStepDone_SchedulerStepDone01Slot2", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokeAckError_AckedError {
            get {
                return ResourceManager.GetString("Scheduler_InvokeAckError_AckedError", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokeInitAll_0CanNotInitAllIn1State {
            get {
                return ResourceManager.GetString("Scheduler_InvokeInitAll_0CanNotInitAllIn1State", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokeInitAll_CanNotInitAllUnitRN {
            get {
                return ResourceManager.GetString("Scheduler_InvokeInitAll_CanNotInitAllUnitRN", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokeInitAll_FindSubstrateOnRailIn {
            get {
                return ResourceManager.GetString("Scheduler_InvokeInitAll_FindSubstrateOnRailIn", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokeInitAll_FindSubstrateOnRailOut {
            get {
                return ResourceManager.GetString("Scheduler_InvokeInitAll_FindSubstrateOnRailOut", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokeMagazinePicked_0MagazinePickedFrom1Line2DuringAutoRunning {
            get {
                return ResourceManager.GetString("Scheduler_InvokeMagazinePicked_0MagazinePickedFrom1Line2DuringAutoRunning", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokeMagazinePlaced_0MagazinePlacedAt1Line2DuringAutoRunning {
            get {
                return ResourceManager.GetString("Scheduler_InvokeMagazinePlaced_0MagazinePlacedAt1Line2DuringAutoRunning", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokePauseAutoRun_0CanNotPauseIn1State {
            get {
                return ResourceManager.GetString("Scheduler_InvokePauseAutoRun_0CanNotPauseIn1State", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokeResumeAutoRun_0CanNotResume1InErrorState {
            get {
                return ResourceManager.GetString("Scheduler_InvokeResumeAutoRun_0CanNotResume1InErrorState", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokeResumeAutoRun_0CanNotResumeIn1State {
            get {
                return ResourceManager.GetString("Scheduler_InvokeResumeAutoRun_0CanNotResumeIn1State", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokeSetSchedulerRecipe_0CanNotChangeRecipeDuring1State {
            get {
                return ResourceManager.GetString("Scheduler_InvokeSetSchedulerRecipe_0CanNotChangeRecipeDuring1State", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokeStartAutoRun_0CanNotAutoRunIn1State {
            get {
                return ResourceManager.GetString("Scheduler_InvokeStartAutoRun_0CanNotAutoRunIn1State", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokeStartAutoRun_0In1StatusShouldBeIdleToStartAutoRun {
            get {
                return ResourceManager.GetString("Scheduler_InvokeStartAutoRun_0In1StatusShouldBeIdleToStartAutoRun", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokeStartAutoRun_0NotFoundMagazineAtLoadStationIn {
            get {
                return ResourceManager.GetString("Scheduler_InvokeStartAutoRun_0NotFoundMagazineAtLoadStationIn", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokeStartAutoRun_0NotFoundReceiverMagazineAtLine1 {
            get {
                return ResourceManager.GetString("Scheduler_InvokeStartAutoRun_0NotFoundReceiverMagazineAtLine1", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokeStartAutoRun_0SafeInterlockTriggered {
            get {
                return ResourceManager.GetString("Scheduler_InvokeStartAutoRun_0SafeInterlockTriggered", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokeStartAutoRun_0SelectRecipeBeforeAutoRun {
            get {
                return ResourceManager.GetString("Scheduler_InvokeStartAutoRun_0SelectRecipeBeforeAutoRun", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokeStartAutoRun_CanNotStartAutoRunRN {
            get {
                return ResourceManager.GetString("Scheduler_InvokeStartAutoRun_CanNotStartAutoRunRN", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokeStopAutoRun_0CanNotStopAutoRunIn1State {
            get {
                return ResourceManager.GetString("Scheduler_InvokeStopAutoRun_0CanNotStopAutoRunIn1State", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokeUnitError_ReceiveErrorFrom0ModuleSystemIn1StatusIgnored {
            get {
                return ResourceManager.GetString("Scheduler_InvokeUnitError_ReceiveErrorFrom0ModuleSystemIn1StatusIgnored", resourceCulture);
            }
        }
        
        internal static string Scheduler_InvokeUnitSticking_ReceiveStickFrom0ModuleSystemIn1StatusIgnored {
            get {
                return ResourceManager.GetString("Scheduler_InvokeUnitSticking_ReceiveStickFrom0ModuleSystemIn1StatusIgnored", resourceCulture);
            }
        }
        
        internal static string Scheduler_MonitorRunning_0ErrorSystemChangeToPauseStatusPleasePressResumeToContinueAfterRecoverError {
            get {
                return ResourceManager.GetString("Scheduler_MonitorRunning_0ErrorSystemChangeToPauseStatusPleasePressResumeToContinueAfter" +
                        "RecoverError", resourceCulture);
            }
        }
        
        internal static string Scheduler_MonitorRunning_SchedulerJobFinished {
            get {
                return ResourceManager.GetString("Scheduler_MonitorRunning_SchedulerJobFinished", resourceCulture);
            }
        }
        
        internal static string Scheduler_MonitorRunning_SchedulerReadyForRunSlot0 {
            get {
                return ResourceManager.GetString("Scheduler_MonitorRunning_SchedulerReadyForRunSlot0", resourceCulture);
            }
        }
        
        internal static string Scheduler_MonitorRunning_SchedulerSlot0HasNoSubstrateAndFinished {
            get {
                return ResourceManager.GetString("Scheduler_MonitorRunning_SchedulerSlot0HasNoSubstrateAndFinished", resourceCulture);
            }
        }
        
        internal static string Scheduler_MonitorRunning_SchedulerSlot0IsFinished {
            get {
                return ResourceManager.GetString("Scheduler_MonitorRunning_SchedulerSlot0IsFinished", resourceCulture);
            }
        }
        
        internal static string Scheduler_MonitorRunning_SchedulerStepBegin01Slot2 {
            get {
                return ResourceManager.GetString("Scheduler_MonitorRunning_SchedulerStepBegin01Slot2", resourceCulture);
            }
        }
        
        internal static string Scheduler_MonitorRunning_System {
            get {
                return ResourceManager.GetString("Scheduler_MonitorRunning_System", resourceCulture);
            }
        }
        
        internal static string SchedulerUnitBase_FsmDoInit_Doing01 {
            get {
                return ResourceManager.GetString("SchedulerUnitBase_FsmDoInit_Doing01", resourceCulture);
            }
        }
        
        internal static string SchedulerUnitBase_FsmDoInit_FailedStart01 {
            get {
                return ResourceManager.GetString("SchedulerUnitBase_FsmDoInit_FailedStart01", resourceCulture);
            }
        }
        
        internal static string SchedulerUnitBase_FsmDoPrepareLoad_Doing01Slot23 {
            get {
                return ResourceManager.GetString("SchedulerUnitBase_FsmDoPrepareLoad_Doing01Slot23", resourceCulture);
            }
        }
        
        internal static string SchedulerUnitBase_FsmDoPrepareUnload_Doing012 {
            get {
                return ResourceManager.GetString("SchedulerUnitBase_FsmDoPrepareUnload_Doing012", resourceCulture);
            }
        }
        
        internal static string SchedulerUnitBase_FsmDoProcess_Doing0123 {
            get {
                return ResourceManager.GetString("SchedulerUnitBase_FsmDoProcess_Doing0123", resourceCulture);
            }
        }
        
        internal static string SchedulerUnitBase_FsmDoRecoverError_Doing01Slot2 {
            get {
                return ResourceManager.GetString("SchedulerUnitBase_FsmDoRecoverError_Doing01Slot2", resourceCulture);
            }
        }
        
        internal static string SchedulerUnitBase_PostMessage_0In1StateCanNotDo2 {
            get {
                return ResourceManager.GetString("SchedulerUnitBase_PostMessage_0In1StateCanNotDo2", resourceCulture);
            }
        }
        
        internal static string SchedulerUnitBase_SubstrateExistStatus_LineSubstrate0123 {
            get {
                return ResourceManager.GetString("SchedulerUnitBase_SubstrateExistStatus_LineSubstrate0123", resourceCulture);
            }
        }
        
        internal static string SCManager_SetItemValue_0SetpointShouldBeIn1And2SettingValue3IsNotValid {
            get {
                return ResourceManager.GetString("SCManager_SetItemValue_0SetpointShouldBeIn1And2SettingValue3IsNotValid", resourceCulture);
            }
        }
        
        internal static string SetMaterialCleared {
            get {
                return ResourceManager.GetString("SetMaterialCleared", resourceCulture);
            }
        }
        
        internal static string SetTMRecipeUploaded {
            get {
                return ResourceManager.GetString("SetTMRecipeUploaded", resourceCulture);
            }
        }
        
        internal static string StopCoolingRoutine_Monitor_CloseElectrodeCoolingWaterValve {
            get {
                return ResourceManager.GetString("StopCoolingRoutine_Monitor_CloseElectrodeCoolingWaterValve", resourceCulture);
            }
        }
        
        internal static string StopCoolingRoutine_Monitor_StopCoolingCompleted {
            get {
                return ResourceManager.GetString("StopCoolingRoutine_Monitor_StopCoolingCompleted", resourceCulture);
            }
        }
        
        internal static string StopGasFlowRoutine_Monitor_CloseValveAndStopMfc {
            get {
                return ResourceManager.GetString("StopGasFlowRoutine_Monitor_CloseValveAndStopMfc", resourceCulture);
            }
        }
        
        internal static string StopGasFlowRoutine_Monitor_StopGasFlowCompleted {
            get {
                return ResourceManager.GetString("StopGasFlowRoutine_Monitor_StopGasFlowCompleted", resourceCulture);
            }
        }
        
        internal static string StopGasFlowRoutine_StopGasFlowRoutine_StopGasFlow {
            get {
                return ResourceManager.GetString("StopGasFlowRoutine_StopGasFlowRoutine_StopGasFlow", resourceCulture);
            }
        }
        
        internal static string StopPumpRoutine_Monitor_CheckIfTheGasStoppedFlowing {
            get {
                return ResourceManager.GetString("StopPumpRoutine_Monitor_CheckIfTheGasStoppedFlowing", resourceCulture);
            }
        }
        
        internal static string StopPumpRoutine_Monitor_CheckIfTheRfIsOn {
            get {
                return ResourceManager.GetString("StopPumpRoutine_Monitor_CheckIfTheRfIsOn", resourceCulture);
            }
        }
        
        internal static string StopPumpRoutine_Monitor_ClosePumpValve {
            get {
                return ResourceManager.GetString("StopPumpRoutine_Monitor_ClosePumpValve", resourceCulture);
            }
        }
        
        internal static string StopPumpRoutine_Monitor_StopPumpingCompleted {
            get {
                return ResourceManager.GetString("StopPumpRoutine_Monitor_StopPumpingCompleted", resourceCulture);
            }
        }
        
        internal static string StopPumpRoutine_StopPumpRoutine_StopPump {
            get {
                return ResourceManager.GetString("StopPumpRoutine_StopPumpRoutine_StopPump", resourceCulture);
            }
        }
        
        internal static string TMRecipeNotSelected {
            get {
                return ResourceManager.GetString("TMRecipeNotSelected", resourceCulture);
            }
        }
        
        internal static string TmRecoveredRoutine_ResetError_CanNotClearTMErrorIn0Seconds {
            get {
                return ResourceManager.GetString("TmRecoveredRoutine_ResetError_CanNotClearTMErrorIn0Seconds", resourceCulture);
            }
        }
        
        internal static string TmRecoveredRoutine_ResetError_ResetTmError {
            get {
                return ResourceManager.GetString("TmRecoveredRoutine_ResetError_ResetTmError", resourceCulture);
            }
        }
        
        internal static string TmRecoveredRoutine_StartRun_CanNotStartAutoRunningTransferPlatformIn0Seconds {
            get {
                return ResourceManager.GetString("TmRecoveredRoutine_StartRun_CanNotStartAutoRunningTransferPlatformIn0Seconds", resourceCulture);
            }
        }
        
        internal static string TmRecoveredRoutine_StartRun_TMStartRun {
            get {
                return ResourceManager.GetString("TmRecoveredRoutine_StartRun_TMStartRun", resourceCulture);
            }
        }
        
        internal static string TmRecoveredRoutine_TmRecoveredRoutine_TMRecoveredRoutine {
            get {
                return ResourceManager.GetString("TmRecoveredRoutine_TmRecoveredRoutine_TMRecoveredRoutine", resourceCulture);
            }
        }
        
        internal static string TSINEntranceStickingAlarm {
            get {
                return ResourceManager.GetString("TSINEntranceStickingAlarm", resourceCulture);
            }
        }
        
        internal static string TSINExitStickingAlarm {
            get {
                return ResourceManager.GetString("TSINExitStickingAlarm", resourceCulture);
            }
        }
        
        internal static string TSOUTEntranceStickingAlarm {
            get {
                return ResourceManager.GetString("TSOUTEntranceStickingAlarm", resourceCulture);
            }
        }
        
        internal static string TSOUTExitStickingAlarm {
            get {
                return ResourceManager.GetString("TSOUTExitStickingAlarm", resourceCulture);
            }
        }
        
        internal static string UnconfirmedClearedCanNotAutoRun {
            get {
                return ResourceManager.GetString("UnconfirmedClearedCanNotAutoRun", resourceCulture);
            }
        }
        
        internal static string VentRountine_Monitor_CheckSensor {
            get {
                return ResourceManager.GetString("VentRountine_Monitor_CheckSensor", resourceCulture);
            }
        }
        
        internal static string VentRountine_Monitor_CloseAllTheValve {
            get {
                return ResourceManager.GetString("VentRountine_Monitor_CloseAllTheValve", resourceCulture);
            }
        }
        
        internal static string VentRountine_Monitor_PumpingCloseValve {
            get {
                return ResourceManager.GetString("VentRountine_Monitor_PumpingCloseValve", resourceCulture);
            }
        }
        
        internal static string VentRountine_Monitor_PumpingOpenValve {
            get {
                return ResourceManager.GetString("VentRountine_Monitor_PumpingOpenValve", resourceCulture);
            }
        }
        
        internal static string VentRountine_Monitor_Vent0Seconds {
            get {
                return ResourceManager.GetString("VentRountine_Monitor_Vent0Seconds", resourceCulture);
            }
        }
        
        internal static string VentRountine_Monitor_VentCompleted {
            get {
                return ResourceManager.GetString("VentRountine_Monitor_VentCompleted", resourceCulture);
            }
        }
        
        internal static string VentRountine_Monitor_VentDelay0SecondsBeforeOpenVentValve {
            get {
                return ResourceManager.GetString("VentRountine_Monitor_VentDelay0SecondsBeforeOpenVentValve", resourceCulture);
            }
        }
        
        internal static string VentRountine_Monitor_VentValve {
            get {
                return ResourceManager.GetString("VentRountine_Monitor_VentValve", resourceCulture);
            }
        }
        
        internal static string VentRountine_VentRountine_Vent {
            get {
                return ResourceManager.GetString("VentRountine_VentRountine_Vent", resourceCulture);
            }
        }
        
        internal static string YASKAWACpuBatteryAlarm {
            get {
                return ResourceManager.GetString("YASKAWACpuBatteryAlarm", resourceCulture);
            }
        }
    }
}
