/*
 * Supplies string constants that name settings. Each value spells its own identifier exactly, so
 * "System_Language" holds "System_Language". The text before the first underscore sorts a name
 * into a group: TransferConfig, System, BarcodeConfig, RfConfig, GasLineConfig, VaporLineConfig,
 * PressureControlConfig, ProcessConfig or CoolingConfig. The class has no methods and no mutable
 * state. Callers refer to a constant instead of repeating the literal text. Because the members
 * are const, the compiler copies their values into each assembly that uses them, so changing a
 * value takes effect only after those assemblies are rebuilt.
 */
namespace Torrozo.Core.RT.SCCore
{
    /// <summary>
    /// Const fields are implicitly static, so members are read as SCName.Name without an instance.
    /// Identifiers are unique within the class and each value equals its identifier, so no two
    /// constants share a value. That means a switch over these strings cannot get duplicate case
    /// labels from this class.
    /// </summary>
    public class SCName
    {
		#region Transfer
		/// <summary>
		/// The group prefix is part of the stored text. Anything matching on a value needs the full
		/// "TransferConfig_InitAllTimeout", not only "InitAllTimeout".
		/// </summary>
		public const string TransferConfig_InitAllTimeout = "TransferConfig_InitAllTimeout";
		/// <summary>
		/// The up/down and left/right cylinder moves each have their own timeout name, so the two
		/// directions can be configured independently rather than sharing one value.
		/// </summary>
		public const string TransferConfig_UpDownCylinderMoveTimeout = "TransferConfig_UpDownCylinderMoveTimeout";
		public const string TransferConfig_LeftRightCylinderMoveTimeout = "TransferConfig_LeftRightCylinderMoveTimeout";
		/// <summary>
		/// Box arrival and material arrival are separate names, so the wait for a box and the wait
		/// for the material inside it are distinct settings.
		/// </summary>
		public const string TransferConfig_BoxArriveTimeout = "TransferConfig_BoxArriveTimeout";
		public const string TransferConfig_MaterialArriveTimeout = "TransferConfig_MaterialArriveTimeout";
		
		/// <summary>
		/// Entrance and exit each get their own stick timeout name. The pair mirrors the arrival
		/// pair above: one name per location rather than one shared value.
		/// </summary>
		public const string TransferConfig_EntranceStickTimeout = "TransferConfig_EntranceStickTimeout";
		public const string TransferConfig_ExitStickTimeout = "TransferConfig_ExitStickTimeout";
		//推杆
		public const string TransferConfig_MotorPushBarInAcceleration = "TransferConfig_MotorPushBarInAcceleration";
		/// <summary>
		/// This is the first of four motor blocks: PushBarIn here, then LoadStationIn,
		/// PushBarChamber and LoadStationOut. Each block uses the pattern TransferConfig_Motor +
		/// motor + suffix. The PushBar blocks have 16 suffixes and the LoadStation blocks have 15,
		/// since only the PushBar blocks carry SafePosition.
		/// </summary>
		public const string TransferConfig_MotorPushBarInDeceleration = "TransferConfig_MotorPushBarInDeceleration";
		public const string TransferConfig_MotorPushBarInStartFrequency = "TransferConfig_MotorPushBarInStartFrequency";
		/// <summary>
		/// Servo speed, manual speed and, further down, origin speed are three separate
		/// "Default…Speed" names per motor, so each motion mode can have its own default.
		/// </summary>
		public const string TransferConfig_MotorPushBarInDefaultServoSpeed = "TransferConfig_MotorPushBarInDefaultServoSpeed";
		public const string TransferConfig_MotorPushBarInDefaultManualSpeed = "TransferConfig_MotorPushBarInDefaultManualSpeed";
		/// <summary>
		/// Five timeout names per motor (servo on, move, stop, reset alarm, home) cover each motor
		/// command separately, so a slow homing limit does not also loosen the limit for an
		/// ordinary move.
		/// </summary>
		public const string TransferConfig_MotorPushBarInServoOnTimeout = "TransferConfig_MotorPushBarInServoOnTimeout";
		public const string TransferConfig_MotorPushBarInMoveTimeout = "TransferConfig_MotorPushBarInMoveTimeout";
		public const string TransferConfig_MotorPushBarInStopTimeout = "TransferConfig_MotorPushBarInStopTimeout";
		public const string TransferConfig_MotorPushBarInResetAlarmTimeout = "TransferConfig_MotorPushBarInResetAlarmTimeout";
		public const string TransferConfig_MotorPushBarInHomeTimeout = "TransferConfig_MotorPushBarInHomeTimeout";
		/// <summary>
		/// Ccw and Cw limit positions form a pair naming the two ends of travel for this motor.
		/// Both ends need a name, because either direction can be checked on its own.
		/// </summary>
		public const string TransferConfig_MotorPushBarInCcwLimitPosition = "TransferConfig_MotorPushBarInCcwLimitPosition";
		public const string TransferConfig_MotorPushBarInCwLimitPosition = "TransferConfig_MotorPushBarInCwLimitPosition";
		/// <summary>
		/// SafePosition is one of the 16 PushBarIn suffixes. Of the four motor blocks, only
		/// PushBarIn and PushBarChamber declare it.
		/// </summary>
		public const string TransferConfig_MotorPushBarInSafePosition = "TransferConfig_MotorPushBarInSafePosition";
		public const string TransferConfig_MotorPushBarInDefaultOriginSpeed = "TransferConfig_MotorPushBarInDefaultOriginSpeed";
		/// <summary>
		/// AccDecTime is its own name alongside the separate Acceleration and Deceleration names
		/// above, so a motor block exposes both forms.
		/// </summary>
		public const string TransferConfig_MotorPushBarInAccDecTime = "TransferConfig_MotorPushBarInAccDecTime";
        /// <summary>
        /// CorrectionValue closes each motor block. Adding a new per-motor suffix means declaring
        /// one constant in each of the four blocks if every motor is to have it.
        /// </summary>
        public const string TransferConfig_MotorPushBarInCorrectionValue = "TransferConfig_MotorPushBarInCorrectionValue";
        //大台
		public const string TransferConfig_MotorLoadStationInAcceleration = "TransferConfig_MotorLoadStationInAcceleration";
		/// <summary>
		/// The LoadStationIn block repeats the PushBarIn suffix list, except for SafePosition.
		/// Because "In" and "Out" are part of the text, the inbound and outbound stations have
		/// fully separate names.
		/// </summary>
		public const string TransferConfig_MotorLoadStationInDeceleration = "TransferConfig_MotorLoadStationInDeceleration";
		public const string TransferConfig_MotorLoadStationInStartFrequency = "TransferConfig_MotorLoadStationInStartFrequency";
		public const string TransferConfig_MotorLoadStationInDefaultServoSpeed = "TransferConfig_MotorLoadStationInDefaultServoSpeed";
		public const string TransferConfig_MotorLoadStationInDefaultManualSpeed = "TransferConfig_MotorLoadStationInDefaultManualSpeed";
		public const string TransferConfig_MotorLoadStationInServoOnTimeout = "TransferConfig_MotorLoadStationInServoOnTimeout";
		public const string TransferConfig_MotorLoadStationInMoveTimeout = "TransferConfig_MotorLoadStationInMoveTimeout";
		public const string TransferConfig_MotorLoadStationInStopTimeout = "TransferConfig_MotorLoadStationInStopTimeout";
		public const string TransferConfig_MotorLoadStationInResetAlarmTimeout = "TransferConfig_MotorLoadStationInResetAlarmTimeout";
		/// <summary>
		/// As in the other blocks, HomeTimeout is kept apart from DefaultOriginSpeed further down,
		/// so one name covers how long homing may take and the other its speed.
		/// </summary>
		public const string TransferConfig_MotorLoadStationInHomeTimeout = "TransferConfig_MotorLoadStationInHomeTimeout";
		public const string TransferConfig_MotorLoadStationInCcwLimitPosition = "TransferConfig_MotorLoadStationInCcwLimitPosition";
		public const string TransferConfig_MotorLoadStationInCwLimitPosition = "TransferConfig_MotorLoadStationInCwLimitPosition";
		public const string TransferConfig_MotorLoadStationInDefaultOriginSpeed = "TransferConfig_MotorLoadStationInDefaultOriginSpeed";
		public const string TransferConfig_MotorLoadStationInAccDecTime = "TransferConfig_MotorLoadStationInAccDecTime";
        /// <summary>
        /// This ends the 15 LoadStationIn names. The next block changes the motor part of the name
        /// to PushBarChamber while keeping the same suffixes.
        /// </summary>
        public const string TransferConfig_MotorLoadStationInCorrectionValue = "TransferConfig_MotorLoadStationInCorrectionValue";

        //推杆
        public const string TransferConfig_MotorPushBarChamberAcceleration = "TransferConfig_MotorPushBarChamberAcceleration";
		/// <summary>
		/// PushBarChamber follows the PushBarIn pattern with all 16 suffixes. The motor part of the
		/// text differs only in "Chamber" versus "In", so similar-looking names belong to different
		/// motors.
		/// </summary>
		public const string TransferConfig_MotorPushBarChamberDeceleration = "TransferConfig_MotorPushBarChamberDeceleration";
		public const string TransferConfig_MotorPushBarChamberStartFrequency = "TransferConfig_MotorPushBarChamberStartFrequency";
		public const string TransferConfig_MotorPushBarChamberDefaultServoSpeed = "TransferConfig_MotorPushBarChamberDefaultServoSpeed";
		public const string TransferConfig_MotorPushBarChamberDefaultManualSpeed = "TransferConfig_MotorPushBarChamberDefaultManualSpeed";
		public const string TransferConfig_MotorPushBarChamberServoOnTimeout = "TransferConfig_MotorPushBarChamberServoOnTimeout";
		public const string TransferConfig_MotorPushBarChamberMoveTimeout = "TransferConfig_MotorPushBarChamberMoveTimeout";
		public const string TransferConfig_MotorPushBarChamberStopTimeout = "TransferConfig_MotorPushBarChamberStopTimeout";
		public const string TransferConfig_MotorPushBarChamberResetAlarmTimeout = "TransferConfig_MotorPushBarChamberResetAlarmTimeout";
		public const string TransferConfig_MotorPushBarChamberHomeTimeout = "TransferConfig_MotorPushBarChamberHomeTimeout";
		public const string TransferConfig_MotorPushBarChamberCcwLimitPosition = "TransferConfig_MotorPushBarChamberCcwLimitPosition";
        
		/// <summary>
		/// Cw pairs with the Ccw name just above, giving this motor both ends of travel.
		/// </summary>
		public const string TransferConfig_MotorPushBarChamberCwLimitPosition = "TransferConfig_MotorPushBarChamberCwLimitPosition";
		/// <summary>
		/// Besides PushBarIn, this is the only other motor block that declares a SafePosition name.
		/// </summary>
		public const string TransferConfig_MotorPushBarChamberSafePosition = "TransferConfig_MotorPushBarChamberSafePosition";
		public const string TransferConfig_MotorPushBarChamberDefaultOriginSpeed = "TransferConfig_MotorPushBarChamberDefaultOriginSpeed";
		public const string TransferConfig_MotorPushBarChamberAccDecTime = "TransferConfig_MotorPushBarChamberAccDecTime";
        public const string TransferConfig_MotorPushBarChamberCorrectionValue = "TransferConfig_MotorPushBarChamberCorrectionValue";
        //大台

        public const string TransferConfig_MotorLoadStationOutAcceleration = "TransferConfig_MotorLoadStationOutAcceleration";
		/// <summary>
		/// The LoadStationOut block mirrors LoadStationIn, with 15 suffixes and no SafePosition.
		/// Together the four blocks hold 62 motor names.
		/// </summary>
		public const string TransferConfig_MotorLoadStationOutDeceleration = "TransferConfig_MotorLoadStationOutDeceleration";
		public const string TransferConfig_MotorLoadStationOutStartFrequency = "TransferConfig_MotorLoadStationOutStartFrequency";
		public const string TransferConfig_MotorLoadStationOutDefaultServoSpeed = "TransferConfig_MotorLoadStationOutDefaultServoSpeed";
		public const string TransferConfig_MotorLoadStationOutDefaultManualSpeed = "TransferConfig_MotorLoadStationOutDefaultManualSpeed";
		public const string TransferConfig_MotorLoadStationOutServoOnTimeout = "TransferConfig_MotorLoadStationOutServoOnTimeout";
		public const string TransferConfig_MotorLoadStationOutMoveTimeout = "TransferConfig_MotorLoadStationOutMoveTimeout";
		public const string TransferConfig_MotorLoadStationOutStopTimeout = "TransferConfig_MotorLoadStationOutStopTimeout";
		public const string TransferConfig_MotorLoadStationOutResetAlarmTimeout = "TransferConfig_MotorLoadStationOutResetAlarmTimeout";
		public const string TransferConfig_MotorLoadStationOutHomeTimeout = "TransferConfig_MotorLoadStationOutHomeTimeout";
		public const string TransferConfig_MotorLoadStationOutCcwLimitPosition = "TransferConfig_MotorLoadStationOutCcwLimitPosition";
		public const string TransferConfig_MotorLoadStationOutCwLimitPosition = "TransferConfig_MotorLoadStationOutCwLimitPosition";
		public const string TransferConfig_MotorLoadStationOutDefaultOriginSpeed = "TransferConfig_MotorLoadStationOutDefaultOriginSpeed";
		public const string TransferConfig_MotorLoadStationOutAccDecTime = "TransferConfig_MotorLoadStationOutAccDecTime";
	    /// <summary>
	    /// Correction value for the outbound station motor, the last of its 15 names.
	    /// </summary>
	    public const string TransferConfig_MotorLoadStationOutCorrectionValue = "TransferConfig_MotorLoadStationOutCorrectionValue";

	    /// <summary>
	    /// These "Place" names sit outside the motor blocks and carry no "Motor" part. PushBarIn
	    /// has two, initial and work.
	    /// </summary>
	    public const string TransferConfig_PushBarInInitialPlace = "TransferConfig_PushBarInInitialPlace";
        public const string TransferConfig_PushBarInWorkPlace = "TransferConfig_PushBarInWorkPlace";

		/// <summary>
		/// The chamber push bar has three place names (initial, push-in and push-out), one more
		/// than PushBarIn, because it has separate push-in and push-out points.
		/// </summary>
		public const string TransferConfig_PushBarChamberInitialPlace = "TransferConfig_PushBarChamberInitialPlace";
		public const string TransferConfig_PushBarChamberPushInPlace = "TransferConfig_PushBarChamberPushInPlace";
		public const string TransferConfig_PushBarChamberPushOutPlace = "TransferConfig_PushBarChamberPushOutPlace";

        /// <summary>
        /// This TransferConfig name belongs to no motor block and follows no per-motor suffix
        /// pattern.
        /// </summary>
        public const string TransferConfig_TMOriginTimes = "TransferConfig_TMOriginTimes";

		/// <summary>
		/// The feeding-box replacement place and the ReplaceBoxTime on the next line are the last
		/// TransferConfig names. The System group follows.
		/// </summary>
		public const string TransferConfig_ReplaceTheFeedingBoxPlace = "TransferConfig_ReplaceTheFeedingBoxPlace";
		public const string TransferConfig_ReplaceBoxTime = "TransferConfig_ReplaceBoxTime";

		//Systrm
		public const string System_IsEnableLocalPlc = "System_IsEnableLocalPlc";
        /// <summary>
        /// Local and remote PLC each have their own "IsEnable" flag name, so the two connections
        /// can be switched on or off separately.
        /// </summary>
        public const string System_IsEnableRemotePlc = "System_IsEnableRemotePlc";
        public const string System_EnableScanner = "System_EnableScanner";
        /// <summary>
        /// Time limits for valves follow two wordings here: "TimeLimitFor…" for the slit valve, and
        /// "TimeLimitOf…" for the gas valves below. Each name must be used exactly as spelled.
        /// </summary>
        public const string System_TimeLimitForOpenCloseSlitVavle = "System_TimeLimitForOpenCloseSlitVavle";

        /// <summary>
        /// Opening and closing the gas valve are separate names, so each direction can have its own
        /// limit.
        /// </summary>
        public const string System_TimeLimitOfOpenGasVavle = "System_TimeLimitOfOpenGasVavle";
        public const string System_TimeLimitOfCloseGasValve = "System_TimeLimitOfCloseGasValve";
        /// <summary>
        /// Mode flags in this group use the "Is" prefix. Simulator, MES, test and ATM cycle modes
        /// each have their own name.
        /// </summary>
        public const string System_IsSimulatorMode = "System_IsSimulatorMode";
        public const string System_IsMesMode = "System_IsMesMode";
        /// <summary>
        /// This is a yes/no name in the System group, following the same "Is" pattern as the mode
        /// flags.
        /// </summary>
        public const string System_IsSendEAPBeforeEnter = "System_IsSendEAPBeforeEnter";

        /// <summary>
        /// The ATM cycle mode flag pairs with AtmCycleChamberDelayTime two names down, which names
        /// the delay used in that mode.
        /// </summary>
        public const string System_IsAtmCycleMode = "System_IsAtmCycleMode";
        public const string System_IsCheckSafeInterlockBeforeAutoRun = "System_IsCheckSafeInterlockBeforeAutoRun";
        public const string System_AtmCycleChamberDelayTime = "System_AtmCycleChamberDelayTime";
        /// <summary>
        /// The pump has a base pressure and a time limit. The vent names that follow split into a
        /// vent time, a vent time limit and a vent delay, so duration, upper bound and delay are
        /// three separate settings.
        /// </summary>
        public const string System_PumpBasePressure = "System_PumpBasePressure";
        public const string System_PumpTimeLimit = "System_PumpTimeLimit";
        public const string System_VentTime = "System_VentTime";
        public const string System_VentTimeLimit = "System_VentTimeLimit";
        public const string System_VentDelayTime = "System_VentDelayTime";
        /// <summary>
        /// Alarm settings come in Range and Time pairs. Here gas flow pressure and then RF power
        /// each get an AlarmRange and an AlarmTime name, and the same pairing returns for reflected
        /// power below.
        /// </summary>
        public const string System_GasFlowPressureAlarmTime = "System_GasFlowPressureAlarmTime";
        public const string System_GasFlowPressureAlarmRange = "System_GasFlowPressureAlarmRange";
        public const string System_RfPowerAlarmRange = "System_RfPowerAlarmRange";
        public const string System_RfPowerAlarmTime = "System_RfPowerAlarmTime";
        /// <summary>
        /// The language name stands alone. The match names that follow (mode, C1 position and C2
        /// position) form one set, and RfMatchModeDuringProcess appears further down.
        /// </summary>
        public const string System_Language = "System_Language";
        public const string System_MatchMode = "System_MatchMode";
        public const string System_MatchPositionC1 = "System_MatchPositionC1";
        public const string System_MatchPositionC2 = "System_MatchPositionC2";

        /// <summary>
        /// RF on-time and pump on-time each use the same five suffixes: LastPMTime, FromLastPM,
        /// Total, PMInterval and EnableAlarm. A new counter kept the same way would need all five.
        /// </summary>
        public const string System_IsMatchPresetMode = "System_IsMatchPresetMode";
        public const string System_RfOnTimeLastPMTime = "System_RfOnTimeLastPMTime";
        public const string System_RfOnTimeFromLastPM = "System_RfOnTimeFromLastPM";
        public const string System_RfOnTimeTotal = "System_RfOnTimeTotal";
        public const string System_RfOnTimePMInterval = "System_RfOnTimePMInterval";
        /// <summary>
        /// EnableAlarm closes the RF on-time set. The pump on-time set repeats the same suffix
        /// order.
        /// </summary>
        public const string System_RfOnTimeEnableAlarm = "System_RfOnTimeEnableAlarm";
        public const string System_PumpOnTimeLastPMTime = "System_PumpOnTimeLastPMTime";
        public const string System_PumpOnTimeFromLastPM = "System_PumpOnTimeFromLastPM";
        public const string System_PumpOnTimeTotal = "System_PumpOnTimeTotal";
        public const string System_PumpOnTimePMInterval = "System_PumpOnTimePMInterval";
        public const string System_PumpOnTimeEnableAlarm = "System_PumpOnTimeEnableAlarm";

        /// <summary>
        /// Reflected power gets its own Range and Time pair, separate from the RF power pair above.
        /// </summary>
        public const string System_RfReflectPowerAlarmRange = "System_RfReflectPowerAlarmRange";
        public const string System_RfReflectPowerAlarmTime = "System_RfReflectPowerAlarmTime";
        public const string System_RfMatchModeDuringProcess = "System_RfMatchModeDuringProcess";
        /// <summary>
        /// The buzzer blinking time and the test mode flag are unrelated System names placed next
        /// to each other.
        /// </summary>
        public const string System_BuzzerBlinkingTime = "System_BuzzerBlinkingTime";
        public const string System_IsTestMode = "System_IsTestMode";

		/// <summary>
		/// Processed-material and batch counts each pair a total with a reset time name. The
		/// material count lists its total first, while the batch count lists the reset time first.
		/// </summary>
		public const string System_TotalProcessedMaterialCount = "System_TotalProcessedMaterialCount";
		public const string System_TotalProcessedMaterialCountResetTime = "System_TotalProcessedMaterialCountResetTime";
		public const string System_TotalBatchCountResetTime = "System_TotalBatchCountResetTime";
		public const string System_TotalBatchCount = "System_TotalBatchCount";
		/// <summary>
		/// The FA enable flag and FaLocalIPAddress form a pair. The second name holds the address
		/// text, and the flag sits beside it.
		/// </summary>
		public const string System_EnableFa = "System_EnableFa";
		public const string System_FaLocalIPAddress = "System_FaLocalIPAddress";

        

        //BarcodeConfig
        public const string BarcodeConfig_EnableBarcode = "BarcodeConfig_EnableBarcode";
        /// <summary>
        /// Barcode length limits come in Min and Max pairs for lot input and for recipe input. Each
        /// kind also has a MaxBarcodeCount name.
        /// </summary>
        public const string BarcodeConfig_EnableSelectRecipeInAutoRun = "BarcodeConfig_EnableSelectRecipeInAutoRun";
        public const string BarcodeConfig_MinLotInputBarcodeLength = "BarcodeConfig_MinLotInputBarcodeLength";
        public const string BarcodeConfig_MaxLotInputBarcodeLength = "BarcodeConfig_MaxLotInputBarcodeLength";
        public const string BarcodeConfig_MaxLotBarcodeCount = "BarcodeConfig_MaxLotBarcodeCount";
        public const string BarcodeConfig_MinRecipeInputBarcodeLength = "BarcodeConfig_MinRecipeInputBarcodeLength";
        public const string BarcodeConfig_MaxRecipeInputBarcodeLength = "BarcodeConfig_MaxRecipeInputBarcodeLength";
        public const string BarcodeConfig_MaxRecipeBarcodeCount = "BarcodeConfig_MaxRecipeBarcodeCount";
        /// <summary>
        /// Four numbered port names, 1 to 4. A fifth port would need a new constant, because
        /// nothing here forms port names by number.
        /// </summary>
        public const string BarcodeConfig_PortName1 = "BarcodeConfig_PortName1";
        public const string BarcodeConfig_PortName2 = "BarcodeConfig_PortName2";
        public const string BarcodeConfig_PortName3 = "BarcodeConfig_PortName3";
        public const string BarcodeConfig_PortName4 = "BarcodeConfig_PortName4";

        //RfConfig
        public const string RfConfig_EnablePulsingFunction = "RfConfig_EnablePulsingFunction";
        /// <summary>
        /// RfConfig holds enable flags for pulsing, reflected power, C1/C2 position and
        /// voltage/current. These are followed by the power range, the coefficient and the
        /// regulation factor.
        /// </summary>
        public const string RfConfig_EnableReflectPower = "RfConfig_EnableReflectPower";
        public const string RfConfig_EnableC1C2Position = "RfConfig_EnableC1C2Position";
        public const string RfConfig_EnableVoltageCurrent = "RfConfig_EnableVoltageCurrent";
        /// <summary>
        /// These three RF names are values rather than flags, which is why they do not use the
        /// "Enable" prefix.
        /// </summary>
        public const string RfConfig_PowerRange = "RfConfig_PowerRange";
        public const string RfConfig_Coefficient = "RfConfig_Coefficient";
        public const string RfConfig_PowerRegulationFactor = "RfConfig_PowerRegulationFactor";
        //GasLineConfig
        public const string GasLineConfig_Gas1Name = "GasLineConfig_Gas1Name";
        public const string GasLineConfig_Gas1Enable = "GasLineConfig_Gas1Enable";
        public const string GasLineConfig_Gas1MfcN2Scale = "GasLineConfig_Gas1MfcN2Scale";
        public const string GasLineConfig_Gas1MfcScaleFactor = "GasLineConfig_Gas1MfcScaleFactor";
        public const string GasLineConfig_Gas1MfcEnableAlarm = "GasLineConfig_Gas1MfcEnableAlarm";
        public const string GasLineConfig_Gas1MfcAlarmRange = "GasLineConfig_Gas1MfcAlarmRange";
        public const string GasLineConfig_Gas1MfcAlarmTime = "GasLineConfig_Gas1MfcAlarmTime";
        /// <summary>
        /// Only gas lines have a MfcDefaultSetPoint name. The vapor lines below have no such name.
        /// </summary>
        public const string GasLineConfig_Gas1MfcDefaultSetPoint = "GasLineConfig_Gas1MfcDefaultSetPoint";
        /// <summary>
        /// The pressure set for each gas line is Min, Max, WarningTime and AlarmTime. The warning
        /// and alarm times are separate names, so each can have its own value.
        /// </summary>
        public const string GasLineConfig_Gas1PressureMinValue = "GasLineConfig_Gas1PressureMinValue";
        public const string GasLineConfig_Gas1PressureMaxValue = "GasLineConfig_Gas1PressureMaxValue";
        public const string GasLineConfig_Gas1PressureWarningTime = "GasLineConfig_Gas1PressureWarningTime";
        public const string GasLineConfig_Gas1PressureAlarmTime = "GasLineConfig_Gas1PressureAlarmTime";
        /// <summary>
        /// FlowRegulationFactor comes last in each gas line set, after the pressure names.
        /// </summary>
        public const string GasLineConfig_Gas1MfcFlowRegulationFactor = "GasLineConfig_Gas1MfcFlowRegulationFactor";

        public const string GasLineConfig_Gas2Name = "GasLineConfig_Gas2Name";
        public const string GasLineConfig_Gas2Enable = "GasLineConfig_Gas2Enable";
        public const string GasLineConfig_Gas2MfcN2Scale = "GasLineConfig_Gas2MfcN2Scale";
        public const string GasLineConfig_Gas2MfcScaleFactor = "GasLineConfig_Gas2MfcScaleFactor";
        public const string GasLineConfig_Gas2MfcEnableAlarm = "GasLineConfig_Gas2MfcEnableAlarm";
        public const string GasLineConfig_Gas2MfcAlarmRange = "GasLineConfig_Gas2MfcAlarmRange";
        public const string GasLineConfig_Gas2MfcAlarmTime = "GasLineConfig_Gas2MfcAlarmTime";
        public const string GasLineConfig_Gas2MfcDefaultSetPoint = "GasLineConfig_Gas2MfcDefaultSetPoint";
        public const string GasLineConfig_Gas2PressureMinValue = "GasLineConfig_Gas2PressureMinValue";
        public const string GasLineConfig_Gas2PressureMaxValue = "GasLineConfig_Gas2PressureMaxValue";
        public const string GasLineConfig_Gas2PressureWarningTime = "GasLineConfig_Gas2PressureWarningTime";
        public const string GasLineConfig_Gas2PressureAlarmTime = "GasLineConfig_Gas2PressureAlarmTime";
        public const string GasLineConfig_Gas2MfcFlowRegulationFactor = "GasLineConfig_Gas2MfcFlowRegulationFactor";

        public const string GasLineConfig_Gas3Name = "GasLineConfig_Gas3Name";
        public const string GasLineConfig_Gas3Enable = "GasLineConfig_Gas3Enable";
        public const string GasLineConfig_Gas3MfcN2Scale = "GasLineConfig_Gas3MfcN2Scale";
        public const string GasLineConfig_Gas3MfcScaleFactor = "GasLineConfig_Gas3MfcScaleFactor";
        public const string GasLineConfig_Gas3MfcEnableAlarm = "GasLineConfig_Gas3MfcEnableAlarm";
        public const string GasLineConfig_Gas3MfcAlarmRange = "GasLineConfig_Gas3MfcAlarmRange";
        public const string GasLineConfig_Gas3MfcAlarmTime = "GasLineConfig_Gas3MfcAlarmTime";
        public const string GasLineConfig_Gas3MfcDefaultSetPoint = "GasLineConfig_Gas3MfcDefaultSetPoint";
        public const string GasLineConfig_Gas3PressureMinValue = "GasLineConfig_Gas3PressureMinValue";
        public const string GasLineConfig_Gas3PressureMaxValue = "GasLineConfig_Gas3PressureMaxValue";
        public const string GasLineConfig_Gas3PressureWarningTime = "GasLineConfig_Gas3PressureWarningTime";
        public const string GasLineConfig_Gas3PressureAlarmTime = "GasLineConfig_Gas3PressureAlarmTime";
        public const string GasLineConfig_Gas3MfcFlowRegulationFactor = "GasLineConfig_Gas3MfcFlowRegulationFactor";
        
        public const string GasLineConfig_Gas4Name = "GasLineConfig_Gas4Name";
        public const string GasLineConfig_Gas4Enable = "GasLineConfig_Gas4Enable";
        public const string GasLineConfig_Gas4MfcN2Scale = "GasLineConfig_Gas4MfcN2Scale";
        public const string GasLineConfig_Gas4MfcScaleFactor = "GasLineConfig_Gas4MfcScaleFactor";
        public const string GasLineConfig_Gas4MfcEnableAlarm = "GasLineConfig_Gas4MfcEnableAlarm";
        public const string GasLineConfig_Gas4MfcAlarmRange = "GasLineConfig_Gas4MfcAlarmRange";
        public const string GasLineConfig_Gas4MfcAlarmTime = "GasLineConfig_Gas4MfcAlarmTime";
        public const string GasLineConfig_Gas4MfcDefaultSetPoint = "GasLineConfig_Gas4MfcDefaultSetPoint";
        public const string GasLineConfig_Gas4PressureMinValue = "GasLineConfig_Gas4PressureMinValue";
        public const string GasLineConfig_Gas4PressureMaxValue = "GasLineConfig_Gas4PressureMaxValue";
        public const string GasLineConfig_Gas4PressureWarningTime = "GasLineConfig_Gas4PressureWarningTime";
        public const string GasLineConfig_Gas4PressureAlarmTime = "GasLineConfig_Gas4PressureAlarmTime";
        public const string GasLineConfig_Gas4MfcFlowRegulationFactor = "GasLineConfig_Gas4MfcFlowRegulationFactor";

        public const string GasLineConfig_Gas5Name = "GasLineConfig_Gas5Name";
        public const string GasLineConfig_Gas5Enable = "GasLineConfig_Gas5Enable";
        public const string GasLineConfig_Gas5MfcN2Scale = "GasLineConfig_Gas5MfcN2Scale";
        public const string GasLineConfig_Gas5MfcScaleFactor = "GasLineConfig_Gas5MfcScaleFactor";
        public const string GasLineConfig_Gas5MfcEnableAlarm = "GasLineConfig_Gas5MfcEnableAlarm";
        public const string GasLineConfig_Gas5MfcAlarmRange = "GasLineConfig_Gas5MfcAlarmRange";
        public const string GasLineConfig_Gas5MfcAlarmTime = "GasLineConfig_Gas5MfcAlarmTime";
        public const string GasLineConfig_Gas5MfcDefaultSetPoint = "GasLineConfig_Gas5MfcDefaultSetPoint";
        public const string GasLineConfig_Gas5PressureMinValue = "GasLineConfig_Gas5PressureMinValue";
        public const string GasLineConfig_Gas5PressureMaxValue = "GasLineConfig_Gas5PressureMaxValue";
        public const string GasLineConfig_Gas5PressureWarningTime = "GasLineConfig_Gas5PressureWarningTime";
        public const string GasLineConfig_Gas5PressureAlarmTime = "GasLineConfig_Gas5PressureAlarmTime";
        public const string GasLineConfig_Gas5MfcFlowRegulationFactor = "GasLineConfig_Gas5MfcFlowRegulationFactor";

        /// <summary>
        /// The CDA supply reuses only the four pressure suffixes from the gas line sets and has no
        /// MFC names.
        /// </summary>
        public const string GasLineConfig_CdaPressureMinValue = "GasLineConfig_CdaPressureMinValue";
        public const string GasLineConfig_CdaPressureMaxValue = "GasLineConfig_CdaPressureMaxValue";
        public const string GasLineConfig_CdaPressureWarningTime = "GasLineConfig_CdaPressureWarningTime";
        public const string GasLineConfig_CdaPressureAlarmTime = "GasLineConfig_CdaPressureAlarmTime";
        
        /// <summary>
        /// N2 has the same four pressure names as CDA. "N2" here is part of the group name, not a
        /// gas line number.
        /// </summary>
        public const string GasLineConfig_N2PressureMinValue = "GasLineConfig_N2PressureMinValue";
        public const string GasLineConfig_N2PressureMaxValue = "GasLineConfig_N2PressureMaxValue";
        public const string GasLineConfig_N2PressureWarningTime = "GasLineConfig_N2PressureWarningTime";
        public const string GasLineConfig_N2PressureAlarmTime = "GasLineConfig_N2PressureAlarmTime";

        //VaporLineConfig
        public const string VaporLineConfig_Vapor1Name = "VaporLineConfig_Vapor1Name";
        public const string VaporLineConfig_Vapor1Enable = "VaporLineConfig_Vapor1Enable";
        public const string VaporLineConfig_Vapor1EnableMfc = "VaporLineConfig_Vapor1EnableMfc";
        public const string VaporLineConfig_Vapor1MfcN2Scale = "VaporLineConfig_Vapor1MfcN2Scale";
        public const string VaporLineConfig_Vapor1MfcScaleFactor = "VaporLineConfig_Vapor1MfcScaleFactor";
        public const string VaporLineConfig_Vapor1MfcEnableAlarm = "VaporLineConfig_Vapor1MfcEnableAlarm";
        public const string VaporLineConfig_Vapor1MfcAlarmRange = "VaporLineConfig_Vapor1MfcAlarmRange";
        public const string VaporLineConfig_Vapor1MfcAlarmTime = "VaporLineConfig_Vapor1MfcAlarmTime";

        public const string VaporLineConfig_Vapor2Name = "VaporLineConfig_Vapor2Name";
        public const string VaporLineConfig_Vapor2Enable = "VaporLineConfig_Vapor2Enable";
        public const string VaporLineConfig_Vapor2EnableMfc = "VaporLineConfig_Vapor2EnableMfc";
        public const string VaporLineConfig_Vapor2MfcN2Scale = "VaporLineConfig_Vapor2MfcN2Scale";
        public const string VaporLineConfig_Vapor2MfcScaleFactor = "VaporLineConfig_Vapor2MfcScaleFactor";
        public const string VaporLineConfig_Vapor2MfcEnableAlarm = "VaporLineConfig_Vapor2MfcEnableAlarm";
        public const string VaporLineConfig_Vapor2MfcAlarmRange = "VaporLineConfig_Vapor2MfcAlarmRange";
        public const string VaporLineConfig_Vapor2MfcAlarmTime = "VaporLineConfig_Vapor2MfcAlarmTime";

        public const string VaporLineConfig_Vapor3Name = "VaporLineConfig_Vapor3Name";
        public const string VaporLineConfig_Vapor3Enable = "VaporLineConfig_Vapor3Enable";
        public const string VaporLineConfig_Vapor3EnableMfc = "VaporLineConfig_Vapor3EnableMfc";
        public const string VaporLineConfig_Vapor3MfcN2Scale = "VaporLineConfig_Vapor3MfcN2Scale";
        public const string VaporLineConfig_Vapor3MfcScaleFactor = "VaporLineConfig_Vapor3MfcScaleFactor";
        public const string VaporLineConfig_Vapor3MfcEnableAlarm = "VaporLineConfig_Vapor3MfcEnableAlarm";
        public const string VaporLineConfig_Vapor3MfcAlarmRange = "VaporLineConfig_Vapor3MfcAlarmRange";
        public const string VaporLineConfig_Vapor3MfcAlarmTime = "VaporLineConfig_Vapor3MfcAlarmTime";

        //PressureControlConfig
        public const string PressureControlConfig_IsIndependentControl = "PressureControlConfig_IsIndependentControl";
        /// <summary>
        /// Enable flags for the booster pump, its frequency, the dry pump and the throttle valve
        /// each have their own name.
        /// </summary>
        public const string PressureControlConfig_EnableBoosterPump = "PressureControlConfig_EnableBoosterPump";
        public const string PressureControlConfig_EnableBoosterPumpFrequency = "PressureControlConfig_EnableBoosterPumpFrequency";
        public const string PressureControlConfig_EnableDryPump = "PressureControlConfig_EnableDryPump";
        public const string PressureControlConfig_EnableThrottleValve = "PressureControlConfig_EnableThrottleValve";
        public const string PressureControlConfig_ChamberPressureGaugePrecision = "PressureControlConfig_ChamberPressureGaugePrecision";
        /// <summary>
        /// Pump water flow uses the same Min, Max, WarningTime and AlarmTime pattern as the gas
        /// pressures, with "OutOfTolerance" included in both time names.
        /// </summary>
        public const string PressureControlConfig_PumpEnableWaterFlow = "PressureControlConfig_PumpEnableWaterFlow";
        public const string PressureControlConfig_PumpWaterFlowMinValue = "PressureControlConfig_PumpWaterFlowMinValue";
        public const string PressureControlConfig_PumpWaterFlowMaxValue = "PressureControlConfig_PumpWaterFlowMaxValue";
        public const string PressureControlConfig_PumpWaterFlowOutOfToleranceWarningTime = "PressureControlConfig_PumpWaterFlowOutOfToleranceWarningTime";
        public const string PressureControlConfig_PumpWaterFlowOutOfToleranceAlarmTime = "PressureControlConfig_PumpWaterFlowOutOfToleranceAlarmTime";

        /// <summary>
        /// Pump N2 pressure follows the same enable, min, max, warning and alarm pattern as pump
        /// water flow. It adds a maximum purge time that applies while the pump is off.
        /// </summary>
        public const string PressureControlConfig_PumpEnableN2Pressure = "PressureControlConfig_PumpEnableN2Pressure";
        public const string PressureControlConfig_PumpN2PressureMinValue = "PressureControlConfig_PumpN2PressureMinValue";
        public const string PressureControlConfig_PumpN2PressureMaxValue = "PressureControlConfig_PumpN2PressureMaxValue";
        public const string PressureControlConfig_PumpN2PressureOutOfToleranceWarningTime = "PressureControlConfig_PumpN2PressureOutOfToleranceWarningTime";
        public const string PressureControlConfig_PumpN2PressureOutOfToleranceAlarmTime = "PressureControlConfig_PumpN2PressureOutOfToleranceAlarmTime";
        public const string PressureControlConfig_PumpN2PurgeMaxTimeWhenPumpOff = "PressureControlConfig_PumpN2PurgeMaxTimeWhenPumpOff";

        /// <summary>
        /// The minimum vacuum gauge pressure after venting and the atmospheric pressure are
        /// standalone values in this group.
        /// </summary>
        public const string PressureControlConfig_MinVacuumGaugePressureAfterVent = "PressureControlConfig_MinVacuumGaugePressureAfterVent";
        public const string PressureControlConfig_AtmPressure = "PressureControlConfig_AtmPressure";

        /// <summary>
        /// The low pressure and low inverter frequency of the pump form the last two
        /// PressureControlConfig names.
        /// </summary>
        public const string PressureControlConfig_PumpLowPressure = "PressureControlConfig_PumpLowPressure";
        public const string PressureControlConfig_PumpInvertLowFrequency = "PressureControlConfig_PumpInvertLowFrequency";

        /// <summary>
        /// The names from here on carry the ProcessConfig prefix, even though they follow the
        /// PressureControlConfig names directly.
        /// </summary>
        public const string ProcessConfig_ChamberPressureMaxValue = "ProcessConfig_ChamberPressureMaxValue";

        /// <summary>
        /// The purge names separate pump and vent into time limits, stable times and target
        /// pressures. A cycle count and a vent time follow.
        /// </summary>
        public const string ProcessConfig_PurgePumpTimeLimit = "ProcessConfig_PurgePumpTimeLimit";
        public const string ProcessConfig_PurgeVentTimeLimit = "ProcessConfig_PurgeVentTimeLimit";
        public const string ProcessConfig_PurgePumpStableTime = "ProcessConfig_PurgePumpStableTime";
        public const string ProcessConfig_PurgeVentStableTime = "ProcessConfig_PurgeVentStableTime";
        public const string ProcessConfig_PurgePumpPressure = "ProcessConfig_PurgePumpPressure";
        public const string ProcessConfig_PurgeVentPressure = "ProcessConfig_PurgeVentPressure";
        public const string ProcessConfig_PurgeCycleCount = "ProcessConfig_PurgeCycleCount";
        public const string ProcessConfig_PurgeVentTime = "ProcessConfig_PurgeVentTime";

        /// <summary>
        /// The electrode temperature alarm uses the same Range and Time pairing as the System
        /// alarms, plus a CriticalDefault name.
        /// </summary>
        public const string ProcessConfig_ElectrodeTemperatureAlarmRange = "ProcessConfig_ElectrodeTemperatureAlarmRange";
        public const string ProcessConfig_ElectrodeTemperatureAlarmTime = "ProcessConfig_ElectrodeTemperatureAlarmTime";
        public const string ProcessConfig_ElectrodeTemperatureCriticalDefault = "ProcessConfig_ElectrodeTemperatureCriticalDefault";
        /// <summary>
        /// The pump valve close delay is the last ProcessConfig name.
        /// </summary>
        public const string ProcessConfig_PumpValveCloseDelayTime = "ProcessConfig_PumpValveCloseDelayTime";
        
        //CoolingConfig
        public const string CoolingConfig_EnableElectrodeTcLeftAsControlTc = "CoolingConfig_EnableElectrodeTcLeftAsControlTc";
        /// <summary>
        /// CoolingConfig opens with a flag for using the left electrode TC as the control TC and a
        /// maximum allowed difference between TCs.
        /// </summary>
        public const string CoolingConfig_ElectrodeTcDifferenceMaxValue = "CoolingConfig_ElectrodeTcDifferenceMaxValue";
        public const string CoolingConfig_ElectrodeCriticalTemperatureManualProcess = "CoolingConfig_ElectrodeCriticalTemperatureManualProcess";
        /// <summary>
        /// The RF and pump cooling valves each have their own maximum open time name.
        /// </summary>
        public const string CoolingConfig_RfCoolingValveMaxOpenTime = "CoolingConfig_RfCoolingValveMaxOpenTime";
        public const string CoolingConfig_PumpCoolingValveMaxOpenTime = "CoolingConfig_PumpCoolingValveMaxOpenTime";
        public const string CoolingConfig_ElectrodeOverTemperatureTime = "CoolingConfig_ElectrodeOverTemperatureTime";
        public const string CoolingConfig_ElectrodeCoolingWaterOpenTime = "CoolingConfig_ElectrodeCoolingWaterOpenTime";

        /// <summary>
        /// Pump water flow in CoolingConfig uses the four-name Min, Max, WarningTime and AlarmTime
        /// set. It is separate from the pump water flow names under PressureControlConfig, because
        /// the prefixes differ.
        /// </summary>
        public const string CoolingConfig_WaterFlowPumpMinValue = "CoolingConfig_WaterFlowPumpMinValue";
        public const string CoolingConfig_WaterFlowPumpMaxValue = "CoolingConfig_WaterFlowPumpMaxValue";
        public const string CoolingConfig_WaterFlowPumpOutOfToleranceWarningTime = "CoolingConfig_WaterFlowPumpOutOfToleranceWarningTime";
        public const string CoolingConfig_WaterFlowPumpOutOfToleranceAlarmTime = "CoolingConfig_WaterFlowPumpOutOfToleranceAlarmTime";

        /// <summary>
        /// RF water flow has its own set of the same four names.
        /// </summary>
        public const string CoolingConfig_WaterFlowRfMinValue = "CoolingConfig_WaterFlowRfMinValue";
        public const string CoolingConfig_WaterFlowRfMaxValue = "CoolingConfig_WaterFlowRfMaxValue";
        public const string CoolingConfig_WaterFlowRfOutOfToleranceWarningTime = "CoolingConfig_WaterFlowRfOutOfToleranceWarningTime";
        public const string CoolingConfig_WaterFlowRfOutOfToleranceAlarmTime = "CoolingConfig_WaterFlowRfOutOfToleranceAlarmTime";

        /// <summary>
        /// Inlet water temperature is the last four-name set and the last constant in the class.
        /// </summary>
        public const string CoolingConfig_WaterTemperatureInletMinValue = "CoolingConfig_WaterTemperatureInletMinValue";
        public const string CoolingConfig_WaterTemperatureInletMaxValue = "CoolingConfig_WaterTemperatureInletMaxValue";
        public const string CoolingConfig_WaterTemperatureInletOutOfToleranceWarningTime = "CoolingConfig_WaterTemperatureInletOutOfToleranceWarningTime";
        public const string CoolingConfig_WaterTemperatureInletOutOfToleranceAlarmTime = "CoolingConfig_WaterTemperatureInletOutOfToleranceAlarmTime";

        #endregion
    }
}
