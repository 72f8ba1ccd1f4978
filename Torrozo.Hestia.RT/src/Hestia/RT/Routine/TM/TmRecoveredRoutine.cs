/*
 * Restarts the transfer module's automatic run after an error. Start stores a recipe and arms the
 * routine. While armed, each Monitor call first resets the transfer platform and waits for
 * TMEntity to leave its error state. It then posts a Run message carrying the recipe and waits for
 * the auto-running state. Stop, a failure or a finished sequence disarms it, and after that
 * Monitor returns Ready without doing anything.
 */
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.Routine;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.RT.Device;
using Torrozo.Hestia.RT.Module;
using Torrozo.Hestia.RT.Properties;


namespace Torrozo.Hestia.RT.Routine.TM
{
    public class TmRecoveredRoutine : CommonRoutine
    {
        /// <summary>
        /// Armed flag, set by Start and cleared by Stop, by a failure and on completion.
        /// </summary>
        private bool _isEnabled;
        private string _recipe;

        public TmRecoveredRoutine()
        {
            ModuleName = Common.ModuleName.System;
            RoutineName = "TmRecoveredRoutine";
            RoutineDisplay = Resources.TmRecoveredRoutine_TmRecoveredRoutine_TMRecoveredRoutine;
            EnablePopupDialog = false;
        }

        public void Stop()
        {
            _isEnabled = false;
            _recipe = "";
        }

        public RoutineResult Start(string recipe)
        {
            Reset();
            _isEnabled = true;
            _recipe = recipe;
            return RoutineResult.Done;
        }

        /// <summary>
        /// Done means a step is still pending and the routine stays armed; Fail and Ready both
        /// disarm it.
        /// </summary>
        public RoutineResult Monitor()
        {
            if (!_isEnabled)
            {
                return RoutineResult.Ready;
            }
            try
            {
            	ResetError((int)RoutineStep.Reset, 5);
                StartRun((int)RoutineStep.TmRun, 5);            	
            }
            catch (RoutineBreakException)
            {
                return RoutineResult.Done;
            }
            catch (RoutineFaildException)
            {
                _isEnabled = false;
                return RoutineResult.Fail;
            }
            _isEnabled = false;
            return RoutineResult.Ready;
        }

        private enum RoutineStep
        {
            Reset,
            TmRun,
            End
        }
        
		/// <summary>
		/// timeout is in seconds and is multiplied by 1000, so the 5 passed by Monitor becomes
		/// 5000. Fail or Timeout posts a notice and throws RoutineFaildException. Any other result
		/// while the step has not passed throws RoutineBreakException.
		/// </summary>
		private void ResetError(int id, int timeout)
        {
            var result = ExecuteAndWait(id, () =>
            {
                Notify(Resources.TmRecoveredRoutine_ResetError_ResetTmError);                
                DeviceModel.TransferPlatform.Reset();
                return true;
            }, () =>
            {
                return !Singleton<TMEntity>.Instance.IsErrorState;
            }, timeout * 1000);
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Fail || result.Item2 == RoutineResult.Timeout)
                {
                    Notify(string.Format(Resources.TmRecoveredRoutine_ResetError_CanNotClearTMErrorIn0Seconds, timeout));
                    throw new RoutineFaildException();
                }
                throw new RoutineBreakException();
            }
        }
		
		/// <summary>
		/// Uses the same wait pattern as ResetError. Here the action posts TMEntity.MSG.Run with
		/// the recipe stored by Start, and the check waits for IsAutoRunningState.
		/// </summary>
		private void StartRun(int id, int timeout)
        {
            var result = ExecuteAndWait(id, () =>
            {
                Notify(Resources.TmRecoveredRoutine_StartRun_TMStartRun);
                Singleton<TMEntity>.Instance.PostMsg(TMEntity.MSG.Run, _recipe );
                return true;
            }, () =>
            {
                return Singleton<TMEntity>.Instance.IsAutoRunningState;
            }, timeout * 1000);
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Fail || result.Item2 == RoutineResult.Timeout)
                {
                    Notify(string.Format(Resources.TmRecoveredRoutine_StartRun_CanNotStartAutoRunningTransferPlatformIn0Seconds, timeout));
                    throw new RoutineFaildException();
                }
                throw new RoutineBreakException();
            }
        }
    }
}
