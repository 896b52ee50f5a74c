/*
 * Checks the register layout that OzelDurumlar.Getir writes into the static Sabitler fields for
 * each device model, read back through the alias S. Getir takes the model from Data.portSettings,
 * so the helper sets the model first. The class joins the Data collection so that it never runs
 * alongside other tests that change this shared static state.
 */
using PowersaveII;
using Xunit;
using S = PowersaveII.OzelDurumlar.Sabitler;

namespace PowersaveII.Tests
{
    /// <summary>The register layout Getir sets for each model branch.</summary>
    [Collection("Data")]
    public class OzelDurumlarTests
    {
        private static void Getir(string model)
        {
            Data.portSettings.deviceModel = model;
            OzelDurumlar.Getir();
        }

        [Theory]
        [InlineData("606061")]
        [InlineData("607600")]
        [InlineData("606065")]
        [InlineData("606071")]
        [InlineData("606073")]
        public void FiveModelGroupSharesOneLayout(string model)
        {
            Getir(model);
            Assert.Equal(2000, S.SAVE_CONFIG);
            Assert.Equal(192, S.INFO2_ADRES);
            Assert.Equal(122, S.SIFRE_ADRESI);
            Assert.Equal(112, S.BAUDRATE_ADRES);
            Assert.Equal(24, S.KADEMELER1_ADRES);
            Assert.Equal(0, S.SAYACLAR_MIKTAR);
            Assert.Equal(0, S.SAATLIK_ARSIV_ADRES);
            // In this layout, the step settings start right where the compensation settings end.
            Assert.Equal(S.KADEME_AYARLARI_ADRES, S.KOMPANZASYON_AYARLARI_ADRES + S.KOMPANZASYON_AYARLARI_MIKTAR);
        }

        [Theory]
        // model, KADEMELER1 length, SAYACLAR, INFO2, hourly archive, KOMPANZASYON, HEDEF_COSFI1
        [InlineData("606011", 54, 182, 2278, 660, 2076, 2080)]
        [InlineData("606014", 102, 230, 2324, 708, 2124, 2128)]
        [InlineData("606021", 46, 174, 2272, 652, 2068, 2072)]
        [InlineData("606001", 54, 458, 2296, 984, 2074, 2078)]
        [InlineData("606002", 102, 506, 2342, 1032, 2122, 2126)]
        public void EachBranchSetsItsLayout(string model, int kademeler1, int sayaclar, int info2, int saatlik, int kompanzasyon, int cosfi)
        {
            Getir(model);
            Assert.Equal(1998, S.SAVE_CONFIG);
            Assert.Equal(kademeler1, S.KADEMELER1_MIKTAR);
            Assert.Equal(sayaclar, S.SAYACLAR_ADRES);
            Assert.Equal(info2, S.INFO2_ADRES);
            Assert.Equal(saatlik, S.SAATLIK_ARSIV_ADRES);
            // In every branch, the daily and monthly archives sit 2 and 4 registers above the
            // hourly one. For 606011, 660 gives 662 and 664.
            Assert.Equal(saatlik + 2, S.GUNLUK_ARSIV_ADRES);
            Assert.Equal(saatlik + 4, S.AYLIK_ARSIV_ADRES);
            Assert.Equal(kompanzasyon, S.KOMPANZASYON_AYARLARI_ADRES);
            Assert.Equal(cosfi, S.HEDEF_COSFI1_ADRES);
            Assert.Equal(S.KADEMELER3_ADRES, S.KADEME_AYARLARI_ADRES);
        }

        [Fact]
        public void ThreePhaseModelsReadThreeInstantBlocks()
        {
            // 606002 reads three instant-value blocks, at 0, 152 and 276, which moves the alarms
            // to 400. 606011 reads no second block and keeps the alarms at 124.
            Getir("606002");
            Assert.Equal(new[] { 0, 152, 276 }, new int[] { S.ANLIK_DEGERLER1_ADRES, S.ANLIK_DEGERLER2_ADRES, S.ANLIK_DEGERLER3_ADRES });
            Assert.Equal(400, S.ALARMLAR_ADRES);
            Getir("606011");
            Assert.Equal(0, S.ANLIK_DEGERLER2_MIKTAR);
            Assert.Equal(124, S.ALARMLAR_ADRES);
        }

        [Fact]
        public void UnknownModelKeepsDefaultsAndEarlierFields()
        {
            Getir("606011");
            // 999999 matches no branch, and neither does null, so SAVE_CONFIG keeps 1998 after
            // both.
            Getir("999999");
            Assert.Equal(1998, S.SAVE_CONFIG);
            Assert.Equal(124, S.ALARMLAR_ADRES);
            Assert.Equal(20, S.HARMONIK1_ADRES);
            // A per-model field keeps what the earlier model set.
            Assert.Equal(2278, S.INFO2_ADRES);
            Getir(null);
            Assert.Equal(1998, S.SAVE_CONFIG);
        }

        [Fact]
        public void ModelCodeAddressesFollowEachLayout()
        {
            foreach (string model in new[] { "606061", "606011", "606014", "606021", "606001", "606002" })
            {
                Getir(model);
                // The model code sits 2 registers above INFO2 in the 2000 layout and 4 above it
                // otherwise, and that address must be one of Data.MODEL_ADRESLERI. For example,
                // 606011 gives 2278 + 4 = 2282, the register the TCP test presets.
                int adres = S.INFO2_ADRES + (S.SAVE_CONFIG == 2000 ? 2 : 4);
                Assert.Contains(adres, (int[])System.Enum.GetValues(typeof(Data.MODEL_ADRESLERI)));
            }
        }
    }
}
