/*
 * Defines string constants that name I/O points, grouped by the prefixes DI, DO, AO and AI. Each
 * value is spelled exactly like its identifier. A misspelt constant therefore fails to compile,
 * where a misspelt literal would not. The class has no state and no methods. Because the members
 * are const, their values are copied into any assembly that uses them when that assembly is built,
 * so changing a string here means rebuilding those callers too.
 */
namespace Torrozo.Jet.RT.Simulator
{
    /// <summary>
    /// The class is not static, but it has only const members, which are read through the type
    /// name. An instance adds nothing.
    /// </summary>
    public class IoNameHestiaPm
    {
        /// <summary>
        /// First of 38 DI constants, ending at DI_N2_flow_alarm. The value keeps the trailing
        /// underscore, so a lookup with the text "DI_EMO" would not match.
        /// </summary>
        public const string DI_EMO_ = "DI_EMO_";
        public const string DI_EMO_reset_signal = "DI_EMO_reset_signal";
        public const string DI_main_power_contact = "DI_main_power_contact";
        public const string DI_pump_power = "DI_pump_power";
        public const string DI_pump_running = "DI_pump_running";
        public const string DI_pump_alarm = "DI_pump_alarm";
        public const string DI_chamber_door_up_sw = "DI_chamber_door_up_sw";
        public const string DI_rf_interlock_state = "DI_rf_interlock_state";
        public const string DI_cylinder_extend_state = "DI_cylinder_extend_state";
        public const string DI_cylinder_retract_state = "DI_cylinder_retract_state";
        public const string DI_cda_pressure_sw_state = "DI_cda_pressure_sw_state";
        public const string DI_protect_door_sw = "DI_protect_door_sw";
        public const string DI_rf_generator_comm_state = "DI_rf_generator_comm_state";
        public const string DI_chamber_door_low_sw = "DI_chamber_door_low_sw";
        public const string DI_pump_overload_state = "DI_pump_overload_state";
        public const string DI_chamber_close_interlock = "DI_chamber_close_interlock";
        public const string DI_rf_on_off_fb = "DI_rf_on_off_fb";
        public const string DI_rf_over_temp_fb = "DI_rf_over_temp_fb";
        public const string DI_high_reflect_power = "DI_high_reflect_power";
        public const string DI_match_comm_with_generator = "DI_match_comm_with_generator";
        public const string DI_rf_state_fb = "DI_rf_state_fb";
        public const string DI_mfc_1_valve_state_fb = "DI_mfc_1_valve_state_fb";
        public const string DI_mfc_2_valve_state_fb = "DI_mfc_2_valve_state_fb";
        public const string DI_mfc_3_valve_state_fb = "DI_mfc_3_valve_state_fb";
        public const string DI_mfc_4_valve_state_fb = "DI_mfc_4_valve_state_fb";
        public const string DI_pumping_valve_state_fb = "DI_pumping_valve_state_fb";
        /// <summary>
        /// This name and several below it have a doubled underscore before state_fb. The strings
        /// keep it, so the exact text must be used wherever these names are compared.
        /// </summary>
        public const string DI_vent_valve__state_fb = "DI_vent_valve__state_fb";
        public const string DI_purge_valve_state_fb = "DI_purge_valve_state_fb";
        public const string DI_chamber_open_valve__state_fb = "DI_chamber_open_valve__state_fb";
        public const string DI_chamber_close_valve__state_fb = "DI_chamber_close_valve__state_fb";
        public const string DI_yellow_light__state_fb = "DI_yellow_light__state_fb";
        public const string DI_green_light__state_fb = "DI_green_light__state_fb";
        public const string DI_red_light__state_fb = "DI_red_light__state_fb";
        public const string DI_buzzer__state_fb = "DI_buzzer__state_fb";
        public const string DI_dry_pump_tc_alarm = "DI_dry_pump_tc_alarm";
        public const string DI_dry_pump_tc_warning = "DI_dry_pump_tc_warning";
        public const string DI_water_flow_alarm = "DI_water_flow_alarm";
        public const string DI_N2_flow_alarm = "DI_N2_flow_alarm";

        /// <summary>
        /// First of 15 DO constants. DO_pumping_valve_o_c_ and DO_yellow_light_ end in an
        /// underscore that is part of the value.
        /// </summary>
        public const string DO_mfc_1_valve_o_c = "DO_mfc_1_valve_o_c";
        public const string DO_mfc_2_valve_o_c = "DO_mfc_2_valve_o_c";
        public const string DO_mfc_3_valve_o_c = "DO_mfc_3_valve_o_c";
        public const string DO_mfc_4_valve_o_c = "DO_mfc_4_valve_o_c";
        public const string DO_pumping_valve_o_c_ = "DO_pumping_valve_o_c_";
        public const string DO_vent_valve_o_c = "DO_vent_valve_o_c";
        public const string DO_purge_valve_o_c = "DO_purge_valve_o_c";
        public const string DO_chamber_open_valve = "DO_chamber_open_valve";
        public const string DO_chamber_close_valve = "DO_chamber_close_valve";
        public const string DO_yellow_light_ = "DO_yellow_light_";
        public const string DO_green_light = "DO_green_light";
        public const string DO_red_light = "DO_red_light";
        public const string DO_buzzer = "DO_buzzer";
        public const string DO_reset_signal = "DO_reset_signal";
        public const string DO_rf_on_off_enable = "DO_rf_on_off_enable";




        /// <summary>
        /// First of 14 AO constants. They run as setpoint and range pairs for MFC1 to MFC4, then
        /// the rf power setpoint, the two match work mode values, the c1 and c2 position setpoints,
        /// and AO_heartbeat_.
        /// </summary>
        public const string AO_MFC1_flow_setpoint = "AO_MFC1_flow_setpoint";
        public const string AO_MFC1_flow_range = "AO_MFC1_flow_range";
        public const string AO_MFC2_flow_setpoint = "AO_MFC2_flow_setpoint";
        public const string AO_MFC2_flow_range = "AO_MFC2_flow_range";
        public const string AO_MFC3_flow_setpoint = "AO_MFC3_flow_setpoint";
        public const string AO_MFC3_flow_range = "AO_MFC3_flow_range";
        public const string AO_MFC4_flow_setpoint = "AO_MFC4_flow_setpoint";
        public const string AO_MFC4_flow_range = "AO_MFC4_flow_range";
        public const string AO_rf_power_setpoint = "AO_rf_power_setpoint";
        /// <summary>
        /// The m_a and h_p mode names each have a partner in the AI group that is the same text
        /// with _fb appended after an AI prefix.
        /// </summary>
        public const string AO_match_work_mode_m_a = "AO_match_work_mode_m_a";
        public const string AO_match_work_mode_h_p = "AO_match_work_mode_h_p";
        public const string AO_match_c1_positon_sp = "AO_match_c1_positon_sp";
        public const string AO_match_c2_positon_sp = "AO_match_c2_positon_sp";
        /// <summary>
        /// This name ends in an underscore, but its AI partner AI_heartbeat_fb has none, so the
        /// partner cannot be made by appending _fb to this string.
        /// </summary>
        public const string AO_heartbeat_ = "AO_heartbeat_";

        /// <summary>
        /// First of 18 AI constants. The four MFC feedback names have a double underscore after AI.
        /// So swapping the prefix of AO_MFC1_flow_setpoint and changing the suffix gives
        /// AI_MFC1_flow_fb, which is not AI__MFC1_flow_fb.
        /// </summary>
        public const string AI__MFC1_flow_fb = "AI__MFC1_flow_fb";
        public const string AI__MFC2_flow_fb = "AI__MFC2_flow_fb";
        public const string AI__MFC3_flow_fb = "AI__MFC3_flow_fb";
        public const string AI__MFC4_flow_fb = "AI__MFC4_flow_fb";
        public const string AI_chamber_pressure_fb = "AI_chamber_pressure_fb";
        public const string AI_rf_power_forword_fb = "AI_rf_power_forword_fb";
        public const string AI_rf_power_reflect_fb = "AI_rf_power_reflect_fb";
        public const string AI_match_work_mode_m_a_fb = "AI_match_work_mode_m_a_fb";
        public const string AI_match_work_mode_h_p_fb = "AI_match_work_mode_h_p_fb";
        public const string AI_match_c1_positon_fb = "AI_match_c1_positon_fb";
        public const string AI_match_c2_positon_fb = "AI_match_c2_positon_fb";
        public const string AI_heartbeat_fb = "AI_heartbeat_fb";
        /// <summary>
        /// The last six AI names, from AI_Second to AI_Year, have no _fb suffix and no matching AO
        /// name.
        /// </summary>
        public const string AI_Second = "AI_Second";
        public const string AI_Minute = "AI_Minute";
        public const string AI_Time = "AI_Time";
        public const string AI_Day = "AI_Day";
        public const string AI_Month = "AI_Month";
        public const string AI_Year = "AI_Year";
    }
}
