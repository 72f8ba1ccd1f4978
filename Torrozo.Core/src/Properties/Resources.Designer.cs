/*
 * Strongly-typed access to the texts in Resources.resx, which is embedded as
 * Torrozo.Core.Properties.Resources. Each property looks its text up for the current UI culture,
 * or for Culture when that is set.
 */
namespace Torrozo.Core.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Torrozo.Core.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string _0MoveTo1 {
            get {
                return ResourceManager.GetString("_0MoveTo1", resourceCulture);
            }
        }
        
        internal static string _0StopMove {
            get {
                return ResourceManager.GetString("_0StopMove", resourceCulture);
            }
        }
        
        internal static string IoCylinder_Initialize_MoveDownAlarm {
            get {
                return ResourceManager.GetString("IoCylinder_Initialize_MoveDownAlarm", resourceCulture);
            }
        }
        
        internal static string IoCylinder_Initialize_MoveLeftAlarm {
            get {
                return ResourceManager.GetString("IoCylinder_Initialize_MoveLeftAlarm", resourceCulture);
            }
        }
        
        internal static string IoCylinder_Initialize_MoveRightAlarm {
            get {
                return ResourceManager.GetString("IoCylinder_Initialize_MoveRightAlarm", resourceCulture);
            }
        }
        
        internal static string IoCylinder_Initialize_MoveUpAlarm {
            get {
                return ResourceManager.GetString("IoCylinder_Initialize_MoveUpAlarm", resourceCulture);
            }
        }
        
        internal static string IoRf_Monitor_RFTrigGeneratorCommunicateOffline {
            get {
                return ResourceManager.GetString("IoRf_Monitor_RFTrigGeneratorCommunicateOffline", resourceCulture);
            }
        }
        
        internal static string IoRf_Monitor_RFTrigMatchNotCommunicateWithGenerator {
            get {
                return ResourceManager.GetString("IoRf_Monitor_RFTrigMatchNotCommunicateWithGenerator", resourceCulture);
            }
        }
        
        internal static string IoServoMotor001_Initialize_ErrorAbsFailAlarm {
            get {
                return ResourceManager.GetString("IoServoMotor001_Initialize_ErrorAbsFailAlarm", resourceCulture);
            }
        }
        
        internal static string IoServoMotor001_Initialize_ErrorCCWLimitAlarm {
            get {
                return ResourceManager.GetString("IoServoMotor001_Initialize_ErrorCCWLimitAlarm", resourceCulture);
            }
        }
        
        internal static string IoServoMotor001_Initialize_ErrorCWLimitAlarm {
            get {
                return ResourceManager.GetString("IoServoMotor001_Initialize_ErrorCWLimitAlarm", resourceCulture);
            }
        }
        
        internal static string IoServoMotor001_Initialize_ErrorHWAlarm {
            get {
                return ResourceManager.GetString("IoServoMotor001_Initialize_ErrorHWAlarm", resourceCulture);
            }
        }
        
        internal static string IoServoMotor001_Initialize_ErrorLostOriginAlarm {
            get {
                return ResourceManager.GetString("IoServoMotor001_Initialize_ErrorLostOriginAlarm", resourceCulture);
            }
        }
        
        internal static string IoServoMotor001_Initialize_ErrorMotorAlarm {
            get {
                return ResourceManager.GetString("IoServoMotor001_Initialize_ErrorMotorAlarm", resourceCulture);
            }
        }
        
        internal static string IoServoMotor001_Initialize_ErrorOriginFailAlarm {
            get {
                return ResourceManager.GetString("IoServoMotor001_Initialize_ErrorOriginFailAlarm", resourceCulture);
            }
        }
        
        internal static string IoServoMotor001_Initialize_ErrorSWAlarm {
            get {
                return ResourceManager.GetString("IoServoMotor001_Initialize_ErrorSWAlarm", resourceCulture);
            }
        }
        
        internal static string SCManager_SetItemValue_0SetpointShouldBeIn1And2SettingValue3IsNotValid {
            get {
                return ResourceManager.GetString("SCManager_SetItemValue_0SetpointShouldBeIn1And2SettingValue3IsNotValid", resourceCulture);
            }
        }
    }
}
