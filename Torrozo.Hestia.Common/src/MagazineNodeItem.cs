/*
 * Holds one settings node for magazine loading: push-bar and load-station motor positions, layer
 * counts, pitch and product dimensions, stored as plain auto-properties whose setters raise no
 * change events. Bound views refresh only when a caller invokes the parameterless
 * InvokePropertyChanged, which uses reflection to announce every public property and field. Nodes
 * nest through Children to form a tree. GetValue maps a MotorPosition to one of thirteen stored
 * values.
 */
using Torrozo.Core.UI.MVVM;
using System.Collections.Generic;
using System.ComponentModel;

namespace Torrozo.Hestia.Common
{
    public class MagazineNodeItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null check skips raising the event when no view has subscribed, so calling this on
        /// an unbound node does nothing.
        /// </summary>
        public void InvokePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Because the setters do not notify, call this after changing values, for example once
        /// after a whole node is loaded, so that every binding rereads its source. GetType returns
        /// the runtime type, so public members added by derived classes are announced too.
        /// </summary>
        public void InvokePropertyChanged()
        {
            var infoProps = GetType().GetProperties();
            foreach (var prop in infoProps)
            {
                InvokePropertyChanged(prop.Name);
                // Only members whose declared type is exactly ICommand are checked, and
                // RaiseCanExecuteChanged runs only when the value is a DelegateCommand<string>;
                // other command types get the name notification alone.
                if (prop.PropertyType == typeof(System.Windows.Input.ICommand))
                {
                    var delegateCommand = prop.GetValue(this, null) as DelegateCommand<string>;
                    if (delegateCommand != null) delegateCommand.RaiseCanExecuteChanged();
                }
            }

            // GetFields with no arguments returns public instance and static fields only. This
            // class declares no public fields, so this loop has an effect only in derived types
            // that declare them.
            var infoFields = GetType().GetFields();
            foreach (var field in infoFields)
            {
                InvokePropertyChanged(field.Name);
                if (field.FieldType == typeof(System.Windows.Input.ICommand))
                {
                    var delegateCommand = field.GetValue(this) as DelegateCommand<string>;
                    if (delegateCommand != null) delegateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string DisplayName { get; set; }

        public string Name { get; set; }

        public double PushBarInLeft { get; set; }

        public double PushBarInRight { get; set; }

        public double LoadStationInSlot1 { get; set; }

        public double LoadStationInSlot2 { get; set; }

        public double LoadStationInTotalLayer { get; set; }

        public double LoadStationInPitch { get; set; }

        public double PushBarChamberLeft { get; set; }

        public double PushBarChamberChamber { get; set; }

        public double PushBarChamberRight { get; set; }

        public double LoadStationOutSlot1 { get; set; }

        public double LoadStationOutSlot2 { get; set; }

        public double LoadStationOutTotalLayer { get; set; }

        public double LoadStationOutPitch { get; set; }

        public double ProductLength { get; set; }

        public double ProductWidth { get; set; }

        public double ProductMargin { get; set; }

        /// <summary>
        /// None of the AO_ values can be read through GetValue; code has to use these properties
        /// directly.
        /// </summary>
        public double AO_PB_CHB_Motor_Initial_place
        { get; set; }

        public double AO_PB_CHB_Motor_push_in__place
        { get; set; }

        public double AO_PB_CHB_Motor_push_out__place
        { get; set; }

        public double AO_LS_IN_Motor_Initial_place { get; set; }

        public double AO_LS_IN_Motor_work_place { get; set; }

        public double AO_Product_margin { get; set; }

        public double AO_LS_out__first_floor_position { get; set; }

        public double AO_LS_in__first_floor_position { get; set; }

        public double AO_Product_width { get; set; }

        public double AO_Product_length { get; set; }

        public double AO_Product_floor_space { get; set; }

        public double AO_Product_number_of_plies { get; set; }

        public double AO_PB_CHB__scan_position { get; set; }

        public double AO_Box_width { get; set; }

        public double AO_Concave_depth_of_box_bottom { get; set; }

        public List<MagazineNodeItem> Children { get; set; }

        /// <summary>
        /// The constructor makes Children an empty list, so walking a new node's children needs no
        /// null check unless a caller later assigns null.
        /// </summary>
        public MagazineNodeItem()
        {
            Children = new List<MagazineNodeItem>();
        }
        /// <summary>
        /// Returns the field that matches pos, for example MotorPosition.LoadStationOutPitch
        /// returns LoadStationOutPitch.
        /// </summary>
        public double GetValue(MotorPosition pos)
        {
            switch (pos)
            {
                case MotorPosition.PushBarInLeft:
                    return PushBarInLeft;

                case MotorPosition.PushBarInRight:
                    return PushBarInRight;

                case MotorPosition.LoadStationInSlot1:
                    return LoadStationInSlot1;

                case MotorPosition.LoadStationInSlot2:
                    return LoadStationInSlot2;

                case MotorPosition.LoadStationInTotalLayer:
                    return LoadStationInTotalLayer;

                case MotorPosition.LoadStationInPitch:
                    return LoadStationInPitch;

                case MotorPosition.PushBarChamberLeft:
                    return PushBarChamberLeft;

                case MotorPosition.PushBarChamberChamber:
                    return PushBarChamberChamber;

                case MotorPosition.PushBarChamberRight:
                    return PushBarChamberRight;

                case MotorPosition.LoadStationOutSlot1:
                    return LoadStationOutSlot1;

                case MotorPosition.LoadStationOutSlot2:
                    return LoadStationOutSlot2;

                case MotorPosition.LoadStationOutTotalLayer:
                    return LoadStationOutTotalLayer;

                case MotorPosition.LoadStationOutPitch:
                    return LoadStationOutPitch;

                // Any MotorPosition value not listed above, including undefined enum values,
                // returns 0.0, which cannot be told apart from a position actually stored as zero.
                default:
                    return 0.0;
            }
        }
    }


}
