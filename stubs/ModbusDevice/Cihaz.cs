// Stand-in for a power-factor controller on Modbus TCP (the device itself is not rebuilt here).
// It keeps 65,536 holding registers and file records in memory, all 0 at start, and answers
// FC3 (read holding registers), FC16 (write multiple registers) and FC20 (read file record,
// reference type 6) from them; any other function gets exception 1 (illegal function), and a
// range outside the registers or records gets exception 2 (illegal data address).
//
// Start: ModbusDevice <address> <port> [preset ...]
//   register=value        a 32-bit value at register and register + 1, high word first
//   file/record=value     the same in file records
// A value with a decimal point is stored as a 32-bit float, any other as an unsigned integer.
// Example: ModbusDevice 127.0.0.1 502 2282=606011 1/0=1700000000 1/2=12.5
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ModbusDevice
{
    public class Cihaz
    {
        /// <summary>Largest record number FC20 may address.</summary>
        private const int SON_KAYIT = 9999;

        private readonly ushort[] registers = new ushort[65536];
        private readonly Dictionary<int, ushort> dosyalar = new Dictionary<int, ushort>();
        private readonly object kilit = new object();
        private TcpListener dinleyici;

        public static void Main(string[] args)
        {
            Cihaz cihaz = new Cihaz();
            for (int i = 2; i < args.Length; i++)
                cihaz.Ayarla(args[i]);
            int port = cihaz.Baslat(IPAddress.Parse(args[0]), int.Parse(args[1]));
            Console.WriteLine("Modbus TCP device stand-in on " + args[0] + ":" + port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Applies one preset, register=value or file/record=value.</summary>
        public void Ayarla(string preset)
        {
            string[] parca = preset.Split('=');
            uint deger = parca[1].Contains(".")
                ? BitConverter.SingleToUInt32Bits(float.Parse(parca[1], CultureInfo.InvariantCulture))
                : uint.Parse(parca[1], CultureInfo.InvariantCulture);
            string[] yer = parca[0].Split('/');
            lock (kilit)
            {
                if (yer.Length == 1)
                {
                    int adres = int.Parse(yer[0]);
                    registers[adres] = (ushort)(deger >> 16);
                    registers[adres + 1] = (ushort)deger;
                }
                else
                {
                    int anahtar = DosyaAnahtari(ushort.Parse(yer[0]), int.Parse(yer[1]));
                    dosyalar[anahtar] = (ushort)(deger >> 16);
                    dosyalar[anahtar + 1] = (ushort)deger;
                }
            }
        }

        public ushort Register(int adres)
        {
            lock (kilit)
                return registers[adres];
        }

        /// <summary>Listens on the address and port (0 picks a free one) and returns the port.</summary>
        public int Baslat(IPAddress adres, int port)
        {
            dinleyici = new TcpListener(adres, port);
            dinleyici.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient istemci = dinleyici.AcceptTcpClient();
                        new Thread(() => Hizmet(istemci)) { IsBackground = true }.Start();
                    }
                }
                // Durdur ends the loop: Accept then throws, or refuses with "not listening".
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
                catch (InvalidOperationException) { }
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)dinleyici.LocalEndpoint).Port;
        }

        public void Durdur()
        {
            dinleyici.Stop();
        }

        private static int DosyaAnahtari(ushort dosya, int kayit)
        {
            return dosya << 16 | kayit;
        }

        /// <summary>Answers one client's requests until it closes the link.</summary>
        private void Hizmet(TcpClient istemci)
        {
            using (istemci)
            {
                NetworkStream akis = istemci.GetStream();
                try
                {
                    while (true)
                    {
                        byte[] baslik = Oku(akis, 7);
                        byte[] pdu = Oku(akis, (baslik[4] << 8 | baslik[5]) - 1);
                        byte[] cevap = Cevapla(pdu);
                        byte[] mesaj = new byte[7 + cevap.Length];
                        Array.Copy(baslik, mesaj, 4);
                        mesaj[4] = (byte)((cevap.Length + 1) >> 8);
                        mesaj[5] = (byte)(cevap.Length + 1);
                        mesaj[6] = baslik[6];
                        Array.Copy(cevap, 0, mesaj, 7, cevap.Length);
                        akis.Write(mesaj, 0, mesaj.Length);
                    }
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }
        }

        private static byte[] Oku(NetworkStream akis, int adet)
        {
            byte[] tampon = new byte[adet];
            int okunan = 0;
            while (okunan < adet)
            {
                int n = akis.Read(tampon, okunan, adet - okunan);
                if (n == 0)
                    throw new IOException("closed");
                okunan += n;
            }
            return tampon;
        }

        /// <summary>Builds the reply PDU to a request PDU.</summary>
        public byte[] Cevapla(byte[] pdu)
        {
            byte fonksiyon = pdu[0];
            lock (kilit)
            {
                switch (fonksiyon)
                {
                    case 3:
                    {
                        int baslangic = Kelime(pdu, 1), adet = Kelime(pdu, 3);
                        if (adet < 1 || adet > 125 || baslangic + adet > registers.Length)
                            return Hata(fonksiyon, 2);
                        byte[] cevap = new byte[2 + 2 * adet];
                        cevap[0] = 3;
                        cevap[1] = (byte)(2 * adet);
                        for (int i = 0; i < adet; i++)
                            Yaz(cevap, 2 + 2 * i, registers[baslangic + i]);
                        return cevap;
                    }
                    case 16:
                    {
                        int baslangic = Kelime(pdu, 1), adet = Kelime(pdu, 3);
                        if (adet < 1 || adet > 123 || baslangic + adet > registers.Length || pdu.Length < 6 + 2 * adet)
                            return Hata(fonksiyon, 2);
                        for (int i = 0; i < adet; i++)
                            registers[baslangic + i] = (ushort)Kelime(pdu, 6 + 2 * i);
                        return new[] { pdu[0], pdu[1], pdu[2], pdu[3], pdu[4] };
                    }
                    case 20:
                    {
                        // One sub-request: byte count, reference type, file, record, length.
                        ushort dosya = (ushort)Kelime(pdu, 3);
                        int kayit = Kelime(pdu, 5), adet = Kelime(pdu, 7);
                        if (pdu[2] != 6 || adet < 1 || adet > 124 || kayit + adet - 1 > SON_KAYIT)
                            return Hata(fonksiyon, 2);
                        byte[] cevap = new byte[4 + 2 * adet];
                        cevap[0] = 20;
                        cevap[1] = (byte)(2 + 2 * adet);
                        cevap[2] = (byte)(1 + 2 * adet);
                        cevap[3] = 6;
                        for (int i = 0; i < adet; i++)
                        {
                            ushort deger;
                            dosyalar.TryGetValue(DosyaAnahtari(dosya, kayit + i), out deger);
                            Yaz(cevap, 4 + 2 * i, deger);
                        }
                        return cevap;
                    }
                    default:
                        return Hata(fonksiyon, 1);
                }
            }
        }

        private static byte[] Hata(byte fonksiyon, byte kod)
        {
            return new[] { (byte)(fonksiyon | 0x80), kod };
        }

        private static int Kelime(byte[] b, int i)
        {
            return b[i] << 8 | b[i + 1];
        }

        private static void Yaz(byte[] b, int i, ushort deger)
        {
            b[i] = (byte)(deger >> 8);
            b[i + 1] = (byte)deger;
        }
    }
}
