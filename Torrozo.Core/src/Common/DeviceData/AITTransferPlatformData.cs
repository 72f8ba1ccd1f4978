/*
 * Holds one snapshot of a transfer platform's signals as plain auto-properties that WCF can carry
 * across a service boundary. Setting a property raises no notification. After writing values, a
 * caller runs InvokePropertyChanged(), which announces every public property and field by name
 * through InvokePropertyChanged(string), and that overload forwards to PropertyChanged. During the
 * same sweep, each member typed exactly ICommand that holds a DelegateCommand<string> also gets
 * RaiseCanExecuteChanged. The property values and the event's subscriber list are the only state,
 * and nothing links one signal to another.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Input;
using Torrozo.Core.UI.MVVM;

namespace Torrozo.Core.Common.DeviceData
{
    /// <summary>
    /// Under DataContractSerializer only the [DataMember] properties travel, so a deserialized copy
    /// starts with no PropertyChanged subscribers.
    /// </summary>
    [Serializable]
    [DataContract]
    public class AITTransferPlatformData: INotifyPropertyChanged, IDeviceData
    {
        #region implements

        /// <summary>
        /// Only the InvokePropertyChanged overloads raise this, never the setters, so a bound view
        /// keeps showing old values until one of them runs.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public void InvokePropertyChanged(string propertyName)
        {
            // With no subscriber the field is null and the call does nothing, so notifying a
            // record that no view is bound to has no effect.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Announces every member in one pass, for use after a whole batch of values has been
        /// written. For this class one call raises 153 notifications, one per public property, in
        /// whatever order reflection returns them. That order is not guaranteed, so listeners must
        /// not depend on it.
        /// </summary>
        public void InvokePropertyChanged()
        {

            // GetType() yields the runtime type, so a derived record's public properties are
            // announced too, and GetProperties() with no flags also returns public static ones.
            foreach (PropertyInfo propertyInfo in GetType().GetProperties())
            {
                InvokePropertyChanged(propertyInfo.Name);
                // The comparison is exact: a member declared as DelegateCommand<string> or any
                // other ICommand subtype gets only its name notification and no command refresh.
                if (propertyInfo.PropertyType == typeof(ICommand))
                {
                    // The as-cast yields null for an unset member or for an ICommand of another
                    // class, and the null check then skips the refresh instead of throwing.
                    DelegateCommand<string> command = propertyInfo.GetValue(this, null) as DelegateCommand<string>;
                    if (command != null) command.RaiseCanExecuteChanged();
                }
            }

            // Public fields, including any a derived type declares, get the same name notification
            // and command refresh as properties.
            foreach (FieldInfo fi in GetType().GetFields())
            {
                InvokePropertyChanged(fi.Name);
                if (fi.FieldType == typeof(ICommand))
                {
                    DelegateCommand<string> command = fi.GetValue(this) as DelegateCommand<string>;
                    if (command != null) command.RaiseCanExecuteChanged();
                }
            }
        }
             /// <summary>
             /// Identity strings start as null, except DisplayName, which the constructor sets.
             /// </summary>
             [DataMember]    public string DeviceName { get; set; }
             [DataMember]    public string DisplayName { get; set; }
             [DataMember]    public string DeviceSchematicId { get; set; }
             [DataMember]    public string Description { get; set; }

             /// <summary>
             /// DI_ members are plain booleans written from outside, and nothing here checks that
             /// pairs such as DI_TM_Auto_Model_ and DI_TM_Manual__Model_ are exclusive.
             /// </summary>
             [DataMember]    public bool DI_Material_not_cleared_alarm { get; set; }

             [DataMember]    public bool DI_Unconfirmed_Cleared_can_not__auto_run { get; set; }

             [DataMember]    public bool DI_Communication_failure_with_yaskawa_alarm { get; set; }

             [DataMember]    public bool DI_Auto_runing_can_not_Manual { get; set; }

             [DataMember]    public bool DI_EM_stop_can_not_manual_and_auto { get; set; }

             [DataMember]    public bool DI_Alarming__can_not_auto_run { get; set; }

             [DataMember]    public bool DI_Manual_model_can_not_auto_run { get; set; }

             [DataMember]    public bool DI_LS_OUT_entrance_sticking__alarm { get; set; }

             [DataMember]    public bool DI_TS_OUT_exit_sticking__alarm { get; set; }

             [DataMember]    public bool DI_TS_OUT_entrance_sticking__alarm { get; set; }

             [DataMember]    public bool DI_TS_IN_exit_sticking__alarm { get; set; }

             [DataMember]    public bool DI_TS_IN_entrance_sticking__alarm { get; set; }

             [DataMember]    public bool DI_PB_OUT_sticking__alarm { get; set; }

             [DataMember]    public bool DI_PB_CHB_R1_sticking_alarm { get; set; }

             [DataMember]    public bool DI_PB_CHB_R2_sticking_alarm { get; set; }

             [DataMember]    public bool DI_PB_CHB_R3_sticking_alarm { get; set; }

             [DataMember]    public bool DI_PB_CHB_R4_sticking_alarm { get; set; }

             [DataMember]    public bool DI_PB_IN_R1_sticking_alarm { get; set; }

             [DataMember]    public bool DI_PB_IN_R2_sticking_alarm { get; set; }

             [DataMember]    public bool DI_PB_IN_R3_sticking_alarm { get; set; }

             [DataMember]    public bool DI_PB_IN_R4_sticking_alarm { get; set; }

             /// <summary>
             /// DI_ names that echo DO_ names below, such as DI_recipe__uploaded and
             /// DO_recipe__uploaded, are separate values, and writing one never changes the other.
             /// </summary>
             [DataMember]    public bool DI_recipe__uploaded { get; set; }

             [DataMember]    public bool DI_Confirm_material_has_been_cleared { get; set; }

             [DataMember]    public bool DI_Fb_LS_OUT_Positioning_target_floor { get; set; }

             [DataMember]    public bool DI_Fb_LS_IN__Positioning_target_floor { get; set; }

             [DataMember]    public bool DI_Fb_change_LS_IN_number_of_plies { get; set; }

             [DataMember]    public bool DI_Fb_TM_Ask__auto_stop { get; set; }

             [DataMember]    public bool DI_Fb_TM_Ask__auto_start { get; set; }

             [DataMember]    public bool DI_Fb_TM_Ask_manual_model { get; set; }

             [DataMember]    public bool DI_Fb_TM_Ask_auto_model { get; set; }

             [DataMember]    public bool DI_Discharge_finish { get; set; }

             [DataMember]    public bool DI_Feeding_complete { get; set; }

             [DataMember]    public bool DI_Point__Replace_the__Finished_product_box { get; set; }

             [DataMember]    public bool DI_Point__Replace_the_feeding_box { get; set; }

             [DataMember]    public bool DI_TM_Auto_Running { get; set; }

             [DataMember]    public bool DI_TM_Alarm__Model { get; set; }

             [DataMember]    public bool DI_TM_Manual__Model_ { get; set; }

             [DataMember]    public bool DI_TM_Auto_Model_ { get; set; }

             [DataMember]    public bool DI_Init_Completed { get; set; }

             [DataMember]    public bool DI_EMO { get; set; }

             [DataMember]    public bool DI_Safe_Interlock { get; set; }

             /// <summary>
             /// There are four numbered members of each kind rather than an array, so code that
             /// reaches an index must name the member, for example R3AskFeedFront for index 3.
             /// </summary>
             [DataMember]    public bool R1AskDischargeFront { get; set; }

             [DataMember]    public bool R2AskDischargeFront { get; set; }

             [DataMember]    public bool R3AskDischargeFront { get; set; }

             [DataMember]    public bool R4AskDischargeFront { get; set; }

             [DataMember]    public bool R1AskDischargeBack { get; set; }

             [DataMember]    public bool R2AskDischargeBack { get; set; }

             [DataMember]    public bool R3AskDischargeBack { get; set; }

             [DataMember]    public bool R4AskDischargeBack { get; set; }

             [DataMember]    public bool R1AskFeedFront { get; set; }

             [DataMember]    public bool R2AskFeedFront { get; set; }

             [DataMember]    public bool R3AskFeedFront { get; set; }

             [DataMember]    public bool R4AskFeedFront { get; set; }

             [DataMember]    public bool R1AskReceiveBack { get; set; }

             [DataMember]    public bool R2AskReceiveBack { get; set; }

             [DataMember]    public bool R3AskReceiveBack { get; set; }

             [DataMember]    public bool R4AskReceiveBack { get; set; }

             /// <summary>
             /// DO_ members are booleans carried in the contract like the DI_ ones, and they stay
             /// false until set.
             /// </summary>
             [DataMember]    public bool DO_recipe__uploaded { get; set; }

             [DataMember]    public bool DO_Confirm_material_has_been_cleared { get; set; }

             [DataMember]    public bool DO_LS_OUT_Positioning_target_floor { get; set; }

             [DataMember]    public bool DO_LS_IN__Positioning_target_floor { get; set; }

             [DataMember]    public bool DO_change_LS_IN_number_of_plies { get; set; }

             [DataMember]    public bool DO_TM_Ask__auto_stop { get; set; }

             [DataMember]    public bool DO_TM_Ask__auto_start { get; set; }

             [DataMember]    public bool DO_TM_Ask_manual_model { get; set; }

             [DataMember]    public bool DO_TM_Ask_auto_model { get; set; }

             [DataMember]    public bool DO_chamber_closed { get; set; }

             [DataMember]    public bool DO_chamber_opened { get; set; }

             [DataMember]    public bool DO_ask__feeding_ { get; set; }

             [DataMember]    public bool DO_TM_reset_PC_ { get; set; }

             [DataMember]    public bool DO_TM_Init { get; set; }

             /// <summary>
             /// AO_ values are floats with no range or NaN check, so any assigned value is stored
             /// and serialized as is, and all of them start at 0.
             /// </summary>
             [DataMember]    public float AO_PB_CHB_Motor_Initial_place { get; set; }

             [DataMember]    public float AO_PB_CHB_Motor_push_in__place { get; set; }

             [DataMember]    public float AO_PB_CHB_Motor_push_out__place { get; set; }

             [DataMember]    public float AO_LS_IN_Motor_Initial_place { get; set; }

             [DataMember]    public float AO_LS_IN_Motor_work_place { get; set; }

             [DataMember]    public float AO_Product_margin { get; set; }

             [DataMember]    public float AO_Product_width { get; set; }

             [DataMember]    public float AO_Product_length { get; set; }

             [DataMember]    public float AO_Scan_position { get; set; }

             [DataMember]    public float AO_Product_floor_space { get; set; }

             [DataMember]    public float AO_Product_number_of_plies { get; set; }

             [DataMember]    public float AO_Exit_stick__time_ { get; set; }

             [DataMember]    public float AO_Entrance_stick__time_ { get; set; }

             [DataMember]    public float AO_Material_arrival_time { get; set; }

             [DataMember]    public float AO_Box_arrival_time { get; set; }

             [DataMember]    public float AO_L_R_Cylinder_arrival_time { get; set; }

             [DataMember]    public float AO_U_D_Cylinder_arrival_time { get; set; }

             [DataMember]    public float AO_LS_OUT_target_number_of_plies { get; set; }

             [DataMember]    public float AO_LS_IN_target_number_of_plies { get; set; }

             [DataMember]    public float AO_PB_IN_no_interference_position { get; set; }

             [DataMember]    public float AO_PB_CHB__no_interference_position { get; set; }

             /// <summary>
             /// AI_ members mix floats (the two *_number_of_plies values) with ints (the
             /// *_State_value members), and the ints are kept as raw numbers with no mapping.
             /// </summary>
             [DataMember]    public float AI_LS_IN_Station_number_of_plies { get; set; }

             [DataMember]    public float AI_LS_OUT_Station_number_of_plies { get; set; }

             [DataMember]    public int AI_LS_IN_Station_State_value { get; set; }

             [DataMember]    public int AI_TS_IN_Station_State_value { get; set; }

             [DataMember]    public int AI_PB_CHB_Station_State_value { get; set; }

             [DataMember]    public int AI_TS_out__Station_State_value { get; set; }

             [DataMember]    public int AI_LS_out__Station_State_value { get; set; }

        /// <summary>
        /// DataContractSerializer creates objects without running constructors, so a deserialized
        /// record carries whatever DisplayName the data held, or null if it held none.
        /// </summary>
        public AITTransferPlatformData()
        {
            DisplayName = "Undefined";
        }
        #endregion

        #region IDeviceData Merberd
        public void Update(IDeviceData data)
        {
        }
        #endregion

             [DataMember]    public bool DI_Safe_Interlock_Front { get; set; }

             [DataMember]    public bool DI_Safe_Interlock_Left { get; set; }

             [DataMember]    public bool DI_Safe_Interlock_Behind { get; set; }

             [DataMember]    public bool DI_Safe_Interlock_Right { get; set; }

             [DataMember]    public float AO_Box_width { get; set; }

             [DataMember]    public float AO_Concave_depth_of_box_bottom { get; set; }

             [DataMember]    public float AO_S0_CCW_limit_position { get; set; }

             [DataMember]    public float AO_S0_CW_limit_position { get; set; }

             [DataMember]    public float AO_S0_no_interference_position { get; set; }

             [DataMember]    public float AO_S0_in_M0_Position { get; set; }

             [DataMember]    public float AO_S0_in_M1_Position { get; set; }

             [DataMember]    public float AO_S0_in_R1_Position { get; set; }

             [DataMember]    public float AO_S0_in_R2_Position { get; set; }

             [DataMember]    public float AO_S0_in_R3_Position { get; set; }

             [DataMember]    public float AO_S0_in_R4_Position { get; set; }

             [DataMember]    public float AO_S1_CCW_limit_position { get; set; }

             [DataMember]    public float AO_S1_CW_limit_position { get; set; }

             [DataMember]    public float AO_S1_in_M0_start_Position { get; set; }

             [DataMember]    public float AO_S1_in_M0_end_Position { get; set; }

             [DataMember]    public float AO_S1_in_M1_start_Position { get; set; }

             [DataMember]    public float AO_S1_in_M1_end_Position { get; set; }

             [DataMember]    public float AO_S1_in_M0_Position { get; set; }

             [DataMember]    public float AO_S1_in_M1_Position { get; set; }

             [DataMember]    public float AO_S1_in_R1_Position { get; set; }

             [DataMember]    public float AO_S1_in_R2_Position { get; set; }

             [DataMember]    public float AO_S1_in_R3_Position { get; set; }

             [DataMember]    public float AO_S1_in_R4_Position { get; set; }

             [DataMember]    public float AO_S2_CCW_limit_position { get; set; }

             [DataMember]    public float AO_S2_CW_limit_position { get; set; }

             [DataMember]    public float AO_S3_CCW_limit_position { get; set; }

             [DataMember]    public float AO_S3_CW_limit_position { get; set; }

             [DataMember]    public float AO_S3_no_interference_position { get; set; }

             [DataMember]    public float AO_S3_in_M0_Position { get; set; }

             [DataMember]    public float AO_S3_in_M1_Position { get; set; }

             [DataMember]    public float AO_S3_in_R1_Position { get; set; }

             [DataMember]    public float AO_S3_in_R2_Position { get; set; }

             [DataMember]    public float AO_S3_in_R3_Position { get; set; }

             [DataMember]    public float AO_S3_in_R4_Position { get; set; }

             [DataMember]    public float AO_S4_CCW_limit_position { get; set; }

             [DataMember]    public float AO_S4_CW_limit_position { get; set; }

             [DataMember]    public float AO_S4_in_M0_start_Position { get; set; }

             [DataMember]    public float AO_S4_in_M0_end_Position { get; set; }

             [DataMember]    public float AO_S4_in_M1_start_Position { get; set; }

             [DataMember]    public float AO_S4_in_M1_end_Position { get; set; }

             [DataMember]    public float AO_S4_in_M0_Position { get; set; }

             [DataMember]    public float AO_S4_in_M1_Position { get; set; }

             [DataMember]    public float AO_S4_in_R1_Position { get; set; }

             [DataMember]    public float AO_S4_in_R2_Position { get; set; }

             [DataMember]    public float AO_S4_in_R3_Position { get; set; }

             [DataMember]    public float AO_S4_in_R4_Position { get; set; }
    }
}
