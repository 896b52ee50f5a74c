/*
 * Talks Modbus RTU over a serial port: it opens and closes the port, builds request frames, and
 * reads back fixed-length replies checked with the Modbus CRC-16. Each public operation first runs
 * on the constructing thread's dispatcher to read that thread's UI culture and load the matching
 * "PowersaveII.lang.<two-letter code>" resources. It then writes a localized message into
 * modbusStatus and a DarkGreen or DarkRed brush into statusColor, so callers read both fields
 * after every call. The three Send methods build a frame, write it, read a reply of known size,
 * and unpack register words big-endian.
 */
using System;
using System.Text;
using System.Windows;
using System.IO.Ports;

using System.Threading;
using System.Resources;
using System.Reflection;
using System.Globalization;
using System.Windows.Threading;
using System.Reflection.Emit;
using System.Windows.Media;

namespace PowersaveII
{
    public class Modbus : ModbusTCP
    {
        #region instances
        /// <summary>
        /// Localized text describing the outcome of the latest Open, Close or Send call; it is
        /// overwritten on every path, success or failure.
        /// </summary>
        public string modbusStatus;
        /// <summary>
        /// DarkGreen after a successful call and DarkRed after any failure, set together with
        /// modbusStatus.
        /// </summary>
        public Brush statusColor;

        CultureInfo ci;
        ResourceManager rm;
        /// <summary>
        /// Shared by every method; Open configures it and the Send methods require it to be open.
        /// </summary>
        public SerialPort sp = new SerialPort();
        Assembly asm = Assembly.Load("PowersaveII");

        /// <summary>
        /// Captured when the object is constructed, so the culture lookups below always run on the
        /// constructing thread, even when methods are called from a worker thread.
        /// </summary>
        Dispatcher uiDispatcher = Dispatcher.CurrentDispatcher;
        #endregion

        public Modbus()
        {
        }

        ~Modbus()
        {
        }

        /// <summary>
        /// Applies the name, baud rate, parity and one timeout (used for both reads and writes)
        /// only when the port is closed, and returns true if SerialPort.Open succeeds.
        /// </summary>
        public bool Open(string portName, Int32 BaudRate, Parity Parite, int timeOut = 5000)
        {
            // Refreshes ci and rm on every call, so a UI-language change takes effect on the next
            // operation.
            uiDispatcher.Invoke(new System.Action(() => 
            {
                ci = Thread.CurrentThread.CurrentUICulture;
                rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);
            })
            );

            // If the port is already open, its settings are left untouched and the call reports
            // msgPortOpen3 and returns false.
            if (!sp.IsOpen)
            {
                sp.PortName = portName;
                sp.BaudRate = BaudRate;
                sp.Parity = Parite;
                sp.ReadTimeout = timeOut;
                sp.WriteTimeout = timeOut;

                try
                {
                    sp.Open();
                }
                catch (Exception ex)
                {
                    // For tr-TR the port name goes before the resource text; every other culture
                    // puts it after, followed by the exception message.
                    if (ci.Name == "tr-TR")
                        modbusStatus = portName + rm.GetString("msgPortOpen1", ci) + ": " + ex.Message;
                    else if (ci.Name == "ru-RU")
                        modbusStatus = rm.GetString("msgPortOpen1", ci) + portName + ": " + ex.Message;
                    else if (ci.Name == "es-ES")
                        modbusStatus = rm.GetString("msgPortOpen1", ci) + portName + ": " + ex.Message;
                    else
                        modbusStatus = rm.GetString("msgPortOpen1", ci) + portName + ": " + ex.Message;

                    statusColor = Brushes.DarkRed;
                    return false;
                }

                modbusStatus = portName + rm.GetString("msgPortOpen2", ci);
                statusColor = Brushes.DarkGreen;
                return true;
            }
            else
            {
                modbusStatus = portName + rm.GetString("msgPortOpen3", ci);
                statusColor = Brushes.DarkRed;
                return false;
            }
        }

        /// <summary>
        /// Reports success or failure through the status fields; exception messages are appended
        /// with the same culture-dependent word order as in Open.
        /// </summary>
        public bool Close()
        {
            uiDispatcher.Invoke(new System.Action(() => 
            {
                ci = Thread.CurrentThread.CurrentUICulture;
                rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);
            })
            );

            try
            {
                sp.Close();
            }
            catch (Exception ex)
            {
                if (ci.Name == "tr-TR")
                    modbusStatus = sp.PortName + rm.GetString("msgPortClose1", ci) + ": " + ex.Message;
                else if (ci.Name == "ru-RU")
                    modbusStatus = rm.GetString("msgPortClose1", ci) + sp.PortName + ": " + ex.Message;
                else if (ci.Name == "es-ES")
                    modbusStatus = rm.GetString("msgPortClose1", ci) + sp.PortName + ": " + ex.Message;
                else
                    modbusStatus = rm.GetString("msgPortClose1", ci) + sp.PortName + ": " + ex.Message;
                

                statusColor = Brushes.DarkRed;
                return false;
            }

            modbusStatus = sp.PortName + rm.GetString("msgPortClose2", ci);
            statusColor = Brushes.DarkGreen;
            return true;
        }
                
        /// <summary>
        /// Computes the Modbus CRC-16 (initial value 0xFFFF, reflected polynomial 0xA001) over
        /// every byte except the last two, which are the frame's CRC slot, so the same routine
        /// serves both for building requests and for checking replies.
        /// </summary>
        private void GetCRC(byte[] Mesaj, ref byte[] CRC)
        {
            int n;
            ushort crc = 0xFFFF;
            char bayrak;

            for (n = 0; n < (Mesaj.Length - 2); n++)
            {
                crc = (ushort)(crc ^ (ushort)(Mesaj[n]));
                // Processes the eight bits of this byte: shift right and XOR with 0xA001 whenever
                // the bit shifted out was 1.
                for (int i = 8; i != 0; i--)
                {
                    bayrak = (char)(crc & 0x0001);
                    crc = (ushort)((crc >> 1) & 0x7FFF);
                    if (bayrak == 1)
                    {
                        crc = (ushort)(crc ^ 0xA001);
                    }
                }
            }
            // Stored low byte first in CRC[0], which is the order Modbus RTU puts on the wire.
            CRC[1] = (byte)((crc >> 8) & 0xFF);
            CRC[0] = (byte)((crc >> 0) & 0xFF);
        }

        /// <summary>
        /// Writes the six-byte header of a read request (address, function, start address high/low,
        /// quantity) and appends the CRC in the last two bytes; Mesaj must already be sized to 8.
        /// </summary>
        private void BuildMesaj_DefaultSettings(byte Adres, byte type, ushort start, byte registers, ref byte[] Mesaj)
        {
            byte[] CRC = new byte[2];

            Mesaj[0] = Adres;
            Mesaj[1] = type;
            Mesaj[2] = (byte)(start >> 8);
            Mesaj[3] = (byte)start;
            // Quantity high byte is always 0 because the register count is a single byte.
            Mesaj[4] = 0;
            Mesaj[5] = registers;


            GetCRC(Mesaj, ref CRC);

            Mesaj[Mesaj.Length - 2] = CRC[0];
            Mesaj[Mesaj.Length - 1] = CRC[1];
        }

        /// <summary>
        /// Fills the same header as the read builder but leaves byte 6 onward alone, so the caller
        /// must put the byte count and data in place before calling, or the CRC will not cover
        /// them.
        /// </summary>
        private void BuildMesaj_WriteSettings(byte Adres, byte type, ushort start, byte registers, ref byte[] Mesaj)
        {
            byte[] CRC = new byte[2];

            Mesaj[0] = Adres;
            Mesaj[1] = type;
            Mesaj[2] = (byte)(start >> 8);
            Mesaj[3] = (byte)start;
            Mesaj[4] = 0;
            Mesaj[5] = registers;


            GetCRC(Mesaj, ref CRC);

            Mesaj[Mesaj.Length - 2] = CRC[0];
            Mesaj[Mesaj.Length - 1] = CRC[1];
        }

        /// <summary>
        /// Builds a single-sub-request read-file-record frame into a 12-byte array: header bytes,
        /// file number, record number, record length, then the CRC.
        /// </summary>
        private void BuildMesaj_FileSettings(byte Adres, byte type, ushort fileNumber, ushort start, byte registers, ref byte[] Mesaj)
        {
            byte[] CRC = new byte[2];

            Mesaj[0] = Adres;
            Mesaj[1] = type;

            // Byte count of the one seven-byte sub-request, followed by reference type 6, as the
            // Modbus read-file-record request lays out.
            Mesaj[2] = 7;
            Mesaj[3] = 6;
            Mesaj[4] = (byte)(fileNumber >> 8);
            Mesaj[5] = (byte)fileNumber;

            Mesaj[6] = (byte)(start >> 8);
            Mesaj[7] = (byte)start;

            Mesaj[8] = 0;
            Mesaj[9] = registers;


            GetCRC(Mesaj, ref CRC);

            Mesaj[Mesaj.Length - 2] = CRC[0];
            Mesaj[Mesaj.Length - 1] = CRC[1];
        }

        /// <summary>
        /// True when the last two bytes of the reply match a CRC recomputed over all the bytes
        /// before them.
        /// </summary>
        private bool CheckResponse(byte[] response)
        {
            byte[] crc = new byte[2];
            GetCRC(response, ref crc);

            if((crc[0] == response[response.Length - 2]) && (crc[1] == response[response.Length - 1]))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Blocks until exactly response.Length bytes arrive; a failed or timed-out ReadByte
        /// throws, and that exception reaches the calling Send method's catch.
        /// </summary>
        private void GetResponse(ref byte[] response)
        {
            for (int i = 0; i < response.Length; i++)
            {
                response[i] = (byte)sp.ReadByte();
            }
        }

        /// <summary>
        /// Writes registers words with function 16 and expects the 8-byte echo reply; values must
        /// hold at least registers entries.
        /// </summary>
        public bool SendFc16(byte Adres, ushort start, byte registers, ushort[] values)
        {
            uiDispatcher.Invoke(new System.Action(() => 
            {
                ci = Thread.CurrentThread.CurrentUICulture;
                rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);
            })
            );

            if (sp.IsOpen)
            {
                // Clears stale bytes so the fixed-length read that follows lines up with this
                // request's reply.
                sp.DiscardOutBuffer();
                sp.DiscardInBuffer();

                // Layout is 7 header bytes, two bytes per register, and 2 CRC bytes; for example,
                // 3 registers give 15 bytes, with data in 7..12 and the CRC in 13 and 14.
                byte[] Mesaj = new byte[9 + 2 * registers];
                byte[] response = new byte[8];

                Mesaj[6] = (byte)(registers * 2);

                for (int i = 0; i < registers; i++)
                {
                    // Each value is stored big-endian, high byte first.
                    Mesaj[7 + 2 * i] = (byte)(values[i] >> 8);
                    Mesaj[8 + 2 * i] = (byte)(values[i] >> 0);
                }

                // Must run after the data loop so that the CRC covers the filled payload.
                BuildMesaj_WriteSettings(Adres, 16, start, registers, ref Mesaj);

                try
                {
                    sp.Write(Mesaj, 0, Mesaj.Length);
                    
                    // For the SAVE_CONFIG and SAVE_RESET start addresses, waits 500 ms after
                    // writing and before reading the reply.
                    if(start == OzelDurumlar.Sabitler.SAVE_CONFIG || start == OzelDurumlar.Sabitler.SAVE_RESET)
                        Thread.Sleep(500);
                    
                    GetResponse(ref response);
                }
                catch (Exception ex)
                {
                    modbusStatus = rm.GetString("msgModbusWrite1", ci) + ex.Message;
                    statusColor = Brushes.DarkRed;
                    return false;
                }

                // Only the CRC is checked; the echoed address and quantity are not compared with
                // the request.
                if (CheckResponse(response))
                {
                    modbusStatus = rm.GetString("msgModbusWrite2", ci);
                    statusColor = Brushes.DarkGreen;
                    return true;
                }
                else
                {
                    modbusStatus = rm.GetString("msgModbusWrite3", ci);
                    statusColor = Brushes.DarkRed;
                    return false;
                }
            }
            else
            {
                modbusStatus = rm.GetString("msgModbusWrite4", ci);
                statusColor = Brushes.DarkRed;
                return false;
            }
        }

        /// <summary>
        /// Reads registers holding registers with function 3 and, only if the CRC matches, copies
        /// them into values, which must hold at least registers entries.
        /// </summary>
        public bool SendFc3_DefaultSettings(byte Adres, ushort start, byte registers, ref ushort[] values)
        {
            uiDispatcher.Invoke(new System.Action(() => 
            {
                ci = Thread.CurrentThread.CurrentUICulture;
                rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);
            })
            );

            if (sp.IsOpen)
            {
                sp.DiscardOutBuffer();
                sp.DiscardInBuffer();

                byte[] Mesaj = new byte[8];
                // Reply layout: address, function, byte count, two bytes per register, then 2 CRC
                // bytes.
                byte[] response = new byte[(5 + 2 * registers)];

                BuildMesaj_DefaultSettings(Adres, 3, start, registers, ref Mesaj);

                try
                {
                    sp.Write(Mesaj, 0, Mesaj.Length);

                    GetResponse(ref response);
                }
                catch (Exception ex)
                {
                    modbusStatus = rm.GetString("msgModbusRead1", ci) + ex.Message;
                    statusColor = Brushes.DarkRed;
                    return false;
                }

                if (CheckResponse(response))
                {
                    // The loop runs registers times; for example, with 2 registers the reply is 9
                    // bytes, values[0] comes from bytes 3 and 4, and values[1] from bytes 5 and 6.
                    for (int i = 0; i < (response.Length - 5) / 2; i++)
                    {
                        values[i] = ((ushort)response[2 * i + 3]);
                        values[i] <<= 8;
                        values[i] += (ushort)response[2 * i + 4];
                    }
                    modbusStatus = rm.GetString("msgModbusRead2", ci);
                    statusColor = Brushes.DarkGreen;
                    return true;
                }
                else
                {
                    modbusStatus = rm.GetString("msgModbusRead3", ci);
                    statusColor = Brushes.DarkRed;
                    return false;
                }
            }
            else
            {
                modbusStatus = rm.GetString("msgModbusRead4", ci);
                statusColor = Brushes.DarkRed;
                return false;
            }
        }

        /// <summary>
        /// Reads registers words from one file record with function 20 and, only if the CRC
        /// matches, unpacks them into values.
        /// </summary>
        public bool SendFc20_FileSettings(byte Adres, ushort fileNumber, ushort start, byte registers, ref ushort[] values)
        {
            uiDispatcher.Invoke(new System.Action(() => 
            {
                ci = Thread.CurrentThread.CurrentUICulture;
                rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);
            })
            );

            if (sp.IsOpen)
            {
                sp.DiscardOutBuffer();
                sp.DiscardInBuffer();

                byte[] Mesaj = new byte[12];
                // Reply layout: address, function, data length, sub-response length, reference
                // type, then two bytes per register and 2 CRC bytes, which is two bytes longer
                // than a function 3 reply.
                byte[] response = new byte[(5 + 2 * registers + 2)];

                BuildMesaj_FileSettings(Adres, 20, fileNumber, start, registers, ref Mesaj);

                try
                {
                    sp.Write(Mesaj, 0, Mesaj.Length);

                    GetResponse(ref response);
                }
                catch (Exception ex)
                {
                    modbusStatus = rm.GetString("msgModbusRead1", ci) + ex.Message;
                    statusColor = Brushes.DarkRed;
                    return false;
                }

                if (CheckResponse(response))
                {
                    // The offsets are shifted by 2 to skip the sub-response length and reference
                    // type, so data starts at byte 5.
                    for (int i = 0; i < (response.Length - 5 - 2) / 2; i++)
                    {
                        values[i] = ((ushort)response[2 * i + 3 + 2]);
                        values[i] <<= 8;
                        values[i] += (ushort)response[2 * i + 4 + 2];
                    }
                    modbusStatus = rm.GetString("msgModbusRead2", ci);
                    statusColor = Brushes.DarkGreen;
                    return true;
                }
                else
                {
                    modbusStatus = rm.GetString("msgModbusRead3", ci);
                    statusColor = Brushes.DarkRed;
                    return false;
                }
            }
            else
            {
                modbusStatus = rm.GetString("msgModbusRead4", ci);
                statusColor = Brushes.DarkRed;
                return false;
            }
        }
    }
}
