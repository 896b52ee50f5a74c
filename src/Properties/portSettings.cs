/*
 * Five user-scoped settings, reached through one shared instance. Each property reads and writes a
 * named entry of the settings base. Until a value is stored, the entry comes from its default
 * string, converted to the property's type.
 */
namespace PowersaveII.Properties {
    
    
    /// <summary>
    /// Serial link settings and the chosen device model, kept in the user's settings file.
    /// An empty model makes the model window open at start.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class portSettings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Created once and wrapped by Synchronized, so every caller of Default shares this
        /// instance and its values.
        /// </summary>
        private static portSettings defaultInstance = ((portSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new portSettings())));
        
        public static portSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string port {
            get {
                // The settings base loads values on first access; what is assigned here persists
                // only after the settings are saved.
                return ((string)(this["port"]));
            }
            set {
                this["port"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("38400")]
        public int baudRate {
            get {
                // With nothing stored, the default text "38400" has been converted to an int, so
                // this cast holds.
                return ((int)(this["baudRate"]));
            }
            set {
                this["baudRate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int parite {
            get {
                return ((int)(this["parite"]));
            }
            set {
                this["parite"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public byte slaveID {
            get {
                return ((byte)(this["slaveID"]));
            }
            set {
                this["slaveID"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string deviceModel {
            get {
                return ((string)(this["deviceModel"]));
            }
            set {
                this["deviceModel"] = value;
            }
        }
    }
}
