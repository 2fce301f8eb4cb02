/*
 * Gives typed, read-only access to the application-scoped "DFF" setting, read as a WinForms
 * ImeMode whose default is "Inherit". Two Settings classes in different namespaces each keep one
 * static default instance and read the same key through the settings indexer.
 */
namespace RenbeVio {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the instance so that settings access through Default is thread-safe.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Inherit")]
        public global::System.Windows.Forms.ImeMode DFF {
            get {
                return ((global::System.Windows.Forms.ImeMode)(this["DFF"]));
            }
        }
    }
}

namespace IBM.Data.Tools.GUI.Designers.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// This default instance is not wrapped by Synchronized, unlike the one in RenbeVio.
        /// </summary>
        private static Settings defaultInstance = new Settings();
        
        /// <summary>
        /// Every caller shares this single instance, which is created when the class is first used.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Inherit")]
        public global::System.Windows.Forms.ImeMode DFF {
            get {
                return ((global::System.Windows.Forms.ImeMode)(this["DFF"]));
            }
        }
    }
}
