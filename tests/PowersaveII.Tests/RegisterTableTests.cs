/*
 * Loads each model's XML register table from Properties.Resources after setting that model's
 * layout with OzelDurumlar.Getir, and checks three things: every record has each element the
 * program reads, its address falls inside a block read for its list, and the step and counter
 * lists line up by position. Okumalar, built once in the static constructor, names the blocks each
 * list reads. Anahtarlar turns a block's _ADRES and _MIKTAR into the text keys the block yields.
 * Like OzelDurumlarTests, this class changes shared static state, so it sits in the Data
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using Xunit;
using S = PowersaveII.OzelDurumlar.Sabitler;

namespace PowersaveII.Tests
{
    /// <summary>
    /// Each model's register table, as the program joins it: the model's resource, the layout
    /// OzelDurumlar.Getir sets for it, and the blocks Sorgula reads for each list.
    /// </summary>
    [Collection("Data")]
    public class RegisterTableTests
    {
        /// <summary>
        /// Every record must carry all thirteen of these elements, and a missing one fails with the
        /// record's address.
        /// </summary>
        private static readonly string[] Elements = { "Bolum", "BolumOzel", "Adres", "Sira", "Grup", "Tip", "ReadWrite", "BirimOzel", "AltLimit", "UstLimit", "UstLimitOzel", "Register", "Birim" };

        /// <summary>The blocks Sorgula reads before it fills each list.</summary>
        private static readonly Dictionary<string, string[]> Okumalar = new Dictionary<string, string[]>();

        static RegisterTableTests()
        {
            // Adds the keys liste + i for i from ilk to son, all mapping to the same blocks. With
            // son 0, as for lvKompanzasyonAyarlar, the bare list name is the key.
            void Oku(string liste, int ilk, int son, params string[] bloklar)
            {
                for (int i = ilk; i <= son; i++)
                    Okumalar[liste + (son > 0 ? i.ToString() : "")] = bloklar;
            }
            Oku("lvAnlikDegerler", 1, 3, "ANLIK_DEGERLER1", "ANLIK_DEGERLER2", "ANLIK_DEGERLER3");
            Oku("lvHarmonik", 1, 3, "HARMONIK1", "HARMONIK2", "HARMONIK3");
            Oku("lvAlarmlar", 1, 2, "ALARMLAR");
            Oku("lvKademeler", 1, 5, "KADEMELER1");
            Oku("lvKademeler", 6, 7, "KADEMELER2", "KADEMELER3");
            Oku("lvSayaclar", 1, 2, "SAYACLAR");
            Oku("lvDemand", 1, 3, "DEMAND");
            Oku("lvAlarmDurumlari", 1, 3, "ALARM_DURUMLARI1", "ALARM_DURUMLARI2", "ALARM_DURUMLARI3", "ALARM_DURUMLARI4");
            Oku("lvTemelAyarlar", 1, 3, "TEMEL_AYARLAR1", "TEMEL_AYARLAR2", "TEMEL_AYARLAR3");
            Oku("lvKademeAyarlar", 1, 5, "KADEME_AYARLARI");
            Oku("lvKompanzasyonAyarlar", 0, 0, "KOMPANZASYON_AYARLARI");
            Oku("lvAlarmAyarlar", 1, 3, "ALARM_AYARLARI1");
            Oku("lvAlarmAyarlar", 4, 6, "ALARM_AYARLARI2");
        }

        /// <summary>
        /// Reads a Sabitler field by name through reflection, so a block name with no matching
        /// _ADRES or _MIKTAR field fails here. The value is whatever the last Getir set.
        /// </summary>
        private static ushort Sabit(string ad) => Convert.ToUInt16(typeof(S).GetField(ad).GetValue(null));

        /// <summary>The keys one block read produces: 40001 + start, then every second register.</summary>
        private static List<string> Anahtarlar(string blok)
        {
            int adres = Sabit(blok + "_ADRES"), miktar = Sabit(blok + "_MIKTAR");
            // Each key covers two registers, so a block of miktar registers gives miktar/2 keys.
            // For example, start 124 with miktar 6 gives 40125, 40127 and 40129; an odd last
            // register yields no key.
            return Enumerable.Range(0, miktar / 2).Select(k => Utils.strAdres((ushort)(adres + 2 * k))).ToList();
        }

        /// <summary>The records of a resource, read as the program reads them.</summary>
        private static List<XmlElement> Tablo(string kaynak)
        {
            XmlDocument doc = new XmlDocument();
            // Each table is an internal static string property of Resources, read here through
            // reflection and parsed as XML. Only /monalyzer/record elements count.
            doc.LoadXml((string)typeof(Properties.Resources).GetProperty(kaynak, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
            return doc.SelectNodes("/monalyzer/record").Cast<XmlElement>().ToList();
        }

        private static List<XmlElement> Kayitlar(string model, string kaynak)
        {
            // The layout has to be set first, because the addresses the checks expect come from
            // this model's Sabitler values.
            Data.portSettings.deviceModel = model;
            OzelDurumlar.Getir();
            return Tablo(kaynak);
        }

        /// <summary>The keys of the double counters, four registers each.</summary>
        private static List<string> Ciftler() => Enumerable.Range(0, S.DOUBLE_SAYACLAR_MIKTAR / 4).Select(k => Utils.strAdres((ushort)(S.DOUBLE_SAYACLAR_ADRES + 4 * k))).ToList();

        /// <summary>A list's cells in the order the program sorts them, Sira as text.</summary>
        private static List<XmlElement> Liste(List<XmlElement> kayitlar, string ad, string alan = "Bolum") =>
            kayitlar.Where(x => x[alan].InnerText == ad).OrderBy(x => x["Sira"].InnerText, StringComparer.Ordinal).ToList();

        [Theory]
        [InlineData("606061", "kaynak_114R")]
        [InlineData("607600", "kaynak_116R")]
        [InlineData("606065", "kaynak_118R")]
        [InlineData("606071", "kaynak_110R")]
        [InlineData("606073", "kaynak_111R")]
        [InlineData("606011", "kaynak_211R")]
        [InlineData("606014", "kaynak_212R")]
        [InlineData("606021", "kaynak_218R")]
        [InlineData("606001", "kaynak_231R")]
        [InlineData("606002", "kaynak_232R")]
        public void EveryRowIsCompleteAndReadByItsList(string model, string kaynak)
        {
            List<XmlElement> kayitlar = Kayitlar(model, kaynak);
            Assert.NotEmpty(kayitlar);
            // Adres must be unique across the table. Records without an Adres all count as one
            // null, so two such records also fail here.
            Assert.Equal(kayitlar.Count, kayitlar.Select(x => x["Adres"]?.InnerText).Distinct().Count());
            // String cells are matched by exact address against the two string settings, not by
            // block.
            string[] stringler = { Utils.strAdres(S.TEMEL_AYARLAR_STRING1_ADRES), Utils.strAdres(S.TEMEL_AYARLAR_STRING2_ADRES) };
            List<string> ciftler = Ciftler();

            foreach (XmlElement x in kayitlar)
            {
                string adres = x["Adres"]?.InnerText;
                foreach (string e in Elements)
                    Assert.True(x[e] != null, adres + " lacks " + e);
                string tip = x["Tip"].InnerText;
                if (tip == "combo")
                {
                    for (int i = 0; i < 14; i++)
                        Assert.True(x["Combo" + i] != null, adres + " lacks Combo" + i);
                    Assert.NotEqual("", x["Combo0"].InnerText);
                }
                // Bit cells append a position to the five-digit register address and are seven
                // characters long. Every other type is exactly five characters.
                Assert.Equal(tip == "bit" ? 7 : 5, adres.Length);

                foreach (string liste in new[] { x["Bolum"].InnerText, x["BolumOzel"].InnerText }.Where(l => l != ""))
                {
                    if (tip == "string")
                    {
                        Assert.Contains(adres, stringler);
                        continue;
                    }
                    // Double counters are read in four-register steps of their own, so they are
                    // not searched for among the two-register block keys.
                    if (tip == "counter" && ciftler.Contains(adres))
                        continue;
                    // Only the first five characters are compared, so a bit cell is found by the
                    // register that holds it. The first block whose keys contain that register is
                    // the one kept.
                    List<string> blok = Okumalar[liste].Select(Anahtarlar).FirstOrDefault(b => b.Contains(adres.Substring(0, 5)));
                    Assert.True(blok != null, liste + " " + adres + " is in no block read for it");
                    // The alarm cells also read the register two above, from the same block.
                    if (tip == "alarm_id" || tip == "alarm_durum")
                        Assert.Contains((int.Parse(adres) + 2).ToString(), blok);
                }
            }

            // The cells setWindow handles by address.
            Assert.Contains(kayitlar, x => x["Bolum"].InnerText == "lvTemelAyarlar2" && x["Adres"].InnerText == Utils.strAdres(S.BAUDRATE_ADRES) && x["Tip"].InnerText == "combo");
            Assert.Contains(kayitlar, x => x["Bolum"].InnerText == "lvTemelAyarlar2" && x["Adres"].InnerText == Utils.strAdres(S.KOLE_ID_ADRES));
            Assert.Contains(kayitlar, x => x["Bolum"].InnerText == "lvKompanzasyonAyarlar" && x["Adres"].InnerText == Utils.strAdres(S.HEDEF_COSFI1_ADRES));
            Assert.Contains(kayitlar, x => x["Adres"].InnerText == Utils.strAdres(S.KOMPANZASYON_AYARLARI_ADRES) && x["Tip"].InnerText == "combo");
            // The parity and password cells are required only in tables whose layout has
            // SAVE_CONFIG 2000.
            if (S.SAVE_CONFIG == 2000)
            {
                Assert.Contains(kayitlar, x => x["Bolum"].InnerText == "lvTemelAyarlar2" && x["Adres"].InnerText == Utils.strAdres(S.PARITE_ADRES));
                Assert.Contains(kayitlar, x => x["Adres"].InnerText == Utils.strAdres(S.SIFRE_ADRESI) && x["Tip"].InnerText == "integer");
            }
        }

        [Theory]
        [InlineData("606061", "kaynak_114R", 1)]
        [InlineData("606011", "kaynak_211R", 2)]
        [InlineData("606014", "kaynak_212R", 2)]
        [InlineData("606021", "kaynak_218R", 2)]
        [InlineData("606001", "kaynak_231R", 2)]
        [InlineData("606002", "kaynak_232R", 2)]
        public void StepAndCounterListsMeetThePositionRules(string model, string kaynak, int hucreBasina)
        {
            List<XmlElement> kayitlar = Kayitlar(model, kaynak);
            List<XmlElement> k1 = Liste(kayitlar, "lvKademeler1");
            // n, the number of cells in the first step list, sets the minimum length of the later
            // step lists and of lvKademeler7.
            int n = k1.Count;
            Assert.True(n > 0);
            // FillKademe finds the other lists' cells at the position BitIndeks.
            for (int i = 0; i < n; i++)
                Assert.Equal(i, int.Parse(k1[i]["Adres"].InnerText.Substring(5)));
            // With one lvKademeler7 cell per step, the first step list may hold at most 16 cells.
            if (hucreBasina == 1)
                Assert.True(n <= 16);
            Assert.NotEmpty(Liste(kayitlar, "lvKademeler2"));
            foreach (string ad in new[] { "lvKademeler3", "lvKademeler4", "lvKademeler5", "lvKademeler6" })
            {
                int adet = Liste(kayitlar, ad).Count;
                // Lists 3–6 must either be empty or hold a cell for every step position.
                Assert.True(adet == 0 || adet >= n, ad);
            }
            if (Liste(kayitlar, "lvKademeler3").Count > 0)
                Assert.True(Liste(kayitlar, "lvKademeler2").Count >= n);

            // lvKademeler7 is selected by BolumOzel and holds hucreBasina cells per step: a
            // float2, followed by a combo when there are two. With two cells per step, for
            // example, step 3 uses positions 6 and 7.
            List<XmlElement> k7 = Liste(kayitlar, "lvKademeler7", "BolumOzel");
            Assert.True(k7.Count >= hucreBasina * n);
            for (int i = 0; i < n; i++)
            {
                Assert.Equal("float2", k7[i * hucreBasina]["Tip"].InnerText);
                if (hucreBasina == 2)
                    Assert.Equal("combo", k7[i * 2 + 1]["Tip"].InnerText);
            }

            // Sorgula writes the double counters at positions 0 and 7 of both counter lists.
            List<string> ciftler = Ciftler();
            foreach (string ad in new[] { "lvSayaclar1", "lvSayaclar2" })
            {
                List<XmlElement> liste = Liste(kayitlar, ad);
                // When the layout has no double counters, both counter lists must be empty.
                // Otherwise each list needs at least eight cells, so that position 7 exists.
                if (ciftler.Count == 0)
                {
                    Assert.Empty(liste);
                    continue;
                }
                Assert.True(liste.Count >= 8, ad);
                Assert.Contains(liste[0]["Adres"].InnerText, ciftler);
                Assert.Contains(liste[7]["Adres"].InnerText, ciftler);
            }

            // One group per list keeps the grouped order equal to the Sira order.
            foreach (string ad in new[] { "lvKademeler1", "lvKademeler2", "lvKademeler3", "lvKademeler4", "lvKademeler5", "lvKademeler6", "lvSayaclar1", "lvSayaclar2" })
                Assert.True(Liste(kayitlar, ad).Select(x => x["Grup"].InnerText).Distinct().Count() <= 1, ad);
            // Single also requires lvKademeler7 to be non-empty.
            Assert.Single(k7.Select(x => x["Grup"].InnerText).Distinct());
        }

        [Theory]
        [InlineData("kaynak_alarm_id_1F", "Alarm_ID")]
        [InlineData("kaynak_alarm_id_3F", "Alarm_ID")]
        [InlineData("kaynak_alarm_durum", "Alarm_Durum")]
        public void AlarmTablesHavePlainUniqueKeys(string kaynak, string anahtar)
        {
            // Alarm tables are loaded without setting a model, since their keys do not depend on
            // the layout.
            List<XmlElement> kayitlar = Tablo(kaynak);
            Assert.NotEmpty(kayitlar);
            // The program looks keys up as a double's text, so "5", never "05".
            foreach (XmlElement x in kayitlar)
            {
                // Parsing the key and printing it back must give the same text, so "05" or "5.0"
                // fails. The current culture is used on both sides.
                Assert.Equal(double.Parse(x[anahtar].InnerText).ToString(), x[anahtar].InnerText);
                Assert.NotEqual("", x["Aciklama"].InnerText);
                if (anahtar == "Alarm_ID")
                    Assert.NotNull(x["Birim"]);
            }
            Assert.Equal(kayitlar.Count, kayitlar.Select(x => x[anahtar].InnerText).Distinct().Count());
        }
    }
}
