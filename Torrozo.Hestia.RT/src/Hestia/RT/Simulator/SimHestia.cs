/*
 * Simulates the field I/O of a machine in two separate I/O images, "local" and "remote", so the
 * runtime can run without hardware. The runtime writes outputs through Write and reads simulated
 * inputs through Read. A periodic job calls Monitor, which first applies the forced DI/AI values
 * and then runs each device model in a fixed order. Each model reads output (DO/AO) values or
 * ExceptionCase flags and writes the matching inputs (DI/AI). Some models echo an output straight
 * back as feedback, while others ramp a value a little each cycle or pick random values. Models
 * that run later in a cycle can see inputs written earlier in that same cycle.
 */
using System;
using System.Collections.Generic;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.Log;
using Torrozo.Core.Util;
using Torrozo.Hestia.RT.Device;
using Torrozo.Core.RT.Simulator;

namespace Torrozo.Hestia.RT.Simulator
{
    class SimHestia : ISimulatorManager
    {
        /// <summary>
        /// Drives Monitor; it is created last in the constructor, after both buffers are
        /// initialized and given their defaults.
        /// </summary>
        private PeriodicJob _thread;

        /// <summary>
        /// One generator is shared by the pressure noise, the flow noise and RandomState.
        /// </summary>
        private Random _rd = new Random();
        
        /// <summary>
        /// The local and remote I/O images are separate, so a signal name can hold different values
        /// in each. Read and Write pick one by the strings "local" and "remote".
        /// </summary>
        private SimulatorBuffer _bufferLocal = new SimulatorBuffer();
        private SimulatorBuffer _bufferRemote = new SimulatorBuffer();

        /// <summary>
        /// Edge triggers for each motor axis. Each cycle a motor method sets a trigger's CLK from a
        /// condition and then checks its Q, which acts as a one-shot when that condition turns
        /// true.
        /// </summary>
        private R_TRIG _trigPushBarInLookingForOrigin = new R_TRIG();
        private R_TRIG _trigPushBarInMoveTo = new R_TRIG();
        private R_TRIG _trigPushBarInAlarmReset = new R_TRIG();
        private R_TRIG _trigPushBarInServoOff = new R_TRIG();

        private R_TRIG _trigLoadStationInLookingForOrigin = new R_TRIG();
        private R_TRIG _trigLoadStationInMoveTo = new R_TRIG();
        private R_TRIG _trigLoadStationInAlarmReset = new R_TRIG();
        private R_TRIG _trigLoadStationInServoOff = new R_TRIG();

        private R_TRIG _trigPushBarChamberLookingForOrigin = new R_TRIG();
        private R_TRIG _trigPushBarChamberMoveTo = new R_TRIG();
        private R_TRIG _trigPushBarChamberAlarmReset = new R_TRIG();
        private R_TRIG _trigPushBarChamberServoOff = new R_TRIG();

        private R_TRIG _trigLoadStationOutLookingForOrigin = new R_TRIG();
        private R_TRIG _trigLoadStationOutMoveTo = new R_TRIG();
        private R_TRIG _trigLoadStationOutAlarmReset = new R_TRIG();
        private R_TRIG _trigLoadStationOutServoOff = new R_TRIG();

        /// <summary>
        /// The three reset triggers share one CLK condition, the reset DO. The three stick triggers
        /// each follow their own ExceptionCase flag.
        /// </summary>
        private R_TRIG _trigResetStickIn = new R_TRIG();
        private R_TRIG _trigResetStickChamber = new R_TRIG();
        private R_TRIG _trigResetStickOut = new R_TRIG();
        private R_TRIG _trigStickIn = new R_TRIG();
        private R_TRIG _trigStickChamber = new R_TRIG();
        private R_TRIG _trigStickOut = new R_TRIG();
        
        /// <summary>
        /// Triggers for the platform mode requests, so that each request changes the mode inputs
        /// once when it is raised and not on every cycle it stays set.
        /// </summary>
        private R_TRIG _trigAuto = new R_TRIG();
        private R_TRIG _trigManual = new R_TRIG();
        private R_TRIG _trigAutoStart = new R_TRIG();
        private R_TRIG _trigAutoStop = new R_TRIG();
        
        public SimHestia()
        {
            
            // Each buffer is sized from the AI, AO, DI and DO name lists that the IOGroupManager
            // holds for its group. This must happen before SetDefaultValue and before the first
            // Monitor cycle touches any name.
            _bufferLocal.Initialize(
                Singleton<Core.RT.IOCore.IOGroupManager>.Instance.GetIONameList("local", Torrozo.Core.RT.IOCore.IOType.AI),
                Singleton<Core.RT.IOCore.IOGroupManager>.Instance.GetIONameList("local", Torrozo.Core.RT.IOCore.IOType.AO),
                Singleton<Core.RT.IOCore.IOGroupManager>.Instance.GetIONameList("local", Torrozo.Core.RT.IOCore.IOType.DI),
                Singleton<Core.RT.IOCore.IOGroupManager>.Instance.GetIONameList("local", Torrozo.Core.RT.IOCore.IOType.DO));

            _bufferRemote.Initialize(
                Singleton<Core.RT.IOCore.IOGroupManager>.Instance.GetIONameList("remote", Torrozo.Core.RT.IOCore.IOType.AI),
                Singleton<Core.RT.IOCore.IOGroupManager>.Instance.GetIONameList("remote", Torrozo.Core.RT.IOCore.IOType.AO),
                Singleton<Core.RT.IOCore.IOGroupManager>.Instance.GetIONameList("remote", Torrozo.Core.RT.IOCore.IOType.DI),
                Singleton<Core.RT.IOCore.IOGroupManager>.Instance.GetIONameList("remote", Torrozo.Core.RT.IOCore.IOType.DO));

            this.SetDefaultValue();
            
            // Monitor is passed to the periodic job together with the period 200 and the job name.
            _thread = new PeriodicJob(200, Monitor, "SimHestia", true, true);
        }

        /// <summary>
        /// Gives the caller the current input image of the named buffer. Any string other than
        /// "local" or "remote" returns null.
        /// </summary>
        public object Read(string type)
        {
            if (type == "local")
                return _bufferLocal.Input;
            else if (type == "remote")
                return _bufferRemote.Input;
            return null;
        }

        /// <summary>
        /// Passes the caller's output data into the named buffer, where the models read it on the
        /// next Monitor cycle. An unknown type writes nothing but still returns true.
        /// </summary>
        public bool Write(string type, PLC.PLC_OUTPUT_DATA buffer)
        {
            if (type == "local")
                return _bufferLocal.Write(buffer);
            else if (type == "remote")
                return _bufferRemote.Write(buffer);

            return true;
        }

        /// <summary>
        /// One simulation cycle. Forced values are applied first, so any model below that writes
        /// the same signal overrides the forced value until the next cycle forces it again. If any
        /// step throws, the exception is logged and the remaining models are skipped for that
        /// cycle. The method still returns true.
        /// </summary>
        private bool Monitor()
        {
            try
            {
                // The DI and AI force tables are applied to both buffers, so forcing a name
                // affects the local and remote images alike.
                foreach (KeyValuePair<string, bool> item in Singleton<DiForce>.Instance.ForceValues)
                {
                    _bufferLocal.SetDI(item.Key, item.Value ? (byte)1 : (byte)0);
                    _bufferRemote.SetDI(item.Key, item.Value ? (byte)1 : (byte)0);
                }

                foreach (KeyValuePair<string, float> item in Singleton<AiForce>.Instance.ForceValues)
                {
                    _bufferLocal.SetAI(item.Key, item.Value);
                    _bufferRemote.SetAI(item.Key, item.Value);
                }

                // The clock inputs are refreshed every cycle. The year, month and day are set only
                // once, in SetDefaultValue. AI_Time carries the hour.
                _bufferLocal.SetAI("AI_Time", DateTime.Now.Hour);
                _bufferLocal.SetAI("AI_Minute", DateTime.Now.Minute);
                _bufferLocal.SetAI("AI_Second", DateTime.Now.Second);

                // The order matters. MonitorPressure reads the valve feedbacks that MonitorValve
                // has just written. It also reads DI_pump_running, which MonitorDryPump writes
                // later, so it sees the value from the previous cycle.
                MonitorHeater();

                MonitorValve();

                MonitorRf();

                MonitorPressure();

                MonitorFlowRamp();

                MonitorDryPump();

                MonitorSensor();

                MonitorCylinder();

                MonitorMotor();

                MonitorPlatform();
                           }
            catch (Exception ex)
            {
                LOG.Write(ex);
            }
            return true;
        }
        
        /// <summary>
        /// Sets the starting inputs once, from the constructor. The models later ramp or overwrite
        /// these values.
        /// </summary>
        private void SetDefaultValue()
        {
            // The year is stored as the calendar year minus 2000.
            _bufferLocal.SetAI("AI_Year", DateTime.Now.Year-2000);
            _bufferLocal.SetAI("AI_Month", DateTime.Now.Month);
            _bufferLocal.SetAI("AI_Day", DateTime.Now.Day);
            // Chamber pressure starts at 750000, close to the 756000 ceiling that MonitorPressure
            // enforces while venting or purging.
            _bufferLocal.SetAI("AI_chamber_pressure_fb", 750000.0f);
            _bufferLocal.SetAI("AI_match_work_mode_m_a_fb", 0.0f);
            _bufferLocal.SetAI("AI_match_work_mode_h_p_fb", 0.0f);

            //local
            _bufferLocal.SetDI("DI_rf_interlock_state", 1);
            _bufferLocal.SetDI("DI_main_power_contact", 1);
            _bufferLocal.SetDI("DI_chamber_door_up_sw", 1);
            _bufferLocal.SetDI("DI_match_comm_with_generator", 1);
            _bufferLocal.SetDI("DI_chamber_close_interlock", 1);
            
            //remote
            _bufferRemote.SetDI("DI_TM_Manual__Model_", 1);
            _bufferRemote.SetDI("DI_Safe_Interlock", 1);
        }

        /// <summary>
        /// Models one motor axis. The position AI is read at the start and written back at the end,
        /// so it holds its value from cycle to cycle unless the servo-off edge changes it.
        /// </summary>
        private void MonitorMotorPushBarIn()
        {
            float position = _bufferRemote.GetAI("AI_PB_IN_motor_M3_pulse_current_value");

            _trigPushBarInLookingForOrigin.CLK = _bufferRemote.GetDO("DO_M3_looking_for_origin") == 1;
            if (_trigPushBarInAlarmReset.Q)
            {
            }

            // The motor-on feedback echoes the motor-on output in the same cycle.
            _bufferRemote.SetDI("DI_Motor_M3_ON_PB_IN_FB", _bufferRemote.GetDO("DO_Motor_M3_ON_PB_IN"));

            // The servo-off edge fires once, on the cycle the motor-on output drops to 0. It then
            // sets the position to 999 and clears the origin sign. The position stays at 999 after
            // that, because it is read back and rewritten every cycle.
            _trigPushBarInServoOff.CLK = _bufferRemote.GetDO("DO_Motor_M3_ON_PB_IN") == 0;
            if (_trigPushBarInServoOff.Q)
            {
                position = 999;
                _bufferRemote.SetDI("DI_Sign_PB_IN_motor_with_origin_", 0);
            }

            if (_trigPushBarInMoveTo.Q)
            {
            }

            _bufferRemote.SetAI("AI_PB_IN_motor_M3_pulse_current_value", position);
        }

        /// <summary>
        /// Same model as MonitorMotorPushBarIn, applied to the M0 axis and its own signals.
        /// </summary>
        private void MonitorMotorLoadStationIn()
        {
            float position = _bufferRemote.GetAI("AI_LS_IN_motor_M0_pulse_current_value");

            _trigLoadStationInLookingForOrigin.CLK = _bufferRemote.GetDO("DO_M0_looking_for_origin") == 1;
            if (_trigLoadStationInAlarmReset.Q)
            {
            }

            _bufferRemote.SetDI("DI_Motor_M0_ON_LS_IN_FB", _bufferRemote.GetDO("DO_Motor_M0_ON_LS_IN"));

            _trigLoadStationInServoOff.CLK = _bufferRemote.GetDO("DO_Motor_M0_ON_LS_IN") == 0;
            if (_trigLoadStationInServoOff.Q)
            {
                position = 999;
                _bufferRemote.SetDI("DI_Sign_LS_IN_motor_with_origin_", 0);
            }

            if (_trigLoadStationInMoveTo.Q)
            {
            }

            _bufferRemote.SetAI("AI_LS_IN_motor_M0_pulse_current_value", position);
        }

        /// <summary>
        /// Same model as MonitorMotorPushBarIn, applied to the M2 axis and its own signals.
        /// </summary>
        private void MonitorMotorPushBarChamber()
        {
            float position = _bufferRemote.GetAI("AI_PB_CHB_motor_M2_pulse_current_value");

            _trigPushBarChamberLookingForOrigin.CLK = _bufferRemote.GetDO("DO_M2_looking_for_origin") == 1;
            if (_trigPushBarChamberAlarmReset.Q)
            {
            }

            _bufferRemote.SetDI("DI_Motor_M2_ON_PB_CHB_FB", _bufferRemote.GetDO("DO_Motor_M2_ON_PB_CHB"));
            
            _trigPushBarChamberServoOff.CLK = _bufferRemote.GetDO("DO_Motor_M2_ON_PB_CHB") == 0;
            if (_trigPushBarChamberServoOff.Q)
            {
                position = 999;
                _bufferRemote.SetDI("DI_Sign_PB_CHB_motor_with_origin_", 0);
            }

            if (_trigPushBarChamberMoveTo.Q)
            {
            }

            _bufferRemote.SetAI("AI_PB_CHB_motor_M2_pulse_current_value", position);
        }

        /// <summary>
        /// Same model as MonitorMotorPushBarIn, applied to the M1 axis and its own signals.
        /// </summary>
        private void MonitorMotorLoadStationOut()
        {
            float position = _bufferRemote.GetAI("AI_LS_OUT_motor_M1_pulse_current_value");

            _trigLoadStationOutLookingForOrigin.CLK = _bufferRemote.GetDO("DO_M1_looking_for_origin") == 1;
            if (_trigLoadStationOutAlarmReset.Q)
            {
            }

            _bufferRemote.SetDI("DI_Motor_M1_ON_LS_OUT_FB", _bufferRemote.GetDO("DO_Motor_M1_ON_LS_OUT"));

            _trigLoadStationOutServoOff.CLK = _bufferRemote.GetDO("DO_Motor_M1_ON_LS_OUT") == 0;
            if (_trigLoadStationOutServoOff.Q)
            {
                position = 999;
                _bufferRemote.SetDI("DI_Sign_LS_OUT_motor_with_origin_", 0);
            }

            if (_trigLoadStationOutMoveTo.Q)
            {
            }

            _bufferRemote.SetAI("AI_LS_OUT_motor_M1_pulse_current_value", position);
        }

        /// <summary>
        /// Runs the four axis models in turn on the remote buffer. They share no state, so their
        /// order does not matter.
        /// </summary>
        private void MonitorMotor()
        {
            MonitorMotorPushBarIn();
            MonitorMotorLoadStationIn();
            MonitorMotorPushBarChamber();
            MonitorMotorLoadStationOut();
        }
        
        /// <summary>
        /// Each tuple holds two opposing valve outputs followed by the end sensors that match them,
        /// in the same order.
        /// </summary>
        private void MonitorCylinder()
        {
            // In the PB_CHB and PB_OUT up/down entries the "down" output comes first, so it is
            // paired with the bottom sensor.
            List<Tuple<string, string, string, string>> cyls = new List<Tuple<string, string, string, string>>()
            {
                new Tuple<string, string, string, string>("DO_R_IN_U_D_cylinder_up", "DO_R_IN_U_D_cylinder_down", "DI_Sensor_R_IN_U_D_cylinder_top_", "DI_Sensor_R_IN_U_D_cylinder_bottom_" ),
                new Tuple<string, string, string, string>("DO_R_IN_L_R_cylinder_right", "DO_R_IN_L_R_cylinder_left", "DI_Sensor_R_IN_L_R_cylinder_right_", "DI_Sensor_R_IN_L_R_cylinder_left_" ),
                new Tuple<string, string, string, string>("DO_R_OUT_L_R_cylinder_right", "DO_R_OUT_L_R_cylinder_left", "DI_Sensor_R_OUT_L_R_cylinder_right_", "DI_Sensor_R_OUT_L_R_cylinder_left_" ),
                new Tuple<string, string, string, string>("DO_PB_CHB_U_D_cylinder_down", "DO_PB_CHB_U_D_cylinder_up", "DI_Sensor_PB_CHB_U_D_cylinder_A_bottom_", "DI_Sensor_PB_CHB_U_D_cylinder_A_top_" ),
                new Tuple<string, string, string, string>("DO_PB_OUT_U_D_cylinder_down", "DO_PB_OUT_U_D_cylinder_up", "DI_Sensor_PB_OUT_U_D_cylinder_A_bottom_", "DI_Sensor_PB_OUT_U_D_cylinder_A_top_" ),
                new Tuple<string, string, string, string>("DO_PB_OUT_F_B_cylinder__right", "DO_PB_OUT_F_B_cylinder__left", "DI_Sensor_PB_OUT_L_R_cylinder_right_", "DI_Sensor_PB_OUT_L_R_cylinder_left_" ),
            };
            foreach (var cyl in cyls)
            {
                // The sensors move only when exactly one output is on. For example, up=1 and
                // down=0 gives top=1 and bottom=0. If both outputs are on, or both are off, the
                // sensors keep their last state.
                if (_bufferRemote.GetDO(cyl.Item1) != _bufferRemote.GetDO(cyl.Item2))
                {
                    _bufferRemote.SetDI(cyl.Item3, _bufferRemote.GetDO(cyl.Item1));
                    _bufferRemote.SetDI(cyl.Item4, _bufferRemote.GetDO(cyl.Item2));
                }
            }
        }
        
        /// <summary>
        /// Each pair maps a state-feedback DI to its command DO. The feedback simply echoes the
        /// command, in both buffers, on every cycle.
        /// </summary>
        private void MonitorValve()
        {
            List<Tuple<string, string>> fbs = new List<Tuple<string, string>>()
            {
                new Tuple<string, string>("DI_mfc_1_valve_state_fb","DO_mfc_1_valve_o_c"),
                new Tuple<string, string>("DI_mfc_2_valve_state_fb","DO_mfc_2_valve_o_c"),
                new Tuple<string, string>("DI_mfc_3_valve_state_fb","DO_mfc_3_valve_o_c"),
                new Tuple<string, string>("DI_mfc_4_valve_state_fb","DO_mfc_4_valve_o_c"),
                new Tuple<string, string>("DI_purge_valve_state_fb","DO_purge_valve_o_c"),
                new Tuple<string, string>("DI_vent_valve__state_fb","DO_vent_valve_o_c"),
                new Tuple<string, string>("DI_pumping_valve_state_fb","DO_pumping_valve_o_c_"),
                new Tuple<string, string>("DI_yellow_light__state_fb","DO_yellow_light_"),
                new Tuple<string, string>("DI_green_light__state_fb","DO_green_light"),
                new Tuple<string, string>("DI_red_light__state_fb","DO_red_light"),
                new Tuple<string, string>("DI_buzzer__state_fb","DO_buzzer"),
            };

            foreach (var f in fbs)
            {
                _bufferLocal.SetDI(f.Item1, _bufferLocal.GetDO(f.Item2));
                _bufferRemote.SetDI(f.Item1, _bufferRemote.GetDO(f.Item2));
            }

            //handle door
            if (_bufferLocal.GetDO("DO_chamber_open_valve") == 1 && _bufferLocal.GetDO("DO_chamber_close_valve") == 0)
            {
                _bufferLocal.SetDI("DI_chamber_door_up_sw", 1);
                _bufferLocal.SetDI("DI_chamber_door_low_sw", 0);
            }
            if (_bufferLocal.GetDO("DO_chamber_open_valve") == 0 && _bufferLocal.GetDO("DO_chamber_close_valve") == 1)
            {
                _bufferLocal.SetDI("DI_chamber_door_up_sw", 0);
                _bufferLocal.SetDI("DI_chamber_door_low_sw", 1);
            }
        }

        /// <summary>
        /// Models chamber pressure as a random walk. Each cycle it moves 5000 down while pumping
        /// and 5000 up while purging or venting. When both happen at once, the two steps cancel and
        /// only the noise remains.
        /// </summary>
        private void MonitorPressure()
        {
            bool pumpValveOpened = _bufferLocal.GetDI("DI_pumping_valve_state_fb") == 1;
            bool purgeValveOpened = _bufferLocal.GetDI("DI_purge_valve_state_fb") == 1;
            bool ventValveOpened = _bufferLocal.GetDI("DI_vent_valve__state_fb") == 1;
            bool pumpRunning = _bufferLocal.GetDI("DI_pump_running") == 1;

            double step = 5000.0;

            if (pumpRunning && pumpValveOpened)
            {
                //pressure in chamber become lower
                double val = _bufferLocal.GetAI("AI_chamber_pressure_fb");
                // For example, 750000 becomes 745000, and then noise is added.
                val -= step;
                if (val < 100.0) val = 100.0;
                // Noise is an integer from -10 to +9, added after the clamp. The value can
                // therefore end up slightly below the 100 floor.
                val += _rd.Next(0, 20) - 10;
                _bufferLocal.SetAI("AI_chamber_pressure_fb", (float)val);
            }

            if (purgeValveOpened || ventValveOpened)
            {
                //pressure in chamber become higher
                double val = _bufferLocal.GetAI("AI_chamber_pressure_fb");
                val += step;
                // The noise is again added after the clamp, so the value can reach up to 756009.
                if (val > 756000.0) val = 756000.0;
                val += _rd.Next(0, 20) - 10;
                _bufferLocal.SetAI("AI_chamber_pressure_fb", (float)val);
            }
        }

        /// <summary>
        /// Ramps each MFC flow feedback toward its setpoint by at most 20 per cycle, with noise
        /// added.
        /// </summary>
        private void MonitorFlowRamp()
        {
            List<Tuple<string, string>> mfcs = new List<Tuple<string, string>>()
            {
                new Tuple<string, string>("AI__MFC1_flow_fb","AO_MFC1_flow_setpoint"),
                new Tuple<string, string>("AI__MFC2_flow_fb","AO_MFC2_flow_setpoint"),
                new Tuple<string, string>("AI__MFC3_flow_fb","AO_MFC3_flow_setpoint"),
                new Tuple<string, string>("AI__MFC4_flow_fb","AO_MFC4_flow_setpoint")
            };
            foreach (var p in mfcs)
            {
                float setpoint = 0.0f, dest = 0.0f, feedback = 0.0f;

                // If the feedback AI is not present in the local buffer, both values stay at 0 and
                // only the noise is written.
                if (_bufferLocal.FindAI(p.Item1) != null)
                {
                    feedback = _bufferLocal.GetAI(p.Item1);
                    setpoint = _bufferLocal.GetAO(p.Item2);
                }

                // For example, feedback 100 with setpoint 150 gives 120. Feedback 145 with
                // setpoint 150 is clamped to 150.
                if (feedback > setpoint)
                {
                    dest = feedback - 20.0f;
                    if (dest < setpoint)
                        dest = setpoint;
                }
                if (feedback < setpoint)
                {
                    dest = feedback + 20.0f;
                    if (dest > setpoint)
                        dest = setpoint;
                }
                // The noise lies in [0, 1), so a value that has reached the setpoint can sit just
                // above it. The next cycle then clamps it back down to the setpoint.
                dest += (float)_rd.NextDouble();
                _bufferLocal.SetAI(p.Item1, dest);
            }       
        }

        /// <summary>
        /// Models the RF generator and its matching network. The feedbacks echo their outputs, and
        /// the forward and reflected power ramp toward fixed fractions of the power setpoint.
        /// </summary>
        private void MonitorRf()
        {
            _bufferLocal.SetDI("DI_rf_on_off_fb", _bufferLocal.GetDO("DO_rf_on_off_enable"));

            _bufferLocal.SetAI("AI_match_work_mode_h_p_fb", _bufferLocal.GetAO("AO_match_work_mode_h_p"));
            _bufferLocal.SetAI("AI_match_c1_positon_fb", _bufferLocal.GetAO("AO_match_c1_positon_sp"));
            _bufferLocal.SetAI("AI_match_c2_positon_fb", _bufferLocal.GetAO("AO_match_c2_positon_sp"));
            

            float powerVal = _bufferLocal.GetAO("AO_rf_power_setpoint");
            // This reads the DI that was just set from the enable DO, so switching RF takes effect
            // in the same cycle.
            bool rfOn = (_bufferLocal.GetDI("DI_rf_on_off_fb") == 1);

            if (!rfOn)
            {
                // With RF off, both power readings drop to zero at once, and the ramp starts again
                // from zero the next time RF is switched on.
                _bufferLocal.SetAI("AI_rf_power_forword_fb", 0.0f);
                _bufferLocal.SetAI("AI_rf_power_reflect_fb", 0.0f);
            }
            else
            {
                // Forward power rises 6 per cycle up to 90% of the setpoint. With a setpoint of
                // 100, it reaches the cap of 90 after 15 cycles. If the setpoint is lowered, the
                // cap pulls the value down at once.
                double step = 6.0;
                double val = _bufferLocal.GetAI("AI_rf_power_forword_fb");
                val += step;
                if (val > powerVal * 0.9)
                    val = powerVal * 0.9;
                _bufferLocal.SetAI("AI_rf_power_forword_fb", (float)val);

                // Reflected power rises 2/3 per cycle up to 10% of the setpoint. With a setpoint
                // of 100, it reaches the cap of 10 after 15 cycles, in step with the forward
                // power.
                step = 2.0 / 3.0;
                val = _bufferLocal.GetAI("AI_rf_power_reflect_fb");
                val += step;
                if (val > powerVal * 0.1)
                    val = (float)(powerVal * 0.1);
                _bufferLocal.SetAI("AI_rf_power_reflect_fb", (float)val);
            }
        }

        private void MonitorHeater()
        {
            
        }

        /// <summary>
        /// The pump always reports running, whatever the outputs say. Its alarm follows the
        /// overload flag in ExceptionCase.
        /// </summary>
        private void MonitorDryPump()
        {
            _bufferLocal.SetDI("DI_pump_running", 1);
            _bufferLocal.SetDI("DI_pump_alarm", ExceptionCase.ExPumpOverloadAlarmed  ? (byte)1 : (byte)0);
        }

        /// <summary>
        /// Turns ExceptionCase flags and a few outputs into remote sensor inputs, and echoes the
        /// local heartbeat.
        /// </summary>
        private void MonitorSensor()
        {
            _bufferRemote.SetDI("DI_EMO", ExceptionCase.ExTransferEmoPushed);

            // A single reset output drives all three reset triggers, so its rising edge clears
            // every sticking sensor together.
            _trigResetStickIn.CLK = _trigResetStickChamber.CLK = _trigResetStickOut.CLK = _bufferRemote.GetDO("DO_TM_reset_PC_") == 1;
            if (_trigResetStickIn.Q) {
                _bufferRemote.SetDI("DI_Sensor_PB_IN_prevent_sticking", 0);
            }
            if (_trigResetStickChamber.Q) {
                _bufferRemote.SetDI("DI_Sensor_PB_CHB_prevent_sticking", 0);
            }
            if (_trigResetStickOut.Q) {
                _bufferRemote.SetDI("DI_Sensor_PB_OUT_prevent_sticking", 0);
            }

            // The stick flags take effect only on their rising edge. Because they are handled
            // after the resets, a stick and a reset in the same cycle leave the sensor set. A flag
            // that stays true does not set the sensor again after a reset.
            _trigStickIn.CLK = ExceptionCase.SensorStickIn;
            if (_trigStickIn.Q) {
                _bufferRemote.SetDI("DI_Sensor_PB_IN_prevent_sticking", 1);
            }

            _trigStickChamber.CLK = ExceptionCase.SensorStickChamber;
            if (_trigStickChamber.Q) {
                _bufferRemote.SetDI("DI_Sensor_PB_CHB_prevent_sticking", 1);
            }

            _trigStickOut.CLK = ExceptionCase.SensorStickOut;
            if (_trigStickOut.Q) {
                _bufferRemote.SetDI("DI_Sensor_PB_OUT_prevent_sticking", 1);
            }

            // The heartbeat feedback echoes its output, so the controller sees its own value come
            // back.
            _bufferLocal.SetAI("AI_heartbeat_fb", _bufferLocal.GetAO("AO_heartbeat_"));

            // The rail and magazine sensors follow their ExceptionCase flags on every cycle, so
            // they act as levels, not edges.
            _bufferRemote.SetDI("DI_Sensor_R1_IN_entrance", ExceptionCase.SensorRailInLeft1 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_R2_IN_entrance", ExceptionCase.SensorRailInLeft2 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_R3_IN_entrance", ExceptionCase.SensorRailInLeft3 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_R4_IN_entrance", ExceptionCase.SensorRailInLeft4 ? (byte)1 : (byte)0);

            _bufferRemote.SetDI("DI_Sensor_R1_IN_stop_bit", ExceptionCase.SensorRailInRight1 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_R2_IN_stop_bit", ExceptionCase.SensorRailInRight2 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_R3_IN_stop_bit", ExceptionCase.SensorRailInRight3 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_R4_IN_stop_bit", ExceptionCase.SensorRailInRight4 ? (byte)1 : (byte)0);

            _bufferRemote.SetDI("DI_Sensor_LS_IN_MGZ1", ExceptionCase.SensorLoadStationInMagazine1 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_LS_IN_MGZ2", ExceptionCase.SensorLoadStationInMagazine2 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_LS_IN_MGZ3", ExceptionCase.SensorLoadStationInMagazine3 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_LS_IN_MGZ4", ExceptionCase.SensorLoadStationInMagazine4 ? (byte)1 : (byte)0);


            _bufferRemote.SetDI("DI_Sensor_R1_OUT_entrance", ExceptionCase.SensorRailOutLeft1 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_R2_OUT_entrance", ExceptionCase.SensorRailOutLeft2 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_R3_OUT_entrance", ExceptionCase.SensorRailOutLeft3 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_R4_OUT_entrance", ExceptionCase.SensorRailOutLeft4 ? (byte)1 : (byte)0);

            _bufferRemote.SetDI("DI_Sensor_R1_OUT_stop_bit", ExceptionCase.SensorRailOutStop1 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_R2_OUT_stop_bit", ExceptionCase.SensorRailOutStop2 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_R3_OUT_stop_bit", ExceptionCase.SensorRailOutStop3 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_R4_OUT_stop_bit", ExceptionCase.SensorRailOutStop4 ? (byte)1 : (byte)0);

            _bufferRemote.SetDI("DI_Sensor_R1_OUT_exit", ExceptionCase.SensorRailOutRight1 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_R2_OUT_exit", ExceptionCase.SensorRailOutRight2 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_R3_OUT_exit", ExceptionCase.SensorRailOutRight3 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_R4_OUT_exit", ExceptionCase.SensorRailOutRight4 ? (byte)1 : (byte)0);
                        
            _bufferRemote.SetDI("DI_Sensor_LS_OUT_MGZ1", ExceptionCase.SensorLoadStationOutMagazine1 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_LS_OUT_MGZ2", ExceptionCase.SensorLoadStationOutMagazine2 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_LS_OUT_MGZ3", ExceptionCase.SensorLoadStationOutMagazine3 ? (byte)1 : (byte)0);
            _bufferRemote.SetDI("DI_Sensor_LS_OUT_MGZ4", ExceptionCase.SensorLoadStationOutMagazine4 ? (byte)1 : (byte)0);
        }


        /// <summary>
        /// Models the transfer platform. Each mode request sets the auto, manual and running inputs
        /// once, on its rising edge.
        /// </summary>
        private void MonitorPlatform()
        {
            _trigAuto.CLK = (_bufferRemote.GetDO("DO_TM_Ask_auto_model") == 1);
            if (_trigAuto.Q)
            {
                _bufferRemote.SetDI("DI_TM_Auto_Model_", true);
                _bufferRemote.SetDI("DI_TM_Manual__Model_", false);
                _bufferRemote.SetDI("DI_TM_Auto_Running", false);
            }

            _trigManual.CLK = (_bufferRemote.GetDO("DO_TM_Ask_manual_model") == 1);
            if (_trigManual.Q)
            {
                _bufferRemote.SetDI("DI_TM_Auto_Model_", false);
                _bufferRemote.SetDI("DI_TM_Manual__Model_", true);
                _bufferRemote.SetDI("DI_TM_Auto_Running", false);
            }

            // A start request also selects auto mode. A stop request keeps auto mode and clears
            // only the running input. When several requests rise in the same cycle, the later
            // block wins, so a stop overrides a start.
            _trigAutoStart.CLK = (_bufferRemote.GetDO("DO_TM_Ask__auto_start") == 1);
            if (_trigAutoStart.Q)
            {
                _bufferRemote.SetDI("DI_TM_Auto_Model_", true);
                _bufferRemote.SetDI("DI_TM_Manual__Model_", false);
                _bufferRemote.SetDI("DI_TM_Auto_Running", true);
            }

            _trigAutoStop.CLK = (_bufferRemote.GetDO("DO_TM_Ask__auto_stop") == 1);
            if (_trigAutoStop.Q)
            {
                _bufferRemote.SetDI("DI_TM_Auto_Model_", true);
                _bufferRemote.SetDI("DI_TM_Manual__Model_", false);
                _bufferRemote.SetDI("DI_TM_Auto_Running", false);
            }

            _bufferRemote.SetDI("DI_Fb_LS_IN_Motor_operate_stop", "DO_LS_IN_Motor_operate_stop");
            _bufferRemote.SetDI("DI_Fb_LS_OUT_Motor_operate_stop", "DO_LS_OUT_Motor_operate_stop");
            _bufferRemote.SetDI("DI_Fb_PB_CHB_Motor_operate_stop", "DO_PB_CHB_Motor_operate_stop");
            _bufferRemote.SetDI("DI_Fb_PB_IN_Motor_operate_stop", "DO_PB_IN_Motor_operate_stop");
            _bufferRemote.SetDI("DI_Fb_TM_Ask_auto_model", "DO_TM_Ask_auto_model");
            _bufferRemote.SetDI("DI_Fb_TM_Ask_manual_model", "DO_TM_Ask_manual_model");
            _bufferRemote.SetDI("DI_Fb_TM_Ask__auto_start", "DO_TM_Ask__auto_start");
            _bufferRemote.SetDI("DI_Fb_TM_Ask__auto_stop", "DO_TM_Ask__auto_stop");
            _bufferRemote.SetDI("DI_Fb_change_LS_IN_number_of_plies", "DO_change_LS_IN_number_of_plies");
            _bufferRemote.SetDI("DI_Fb_LS_IN__Positioning_target_floor", "DO_LS_IN__Positioning_target_floor");
            _bufferRemote.SetDI("DI_Fb_LS_OUT_Positioning_target_floor", "DO_LS_OUT_Positioning_target_floor");
            // DI_Init_Completed is written only while DO_TM_Init is 1. Nothing in this class
            // clears it again.
            if (_bufferRemote.GetDO("DO_TM_Init") == 1)
                _bufferRemote.SetDI("DI_Init_Completed", "DO_TM_Init");

            _bufferRemote.SetDI("DI_Fb_LS_IN_Motor_operate_stop", "DO_LS_IN_Motor_operate_stop");
            _bufferRemote.SetDI("DI_Confirm_material_has_been_cleared", "DO_Confirm_material_has_been_cleared");

            // The station states take a new random value from RandomState on every cycle.
            _bufferRemote.SetAI("AI_LS_IN_Station_State_value", RandomState());
            _bufferRemote.SetAI("AI_TS_IN_Station_State_value", RandomState());
            _bufferRemote.SetAI("AI_PB_CHB_Station_State_value", RandomState());
            _bufferRemote.SetAI("AI_TS_out__Station_State_value", RandomState());
            _bufferRemote.SetAI("AI_LS_out__Station_State_value", RandomState());
            _bufferRemote.SetAI("AI_TM_Heartbeat_fb", _bufferRemote.GetAO("AO_TM_Heartbeat"));

            // The number of plies counts up by 1 each cycle and wraps. A value above 10 is reset
            // to 0 before the increment, so 10 becomes 11 and 11 becomes 1, and the count cycles
            // from 1 to 11.
            float val = _bufferRemote.GetAI("AI_LS_IN_Station_number_of_plies");
            if (val > 10) val = 0;
            _bufferRemote.SetAI("AI_LS_IN_Station_number_of_plies", val + 1);
            val = _bufferRemote.GetAI("AI_LS_OUT_Station_number_of_plies");
            if (val > 10) val = 0;
            _bufferRemote.SetAI("AI_LS_OUT_Station_number_of_plies", val + 1);
        }

        /// <summary>
        /// Returns one of the nine listed state codes, chosen at random. Next uses an exclusive
        /// upper bound, so the index ranges from 0 to 8 and each entry has the same chance.
        /// </summary>
        public float RandomState()
        {
            int[] data = { 0, 1, 2, 10 , 20, 21 , 30, 40, 50 };
            int index = _rd.Next(0, data.Length);
            return data[index];
        }
    }

}
