namespace PowersaveII
{
    /// <summary>
    /// Shared state of the whole program: the link settings that cnnWindow and deviceWindow copy
    /// from the stored settings, and the polling settings of sorguWindow.
    /// </summary>
    static class Data
    {
        public static class tcpSettings
        {
            /// <summary>True for Modbus TCP, false for serial RTU.</summary>
            public static bool cnnTCP;
            public static byte slaveID_tcp = 1;
            public static string ipAdresi = "127.0.0.1";
            public static ushort port_tcp = 502;
            /// <summary>Milliseconds, 300 to 30000.</summary>
            public static ushort cnnTimeout = 3000;
            /// <summary>Milliseconds, 300 to 30000; handed to rwd.timeout.</summary>
            public static ushort resTimeout = 1000;
        }

        public static class portSettings
        {
            /// <summary>COM port name; empty means none chosen yet.</summary>
            public static string port = string.Empty;
            public static int baudRate = 38400;
            /// <summary>Slider position 0 to 2.</summary>
            public static int parite;
            public static byte slaveID = 1;
            /// <summary>Six-digit model code, e.g. "606011"; empty until a model is chosen.</summary>
            public static string deviceModel = string.Empty;
        }

        public static class sorguSettings
        {
            /// <summary>Pause between polls in milliseconds.</summary>
            public static int sorguStep;
            /// <summary>Cuts the pause between polls short.</summary>
            public static bool sorguDurdur;
        }

        /// <summary>
        /// Registers where each layout keeps its model code (INFO2 + 2 for the 606061 group,
        /// INFO2 + 4 for the others), tried in this order by deviceWindow.
        /// </summary>
        public enum MODEL_ADRESLERI
        {
            MODEL_1XXR = 194,
            MODEL_218R = 2276,
            MODEL_211R = 2282,
            MODEL_231R = 2300,
            MODEL_212R = 2328,
            MODEL_232R = 2346
        }
    }
}
