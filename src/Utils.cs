/*
 * Helpers used across the application: hex and ASCII conversion for packing and unpacking string
 * registers, a big-endian byte-to-uint join, and conversion between zero-based register offsets
 * and 40001-style address strings. It also provides two device queries that call
 * RapidusRWD.ReadDefaultSettings and read its result dictionaries, and imports the Win32
 * SetForegroundWindow function.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows;


namespace PowersaveII
{
    class Utils
    {
        /// <summary>
        /// Win32 call that brings the window with the given handle to the front.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern int SetForegroundWindow(int hWnd);

        /// <summary>
        /// Parses hexString two digits at a time and appends each nonzero byte as a character,
        /// dropping zero bytes. An odd length or a non-hex digit throws inside the try, so the
        /// message goes to the console and the result is an empty string.
        /// </summary>
        public static string ConvertAscii(string hexString)
        {
            try
            {
                string ascii = string.Empty;

                for (int i = 0; i < hexString.Length; i += 2)
                {
                    string hs = hexString.Substring(i, 2);
                    uint decval = System.Convert.ToUInt32(hs, 16);
                    if (decval > 0)
                    {
                        char character = System.Convert.ToChar(decval);
                        ascii += character;
                    }
                }

                return ascii;
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); }

            return string.Empty;
        }
        /// <summary>
        /// Returns the UTF-8 bytes of the text as lowercase two-digit hex: AB becomes 4142.
        /// </summary>
        public static string ConvertHex(string asciiString)
        {
            StringBuilder sb = new StringBuilder();
            byte[] byteArray = Encoding.UTF8.GetBytes(asciiString);
            foreach (byte b in byteArray)
            {
                sb.Append(String.Format("{0:x2}", b));
            }
            return sb.ToString();
        }
        /// <summary>
        /// Inverse of ConvertHex, one byte per two digits. An odd length throws on the last pair,
        /// and no exception is caught here.
        /// </summary>
        public static byte[] StringToByteArray(string hex)
        {
            return Enumerable.Range(0, hex.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                             .ToArray();
        }
        /// <summary>
        /// b1 is the most significant byte on any host: 0x00, 0x00, 0x01, 0x02 gives 258.
        /// </summary>
        public static uint ByteToUint(byte b1, byte b2, byte b3, byte b4)
        {
            byte[] tempBytes = new byte[4] { b1, b2, b3, b4 };
            if (BitConverter.IsLittleEndian)
                Array.Reverse(tempBytes);
            return BitConverter.ToUInt32(tempBytes, 0);
        }

        /// <summary>
        /// Reads the firmware version as a float from two registers, returning -1 if the read
        /// fails. A zero reading is retried twice more, three reads in all, and zero is returned if
        /// it persists. With two registers floatRegs has one entry, so ElementAt(0) is that value.
        /// </summary>
        public static float VersiyonGetir(MainWindow mWin)
        {
            int loopCounter = 0;
            float firmwareValue;

            while (true)
            {
                if (!mWin.rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.FIRMWARE_ADRES, 2))
                {
                    return -1;
                }
                if (mWin.rwd.floatRegs == null)
                {
                    return -1;
                }
                firmwareValue = mWin.rwd.floatRegs.ElementAt(0).Value;

                if (firmwareValue == 0.0 && loopCounter < 2)
                {
                    loopCounter++;
                    continue;
                }

                break;
            }

            return firmwareValue;
        }

        /// <summary>
        /// Returns true only when the two registers at YARDIMCI_CIKIS_ADRES hold exactly 1. The
        /// read result is ignored because ReadDefaultSettings empties intRegs before its request,
        /// so after a failed read the Count check returns false.
        /// </summary>
        public static bool YardimciCikisKontrol(MainWindow mWin)
        {
            mWin.rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.YARDIMCI_CIKIS_ADRES, 2);

            if (mWin.rwd.intRegs.Count == 0)
                return false;

            uint rapidusEkran = mWin.rwd.intRegs.ElementAt(0).Value;
            if (rapidusEkran == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns a 40001-style address string into a zero-based register offset: 40011 gives 10.
        /// Addresses below 40001 go negative and wrap on the ushort cast, so 40000 gives 65535;
        /// text that is not an integer throws.
        /// </summary>
        public static ushort shortAdres(string adres)
        {
            int iAdres = Convert.ToInt32(adres);
            int sonuc = iAdres - 40001;
            return (ushort)sonuc;

        }

        /// <summary>
        /// Inverse of shortAdres: 10 gives 40011.
        /// </summary>
        public static string strAdres(ushort adres)
        {
            int iAdres = Convert.ToInt32(adres);
            return (iAdres + 40001).ToString();

        }
    }
}
