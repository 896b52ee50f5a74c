/*
 * Keeps the Modbus TCP link values as user-scoped settings behind one shared instance. Each getter
 * reads the stored object under the property's own name and casts it to the declared type, and
 * each setter stores the new value under that same name. Until a user value exists, the text in
 * the property's DefaultSettingValue attribute is parsed into that type and returned. New values
 * stay in memory until the settings are saved.
 */
namespace PowersaveII.Properties {
    
    
    /// <summary>
    /// Modbus TCP link settings, kept in the user's settings file. cnnWindow reads them in
    /// DosyaOku and writes them in DosyaYaz.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class tcpSettings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the single instance so that access from several threads is
        /// serialized, and every caller shares it through Default.
        /// </summary>
        private static tcpSettings defaultInstance = ((tcpSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new tcpSettings())));
        
        public static tcpSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool cnnTCP {
            get {
                // The key must match the property name, because the base class looks settings up
                // by that name. The cast unboxes to bool and throws if the stored object has
                // another type.
                return ((bool)(this["cnnTCP"]));
            }
            set {
                this["cnnTCP"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public byte slaveID_tcp {
            get {
                // Because the setting is stored as a byte, the slave id is limited to 0–255.
                return ((byte)(this["slaveID_tcp"]));
            }
            set {
                this["slaveID_tcp"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1")]
        public string ipAdresi {
            get {
                return ((string)(this["ipAdresi"]));
            }
            set {
                this["ipAdresi"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("502")]
        public ushort port_tcp {
            get {
                // 502 is the standard Modbus TCP port. As a ushort, this setting can hold 0–65535.
                return ((ushort)(this["port_tcp"]));
            }
            set {
                this["port_tcp"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3000")]
        public ushort cnnTimeout {
            get {
                return ((ushort)(this["cnnTimeout"]));
            }
            set {
                this["cnnTimeout"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        public ushort resTimeout {
            get {
                return ((ushort)(this["resTimeout"]));
            }
            set {
                this["resTimeout"] = value;
            }
        }
    }
}
