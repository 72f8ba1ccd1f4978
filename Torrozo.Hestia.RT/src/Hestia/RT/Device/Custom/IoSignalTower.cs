/*
 * Drives the red, yellow and green tower lights and the alarm buzzer from polled process module,
 * transfer module and job states. Initialize must run first: it binds the four outputs from
 * DeviceModel, publishes a light snapshot and registers a close-all-lights operation. Monitor
 * flips a shared blink phase whenever its 500 timer expires and picks one of three light patterns
 * by state priority. A running blink timer can turn a steady buzzer into a blinking one, and
 * Monitor then writes every output. SwitchOffBuzzer, SwitchOnBuzzerAndRed, CloseAll and the
 * registered operation change the two flags that Monitor reads on its next pass.
 */
using System;
using System.Collections.Generic;
using Torrozo.Core.RT.Core;
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.Device.Unit;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.RecipeCenter;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Core.Common.DeviceData;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.RT.Module;
using Torrozo.Platform;

namespace Torrozo.Hestia.RT.Device.Custom
{
    public class IoSignalTower : BaseDevice, IDevice
    {
        IoSignalLight red = null;
        IoSignalLight yellow = null;
        IoSignalLight green = null;
        IoSignalLight alarmBuzzer = null;
        public TowerLightStatus Red { get; private set; }
        public TowerLightStatus Yellow { get; private set; }
        public TowerLightStatus Green { get; private set; }
        public TowerLightStatus Buzzer_Alarm { get; private set; }

        /// <summary>
        /// Reads the bound output directly, so it throws until Initialize has set green. The same
        /// holds for the yellow and red properties.
        /// </summary>
        public bool IsGreenOn
        {
            get { return green.Value; }
        }

        public bool IsYellowOn
        {
            get { return yellow.Value; }
        }

        public bool IsRedOn
        {
            get { return red.Value; }
        }

        /// <summary>
        /// _buzzerAndRed forces the first light pattern in Monitor and lets SwitchOffBuzzer set
        /// _buzzerCleared in any state. _buzzerCleared decides whether that pattern's buzzer is On.
        /// CloseAll clears both flags.
        /// </summary>
        bool _buzzerAndRed = false;
        bool _buzzerCleared = false;
        public IoSignalTower(string module, string name, string display, string deviceID) : base(module, name, display, deviceID)
        {

        }

        DeviceTimer timer = new DeviceTimer();
        /// <summary>
        /// Counts as running only while it is neither idle nor timed out; Monitor reads it to
        /// decide whether the buzzer blinks.
        /// </summary>
        public DeviceTimer _timerBuzzerBlinking = new DeviceTimer();

        public bool Initialize()
        {
            red = DeviceModel.SignalTowerRedLight;
            yellow = DeviceModel.SignalTowerYellowLight;
            green = DeviceModel.SignalTowerGreenLight;
            alarmBuzzer = DeviceModel.SignalTowerBuzzer;

            // The lambda reads the outputs when it is invoked, so each snapshot reflects their
            // values at that moment. Blue is always reported off.
            DATA.Subscribe(string.Format("Device.{0}.{1}", Module, Name), () =>
            {
                var tower = new AITSignalTowerData
                {
                    DeviceName = Name,
                    DeviceSchematicId = DeviceID,
                    DisplayName = Display,
                    IsBlueLightOn = false,
                    IsGreenLightOn = IsGreenOn,
                    IsRedLightOn = IsRedOn,
                    IsYellowLightOn = IsYellowOn,
                };

                return tower;
            }, SubscriptionAttribute.FLAG.IgnoreSaveDB);

            DEVICE.Register(
                string.Format("{0}.{1}", Name, AITSignalTowerOperation.CloseAllLight),
                InvokeCloseAllLight);

            return true;
        }

        public void Terminate()
        {

        }
        
        public void SwitchOffBuzzer()
        {
            var pmState = (PMState)DATA.Poll(ModuleName.PMC.ToString(), StateData.State.ToString());
            var tmState = (TMState)DATA.Poll(ModuleName.TM.ToString(), StateData.StateMachine.ToString());

            //非以下模式下允许关闭buzzer _buzzerAndRed所有模式均允许关闭
            _buzzerCleared = (pmState == PMState.IdleToVacuum || tmState == TMState.Recipe || tmState == TMState.Maintanence || tmState == TMState.FaRecipe) || _buzzerAndRed;
            // This write takes effect at once, but the next Monitor pass rewrites the buzzer from
            // its chosen pattern.
            alarmBuzzer.Value = false;
        }

        /// <summary>
        /// Buzzer 按指定时间鸣动
        /// </summary>
        public void BuzzerBlinking(double time)
        {
            _timerBuzzerBlinking.Start(time);
        }

        public void SwitchOnBuzzerAndRed()
        {
            _buzzerAndRed = true;
        }
      
        private bool blinking = false;
        public void Monitor()
        {
            // The first call starts the timer. After that, blinking flips each time 500 passes,
            // giving one phase that every Blinking output shares.
            if (timer.IsIdle()) timer.Start(500);
            if (timer.IsTimeout())
            {
                timer.Start(500);
                blinking = !blinking; 
            }

            var pmState = (PMState)DATA.Poll(ModuleName.PMC.ToString(), StateData.State.ToString());
            var tmState = (TMState)DATA.Poll(ModuleName.TM.ToString(), StateData.StateMachine.ToString());
            var jobState = (JobState)DATA.Poll(ModuleName.App.ToString(), StateData.JobState.ToString());

            var valves = DEVICE.GetDevice<IoValve>();
            valves.Remove(DeviceModel.ValveDryPumpPurge);

            // alarm
            if (pmState == PMState.IdleToVacuum || tmState == TMState.Recipe || tmState == TMState.Maintanence || tmState == TMState.FaRecipe || _buzzerAndRed)
            {
                Green = TowerLightStatus.On;
                Red = TowerLightStatus.Off;
                Yellow = TowerLightStatus.On;
                Buzzer_Alarm = _buzzerCleared ? TowerLightStatus.On : TowerLightStatus.Off;
            }
            else if (jobState == JobState.IDLE || tmState == TMState.Initializing || PMEntity.Instance.IsBusy)
            {
                Green = TowerLightStatus.Off;
                Red = TowerLightStatus.On;
                Yellow = TowerLightStatus.On;
                Buzzer_Alarm = TowerLightStatus.On;
            }
            else
            {
                Green = TowerLightStatus.On;
                Red = TowerLightStatus.On;
                Yellow = TowerLightStatus.Off;
                Buzzer_Alarm = TowerLightStatus.On;
            }

            if (Buzzer_Alarm == TowerLightStatus.On)
            {
                // A steady buzzer becomes Blinking only while a BuzzerBlinking period is running.
                // After BuzzerBlinking(3000), it blinks until that timer times out and then
                // returns to the pattern's value.
                if (!(_timerBuzzerBlinking.IsIdle() || _timerBuzzerBlinking.IsTimeout()))
                    Buzzer_Alarm = TowerLightStatus.Blinking;
            }

            // Each of the four switches maps a status to its output the same way: Off writes true,
            // On writes false and Blinking writes the current phase.
            switch (Red)
            {
                case TowerLightStatus.Off:
                    red.Value = true;
                    break;
                case TowerLightStatus.On:
                    red.Value = false;
                    break;
                case TowerLightStatus.Blinking:
                    red.Value = blinking;
                    break;
            }

            switch (Yellow)
            {
                case TowerLightStatus.Off:
                    yellow.Value = true;
                    break;
                case TowerLightStatus.On:
                    yellow.Value = false;
                    break;
                case TowerLightStatus.Blinking:
                    yellow.Value = blinking;
                    break;
            }

            switch (Green)
            {
                case TowerLightStatus.Off:
                    green.Value = true;
                    break;
                case TowerLightStatus.On:
                    green.Value = false;
                    break;
                case TowerLightStatus.Blinking:
                    green.Value = blinking;
                    break;
            }

            switch (Buzzer_Alarm)
            {
                case TowerLightStatus.Off:
                    alarmBuzzer.Value = true;
                    break;
                case TowerLightStatus.On:
                    alarmBuzzer.Value = false;
                    break;
                case TowerLightStatus.Blinking:
                    alarmBuzzer.Value = blinking;
                    break;
            }
        }

        /// <summary>
        /// Writes false to all four outputs, which Monitor overwrites on its next pass. It also
        /// clears both flags, so the first pattern no longer depends on _buzzerAndRed and its
        /// buzzer stays Off.
        /// </summary>
        public void CloseAll()
        {
            red.Value = false;
            yellow.Value = false;
            green.Value = false;
            alarmBuzzer.Value = false;

            _buzzerAndRed = false;
            _buzzerCleared = false;
        }

        public void Reset()
        {
            CloseAll();
        }


        /// <summary>
        /// Unlike SwitchOffBuzzer, only the process module IdleToVacuum state sets _buzzerCleared
        /// here, and _buzzerAndRed is ignored. It always succeeds with an empty reason.
        /// </summary>
        private bool? InvokeCloseAllLight(out string reason, int time, object[] param)
        {
            reason = "";
            var systemState = (PMState)DATA.Poll(ModuleName.PMC.ToString(), StateData.State.ToString());
            _buzzerCleared = systemState == PMState.IdleToVacuum;          
            alarmBuzzer.Value = false;
            return true;
        }
    }
}
