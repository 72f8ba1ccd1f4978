/*
 * Holds the controller's configuration values as nine groups of typed properties and exposes a
 * chosen subset of them through string keys of the form Group_Property, such as
 * System_IsSimulatorMode. SetKeys, AddKey or RetrieveAll must run first: they walk the groups by
 * reflection and fill a private map from each selected key to the group instance and its
 * PropertyInfo. The two Update overloads then write values into the groups through that map, and
 * GetValue and GetKeys read back only the keys that were mapped. Keys that match no property are
 * ignored everywhere rather than raising an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Torrozo.Core.RT.SCCore
{
    /// <summary>
    /// Root object whose only public properties are the nine groups. The reflection in SetKeys and
    /// AddKey depends on that: every public property of this class is treated as a group, and that
    /// group's own public properties are treated as leaf values.
    /// </summary>
    public class SCValue
    {
        // system
        public SystemConfigValue System { get; set; }

        // barcode
        public BarcodeConfigValue BarcodeConfig { get; set; }

        public RfConfigValue RfConfig { get; set; }

        public GasLineConfigValue GasLineConfig { get; set; }

        public VaporLineConfigValue VaporLineConfig { get; set; }

        public PressureControlConfigValue PressureControlConfig { get; set; }

        public ProcessConfigValue ProcessConfig { get; set; }

        public CoolingConfigValue CoolingConfig { get; set; }

        public TransferConfigValue TransferConfig { get; set; }

        /// <summary>
        /// Maps each selected key to the group object that owns the value and to the property to
        /// read or write on it. An entry keeps the group instance captured when its key was added.
        /// If a caller later assigns a new object to a group property, Update and GetValue keep
        /// working on the old instance until SetKeys or AddKey runs again.
        /// </summary>
        private Dictionary<string, Tuple<object, PropertyInfo>> _fieldMap = new Dictionary<string, Tuple<object, PropertyInfo>>();

        /// <summary>
        /// Every group is created here because SetKeys and AddKey call GetType on each group value
        /// and would throw on a null one. Leaf values start at their defaults: 0, false, or null
        /// for strings.
        /// </summary>
        public SCValue()
        {
            System = new SystemConfigValue();
            BarcodeConfig = new BarcodeConfigValue();
            RfConfig = new RfConfigValue();
            GasLineConfig = new GasLineConfigValue();
            VaporLineConfig = new VaporLineConfigValue();
            PressureControlConfig = new PressureControlConfigValue();
            ProcessConfig = new ProcessConfigValue();
            CoolingConfig = new CoolingConfigValue();
            TransferConfig = new TransferConfigValue();
        }


        /// <summary>
        /// Returns a new list of the mapped keys, so changing it does not touch the map. The list
        /// is empty until a key has been added.
        /// </summary>
        public List<string> GetKeys()
        {
            return _fieldMap.Keys.ToList();
        }

        /// <summary>
        /// Replaces the whole map with entries for the requested keys that name an existing
        /// Group_Property pair. Requested keys with no matching property are dropped without
        /// notice, and duplicates in the list map once. Every group property must be non-null at
        /// this point, and keys must not be null because Contains is called on it.
        /// </summary>
        public void SetKeys(List<string> keys)
        {
            _fieldMap.Clear();

            // Public properties of SCValue, which are the nine group objects.
            var props = typeof(SCValue).GetProperties();
            foreach (var p in props)
            {
                var subObj = p.GetValue(this, null);
                // Leaf properties are read from the runtime type of the group object, including
                // inherited public properties.
                var subs = subObj.GetType().GetProperties();
                foreach (var s in subs)
                {
                    // The key joins the root property name and the leaf name with an underscore.
                    // For example, the group CoolingConfig and its property WaterFlowRfMinValue
                    // give CoolingConfig_WaterFlowRfMinValue. The prefix comes from the property
                    // name, not the nested class name, so it is CoolingConfig rather than
                    // CoolingConfigValue.
                    var key = string.Format("{0}_{1}", p.Name, s.Name);
                    // List.Contains is a linear search, so the cost grows with both the number of
                    // leaf properties and the length of the key list.
                    if (keys.Contains(key))
                    {
                        _fieldMap[key] = Tuple.Create(subObj, s);
                    }
                }
            }
        }

        /// <summary>
        /// Adds or refreshes one key without clearing the others, which lets callers extend a map
        /// built by SetKeys. An unknown key leaves the map unchanged. Re-adding an existing key
        /// rebinds it to the current group instance.
        /// </summary>
        public void AddKey(string key)
        {
            var props = typeof(SCValue).GetProperties();
            foreach (var p in props)
            {
                var subObj = p.GetValue(this, null);
                var subs = subObj.GetType().GetProperties();
                foreach (var s in subs)
                {
                    var key1 = string.Format("{0}_{1}", p.Name, s.Name);
                    if (key == key1)
                    {
                        _fieldMap[key1] = Tuple.Create(subObj, s);
                        // Stop at the first match, since a key names one leaf property.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Selects keys from the names of the public fields declared on SCName; only the field
        /// names are used, not their values. Each name that matches a Group_Property pair is mapped
        /// and the rest are skipped by SetKeys. Any keys mapped before are discarded.
        /// </summary>
        public void RetrieveAll()
        {
            var keys = new List<string>();
            // GetFields with no arguments returns public fields, static and instance alike, so
            // constants declared on SCName are included.
            var fs = typeof(SCName).GetFields();
            foreach (var f in fs)
            {
                keys.Add(f.Name);
            }
            SetKeys(keys);
        }

        /// <summary>
        /// Writes each mapped entry of the dictionary into its group with no type conversion. Each
        /// value must already suit the property's type for PropertyInfo.SetValue, which otherwise
        /// throws. The output of GetValue has the right shape to pass back here.
        /// </summary>
        public void Update(Dictionary<string, object> result)
        {
            // A null dictionary is a no-op; an empty one changes nothing as well.
            if (result == null) return;
            foreach (var r in result)
            {
                // Keys that were never mapped are skipped, so the dictionary may carry extra
                // entries.
                if (_fieldMap.ContainsKey(r.Key))
                {
                    _fieldMap[r.Key].Item2.SetValue(_fieldMap[r.Key].Item1, r.Value, null);
                }
            }
        }

        /// <summary>
        /// Parses a text value into the leaf property's declared type and assigns it; an unmapped
        /// key is ignored. Every leaf in the groups is double, int, string or bool, so each mapped
        /// key reaches one of the four branches.
        /// </summary>
        public void Update(string key, string value)
        {
            if (!_fieldMap.ContainsKey(key)) return;
            if (_fieldMap[key].Item2.PropertyType == typeof(double))
            {
                _fieldMap[key].Item2.SetValue(_fieldMap[key].Item1, Convert.ToDouble(value), null);
            }
            else if (_fieldMap[key].Item2.PropertyType == typeof(int))
            {
                // Convert.ToInt32 accepts only whole-number text: "12" works, "12.5" throws
                // FormatException, and a null string yields 0.
                _fieldMap[key].Item2.SetValue(_fieldMap[key].Item1, Convert.ToInt32(value), null);
            }
            else if (_fieldMap[key].Item2.PropertyType == typeof(string))
            {
                // Strings are stored as given, including null.
                _fieldMap[key].Item2.SetValue(_fieldMap[key].Item1, value, null);
            }
            else if (_fieldMap[key].Item2.PropertyType == typeof(bool))
            {
                // Convert.ToBoolean accepts "True" or "false" in any letter case. Text such as "1"
                // throws FormatException, and a null string yields false.
                _fieldMap[key].Item2.SetValue(_fieldMap[key].Item1, Convert.ToBoolean(value), null);
            }
        }

        /// <summary>
        /// Builds a fresh snapshot of every mapped key with its current value read by reflection,
        /// boxing value types. Keys outside the map are absent, and the result is empty if nothing
        /// has been mapped yet.
        /// </summary>
        public Dictionary<string, object> GetValue()
        {
            var allValues = new Dictionary<string, object>();
            foreach (var p in _fieldMap)
            {
                allValues[p.Key] = p.Value.Item2.GetValue(p.Value.Item1, null);
            }
            return allValues;
        }

        /// <summary>
        /// Transfer settings under the TransferConfig prefix. Four motors, named by the prefixes
        /// MotorPushBarIn, MotorLoadStationIn, MotorPushBarChamber and MotorLoadStationOut, repeat
        /// the same list of suffixes. A setting for one motor is found for another by swapping the
        /// prefix in the key, for instance TransferConfig_MotorLoadStationOutHomeTimeout.
        /// </summary>
        public class TransferConfigValue
        {
            public double InitAllTimeout { get; set; }
            public double UpDownCylinderMoveTimeout { get; set; }
            public double LeftRightCylinderMoveTimeout { get; set; }
            public double BoxArriveTimeout { get; set; }
            public double MaterialArriveTimeout { get; set; }
            public double EntranceStickTimeout { get; set; }
            public double ExitStickTimeout { get; set; }
            public double MotorPushBarInAcceleration { get; set; }
            public double MotorPushBarInDeceleration { get; set; }
            public double MotorPushBarInStartFrequency { get; set; }
            public double MotorPushBarInDefaultServoSpeed { get; set; }
            public double MotorPushBarInDefaultManualSpeed { get; set; }
            public double MotorPushBarInServoOnTimeout { get; set; }
            public double MotorPushBarInMoveTimeout { get; set; }
            public double MotorPushBarInStopTimeout { get; set; }
            public double MotorPushBarInResetAlarmTimeout { get; set; }
            public double MotorPushBarInHomeTimeout { get; set; }
            public double MotorPushBarInCcwLimitPosition { get; set; }
            public double MotorPushBarInCwLimitPosition { get; set; }
            /// <summary>
            /// Only the two push bar motors carry a SafePosition entry. The two load station motors
            /// have none, so keys built from their prefix with that suffix are never mapped.
            /// </summary>
            public double MotorPushBarInSafePosition { get; set; }
            public double MotorPushBarInDefaultOriginSpeed { get; set; }
            public double MotorPushBarInAccDecTime { get; set; }
            public double MotorPushBarInCorrectionValue { get; set; }
            public double MotorLoadStationInAcceleration { get; set; }
            public double MotorLoadStationInDeceleration { get; set; }
            public double MotorLoadStationInStartFrequency { get; set; }
            public double MotorLoadStationInDefaultServoSpeed { get; set; }
            public double MotorLoadStationInDefaultManualSpeed { get; set; }
            public double MotorLoadStationInServoOnTimeout { get; set; }
            public double MotorLoadStationInMoveTimeout { get; set; }
            public double MotorLoadStationInStopTimeout { get; set; }
            public double MotorLoadStationInResetAlarmTimeout { get; set; }
            public double MotorLoadStationInHomeTimeout { get; set; }
            public double MotorLoadStationInCcwLimitPosition { get; set; }
            public double MotorLoadStationInCwLimitPosition { get; set; }
            public double MotorLoadStationInDefaultOriginSpeed { get; set; }
            public double MotorLoadStationInAccDecTime { get; set; }
            public double MotorLoadStationInCorrectionValue { get; set; }
            public double MotorPushBarChamberAcceleration { get; set; }
            public double MotorPushBarChamberDeceleration { get; set; }
            public double MotorPushBarChamberStartFrequency { get; set; }
            public double MotorPushBarChamberDefaultServoSpeed { get; set; }
            public double MotorPushBarChamberDefaultManualSpeed { get; set; }
            public double MotorPushBarChamberServoOnTimeout { get; set; }
            public double MotorPushBarChamberMoveTimeout { get; set; }
            public double MotorPushBarChamberStopTimeout { get; set; }
            public double MotorPushBarChamberResetAlarmTimeout { get; set; }
            public double MotorPushBarChamberHomeTimeout { get; set; }
            public double MotorPushBarChamberCcwLimitPosition { get; set; }
            public double MotorPushBarChamberCwLimitPosition { get; set; }
            public double MotorPushBarChamberSafePosition { get; set; }
            public double MotorPushBarChamberDefaultOriginSpeed { get; set; }
            public double MotorPushBarChamberAccDecTime { get; set; }
            public double MotorPushBarChamberCorrectionValue { get; set; }
            public double MotorLoadStationOutAcceleration { get; set; }
            public double MotorLoadStationOutDeceleration { get; set; }
            public double MotorLoadStationOutStartFrequency { get; set; }
            public double MotorLoadStationOutDefaultServoSpeed { get; set; }
            public double MotorLoadStationOutDefaultManualSpeed { get; set; }
            public double MotorLoadStationOutServoOnTimeout { get; set; }
            public double MotorLoadStationOutMoveTimeout { get; set; }
            public double MotorLoadStationOutStopTimeout { get; set; }
            public double MotorLoadStationOutResetAlarmTimeout { get; set; }
            public double MotorLoadStationOutHomeTimeout { get; set; }
            public double MotorLoadStationOutCcwLimitPosition { get; set; }
            public double MotorLoadStationOutCwLimitPosition { get; set; }
            public double MotorLoadStationOutDefaultOriginSpeed { get; set; }
            public double MotorLoadStationOutAccDecTime { get; set; }
            public double MotorLoadStationOutCorrectionValue { get; set; }
            public double PushBarInInitialPlace { get; set; }
            public double PushBarInWorkPlace { get; set; }
            public double PushBarChamberInitialPlace { get; set; }
            public double PushBarChamberPushInPlace { get; set; }
            public double PushBarChamberPushOutPlace { get; set; }
            public int TMOriginTimes { get; set; }
            public double ReplaceTheFeedingBoxPlace { get; set; }
            public double ReplaceBoxTime { get; set; }
        }

        /// <summary>
        /// Cooling settings under the CoolingConfig prefix. Text for the one bool is parsed through
        /// Convert.ToBoolean, and all other leaves are parsed as double.
        /// </summary>
        public class CoolingConfigValue
        {
            public bool EnableElectrodeTcLeftAsControlTc { get; set; }
            public double ElectrodeTcDifferenceMaxValue { get; set; }
            public double ElectrodeCriticalTemperatureManualProcess { get; set; }
            public double RfCoolingValveMaxOpenTime { get;set; }
            public double PumpCoolingValveMaxOpenTime { get; set; }
            public double ElectrodeOverTemperatureTime { get; set; }
            public double ElectrodeCoolingWaterOpenTime { get; set; }
            public double WaterFlowPumpMinValue { get; set; }
            public double WaterFlowPumpMaxValue { get; set; }
            public double WaterFlowPumpOutOfToleranceWarningTime { get; set; }
            public double WaterFlowPumpOutOfToleranceAlarmTime { get; set; }
            public double WaterFlowRfMinValue { get; set; }
            public double WaterFlowRfMaxValue { get; set; }
            public double WaterFlowRfOutOfToleranceWarningTime { get; set; }
            public double WaterFlowRfOutOfToleranceAlarmTime { get; set; }
            public double WaterTemperatureInletMinValue { get; set; }
            public double WaterTemperatureInletMaxValue { get; set; }
            public double WaterTemperatureInletOutOfToleranceWarningTime { get; set; }
            public double WaterTemperatureInletOutOfToleranceAlarmTime { get; set; }
        }

        public class ProcessConfigValue
        {
            public double ChamberPressureMaxValue { get; set; }
            public double PurgePumpTimeLimit { get; set; }
            public double PurgeVentTimeLimit { get; set; }
            public double PurgePumpStableTime { get; set; }
            public double PurgeVentStableTime { get; set; }
            public double PurgePumpPressure { get; set; }
            public double PurgeVentPressure { get; set; }
            public double PurgeCycleCount { get; set; }
            public double PurgeVentTime { get; set; }
            public double ElectrodeTemperatureAlarmRange { get; set; }
            public double ElectrodeTemperatureAlarmTime { get; set; }
            public double ElectrodeTemperatureCriticalDefault { get; set; }
            public double PumpValveCloseDelayTime { get; set; }
        }

        /// <summary>
        /// Pressure control settings under the PressureControlConfig prefix, a mix of bool switches
        /// and double values.
        /// </summary>
        public class PressureControlConfigValue
        {
            public bool IsIndependentControl { get; set; }
            public bool EnableBoosterPump { get; set; }
            public bool EnableBoosterPumpFrequency { get; set; }
            public bool EnableDryPump { get; set; }
            public bool EnableThrottleValve { get; set; }
            public double ChamberPressureGaugePrecision { get; set; }
            public bool PumpEnableN2Pressure { get; set; }
            public double PumpN2PressureMinValue { get; set; }
            public double PumpN2PressureMaxValue { get; set; }
            public double PumpN2PressureOutOfToleranceWarningTime { get; set; }
            public double PumpN2PressureOutOfToleranceAlarmTime { get; set; }
            public bool PumpEnableWaterFlow { get; set; }
            public double PumpWaterFlowMinValue { get; set; }
            public double PumpWaterFlowMaxValue { get; set; }
            public double PumpWaterFlowOutOfToleranceWarningTime { get; set; }
            public double PumpWaterFlowOutOfToleranceAlarmTime { get; set; }
            public double PumpN2PurgeMaxTimeWhenPumpOff { get; set; }
            public double MinVacuumGaugePressureAfterVent { get; set; }
            public double AtmPressure { get; set; }
            public double PumpLowPressure { get; set; }
            public double PumpInvertLowFrequency { get; set; }
        }

        /// <summary>
        /// Vapor line settings under the VaporLineConfig prefix: three lines, each with the same
        /// nine suffixes after its Vapor1, Vapor2 or Vapor3 prefix. The name strings stay null
        /// until set, so GetValue reports null for them.
        /// </summary>
        public class VaporLineConfigValue
        {
            public string Vapor1Name { get; set; }
            public bool Vapor1Enable { get; set; }
            public bool Vapor1EnableMfc { get; set; }
            public double Vapor1MfcN2Scale { get; set; }
            public double Vapor1MfcScaleFactor { get; set; }
            public bool Vapor1MfcEnableAlarm { get; set; }
            public double Vapor1MfcAlarmRange { get; set; }
            public double Vapor1MfcAlarmTime { get; set; }
            public double Vapor1MfcDefaultSetPoint { get; set; }

            public string Vapor2Name { get; set; }
            public bool Vapor2Enable { get; set; }
            public bool Vapor2EnableMfc { get; set; }
            public double Vapor2MfcN2Scale { get; set; }
            public double Vapor2MfcScaleFactor { get; set; }
            public bool Vapor2MfcEnableAlarm { get; set; }
            public double Vapor2MfcAlarmRange { get; set; }
            public double Vapor2MfcAlarmTime { get; set; }
            public double Vapor2MfcDefaultSetPoint { get; set; }

            public string Vapor3Name { get; set; }
            public bool Vapor3Enable { get; set; }
            public bool Vapor3EnableMfc { get; set; }
            public double Vapor3MfcN2Scale { get; set; }
            public double Vapor3MfcScaleFactor { get; set; }
            public bool Vapor3MfcEnableAlarm { get; set; }
            public double Vapor3MfcAlarmRange { get; set; }
            public double Vapor3MfcAlarmTime { get; set; }
            public double Vapor3MfcDefaultSetPoint { get; set; }

        }

        /// <summary>
        /// Gas line settings under the GasLineConfig prefix. Five gas lines share thirteen suffixes
        /// after Gas1 through Gas5, followed by four settings each for Cda and N2. Unlike the vapor
        /// lines, the gas lines have no EnableMfc switch.
        /// </summary>
        public class GasLineConfigValue
        {
            public string Gas1Name { get; set; }
            public bool Gas1Enable { get; set; }
            public double Gas1MfcN2Scale { get; set; }
            public double Gas1MfcScaleFactor { get; set; }
            public bool Gas1MfcEnableAlarm { get; set; }
            public double Gas1MfcAlarmRange { get; set; }
            public double Gas1MfcAlarmTime { get; set; }
            public double Gas1MfcDefaultSetPoint { get; set; }
            public double Gas1PressureMinValue { get; set; }
            public double Gas1PressureMaxValue { get; set; }
            public double Gas1PressureWarningTime { get; set; }
            public double Gas1PressureAlarmTime { get; set; }
            public double Gas1MfcFlowRegulationFactor { get; set; }

            public string Gas2Name { get; set; }
            public bool Gas2Enable { get; set; }
            public double Gas2MfcN2Scale { get; set; }
            public double Gas2MfcScaleFactor { get; set; }
            public bool Gas2MfcEnableAlarm { get; set; }
            public double Gas2MfcAlarmRange { get; set; }
            public double Gas2MfcAlarmTime { get; set; }
            public double Gas2MfcDefaultSetPoint { get; set; }
            public double Gas2PressureMinValue { get; set; }
            public double Gas2PressureMaxValue { get; set; }
            public double Gas2PressureWarningTime { get; set; }
            public double Gas2PressureAlarmTime { get; set; }
            public double Gas2MfcFlowRegulationFactor { get; set; }

            public string Gas3Name { get; set; }
            public bool Gas3Enable { get; set; }
            public double Gas3MfcN2Scale { get; set; }
            public double Gas3MfcScaleFactor { get; set; }
            public bool Gas3MfcEnableAlarm { get; set; }
            public double Gas3MfcAlarmRange { get; set; }
            public double Gas3MfcAlarmTime { get; set; }
            public double Gas3MfcDefaultSetPoint { get; set; }
            public double Gas3PressureMinValue { get; set; }
            public double Gas3PressureMaxValue { get; set; }
            public double Gas3PressureWarningTime { get; set; }
            public double Gas3PressureAlarmTime { get; set; }
            public double Gas3MfcFlowRegulationFactor { get; set; }

            public string Gas4Name { get; set; }
            public bool Gas4Enable { get; set; }
            public double Gas4MfcN2Scale { get; set; }
            public double Gas4MfcScaleFactor { get; set; }
            public bool Gas4MfcEnableAlarm { get; set; }
            public double Gas4MfcAlarmRange { get; set; }
            public double Gas4MfcAlarmTime { get; set; }
            public double Gas4MfcDefaultSetPoint { get; set; }
            public double Gas4PressureMinValue { get; set; }
            public double Gas4PressureMaxValue { get; set; }
            public double Gas4PressureWarningTime { get; set; }
            public double Gas4PressureAlarmTime { get; set; }
            public double Gas4MfcFlowRegulationFactor { get; set; }

            public string Gas5Name { get; set; }
            public bool Gas5Enable { get; set; }
            public double Gas5MfcN2Scale { get; set; }
            public double Gas5MfcScaleFactor { get; set; }
            public bool Gas5MfcEnableAlarm { get; set; }
            public double Gas5MfcAlarmRange { get; set; }
            public double Gas5MfcAlarmTime { get; set; }
            public double Gas5MfcDefaultSetPoint { get; set; }
            public double Gas5PressureMinValue { get; set; }
            public double Gas5PressureMaxValue { get; set; }
            public double Gas5PressureWarningTime { get; set; }
            public double Gas5PressureAlarmTime { get; set; }
            public double Gas5MfcFlowRegulationFactor { get; set; }

            public double CdaPressureMinValue { get; set; }
            public double CdaPressureMaxValue { get; set; }
            public double CdaPressureWarningTime { get; set; }
            public double CdaPressureAlarmTime { get; set; }

            public double N2PressureMinValue { get; set; }
            public double N2PressureMaxValue { get; set; }
            public double N2PressureWarningTime { get; set; }
            public double N2PressureAlarmTime { get; set; }
        }

        /// <summary>
        /// RF settings under the RfConfig prefix, four bool switches followed by three doubles.
        /// </summary>
        public class RfConfigValue
        {
            public bool EnablePulsingFunction { get; set; }
            public bool EnableReflectPower { get; set; }
            public bool EnableC1C2Position { get; set; }
            public bool EnableVoltageCurrent { get; set; }
            public double PowerRange { get; set; }
            public double Coefficient { get; set; }
            public double PowerRegulationFactor { get; set; }
            
        }

        /// <summary>
        /// System settings under the System prefix, the only group whose property name has no
        /// Config suffix, so its keys read like System_PumpBasePressure.
        /// </summary>
        public class SystemConfigValue
        {
            public bool IsEnableLocalPlc { get; set; }
            public bool IsEnableRemotePlc { get; set; }
            /// <summary>
            /// This and the other int leaves in this group are parsed with Convert.ToInt32, so text
            /// such as "5.0" throws instead of being rounded.
            /// </summary>
            public int TimeLimitForOpenCloseSlitVavle { get; set; }
            public int TimeLimitOfOpenGasVavle { get; set; }
            public int TimeLimitOfCloseGasValve { get; set; }
            public bool IsSimulatorMode { get; set; }
            public bool IsAtmCycleMode { get; set; }
            public bool IsCheckSafeInterlockBeforeAutoRun { get; set; }
            public double AtmCycleChamberDelayTime { get; set; }
            public bool EnableScanner { get; set; }
            public double PumpBasePressure { get; set; }
            public double PumpTimeLimit { get; set; }
            public double VentTime { get; set; }
            public double VentTimeLimit { get; set; }
            public double VentDelayTime { get; set; }
            public double GasFlowPressureAlarmTime { get; set; }
            public double GasFlowPressureAlarmRange { get; set; }
            public double RfPowerAlarmRange { get; set; }
            public double RfPowerAlarmTime { get; set; }
            public double RfReflectPowerAlarmRange { get; set; }
            public double RfReflectPowerAlarmTime { get; set; }
            public int Language { get; set; }
            public int MatchMode { get; set; }
            public int RfMatchModeDuringProcess { get; set; }
            public double MatchPositionC1 { get; set; }
            public double MatchPositionC2 { get; set; }
            public bool IsMatchPresetMode { get; set; }
            /// <summary>
            /// Held as a string, so Update(string, string) stores the text unchanged and nothing in
            /// this class checks its format.
            /// </summary>
            public string RfOnTimeLastPMTime { get; set; }
            public double RfOnTimeFromLastPM { get; set; }
            public double RfOnTimeTotal { get;  set; }
            public double RfOnTimePMInterval { get; set; }
            public bool RfOnTimeEnableAlarm { get; set; }
            public string PumpOnTimeLastPMTime { get; set; }
            public double PumpOnTimeFromLastPM { get; set; }
            public double PumpOnTimeTotal { get; set; }
            public double PumpOnTimePMInterval { get; set; }
            public bool PumpOnTimeEnableAlarm { get; set; }
            public double BoostPumpPressureSetPointMaxValue { get; set; }
            public double BuzzerBlinkingTime { get; set; }
            public bool IsTestMode { get; set; }
            public int TotalProcessedMaterialCount { get; set; }
            public int TotalBatchCount { get; set; }
            public string TotalProcessedMaterialCountResetTime { get; set; }
            public string TotalBatchCountResetTime { get; set; }
            public bool EnableFa { get; set; }
            public string FaLocalIPAddress { get; set; }
        }

        /// <summary>
        /// Barcode settings under the BarcodeConfig prefix. The length and count limits are ints,
        /// and the port names are strings that stay null until set.
        /// </summary>
        public class BarcodeConfigValue
        {
            public bool EnableBarcode { get; set; }
            public bool EnableSelectRecipeInAutoRun { get; set; }
            public int MinLotInputBarcodeLength { get; set; }
            public int MaxLotInputBarcodeLength { get; set; }
            public int MaxLotBarcodeCount { get; set; }
            public int MinRecipeInputBarcodeLength { get; set; }
            public int MaxRecipeInputBarcodeLength { get; set; }
            public int MaxRecipeBarcodeCount { get; set; }

            public string PortName1 { get; set; }
            public string PortName2 { get; set; }
            public string PortName3 { get; set; }
            public string PortName4 { get; set; }

        }
    }
}
