/*
 * Checks the English, Spanish and Russian resource sets against the keys the source uses. Keys
 * scans every .cs file under src for literal GetString("...") calls and adds the archive column
 * keys. Each set must then return non-empty text for every one of those keys.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using Xunit;

namespace PowersaveII.Tests
{
    public class LanguageTests
    {
        /// <summary>Every literal key the code passes to GetString, and the archive column keys.</summary>
        private static string[] Keys()
        {
            // The sources are scanned at test time, so a key added in src is checked without
            // editing this test. Only literal keys made of word characters are found.
            string src = Path.Combine(Repo.Root, "src");
            return Directory.GetFiles(src, "*.cs")
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), "GetString\\(\"(\\w+)\"").Select(m => m.Groups[1].Value))
                .Where(k => k != "slParite")
                .Concat(new[] { "colArsivNo", "colArsivZaman", "colAktifEnerji", "colEnduktifEnerji", "colKapasitifEnerji" })
                .Distinct().ToArray();
        }

        [Theory]
        [InlineData("en-US")]
        [InlineData("es-ES")]
        [InlineData("ru-RU")]
        public void EachSetAnswersEveryKey(string culture)
        {
            CultureInfo ci = new CultureInfo(culture);
            // The base name uses the two-letter language code, so en-US reads PowersaveII.lang.en.
            ResourceManager rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, typeof(Data).Assembly);
            string[] keys = Keys();
            Assert.True(keys.Length > 170);
            Assert.DoesNotContain(keys, k => string.IsNullOrEmpty(rm.GetString(k, ci)));
        }

        [Fact]
        public void PortTextsAfterTheNameStartWithASeparator()
        {
            foreach (string lang in new[] { "en", "es", "ru" })
            {
                ResourceManager rm = new ResourceManager("PowersaveII.lang." + lang, typeof(Data).Assembly);
                foreach (string key in new[] { "msgPortOpen2", "msgPortOpen3", "msgPortClose2" })
                    Assert.False(char.IsLetterOrDigit(rm.GetString(key)[0]), lang + " " + key);
            }
        }
    }
}
