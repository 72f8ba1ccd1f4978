/*
 * Bridges the run-time system to a transfer station's PLC over digital and analog I/O. It also
 * tracks up to four rails that report material stops and barcodes. The constructor binds every I/O
 * point, configuration item and rail from one XML element. Initialize builds the auto-reset output
 * table, the alarm triggers, the data subscription and the named device operations. Monitor is
 * then called cyclically: it copies configuration into outputs, times out pulsed outputs, raises
 * alarms and warnings, and updates the scanning flag. The scan and host helpers are meant to run
 * in order: GetScanResult, then NotifyPLC, then RequestRecipeFromHost, SetHostInfo and
 * IsHostRequestDone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.Device.Common;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.IOCore;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.RT.Module;
using Torrozo.Hestia.RT.Properties;

namespace Torrozo.Hestia.RT.Device.Custom
{
	/// <summary>
	/// Each DI, DO, AO and AI accessor is bound once in the constructor and never reassigned
	/// afterwards, so the properties' public setters are not used by the code shown here.
	/// </summary>
	public class IoTransferPlatform : BaseDevice, IDevice
	{
		/// <summary>
		/// Recomputed in Monitor only while _doEnableScan is high, and forced false by
		/// ClearRailScanner. When scanning is disabled in configuration, it keeps whatever value it
		/// last had.
		/// </summary>
		public bool IsScanningTriggered { get; private set; } = false;

		/// <summary>
		/// A constant: this device never reports a finished job.
		/// </summary>
		public bool IsJobDone => false;

		/// <summary>
		/// 模块是否有错误，true表示有错误
		/// </summary>
		public bool HasError
		{
			// True as soon as any input registered with _triggers is high. In Initialize these are
			// the five interlock inputs, DI_EMO and DI_TM_Alarm__Model. The loop returns at the
			// first high input, and it returns false when no triggers have been registered.
			get
			{
				foreach (var m in _triggers.Members)
				{
					// Item1 of each trigger member is the DI accessor it watches; the other tuple
					// items are not read here.
					var diItem = m.Item1;
					if (diItem.Value)
						return true;
				}
				return false;
			}
		}
		/// <summary>
		/// The three mode properties decode the auto, manual and running bits into exclusive
		/// states. For example, auto=1, manual=0, running=0 gives idle; running=1 with the same two
		/// mode bits gives running. Any other combination, such as auto and manual both high, makes
		/// all three properties false.
		/// </summary>
		public bool IsAutoIdle => DI_TM_Auto_Model_.Value && !DI_TM_Manual__Model_.Value && !DI_TM_Auto_Running.Value;
		public bool IsAutoRunning => DI_TM_Auto_Model_.Value && !DI_TM_Manual__Model_.Value && DI_TM_Auto_Running.Value;
		public bool IsManual => !DI_TM_Auto_Model_.Value && DI_TM_Manual__Model_.Value && !DI_TM_Auto_Running.Value;
		/// <summary>
		/// Reads the PLC's discharge-finished input directly, with no latching; it follows the
		/// input from scan to scan.
		/// </summary>
		public bool IsDischarged => DI_Discharge_finish.Value;
		public bool IsFeeded => DI_Feeding_complete.Value;
		/// <summary>
		/// Only the front interlock is considered, and the input is inverted: a low interlock
		/// signal counts as an open door. The left, behind and right interlocks only produce
		/// warnings in Monitor.
		/// </summary>
		public bool IsSafeDoorOpen => !DI_Safe_Interlock_Front.Value;

		/// <summary>
		/// Constructor lookup uses nameof for these properties, so renaming one of them changes the
		/// key searched for in the XML node.
		/// </summary>
		public DIAccessor DI_Unconfirmed_Cleared_can_not__auto_run { get; set; }
		public DIAccessor DI_Auto_runing_can_not_Manual { get; set; }
		public DIAccessor DI_EM_stop_can_not_manual_and_auto { get; set; }
		public DIAccessor DI_Alarming__can_not_auto_run { get; set; }
		public DIAccessor DI_Manual_model_can_not_auto_run { get; set; }
		public DIAccessor DI_Discharge_finish { get; set; }
		public DIAccessor DI_Feeding_complete { get; set; }
		public DIAccessor DI_TM_Auto_Running { get; set; }
		public DIAccessor DI_TM_Alarm__Model { get; set; }
		public DIAccessor DI_TM_Manual__Model_ { get; set; }
		public DIAccessor DI_TM_Auto_Model_ { get; set; }
		public DIAccessor DI_Init_Completed { get; set; }
		public DIAccessor DI_EMO { get; set; }
		public DIAccessor DI_Safe_Interlock_Front { get; set; }
		public DIAccessor DI_Safe_Interlock_Left { get; set; }
		public DIAccessor DI_Safe_Interlock_Behind { get; set; }
		public DIAccessor DI_Safe_Interlock_Right { get; set; }
		/// <summary>
		/// Unlike the other DI points, this one is looked up under the key "diScanning" rather than
		/// under its property name.
		/// </summary>
		public DIAccessor _diScanning { get; set; }
		public DIAccessor DI_M0_Belt_Empty { get; set; }
		public DIAccessor DI_M1_Belt_Overload { get; set; }
		public DIAccessor DI_M4_Belt_Empty { get; set; }
		public DIAccessor DI_M5_Belt_Overload { get; set; }

		public DOAccessor DO_recipe__uploaded { get; set; }
		public DOAccessor DO_Confirm_material_has_been_cleared { get; set; }
		public DOAccessor DO_TM_Ask__auto_stop { get; set; }
		public DOAccessor DO_TM_Ask__auto_start { get; set; }
		public DOAccessor DO_TM_Ask_manual_model { get; set; }
		public DOAccessor DO_TM_Ask_auto_model { get; set; }
		public DOAccessor DO_chamber_closed { get; set; }
		public DOAccessor DO_chamber_opened { get; set; }
		public DOAccessor DO_ask__feeding_ { get; set; }
		public DOAccessor DO_TM_reset_PC_ { get; set; }
		public DOAccessor DO_TM_Init { get; set; }
		public DOAccessor DO_Safe_door__singal_work { get; set; }
		/// <summary>
		/// Mirrors the scanner-enable configuration item on every Monitor pass through Sc2AO. While
		/// it is high, Monitor derives IsScanningTriggered from the rails' stop signals.
		/// </summary>
		public DOAccessor _doEnableScan { get; set; }
		/// <summary>
		/// The scan success and failure outputs are kept mutually exclusive by NotifyPLC. Both are
		/// cleared by ResetPLCScanSignal and by Reset.
		/// </summary>
		public DOAccessor _doScanSucceeded { get; set; }
		public DOAccessor _doScanFailed { get; set; }

		public AOAccessor AO_PB_CHB_Motor_Initial_place { get; set; }
		public AOAccessor AO_PB_CHB_Motor_push_in__place { get; set; }
		public AOAccessor AO_PB_CHB_Motor_push_out__place { get; set; }
		public AOAccessor AO_Product_margin { get; set; }
		public AOAccessor AO_Box_width { get; set; }
		public AOAccessor AO_Product_width { get; set; }
		public AOAccessor AO_Product_length { get; set; }
		public AOAccessor AO_Product_floor_space { get; set; }
		public AOAccessor AO_Product_number_of_plies { get; set; }
		public AOAccessor AO_Concave_depth_of_box_bottom { get; set; }
		public AOAccessor AO_Exit_stick__time_ { get; set; }
		public AOAccessor AO_Entrance_stick__time_ { get; set; }
		public AOAccessor AO_Material_arrival_time { get; set; }
		public AOAccessor AO_Box_arrival_time { get; set; }
		public AOAccessor AO_L_R_Cylinder_arrival_time { get; set; }
		public AOAccessor AO_U_D_Cylinder_arrival_time { get; set; }
		public AOAccessor AO_PB_CHB__no_interference_position { get; set; }
		public AOAccessor AO_TM_Origin_times { get; set; }
		/// <summary>
		/// Bound under the key "aoPB_CHB_scan_position". Sc2AO does not write it; only UpdateRecipe
		/// and UpdateRecipeByName do, taking the value from the recipe.
		/// </summary>
		public AOAccessor _aoScan_position { get; set; }
		//S0
		public AOAccessor AO_S0_CCW_limit_position { get; set; }
		/// <summary>
		/// The S0 to S4 position outputs are rewritten from their matching configuration items on
		/// every Monitor pass. A value written here by other code therefore only lasts until the
		/// next scan.
		/// </summary>
		public AOAccessor AO_S0_CW_limit_position { get; set; }
		public AOAccessor AO_S0_no_interference_position { get; set; }
		public AOAccessor AO_S0_in_M0_Position { get; set; }
		public AOAccessor AO_S0_in_M1_Position { get; set; }
		public AOAccessor AO_S0_in_R1_Position { get; set; }
		public AOAccessor AO_S0_in_R2_Position { get; set; }
		public AOAccessor AO_S0_in_R3_Position { get; set; }
		public AOAccessor AO_S0_in_R4_Position { get; set; }
		//S1
		public AOAccessor AO_S1_CCW_limit_position { get; set; }
		public AOAccessor AO_S1_CW_limit_position { get; set; }
		public AOAccessor AO_S1_in_M0_start_Position { get; set; }
		public AOAccessor AO_S1_in_M0_end_Position { get; set; }
		public AOAccessor AO_S1_in_M1_start_Position { get; set; }
		public AOAccessor AO_S1_in_M1_end_Position { get; set; }
		public AOAccessor AO_S1_in_M0_Position { get; set; }
		public AOAccessor AO_S1_in_M1_Position { get; set; }
		public AOAccessor AO_S1_in_R1_Position { get; set; }
		public AOAccessor AO_S1_in_R2_Position { get; set; }
		public AOAccessor AO_S1_in_R3_Position { get; set; }
		public AOAccessor AO_S1_in_R4_Position { get; set; }
		//S2
		public AOAccessor AO_S2_CCW_limit_position { get; set; }
		public AOAccessor AO_S2_CW_limit_position { get; set; }
		//S3
		public AOAccessor AO_S3_CCW_limit_position { get; set; }
		public AOAccessor AO_S3_CW_limit_position { get; set; }
		public AOAccessor AO_S3_no_interference_position { get; set; }
		public AOAccessor AO_S3_in_M0_Position { get; set; }
		public AOAccessor AO_S3_in_M1_Position { get; set; }
		public AOAccessor AO_S3_in_R1_Position { get; set; }
		public AOAccessor AO_S3_in_R2_Position { get; set; }
		public AOAccessor AO_S3_in_R3_Position { get; set; }
		public AOAccessor AO_S3_in_R4_Position { get; set; }
		//S4
		public AOAccessor AO_S4_CCW_limit_position { get; set; }
		public AOAccessor AO_S4_CW_limit_position { get; set; }
		public AOAccessor AO_S4_in_M0_start_Position { get; set; }
		public AOAccessor AO_S4_in_M0_end_Position { get; set; }
		public AOAccessor AO_S4_in_M1_start_Position { get; set; }
		public AOAccessor AO_S4_in_M1_end_Position { get; set; }
		public AOAccessor AO_S4_in_M0_Position { get; set; }
		public AOAccessor AO_S4_in_M1_Position { get; set; }
		public AOAccessor AO_S4_in_R1_Position { get; set; }
		public AOAccessor AO_S4_in_R2_Position { get; set; }
		public AOAccessor AO_S4_in_R3_Position { get; set; }
		public AOAccessor AO_S4_in_R4_Position { get; set; }

		/// <summary>
		/// Analog inputs that are only read into the published data snapshot. The three state
		/// values are truncated to int there.
		/// </summary>
		public AIAccessor AI_LS_IN_Station_number_of_plies { get; set; }
		public AIAccessor AI_LS_OUT_Station_number_of_plies { get; set; }
		public AIAccessor AI_PB_CHB_Station_State_value { get; set; }
		public AIAccessor AI_TS_out__Station_State_value { get; set; }
		public AIAccessor AI_LS_out__Station_State_value { get; set; }

		/// <summary>
		/// Maps each pulsed output to its own timer. Monitor drops any listed output that stays
		/// high past its timer. Outputs missing from this table, such as DO_ask__feeding_ and the
		/// scan outputs, hold their level until code writes them again.
		/// </summary>
		private Dictionary<DOAccessor, DeviceTimer> _dicAutoResetDoList = new Dictionary<DOAccessor, DeviceTimer>();
		private DeviceTimer _timerIO_0 = new DeviceTimer();
		private DeviceTimer _timerIO_1 = new DeviceTimer();
		private DeviceTimer _timerIO_2 = new DeviceTimer();
		private DeviceTimer _timerIO_3 = new DeviceTimer();
		private DeviceTimer _timerIO_4 = new DeviceTimer();
		private DeviceTimer _timerIO_5 = new DeviceTimer();
		private DeviceTimer _timerIO_6 = new DeviceTimer();
		private DeviceTimer _timerIO_7 = new DeviceTimer();
		private DeviceTimer _timerIO_8 = new DeviceTimer();
		private DeviceTimer _timerIO_9 = new DeviceTimer();
		private DeviceTimer _timerIO_10 = new DeviceTimer();

		/// <summary>
		/// Holds the alarm inputs registered in Initialize. Monitor evaluates it every scan, Reset
		/// clears it, and HasError inspects its members.
		/// </summary>
		private readonly GroupDiTrigger _triggers = new GroupDiTrigger();

		/// <summary>
		/// One trigger per safe-door interlock input. Monitor feeds each one the raw input and
		/// posts a warning whenever its Q is set; Reset sets RST on all four.
		/// </summary>
		private readonly F_TRIG _trigFrontSafeDoorOpen = new F_TRIG();
		private readonly F_TRIG _trigLeftSafeDoorOpen = new F_TRIG();
		private readonly F_TRIG _trigBehindSafeDoorOpen = new F_TRIG();
		private readonly F_TRIG _trigRightSafeDoorOpen = new F_TRIG();
		/// <summary>
		/// Started by Reset at the moment DO_TM_reset_PC_ is raised. Monitor compares its elapsed
		/// time against 3000 to drop that output again.
		/// </summary>
		private DeviceTimer _timerReset = new DeviceTimer();
		//07.27 add
		private readonly RD_TRIG _trigIsScanning = new RD_TRIG();

		//07.09增加烟机報警
		private readonly RD_TRIG _trigM0BeltEmpty = new RD_TRIG();
		/// <summary>
		/// One trigger per belt input. When any of them shows R in a scan, Monitor blinks the
		/// signal tower buzzer.
		/// </summary>
		private readonly RD_TRIG _trigM1BeltOverload = new RD_TRIG();
		private readonly RD_TRIG _trigM4BeltEmpty = new RD_TRIG();
		private readonly RD_TRIG _trigM5BeltOverload = new RD_TRIG();

		/// <summary>
		/// Configuration items read once at construction. Sc2AO copies those it maps into outputs
		/// on every scan, so changes made to the configuration at run time reach the PLC.
		/// </summary>
		private SCItem<double> _scUpDownCylinderMoveTimeout;
		private SCItem<double> _scLeftRightCylinderMoveTimeout;
		private SCItem<double> _scBoxArriveTimeout;
		private SCItem<double> _scMaterialArriveTimeout;
		private SCItem<double> _scEntranceStickTimeout;
		private SCItem<double> _scExitStickTimeout;
		private SCItem<double> _scPushBarInSafePosition;
		private SCItem<double> _scPushBarChamberSafePosition;
		private SCItem<double> _scPushBarInInitialPlace;
		private SCItem<double> _scPushBarInWorkPlace;
		private SCItem<double> _scPushBarChamberInitialPlace;
		private SCItem<double> _scPushBarChamberPushInPlace;
		private SCItem<double> _scPushBarChamberPushOutPlace;
		private SCItem<int> _scOriginTime;
		private SCItem<bool> _scCheckSafeInterlock;
		private SCItem<double> _scReplaceTheFeedingBoxPlace;
		private SCItem<double> _scReplaceBoxTime;
		private readonly SCItem<bool> _scEnableScanner;
		private SCItem<double> _scS0CCWLimitPosition;
		private SCItem<double> _scS0CWLimitPosition;
		private SCItem<double> _scS0NoInterferencePosition;
		private SCItem<double> _scS0InM0Position;
		private SCItem<double> _scS0InM1Position;
		private SCItem<double> _scS0InR1Position;
		private SCItem<double> _scS0InR2Position;
		private SCItem<double> _scS0InR3Position;
		private SCItem<double> _scS0InR4Position;

		private SCItem<double> _scS1CCWLimitPosition;
		private SCItem<double> _scS1CWLimitPosition;
		private SCItem<double> _scS1InM0StartPosition;
		private SCItem<double> _scS1InM0EndPosition;
		private SCItem<double> _scS1InM1StartPosition;
		private SCItem<double> _scS1InM1EndPosition;
		private SCItem<double> _scS1InM0Position;
		private SCItem<double> _scS1InM1Position;
		private SCItem<double> _scS1InR1Position;
		private SCItem<double> _scS1InR2Position;
		private SCItem<double> _scS1InR3Position;
		private SCItem<double> _scS1InR4Position;

		private SCItem<double> _scS2CCWLimitPosition;
		private SCItem<double> _scS2CWLimitPosition;
		private SCItem<double> _scS2NoInterferencePosition;
		private SCItem<double> _scS2PushInPlace;
		private SCItem<double> _scS2PushOutPlace;

		private SCItem<double> _scS3CCWLimitPosition;
		private SCItem<double> _scS3CWLimitPosition;
		private SCItem<double> _scS3NoInterferencePosition;
		private SCItem<double> _scS3InM0Position;
		private SCItem<double> _scS3InM1Position;
		private SCItem<double> _scS3InR1Position;
		private SCItem<double> _scS3InR2Position;
		private SCItem<double> _scS3InR3Position;
		private SCItem<double> _scS3InR4Position;

		private SCItem<double> _scS4CCWLimitPosition;
		private SCItem<double> _scS4CWLimitPosition;
		private SCItem<double> _scS4InM0StartPosition;
		private SCItem<double> _scS4InM0EndPosition;
		private SCItem<double> _scS4InM1StartPosition;
		private SCItem<double> _scS4InM1EndPosition;
		private SCItem<double> _scS4InM0Position;
		private SCItem<double> _scS4InM1Position;
		private SCItem<double> _scS4InR1Position;
		private SCItem<double> _scS4InR2Position;
		private SCItem<double> _scS4InR3Position;
		private SCItem<double> _scS4InR4Position;

		/// <summary>
		/// Slots 0 to 3 come from the child nodes "rail1" to "rail4". Every method that walks this
		/// array skips null slots, so a station may have fewer than four rails configured.
		/// </summary>
		private Rail[] _Rails = new Rail[4];

		public IoTransferPlatform(string module, System.Xml.XmlElement node)
		{
			// The module name comes from the node's "module" attribute; the module constructor
			// argument is not used.
			this.Module = node.GetAttribute("module");
			this.Name = node.GetAttribute("id");
			this.Display = node.GetAttribute("display");
			this.DeviceID = node.GetAttribute("schematicId");

			// Slot index equals rail name minus one. SetProductCode and SetHostInfo address rails
			// by this zero-based index.
			this._Rails[0] = ParseDeviceNode<Rail>("rail1", node);
			this._Rails[1] = ParseDeviceNode<Rail>("rail2", node);
			this._Rails[2] = ParseDeviceNode<Rail>("rail3", node);
			this._Rails[3] = ParseDeviceNode<Rail>("rail4", node);

			//DI
			DI_Unconfirmed_Cleared_can_not__auto_run = this.ParseDiNode(nameof(DI_Unconfirmed_Cleared_can_not__auto_run), node);
			DI_Auto_runing_can_not_Manual = this.ParseDiNode(nameof(DI_Auto_runing_can_not_Manual), node);
			DI_EM_stop_can_not_manual_and_auto = this.ParseDiNode(nameof(DI_EM_stop_can_not_manual_and_auto), node);
			DI_Alarming__can_not_auto_run = this.ParseDiNode(nameof(DI_Alarming__can_not_auto_run), node);
			DI_Manual_model_can_not_auto_run = this.ParseDiNode(nameof(DI_Manual_model_can_not_auto_run), node);
			DI_Discharge_finish = this.ParseDiNode(nameof(DI_Discharge_finish), node);
			DI_Feeding_complete = this.ParseDiNode(nameof(DI_Feeding_complete), node);
			DI_TM_Auto_Running = this.ParseDiNode(nameof(DI_TM_Auto_Running), node);
			DI_TM_Alarm__Model = this.ParseDiNode(nameof(DI_TM_Alarm__Model), node);
			DI_TM_Manual__Model_ = this.ParseDiNode(nameof(DI_TM_Manual__Model_), node);
			DI_TM_Auto_Model_ = this.ParseDiNode(nameof(DI_TM_Auto_Model_), node);
			DI_Init_Completed = this.ParseDiNode(nameof(DI_Init_Completed), node);
			DI_EMO = this.ParseDiNode(nameof(DI_EMO), node);
			DI_Safe_Interlock_Front = this.ParseDiNode(nameof(DI_Safe_Interlock_Front), node);
			DI_Safe_Interlock_Left = this.ParseDiNode(nameof(DI_Safe_Interlock_Left), node);
			DI_Safe_Interlock_Behind = this.ParseDiNode(nameof(DI_Safe_Interlock_Behind), node);
			DI_Safe_Interlock_Right = this.ParseDiNode(nameof(DI_Safe_Interlock_Right), node);
			// The scanning points use fixed keys instead of nameof, so renaming these properties
			// does not change what is looked up.
			_diScanning = this.ParseDiNode("diScanning", node);
			DI_M0_Belt_Empty = this.ParseDiNode(nameof(DI_M0_Belt_Empty), node);
			DI_M1_Belt_Overload = this.ParseDiNode(nameof(DI_M1_Belt_Overload), node);
			DI_M4_Belt_Empty = this.ParseDiNode(nameof(DI_M4_Belt_Empty), node);
			DI_M5_Belt_Overload = this.ParseDiNode(nameof(DI_M5_Belt_Overload), node);

			//DO
			DO_recipe__uploaded = this.ParseDoNode(nameof(DO_recipe__uploaded), node);
			DO_Confirm_material_has_been_cleared = this.ParseDoNode(nameof(DO_Confirm_material_has_been_cleared), node);
			DO_TM_Ask__auto_stop = this.ParseDoNode(nameof(DO_TM_Ask__auto_stop), node);
			DO_TM_Ask__auto_start = this.ParseDoNode(nameof(DO_TM_Ask__auto_start), node);
			DO_TM_Ask_manual_model = this.ParseDoNode(nameof(DO_TM_Ask_manual_model), node);
			DO_TM_Ask_auto_model = this.ParseDoNode(nameof(DO_TM_Ask_auto_model), node);
			DO_chamber_closed = this.ParseDoNode(nameof(DO_chamber_closed), node);
			DO_chamber_opened = this.ParseDoNode(nameof(DO_chamber_opened), node);
			DO_ask__feeding_ = this.ParseDoNode(nameof(DO_ask__feeding_), node);
			DO_TM_reset_PC_ = this.ParseDoNode(nameof(DO_TM_reset_PC_), node);
			DO_TM_Init = this.ParseDoNode(nameof(DO_TM_Init), node);
			DO_Safe_door__singal_work = this.ParseDoNode(nameof(DO_Safe_door__singal_work), node);
			_doEnableScan = this.ParseDoNode("doEnableScan", node);
			_doScanSucceeded = this.ParseDoNode("doScanSucceeded", node);
			_doScanFailed = this.ParseDoNode("doScanFailed", node);

			//AO
			AO_PB_CHB_Motor_Initial_place = this.ParseAoNode(nameof(AO_PB_CHB_Motor_Initial_place), node);
			AO_PB_CHB_Motor_push_in__place = this.ParseAoNode(nameof(AO_PB_CHB_Motor_push_in__place), node);
			AO_PB_CHB_Motor_push_out__place = this.ParseAoNode(nameof(AO_PB_CHB_Motor_push_out__place), node);
			AO_Product_margin = this.ParseAoNode(nameof(AO_Product_margin), node);
			AO_Box_width = this.ParseAoNode(nameof(AO_Box_width), node);
			AO_Product_width = this.ParseAoNode(nameof(AO_Product_width), node);
			AO_Product_length = this.ParseAoNode(nameof(AO_Product_length), node);
			_aoScan_position = this.ParseAoNode("aoPB_CHB_scan_position", node);
			AO_Product_floor_space = this.ParseAoNode(nameof(AO_Product_floor_space), node);
			AO_Product_number_of_plies = this.ParseAoNode(nameof(AO_Product_number_of_plies), node);
			AO_Concave_depth_of_box_bottom = this.ParseAoNode(nameof(AO_Concave_depth_of_box_bottom), node);
			AO_Exit_stick__time_ = this.ParseAoNode(nameof(AO_Exit_stick__time_), node);
			AO_Entrance_stick__time_ = this.ParseAoNode(nameof(AO_Entrance_stick__time_), node);
			AO_Material_arrival_time = this.ParseAoNode(nameof(AO_Material_arrival_time), node);
			AO_Box_arrival_time = this.ParseAoNode(nameof(AO_Box_arrival_time), node);
			AO_L_R_Cylinder_arrival_time = this.ParseAoNode(nameof(AO_L_R_Cylinder_arrival_time), node);
			AO_U_D_Cylinder_arrival_time = this.ParseAoNode(nameof(AO_U_D_Cylinder_arrival_time), node);
			AO_PB_CHB__no_interference_position = this.ParseAoNode(nameof(AO_PB_CHB__no_interference_position), node);
			AO_TM_Origin_times = this.ParseAoNode(nameof(AO_TM_Origin_times), node);
			AO_S0_CCW_limit_position = this.ParseAoNode(nameof(AO_S0_CCW_limit_position), node);
			AO_S0_CW_limit_position = this.ParseAoNode(nameof(AO_S0_CW_limit_position), node);
			AO_S0_no_interference_position = this.ParseAoNode(nameof(AO_S0_no_interference_position), node);
			AO_S0_in_M0_Position = this.ParseAoNode(nameof(AO_S0_in_M0_Position), node);
			AO_S0_in_M1_Position = this.ParseAoNode(nameof(AO_S0_in_M1_Position), node);
			AO_S0_in_R1_Position = this.ParseAoNode(nameof(AO_S0_in_R1_Position), node);
			AO_S0_in_R2_Position = this.ParseAoNode(nameof(AO_S0_in_R2_Position), node);
			AO_S0_in_R3_Position = this.ParseAoNode(nameof(AO_S0_in_R3_Position), node);
			AO_S0_in_R4_Position = this.ParseAoNode(nameof(AO_S0_in_R4_Position), node);
			AO_S1_CCW_limit_position = this.ParseAoNode(nameof(AO_S1_CCW_limit_position), node);
			AO_S1_CW_limit_position = this.ParseAoNode(nameof(AO_S1_CW_limit_position), node);
			AO_S1_in_M0_start_Position = this.ParseAoNode(nameof(AO_S1_in_M0_start_Position), node);
			AO_S1_in_M0_end_Position = this.ParseAoNode(nameof(AO_S1_in_M0_end_Position), node);
			AO_S1_in_M1_start_Position = this.ParseAoNode(nameof(AO_S1_in_M1_start_Position), node);
			AO_S1_in_M1_end_Position = this.ParseAoNode(nameof(AO_S1_in_M1_end_Position), node);
			AO_S1_in_M0_Position = this.ParseAoNode(nameof(AO_S1_in_M0_Position), node);
			AO_S1_in_M1_Position = this.ParseAoNode(nameof(AO_S1_in_M1_Position), node);
			AO_S1_in_R1_Position = this.ParseAoNode(nameof(AO_S1_in_R1_Position), node);
			AO_S1_in_R2_Position = this.ParseAoNode(nameof(AO_S1_in_R2_Position), node);
			AO_S1_in_R3_Position = this.ParseAoNode(nameof(AO_S1_in_R3_Position), node);
			AO_S1_in_R4_Position = this.ParseAoNode(nameof(AO_S1_in_R4_Position), node);
			AO_S2_CCW_limit_position = this.ParseAoNode(nameof(AO_S2_CCW_limit_position), node);
			AO_S2_CW_limit_position = this.ParseAoNode(nameof(AO_S2_CW_limit_position), node);
			AO_S3_CCW_limit_position = this.ParseAoNode(nameof(AO_S3_CCW_limit_position), node);
			AO_S3_CW_limit_position = this.ParseAoNode(nameof(AO_S3_CW_limit_position), node);
			AO_S3_no_interference_position = this.ParseAoNode(nameof(AO_S3_no_interference_position), node);
			AO_S3_in_M0_Position = this.ParseAoNode(nameof(AO_S3_in_M0_Position), node);
			AO_S3_in_M1_Position = this.ParseAoNode(nameof(AO_S3_in_M1_Position), node);
			AO_S3_in_R1_Position = this.ParseAoNode(nameof(AO_S3_in_R1_Position), node);
			AO_S3_in_R2_Position = this.ParseAoNode(nameof(AO_S3_in_R2_Position), node);
			AO_S3_in_R3_Position = this.ParseAoNode(nameof(AO_S3_in_R3_Position), node);
			AO_S3_in_R4_Position = this.ParseAoNode(nameof(AO_S3_in_R4_Position), node);
			AO_S4_CCW_limit_position = this.ParseAoNode(nameof(AO_S4_CCW_limit_position), node);
			AO_S4_CW_limit_position = this.ParseAoNode(nameof(AO_S4_CW_limit_position), node);
			AO_S4_in_M0_start_Position = this.ParseAoNode(nameof(AO_S4_in_M0_start_Position), node);
			AO_S4_in_M0_end_Position = this.ParseAoNode(nameof(AO_S4_in_M0_end_Position), node);
			AO_S4_in_M1_start_Position = this.ParseAoNode(nameof(AO_S4_in_M1_start_Position), node);
			AO_S4_in_M1_end_Position = this.ParseAoNode(nameof(AO_S4_in_M1_end_Position), node);
			AO_S4_in_M0_Position = this.ParseAoNode(nameof(AO_S4_in_M0_Position), node);
			AO_S4_in_M1_Position = this.ParseAoNode(nameof(AO_S4_in_M1_Position), node);
			AO_S4_in_R1_Position = this.ParseAoNode(nameof(AO_S4_in_R1_Position), node);
			AO_S4_in_R2_Position = this.ParseAoNode(nameof(AO_S4_in_R2_Position), node);
			AO_S4_in_R3_Position = this.ParseAoNode(nameof(AO_S4_in_R3_Position), node);
			AO_S4_in_R4_Position = this.ParseAoNode(nameof(AO_S4_in_R4_Position), node);

			//AI
			AI_LS_IN_Station_number_of_plies = this.ParseAiNode(nameof(AI_LS_IN_Station_number_of_plies), node);
			AI_LS_OUT_Station_number_of_plies = this.ParseAiNode(nameof(AI_LS_OUT_Station_number_of_plies), node);
			AI_PB_CHB_Station_State_value = this.ParseAiNode(nameof(AI_PB_CHB_Station_State_value), node);
			AI_TS_out__Station_State_value = this.ParseAiNode(nameof(AI_TS_out__Station_State_value), node);
			AI_LS_out__Station_State_value = this.ParseAiNode(nameof(AI_LS_out__Station_State_value), node);

			#region SC的参数
			// The configuration keys are fixed strings, independent of the field names. Timeouts
			// and positions are doubles, the origin count is an integer, and the interlock-check
			// and scanner-enable switches are booleans.
			this._scUpDownCylinderMoveTimeout = this.ParseScNodeDouble("scUpDownCylinderMoveTimeout", node);
			this._scLeftRightCylinderMoveTimeout = this.ParseScNodeDouble("scLeftRightCylinderMoveTimeout", node);
			this._scBoxArriveTimeout = this.ParseScNodeDouble("scBoxArriveTimeout", node);
			this._scMaterialArriveTimeout = this.ParseScNodeDouble("scMaterialArriveTimeout", node);
			this._scEntranceStickTimeout = this.ParseScNodeDouble("scEntranceStickTimeout", node);
			this._scExitStickTimeout = this.ParseScNodeDouble("scExitStickTimeout", node);
			this._scPushBarInSafePosition = this.ParseScNodeDouble("scPushBarInSafePosition", node);
			this._scPushBarChamberSafePosition = this.ParseScNodeDouble("scPushBarChamberSafePosition", node);
			this._scPushBarInInitialPlace = this.ParseScNodeDouble("scPushBarInInitialPlace", node);
			this._scPushBarInWorkPlace = this.ParseScNodeDouble("scPushBarInWorkPlace", node);
			this._scPushBarChamberInitialPlace = this.ParseScNodeDouble("scPushBarChamberInitialPlace", node);
            this._scPushBarChamberPushInPlace = this.ParseScNodeDouble("scPushBarChamberPushInPlace", node);
            this._scPushBarChamberPushOutPlace = this.ParseScNodeDouble("scPushBarChamberPushOutPlace", node);
			this._scOriginTime = this.ParseScNodeInteger("scOriginTime", node);
			this._scCheckSafeInterlock = this.ParseScNodeBool("scCheckSafeInterlock", node);
			this._scReplaceTheFeedingBoxPlace = this.ParseScNodeDouble("scReplaceTheFeedingBoxPlace", node);
			this._scReplaceBoxTime = this.ParseScNodeDouble("scReplaceBoxTime", node);
			this._scEnableScanner = this.ParseScNodeBool("scEnableScanner", node);
			this._scS0CCWLimitPosition = this.ParseScNodeDouble("scS0CCWLimitPosition", node);
			this._scS0CWLimitPosition = this.ParseScNodeDouble("scS0CWLimitPosition", node);
			this._scS0NoInterferencePosition = this.ParseScNodeDouble("scS0NoInterferencePosition", node);
			this._scS0InM0Position = this.ParseScNodeDouble("scS0InM0Position", node);
			this._scS0InM1Position = this.ParseScNodeDouble("scS0InM1Position", node);
			this._scS0InR1Position = this.ParseScNodeDouble("scS0InR1Position", node);
			this._scS0InR2Position = this.ParseScNodeDouble("scS0InR2Position", node);
			this._scS0InR3Position = this.ParseScNodeDouble("scS0InR3Position", node);
			this._scS0InR4Position = this.ParseScNodeDouble("scS0InR4Position", node);
			this._scS1CCWLimitPosition = this.ParseScNodeDouble("scS1CCWLimitPosition", node);
			this._scS1CWLimitPosition = this.ParseScNodeDouble("scS1CWLimitPosition", node);
			this._scS1InM0StartPosition = this.ParseScNodeDouble("scS1InM0StartPosition", node);
			this._scS1InM0EndPosition = this.ParseScNodeDouble("scS1InM0EndPosition", node);
			this._scS1InM1StartPosition = this.ParseScNodeDouble("scS1InM1StartPosition", node);
			this._scS1InM1EndPosition = this.ParseScNodeDouble("scS1InM1EndPosition", node);
			this._scS1InM0Position = this.ParseScNodeDouble("scS1InM0Position", node);
			this._scS1InM1Position = this.ParseScNodeDouble("scS1InM1Position", node);
			this._scS1InR1Position = this.ParseScNodeDouble("scS1InR1Position", node);
			this._scS1InR2Position = this.ParseScNodeDouble("scS1InR2Position", node);
			this._scS1InR3Position = this.ParseScNodeDouble("scS1InR3Position", node);
			this._scS1InR4Position = this.ParseScNodeDouble("scS1InR4Position", node);
			this._scS2CCWLimitPosition = this.ParseScNodeDouble("scS2CCWLimitPosition", node);
			this._scS2CWLimitPosition = this.ParseScNodeDouble("scS2CWLimitPosition", node);
			this._scS2NoInterferencePosition = this.ParseScNodeDouble("scS2NoInterferencePosition", node);
			this._scS2PushInPlace = this.ParseScNodeDouble("scS2PushInPlace", node);
			this._scS2PushOutPlace = this.ParseScNodeDouble("scS2PushOutPlace", node);
			this._scS3CCWLimitPosition = this.ParseScNodeDouble("scS3CCWLimitPosition", node);
			this._scS3CWLimitPosition = this.ParseScNodeDouble("scS3CWLimitPosition", node);
			this._scS3NoInterferencePosition = this.ParseScNodeDouble("scS3NoInterferencePosition", node);
			this._scS3InM0Position = this.ParseScNodeDouble("scS3InM0Position", node);
			this._scS3InM1Position = this.ParseScNodeDouble("scS3InM1Position", node);
			this._scS3InR1Position = this.ParseScNodeDouble("scS3InR1Position", node);
			this._scS3InR2Position = this.ParseScNodeDouble("scS3InR2Position", node);
			this._scS3InR3Position = this.ParseScNodeDouble("scS3InR3Position", node);
			this._scS3InR4Position = this.ParseScNodeDouble("scS3InR4Position", node);
			this._scS4CCWLimitPosition = this.ParseScNodeDouble("scS4CCWLimitPosition", node);
			this._scS4CWLimitPosition = this.ParseScNodeDouble("scS4CWLimitPosition", node);
			this._scS4InM0StartPosition = this.ParseScNodeDouble("scS4InM0StartPosition", node);
			this._scS4InM0EndPosition = this.ParseScNodeDouble("scS4InM0EndPosition", node);
			this._scS4InM1StartPosition = this.ParseScNodeDouble("scS4InM1StartPosition", node);
			this._scS4InM1EndPosition = this.ParseScNodeDouble("scS4InM1EndPosition", node);
			this._scS4InM0Position = this.ParseScNodeDouble("scS4InM0Position", node);
			this._scS4InM1Position = this.ParseScNodeDouble("scS4InM1Position", node);
			this._scS4InR1Position = this.ParseScNodeDouble("scS4InR1Position", node);
			this._scS4InR2Position = this.ParseScNodeDouble("scS4InR2Position", node);
			this._scS4InR3Position = this.ParseScNodeDouble("scS4InR3Position", node);
			this._scS4InR4Position = this.ParseScNodeDouble("scS4InR4Position", node);
			#endregion
		}

		/// <summary>
		/// 初始化
		/// </summary>
		/// <returns></returns>
		public bool Initialize()
		{
			// Pushes the configuration values to the outputs before the subscription and
			// operations are registered. The first snapshot and the first operator command then
			// already see the configured values.
			Sc2AO();
			//定义自动复位DO列表
			_dicAutoResetDoList[this.DO_recipe__uploaded] = _timerIO_0;
			_dicAutoResetDoList[this.DO_Confirm_material_has_been_cleared] = _timerIO_1;
			_dicAutoResetDoList[this.DO_TM_Ask__auto_stop] = _timerIO_2;
			_dicAutoResetDoList[this.DO_TM_Ask__auto_start] = _timerIO_3;
			_dicAutoResetDoList[this.DO_TM_Ask_manual_model] = _timerIO_4;
			_dicAutoResetDoList[this.DO_TM_Ask_auto_model] = _timerIO_5;
			_dicAutoResetDoList[this.DO_chamber_closed] = _timerIO_6;
			_dicAutoResetDoList[this.DO_chamber_opened] = _timerIO_7;
			// DO_TM_reset_PC_ is cleared by two paths: this 500-count auto-reset entry and the
			// 3000 check against _timerReset in Monitor. Whichever condition is met first drops
			// the output.
			_dicAutoResetDoList[this.DO_TM_reset_PC_] = _timerIO_9;
			_dicAutoResetDoList[this.DO_TM_Init] = _timerIO_10;

			// 初始化所有的di报警
			this._triggers.Module = this.Module;
			this._triggers.ModuleDisplay = this.Display;
			// Every trigger added here uses the DefaultAlarm event and passes true as the last
			// argument. These seven inputs are exactly the set that HasError scans.
			_triggers.Add(DI_Unconfirmed_Cleared_can_not__auto_run, Resources.UnconfirmedClearedCanNotAutoRun, EventEnum.DefaultAlarm, true);
			_triggers.Add(DI_Auto_runing_can_not_Manual, Resources.AutoRuningCanNotManual, EventEnum.DefaultAlarm, true);
			_triggers.Add(DI_EM_stop_can_not_manual_and_auto, Resources.EMStopCanNotManualAndAuto, EventEnum.DefaultAlarm, true);
			_triggers.Add(DI_Alarming__can_not_auto_run, Resources.AlarmingCanNotAutoRun, EventEnum.DefaultAlarm, true);
			_triggers.Add(DI_Manual_model_can_not_auto_run, Resources.ManualModelCanNotAutoRun, EventEnum.DefaultAlarm, true);
			string stickTips = Resources.IoTransferPlatform_Initialize_RNRNStickErrorPleaseRN1ManuallyFixTheIssueRN2ClickResetToContinueRun;
			_triggers.Add(DI_EMO, Resources.IoTransferPlatform_Initialize_EMOPushedAndNotReset, EventEnum.DefaultAlarm, true);
			_triggers.Add(DI_TM_Alarm__Model, Resources.IoTransferPlatform_Initialize_TMAlarmed, EventEnum.DefaultAlarm, true);

			// Registers a snapshot provider under "Device.{Module}.{Name}". The lambda runs on
			// every read and copies live accessor values, so each read reflects the current I/O
			// rather than a value cached at Initialize.
			DATA.Subscribe(string.Format("Device.{0}.{1}", this.Module, this.Name), () =>
			{
				var data = new AITTransferPlatformData()
				{
					DeviceName = this.Name,
					DeviceSchematicId = this.DeviceID,
					DisplayName = this.Display,
					DI_Unconfirmed_Cleared_can_not__auto_run = this.DI_Unconfirmed_Cleared_can_not__auto_run.Value,
					DI_Auto_runing_can_not_Manual = this.DI_Auto_runing_can_not_Manual.Value,
					DI_EM_stop_can_not_manual_and_auto = this.DI_EM_stop_can_not_manual_and_auto.Value,
					DI_Alarming__can_not_auto_run = this.DI_Alarming__can_not_auto_run.Value,
					DI_Manual_model_can_not_auto_run = this.DI_Manual_model_can_not_auto_run.Value,
					DI_Discharge_finish = this.DI_Discharge_finish.Value,
					DI_Feeding_complete = this.DI_Feeding_complete.Value,
					DI_TM_Auto_Running = this.DI_TM_Auto_Running.Value,
					DI_TM_Alarm__Model = this.DI_TM_Alarm__Model.Value,
					DI_TM_Manual__Model_ = this.DI_TM_Manual__Model_.Value,
					DI_TM_Auto_Model_ = this.DI_TM_Auto_Model_.Value,
					DI_Init_Completed = this.DI_Init_Completed.Value,
					DI_EMO = this.DI_EMO.Value,
					DI_Safe_Interlock_Front = this.DI_Safe_Interlock_Front.Value,
					DI_Safe_Interlock_Left = this.DI_Safe_Interlock_Left.Value,
					DI_Safe_Interlock_Behind = this.DI_Safe_Interlock_Behind.Value,
					DI_Safe_Interlock_Right = this.DI_Safe_Interlock_Right.Value,
					//DO部分
					DO_recipe__uploaded = this.DO_recipe__uploaded.Value,
					DO_Confirm_material_has_been_cleared = this.DO_Confirm_material_has_been_cleared.Value,
					DO_TM_Ask__auto_stop = this.DO_TM_Ask__auto_stop.Value,
					DO_TM_Ask__auto_start = this.DO_TM_Ask__auto_start.Value,
					DO_TM_Ask_manual_model = this.DO_TM_Ask_manual_model.Value,
					DO_TM_Ask_auto_model = this.DO_TM_Ask_auto_model.Value,
					DO_chamber_closed = this.DO_chamber_closed.Value,
					DO_chamber_opened = this.DO_chamber_opened.Value,
					DO_ask__feeding_ = this.DO_ask__feeding_.Value,
					DO_TM_reset_PC_ = this.DO_TM_reset_PC_.Value,
					DO_TM_Init = this.DO_TM_Init.Value,
					//AIO部分
					AO_PB_CHB_Motor_Initial_place = this.AO_PB_CHB_Motor_Initial_place.Value,
					AO_PB_CHB_Motor_push_in__place = this.AO_PB_CHB_Motor_push_in__place.Value,
					AO_PB_CHB_Motor_push_out__place = this.AO_PB_CHB_Motor_push_out__place.Value,
					AO_Product_margin = this.AO_Product_margin.Value,
					AO_Box_width = this.AO_Box_width.Value,
					AO_Product_width = this.AO_Product_width.Value,
					AO_Product_length = this.AO_Product_length.Value,
					AO_Product_floor_space = this.AO_Product_floor_space.Value,
					AO_Product_number_of_plies = this.AO_Product_number_of_plies.Value,
					AO_Concave_depth_of_box_bottom = this.AO_Concave_depth_of_box_bottom.Value,
					AO_Exit_stick__time_ = this.AO_Exit_stick__time_.Value,
					AO_Entrance_stick__time_ = this.AO_Entrance_stick__time_.Value,
					AO_Material_arrival_time = this.AO_Material_arrival_time.Value,
					AO_Box_arrival_time = this.AO_Box_arrival_time.Value,
					AO_L_R_Cylinder_arrival_time = this.AO_L_R_Cylinder_arrival_time.Value,
					AO_U_D_Cylinder_arrival_time = this.AO_U_D_Cylinder_arrival_time.Value,
					AO_PB_CHB__no_interference_position = this.AO_PB_CHB__no_interference_position.Value,
					AO_Scan_position = this._aoScan_position.Value,
					AO_S0_CCW_limit_position = this.AO_S0_CCW_limit_position.Value,
					AO_S0_CW_limit_position = this.AO_S0_CW_limit_position.Value,
					AO_S0_no_interference_position = this.AO_S0_no_interference_position.Value,
					AO_S0_in_M0_Position = this.AO_S0_in_M0_Position.Value,
					AO_S0_in_M1_Position = this.AO_S0_in_M1_Position.Value,
					AO_S0_in_R1_Position = this.AO_S0_in_R1_Position.Value,
					AO_S0_in_R2_Position = this.AO_S0_in_R2_Position.Value,
					AO_S0_in_R3_Position = this.AO_S0_in_R3_Position.Value,
					AO_S0_in_R4_Position = this.AO_S0_in_R4_Position.Value,
					AO_S1_CCW_limit_position = this.AO_S1_CCW_limit_position.Value,
					AO_S1_CW_limit_position = this.AO_S1_CW_limit_position.Value,
					AO_S1_in_M0_start_Position = this.AO_S1_in_M0_start_Position.Value,
					AO_S1_in_M0_end_Position = this.AO_S1_in_M0_end_Position.Value,
					AO_S1_in_M1_start_Position = this.AO_S1_in_M1_start_Position.Value,
					AO_S1_in_M1_end_Position = this.AO_S1_in_M1_end_Position.Value,
					AO_S1_in_M0_Position = this.AO_S1_in_M0_Position.Value,
					AO_S1_in_M1_Position = this.AO_S1_in_M1_Position.Value,
					AO_S1_in_R1_Position = this.AO_S1_in_R1_Position.Value,
					AO_S1_in_R2_Position = this.AO_S1_in_R2_Position.Value,
					AO_S1_in_R3_Position = this.AO_S1_in_R3_Position.Value,
					AO_S1_in_R4_Position = this.AO_S1_in_R4_Position.Value,
					AO_S2_CCW_limit_position = this.AO_S2_CCW_limit_position.Value,
					AO_S2_CW_limit_position = this.AO_S2_CW_limit_position.Value,
					AO_S3_CCW_limit_position = this.AO_S3_CCW_limit_position.Value,
					AO_S3_CW_limit_position = this.AO_S3_CW_limit_position.Value,
					AO_S3_no_interference_position = this.AO_S3_no_interference_position.Value,
					AO_S3_in_M0_Position = this.AO_S3_in_M0_Position.Value,
					AO_S3_in_M1_Position = this.AO_S3_in_M1_Position.Value,
					AO_S3_in_R1_Position = this.AO_S3_in_R1_Position.Value,
					AO_S3_in_R2_Position = this.AO_S3_in_R2_Position.Value,
					AO_S3_in_R3_Position = this.AO_S3_in_R3_Position.Value,
					AO_S3_in_R4_Position = this.AO_S3_in_R4_Position.Value,
					AO_S4_CCW_limit_position = this.AO_S4_CCW_limit_position.Value,
					AO_S4_CW_limit_position = this.AO_S4_CW_limit_position.Value,
					AO_S4_in_M0_start_Position = this.AO_S4_in_M0_start_Position.Value,
					AO_S4_in_M0_end_Position = this.AO_S4_in_M0_end_Position.Value,
					AO_S4_in_M1_start_Position = this.AO_S4_in_M1_start_Position.Value,
					AO_S4_in_M1_end_Position = this.AO_S4_in_M1_end_Position.Value,
					AO_S4_in_M0_Position = this.AO_S4_in_M0_Position.Value,
					AO_S4_in_M1_Position = this.AO_S4_in_M1_Position.Value,
					AO_S4_in_R1_Position = this.AO_S4_in_R1_Position.Value,
					AO_S4_in_R2_Position = this.AO_S4_in_R2_Position.Value,
					AO_S4_in_R3_Position = this.AO_S4_in_R3_Position.Value,
					AO_S4_in_R4_Position = this.AO_S4_in_R4_Position.Value,
					//AI部分
					AI_LS_IN_Station_number_of_plies = this.AI_LS_IN_Station_number_of_plies.Value,
					AI_LS_OUT_Station_number_of_plies = this.AI_LS_OUT_Station_number_of_plies.Value,
					AI_PB_CHB_Station_State_value = (int)this.AI_PB_CHB_Station_State_value.Value,
					AI_TS_out__Station_State_value = (int)this.AI_TS_out__Station_State_value.Value,
					AI_LS_out__Station_State_value = (int)this.AI_LS_out__Station_State_value.Value,
				};
				return data;
			}, SubscriptionAttribute.FLAG.IgnoreArchive);

			// Each operation is registered as "{Name}.{operation}" and takes its switch value from
			// param[0] as a string. Convert.ToBoolean accepts "True" or "False" in any case and
			// returns false for a null string. A non-string argument fails the cast, and any other
			// text throws FormatException.
			DEVICE.Register(string.Format("{0}.{1}", this.Name, AITTransferPlatformOperation.SetChamberClosed), (out string reason, int time, object[] param) =>
			{
				DO_chamber_closed.Value = Convert.ToBoolean((string)param[0]);
				reason = string.Format("Set Chamber Closed, {0}", param[0]);
				return true;
			});
			DEVICE.Register(string.Format("{0}.{1}", this.Name, AITTransferPlatformOperation.SetChamberOpened), (out string reason, int time, object[] param) =>
			{
				DO_chamber_opened.Value = Convert.ToBoolean((string)param[0]);
				reason = string.Format("Set Chamber Opened, {0}", param[0]);
				return true;
			});
			// SetAutoMode and SetManualMode write a single request line each; unlike SetAuto and
			// SetManual, they do not lower the opposite line.
			DEVICE.Register(string.Format("{0}.{1}", this.Name, AITTransferPlatformOperation.SetAutoMode), (out string reason, int time, object[] param) =>
			{
				DO_TM_Ask_auto_model.Value = Convert.ToBoolean((string)param[0]);
				reason = string.Format("Set Auto Mode, {0}", param[0]);
				return true;
			});
			DEVICE.Register(string.Format("{0}.{1}", this.Name, AITTransferPlatformOperation.SetManualMode), (out string reason, int time, object[] param) =>
			{
				DO_TM_Ask_manual_model.Value = Convert.ToBoolean((string)param[0]);
				reason = string.Format("Set Manual Mode, {0}", param[0]);
				return true;
			});
			DEVICE.Register(string.Format("{0}.{1}", this.Name, AITTransferPlatformOperation.StartTMAuto), (out string reason, int time, object[] param) =>
			{
				DO_TM_Ask__auto_start.Value = Convert.ToBoolean((string)param[0]);
				reason = string.Format("Set Auto Mode, {0}", param[0]);
				return true;
			});
			DEVICE.Register(string.Format("{0}.{1}", this.Name, AITTransferPlatformOperation.StopTMAuto), (out string reason, int time, object[] param) =>
			{
				DO_TM_Ask__auto_stop.Value = Convert.ToBoolean((string)param[0]);
				reason = string.Format("Set Auto Mode, {0}", param[0]);
				return true;
			});
			// Raising the wait-load/unload request is refused unless the chamber lid reports Open,
			// and in that case the output is left unchanged. Lowering it is always allowed,
			// whatever state the lid is in.
			DEVICE.Register(string.Format("{0}.{1}", this.Name, AITTransferPlatformOperation.SetWaitLoadUnload), (out string reason, int time, object[] param) =>
			{
				bool status = Convert.ToBoolean((string)param[0]);
				if (status && DeviceModel.ChamberLid.LidStatus != Core.RT.Device.Unit.LidState.Open)
				{
					reason = string.Format("Chamber lid is not open, can not set wait load/unload signal");
					return false;
				}
				DO_ask__feeding_.Value = status;
				reason = string.Format("Set wait load/unload, {0}", param[0]);
				return true;
			});
			// Only echoes the argument back in the reason text; no I/O is touched.
			DEVICE.Register(string.Format("{0}.{1}", this.Name, AITTransferPlatformOperation.SetWaitUnload), (out string reason, int time, object[] param) =>
			{
				reason = string.Format("Set wait unload, {0}", param[0]);
				return true;
			});
			DEVICE.Register(string.Format("{0}.{1}", this.Name, AITTransferPlatformOperation.SetMaterialCleared), (out string reason, int time, object[] param) =>
			{
				DO_Confirm_material_has_been_cleared.Value = Convert.ToBoolean((string)param[0]);
				reason = string.Format(Resources.SetMaterialCleared + param[0]);
				return true;
			});
			// Uses the same rule as InitDevice: raising init is refused while the PLC reports auto
			// running.
			DEVICE.Register(string.Format("{0}.{1}", this.Name, AITTransferPlatformOperation.InitDevice), (out string reason, int time, object[] param) =>
			{
				var init = Convert.ToBoolean((string)param[0]);
				return InitDevice(init, out reason);
			});
			// param[0] is the recipe XML content and param[1] the recipe id. The recipe-uploaded
			// output raised inside UpdateRecipe is a pulse that Monitor clears after its timer.
			DEVICE.Register(string.Format("{0}.{1}", this.Name, AITTransferPlatformOperation.TMRecipeUploaded), (out string reason, int time, object[] param) =>
			{
				UpdateRecipe((string)param[0], (string)param[1]);
				reason = string.Format(Resources.SetTMRecipeUploaded);
				return true;
			});
			// The two slot-changed operations only return a message and change no outputs.
			DEVICE.Register(string.Format("{0}.{1}", this.Name, AITTransferPlatformOperation.LoadStationInSlotChanged), (out string reason, int time, object[] param) =>
			{
				reason = string.Format(Resources.LoadStationInSlotChanged);
				return true;
			});
			DEVICE.Register(string.Format("{0}.{1}", this.Name, AITTransferPlatformOperation.LoadStationOutSlotChanged), (out string reason, int time, object[] param) =>
			{
				reason = string.Format(Resources.LoadStationOutSlotChanged);
				return true;
			});
			return true;
		}

		/// <summary>
		/// 结束设备
		/// </summary>
		public void Terminate()
		{

		}

		/// <summary>
		/// 模块执行函数
		/// </summary>
		public void Monitor()
		{

			#region 轮询SC赋值
			// Runs before every other step, so configuration changes reach the outputs within one
			// scan. It also re-asserts _doEnableScan before the scanning check further down reads
			// it.
			Sc2AO();
			#endregion

			#region 自动复位DO列表
			// Trace for one output: it goes high in scan n, and its idle timer is started with
			// 500. In a later scan the timer reports timeout, so it is stopped and the output is
			// written false. If the output drops earlier, the else branch stops the timer, so the
			// next rise gets a full interval.
			foreach(var item in _dicAutoResetDoList)
			{
				if(item.Key.Value)
				{
					if(item.Value.IsTimeout())
					{
						item.Value.Stop();
						item.Key.Value = false;
					}
					else if(item.Value.IsIdle())
					{
						item.Value.Start(500);
					}
				}
				else
					item.Value.Stop();
			}
			#endregion

			#region 检查所有的预定义trigger
			// Evaluates every registered alarm input; what is posted and when is decided inside
			// the trigger group.
			_triggers.Monitor();
			#endregion

			// 判断安全门开启
			this._trigFrontSafeDoorOpen.CLK = this.DI_Safe_Interlock_Front.Value;
			if (this._trigFrontSafeDoorOpen.Q)
				Core.RT.Event.EV.PostMessage(this.Module, EventEnum.DefaultWarning, Resources.IoTransferPlatform_Monitor_SafeDoorIsOpen);
			this._trigLeftSafeDoorOpen.CLK = this.DI_Safe_Interlock_Left.Value;
			if (this._trigLeftSafeDoorOpen.Q)
                Core.RT.Event.EV.PostMessage(this.Module, EventEnum.DefaultWarning, Resources.IoTransferPlatform_Monitor_SafeDoorIsOpen);
			this._trigBehindSafeDoorOpen.CLK = this.DI_Safe_Interlock_Behind.Value;
			if (this._trigBehindSafeDoorOpen.Q)
				Core.RT.Event.EV.PostMessage(this.Module, EventEnum.DefaultWarning, Resources.IoTransferPlatform_Monitor_SafeDoorIsOpen);
			this._trigRightSafeDoorOpen.CLK = this.DI_Safe_Interlock_Right.Value;
			if (this._trigRightSafeDoorOpen.Q)
                Core.RT.Event.EV.PostMessage(this.Module, EventEnum.DefaultWarning, Resources.IoTransferPlatform_Monitor_SafeDoorIsOpen);

			// _timerReset is started only in Reset. If Reset has never run, this condition depends
			// on that timer's initial elapsed value.
			if (this.DO_TM_reset_PC_.Value && this._timerReset.GetElapseTime() > 3000)
				this.DO_TM_reset_PC_.Value = false;

			// IsScanningTriggered becomes true when at least one configured rail has StopSignal
			// set, and false otherwise. GetScanResult clears those signals, so after it runs the
			// flag falls on the next scan unless a rail stops again.
			if (this._doEnableScan.Value)
			{
				var stopCount = this._Rails.Where(x => x != null && x.StopSignal).Count();
				if (stopCount > 0)
				{
					this.IsScanningTriggered = true;
				}
				else
				{
					this.IsScanningTriggered = false;
				}
			}

			#region 烟机的信号报警
			// All four belt triggers are clocked before the OR is evaluated, so each one sees its
			// input in every scan even when an earlier trigger already fired.
			_trigM0BeltEmpty.CLK = this.DI_M0_Belt_Empty.Value;
			_trigM1BeltOverload.CLK = this.DI_M1_Belt_Overload.Value;
			_trigM4BeltEmpty.CLK = this.DI_M4_Belt_Empty.Value;
			_trigM5BeltOverload.CLK = this.DI_M5_Belt_Overload.Value;
			if (_trigM0BeltEmpty.R || _trigM1BeltOverload.R || _trigM4BeltEmpty.R || _trigM5BeltOverload.R)
			{
				// A rising belt alarm only blinks the buzzer with the argument 1000; no event
				// message is posted from here.
				DeviceModel.SignalTower.BuzzerBlinking(1000);
			}
			#endregion
		}

		#region 自定义函数

		/// <summary>
		/// 变传递控制模式为自动化
		/// </summary>
		internal void SetAuto()
		{
			// The opposite request line is lowered first, so this method never leaves both mode
			// requests high. Both lines are in the auto-reset table and drop again after their
			// timer.
			this.DO_TM_Ask_manual_model.Value = false;
			this.DO_TM_Ask_auto_model.Value = true;
		}

		/// <summary>
		/// 变传递控制模式为手动
		/// </summary>
		internal void SetManual()
		{
			this.DO_TM_Ask_auto_model.Value = false;
			this.DO_TM_Ask_manual_model.Value = true;
		}

		/// <summary>
		/// 向对接设备发出run信号 对接设备开始自动化工作
		/// </summary>
		internal void Run()
		{
			// Start and stop requests are written as a complementary pair, and both are auto-reset
			// pulses.
			this.DO_TM_Ask__auto_stop.Value = false;
			this.DO_TM_Ask__auto_start.Value = true;
		}

		/// <summary>
		/// 向对接设备发出stop信号
		/// </summary>
		internal void Stop()
		{
			this.DO_TM_Ask__auto_start.Value = false;
			this.DO_TM_Ask__auto_stop.Value = true;
		}

		/// <summary>
		/// 正在送货
		/// </summary>
		/// <param name="feed"></param>
		internal void AskFeed(bool feed)
		{
			// DO_ask__feeding_ is not in the auto-reset table, so the level written here holds
			// until the next call or the SetWaitLoadUnload operation. Unlike that operation, no
			// lid check is made here.
			this.DO_ask__feeding_.Value = feed;
		}

		/// <summary>
		/// 发送完成修改信号
		/// </summary>
		/// <param name="discharge"></param>
		internal void AskDischarge(bool discharge)
		{
			// Writes the auto-start request output, the same line that Run raises, without
			// touching the stop request.
			this.DO_TM_Ask__auto_start.Value = discharge;
		}

		internal bool InitDevice(bool init, out string reason)
		{
			// Only raising init is checked against the running input; passing false always
			// succeeds and lowers the output.
			if (init && this.DI_TM_Auto_Running.Value)
			{
				// 运行中的时候，不允许初始化
				reason = Resources.IoTransferPlatform_InitDevice_TMRunningCanNotInitialize;
				return false;
			}
			else
			{
				// DO_TM_Init is in the auto-reset table, so a successful true is seen by the PLC
				// as a pulse.
				this.DO_TM_Init.Value = init;
				reason = string.Format(Resources.IoTransferPlatform_InitDevice_SetTMInitialize + (init ? "ON" : "OFF"));
				return true;
			}
		}

		/// <summary>
		/// 轮询SC赋值
		/// </summary>
		private void Sc2AO()
		{
			// Each double configuration value is narrowed to float for the analog output, so very
			// large or very precise values lose precision. The integer origin count is widened to
			// float.
			this.AO_U_D_Cylinder_arrival_time.Value = (float)this._scUpDownCylinderMoveTimeout.Value;
			this.AO_L_R_Cylinder_arrival_time.Value = (float)this._scLeftRightCylinderMoveTimeout.Value;
			this.AO_Box_arrival_time.Value = (float)this._scBoxArriveTimeout.Value;
			this.AO_Material_arrival_time.Value = (float)this._scMaterialArriveTimeout.Value;
			this.AO_Entrance_stick__time_.Value = (float)this._scEntranceStickTimeout.Value;
			this.AO_Exit_stick__time_.Value = (float)this._scExitStickTimeout.Value;
			// The push-bar chamber initial place feeds the PB_CHB motor initial output, and the S2
			// no-interference and push-in/out items further down feed the PB_CHB outputs. There
			// are no S2 position outputs besides the two limits.
			this.AO_PB_CHB_Motor_Initial_place.Value = (float)this._scPushBarChamberInitialPlace.Value;
			this.AO_TM_Origin_times.Value = (float)this._scOriginTime.Value;
			// Boolean items drive digital outputs here: the interlock-check switch and the scanner
			// enable.
			this.DO_Safe_door__singal_work.Value = this._scCheckSafeInterlock.Value;
			this._doEnableScan.Value = this._scEnableScanner.Value;
			this.AO_S0_CCW_limit_position.Value = (float)this._scS0CCWLimitPosition.Value;
			this.AO_S0_CW_limit_position.Value = (float)this._scS0CWLimitPosition.Value;
			this.AO_S0_no_interference_position.Value = (float)this._scS0NoInterferencePosition.Value;
			this.AO_S0_in_M0_Position.Value = (float)this._scS0InM0Position.Value;
			this.AO_S0_in_M1_Position.Value = (float)this._scS0InM1Position.Value;
			this.AO_S0_in_R1_Position.Value = (float)this._scS0InR1Position.Value;
			this.AO_S0_in_R2_Position.Value = (float)this._scS0InR2Position.Value;
			this.AO_S0_in_R3_Position.Value = (float)this._scS0InR3Position.Value;
			this.AO_S0_in_R4_Position.Value = (float)this._scS0InR4Position.Value;
			this.AO_S1_CCW_limit_position.Value = (float)this._scS1CCWLimitPosition.Value;
			this.AO_S1_CW_limit_position.Value = (float)this._scS1CWLimitPosition.Value;
			this.AO_S1_in_M0_start_Position.Value = (float)this._scS1InM0StartPosition.Value;
			this.AO_S1_in_M0_end_Position.Value = (float)this._scS1InM0EndPosition.Value;
			this.AO_S1_in_M1_start_Position.Value = (float)this._scS1InM1StartPosition.Value;
			this.AO_S1_in_M1_end_Position.Value = (float)this._scS1InM1EndPosition.Value;
			this.AO_S1_in_M0_Position.Value = (float)this._scS1InM0Position.Value;
			this.AO_S1_in_M1_Position.Value = (float)this._scS1InM1Position.Value;
			this.AO_S1_in_R1_Position.Value = (float)this._scS1InR1Position.Value;
			this.AO_S1_in_R2_Position.Value = (float)this._scS1InR2Position.Value;
			this.AO_S1_in_R3_Position.Value = (float)this._scS1InR3Position.Value;
			this.AO_S1_in_R4_Position.Value = (float)this._scS1InR4Position.Value;
			this.AO_S2_CCW_limit_position.Value = (float)this._scS2CCWLimitPosition.Value;
			this.AO_S2_CW_limit_position.Value = (float)this._scS2CWLimitPosition.Value;
			this.AO_PB_CHB__no_interference_position.Value = (float)this._scS2NoInterferencePosition.Value;
			this.AO_PB_CHB_Motor_push_in__place.Value = (float)this._scS2PushInPlace.Value;
			this.AO_PB_CHB_Motor_push_out__place.Value = (float)this._scS2PushOutPlace.Value;
			this.AO_S3_CCW_limit_position.Value = (float)this._scS3CCWLimitPosition.Value;
			this.AO_S3_CW_limit_position.Value = (float)this._scS3CWLimitPosition.Value;
			this.AO_S3_no_interference_position.Value = (float)this._scS3NoInterferencePosition.Value;
			this.AO_S3_in_M0_Position.Value = (float)this._scS3InM0Position.Value;
			this.AO_S3_in_M1_Position.Value = (float)this._scS3InM1Position.Value;
			this.AO_S3_in_R1_Position.Value = (float)this._scS3InR1Position.Value;
			this.AO_S3_in_R2_Position.Value = (float)this._scS3InR2Position.Value;
			this.AO_S3_in_R3_Position.Value = (float)this._scS3InR3Position.Value;
			this.AO_S3_in_R4_Position.Value = (float)this._scS3InR4Position.Value;
			this.AO_S4_CCW_limit_position.Value = (float)this._scS4CCWLimitPosition.Value;
			this.AO_S4_CW_limit_position.Value = (float)this._scS4CWLimitPosition.Value;
			this.AO_S4_in_M0_start_Position.Value = (float)this._scS4InM0StartPosition.Value;
			this.AO_S4_in_M0_end_Position.Value = (float)this._scS4InM0EndPosition.Value;
			this.AO_S4_in_M1_start_Position.Value = (float)this._scS4InM1StartPosition.Value;
			this.AO_S4_in_M1_end_Position.Value = (float)this._scS4InM1EndPosition.Value;
			this.AO_S4_in_M0_Position.Value = (float)this._scS4InM0Position.Value;
			this.AO_S4_in_M1_Position.Value = (float)this._scS4InM1Position.Value;
			this.AO_S4_in_R1_Position.Value = (float)this._scS4InR1Position.Value;
			this.AO_S4_in_R2_Position.Value = (float)this._scS4InR2Position.Value;
			this.AO_S4_in_R3_Position.Value = (float)this._scS4InR3Position.Value;
			this.AO_S4_in_R4_Position.Value = (float)this._scS4InR4Position.Value;
		}

		/// <summary>
		/// reset为external定义的方法 其余状态清除除外
		/// </summary>
		public void Reset()
		{
			// 清除所有的预定义触发器状态
			this._triggers.Reset();
			// The timer is started before the reset line is raised, so Monitor's 3000 check
			// measures from this call.
			this._timerReset.Start(0);
			this.DO_TM_reset_PC_.Value = true;
			// The scan outputs are cleared here and again inside ResetPLCScanSignal. That second
			// call also posts a log message, and ClearRailScanner then empties the rails and drops
			// IsScanningTriggered.
			this._doScanFailed.Value = false;
			//清除警报
			this._trigFrontSafeDoorOpen.RST = true;
			this._trigLeftSafeDoorOpen.RST = true;
			this._trigBehindSafeDoorOpen.RST = true;
			this._trigRightSafeDoorOpen.RST = true;
			//扫码重置
			this._doScanSucceeded.Value = false;
			this._trigIsScanning.RST = true;
			this.ResetPLCScanSignal();
			this.ClearRailScanner();
		}

		/// <summary>
		/// 更新recipe 到DO
		/// </summary>
		/// <param name="content"></param>
		/// <param name="id"></param>
		private void UpdateRecipe(string content, string id)
		{
			// Parses the whole XML document on each call and picks the recipe by id. Only the
			// seven product and box geometry values and the scan position are written; the other
			// outputs keep their current values.
			var xml = new MagazineXmlHelper();
			xml.Init(content);
			var recipe = xml.GetRecipe(id);
			#region DO
			this.AO_Product_margin.Value = (float)recipe.AO_Product_margin;
			this.AO_Box_width.Value = (float)recipe.AO_Box_width;
			this.AO_Product_width.Value = (float)recipe.AO_Product_width;
			this.AO_Product_length.Value = (float)recipe.AO_Product_length;
			this.AO_Product_floor_space.Value = (float)recipe.AO_Product_floor_space;
			this.AO_Product_number_of_plies.Value = (float)recipe.AO_Product_number_of_plies;
			this.AO_Concave_depth_of_box_bottom.Value = (float)recipe.AO_Concave_depth_of_box_bottom;
			#endregion

            this._aoScan_position.Value = (float)recipe.AO_PB_CHB__scan_position;

			// 告诉TM发送过来了
			this.DO_recipe__uploaded.Value = true;
		}
		/// <summary>
		/// Same as UpdateRecipe, but the recipe is selected by name and the method is public.
		/// </summary>
		public void UpdateRecipeByName(string content, string name)
		{
			var xml = new MagazineXmlHelper();
			xml.Init(content);
			var recipe = xml.GetRecipeByName(name);
			#region DO
			this.AO_Product_margin.Value = (float)recipe.AO_Product_margin;
			this.AO_Box_width.Value = (float)recipe.AO_Box_width;
			this.AO_Product_width.Value = (float)recipe.AO_Product_width;
			this.AO_Product_length.Value = (float)recipe.AO_Product_length;
			this.AO_Product_floor_space.Value = (float)recipe.AO_Product_floor_space;
			this.AO_Product_number_of_plies.Value = (float)recipe.AO_Product_number_of_plies;
			this.AO_Concave_depth_of_box_bottom.Value = (float)recipe.AO_Concave_depth_of_box_bottom;
			#endregion

            this._aoScan_position.Value = (float)recipe.AO_PB_CHB__scan_position;

			// 告诉TM发送过来了
			this.DO_recipe__uploaded.Value = true;
		}

		private void SetProductCode(int railNum, float priorityCode)
		{
			// railNum is zero-based, so rail1 is 0. An index outside 0 to 3 throws, while an
			// unconfigured slot is silently ignored.
			if (this._Rails[railNum] != null)
				this._Rails[railNum].SetProductCode(priorityCode);
		}

		/// <summary>
		/// 质检启动扫码时调用的命令
		/// </summary>
		internal void ClearRailScanner()
		{
			// Clears the flag immediately instead of waiting for Monitor. It then clears every
			// configured rail.
			this.IsScanningTriggered = false;
			foreach (var r in this._Rails)
			{
				if (r != null)
					r.Clear();
			}
		}

		/// <summary>
		/// Result codes: -1 means no rail is configured, -2 means no rail has stopped, -3 means a
		/// stopped rail's barcode could not be read, and 1 means every stopped rail was read.
		/// </summary>
		internal int GetScanResult()
		{
			// 如果没有配置轨道，返回-1
			if (this._Rails.Any(r => r != null) == false)
				return -1;

			// 如果没有扫描到，则返回加载机
			if (this._Rails.Where(r => r != null).Any(r => r.StopSignal) == false)
				return -2;

			foreach (var r in this._Rails)
			{
				if (r == null)
					continue;
				if (r.StopSignal == false)
					continue;
				// The stop signal is cleared before reading, so a rail is used up even if its read
				// fails. Example: rails 0 and 2 stopped, rail 0 fails. The call returns -3, rail
				// 0's signal is cleared, and rail 2 keeps its signal for the next call.
				r.StopSignal = false;
				if (r.ReadTag())
					Core.RT.Event.EV.PostMessage(this.Module, EventEnum.DefaultMessage,
						$"轨道 {r.Number} 有料, 条码 {r.MaterialTag}");
				else
				{
					Core.RT.Event.EV.PostMessage(this.Module, EventEnum.DefaultMessage,
						$"轨道 {r.Number} 有料但是无法读取条码");
					// Returns at the first unreadable tag, so rails later in the array are neither
					// cleared nor read in this call.
					return -3;
				}
			}
			return 1;
		}

		internal void NotifyPLC(bool bScanRes)
		{
			// Only rails whose StopSignal is still set are logged. A rail already handled by
			// GetScanResult has had its signal cleared and is skipped.
			foreach (var r in this._Rails)
			{
				if (r == null)
					continue;
				if (r.StopSignal)
				{
					Core.RT.Event.EV.PostMessage(this.Module, EventEnum.DefaultMessage,
						$"设置轨道 {r.Number} 优先级为 {r.Level} ");
				}
			}

			if (bScanRes)
			{
				// The opposite output is always lowered before the chosen one is raised, so both
				// scan results are never high at the same time.
				this._doScanFailed.Value = false;
				this._doScanSucceeded.Value = true;

				Core.RT.Event.EV.PostMessage(this.Module, EventEnum.DefaultMessage, "PLC扫码 成功");
			}
			else
			{
				this._doScanSucceeded.Value = false;
				this._doScanFailed.Value = true;

				Core.RT.Event.EV.PostMessage(this.Module, EventEnum.DefaultMessage, "PLC扫码 失败");
			}
		}

		internal void ResetPLCScanSignal()
		{
			// Lowers both result outputs and posts a message. The message is posted even if both
			// outputs were already low.
			this._doScanSucceeded.Value = false;
			this._doScanFailed.Value = false;
			Core.RT.Event.EV.PostMessage(this.Module, EventEnum.DefaultMessage, "PLC扫码 信号复位");
		}

		internal void RequestRecipeFromHost()
		{
			if (this._Rails.Any(r => r != null) == false)
				return ;

			foreach (var r in this._Rails)
			{
				if (r == null)
					continue;
				// Host requests are issued only for rails that hold a barcode. IsHostRequestDone
				// then checks the same set of rails.
				if (!string.IsNullOrEmpty(r.MaterialTag))
				{
					r.RequestHost();
				}
			}
		}

		internal void SetHostInfo(int railIndex, HostRespStatus respRes, string recipeName, int level, bool needProcess)
		{
			// railIndex is zero-based like SetProductCode: an index outside 0 to 3 throws, and a
			// null slot is ignored.
			if (this._Rails[railIndex] != null)
				this._Rails[railIndex].SetHostInfo(respRes, recipeName, level, needProcess);
		}

		internal bool IsHostRequestDone()
		{
			// False when no rail is configured. True when rails exist but none holds a barcode,
			// because the loop then skips every rail.
			if (this._Rails.Any(r => r != null) == false)
				return false;

			foreach (var r in this._Rails)
			{
				if (r == null)
					continue;
				if (!string.IsNullOrEmpty(r.MaterialTag))
				{
					switch (r.HostStatus)
					{
						case HostRespStatus.Unknown:
							// Returns at the first rail still waiting for a response. Rails
							// earlier in the array have already posted their messages, so polling
							// this method repeatedly posts those messages again on each call.
							Core.RT.Event.EV.PostMessage(this.Module, EventEnum.DefaultMessage, $"轨道 {r.Number} 扫描到条码 {r.MaterialTag} 未接收到host 信息");
							return false;
						case HostRespStatus.Failed:
							// A failed host exchange only produces a warning. The method does not
							// stop here and still counts the rail as done.
							Core.RT.Event.EV.PostMessage(this.Module, EventEnum.DefaultWarning, $"轨道 {r.Number} 与host通信错误");
							break;
						case HostRespStatus.Successful:
							Core.RT.Event.EV.PostMessage(this.Module, EventEnum.DefaultMessage, $"轨道 {r.Number} 与host通信成功");
							break;
					}
				}
			}
			return true;
		}
		#endregion
	}
}
