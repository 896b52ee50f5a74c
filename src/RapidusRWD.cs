/*
 * Reads and writes device settings over Modbus, by TCP or by serial port as chosen by
 * Data.tcpSettings.cnnTCP, and turns the 16-bit registers it gets back into float, uint, double
 * and character values. These are stored in public dictionaries keyed by 40001-style address
 * strings, or in two file arrays. On TCP, each request is repeated until it succeeds or
 * SORGU_BEKLEME_SURESI milliseconds pass; on serial it is sent once; modbusStatus and statusColor
 * report each outcome. Reads land in the shared values buffer and are decoded from there, so
 * callers must read a dictionary after its matching Read call and before the next one clears it.
 * Numeric writes send a 32-bit value as two registers, high word first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;

namespace PowersaveII
{
    public class RapidusRWD:Modbus
    {
        /// <summary>
        /// Time limit in milliseconds, compared with sw.ElapsedMilliseconds, after which a TCP
        /// retry loop gives up; 10000 is ten seconds. Serial requests are sent once and do not use
        /// it.
        /// </summary>
        private const long SORGU_BEKLEME_SURESI = 10000;

        /// <summary>
        /// float sayılarımızı tutuğumuz değişken
        /// </summary>
        public Dictionary<string, float> floatRegs = new Dictionary<string, float>(124);

        /// <summary>
        /// uint sayılarını tutuğumuz değişken
        /// </summary>
        public Dictionary<string, uint> intRegs = new Dictionary<string, uint>(124);

        /// <summary>
        /// double sayılarımızı tutuğumuz değişken
        /// </summary>
        public Dictionary<string, double> doubleRegs = new Dictionary<string, double>(124);

        /// <summary>
        /// string sayılarımızı tutuğumuz değişken
        /// </summary>
        public Dictionary<string, string> stringRegs = new Dictionary<string, string>(124);

        /// <summary>
        /// Shared timer for all TCP retry loops. Each loop calls Start before retrying and Reset,
        /// which stops and zeroes it, on both the success and timeout exits, so the next loop
        /// measures from zero.
        /// </summary>
        private readonly Stopwatch sw = new Stopwatch();
        /// <summary>
        /// Belirlenen aralıktaki saptamaları okur
        /// </summary>
        /// <param name="recordCount">okunacak kayıt sayısı</param>
        /// <param name="startAdres">başlangıç adresi</param>
        /// <returns></returns>
        public bool ReadDefaultSettings(ushort startAdres, byte recordCount)
        {
            // Both dictionaries are emptied before the request, so after a failed read they stay
            // empty; Utils.YardimciCikisKontrol relies on this.
            floatRegs.Clear();
            intRegs.Clear();
            values = new ushort[recordCount];
            byte[] btemp = new byte[4];
            // Index 0 is left unused and pairs are stored from index 1, so the array needs
            // recordCount/2 + 1 slots; for recordCount 4 that is 3.
            uint[] tempArray = new uint[recordCount / 2 + 1];
            int arrayIndex = 1;
            int index = 1;
            if (Data.tcpSettings.cnnTCP)
            {
                ushort transID = 1;
                sw.Start();
                // The TCP path retries until the read succeeds, or fails like the serial one once
                // SORGU_BEKLEME_SURESI passes.
                while(!ReadHoldingRegister(transID, Data.tcpSettings.slaveID_tcp, startAdres, recordCount, ref values))
                {
                    if (sw.ElapsedMilliseconds > SORGU_BEKLEME_SURESI)
                    {
                        sw.Reset();
                        modbusStatus = statusOk0x;
                        statusColor = System.Windows.Media.Brushes.Red;
                        return false;
                    }
                }
                sw.Reset();
            }
            else
            {
                // The serial read gets one attempt and no timer.
                if (!SendFc3_DefaultSettings(Data.portSettings.slaveID, startAdres, recordCount, ref values))
                {
                    modbusStatus = statusOk0x;
                    statusColor = System.Windows.Media.Brushes.Red;
                    return false;
                }
            }
            for (int i = 0; i < recordCount; i += 2)
            {
                // Two registers form one 32-bit value with the first as the high word: 0x3F80 and
                // 0x0000 give 0x3F800000.
                tempArray[arrayIndex] = ((uint)values[i]) << 16 | (values[i + 1]);
                arrayIndex++;
            }

            for (int i = 1; i < tempArray.Length; i++)
            {
                // GetBytes and ToSingle both use the host byte order, so the float has exactly the
                // bit pattern of the uint; 0x3F800000 reads as 1.0f.
                btemp = BitConverter.GetBytes(tempArray[i]);

                // Pair k is keyed 40000 + startAdres + 2k - 1, so startAdres 10 with 4 registers
                // gives keys 40011 and 40013, the first matching Utils.strAdres(10). intRegs gets
                // the raw uint under the same key.
                floatRegs.Add((40000 + startAdres + index).ToString(), BitConverter.ToSingle(btemp, 0));

                intRegs.Add((40000 + startAdres + index).ToString(), tempArray[i]);
                index += 2;
            }

            modbusStatus = statusOk00;
            statusColor = System.Windows.Media.Brushes.Green;

            return true;
        }

        /// <summary>
        /// Belirlenen aralıktaki saptamaları okur
        /// </summary>
        /// <param name="recordCount">okunacak kayıt sayısı</param>
        /// <param name="startAdres">başlangıç adresi</param>
        /// <returns></returns>
        public bool ReadDefaultSettingsDouble(ushort startAdres, byte recordCount)
        {
            doubleRegs.Clear();
            values = new ushort[recordCount];
            byte[] btemp = new byte[4];
            byte[] temp = new byte[4];

            // Each double takes four registers, so recordCount/4 entries are filled from index 1
            // and index 0 stays unused.
            uint[] tempArray = new uint[recordCount / 4 + 1];
            uint[] tempArray2 = new uint[recordCount / 4 + 1];
            int index = 1;
            int index2 = 1;
            int index3 = 1;
            int index4 = 1;
            if (Data.tcpSettings.cnnTCP)
            {
                ushort transID = 2;
                sw.Start();
                while (!ReadHoldingRegister(transID, Data.tcpSettings.slaveID_tcp, startAdres, recordCount, ref values))
                {
                    if (sw.ElapsedMilliseconds > SORGU_BEKLEME_SURESI)
                    {
                        sw.Reset();
                        modbusStatus = statusOk0x;
                        statusColor = System.Windows.Media.Brushes.Red;
                        return false;
                    }
                }
                sw.Reset();
            }
            else
            {
                if (!SendFc3_DefaultSettings(Data.portSettings.slaveID, startAdres, recordCount, ref values))
                {
                    modbusStatus = statusOk0x;
                    statusColor = System.Windows.Media.Brushes.Red;
                    return false;
                }
            }


            // tempArray holds the low half of each double, words 2 and 3 of every group of four.
            for (int i = 2; i < recordCount; i += 4)
            {
                tempArray[index] = ((uint)values[i]) << 16 | (values[i + 1]);
                index++;
            }

            // tempArray2 holds the high half, words 0 and 1 of each group.
            for (int i = 0; i < recordCount; i += 4)
            {
                tempArray2[index2] = ((uint)values[i]) << 16 | (values[i + 1]);
                index2++;
            }

            for (int i = 0; i < recordCount; i += 4)
            {
                btemp = BitConverter.GetBytes(tempArray[index3]);
                temp = BitConverter.GetBytes(tempArray2[index3]);

                // Low-half bytes go first and high-half bytes after, which on a little-endian host
                // makes words 0 to 3 of a group run from most to least significant; registers
                // 0x3FF0, 0, 0, 0 give 1.0.
                byte[] bc = new byte[btemp.Length + temp.Length];

                Buffer.BlockCopy(btemp, 0, bc, 0, btemp.Length);
                Buffer.BlockCopy(temp, 0, bc, btemp.Length, temp.Length);
                // Keys step by four: startAdres 0 with 8 registers gives 40001 and 40005.
                doubleRegs.Add((40000 + startAdres + index4).ToString(), BitConverter.ToDouble(bc, 0));
                index3++;
                index4 += 4;
            }

            modbusStatus = statusOk00;
            statusColor = System.Windows.Media.Brushes.Green;

            return true;
        }

        /// <summary>
        /// Belirlenen aralıktaki saptamaları okur
        /// </summary>
        /// <param name="recordCount">okunacak kayıt sayısı</param>
        /// <param name="startAdres">başlangıç adresi</param>
        /// <returns></returns>
        public bool ReadDefaultSettingsString(ushort startAdres, byte recordCount)
        {
            stringRegs.Clear();
            values = new ushort[recordCount*2];

            byte[] btemp = new byte[2];

            int index = 0;
            if (Data.tcpSettings.cnnTCP)
            {
                ushort transID = 3;
                sw.Start();
                while (!ReadHoldingRegister(transID, Data.tcpSettings.slaveID_tcp, startAdres, recordCount, ref values))
                {
                    if (sw.ElapsedMilliseconds > SORGU_BEKLEME_SURESI)
                    {
                        sw.Reset();
                        modbusStatus = statusOk0x;
                        statusColor = System.Windows.Media.Brushes.Red;
                        return false;
                    }
                }
                sw.Reset();
            }
            else
            {
                if (!SendFc3_DefaultSettings(Data.portSettings.slaveID, startAdres, recordCount, ref values))
                {
                    modbusStatus = statusOk0x;
                    statusColor = System.Windows.Media.Brushes.Red;
                    return false;
                }
            }
            // Each register holds two characters, high byte first. Registers equal to zero are
            // skipped without advancing index, so keys stay consecutive and stop matching register
            // addresses after a zero register.
            for (int i = 0; i < recordCount; i++)
            {
                if (values[i] != 0)
                {
                    btemp = BitConverter.GetBytes(values[i]);
                    // On a little-endian host, reversing puts the high byte in btemp[0].
                    Array.Reverse(btemp);

                    // Each byte goes through X2 hex and ConvertAscii back to one character, and a
                    // zero byte becomes an empty string; register 0x4142 stores A and B under two
                    // consecutive keys starting at 40000 + startAdres.
                    stringRegs.Add((40000 + startAdres + index).ToString(), Utils.ConvertAscii(btemp[0].ToString("X2")));
                    stringRegs.Add((40000 + startAdres + index + 1).ToString(), Utils.ConvertAscii(btemp[1].ToString("X2")));
                    index += 2;
                }
            }

            modbusStatus = statusOk00;
            statusColor = System.Windows.Media.Brushes.Green;

            return true;
        }
        /// <summary>
        /// cihaza kayıt yazma
        /// </summary>
        /// <param name="setAdres">yazılmak istenen adres</param>
        /// <param name="val">adrese yazılacak değer</param>
        /// <returns></returns>
        public bool WriteRegisters(ushort setAdres, uint val)
        {
            // The serial path sends val as two registers, high word first: 0x00010002 becomes
            // 0x0001 and 0x0002.
            var temp = new ushort[2];
            temp[0] = (ushort)(val >> 16);
            temp[1] = (ushort)(val); 
            if (Data.tcpSettings.cnnTCP)
            {
                // The TCP path sends the same value as four bytes. On a little-endian host the
                // reverse makes them big-endian, 00 01 00 02 for the example above, matching the
                // register order of the serial path.
                var buffer = BitConverter.GetBytes(val);
                Array.Reverse(buffer);
                ushort transID = 4;
                sw.Start();
                while (!WriteMultipleRegister(transID, Data.tcpSettings.slaveID_tcp, setAdres, buffer))
                {
                    if (sw.ElapsedMilliseconds > SORGU_BEKLEME_SURESI)
                    {
                        sw.Reset();
                        modbusStatus = statusOk0x;
                        statusColor = System.Windows.Media.Brushes.Red;
                        return false;
                    }
                }
                sw.Reset();
            }
            else
            {
                // 0x02 is the number of registers written.
                if (!SendFc16(Data.portSettings.slaveID, setAdres, 0x02, temp))
                {
                    modbusStatus = statusOk0x;
                    statusColor = System.Windows.Media.Brushes.Red;
                    return false;
                }
            }
            // statusOk10 marks a successful write, where reads report statusOk00.
            modbusStatus = statusOk10;
            statusColor = System.Windows.Media.Brushes.Green;
            return true;
        }

        /// <summary>
        /// Cihaza yazı yazmak icin
        /// </summary>
        /// <param name="setAdres">Yazılmak istenen Adres</param>
        /// <param name="val">String olarak yazmak istenen deger</param>
        /// <returns></returns>
        public bool WriteRegistersString(ushort setAdres, string val)
        {
            // Leading and trailing spaces are not written.
            val = val.Trim();
            // temp holds twelve registers, 24 bytes of text. Unused registers stay zero and are
            // sent as well.
            var temp = new ushort[12];
            byte[] b = new byte[val.Length];
            int index = 0;
            // ConvertHex then StringToByteArray turns the text into its UTF-8 bytes; for ASCII
            // text b has one byte per character.
            string hex = Utils.ConvertHex(val);

            b = Utils.StringToByteArray(hex);
            // Bytes are packed two per register, first byte high: for ABC the first register is
            // 0x4142, and the odd last byte 0x43 then goes into the high half of 0x4300.
            for (int i = 0; i < val.Length - 1; i += 2)
            {
                temp[index] = (ushort)((b[i] << 8) | b[i + 1]);
                index++;
            }
            if (val.Length % 2 == 1)
            {
                temp[index] = (ushort)((b[val.Length - 1] << 8));
            }
            if (Data.tcpSettings.cnnTCP)
            {
                // TCP sends the same bytes as a zero-padded 24-byte block, matching the twelve
                // registers of the serial path.
                var buffer = new byte[24];
                Buffer.BlockCopy(b, 0, buffer, 0, b.Length);
                ushort transID = 5;
                sw.Start();
                while (!WriteMultipleRegister(transID, Data.tcpSettings.slaveID_tcp, setAdres, buffer))
                {
                    if (sw.ElapsedMilliseconds > SORGU_BEKLEME_SURESI)
                    {
                        sw.Reset();
                        modbusStatus = statusOk0x;
                        statusColor = System.Windows.Media.Brushes.Red;
                        return false;
                    }
                }
                sw.Reset();
            }
            else
            {
                // 0x0C writes all twelve registers, so a shorter text is followed by zero
                // registers.
                if (!SendFc16(Data.portSettings.slaveID, setAdres, 0x0C, temp))
                {
                    modbusStatus = statusOk0x;
                    statusColor = System.Windows.Media.Brushes.Red;
                    return false;
                }
            }
            modbusStatus = statusOk10;
            statusColor = System.Windows.Media.Brushes.Green;
            return true;
        }
        /// <summary>
        /// Ayarları Kaydet
        /// </summary>
        /// <returns></returns>
        public bool SaveSettingsAndReset()
        {
            // Writes the 32-bit value 1 to SAVE_CONFIG: registers 0x0000 and 0x0001 on serial,
            // bytes 00 00 00 01 on TCP.
            var SAVE_SEQ = new ushort[2];
            SAVE_SEQ[0] = 0x0000;
            SAVE_SEQ[1] = 0x0001;
            if (Data.tcpSettings.cnnTCP)
            {
                var buffer = new byte[4];
                buffer[0] = 0x00;
                buffer[1] = 0x00;
                buffer[2] = 0x00;
                buffer[3] = 0x01;
                ushort transId = 6;
                sw.Start();
                while (!WriteMultipleRegister(transId, Data.tcpSettings.slaveID_tcp, OzelDurumlar.Sabitler.SAVE_CONFIG, buffer))
                {
                    if (sw.ElapsedMilliseconds > SORGU_BEKLEME_SURESI)
                    {
                        sw.Reset();
                        modbusStatus = statusOk0x;
                        statusColor = System.Windows.Media.Brushes.Red;
                        return false;
                    }
                }
                sw.Reset();
            }
            else
            {
                if (!SendFc16(Data.portSettings.slaveID, OzelDurumlar.Sabitler.SAVE_CONFIG, 0x02, SAVE_SEQ))
                {
                    modbusStatus = statusOk0x;
                    statusColor = System.Windows.Media.Brushes.Red;
                    return false;
                }
            }
            modbusStatus = statusOk10;
            statusColor = System.Windows.Media.Brushes.Green;
            return true;
        }
        /// <summary>
        /// Maksimum aralık degerlerini Kaydeder
        /// </summary>
        /// <returns></returns>
        public bool ResetValues(ushort setAdres, uint val)
        {
            // Sends val exactly as WriteRegisters does, under TCP transaction ID 7.
            var temp = new ushort[2];
            temp[0] = (ushort)(val >> 16);
            temp[1] = (ushort)(val);

            if (Data.tcpSettings.cnnTCP)
            {
                // Big-endian, as in WriteRegisters.
                var buffer = BitConverter.GetBytes(val);
                Array.Reverse(buffer);

                ushort transId = 7;
                sw.Start();
                while (!WriteMultipleRegister(transId, Data.tcpSettings.slaveID_tcp, setAdres, buffer))
                {
                    if (sw.ElapsedMilliseconds > SORGU_BEKLEME_SURESI)
                    {
                        sw.Reset();
                        modbusStatus = statusOk0x;
                        statusColor = System.Windows.Media.Brushes.Red;
                        return false;
                    }
                }
                sw.Reset();
            }
            else
            {
                if (!SendFc16(Data.portSettings.slaveID, setAdres, 0x02, temp))
                {
                    modbusStatus = statusOk0x;
                    statusColor = System.Windows.Media.Brushes.Red;
                    return false;
                }
            }
            modbusStatus = statusOk10;
            statusColor = System.Windows.Media.Brushes.Green;
            return true;
        }
        /// <summary>
        /// Fabrika Degerlerini yüklemek ve Kaydetmek için
        /// </summary>
        /// <param name="returnFactorySettings">Resetlenip Resetlenmediği</param>
        /// <returns></returns>
        public bool ResetSave(bool returnFactorySettings)
        {
            // Only false triggers a write, of the value 1 to SAVE_RESET. True returns true at once
            // without contacting the device or changing the status fields.
            if (!returnFactorySettings)
            {
                var RESET_SEQ = new ushort[2];
                RESET_SEQ[0] = 0x0000;
                RESET_SEQ[1] = 0x0001;

                if (Data.tcpSettings.cnnTCP)
                {
                    var buffer = new byte[4];
                    buffer[0] = 0x00;
                    buffer[1] = 0x00;
                    buffer[2] = 0x00;
                    buffer[3] = 0x01;
                    ushort transId = 8;
                    sw.Start();
                    while (!WriteMultipleRegister(transId, Data.tcpSettings.slaveID_tcp, OzelDurumlar.Sabitler.SAVE_RESET, buffer))
                    {
                        if (sw.ElapsedMilliseconds > SORGU_BEKLEME_SURESI)
                        {
                            sw.Reset();
                            modbusStatus = statusOk0x;
                            statusColor = System.Windows.Media.Brushes.Red;
                            return false;
                        }
                    }
                    sw.Reset();
                }
                else
                {
                    if (!SendFc16(Data.portSettings.slaveID, OzelDurumlar.Sabitler.SAVE_RESET, 0x02, RESET_SEQ))
                    {
                        modbusStatus = statusOk0x;
                        statusColor = System.Windows.Media.Brushes.Red;
                        return false;
                    }
                }
                modbusStatus = statusOk10;
                statusColor = System.Windows.Media.Brushes.Green;
            }
            return true;
        }
        /// <summary>
        /// Ayar Korumasını Okumak için
        /// </summary>
        /// <param name="val">Ayar Korumasından gelen deger</param>
        /// <returns></returns>
        public bool AyarKorumaOku(ref ushort val)
        {
            // Reads two registers at AYAR_KORUMASI_ADRESI; the value is the second, low word, and
            // the first is dropped.
            var password = new ushort[2];
            if (Data.tcpSettings.cnnTCP)
            {
                ushort transId = 4;
                sw.Start();
                while(!ReadHoldingRegister(transId, Data.tcpSettings.slaveID_tcp, OzelDurumlar.Sabitler.AYAR_KORUMASI_ADRESI, 2, ref password))
                {
                    if (sw.ElapsedMilliseconds > SORGU_BEKLEME_SURESI)
                    {
                        sw.Reset();
                        modbusStatus = statusOk0x;
                        statusColor = System.Windows.Media.Brushes.Red;
                        return false;
                    }
                }
                sw.Reset();
                val = password[1];
            }
            else
            {
                if (!SendFc3_DefaultSettings(Data.portSettings.slaveID, OzelDurumlar.Sabitler.AYAR_KORUMASI_ADRESI, 2, ref password))
                {
                    modbusStatus = statusOk0x;
                    statusColor = System.Windows.Media.Brushes.Red;
                    // On a failed serial read val still receives password[1], which is zero unless
                    // the call filled it; a TCP timeout leaves val unchanged.
                    val = password[1];
                    return false;
                }
                val = password[1];
            }
            modbusStatus = statusOk00;
            statusColor = System.Windows.Media.Brushes.Green;

            return true;
        }

        /// <summary>
        /// Ayar Korumasını Aktifleştirmek/Pasifleştirmek için
        /// </summary>
        /// <param name="sifre">açılmak/kapatılmak istenen deger</param>
        /// <returns></returns>
        public bool AyarKorumaYaz(ushort sifre)
        {
            // The value goes in the low word with a zero high word, the register AyarKorumaOku
            // reads back.
            var temp = new ushort[2];
            temp[0] = 0;
            temp[1] = sifre;

            if (Data.tcpSettings.cnnTCP)
            {
                // Joins the two words into one uint so it can be sent as four bytes, big-endian on
                // a little-endian host: sifre 0x1234 gives 00 00 12 34.
                uint sonuc = ((uint)temp[0]) << 16 | (temp[1]);
                var buffer = BitConverter.GetBytes(sonuc);
                Array.Reverse(buffer);
                ushort transID = 5;
                sw.Start();
                while (!WriteMultipleRegister(transID, Data.tcpSettings.slaveID_tcp, OzelDurumlar.Sabitler.AYAR_KORUMASI_ADRESI, buffer))
                {
                    if (sw.ElapsedMilliseconds > SORGU_BEKLEME_SURESI)
                    {
                        sw.Reset();
                        modbusStatus = statusOk0x;
                        statusColor = System.Windows.Media.Brushes.Red;
                        return false;
                    }
                }
                sw.Reset();
            }
            else
            {
                if (!SendFc16(Data.portSettings.slaveID, OzelDurumlar.Sabitler.AYAR_KORUMASI_ADRESI, 0x02, temp))
                {
                    modbusStatus = statusOk0x;
                    statusColor = System.Windows.Media.Brushes.Red;
                    return false;
                }
            }
            modbusStatus = statusOk10;
            statusColor = System.Windows.Media.Brushes.Green;
            return true;
        }
        /// <summary>
        /// Indexed [fileNumber, odd offset]. ReadFileSettings writes into both arrays but does not
        /// create them, so they must be allocated, large enough for the file numbers and offsets
        /// used, before it is called.
        /// </summary>
        public float[,] floatFileRegisters;
        public uint[,] intFileRegisters;
        /// <summary>
        /// Raw register buffer that each read method replaces with a new array before its request
        /// and decodes afterwards; its contents belong to the last read.
        /// </summary>
        public ushort[] values;

        /// <summary>
        /// Grafik rengi ayarlarını okur
        /// </summary>
        /// <param name="fileNumber">hangi grafik</param>
        /// <param name="recordCount">okunacak kayıt sayısı</param>
        /// <param name="startAdres">başlangıç adresi</param>
        /// <returns></returns>
        public bool ReadFileSettings(ushort fileNumber, ushort startAdres, byte recordCount)
        {
            values = new ushort[recordCount];
            byte[] btemp = new byte[4];
            // Sized recordCount + 1, more than the recordCount/2 pairs filled from index 1; the
            // remaining entries stay zero.
            uint[] tempArray = new uint[recordCount + 1];

            int arrayIndex = 1;
            int index = 1;

            if (Data.tcpSettings.cnnTCP)
            {
                ushort transID = 9;
                sw.Start();
                while (!ReadFileRecords(transID, Data.tcpSettings.slaveID_tcp, fileNumber, startAdres, recordCount, ref values))
                {
                    if (sw.ElapsedMilliseconds > SORGU_BEKLEME_SURESI)
                    {
                        sw.Reset();
                        modbusStatus = statusOk0x;
                        statusColor = System.Windows.Media.Brushes.Red;
                        return false;
                    }
                }
                sw.Reset();
            }
            else
            {
                if (!SendFc20_FileSettings(Data.portSettings.slaveID, fileNumber, startAdres, recordCount, ref values))
                {
                    modbusStatus = statusOk0x;
                    statusColor = System.Windows.Media.Brushes.Red;
                    return false;
                }
            }

            // Pairs registers into 32-bit values, first register high, as in ReadDefaultSettings.
            for (int i = 0; i < recordCount; i += 2)
            {
                tempArray[arrayIndex] = ((uint)(values[i])) << 16 | ((values[i + 1]) & 0xFFFFu);
                arrayIndex++;
            }
            // Copies tempArray[1] through tempArray[recordCount - 1] into columns 1, 3, 5 and
            // onward: recordCount 4 writes columns 1, 3 and 5, the last from a zero entry. The
            // float and uint forms share each column.
            for (int i = 1; i < recordCount; i++)
            {
                btemp = BitConverter.GetBytes(tempArray[i]);
                floatFileRegisters[fileNumber, index] = BitConverter.ToSingle(btemp, 0);
                intFileRegisters[fileNumber, index] = tempArray[i];
                index += 2;
            }

            modbusStatus = statusOk00;
            statusColor = System.Windows.Media.Brushes.Green;

            return true;
        }
    }
}
