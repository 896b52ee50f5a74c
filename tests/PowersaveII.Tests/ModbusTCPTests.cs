/*
 * Runs ModbusTCP over loopback against an in-memory Cihaz on a port the system picks. Every
 * exception code that OnException reports is collected in hatalar, so each test checks both the
 * return value and the codes. xUnit builds a fresh instance for each test, and Dispose disconnects
 * the client before it stops the device. Three tests use a bare TcpListener instead, to cover a
 * closed port, a peer that never answers and a reply that comes after the timeout.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ModbusDevice;
using Xunit;

namespace PowersaveII.Tests
{
    /// <summary>ModbusTCP against the device stand-in on loopback.</summary>
    public class ModbusTCPTests : IDisposable
    {
        private readonly Cihaz cihaz = new Cihaz();
        private readonly ModbusTCP modbus = new ModbusTCP { timeout = 500 };
        private readonly List<byte> hatalar = new List<byte>();
        private readonly ushort port;

        public ModbusTCPTests()
        {
            port = (ushort)cihaz.Baslat(IPAddress.Loopback, 0);
            modbus.OnException += (id, unit, function, exception) => hatalar.Add(exception);
        }

        public void Dispose()
        {
            modbus.disconnect();
            cihaz.Durdur();
        }

        [Fact]
        public void ReadsRegistersHighWordFirst()
        {
            // Stores 606011 in two registers, the high word at 2282 and the low word at 2283. The
            // assert joins them back with a 16-bit shift.
            cihaz.Ayarla("2282=606011");
            modbus.connect("127.0.0.1", port, true, 1000);
            ushort[] values = null;
            Assert.True(modbus.ReadHoldingRegister(1, 1, 2282, 2, ref values));
            Assert.Equal(606011u, (uint)values[0] << 16 | values[1]);
            Assert.Empty(hatalar);
        }

        [Fact]
        public void WrittenRegistersReadBack()
        {
            modbus.connect("127.0.0.1", port, true, 1000);
            // The four bytes write 0x0001 to register 2098 and 0x9600 to register 2099. The device
            // is checked directly before the values are read back over the link.
            Assert.True(modbus.WriteMultipleRegister(4, 1, 2098, new byte[] { 0x00, 0x01, 0x96, 0x00 }));
            Assert.Equal(0x9600, cihaz.Register(2099));
            ushort[] values = null;
            Assert.True(modbus.ReadHoldingRegister(1, 1, 2098, 2, ref values));
            Assert.Equal(new ushort[] { 1, 0x9600 }, values);
        }

        [Fact]
        public void ReadsFileRecords()
        {
            // 1700000000 fills records 8 and 9 of file 2, and the float bits of 12.5 fill records
            // 10 and 11. A single read of four records from record 8 therefore returns both
            // values.
            cihaz.Ayarla("2/8=1700000000");
            cihaz.Ayarla("2/10=12.5");
            modbus.connect("127.0.0.1", port, true, 1000);
            ushort[] values = new ushort[4];
            Assert.True(modbus.ReadFileRecords(9, 1, 2, 8, 4, ref values));
            Assert.Equal(1700000000u, (uint)values[0] << 16 | values[1]);
            Assert.Equal(12.5f, BitConverter.UInt32BitsToSingle((uint)values[2] << 16 | values[3]));
        }

        [Fact]
        public void ExceptionReplyReachesOnException()
        {
            modbus.connect("127.0.0.1", port, true, 1000);
            // A failed read leaves the caller's buffer as it was: RapidusRWD decodes it.
            ushort[] buffer = new ushort[2], values = buffer;
            // 65535 + 2 runs past the last register, so the device answers exception 2, illegal
            // data address, and OnException receives it.
            Assert.False(modbus.ReadHoldingRegister(1, 1, 65535, 2, ref values));
            Assert.Same(buffer, values);
            // A file record past the last one is an illegal data address too.
            Assert.False(modbus.ReadFileRecords(9, 1, 1, 9999, 2, ref values));
            Assert.Same(buffer, values);
            Assert.Equal(new byte[] { 2, 2 }, hatalar);
        }

        [Fact]
        public void RequestWithoutConnectionFails()
        {
            ushort[] values = new ushort[2];
            Assert.False(modbus.connected);
            Assert.False(modbus.ReadHoldingRegister(1, 1, 0, 2, ref values));
            Assert.False(modbus.WriteMultipleRegister(4, 1, 0, new byte[4]));
            Assert.Equal(new byte[] { 253, 253 }, hatalar);
        }

        [Fact]
        public void ConnectThrowsWhenNothingListens()
        {
            var bos = new TcpListener(IPAddress.Loopback, 0);
            bos.Start();
            ushort kapaliPort = (ushort)((IPEndPoint)bos.LocalEndpoint).Port;
            bos.Stop();
            // Starting and then stopping a listener leaves a port that nothing listens on. connect
            // must throw rather than return, and connected must stay false.
            Assert.ThrowsAny<Exception>(() => modbus.connect("127.0.0.1", kapaliPort, true, 1000));
            Assert.False(modbus.connected);
        }

        [Fact]
        public void SilentDeviceTimesOut()
        {
            var sessiz = new TcpListener(IPAddress.Loopback, 0);
            sessiz.Start();
            try
            {
                modbus.connect("127.0.0.1", (ushort)((IPEndPoint)sessiz.LocalEndpoint).Port, true, 1000);
                ushort[] buffer = new ushort[2], values = buffer;
                // The connection completes, but nothing ever reads from it or answers. The read
                // therefore times out with code 255, while the link is still reported as
                // connected.
                Assert.False(modbus.ReadHoldingRegister(1, 1, 0, 2, ref values));
                Assert.Same(buffer, values);
                Assert.Equal(new byte[] { 255 }, hatalar);
                Assert.True(modbus.connected);
            }
            finally
            {
                sessiz.Stop();
            }
        }

        [Fact]
        public async Task ReplyAfterTimeoutIsNotTakenForTheNextRequest()
        {
            // 65537 is 0x00010001 and 131074 is 0x00020002, so registers 0–1 hold 1, 1 and
            // registers 2–3 hold 2, 2.
            cihaz.Ayarla("0=65537");
            cihaz.Ayarla("2=131074");
            var gec = new TcpListener(IPAddress.Loopback, 0);
            gec.Start();
            try
            {
                modbus.connect("127.0.0.1", (ushort)((IPEndPoint)gec.LocalEndpoint).Port, true, 1000);
                // The peer answers the first request only once the second has come, both with
                // the transaction id each came with.
                Task es = Task.Run(() =>
                {
                    using TcpClient baglanti = gec.AcceptTcpClient();
                    NetworkStream akis = baglanti.GetStream();
                    byte[][] istekler = { new byte[12], new byte[12] };
                    foreach (byte[] istek in istekler)
                        akis.ReadExactly(istek);
                    foreach (byte[] istek in istekler)
                    {
                        byte[] pdu = cihaz.Cevapla(istek[7..]);
                        // Each reply copies its request's transaction id and unit id. The late
                        // first reply therefore carries the first request's id, and the client
                        // must not match it to the second request.
                        byte[] cevap = [istek[0], istek[1], 0, 0, 0, (byte)(pdu.Length + 1), istek[6], .. pdu];
                        akis.Write(cevap);
                    }
                });
                ushort[] values = null;
                Assert.False(modbus.ReadHoldingRegister(1, 1, 0, 2, ref values));
                Assert.True(modbus.ReadHoldingRegister(1, 1, 2, 2, ref values));
                // The values 2, 2 come from registers 2–3, which shows that the late reply for
                // registers 0–1 was not taken for the second request. Only the first request's
                // timeout, 255, is reported.
                Assert.Equal(new ushort[] { 2, 2 }, values);
                Assert.Equal(new byte[] { 255 }, hatalar);
                await es;
            }
            finally
            {
                gec.Stop();
            }
        }
    }
}
