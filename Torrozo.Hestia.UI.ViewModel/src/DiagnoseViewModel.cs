/*
 * Backs a WPF diagnostics screen with leak-check commands and RF generator controls, driven by
 * subscribed state: auto mode, chamber pressure, RF data, PM status and leak-check elapsed time.
 * The base class fills the subscribed properties. Before each update, InvokeBeforeUpdateProperty
 * does two things: it copies the device's RF values once into the editable RfDataSetPoint, and it
 * reloads the leak-check history on the UI dispatcher when a leak check ends. Commands send
 * operations through the WcfClient singleton. Match-position and match-mode changes are also saved
 * through SetConfig. RfData starts as an empty instance, so the getters that read it have an
 * object before the first update arrives.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.UI.MVVM;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.UI.Properties;
using Torrozo.Hestia.UI.Wcf;
using Torrozo.Jet.UI;

namespace Torrozo.Hestia.UI.ViewModel
{
    /// <summary>
    /// Derived read-only properties such as IsEnableLeakCheck, Status and the heights recompute
    /// from the subscribed values each time they are read. They have no backing state of their own.
    /// </summary>
    class DiagnoseViewModel : UIViewModelBase
    {
        #region public

        public ICommand LeakCheckCommand { get; private set; }

        public ICommand AbortCommand { get; private set; }

        public ICommand DeleteCommand { get; private set; }

        public ICommand RfCommand { get; private set; }

        /// <summary>
        /// Plain auto-property that UpdateLeakCheckResult replaces as a whole list. That method
        /// raises the change notification by hand after the assignment.
        /// </summary>
        public List<LeakCheckResultItem> LeakCheckResultList { get; set; }

        #endregion 
        /// <summary>
        /// Filled from the subscribed value keyed by StateData.IsAutoMode in the "System" scope.
        /// IsManualMode and IsEnableLeakCheck are derived from it.
        /// </summary>
        [Subscription(StateData.IsAutoMode, "System")]
        public bool IsAutoMode { get; set; }

        [Subscription(HestiaDevice.PressureMeterChamber, "Device.System")]
        public AITPressureMeterData ChamberPressure { get; set; }

        [Subscription(HestiaDevice.Rf, "Device.System")]
        public AITRfData RfData { get; set; }


        /// <summary>
        /// Holds a PMState as an int. IsLeakCheck, IsEnableLeakCheck and Status cast or compare
        /// against that enum.
        /// </summary>
        [Subscription(StateData.PMStatus, "Chamber")]
        public int PMStatus { get; set; }

        [Subscription(StateData.LeakCheckElapseTime, "System")]
        public string LeakCheckElapseTime { get; set; }

        public bool IsManualMode
        {
            get { return !IsAutoMode; }
        }

        /// <summary>
        /// Each height getter returns either a fixed number or 0, switched by the matching Enable
        /// flag on RfData. The getter dereferences RfData, so RfData must not be null when it is
        /// read.
        /// </summary>
        public int C1C2Height
        {
            get { return RfData.EnableC1C2Position ? 40 : 0; }
        }

        public int ReflectPowerHeight
        {
            get { return RfData.EnableReflectPower ? 30 : 0; }
        }


        public int VoltageCurrentHeight
        {
            get { return RfData.EnableVoltageCurrent ? 30 : 0; }
        }

        /// <summary>
        /// True only when the tool is in manual mode and the PM reports PMIdle. For example, manual
        /// mode during a running leak check gives false.
        /// </summary>
        public bool IsEnableLeakCheck
        {
            get { return !IsAutoMode&&PMStatus == (int)PMState.PMIdle; }
        }

        public bool IsRfPowerOn
        {
            get { return RfData.IsRfOn; }
        }

        public bool IsRfPowerOff
        {
            get { return !RfData.IsRfOn; }
        }

        public bool IsMatchManualMode
        {
            get { return RfData.MatchMode == (int)MatchMode.Manual; }
        }
        public bool IsMatchAutoMode
        {
            get { return RfData.MatchMode == (int)MatchMode.Auto; }
        }
        /// <summary>
        /// This set point and the others marked IgnorePropertyChange are user-edited values. The
        /// constructor and DoRfOperation raise their change notifications by hand.
        /// </summary>
        [IgnorePropertyChange]
        public string LeakCheckModeSetPoint { get; set; }

        /// <summary>
        /// Compares the mode string with the enum name. Only the exact text of
        /// LeakCheckMode.ChamberAndGasLine turns it on, so the default Chamber gives false.
        /// </summary>
        public bool IsEnableGasLine { get { return LeakCheckModeSetPoint == LeakCheckMode.ChamberAndGasLine.ToString(); } }
        [IgnorePropertyChange]
        public string LeakCheckPumpDownTimeSetPoint { get; set; }
        [IgnorePropertyChange]
        public string LeakCheckTimeSetPoint { get; set; }
        [IgnorePropertyChange]
        public bool EnableGasLine1 { get; set; }
        [IgnorePropertyChange]
        public bool EnableGasLine2 { get; set; }
        [IgnorePropertyChange]
        public bool EnableGasLine3 { get; set; }
        [IgnorePropertyChange]
        public bool EnableGasLine4 { get; set; }
        [IgnorePropertyChange]
        public bool EnableGasLine5 { get; set; }

        [IgnorePropertyChange]
        public AITRfData RfDataSetPoint { get; set; }

        /// <summary>
        /// Falling-edge trigger fed IsLeakCheck on every update. Q is true only for the update
        /// where IsLeakCheck goes from true to false, which is when a leak check has just ended.
        /// </summary>
        private F_TRIG _trigLeakCheckFinished = new F_TRIG();
        public bool IsLeakCheck
        {
            get { return PMStatus == (int)PMState.LeakCheck; }
        }

        /// <summary>
        /// Casting an int that PMState does not define still works. ToString then returns the
        /// number as text, such as "42".
        /// </summary>
        public string Status
        {
            get { return ((PMState)PMStatus).ToString(); }
        }

        /// <summary>
        /// Returns "0" with no unit before any pressure data arrives. Otherwise it rounds with F0
        /// and appends the unit with no space, so FeedBack 101.6 with Unit "Pa" gives "102Pa".
        /// </summary>
        public string Pressure
        {
            get { return ChamberPressure==null?"0": string.Format("{0:F0}", ChamberPressure.FeedBack) + ChamberPressure.Unit; }
        }

        [IgnorePropertyChange]
        public LeakCheckResultItem CurrentLeakCheckResultItem { get; set; }
        /// <summary>
        /// Wires the commands, sets the leak-check defaults and creates empty RF objects. Both RF
        /// objects start with no device name until InvokeBeforeUpdateProperty seeds the set point.
        /// </summary>
        public DiagnoseViewModel()
            : base("DiagnoseViewModel")
        {
            
            LeakCheckCommand=new DelegateCommand<object>(LeakCheck);
            AbortCommand=new DelegateCommand<object>(AbortLeakCheck);
            DeleteCommand=new DelegateCommand<object>(DeleteLeakCheck);
            // Only RfCommand has a can-execute check. It uses CanDoRfOperation to disable step
            // buttons that would leave the 0..100 range.
            RfCommand=new DelegateCommand<string>(DoRfOperation,CanDoRfOperation);

            // Defaults are Chamber mode and "3" for both times. The times are strings and are sent
            // to the leak-check operation exactly as entered.
            LeakCheckModeSetPoint = LeakCheckMode.Chamber.ToString();
            LeakCheckPumpDownTimeSetPoint = "3";
            LeakCheckTimeSetPoint = "3";
            EnableGasLine1 = true;
            EnableGasLine2 = true;
            EnableGasLine3 = true;
            EnableGasLine4 = true;
            EnableGasLine5 = true;
            // Notifications are raised by hand here because these properties are marked
            // IgnorePropertyChange. Without them, bound controls would not show the defaults.
            InvokePropertyChanged("LeakCheckModeSetPoint");
            InvokePropertyChanged("LeakCheckPumpDownTimeSetPoint");
            InvokePropertyChanged("LeakCheckTimeSetPoint");
            InvokePropertyChanged("EnableGasLine1");
            InvokePropertyChanged("EnableGasLine2");
            InvokePropertyChanged("EnableGasLine3");
            InvokePropertyChanged("EnableGasLine4");
            InvokePropertyChanged("EnableGasLine5");

            // RfDataSetPoint starts with an empty DeviceName. That empty name is the condition
            // InvokeBeforeUpdateProperty uses to seed it once from live data.
            RfDataSetPoint=new AITRfData();
            RfData = new AITRfData();

        }

        /// <summary>
        /// Fetches the whole leak-check history through the UiApplication query service and
        /// replaces the list. It is called when a leak check ends and after every delete attempt.
        /// </summary>
        public void UpdateLeakCheckResult()
        {
            LeakCheckResultList = Singleton<UiApplication>.Instance.WCF.Query.GetHistoryLeakCheck();
            InvokePropertyChanged("LeakCheckResultList");
        }
        /// <summary>
        /// Runs before each batch of subscribed values is applied, so the RfData and PMStatus read
        /// here are the values from the previous update.
        /// </summary>
        protected override void InvokeBeforeUpdateProperty(Dictionary<string, object> data)
        {
            // Seeds only once, while the set point has no device name. For example, the first
            // update with device "Rf" copies C1, C2 and power. Later updates skip this block, so
            // user edits are not overwritten by live values.
            if (RfData!=null && String.IsNullOrEmpty(RfDataSetPoint.DeviceName) && !String.IsNullOrEmpty(RfData.DeviceName))
            {
                RfDataSetPoint.DeviceName = RfData.DeviceName;
                RfDataSetPoint.MatchPositionC1SetPoint = RfData.MatchPositionC1SetPoint;
                RfDataSetPoint.MatchPositionC2SetPoint = RfData.MatchPositionC2SetPoint;
                RfDataSetPoint.PowerSetPoint = RfData.PowerSetPoint;
                // The set point's fields are assigned directly, so each one is announced
                // separately for its bindings to refresh.
                RfDataSetPoint.InvokePropertyChanged("MatchPositionC1SetPoint");
                RfDataSetPoint.InvokePropertyChanged("MatchPositionC2SetPoint");
                RfDataSetPoint.InvokePropertyChanged("PowerSetPoint");
            }

            // Edge detection: the update that sees PMStatus leave LeakCheck makes Q true once. The
            // history reload then runs synchronously on the UI thread through Dispatcher.Invoke,
            // because the list is bound to the view.
            _trigLeakCheckFinished.CLK = IsLeakCheck;
            if (_trigLeakCheckFinished.Q)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    UpdateLeakCheckResult();
                }));
            }
        }


        /// <summary>
        /// Disables the step buttons that would move past the 0..100 range. The 4 in the big-step
        /// checks means a value of 4 disables "LowLow" but still allows "Low", and 96 does the same
        /// for the high side. Every other parameter, including power and mode operations, is always
        /// enabled.
        /// </summary>
        private bool CanDoRfOperation(string param)
        {
            switch (param)
            {
                case "SetC1LowLow":
                    return RfDataSetPoint.MatchPositionC1SetPoint > 0 + 4;
                case "SetC2LowLow":
                    return RfDataSetPoint.MatchPositionC2SetPoint > 0 + 4;
                case "SetC1Low":
                    return RfDataSetPoint.MatchPositionC1SetPoint > 0;
                case "SetC2Low":
                    return RfDataSetPoint.MatchPositionC2SetPoint > 0;

                case "SetC1High":
                    return RfDataSetPoint.MatchPositionC1SetPoint < 0 + 100;
                case "SetC2High":
                    return RfDataSetPoint.MatchPositionC2SetPoint < 0 + 100;

                case "SetC1HighHigh":
                    return RfDataSetPoint.MatchPositionC1SetPoint < 0 + 100 - 4;

                case "SetC2HighHigh":
                    return RfDataSetPoint.MatchPositionC2SetPoint < 0 + 100 - 4;
                
            }
            return true;
        }
        /// <summary>
        /// Dispatches on the command parameter string, and any unlisted value does nothing. Step
        /// cases change RfDataSetPoint locally before sending, so the screen shows the new value
        /// even if the send fails afterwards.
        /// </summary>
        private void DoRfOperation(string param)
        {
            switch (param)
            {
                // Power on and off both use the DeviceControl operation, sending the text "true"
                // or "false".
                case "PowerOn":
                        Singleton<WcfClient>.Instance.InvokeService_DoOperation(RtOperation.Set.ToString(), HestiaDevice.Rf.ToString(), AITRfOperation.DeviceControl.ToString(), "true");

                    break;
                case "PowerOff":
                        Singleton<WcfClient>.Instance.InvokeService_DoOperation(RtOperation.Set.ToString(), HestiaDevice.Rf.ToString(), AITRfOperation.DeviceControl.ToString(), "false");
                   
                    break;
                // Sends the current power set point as entered. No range check is made here,
                // unlike the C1 and C2 paths.
                case "SetPower":
                        Singleton<WcfClient>.Instance.InvokeService_DoOperation(RtOperation.Set.ToString(), HestiaDevice.Rf.ToString(), AITRfOperation.Power.ToString(), RfDataSetPoint.PowerSetPoint.ToString());
                    
                    break;
                // Steps down by 1, floored at 0, then announces the change. The range check can
                // only trip when the value was already above 100. For example, 150 becomes 149:
                // the warning shows, and nothing is sent or saved.
                case "SetC1Low":
                    RfDataSetPoint.MatchPositionC1SetPoint = Math.Max(0, RfDataSetPoint.MatchPositionC1SetPoint-1);
                    RfDataSetPoint.InvokePropertyChanged("MatchPositionC1SetPoint");
                    if (RfDataSetPoint.MatchPositionC1SetPoint < 0 || RfDataSetPoint.MatchPositionC1SetPoint > 100)
                    {

                        MessageBox.Show(Resources.DiagnoseViewModel_DoRfOperation_C1ValueShouldBe0100CurrentSetting + RfDataSetPoint.MatchPositionC1SetPoint,
                            Resources.DiagnoseViewModel_DoRfOperation_Warning, MessageBoxButton.OK);
                        return;

                    }
                    // The device is set first, then the same value is saved as the
                    // System_MatchPositionC1 config. Both calls use the clamped value just shown
                    // to the user.
                    Singleton<WcfClient>.Instance.InvokeService_DoOperation(RtOperation.Set.ToString(),  HestiaDevice.Rf.ToString(), AITRfOperation.C1.ToString(), RfDataSetPoint.MatchPositionC1SetPoint.ToString());
                    SetConfig("System_MatchPositionC1", RfDataSetPoint.MatchPositionC1SetPoint.ToString());

                    break;
                case "SetC2Low":
                    RfDataSetPoint.MatchPositionC2SetPoint = Math.Max(0, RfDataSetPoint.MatchPositionC2SetPoint - 1);
                    RfDataSetPoint.InvokePropertyChanged("MatchPositionC2SetPoint");
                    if (RfDataSetPoint.MatchPositionC2SetPoint < 0 || RfDataSetPoint.MatchPositionC2SetPoint > 100)
                    {

                        MessageBox.Show(Resources.DiagnoseViewModel_DoRfOperation_C2ValueShouldBe0100CurrentSetting + RfDataSetPoint.MatchPositionC2SetPoint,
                            Resources.DiagnoseViewModel_DoRfOperation_Warning, MessageBoxButton.OK);
                        return;

                    }
                    Singleton<WcfClient>.Instance.InvokeService_DoOperation(RtOperation.Set.ToString(),  HestiaDevice.Rf.ToString(), AITRfOperation.C2.ToString(), RfDataSetPoint.MatchPositionC2SetPoint.ToString());
                    SetConfig("System_MatchPositionC2", RfDataSetPoint.MatchPositionC2SetPoint.ToString());

                    break;

                // Unlike the step cases, the typed value is sent unchanged. For example, 120 shows
                // the warning and returns without sending or saving, and -3 does the same.
                case "SetC1":
                    if (RfDataSetPoint.MatchPositionC1SetPoint < 0 || RfDataSetPoint.MatchPositionC1SetPoint > 100)
                    {

                        MessageBox.Show(Resources.DiagnoseViewModel_DoRfOperation_C1ValueShouldBe0100CurrentSetting + RfDataSetPoint.MatchPositionC1SetPoint,
                            Resources.DiagnoseViewModel_DoRfOperation_Warning, MessageBoxButton.OK);
                        return;

                    }
                    Singleton<WcfClient>.Instance.InvokeService_DoOperation(RtOperation.Set.ToString(), HestiaDevice.Rf.ToString(), AITRfOperation.C1.ToString(), RfDataSetPoint.MatchPositionC1SetPoint.ToString());
                    SetConfig("System_MatchPositionC1", RfDataSetPoint.MatchPositionC1SetPoint.ToString());

                    break;
                case "SetC2":
                    if (RfDataSetPoint.MatchPositionC2SetPoint < 0 || RfDataSetPoint.MatchPositionC2SetPoint > 100)
                    {

                        MessageBox.Show(Resources.DiagnoseViewModel_DoRfOperation_C2ValueShouldBe0100CurrentSetting +RfDataSetPoint.MatchPositionC2SetPoint,
                            Resources.DiagnoseViewModel_DoRfOperation_Warning, MessageBoxButton.OK);
                        return;

                    }
                    Singleton<WcfClient>.Instance.InvokeService_DoOperation(RtOperation.Set.ToString(),HestiaDevice.Rf.ToString(), AITRfOperation.C2.ToString(), RfDataSetPoint.MatchPositionC2SetPoint.ToString());
                    SetConfig("System_MatchPositionC2", RfDataSetPoint.MatchPositionC2SetPoint.ToString());

                    break;
                // Big step down by 5, floored at 0. From 3 this gives 0 rather than -2, although
                // CanDoRfOperation normally disables this button below 5.
                case "SetC1LowLow":
                    RfDataSetPoint.MatchPositionC1SetPoint = Math.Max(0, RfDataSetPoint.MatchPositionC1SetPoint - 5);
                    RfDataSetPoint.InvokePropertyChanged("MatchPositionC1SetPoint");
                    if (RfDataSetPoint.MatchPositionC1SetPoint < 0 || RfDataSetPoint.MatchPositionC1SetPoint > 100)
                    {

                        MessageBox.Show(Resources.DiagnoseViewModel_DoRfOperation_C1ValueShouldBe0100CurrentSetting + RfDataSetPoint.MatchPositionC1SetPoint,
                            Resources.DiagnoseViewModel_DoRfOperation_Warning, MessageBoxButton.OK);
                        return;

                    }
                    Singleton<WcfClient>.Instance.InvokeService_DoOperation(RtOperation.Set.ToString(),  HestiaDevice.Rf.ToString(), AITRfOperation.C1.ToString(), RfDataSetPoint.MatchPositionC1SetPoint.ToString());
                    SetConfig("System_MatchPositionC1", RfDataSetPoint.MatchPositionC1SetPoint.ToString());

                    break;
                case "SetC2LowLow":
                    RfDataSetPoint.MatchPositionC2SetPoint = Math.Max(0, RfDataSetPoint.MatchPositionC2SetPoint - 5);
                    RfDataSetPoint.InvokePropertyChanged("MatchPositionC2SetPoint");
                    if (RfDataSetPoint.MatchPositionC2SetPoint < 0 || RfDataSetPoint.MatchPositionC2SetPoint > 100)
                    {

                        MessageBox.Show(Resources.DiagnoseViewModel_DoRfOperation_C2ValueShouldBe0100CurrentSetting + RfDataSetPoint.MatchPositionC2SetPoint,
                            Resources.DiagnoseViewModel_DoRfOperation_Warning, MessageBoxButton.OK);
                        return;

                    }
                    Singleton<WcfClient>.Instance.InvokeService_DoOperation(RtOperation.Set.ToString(),  HestiaDevice.Rf.ToString(), AITRfOperation.C2.ToString(), RfDataSetPoint.MatchPositionC2SetPoint.ToString());
                    SetConfig("System_MatchPositionC2", RfDataSetPoint.MatchPositionC2SetPoint.ToString());

                    break;
                // Steps up by 1, capped at 100. The range check trips only for a value already
                // below 0; for example, -10 becomes -9 and is rejected.
                case "SetC1High":
                    RfDataSetPoint.MatchPositionC1SetPoint = Math.Min(100, RfDataSetPoint.MatchPositionC1SetPoint + 1);
                    RfDataSetPoint.InvokePropertyChanged("MatchPositionC1SetPoint");
                    if (RfDataSetPoint.MatchPositionC1SetPoint < 0 || RfDataSetPoint.MatchPositionC1SetPoint > 100)
                    {

                        MessageBox.Show(Resources.DiagnoseViewModel_DoRfOperation_C1ValueShouldBe0100CurrentSetting + RfDataSetPoint.MatchPositionC1SetPoint,
                            Resources.DiagnoseViewModel_DoRfOperation_Warning, MessageBoxButton.OK);
                        return;

                    }
                    Singleton<WcfClient>.Instance.InvokeService_DoOperation(RtOperation.Set.ToString(),  HestiaDevice.Rf.ToString(), AITRfOperation.C1.ToString(), RfDataSetPoint.MatchPositionC1SetPoint.ToString());

                    SetConfig("System_MatchPositionC1", RfDataSetPoint.MatchPositionC1SetPoint.ToString());
                    break;
                case "SetC2High":
                    RfDataSetPoint.MatchPositionC2SetPoint = Math.Min(100, RfDataSetPoint.MatchPositionC2SetPoint + 1);
                    RfDataSetPoint.InvokePropertyChanged("MatchPositionC2SetPoint");
                    if (RfDataSetPoint.MatchPositionC2SetPoint < 0 || RfDataSetPoint.MatchPositionC2SetPoint > 100)
                    {

                        MessageBox.Show(Resources.DiagnoseViewModel_DoRfOperation_C2ValueShouldBe0100CurrentSetting + RfDataSetPoint.MatchPositionC2SetPoint,
                            Resources.DiagnoseViewModel_DoRfOperation_Warning, MessageBoxButton.OK);
                        return;

                    }
                    Singleton<WcfClient>.Instance.InvokeService_DoOperation(RtOperation.Set.ToString(),  HestiaDevice.Rf.ToString(), AITRfOperation.C2.ToString(), RfDataSetPoint.MatchPositionC2SetPoint.ToString());

                    SetConfig("System_MatchPositionC2", RfDataSetPoint.MatchPositionC2SetPoint.ToString());
                    break;
                // Big step up by 5, capped at 100. From 98 this gives 100; CanDoRfOperation
                // normally disables it at 96 and above.
                case "SetC1HighHigh":
                    RfDataSetPoint.MatchPositionC1SetPoint = Math.Min(100, RfDataSetPoint.MatchPositionC1SetPoint + 5);
                    RfDataSetPoint.InvokePropertyChanged("MatchPositionC1SetPoint");
                    if (RfDataSetPoint.MatchPositionC1SetPoint < 0 || RfDataSetPoint.MatchPositionC1SetPoint > 100)
                    {

                        MessageBox.Show(Resources.DiagnoseViewModel_DoRfOperation_C1ValueShouldBe0100CurrentSetting + RfDataSetPoint.MatchPositionC1SetPoint,
                            Resources.DiagnoseViewModel_DoRfOperation_Warning, MessageBoxButton.OK);
                        return;

                    }
                    Singleton<WcfClient>.Instance.InvokeService_DoOperation(RtOperation.Set.ToString(),  HestiaDevice.Rf.ToString(), AITRfOperation.C1.ToString(), RfDataSetPoint.MatchPositionC1SetPoint.ToString());

                    SetConfig("System_MatchPositionC1", RfDataSetPoint.MatchPositionC1SetPoint.ToString());
                    break;
                case "SetC2HighHigh":
                    RfDataSetPoint.MatchPositionC2SetPoint = Math.Min(100, RfDataSetPoint.MatchPositionC2SetPoint + 5);
                    RfDataSetPoint.InvokePropertyChanged("MatchPositionC2SetPoint");
                    if (RfDataSetPoint.MatchPositionC2SetPoint < 0 || RfDataSetPoint.MatchPositionC2SetPoint > 100)
                    {

                        MessageBox.Show(Resources.DiagnoseViewModel_DoRfOperation_C2ValueShouldBe0100CurrentSetting + RfDataSetPoint.MatchPositionC2SetPoint,
                            Resources.DiagnoseViewModel_DoRfOperation_Warning, MessageBoxButton.OK);
                        return;

                    }

                    Singleton<WcfClient>.Instance.InvokeService_DoOperation(RtOperation.Set.ToString(), HestiaDevice.Rf.ToString(), AITRfOperation.C2.ToString(), RfDataSetPoint.MatchPositionC2SetPoint.ToString());

                    SetConfig("System_MatchPositionC2", RfDataSetPoint.MatchPositionC2SetPoint.ToString());
                    break;

                // The mode goes to the device as the enum's integer text and is saved under
                // System_MatchMode. IsMatchManualMode and IsMatchAutoMode compare against the same
                // integers.
                case "SetMatchManualMode":
                    Singleton<WcfClient>.Instance.InvokeService_DoOperation(RtOperation.Set.ToString(), HestiaDevice.Rf.ToString(), AITRfOperation.MatchMode.ToString(), ((int)MatchMode.Manual).ToString());

                    SetConfig("System_MatchMode", ((int)MatchMode.Manual).ToString());

                    break;
                case "SetMatchAutoMode":
                    Singleton<WcfClient>.Instance.InvokeService_DoOperation(RtOperation.Set.ToString(), HestiaDevice.Rf.ToString(), AITRfOperation.MatchMode.ToString(), ((int)MatchMode.Auto).ToString());
                    SetConfig("System_MatchMode", ((int)MatchMode.Auto).ToString());

                    break;

            }

        }

        /// <summary>
        /// Config writes go through the UiApplication WCF invoker with the SetConfig operation, not
        /// through WcfClient. Each match change therefore makes two separate service calls.
        /// </summary>
        private void SetConfig(string config, string value)
        {
            Singleton<UiApplication>.Instance.WCF.Invoker.DoOperation(RtOperation.SetConfig.ToString(), config, value);
        }

        private void LeakCheck(object param)
        {
            Singleton<WcfClient>.Instance.InvokeService_DoOperation(
                                 RtOperation.LeakCheck.ToString(),
                                 new[] { LeakCheckPumpDownTimeSetPoint, LeakCheckTimeSetPoint, LeakCheckModeSetPoint,
                                     EnableGasLine1.ToString(), EnableGasLine2.ToString(), EnableGasLine3.ToString(), EnableGasLine4.ToString(), EnableGasLine5.ToString() });
        }

        /// <summary>
        /// Asks for confirmation, and anything other than Yes returns without sending the abort.
        /// The list is not refreshed here; the falling-edge trigger handles that once PMStatus
        /// leaves LeakCheck.
        /// </summary>
        private void AbortLeakCheck(object param)
        {

            if (MessageBox.Show(Resources.LeakCheckViewModel_AbortLeakCheck_DoYouWantToStopCurrentLeakCheckRunning, "JetPlasma", MessageBoxButton.YesNo)!= MessageBoxResult.Yes)return;
             Singleton<WcfClient>.Instance.InvokeService_DoOperation(RtOperation.LeakCheckAbort.ToString());
        }

        /// <summary>
        /// With no selected result, it warns and returns before any service call or refresh.
        /// </summary>
        private void DeleteLeakCheck(object param)
        {

            if (CurrentLeakCheckResultItem == null)
            {
                MessageBox.Show(Resources.LeakCheckViewModel_DeleteLeakCheck_DidNotSelectLeakCheckResult,"JetPlasma", MessageBoxButton.OK);
                return;
            }
            // Deletes by the selected item's Id only after a Yes answer.
            if (MessageBox.Show(Resources.LeakCheckViewModel_DeleteLeakCheck_DoYouWantToDeleteCurrentLeakCheckResult, "JetPlasma", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                Singleton<WcfClient>.Instance.InvokeService_DoOperation(RtOperation.DeleteLeakCheckResult.ToString(), CurrentLeakCheckResultItem.Id);

            // Refreshes whether or not the delete was confirmed. A No answer still reloads the
            // history from the service.
            UpdateLeakCheckResult();
        }
    }
}
