/*
 * Starts the runtime's core entities in a fixed order and shuts them down again. Initalize caches
 * the singleton instances and picks either the simulated or the real PLC entity from
 * System_IsSimulatorMode. Monitor then launches the PLC, device layer, PM, PM platform, TM and job
 * entity one after another, waiting each time for the entity to report Running. Terminate shuts
 * them down and leaves the PLC entity for last.
 */
using Torrozo.Core.RT.Device;
using Torrozo.Core.RT.Fsm;
using Torrozo.Core.RT.Log;
using Torrozo.Core.RT.Routine;
using Torrozo.Core.RT.SCCore;
using Torrozo.Core.Util;
using Torrozo.Hestia.RT.Device;
using Torrozo.Hestia.RT.Module;
using Torrozo.Hestia.RT.PLC;
using Torrozo.RT.Module;

namespace Torrozo.Hestia.RT.Routine.RT
{
    public class InitRoutine : SeqenecRoutine
    {
        public string Module { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Initalize sets only one of the two PLC fields. Monitor picks the launch by testing
        /// whether the simulator field is non-null.
        /// </summary>
        private Entity _plcEntityGroup = null;  
        private Entity _plcEntitySimulator = null;
        private DeviceEntity _deviceEntity = null;
        private PMEntity _pmEntity = null;
        private ChamberPlatformEntity _pmPlatformEntity = null;
        private RouteManager _routeEntity = null;
        private TMEntity _tmEntity;
        private JobEntity _jobEntity;

        enum INIT
        {
            PlcGroup,
            PlcLocal,
            PlcRemote,
            PlcSimulator,
            DEVICE,
            PM,
            PMPlatform,
            TM,
            System
        }
        public InitRoutine(string module, string name)
        {
            Module = module;
            Name = name;
        }

        /// <summary>
        /// Must run before Monitor, because Monitor launches whatever entities these fields hold.
        /// </summary>
        public bool Initalize()
        {
            if ( SC.GetValue<bool>("System_IsSimulatorMode") ) {
                _plcEntitySimulator = Singleton<PLCDummyEntity>.Instance;
            } else {
                _plcEntityGroup = Singleton<PLCEntity>.Instance;
            }
            _deviceEntity = Singleton<DeviceEntity>.Instance;
            _pmEntity = Singleton<PMEntity>.Instance;
            _pmPlatformEntity = Singleton<ChamberPlatformEntity>.Instance;
            _routeEntity = Singleton<RouteManager>.Instance;
            _tmEntity = Singleton<TMEntity>.Instance;
            _jobEntity = Singleton<JobEntity>.Instance;
            return true;
        }

        /// <summary>
        /// Only resets the routine and logs; the actual startup happens in Monitor.
        /// </summary>
        public RoutineResult Start(params object[] objs)
        {
            Reset();
            LOG.Write(string.Format("Routine {0} {1} Start", Module, Name));
            return RoutineResult.Done;
        }

        /// <summary>
        /// A launch that is still pending ends the pass, so each entity comes up only after the one
        /// before it. A pending launch returns Done, a failed or timed-out launch returns Fail, and
        /// Ready means every launch has passed.
        /// </summary>
        public RoutineResult Monitor()
        {
            try
            {
				if (_plcEntitySimulator != null) {
                	LaunchMoudle(INIT.PlcSimulator, _plcEntitySimulator, "PlcSimulator");
                } else {
                    LaunchMoudle(INIT.PlcGroup, _plcEntityGroup, "PlcGroup");
                }
                LaunchMoudle(INIT.DEVICE, _deviceEntity, "DeviceLayer");
                LaunchMoudle(INIT.PM, _pmEntity, "PM");
                LaunchMoudle(INIT.PMPlatform, _pmPlatformEntity, "PMPlatform");
                LaunchMoudle(INIT.TM, _tmEntity, "TM");
                LaunchMoudle(INIT.System, _jobEntity, "System");
            }
            catch (RoutineBreakException e)
            {
                return RoutineResult.Done;
            }
            catch (RoutineFaildException e)
            {
                return RoutineResult.Fail;
            }
            return RoutineResult.Ready;
        }

        /// <summary>
        /// Shuts down TM, PM, PM platform and the job entity before the device layer and the PLC
        /// entities. Each field is nulled afterwards, so a second call skips it.
        /// </summary>
        public void Terminate()
        {
            if ( _tmEntity != null ) {
                _tmEntity.Terminate(); 
                _tmEntity = null;
            }
            
            if (_pmEntity != null)
            {
                _pmEntity.Terminate();
                _pmEntity = null;
            }
            if (_pmPlatformEntity != null)
            {
                _pmPlatformEntity.Terminate();
                _pmPlatformEntity = null;
            }
            if ( _jobEntity != null ) {
                _jobEntity.Terminate();
                _jobEntity = null;
            }            
            if (_deviceEntity != null)
            {
                _deviceEntity.Terminate();
                _deviceEntity = null;
            }
            if ( _plcEntitySimulator != null ) {
                _plcEntitySimulator.Terminate();
                _plcEntitySimulator = null;
            }
            if ( _plcEntityGroup != null ) {
                _plcEntityGroup.Terminate();
                _plcEntityGroup = null;
            }
        }

        /// <summary>
        /// Passes entity.Initialize as the step action and entity.Running as the completion check,
        /// with a limit of 10000; an Initialize failure logs an error naming the entity. A true
        /// first result item means the step has not passed. Fail throws RoutineFaildException,
        /// TimeOut logs the Timeout value and throws it too, and any other result throws
        /// RoutineBreakException. A false first item lets Monitor go on to the next launch.
        /// </summary>
        private void LaunchMoudle<T>(INIT id, T entity, string name) where T : Entity
        {
            var result = ExecuteAndWait(id, () =>
            {
                if (!entity.Initialize())
                {
                    LOG.Error(string.Format("系统启动:{0}启动失败.", name));
                    return false;
                }
                return true;
            }, () =>
            {
                return entity.Running;
            }, 10000);
            if (result.Item1)
            {
                if (result.Item2 == RoutineResult.Fail)
                {
                    throw new RoutineFaildException();
                }
                if (result.Item2 == RoutineResult.TimeOut)
                {
                    LOG.Error(string.Format("系统启动:{0}启动超时失败,超时时间为{1}秒", name, Timeout));
                    throw new RoutineFaildException();
                }
                throw new RoutineBreakException();
            }
        }
    }
}
