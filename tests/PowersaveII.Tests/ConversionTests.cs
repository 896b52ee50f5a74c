/*
 * Checks the pure conversion helpers of Utils and Metodlar with fixed inputs: hex and ASCII text,
 * four bytes to one uint, register numbers to and from their text form, baud rate and parity to
 * slider positions, and model codes to list positions.
 */
using System.IO.Ports;
using Xunit;

namespace PowersaveII.Tests
{
    /// <summary>Utils' and Metodlar's conversions.</summary>
    public class ConversionTests
    {
        [Fact]
        public void HexAndAsciiConvertBothWays()
        {
            Assert.Equal("4142", Utils.ConvertHex("AB"));
            Assert.Equal("AB", Utils.ConvertAscii("4142"));
            // Zero bytes are dropped.
            Assert.Equal("A", Utils.ConvertAscii("4100"));
            // Odd length or non-hex text gives an empty string.
            Assert.Equal(string.Empty, Utils.ConvertAscii("41G"));
            Assert.Equal(new byte[] { 0x41, 0xFF }, Utils.StringToByteArray("41ff"));
        }

        [Fact]
        public void ByteToUintTakesTheFirstByteAsMostSignificant()
        {
            // The bytes 0, 0, 1, 2 give 1·256 + 2 = 258, so the last argument is the least
            // significant byte.
            Assert.Equal(258u, Utils.ByteToUint(0, 0, 1, 2));
            Assert.Equal(0x12345678u, Utils.ByteToUint(0x12, 0x34, 0x56, 0x78));
        }

        [Fact]
        public void RegisterAddressesConvertBothWays()
        {
            Assert.Equal("40001", Utils.strAdres(0));
            // The text form counts from 40001, so address 2098 is written 40001 + 2098 = 42099.
            Assert.Equal("42099", Utils.strAdres(2098));
            Assert.Equal(2098, Utils.shortAdres("42099"));
            // The text one below 40001 maps to 65535, which is −1 taken as 16 bits.
            Assert.Equal(65535, Utils.shortAdres("40000"));
        }

        [Fact]
        public void BaudRatesMapToSliderPositions()
        {
            // Index i of this array is the slider position for its rate, and the test checks both
            // directions. A rate not in the list gives −1.
            int[] baud = { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };
            for (int i = 0; i < baud.Length; i++)
            {
                Assert.Equal(i, Metodlar.baudRateToIndeks(baud[i]));
                Assert.Equal(baud[i], Metodlar.indeksToBaudRate(i));
            }
            Assert.Equal(-1, Metodlar.baudRateToIndeks(14400));
        }

        [Fact]
        public void ParityFollowsTheSliderTexts()
        {
            Assert.Equal(Parity.None, Metodlar.indeksToParite(0));
            Assert.Equal(Parity.Odd, Metodlar.indeksToParite(1));
            Assert.Equal(Parity.Even, Metodlar.indeksToParite(2));
        }

        [Fact]
        public void ModelIndexFollowsTheModelList()
        {
            Assert.Equal(0, Metodlar.modelSiraGetir("606061"));
            Assert.Equal(5, Metodlar.modelSiraGetir("606011"));
            Assert.Equal(11, Metodlar.modelSiraGetir("606007"));
            Assert.Equal(-1, Metodlar.modelSiraGetir("606099"));
            Assert.Equal(-1, Metodlar.modelSiraGetir(null));
        }
    }
}
