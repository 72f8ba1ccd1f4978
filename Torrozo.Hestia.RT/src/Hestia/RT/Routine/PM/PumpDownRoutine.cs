/*
 * PumpDownRoutine pumps the chamber down. It checks the door and the dry pump, closes all valves
 * and opens the pumping valve. It then waits for the chamber pressure to fall below the configured
 * base pressure within the configured time limit. Start must run before Monitor, because Start
 * loads those two limits from system configuration. Abort closes the chamber pump valve after the
 * base abort.
 */
namespace Torrozo.Hestia.RT.Routine.PM
{
    using Torrozo.Core.RT.Routine;
    using Torrozo.Core.RT.SCCore;
    using Torrozo.Hestia.RT.Device;
    using Torrozo.Hestia.Common;
    using Torrozo.Hestia.RT.Properties;
    using Torrozo.Core.RT.Event;
    using Torrozo.Core.Util;

    /// <summary>
    /// Description of PumpDownRoutine.
    /// </summary>
    public class PumpDownRoutine : CommonRoutine
    {
        /// <summary>
        /// Read from System_PumpBasePressure and System_PumpTimeLimit on every Start. The time
        /// limit is truncated to int when passed to CheckVAC, so 90.7 becomes 90.
        /// </summary>
        private double _basePressure;
        private double _pumpTimeLimit;

        private enum PumpDown
        {
            CheckDoor,
            CheckDryPump,
            CloseAllVavle,
            OpenPumpingValve,
            CheckVAC,
            End,
        }

        public PumpDownRoutine(ModuleName moduleName, string routineName)
        {
            this.ModuleName = moduleName;
            this.RoutineName = routineName;
            this.RoutineDisplay = Resources.PumpDownRoutine_PumpDownRoutine_PumpingDown;
            this.EnablePopupDialog = true;
        }

        public bool Initialize()
        {
            InitCommon();
            return true;
        }

        public void Terminate()
        {
        }

        public RoutineResult Start()
        {
            this.Reset();

            this.UpdateSCValue();
            _basePressure = SC.GetSC<double>("System_PumpBasePressure").Value;
            _pumpTimeLimit = SC.GetSC<double>("System_PumpTimeLimit").Value;

            return RoutineResult.Running;
        }

        /// <summary>
        /// Step calls run in order. A break exception maps to Running and a failure exception maps
        /// to Failed; Done is returned only when all calls return normally.
        /// </summary>
        public RoutineResult Monitor()
        {
            try
            {
                this.CheckDoor((int) PumpDown.CheckDoor, Resources.PumpDownRoutine_Monitor_CheckDoorStatus, this.Notify, this.Stop);
                this.CheckDryPump((int) PumpDown.CheckDryPump, Resources.PumpDownRoutine_Monitor_CheckPumpStatus, this.Notify, this.Stop);
                this.CloseAllValve((int) PumpDown.CloseAllVavle, Resources.PumpDownRoutine_Monitor_CloseAllTheValves, 10, this.Notify, this.Stop);
                this.OpenPumpingValve((int) PumpDown.OpenPumpingValve, Resources.PumpDownRoutine_Monitor_OpenPumpingValve, 10, this.Notify, this.Stop);
                this.CheckVAC((int)PumpDown.CheckVAC, string.Format(Resources.PumpDownRoutine_Monitor_WaitChamberPressureUntilBelow0, this._basePressure), this._basePressure, (int)this._pumpTimeLimit, this.Notify, this.Stop);

                this.End((int) PumpDown.End, Resources.PumpDownRoutine_Monitor_PumpingDownCompleted, this.Notify, this.Stop);
            }
            catch (RoutineBreakException)
            {
                return RoutineResult.Running;
            }
            catch (RoutineFaildException)
            {
                return RoutineResult.Failed;
            }

            return RoutineResult.Done;
        }

        /// <summary>
        /// Runs the base abort first, then turns the chamber pump valve off. A failed valve command
        /// is shown through Notify and the abort reports Failed.
        /// </summary>
        public RoutineResult Abort()
        {
            base.Abort();

            string err = string.Empty;
            if (!DeviceModel.ValveChamberPump.TurnValve(false, out err))
            {
                this.Notify(err);
                return RoutineResult.Failed;
            }
            return RoutineResult.Done;
        }
    }
}
