/*
 * Holds the machine's persisted settings as one object tree that XmlSerializer can read and write.
 * SCData owns nine section objects, and each section is a flat run of public fields wrapped in
 * SCItem<T> or SCString, plus a Description string written as an XML attribute. Every section,
 * SCItem and SCString field has an initializer, so a freshly built tree has no null sections or
 * items. When XmlSerializer reads a file, any element the file lacks keeps that constructed
 * instance. Element names come from the field names, not from the nested class names, so renaming
 * a field means files saved under the old name no longer fill it.
 */
using System;
using System.Xml.Serialization;

namespace Torrozo.Core.RT.SCCore
{
    /// <summary>
    /// Root of the tree. Its nine section fields are public and writable, so a caller or the
    /// deserializer can replace a whole section. Code that kept a reference to an earlier section
    /// object still sees that old object after such a swap, not the new values.
    /// </summary>
    [Serializable]
    public class SCData
    {
        /// <summary>
        /// Because this field is named System, the simple name System inside SCData and its nested
        /// classes binds to this field rather than the namespace. Code added here that needs a
        /// System-namespace type by full name must write global::System.
        /// </summary>
        public SystemConfigDefine System = new SystemConfigDefine();
        public BarcodeConfigDefine BarcodeConfig = new BarcodeConfigDefine();
        public RfConfigDefine RfConfig = new RfConfigDefine();
        public GasLineConfigDefine GasLineConfig = new GasLineConfigDefine();
        public VaporLineConfigDefine VaporLineConfig = new VaporLineConfigDefine();
        public PressureControlConfigDefine PressureControlConfig = new PressureControlConfigDefine();
        public ProcessConfigDefine ProcessConfig = new ProcessConfigDefine();
        public CoolingConfigDefine CoolingConfig = new CoolingConfigDefine();
        public TransferConfigDefine TransferConfig = new TransferConfigDefine();

        /// <summary>
        /// Transfer-side values, all SCItem&lt;double&gt; except TMOriginTimes, which is int. They
        /// fall into general timeouts, four motor blocks, process points, box replacement values
        /// and per-servo positions, in that order.
        /// </summary>
        [Serializable]
        public class TransferConfigDefine
        {
            /// <summary>
            /// Emitted as an attribute on the section's own element rather than as a child element.
            /// While it is null, XmlSerializer leaves the attribute out, and the other sections'
            /// Description fields behave the same way.
            /// </summary>
            [XmlAttribute]
            public string Description;

            //配置所有的超时
            public SCItem<double> InitAllTimeout = new SCItem<double>();
            /// <summary>
            /// Each timeout is a separate SCItem&lt;double&gt;. Nothing here fixes their units or
            /// relates them to one another, so each value is interpreted by whichever code reads
            /// it.
            /// </summary>
            public SCItem<double> UpDownCylinderMoveTimeout = new SCItem<double>();
            public SCItem<double> LeftRightCylinderMoveTimeout = new SCItem<double>();       
            public SCItem<double> BoxArriveTimeout = new SCItem<double>();
            public SCItem<double> MaterialArriveTimeout = new SCItem<double>();
            public SCItem<double> EntranceStickTimeout = new SCItem<double>();
            public SCItem<double> ExitStickTimeout = new SCItem<double>();

            //进料传送带           
            public SCItem<double> MotorPushBarInAcceleration = new SCItem<double>();
            /// <summary>
            /// Each motor block repeats one pattern under its own prefix: ramp values, two default
            /// speeds, five timeouts (servo-on, move, stop, reset-alarm, home), CCW/CW limits,
            /// origin speed, accel/decel time and a correction value. The two PushBar blocks add
            /// SafePosition, giving 16 fields against 15 for the LoadStation blocks.
            /// </summary>
            public SCItem<double> MotorPushBarInDeceleration = new SCItem<double>();
            public SCItem<double> MotorPushBarInStartFrequency = new SCItem<double>();

            public SCItem<double> MotorPushBarInDefaultServoSpeed = new SCItem<double>();
            public SCItem<double> MotorPushBarInDefaultManualSpeed = new SCItem<double>();

            /// <summary>
            /// The five timeouts follow the same order in every motor block, so the matching value
            /// for another motor is found by swapping only the prefix. For example,
            /// MotorPushBarInHomeTimeout corresponds to MotorLoadStationInHomeTimeout.
            /// </summary>
            public SCItem<double> MotorPushBarInServoOnTimeout = new SCItem<double>();
            public SCItem<double> MotorPushBarInMoveTimeout = new SCItem<double>();
            public SCItem<double> MotorPushBarInStopTimeout = new SCItem<double>();
            public SCItem<double> MotorPushBarInResetAlarmTimeout = new SCItem<double>();
            public SCItem<double> MotorPushBarInHomeTimeout = new SCItem<double>();

            /// <summary>
            /// The CCW and CW limits are stored as two independent values. Nothing in this class
            /// requires one to be below the other, or the safe position to lie between them.
            /// </summary>
            public SCItem<double> MotorPushBarInCcwLimitPosition = new SCItem<double>();
            public SCItem<double> MotorPushBarInCwLimitPosition = new SCItem<double>();
            /// <summary>
            /// Only the two PushBar blocks carry a safe position. Adding one to a LoadStation block
            /// creates a new element that existing files lack, so it keeps its initializer's
            /// instance until the settings are saved again.
            /// </summary>
            public SCItem<double> MotorPushBarInSafePosition = new SCItem<double>();

            public SCItem<double> MotorPushBarInDefaultOriginSpeed = new SCItem<double>();
            public SCItem<double> MotorPushBarInAccDecTime = new SCItem<double>();
            public SCItem<double> MotorPushBarInCorrectionValue = new SCItem<double>();


            //进料装置
            public SCItem<double> MotorLoadStationInAcceleration = new SCItem<double>();
            /// <summary>
            /// Same suffixes and order as the MotorPushBarIn block, minus SafePosition. Each field
            /// is declared on its own with no shared type behind the blocks, so a field added to
            /// one block does not appear in the others.
            /// </summary>
            public SCItem<double> MotorLoadStationInDeceleration = new SCItem<double>();
            public SCItem<double> MotorLoadStationInStartFrequency = new SCItem<double>();

            public SCItem<double> MotorLoadStationInDefaultServoSpeed = new SCItem<double>();
            public SCItem<double> MotorLoadStationInDefaultManualSpeed = new SCItem<double>();

            public SCItem<double> MotorLoadStationInServoOnTimeout = new SCItem<double>();
            public SCItem<double> MotorLoadStationInMoveTimeout = new SCItem<double>();
            public SCItem<double> MotorLoadStationInStopTimeout = new SCItem<double>();
            public SCItem<double> MotorLoadStationInResetAlarmTimeout = new SCItem<double>();
            public SCItem<double> MotorLoadStationInHomeTimeout = new SCItem<double>();

            public SCItem<double> MotorLoadStationInCcwLimitPosition = new SCItem<double>();
            public SCItem<double> MotorLoadStationInCwLimitPosition = new SCItem<double>();

            public SCItem<double> MotorLoadStationInDefaultOriginSpeed = new SCItem<double>();
            public SCItem<double> MotorLoadStationInAccDecTime = new SCItem<double>();
            public SCItem<double> MotorLoadStationInCorrectionValue = new SCItem<double>();

            //推杆
            public SCItem<double> MotorPushBarChamberAcceleration = new SCItem<double>();
            /// <summary>
            /// Matches the MotorPushBarIn block field for field, including SafePosition, under the
            /// MotorPushBarChamber prefix.
            /// </summary>
            public SCItem<double> MotorPushBarChamberDeceleration = new SCItem<double>();
            public SCItem<double> MotorPushBarChamberStartFrequency = new SCItem<double>();

            public SCItem<double> MotorPushBarChamberDefaultServoSpeed = new SCItem<double>();
            public SCItem<double> MotorPushBarChamberDefaultManualSpeed = new SCItem<double>();

            public SCItem<double> MotorPushBarChamberServoOnTimeout = new SCItem<double>();
            public SCItem<double> MotorPushBarChamberMoveTimeout = new SCItem<double>();
            public SCItem<double> MotorPushBarChamberStopTimeout = new SCItem<double>();
            public SCItem<double> MotorPushBarChamberResetAlarmTimeout = new SCItem<double>();
            public SCItem<double> MotorPushBarChamberHomeTimeout = new SCItem<double>();

            public SCItem<double> MotorPushBarChamberCcwLimitPosition = new SCItem<double>();
            public SCItem<double> MotorPushBarChamberCwLimitPosition = new SCItem<double>();
            public SCItem<double> MotorPushBarChamberSafePosition = new SCItem<double>();

            public SCItem<double> MotorPushBarChamberDefaultOriginSpeed = new SCItem<double>();
            public SCItem<double> MotorPushBarChamberAccDecTime = new SCItem<double>();
            public SCItem<double> MotorPushBarChamberCorrectionValue = new SCItem<double>();


            //出料装置
            public SCItem<double> MotorLoadStationOutAcceleration = new SCItem<double>();
            /// <summary>
            /// Mirrors the MotorLoadStationIn block with an Out prefix: fifteen fields, limits but
            /// no safe position.
            /// </summary>
            public SCItem<double> MotorLoadStationOutDeceleration = new SCItem<double>();
            public SCItem<double> MotorLoadStationOutStartFrequency = new SCItem<double>();

            public SCItem<double> MotorLoadStationOutDefaultServoSpeed = new SCItem<double>();
            public SCItem<double> MotorLoadStationOutDefaultManualSpeed = new SCItem<double>();

            public SCItem<double> MotorLoadStationOutServoOnTimeout = new SCItem<double>();
            public SCItem<double> MotorLoadStationOutMoveTimeout = new SCItem<double>();
            public SCItem<double> MotorLoadStationOutStopTimeout = new SCItem<double>();
            public SCItem<double> MotorLoadStationOutResetAlarmTimeout = new SCItem<double>();
            public SCItem<double> MotorLoadStationOutHomeTimeout = new SCItem<double>();

            public SCItem<double> MotorLoadStationOutCcwLimitPosition = new SCItem<double>();
            public SCItem<double> MotorLoadStationOutCwLimitPosition = new SCItem<double>();

            public SCItem<double> MotorLoadStationOutDefaultOriginSpeed = new SCItem<double>();
            public SCItem<double> MotorLoadStationOutAccDecTime = new SCItem<double>();
            public SCItem<double> MotorLoadStationOutCorrectionValue = new SCItem<double>();

            //工艺点位
            public SCItem<double> PushBarInInitialPlace = new SCItem<double>();
            /// <summary>
            /// PushBarIn has two points here and PushBarChamber has three (initial, push-in,
            /// push-out). These are separate from the motor limit and safe positions above, and
            /// nothing here checks that they fall inside those limits.
            /// </summary>
            public SCItem<double> PushBarInWorkPlace = new SCItem<double>();
            public SCItem<double> PushBarChamberInitialPlace = new SCItem<double>();
            public SCItem<double> PushBarChamberPushInPlace = new SCItem<double>();
            public SCItem<double> PushBarChamberPushOutPlace = new SCItem<double>();

            //原点复归次数
            public SCItem<int> TMOriginTimes = new SCItem<int>();

            /// <summary>
            /// These two values stand outside the prefixed motor blocks and are not tied to any
            /// motor by name.
            /// </summary>
            public SCItem<double> ReplaceTheFeedingBoxPlace = new SCItem<double>();
            public SCItem<double> ReplaceBoxTime = new SCItem<double>();

            // positions of the transfer servos S0, S1, S3, S4 written to the platform PLC
            public SCItem<double> S0CCWLimitPosition = new SCItem<double>();
            /// <summary>
            /// S0 has nine positions: two limits, a no-interference point, and one point each for
            /// M0, M1 and R1 through R4. S3 repeats this layout.
            /// </summary>
            public SCItem<double> S0CWLimitPosition = new SCItem<double>();
            public SCItem<double> S0NoInterferencePosition = new SCItem<double>();
            public SCItem<double> S0InM0Position = new SCItem<double>();
            public SCItem<double> S0InM1Position = new SCItem<double>();
            public SCItem<double> S0InR1Position = new SCItem<double>();
            public SCItem<double> S0InR2Position = new SCItem<double>();
            public SCItem<double> S0InR3Position = new SCItem<double>();
            public SCItem<double> S0InR4Position = new SCItem<double>();
            public SCItem<double> S1CCWLimitPosition = new SCItem<double>();
            public SCItem<double> S1CWLimitPosition = new SCItem<double>();
            /// <summary>
            /// S1 has twelve positions: two limits, start/end pairs for M0 and M1, then single M0,
            /// M1 and R1 through R4 points. Unlike S0 and S3 it has no NoInterference value, and S4
            /// repeats this layout.
            /// </summary>
            public SCItem<double> S1InM0StartPosition = new SCItem<double>();
            public SCItem<double> S1InM0EndPosition = new SCItem<double>();
            public SCItem<double> S1InM1StartPosition = new SCItem<double>();
            public SCItem<double> S1InM1EndPosition = new SCItem<double>();
            public SCItem<double> S1InM0Position = new SCItem<double>();
            public SCItem<double> S1InM1Position = new SCItem<double>();
            public SCItem<double> S1InR1Position = new SCItem<double>();
            public SCItem<double> S1InR2Position = new SCItem<double>();
            public SCItem<double> S1InR3Position = new SCItem<double>();
            public SCItem<double> S1InR4Position = new SCItem<double>();
            /// <summary>
            /// Same nine-field layout as S0, field for field, under the S3 prefix.
            /// </summary>
            public SCItem<double> S3CCWLimitPosition = new SCItem<double>();
            public SCItem<double> S3CWLimitPosition = new SCItem<double>();
            public SCItem<double> S3NoInterferencePosition = new SCItem<double>();
            public SCItem<double> S3InM0Position = new SCItem<double>();
            public SCItem<double> S3InM1Position = new SCItem<double>();
            public SCItem<double> S3InR1Position = new SCItem<double>();
            public SCItem<double> S3InR2Position = new SCItem<double>();
            public SCItem<double> S3InR3Position = new SCItem<double>();
            public SCItem<double> S3InR4Position = new SCItem<double>();
            /// <summary>
            /// Same twelve-field layout as S1 under the S4 prefix.
            /// </summary>
            public SCItem<double> S4CCWLimitPosition = new SCItem<double>();
            public SCItem<double> S4CWLimitPosition = new SCItem<double>();
            public SCItem<double> S4InM0StartPosition = new SCItem<double>();
            public SCItem<double> S4InM0EndPosition = new SCItem<double>();
            public SCItem<double> S4InM1StartPosition = new SCItem<double>();
            public SCItem<double> S4InM1EndPosition = new SCItem<double>();
            public SCItem<double> S4InM0Position = new SCItem<double>();
            public SCItem<double> S4InM1Position = new SCItem<double>();
            public SCItem<double> S4InR1Position = new SCItem<double>();
            public SCItem<double> S4InR2Position = new SCItem<double>();
            public SCItem<double> S4InR3Position = new SCItem<double>();
            /// <summary>
            /// This ends the servo list, which holds 9 + 12 + 9 + 12 = 42 position fields in all.
            /// </summary>
            public SCItem<double> S4InR4Position = new SCItem<double>();
        }

        /// <summary>
        /// Electrode temperature settings, two cooling-valve maximum open times, and three
        /// monitored channels. The channels are pump water flow, RF water flow and inlet water
        /// temperature, each given as a min/max window with separate warning and alarm times.
        /// </summary>
        [Serializable]
        public class CoolingConfigDefine
        {

            [XmlAttribute]
            public string Description;

            //TC值告警阈值
            public SCItem<bool> EnableElectrodeTcLeftAsControlTc = new SCItem<bool>();
            // TC差值 偏差值
            public SCItem<double> ElectrodeTcDifferenceMaxValue = new SCItem<double>();
            // 电极温度 设定值
            public SCItem<double> ElectrodeCriticalTemperatureManualProcess = new SCItem<double>();
            // 电极超温时间
            public SCItem<double> ElectrodeOverTemperatureTime = new SCItem<double>();
            // 电极冷却水阀超时打开时间
            public SCItem<double> ElectrodeCoolingWaterOpenTime = new SCItem<double>();

            //RF冷却水阀超时打开时间
            public SCItem<double> RfCoolingValveMaxOpenTime = new SCItem<double>();
            //泵冷却水阀超时打开时间
            public SCItem<double> PumpCoolingValveMaxOpenTime = new SCItem<double>();
            //泵水流量下限
            public SCItem<double> WaterFlowPumpMinValue = new SCItem<double>();
            //泵水流量最大值
            public SCItem<double> WaterFlowPumpMaxValue = new SCItem<double>();
            //泵水 流量 超限时间
            public SCItem<double> WaterFlowPumpOutOfToleranceWarningTime = new SCItem<double>();
            /// <summary>
            /// Warning and alarm times are separate fields, so the two stages can be tuned
            /// independently. Nothing here requires the alarm time to be longer than the warning
            /// time.
            /// </summary>
            public SCItem<double> WaterFlowPumpOutOfToleranceAlarmTime = new SCItem<double>();

            //RF水流量下限  proecss to abort when rf cooling water flow out of tolerance
            public SCItem<double> WaterFlowRfMinValue = new SCItem<double>();
            //RF水流量上线  proecss to abort when rf cooling water flow out of tolerance
            public SCItem<double> WaterFlowRfMaxValue = new SCItem<double>();
            // RF 水流量 超限时间
            public SCItem<double> WaterFlowRfOutOfToleranceWarningTime = new SCItem<double>();
            /// <summary>
            /// Closes the RF flow channel, which has the same four-field shape as the pump flow
            /// channel above.
            /// </summary>
            public SCItem<double> WaterFlowRfOutOfToleranceAlarmTime = new SCItem<double>();

            //冷却水 入口温度 下限  proecss to abort when cooling water temperature inlet out of tolerance
            public SCItem<double> WaterTemperatureInletMinValue = new SCItem<double>();
            //冷却水 入口温度 上限  proecss to abort when cooling water temperature inlet out of tolerance
            public SCItem<double> WaterTemperatureInletMaxValue = new SCItem<double>();
            //冷却水 入口温度 偏差 告警时间
            public SCItem<double> WaterTemperatureInletOutOfToleranceWarningTime = new SCItem<double>();
            /// <summary>
            /// The inlet temperature channel reuses the four-field pattern (Min, Max, WarningTime,
            /// AlarmTime) of the two flow channels, so the same monitoring code shape can read all
            /// three.
            /// </summary>
            public SCItem<double> WaterTemperatureInletOutOfToleranceAlarmTime = new SCItem<double>();
        }

        /// <summary>
        /// Process-phase limits: a chamber pressure ceiling, the purge mode flags and their
        /// parameters, electrode temperature alarm values and a pump valve close delay.
        /// </summary>
        [Serializable]
        public class ProcessConfigDefine
        {
            [XmlAttribute]
            public string Description;


            /// <summary>
            /// 腔压上限 监控腔压下线 升压时间
            /// </summary>
            public SCItem<double> ChamberPressureMaxValue = new SCItem<double>();

            /// <summary>
            /// 吹扫方式设定 0: 按吹扫次数吹扫
            /// 勾选后 吹扫次数设定才起效，否则按真空使能设置吹扫
            /// </summary>
            public SCItem<bool> EnablePurgeByTime = new SCItem<bool>();

            /// <summary>
            /// 吹扫时长设定  
            /// </summary>
            public SCItem<int> PurgeTime = new SCItem<int>();

            /// <summary>
            /// 吹扫方式设定 1: 按真空界面吹扫
            /// 勾选后 相关设定才起效，否则按吹扫时间吹扫
            /// </summary>
            public SCItem<bool> EnablePurgeByPressure = new SCItem<bool>();

            /// <summary>
            /// Purge pump and vent steps each get a time limit, a stable time and a target
            /// pressure, so the fields come in matched PurgePump/PurgeVent pairs. The two mode
            /// flags above are independent booleans, and nothing here prevents both being true or
            /// both false.
            /// </summary>
            public SCItem<double> PurgePumpTimeLimit = new SCItem<double>();
            public SCItem<double> PurgeVentTimeLimit = new SCItem<double>();
            public SCItem<double> PurgePumpStableTime = new SCItem<double>();
            public SCItem<double> PurgeVentStableTime = new SCItem<double>();
            public SCItem<double> PurgePumpPressure = new SCItem<double>();//抽真空到这个值开始充N2
            public SCItem<double> PurgeVentPressure = new SCItem<double>();//破真空到这个值开始抽真空
            /// <summary>
            /// Held as double, while PurgeTime is int, so the pressure-based and time-based purge
            /// settings are read as different value types.
            /// </summary>
            public SCItem<double> PurgeCycleCount = new SCItem<double>();

            //吹扫时进入腔压大气压后破真空时间
            public SCItem<double> PurgeVentTime = new SCItem<double>();
            //电极T c温度误差范围  
            public SCItem<double> ElectrodeTemperatureAlarmRange = new SCItem<double>();
            //电极温度超差告警时间  
            public SCItem<double> ElectrodeTemperatureAlarmTime = new SCItem<double>();
            //电极临界温度  
            public SCItem<double> ElectrodeTemperatureCriticalDefault = new SCItem<double>();
            //抽真空 截捕阀 关闭后的 关泵阀延时时间
            public SCItem<double> PumpValveCloseDelayTime = new SCItem<double>();
        }

        /// <summary>
        /// Chamber pressure-control switches plus two monitored pump inputs, N2 pressure and water
        /// flow. Each input has its own enable flag and a min/max window with warning and alarm
        /// times, followed by vent/pump preconditions and low-pressure control values.
        /// </summary>
        [Serializable]
        public class PressureControlConfigDefine
        {
            [XmlAttribute]
            public string Description;

            //工艺腔
            //IsIndependentControl 是否独立控压
            public SCItem<bool> IsIndependentControl = new SCItem<bool>();
            /// <summary>
            /// Four independent enable flags follow IsIndependentControl. Combinations among them
            /// are not constrained by this class.
            /// </summary>
            public SCItem<bool> EnableBoosterPump = new SCItem<bool>();
            public SCItem<bool> EnableBoosterPumpFrequency = new SCItem<bool>();
            public SCItem<bool> EnableThrottleValve = new SCItem<bool>();
            public SCItem<bool> EnableDryPump = new SCItem<bool>();
            //工艺腔内压力计量精度
            public SCItem<double> ChamberPressureGaugePrecision = new SCItem<double>();

            //N2压力
            //使能该参数
            public SCItem<bool> PumpEnableN2Pressure = new SCItem<bool>();
            //N2压力 下限  process to abort when pump's n2 pressure flow out of tolerance
            public SCItem<double> PumpN2PressureMinValue = new SCItem<double>();
            //N2压力 上限  process to abort when pump's n2 pressure flow out of tolerance
            public SCItem<double> PumpN2PressureMaxValue = new SCItem<double>();
            //N2压力 超限时间
            public SCItem<double> PumpN2PressureOutOfToleranceWarningTime = new SCItem<double>();
            /// <summary>
            /// Closes the N2 pressure group. Its enable flag is PumpEnableN2Pressure, so these four
            /// values sit beside a switch that may turn the check off.
            /// </summary>
            public SCItem<double> PumpN2PressureOutOfToleranceAlarmTime = new SCItem<double>();

            //水流量
            //使能该参数
            public SCItem<bool> PumpEnableWaterFlow = new SCItem<bool>();
            //泵水流量下限  process to abort when pump's water flow out of tolerance
            public SCItem<double> PumpWaterFlowMinValue = new SCItem<double>();
            //泵水流量上限  process to abort when pump's water flow out of tolerance
            public SCItem<double> PumpWaterFlowMaxValue = new SCItem<double>();
            //泵水流量超限时间
            public SCItem<double> PumpWaterFlowOutOfToleranceWarningTime = new SCItem<double>();
            /// <summary>
            /// CoolingConfigDefine holds a separate pump water-flow window (WaterFlowPump*). These
            /// are distinct fields in another section, and nothing here keeps the two in agreement.
            /// </summary>
            public SCItem<double> PumpWaterFlowOutOfToleranceAlarmTime = new SCItem<double>();


            //接到 run cycle 之后 轮询如果 pump 的状态为 Off，则最多允许充 N2 使得腔室破真空的 时间
            public SCItem<double> PumpN2PurgeMaxTimeWhenPumpOff = new SCItem<double>();
            //抽真空前提 ，真空计读数小于此值
            public SCItem<double> MinVacuumGaugePressureAfterVent = new SCItem<double>();
            //抽真空前提 ，真空计读数不小于此值
            public SCItem<double> AtmPressure = new SCItem<double>();
            //控压参数
            //压力流量计计量精度 Acrion 11.0 Torr   Macksourc 5X10E-2Pa
            public SCItem<double> PumpLowPressure = new SCItem<double>();
            /// <summary>
            /// Stored next to PumpLowPressure as a plain double. No relation between the two is
            /// enforced here.
            /// </summary>
            public SCItem<double> PumpInvertLowFrequency = new SCItem<double>();

        }

        /// <summary>
        /// Three vapor lines of nine fields each, under the Vapor1 to Vapor3 prefixes. Unlike gas
        /// lines they carry an EnableMfc flag, and they have no pressure window or flow regulation
        /// factor.
        /// </summary>
        [Serializable]
        public class VaporLineConfigDefine
        {
            [XmlAttribute]
            public string Description;

            /// <summary>
            /// The line name is an SCString rather than an SCItem, so it is serialized through that
            /// separate type.
            /// </summary>
            public SCString Vapor1Name = new SCString();
            public SCItem<bool> Vapor1Enable = new SCItem<bool>();
            public SCItem<bool> Vapor1EnableMfc = new SCItem<bool>();
            public SCItem<double> Vapor1MfcN2Scale = new SCItem<double>();
            public SCItem<double> Vapor1MfcScaleFactor = new SCItem<double>();
            public SCItem<bool> Vapor1MfcEnableAlarm = new SCItem<bool>();
            public SCItem<double> Vapor1MfcAlarmRange = new SCItem<double>();
            public SCItem<double> Vapor1MfcAlarmTime = new SCItem<double>();
            /// <summary>
            /// Last of Vapor1's nine fields. Vapor2 and Vapor3 follow in exactly the same order.
            /// </summary>
            public SCItem<double> Vapor1MfcDefaultSetPoint = new SCItem<double>();

            /// <summary>
            /// Vapor2 repeats Vapor1's fields under its own prefix. A field added to one line must
            /// be declared again for each line that needs it.
            /// </summary>
            public SCString Vapor2Name = new SCString();
            public SCItem<bool> Vapor2Enable = new SCItem<bool>();
            public SCItem<bool> Vapor2EnableMfc = new SCItem<bool>();
            public SCItem<double> Vapor2MfcN2Scale = new SCItem<double>();
            public SCItem<double> Vapor2MfcScaleFactor = new SCItem<double>();
            public SCItem<bool> Vapor2MfcEnableAlarm = new SCItem<bool>();
            public SCItem<double> Vapor2MfcAlarmRange = new SCItem<double>();
            public SCItem<double> Vapor2MfcAlarmTime = new SCItem<double>();
            public SCItem<double> Vapor2MfcDefaultSetPoint = new SCItem<double>();


            /// <summary>
            /// Vapor3 follows the same nine-field pattern as Vapor1 and Vapor2.
            /// </summary>
            public SCString Vapor3Name = new SCString();
            public SCItem<bool> Vapor3Enable = new SCItem<bool>();
            public SCItem<bool> Vapor3EnableMfc = new SCItem<bool>();
            public SCItem<double> Vapor3MfcN2Scale = new SCItem<double>();
            public SCItem<double> Vapor3MfcScaleFactor = new SCItem<double>();
            public SCItem<bool> Vapor3MfcEnableAlarm = new SCItem<bool>();
            public SCItem<double> Vapor3MfcAlarmRange = new SCItem<double>();
            public SCItem<double> Vapor3MfcAlarmTime = new SCItem<double>();
            public SCItem<double> Vapor3MfcDefaultSetPoint = new SCItem<double>();
           

        }

        /// <summary>
        /// Five gas lines of thirteen fields each under the Gas1 to Gas5 prefixes. They are
        /// followed by shared CDA and N2 supply pressure windows of four fields each.
        /// </summary>
        [Serializable]
        public class GasLineConfigDefine
        {
            [XmlAttribute]
            public string Description;

            /// <summary>
            /// Each gas line has a name, an enable flag, five MFC values, a default setpoint, then
            /// a pressure window with warning and alarm times and a flow regulation factor.
            /// </summary>
            public SCString Gas1Name = new SCString();
            public SCItem<bool> Gas1Enable = new SCItem<bool>();
            public SCItem<double> Gas1MfcN2Scale = new SCItem<double>();
            public SCItem<double> Gas1MfcScaleFactor = new SCItem<double>();
            public SCItem<bool> Gas1MfcEnableAlarm = new SCItem<bool>();
            public SCItem<double> Gas1MfcAlarmRange = new SCItem<double>();
            public SCItem<double> Gas1MfcAlarmTime = new SCItem<double>();
            public SCItem<double> Gas1MfcDefaultSetPoint = new SCItem<double>();

            //禁止设定气体流入腔体的压力范围 
            public SCItem<double> Gas1PressureMinValue = new SCItem<double>();
            /// <summary>
            /// The min and max are independent values; nothing here requires min to be below max.
            /// </summary>
            public SCItem<double> Gas1PressureMaxValue = new SCItem<double>();
            public SCItem<double> Gas1PressureWarningTime = new SCItem<double>();
            public SCItem<double> Gas1PressureAlarmTime = new SCItem<double>();
            //MFC流量调节因子 
            public SCItem<double> Gas1MfcFlowRegulationFactor = new SCItem<double>();


            /// <summary>
            /// Gas2 repeats Gas1's thirteen fields in the same order.
            /// </summary>
            public SCString Gas2Name = new SCString();
            public SCItem<bool> Gas2Enable = new SCItem<bool>();
            public SCItem<double> Gas2MfcN2Scale = new SCItem<double>();
            public SCItem<double> Gas2MfcScaleFactor = new SCItem<double>();
            public SCItem<bool> Gas2MfcEnableAlarm = new SCItem<bool>();
            public SCItem<double> Gas2MfcAlarmRange = new SCItem<double>();
            public SCItem<double> Gas2MfcAlarmTime = new SCItem<double>();
            public SCItem<double> Gas2MfcDefaultSetPoint = new SCItem<double>();

            //流入腔体的压力监控范围（监控设备压力异常）
            public SCItem<double> Gas2PressureMinValue = new SCItem<double>();
            public SCItem<double> Gas2PressureMaxValue = new SCItem<double>();
            public SCItem<double> Gas2PressureWarningTime = new SCItem<double>();
            public SCItem<double> Gas2PressureAlarmTime = new SCItem<double>();
            //MFC流量调节因子
            public SCItem<double> Gas2MfcFlowRegulationFactor = new SCItem<double>();


            /// <summary>
            /// Gas3 repeats the same thirteen-field layout.
            /// </summary>
            public SCString Gas3Name = new SCString();
            public SCItem<bool> Gas3Enable = new SCItem<bool>();
            public SCItem<double> Gas3MfcN2Scale = new SCItem<double>();
            public SCItem<double> Gas3MfcScaleFactor = new SCItem<double>();
            public SCItem<bool> Gas3MfcEnableAlarm = new SCItem<bool>();
            public SCItem<double> Gas3MfcAlarmRange = new SCItem<double>();
            public SCItem<double> Gas3MfcAlarmTime = new SCItem<double>();
            public SCItem<double> Gas3MfcDefaultSetPoint = new SCItem<double>();

            //禁止设定气体流入腔体的压力范围
            public SCItem<double> Gas3PressureMinValue = new SCItem<double>();
            public SCItem<double> Gas3PressureMaxValue = new SCItem<double>();
            public SCItem<double> Gas3PressureWarningTime = new SCItem<double>();
            public SCItem<double> Gas3PressureAlarmTime = new SCItem<double>();
            //MFC流量调节因子
            public SCItem<double> Gas3MfcFlowRegulationFactor = new SCItem<double>();


            public SCString Gas4Name = new SCString();
            public SCItem<bool> Gas4Enable = new SCItem<bool>();
            public SCItem<double> Gas4MfcN2Scale = new SCItem<double>();
            public SCItem<double> Gas4MfcScaleFactor = new SCItem<double>();
            public SCItem<bool> Gas4MfcEnableAlarm = new SCItem<bool>();
            public SCItem<double> Gas4MfcAlarmRange = new SCItem<double>();
            public SCItem<double> Gas4MfcAlarmTime = new SCItem<double>();
            public SCItem<double> Gas4MfcDefaultSetPoint = new SCItem<double>();

            /// <summary>
            /// Gas4 and Gas5 have the same pressure and regulation fields as Gas1 to Gas3, just
            /// without the inline comments.
            /// </summary>
            public SCItem<double> Gas4PressureMinValue = new SCItem<double>();
            public SCItem<double> Gas4PressureMaxValue = new SCItem<double>();
            public SCItem<double> Gas4PressureWarningTime = new SCItem<double>();
            public SCItem<double> Gas4PressureAlarmTime = new SCItem<double>();
            public SCItem<double> Gas4MfcFlowRegulationFactor = new SCItem<double>();



            /// <summary>
            /// Last of the five gas lines, again thirteen fields.
            /// </summary>
            public SCString Gas5Name = new SCString();
            public SCItem<bool> Gas5Enable = new SCItem<bool>();
            public SCItem<double> Gas5MfcN2Scale = new SCItem<double>();
            public SCItem<double> Gas5MfcScaleFactor = new SCItem<double>();
            public SCItem<bool> Gas5MfcEnableAlarm = new SCItem<bool>();
            public SCItem<double> Gas5MfcAlarmRange = new SCItem<double>();
            public SCItem<double> Gas5MfcAlarmTime = new SCItem<double>();
            public SCItem<double> Gas5MfcDefaultSetPoint = new SCItem<double>();

            public SCItem<double> Gas5PressureMinValue = new SCItem<double>();
            public SCItem<double> Gas5PressureMaxValue = new SCItem<double>();
            public SCItem<double> Gas5PressureWarningTime = new SCItem<double>();
            public SCItem<double> Gas5PressureAlarmTime = new SCItem<double>();
            public SCItem<double> Gas5MfcFlowRegulationFactor = new SCItem<double>();

          

            /// <summary>
            /// The CDA and N2 windows describe shared supplies rather than one gas line, so they
            /// carry no Gas prefix, name or MFC fields.
            /// </summary>
            public SCItem<double> CdaPressureMinValue = new SCItem<double>();       //可控最小压力
            public SCItem<double> CdaPressureMaxValue = new SCItem<double>();       //可控最大压力
            public SCItem<double> CdaPressureWarningTime = new SCItem<double>();    //过低报警检测时间
            public SCItem<double> CdaPressureAlarmTime = new SCItem<double>();      //过低警告检测时间

            public SCItem<double> N2PressureMinValue = new SCItem<double>();        //可控最小压力
            public SCItem<double> N2PressureMaxValue = new SCItem<double>();        //可控最大压力
            public SCItem<double> N2PressureWarningTime = new SCItem<double>();     //过低报警检测时间
            /// <summary>
            /// Completes the N2 window's four fields, mirroring the CDA group above.
            /// </summary>
            public SCItem<double> N2PressureAlarmTime = new SCItem<double>();
        }

        /// <summary>
        /// Four RF feature switches and three power values. The RF power and reflected-power alarm
        /// range and time values are not here; they live in SystemConfigDefine as
        /// RfPowerAlarmRange, RfPowerAlarmTime and the RfReflectPower pair.
        /// </summary>
        [Serializable]
        public class RfConfigDefine
        {
            [XmlAttribute]
            public string Description;

            /// <summary>
            /// Each switch is an independent SCItem&lt;bool&gt;, with no interlock between them in
            /// this class.
            /// </summary>
            public SCItem<bool> EnablePulsingFunction = new SCItem<bool>();
            public SCItem<bool> EnableReflectPower = new SCItem<bool>();
            public SCItem<bool> EnableC1C2Position = new SCItem<bool>();
            public SCItem<bool> EnableVoltageCurrent = new SCItem<bool>();

            //RF 功率 监控范围
            public SCItem<double> PowerRange = new SCItem<double>();
            //RF 功率 输出设定系数（正态分布系数）
            public SCItem<double> Coefficient = new SCItem<double>();
            //RF 功率 调节系数
            public SCItem<double> PowerRegulationFactor = new SCItem<double>();
        }

        /// <summary>
        /// Machine-wide switches, timeouts and alarm ranges, together with accumulated values: RF
        /// and pump on-time since the last PM, and processed-material and batch counts with their
        /// reset times. This section therefore holds both operator settings and running counters.
        /// </summary>
        [Serializable]
        public class SystemConfigDefine
        {
            [XmlAttribute]
            public string Description;

            /// <summary>
            /// Local and remote PLC enables are separate flags, so this class allows both, either
            /// or neither to be set.
            /// </summary>
            public SCItem<bool> IsEnableLocalPlc = new SCItem<bool>();
            public SCItem<bool> IsEnableRemotePlc = new SCItem<bool>();

            //开关截止 断路阀超时时间
            public SCItem<int> TimeLimitForOpenCloseSlitVavle = new SCItem<int>();

            //开 N2供气阀 超时时间
            public SCItem<int> TimeLimitOfOpenGasVavle = new SCItem<int>();
            //关 N2供气阀 超时时间
            public SCItem<int> TimeLimitOfCloseGasValve = new SCItem<int>();

            /// <summary>
            /// A single boolean, independent of IsTestMode further down; the two flags are not tied
            /// together here.
            /// </summary>
            public SCItem<bool> IsSimulatorMode = new SCItem<bool>();

            /// <summary>
            /// IsAtmCycleMode is paired by name with AtmCycleChamberDelayTime below. The delay is
            /// still stored when the mode is off.
            /// </summary>
            public SCItem<bool> IsAtmCycleMode = new SCItem<bool>();
            public SCItem<bool> IsCheckSafeInterlockBeforeAutoRun = new SCItem<bool>();
            public SCItem<double> AtmCycleChamberDelayTime = new SCItem<double>();
            public SCItem<bool> EnableScanner = new SCItem<bool>();

            //抽真空基础压力
            public SCItem<double> PumpBasePressure = new SCItem<double>();
            //抽真空超时
            public SCItem<double> PumpTimeLimit = new SCItem<double>();

            //破真空等待时间
            public SCItem<double> VentTime = new SCItem<double>();
            //破真空超时
            public SCItem<double> VentTimeLimit = new SCItem<double>();


            //破真空后，等N2停止的时间
            public SCItem<double> VentDelayTime = new SCItem<double>();

            //传统IQG
            public SCItem<double> GasFlowPressureAlarmTime = new SCItem<double>();
            /// <summary>
            /// Alarm range and time pairs for gas flow pressure, RF power and RF reflected power
            /// sit together here. Each pair is two independent values.
            /// </summary>
            public SCItem<double> GasFlowPressureAlarmRange = new SCItem<double>();
            public SCItem<double> RfPowerAlarmRange = new SCItem<double>();
            public SCItem<double> RfPowerAlarmTime = new SCItem<double>();
            public SCItem<double> RfReflectPowerAlarmRange = new SCItem<double>();
            public SCItem<double> RfReflectPowerAlarmTime = new SCItem<double>();


            public SCItem<int> Language = new SCItem<int>();
            public SCItem<bool> IsMesMode = new SCItem<bool>();
            public SCItem<bool> IsSendEAPBeforeEnter = new SCItem<bool>();//true during processing,send EAP before Enter, false after pumping.
            /// <summary>
            /// MatchMode and RfMatchModeDuringProcess are plain integers, and the meaning of each
            /// number is set by the code that reads them.
            /// </summary>
            public SCItem<int> MatchMode = new SCItem<int>();
            public SCItem<int> RfMatchModeDuringProcess = new SCItem<int>();//process match mode
            /// <summary>
            /// C1 and C2 positions are stored separately from IsMatchPresetMode. Nothing here
            /// clears or ignores them when that flag is false.
            /// </summary>
            public SCItem<double> MatchPositionC1 = new SCItem<double>();
            public SCItem<double> MatchPositionC2 = new SCItem<double>();
            public SCItem<bool> IsMatchPresetMode = new SCItem<bool>();
            //SVTotalTable
            //RF
            public SCString RfOnTimeLastPMTime = new SCString();
            /// <summary>
            /// RF on-time keeps two accumulators, since last PM and total, plus the PM interval and
            /// an alarm enable. The last-PM time is a string, so its format is whatever the writing
            /// code chose.
            /// </summary>
            public SCItem<double> RfOnTimeFromLastPM = new SCItem<double>();
            public SCItem<double> RfOnTimeTotal = new SCItem<double>();
            public SCItem<double> RfOnTimePMInterval = new SCItem<double>();
            public SCItem<bool> RfOnTimeEnableAlarm = new SCItem<bool>();
            //Pump
            public SCString PumpOnTimeLastPMTime = new SCString();
            /// <summary>
            /// Pump on-time uses the same five-field layout as the RF on-time block above.
            /// </summary>
            public SCItem<double> PumpOnTimeFromLastPM = new SCItem<double>();
            public SCItem<double> PumpOnTimeTotal = new SCItem<double>();
            public SCItem<double> PumpOnTimePMInterval = new SCItem<double>();
            public SCItem<bool> PumpOnTimeEnableAlarm = new SCItem<bool>();


            public SCItem<double> BoostPumpPressureSetPointMaxValue = new SCItem<double>();
            public SCItem<double> BuzzerBlinkingTime = new SCItem<double>();
            public SCItem<bool> IsTestMode = new SCItem<bool>();
            /// <summary>
            /// Held as SCItem&lt;int&gt;, with its reset time kept beside it as a string.
            /// </summary>
            public SCItem<int> TotalProcessedMaterialCount = new SCItem<int>();
            public SCString TotalProcessedMaterialCountResetTime = new SCString();
            //Runs count
            public SCItem<int> TotalBatchCount = new SCItem<int>();
            /// <summary>
            /// The batch count follows the same count-plus-reset-time-string pairing as the
            /// processed material count.
            /// </summary>
            public SCString TotalBatchCountResetTime = new SCString();

            public SCItem<bool> EnableFa = new SCItem<bool>();
            /// <summary>
            /// The local address for the FA connection is kept as a string with no format check
            /// here.
            /// </summary>
            public SCString FaLocalIPAddress = new SCString();
        }

        /// <summary>
        /// Barcode switches, min/max length limits and count limits for lot and recipe barcodes,
        /// and four port names.
        /// </summary>
        [Serializable]
        public class BarcodeConfigDefine
        {
            [XmlAttribute]
            public string Description;

            // 条码
            public SCItem<bool> EnableBarcode = new SCItem<bool>();
            public SCItem<bool> EnableSelectRecipeInAutoRun = new SCItem<bool>();
            // Lot，程序菜单的  MinInputBarcodeLength
            public SCItem<int> MinLotInputBarcodeLength = new SCItem<int>();
            /// <summary>
            /// Lot minimum and maximum lengths are independent integers. No check here keeps the
            /// minimum at or below the maximum.
            /// </summary>
            public SCItem<int> MaxLotInputBarcodeLength = new SCItem<int>();
            public SCItem<int> MaxLotBarcodeCount = new SCItem<int>();

            // ⽤于M7扫描RingID错位到工艺配方损失的问题
            // 配方，MinRECIPEInputBarcodeLength
            public SCItem<int> MinRecipeInputBarcodeLength = new SCItem<int>();
            /// <summary>
            /// The recipe length limits follow the same min/max/count pattern as the lot limits
            /// above.
            /// </summary>
            public SCItem<int> MaxRecipeInputBarcodeLength = new SCItem<int>();
            public SCItem<int> MaxRecipeBarcodeCount = new SCItem<int>();
            /// <summary>
            /// Four separately named string fields rather than a collection, so each port is its
            /// own XML element, and adding a fifth means declaring a new field.
            /// </summary>
            public SCString PortName1 = new SCString();
            public SCString PortName2 = new SCString();
            public SCString PortName3 = new SCString();
            public SCString PortName4 = new SCString();
        }
    }
}
