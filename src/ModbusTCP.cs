using System;
using System.IO;
using System.Net.Sockets;

namespace PowersaveII
{
    /// <summary>
    /// Modbus TCP client under Modbus and RapidusRWD: holding-register read (FC3), multiple
    /// register write (FC16) and file-record read (FC20, reference type 6). A failed request
    /// returns false (a failed read leaves values as they were) and raises OnException with the
    /// device's exception code, or with 20 for a short reply, 253 when not connected, 254 when
    /// the link was lost and 255 on a response timeout. Uses no WPF type.
    /// </summary>
    public class ModbusTCP
    {
        public delegate void ExceptionData(ushort id, byte unit, byte function, byte exception);
        public event ExceptionData OnException;

        public const byte excInsufficientBytesReceived = 20;
        public const byte excExceptionNotConnected = 253;
        public const byte excExceptionConnectionLost = 254;
        public const byte excExceptionTimeout = 255;

        /// <summary>Texts RapidusRWD copies into modbusStatus.</summary>
        public string statusOk00 = "Read OK";
        public string statusOk10 = "Write OK";
        public string statusOk0x = "Request failed";

        /// <summary>Response timeout in milliseconds.</summary>
        public ushort timeout = 1000;

        private TcpClient client;
        private NetworkStream stream;
        private readonly object kilit = new object();
        /// <summary>Transaction id of the last request on the wire.</summary>
        private ushort sira;

        public bool connected
        {
            get { return client != null && client.Connected; }
        }

        /// <summary>
        /// Opens the link, waiting at most connectTimeout ms; throws when it cannot be opened.
        /// </summary>
        public void connect(string ip, ushort port, bool no_sync_connection, ushort connectTimeout)
        {
            disconnect();
            TcpClient yeni = new TcpClient();
            IAsyncResult sonuc = yeni.BeginConnect(ip, port, null, null);
            if (!sonuc.AsyncWaitHandle.WaitOne(connectTimeout) || !yeni.Connected)
            {
                yeni.Close();
                throw new IOException("No connection to " + ip + ":" + port);
            }
            yeni.EndConnect(sonuc);
            yeni.NoDelay = true;
            client = yeni;
            stream = client.GetStream();
        }

        public void disconnect()
        {
            if (client != null)
            {
                client.Close();
                client = null;
                stream = null;
            }
        }

        public bool ReadHoldingRegister(ushort id, byte unit, ushort startAddress, ushort numInputs, ref ushort[] values)
        {
            byte[] pdu = { 3, (byte)(startAddress >> 8), (byte)startAddress, (byte)(numInputs >> 8), (byte)numInputs };
            return Oku(id, unit, pdu, 2, numInputs, ref values);
        }

        /// <summary>values holds big-endian register bytes, two per register.</summary>
        public bool WriteMultipleRegister(ushort id, byte unit, ushort startAddress, byte[] values)
        {
            int adet = values.Length / 2;
            byte[] pdu = new byte[6 + values.Length];
            pdu[0] = 16;
            pdu[1] = (byte)(startAddress >> 8);
            pdu[2] = (byte)startAddress;
            pdu[3] = (byte)(adet >> 8);
            pdu[4] = (byte)adet;
            pdu[5] = (byte)values.Length;
            Array.Copy(values, 0, pdu, 6, values.Length);
            return Gonder(id, unit, pdu, 5) != null;
        }

        /// <summary>Reads numRecords registers of one file from record startAddress on.</summary>
        public bool ReadFileRecords(ushort id, byte unit, ushort fileNumber, ushort startAddress, ushort numRecords, ref ushort[] values)
        {
            byte[] pdu = { 20, 7, 6, (byte)(fileNumber >> 8), (byte)fileNumber, (byte)(startAddress >> 8), (byte)startAddress, (byte)(numRecords >> 8), (byte)numRecords };
            return Oku(id, unit, pdu, 4, numRecords, ref values);
        }

        /// <summary>The register words start at offset ilkVeri of the reply's PDU.</summary>
        private bool Oku(ushort id, byte unit, byte[] pdu, int ilkVeri, ushort adet, ref ushort[] values)
        {
            if (adet == 0)
            {
                values = new ushort[0];
                return true;
            }
            byte[] cevap = Gonder(id, unit, pdu, ilkVeri + adet * 2);
            if (cevap == null)
                return false;
            values = new ushort[adet];
            for (int i = 0; i < adet; i++)
                values[i] = (ushort)(cevap[ilkVeri + 2 * i] << 8 | cevap[ilkVeri + 2 * i + 1]);
            return true;
        }

        /// <summary>
        /// Sends one request and returns the reply's PDU, or null after raising OnException.
        /// </summary>
        private byte[] Gonder(ushort id, byte unit, byte[] pdu, int beklenen)
        {
            byte hata;
            lock (kilit)
            {
                if (!connected)
                {
                    hata = excExceptionNotConnected;
                }
                else
                {
                    try
                    {
                        sira++;
                        byte[] istek = new byte[7 + pdu.Length];
                        istek[0] = (byte)(sira >> 8);
                        istek[1] = (byte)sira;
                        istek[4] = (byte)((pdu.Length + 1) >> 8);
                        istek[5] = (byte)(pdu.Length + 1);
                        istek[6] = unit;
                        Array.Copy(pdu, 0, istek, 7, pdu.Length);
                        stream.WriteTimeout = timeout;
                        stream.ReadTimeout = timeout;
                        stream.Write(istek, 0, istek.Length);

                        byte[] baslik, cevapPdu;
                        // The MBAP length counts the unit byte, which is the header's last.
                        // A reply to an earlier request, come after its timeout, is skipped.
                        do
                        {
                            baslik = Al(7);
                            cevapPdu = Al((baslik[4] << 8 | baslik[5]) - 1);
                        } while ((baslik[0] << 8 | baslik[1]) != sira);
                        if (cevapPdu.Length >= 2 && cevapPdu[0] == (pdu[0] | 0x80))
                            hata = cevapPdu[1];
                        else if (cevapPdu.Length < beklenen || cevapPdu[0] != pdu[0])
                            hata = excInsufficientBytesReceived;
                        else
                            return cevapPdu;
                    }
                    catch (IOException ex) when (ex.InnerException is SocketException && ((SocketException)ex.InnerException).SocketErrorCode == SocketError.TimedOut)
                    {
                        hata = excExceptionTimeout;
                    }
                    catch (Exception)
                    {
                        disconnect();
                        hata = excExceptionConnectionLost;
                    }
                }
            }
            OnException?.Invoke(id, unit, pdu[0], hata);
            return null;
        }

        /// <summary>Reads exactly adet bytes; a closed link throws.</summary>
        private byte[] Al(int adet)
        {
            byte[] tampon = new byte[adet];
            int okunan = 0;
            while (okunan < adet)
            {
                int n = stream.Read(tampon, okunan, adet - okunan);
                if (n == 0)
                    throw new EndOfStreamException();
                okunan += n;
            }
            return tampon;
        }
    }
}
