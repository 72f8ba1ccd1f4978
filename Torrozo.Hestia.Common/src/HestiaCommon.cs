/*
 * Defines the shared enumerations for modules, leak-check results and modes, the PM, TM, job and
 * scheduler states, RT operations, state-data keys, motor positions, TM recipe items and devices.
 * Several enums end with alias members that reuse an existing value, so an alias is the same state
 * or operation, not a new one. Only ModuleName and LeakCheckStatus carry data-contract attributes
 * for serialization. Every other enum relies on positional values, so the order of members fixes
 * their integers.
 */
using System;

namespace Torrozo.Hestia.Common
{
    /// <summary>
    /// With DataContract applied, only members marked EnumMember are serialized, so a new member
    /// added without the attribute fails when serialized. Values run by position from System = 0 to
    /// TransferModule = 17, and inserting a member shifts every later value.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public enum ModuleName
    {
        [System.Runtime.Serialization.EnumMember]
        System,
        [System.Runtime.Serialization.EnumMember]
        Chamber,
        [System.Runtime.Serialization.EnumMember]
        Platform,
        [System.Runtime.Serialization.EnumMember]
        App,
        [System.Runtime.Serialization.EnumMember]
        ChamberPlatform,
        [System.Runtime.Serialization.EnumMember]
        FA,
        [System.Runtime.Serialization.EnumMember]
        FM,
        [System.Runtime.Serialization.EnumMember]
        LLA,
        [System.Runtime.Serialization.EnumMember]
        LoadRobot,
        [System.Runtime.Serialization.EnumMember]
        MaterialTracking,
        [System.Runtime.Serialization.EnumMember]
        PM,
        [System.Runtime.Serialization.EnumMember]
        PM1,
        [System.Runtime.Serialization.EnumMember]
        PMA,
        [System.Runtime.Serialization.EnumMember]
        PMC,
        [System.Runtime.Serialization.EnumMember]
        Process,
        [System.Runtime.Serialization.EnumMember]
        RT,
        [System.Runtime.Serialization.EnumMember]
        TM,
        [System.Runtime.Serialization.EnumMember]
        TransferModule
    }

    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public enum LeakCheckStatus
    {
        /// <summary>
        /// Failed is 0, so a default or never-assigned LeakCheckStatus reads as Failed.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Failed,
        [System.Runtime.Serialization.EnumMember]
        Aborted,
        [System.Runtime.Serialization.EnumMember]
        Succeed,
        // names used by the RT
        [System.Runtime.Serialization.EnumMember]
        Pass = Succeed,
        /// <summary>
        /// A member added after this line would take Aborted + 1 = 2 and collide with Succeed,
        /// unless it is given an explicit value.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Abort = Aborted
    }

    public enum LeakCheckMode
    {
        /// <summary>
        /// ChamberOnly is 0, so it is the default mode, and Chamber below is the same value.
        /// </summary>
        ChamberOnly,
        ChamberAndGasLine,
        // name used by the UI
        Chamber = ChamberOnly
    }

    public enum PMState
    {
        /// <summary>
        /// Values are positional: Init = 0, Idle = 1, RfPowering = 10, LeakCheck = 20, Error = 21.
        /// </summary>
        Init, Idle, Vent, Feed, Pumping, StopPumping, GasFlowing, StopGasFlowing, Cooling, StopCooling, RfPowering,
        CyclePurge, LinePump, TankPump, ContainerPump, LoadProcessRecipe, ProcessHighVac, PreProcess, Processing, PostProcess, LeakCheck, Error,
        /// <summary>
        /// IdleToVacuum = 22 is the last distinct state. New states belong above the alias line,
        /// because a member placed after PMIdle = Idle would continue at 2 and equal Vent.
        /// </summary>
        IdleToVacuum,
        // names used by the RT and UI for the states above
        Venting = Vent, PowerOn = RfPowering, RunRecipeLoading = LoadProcessRecipe, Process = Processing, PMIdle = Idle
    }

    public enum TMState
    {
        /// <summary>
        /// Init = 0 is the default TMState, and Initializing is the same value. Scanning is 7 and
        /// WaitingHost is 8, each also reachable under an RT alias.
        /// </summary>
        Init, Manual, ManualError, AutoIdle, AutoIdleError, AutoRunning, AutoRunError, Scanning, WaitingHost, ReceivedResponse,
        Recipe, Maintanence, FaRecipe,
        // names used by the RT for the states above
        AutoRunning_Scanning = Scanning, AutoRunning_Hosting = WaitingHost, Initializing = Init
    }

    public enum JobState
    {
        /// <summary>
        /// AutoIdle is 2 and has two aliases, Auto and IDLE, so value 2 may print as any of the
        /// three names. Running equals AutoRunning, which is 4.
        /// </summary>
        Manual, PrepareAuto, AutoIdle, PrepareAutoRun, AutoRunning, AutoIdleError, AutoRunningError,
        Error,
        // names used by the RT for the states above
        Auto = AutoIdle, Running = AutoRunning, IDLE = AutoIdle
    }

    public enum JobUnitState
    {
        Idle, Loading, Processing, Unloading,
        /// <summary>
        /// Start is 4, after Unloading = 3, and has no alias.
        /// </summary>
        Start
    }

    public enum ChamberPlatformState
    {
        /// <summary>
        /// Offline is 0 and so is the default. Error equals OnlineProcessError, which is 3.
        /// </summary>
        Offline, OnlineWaitLoad, OnlineProcess, OnlineProcessError,
        // name used by the RT
        Error = OnlineProcessError
    }

    public enum SchedulerUnitState
    {
        /// <summary>
        /// All 26 states take positional values from Uninit = 0, and there are no aliases, so each
        /// name has its own value.
        /// </summary>
        Uninit, Idle, Error, UnloadPreparing, UnloadPrepared, Unloading, Unloaded, PostUnloading, LoadPreparing, LoadPrepared,
        Loading, Loaded, PostLoading, PostLoaded, Processing, Processed, Stopping, Running, Paused, InitAll, Initializing,
        StickRecovering, Sticked, StickAcked, ErrorRecovering, ErrorAcked
    }

    public enum RtOperation
    {
        /// <summary>
        /// DeviceOperation is 0, so a default RtOperation is DeviceOperation. DEVICE_CMD and Set
        /// are the same value.
        /// </summary>
        DeviceOperation, Pump, StopPump, GasFlow, StopGasFlow, Cooling, StopCooling, RfPower, Vent, Purge, Abort,
        SetConfig, SetHardwareConfig, RunRecipe, SkipCurrentStep, ResumeRecipe, AbortRecipe, Reset, LeakCheck,
        DeleteLeakCheck, SwitchOffBuzzer, SwitchOnBuzzerAndRed, SaveMagazineType, SetCurrentRecipe, PushBarInRetract,
        PushBarInExtend, CreateMagazine, DeleteMagazine, EditMagazine, StartAutoRun, StopAutoRun, PauseAutoRun,
        ResumeAutoRun, InitAll, AckError, TmRun, TmStop, PmAuto, PmManual, PmOnline, PmOffline, JobAuto, JobManual,
        JobRun, JobStop, JobAbort, JobPmLoadRecipe, JobTmLoadRecipe, JobTmRun, JobTmStop, JobPmOnline, JobPmOffline,
        JobPmProcessDone, JobTmRecovered, RecoverProcessError,
        // names used by the RT and UI for the operations above; RTEntity subscribes every name
        DEVICE_CMD = DeviceOperation, Set = DeviceOperation, PumpDown = Pump, StopPumpDown = StopPump,
        /// <summary>
        /// LeakCheckAbort equals Abort, the general abort operation, so the two cannot be told
        /// apart by value.
        /// </summary>
        CyclePurge = Purge, LeakCheckAbort = Abort, UpdateSC = SetConfig, RecipeSkipStep = SkipCurrentStep,
        RecipeResume = ResumeRecipe, RecipeAbort = AbortRecipe, MCMD_RESET = Reset, DeleteLeakCheckResult = DeleteLeakCheck,
        /// <summary>
        /// Auto and Manual map to PmAuto and PmManual, not to JobAuto or JobManual.
        /// </summary>
        BuzzerOff = SwitchOffBuzzer, BuzzerOn = SwitchOnBuzzerAndRed, Auto = PmAuto, Manual = PmManual,
        JobTmRecoveredRun = JobTmRecovered
    }

    /// <summary>
    /// Keys have no explicit values. Any code that stores or sends them as integers would see every
    /// later key shift if one were inserted or removed, so new keys go at the end.
    /// </summary>
    public enum StateData
    {
        RecipeProcessTime,
        RecipeStepNo,
        RecipeStepMode,
        RecipeName,
        RecipeBaseName,
        RecipeStepTimeElapsed,
        RecipeStepTimeSetPoint,
        RecipeStepRfTimeSetPoint,
        RecipeStepElectrodeTemp,
        RfTimeElapsed,
        PumpTime,
        PMState,
        TMState,
        IsAutoMode,
        IsPmOnline,
        IsTmOnline,
        PMJobState,
        TMJobState,
        PmPlatformState,
        JobState,
        JobTmRecipe,
        JobPmRecipe,
        JobStartTime,
        JobStopTime,
        JobProcessCount,
        IsPumpingOkForProcess,
        IsCoolingOkForProcess,
        IsGasFlowingOkForProcess,
        IsRfPowering,
        TotalCycle,
        ProcessStatus,
        AlarmEvent,
        LeakCheckElapseTime,
        DataLogName,
        LotName,
        CurrentMagazineType,
        SchedulerRecipe,
        SchedulerState,
        SchedulerLoadStationInSubstrate,
        SchedulerRailInSubstrate,
        SchedulerPmSubstrate,
        SchedulerRailOutSubstrate,
        SchedulerLoadStationOutSubstrate,
        LoadStationInState,
        RailInState,
        PMTransferState,
        RailOutState,
        LoadStationOutState,
        /// <summary>
        /// Magazine keys come in runs of four, numbered 1 to 4, for each station. Within a run the
        /// values are consecutive, so MagazineRailIn3 is two above MagazineRailIn1.
        /// </summary>
        MagazineLoadStationIn1,
        MagazineLoadStationIn2,
        MagazineLoadStationIn3,
        MagazineLoadStationIn4,
        MagazineRailIn1,
        MagazineRailIn2,
        MagazineRailIn3,
        MagazineRailIn4,
        MagazinePM1,
        MagazinePM2,
        MagazinePM3,
        MagazinePM4,
        MagazineRailOut1,
        MagazineRailOut2,
        MagazineRailOut3,
        MagazineRailOut4,
        MagazineLoadStationOut1,
        MagazineLoadStationOut2,
        MagazineLoadStationOut3,
        MagazineLoadStationOut4,
        IsRailInRolling,
        IsRailOutRolling,
        LoadStationInPosition,
        PushBarInPosition,
        PushBarChamberPosition,
        LoadStationOutPosition,
        AlarmStatus,
        CurStepIndex,
        CurStepMode,
        CurrentRecipeRun,
        ElectrodeTemperature,
        IsCoolingOk,
        IsGasFlowOk,
        IsOnlineMode,
        IsPumpingOk,
        LeakCheckTime,
        LotId,
        RecipeRemainRFTime,
        RecipeRemainTime,
        RecipeRunTime,
        RecipeRunningTime,
        RunRecipe,
        State,
        TotalRepeatCountRecipe,
        JobPm,
        JobTm,
        JobPmProcessedCount,
        StartTime,
        StopTime,
        JobJobState,
        MagazineType,
        MagazineFM1,
        MagazineFM2,
        MagazineFM3,
        MagazineFM4,
        MagazineTM1,
        MagazineTM2,
        MagazineTM3,
        MagazineTM4,
        MagazinePM1FM1,
        MagazinePM1FM2,
        MagazinePM1FM3,
        MagazinePM1FM4,
        MagazinePM1TM1,
        MagazinePM1TM2,
        MagazinePM1TM3,
        MagazinePM1TM4,
        MagazinePM2FM1,
        MagazinePM2FM2,
        MagazinePM2FM3,
        MagazinePM2FM4,
        PMStageState,
        TMStageState,
        StateMachine,
        PMStatus
    }

    /// <summary>
    /// Positions are positional enum values from PushBarInLeft = 0 to LoadZPositionACalibration1Out
    /// = 18. Reordering them changes the integer behind each name.
    /// </summary>
    public enum MotorPosition
    {
        PushBarInLeft,
        PushBarInRight,
        LoadStationInSlot1,
        LoadStationInSlot2,
        LoadStationInTotalLayer,
        LoadStationInPitch,
        PushBarChamberLeft,
        PushBarChamberChamber,
        PushBarChamberRight,
        LoadStationOutSlot1,
        LoadStationOutSlot2,
        LoadStationOutTotalLayer,
        LoadStationOutPitch,
        LoadMotorCountIn,
        LoadMotorCountOut,
        LoadMotorPositionInVGap,
        LoadMotorPositionOutVGap,
        LoadZPositionACalibration1In,
        LoadZPositionACalibration1Out
    }

    /// <summary>
    /// The trailing comma after the last item is allowed and adds no member. Values run from 0 to
    /// 15 in declaration order.
    /// </summary>
    public enum TmRecipeItem
    {
        AO_PB_CHB_Motor_Initial_place,
        AO_PB_CHB_Motor_push_in__place,
        AO_PB_CHB_Motor_push_out__place,
        AO_LS_IN_Motor_Initial_place,
        AO_LS_IN_Motor_work_place,
        AO_Product_margin,
        AO_LS_out__first_floor_position,
        AO_LS_in__first_floor_position,
        AO_Product_width,
        AO_Product_length,
        AO_Product_floor_space,
        AO_Product_number_of_plies,
        AO_PB_CHB__scan_position,
        AO_Replace_the_box_time,
        AO_Box_width,
        AO_Concave_depth_of_box_bottom,
    }

    /// <summary>
    /// Blank lines group the devices but do not reset the count. For example, ValveMfc1 = 0,
    /// PressureMeterChamber = 11 and MainPump = 12.
    /// </summary>
    public enum HestiaDevice
    {
        ValveMfc1,
        ValveMfc2,
        ValveMfc3,
        ValveMfc4,
        ValveChamberPurge,
        ValveChamberPump,
        ValveChamberVent,
        MfcGas1,
        MfcGas2,
        MfcGas3,
        MfcGas4,
        PressureMeterChamber,

        MainPump,
        Rf,
        PressureControl,
        HeartbeatPm,
        HeartbeatTm,
        SignalTowerRedLight,
        SignalTowerYellowLight,
        SignalTowerGreenLight,
        SignalTowerBuzzer,
        SensorCdaPressure,
        SensorChamberDoorCloseInterlock,
        SensorCylinderExtend,
        SensorCylinderRetract,
        SensorRailInLeft4,
        SensorRailInRight4,
        SensorRailInLeft3,
        SensorRailInRight3,
        SensorRailInLeft2,
        SensorRailInRight2,
        SensorRailInLeft1,
        SensorRailInRight1,
        SensorLoadStationInMagazine4,
        SensorLoadStationInMagazine3,
        SensorLoadStationInMagazine2,
        SensorLoadStationInMagazine1,
        SensorRailOutLeft4,
        SensorRailOutStop4,
        SensorRailOutRight4,
        SensorRailOutLeft3,
        SensorRailOutStop3,
        SensorRailOutRight3,
        SensorRailOutLeft2,
        SensorRailOutStop2,
        SensorRailOutRight2,
        SensorRailOutLeft1,
        SensorRailOutStop1,
        SensorRailOutRight1,
        SensorLoadStationOutMagazine4,
        SensorLoadStationOutMagazine3,
        SensorLoadStationOutMagazine2,
        SensorLoadStationOutMagazine1,
        SensorTransferEmo,
        SensorSafeDoorInterlock,
        SensorPushBarOutSticking,
        SensorPushBarInSticking,
        SensorPushBarChamberSticking,
        EmoSystem,
        ResetPlcSignal,
        StatisticsRfOnTime,
        StatisticsPumpOnTime,
        SignalTower,
        PlcDateTime,
        ChamberLid,
        TrigMotorRailIn,
        TrigMotorRailOut,

        RailInUpDown,
        RailInLeftRight,
        RailOutUpDown,
        RailOutLeftRight,
        PushBarChamberUpDown,
        PushBarOutUpDown,
        PushBarOutLeftRight,
        MotorPushBarIn,
        MotorLoadStationIn,
        MotorPushBarChamber,
        MotorLoadStationOut,

        /// <summary>
        /// The platform and system entries continue the same count after the motors, so adding a
        /// device anywhere above shifts their values.
        /// </summary>
        TransferPlatform,
        PmPlatform,
        System,
    }
}
