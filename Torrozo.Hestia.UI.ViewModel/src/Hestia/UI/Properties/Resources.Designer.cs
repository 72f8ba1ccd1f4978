/*
 * Strongly-typed access to the texts in Resources.resx, which is embedded as
 * Torrozo.Hestia.UI.Properties.Resources. Each property looks its text up for the current UI culture,
 * or for Culture when that is set.
 */
namespace Torrozo.Hestia.UI.Properties {
    
    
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Torrozo.Hestia.UI.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static string DiagnoseViewModel_DoRfOperation_C1ValueShouldBe0100CurrentSetting {
            get {
                return ResourceManager.GetString("DiagnoseViewModel_DoRfOperation_C1ValueShouldBe0100CurrentSetting", resourceCulture);
            }
        }
        
        internal static string DiagnoseViewModel_DoRfOperation_C2ValueShouldBe0100CurrentSetting {
            get {
                return ResourceManager.GetString("DiagnoseViewModel_DoRfOperation_C2ValueShouldBe0100CurrentSetting", resourceCulture);
            }
        }
        
        internal static string DiagnoseViewModel_DoRfOperation_Warning {
            get {
                return ResourceManager.GetString("DiagnoseViewModel_DoRfOperation_Warning", resourceCulture);
            }
        }
        
        internal static string LeakCheckViewModel_AbortLeakCheck_DoYouWantToStopCurrentLeakCheckRunning {
            get {
                return ResourceManager.GetString("LeakCheckViewModel_AbortLeakCheck_DoYouWantToStopCurrentLeakCheckRunning", resourceCulture);
            }
        }
        
        internal static string LeakCheckViewModel_DeleteLeakCheck_DidNotSelectLeakCheckResult {
            get {
                return ResourceManager.GetString("LeakCheckViewModel_DeleteLeakCheck_DidNotSelectLeakCheckResult", resourceCulture);
            }
        }
        
        internal static string LeakCheckViewModel_DeleteLeakCheck_DoYouWantToDeleteCurrentLeakCheckResult {
            get {
                return ResourceManager.GetString("LeakCheckViewModel_DeleteLeakCheck_DoYouWantToDeleteCurrentLeakCheckResult", resourceCulture);
            }
        }
    }
}
