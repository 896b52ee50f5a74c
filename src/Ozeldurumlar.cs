/*
 * Holds a per-model table of device addresses and counts in static fields and fills it from the
 * device model string. Getir first writes values that every model shares, then reads
 * Data.portSettings.deviceModel and switches on it. A matched model overwrites most fields with
 * its own layout and returns early. Fields are shared process-wide, so the table reflects
 * whichever model was current at the last Getir call and must be rebuilt after the model changes.
 * For most models each block's address plus its count gives the next block's address, which is the
 * quickest way to check an edited table.
 */
using System;

namespace PowersaveII
{
    /// <summary>
    /// Static-only class: callers reach it through OzelDurumlar.Sabitler after calling Getir, and
    /// no instance state exists.
    /// </summary>
    class OzelDurumlar
    {
        /// <summary>
        /// All fields are static, so the struct works as a global table and is never instantiated
        /// for its data. Fields ending in _ADRES are start addresses and fields ending in _MIKTAR
        /// are the matching counts. A branch that does not assign a field leaves its previous value
        /// in place: zero on the first call, otherwise whatever an earlier call for another model
        /// wrote.
        /// </summary>
        public struct Sabitler
        {
            /// <summary>
            /// Only the branch for 606061, 607600, 606065, 606071 and 606073 assigns this field
            /// (122), so other models keep its prior value.
            /// </summary>
            public static UInt16 SIFRE_ADRESI;
            public static UInt16 DOUBLE_SAYACLAR_ADRES;
            /// <summary>
            /// 16 for every model except the 606061 group, where both address and count are set to
            /// 0.
            /// </summary>
            public static byte DOUBLE_SAYACLAR_MIKTAR;
            /// <summary>
            /// In the 606011, 606014, 606021, 606001/606030 and 606002/606007 branches this equals
            /// TEMEL_AYARLAR2_ADRES, and KOLE_ID_ADRES is two higher (for example 2098 and 2100 for
            /// 606011).
            /// </summary>
            public static UInt16 BAUDRATE_ADRES;
            public static UInt16 KOLE_ID_ADRES;
            /// <summary>
            /// Assigned only in the 606061 group (116), where it sits two after KOLE_ID_ADRES
            /// (114).
            /// </summary>
            public static UInt16 PARITE_ADRES;
            /// <summary>
            /// In each branch that sets it to a non-zero value, this is INFO1_ADRES + 4; for
            /// example 254 + 4 = 258 for 606011 and 578 + 4 = 582 for 606001.
            /// </summary>
            public static UInt16 TARIH_SAAT_ADRES;
            public static UInt16 INFO1_ADRES;
            public static UInt16 INFO2_ADRES;
            /// <summary>
            /// In those same branches this is INFO2_ADRES + 2 (2278 + 2 = 2280 for 606011). In the
            /// 606061 group both are 192.
            /// </summary>
            public static UInt16 FIRMWARE_ADRES;
            /// <summary>
            /// The hourly, daily and monthly fields are set two apart (660, 662, 664 for 606011).
            /// The first of them begins where the fourth ALARM_DURUMLARI block ends.
            /// </summary>
            public static UInt16 SAATLIK_ARSIV_ADRES;
            public static UInt16 GUNLUK_ARSIV_ADRES;
            public static UInt16 AYLIK_ARSIV_ADRES;
            /// <summary>
            /// Only the 606021 branch sets this (2248), which falls inside its TEMEL_AYARLAR3 block
            /// of 2246 to 2272.
            /// </summary>
            public static UInt16 YARDIMCI_CIKIS_ADRES;
            public static int KADEME_SAYISI_218R;
            /// <summary>
            /// Getir writes 1998 and 1898 on every call. The 606061 group then replaces SAVE_CONFIG
            /// with 2000.
            /// </summary>
            public static UInt16 SAVE_CONFIG;
            public static UInt16 SAVE_RESET;
            /// <summary>
            /// This is KOMPANZASYON_AYARLARI_ADRES + 4 in the five later branches (2076 + 4 = 2080
            /// for 606011) and + 2 in the 606061 group (32 + 2 = 34).
            /// </summary>
            public static UInt16 HEDEF_COSFI1_ADRES;
            /// <summary>
            /// Getir sets these defaults first: block 1 at 0 with count 20, and blocks 2 and 3
            /// zero. Only the 606001/606030 and 606002/606007 branches replace them, with three
            /// blocks that alternate with the HARMONIK blocks.
            /// </summary>
            public static UInt16 ANLIK_DEGERLER1_ADRES;
            public static UInt16 ANLIK_DEGERLER2_ADRES;
            public static UInt16 ANLIK_DEGERLER3_ADRES;
            public static byte ANLIK_DEGERLER1_MIKTAR;
            public static byte ANLIK_DEGERLER2_MIKTAR;
            public static byte ANLIK_DEGERLER3_MIKTAR;
            /// <summary>
            /// The default is block 1 at 20 with count 104, starting right after the 20-entry
            /// ANLIK_DEGERLER1 block. The three-block models place a 104-entry block after each
            /// ANLIK block.
            /// </summary>
            public static UInt16 HARMONIK1_ADRES;
            public static UInt16 HARMONIK2_ADRES;
            public static UInt16 HARMONIK3_ADRES;
            public static byte HARMONIK1_MIKTAR;
            public static byte HARMONIK2_MIKTAR;
            public static byte HARMONIK3_MIKTAR;
            /// <summary>
            /// The default of 124 with count 4 is overridden to 22 by the 606061 group and to 400
            /// by the 606001/606030 and 606002/606007 branches.
            /// </summary>
            public static UInt16 ALARMLAR_ADRES;
            public static byte ALARMLAR_MIKTAR;
            /// <summary>
            /// KADEMELER1_MIKTAR is 54 or 46 in the models that also use KADEMELER2, and 102 where
            /// KADEMELER2 is zero. The difference of 48 shifts every later read block by the same
            /// amount, as 182 versus 230 for SAYACLAR_ADRES in 606011 versus 606014 shows.
            /// </summary>
            public static UInt16 KADEMELER1_ADRES;
            public static UInt16 KADEMELER2_ADRES;
            public static UInt16 KADEMELER3_ADRES;
            public static byte KADEMELER1_MIKTAR;
            public static byte KADEMELER2_MIKTAR;
            public static byte KADEMELER3_MIKTAR;
            /// <summary>
            /// 56 in every model that sets a non-zero value, and it always begins right after
            /// KADEMELER1 (128 + 54 = 182 for 606011).
            /// </summary>
            public static UInt16 SAYACLAR_ADRES;
            public static byte SAYACLAR_MIKTAR;
            /// <summary>
            /// Set only in the shared part of Getir, so every model gets two 120-entry blocks: 1458
            /// + 120 = 1578, where block 2 starts. Block 3 is zero.
            /// </summary>
            public static UInt16 ENERGY1_ADRES;
            public static UInt16 ENERGY2_ADRES;
            public static UInt16 ENERGY3_ADRES;
            public static byte ENERGY1_MIKTAR;
            public static byte ENERGY2_MIKTAR;
            public static byte ENERGY3_MIKTAR;
            /// <summary>
            /// 16 for 606011, 606014 and 606021, and 64 for 606001/606030 and 606002/606007. In
            /// each of them it ends at INFO1_ADRES (238 + 16 = 254, 514 + 64 = 578).
            /// </summary>
            public static UInt16 DEMAND_ADRES;
            public static byte DEMAND_MIKTAR;
            /// <summary>
            /// Four back-to-back blocks of 120, 40, 120 and 120; for 606011 that is 260, 380, 420
            /// and 540, ending at 660. The 606061 group zeroes all four.
            /// </summary>
            public static UInt16 ALARM_DURUMLARI1_ADRES;
            public static UInt16 ALARM_DURUMLARI2_ADRES;
            public static UInt16 ALARM_DURUMLARI3_ADRES;
            public static UInt16 ALARM_DURUMLARI4_ADRES;
            public static byte ALARM_DURUMLARI1_MIKTAR;
            public static byte ALARM_DURUMLARI2_MIKTAR;
            public static byte ALARM_DURUMLARI3_MIKTAR;
            public static byte ALARM_DURUMLARI4_MIKTAR;
            /// <summary>
            /// Identical for every model. Blocks 3 and 4 (1446 with 2, then 1448 with 10) end at
            /// 1458, where ENERGY1 begins.
            /// </summary>
            public static UInt16 AKUMULATOR1_ADRES;
            public static UInt16 AKUMULATOR2_ADRES;
            public static UInt16 AKUMULATOR3_ADRES;
            public static UInt16 AKUMULATOR4_ADRES;
            /// <summary>
            /// Starts at 1446, as AKUMULATOR3 and the FLAG_DI block do. Its count of 12 covers the
            /// same 1446 to 1458 span as blocks 3 and 4 together.
            /// </summary>
            public static UInt16 AKUMULATOR_YENI_VERSIYON_ADRES;
            public static UInt16 AKUMULATOR_FLAG_DI_ADRES;
            public static byte AKUMULATOR1_MIKTAR;
            public static byte AKUMULATOR2_MIKTAR;
            public static byte AKUMULATOR3_MIKTAR;
            public static byte AKUMULATOR4_MIKTAR;
            public static byte AKUMULATOR_YENI_VERSIYON_MIKTAR;
            public static byte AKUMULATOR_FLAG_DI_MIKTAR;
            /// <summary>
            /// Block 1 starts at 2000 in the five larger-address branches. Block 1 plus the
            /// KADEME_AYARLARI and KOMPANZASYON blocks end exactly at block 2, and block 3 follows
            /// the ALARM_AYARLARI blocks.
            /// </summary>
            public static UInt16 TEMEL_AYARLAR1_ADRES;
            public static UInt16 TEMEL_AYARLAR2_ADRES;
            public static UInt16 TEMEL_AYARLAR3_ADRES;
            /// <summary>
            /// Two 12-entry blocks, back to back, so STRING2 is STRING1 + 12 (2284 and 2296 for
            /// 606011). Both are zero in the 606061 group.
            /// </summary>
            public static UInt16 TEMEL_AYARLAR_STRING1_ADRES;
            public static UInt16 TEMEL_AYARLAR_STRING2_ADRES;
            public static byte TEMEL_AYARLAR1_MIKTAR;
            public static byte TEMEL_AYARLAR2_MIKTAR;
            public static byte TEMEL_AYARLAR3_MIKTAR;
            public static byte TEMEL_AYARLAR_STRING1_MIKTAR;
            public static byte TEMEL_AYARLAR_STRING2_MIKTAR;
            /// <summary>
            /// Equal to KADEMELER3_ADRES, with a count 8 higher, in every branch except the 606061
            /// group; for example 56 versus 48 for 606011.
            /// </summary>
            public static UInt16 KADEME_AYARLARI_ADRES;
            public static byte KADEME_AYARLARI_MIKTAR;
            /// <summary>
            /// 22 entries in the five later branches and 6 in the 606061 group. In every branch it
            /// is followed directly by TEMEL_AYARLAR2 or its equivalent.
            /// </summary>
            public static UInt16 KOMPANZASYON_AYARLARI_ADRES;
            public static byte KOMPANZASYON_AYARLARI_MIKTAR;
            /// <summary>
            /// Block 1 always has 90 entries outside the 606061 group. Block 2 ranges from 60 to 82
            /// entries and ends where TEMEL_AYARLAR3 starts (2192 + 62 = 2254 for 606011).
            /// </summary>
            public static UInt16 ALARM_AYARLARI1_ADRES;
            public static UInt16 ALARM_AYARLARI2_ADRES;
            public static byte ALARM_AYARLARI1_MIKTAR;
            public static byte ALARM_AYARLARI2_MIKTAR;
            /// <summary>
            /// Written once in the shared part of Getir, so every model gets 196.
            /// </summary>
            public static UInt16 AYAR_KORUMASI_ADRESI;
            /// <summary>
            /// Only these two fields have initializers, and Getir never writes them, so they keep
            /// those values unless other code changes them.
            /// </summary>
            public static int SIFRE_DEGERI = 0xFFFF;
            public static string SIFRE_MASKE = "N/A";
        }
        /// <summary>
        /// Rebuilds the table for the current Data.portSettings.deviceModel. Shared values are
        /// written first so that model branches can override some of them, such as SAVE_CONFIG and
        /// ALARMLAR_ADRES. Because fields not touched by a branch are left as they were, calling
        /// Getir twice for different models can leave fields from the first model in place.
        /// </summary>
        public static void Getir()
        {
            // Shared block. It runs for every model, including unknown ones, before the switch is
            // reached.
            OzelDurumlar.Sabitler.SAVE_CONFIG = 1998;
            OzelDurumlar.Sabitler.SAVE_RESET = 1898;
            OzelDurumlar.Sabitler.ANLIK_DEGERLER1_ADRES = 0;
            OzelDurumlar.Sabitler.ANLIK_DEGERLER2_ADRES = 0;
            OzelDurumlar.Sabitler.ANLIK_DEGERLER3_ADRES = 0;
            OzelDurumlar.Sabitler.ANLIK_DEGERLER1_MIKTAR = 20;
            OzelDurumlar.Sabitler.ANLIK_DEGERLER2_MIKTAR = 0;
            OzelDurumlar.Sabitler.ANLIK_DEGERLER3_MIKTAR = 0;
            OzelDurumlar.Sabitler.HARMONIK1_ADRES = 20;
            OzelDurumlar.Sabitler.HARMONIK2_ADRES = 0;
            OzelDurumlar.Sabitler.HARMONIK3_ADRES = 0;
            OzelDurumlar.Sabitler.HARMONIK1_MIKTAR = 104;
            OzelDurumlar.Sabitler.HARMONIK2_MIKTAR = 0;
            OzelDurumlar.Sabitler.HARMONIK3_MIKTAR = 0;
            OzelDurumlar.Sabitler.ALARMLAR_ADRES = 124;
            OzelDurumlar.Sabitler.ALARMLAR_MIKTAR = 4;
            OzelDurumlar.Sabitler.ENERGY1_ADRES = 1458;
            OzelDurumlar.Sabitler.ENERGY2_ADRES = 1578;
            OzelDurumlar.Sabitler.ENERGY3_ADRES = 0;
            OzelDurumlar.Sabitler.ENERGY1_MIKTAR = 120;
            OzelDurumlar.Sabitler.ENERGY2_MIKTAR = 120;
            OzelDurumlar.Sabitler.ENERGY3_MIKTAR = 0;
            OzelDurumlar.Sabitler.AKUMULATOR1_ADRES = 940;
            OzelDurumlar.Sabitler.AKUMULATOR2_ADRES = 950;
            OzelDurumlar.Sabitler.AKUMULATOR3_ADRES = 1446;
            OzelDurumlar.Sabitler.AKUMULATOR4_ADRES = 1448;
            OzelDurumlar.Sabitler.AKUMULATOR_YENI_VERSIYON_ADRES = 1446;
            OzelDurumlar.Sabitler.AKUMULATOR_FLAG_DI_ADRES = 1446;
            OzelDurumlar.Sabitler.AKUMULATOR1_MIKTAR = 4;
            OzelDurumlar.Sabitler.AKUMULATOR2_MIKTAR = 10;
            OzelDurumlar.Sabitler.AKUMULATOR3_MIKTAR = 2;
            OzelDurumlar.Sabitler.AKUMULATOR4_MIKTAR = 10;
            OzelDurumlar.Sabitler.AKUMULATOR_YENI_VERSIYON_MIKTAR = 12;
            OzelDurumlar.Sabitler.AKUMULATOR_FLAG_DI_MIKTAR = 2;
            OzelDurumlar.Sabitler.AYAR_KORUMASI_ADRESI = 196;
            // The model is read once into a local, so all branch tests compare against the same
            // value even if the settings object changes during the call.
            string deviceModel = Data.portSettings.deviceModel;
            // A null or unlisted model string matches no case label and falls to default. In that
            // case only the shared values above are applied.
            switch (deviceModel)
            {
                // Twelve labels share one body. The if chain below picks the layout, and each
                // matching branch returns.
                case "606002":
                case "606007":
                case "606011":
                case "606014":
                case "606021":
                case "606030":
                case "606001":
                case "606061":
                case "607600":
                case "606065":
                case "606071":
                case "606073":
                    // This branch uses a compact layout of small addresses. It sets its own values
                    // for most fields but leaves ANLIK_DEGERLER and HARMONIK at the shared
                    // defaults.
                    if (deviceModel == "606061" || deviceModel == "607600" || deviceModel == "606065" || deviceModel == "606071" || deviceModel == "606073")
                    {
                        OzelDurumlar.Sabitler.DOUBLE_SAYACLAR_ADRES = 0;
                        OzelDurumlar.Sabitler.DOUBLE_SAYACLAR_MIKTAR = 0;
                        OzelDurumlar.Sabitler.BAUDRATE_ADRES = 112;
                        OzelDurumlar.Sabitler.KOLE_ID_ADRES = 114;
                        OzelDurumlar.Sabitler.PARITE_ADRES = 116;
                        OzelDurumlar.Sabitler.TARIH_SAAT_ADRES = 0;
                        OzelDurumlar.Sabitler.INFO1_ADRES = 20;
                        OzelDurumlar.Sabitler.INFO2_ADRES = 192;
                        OzelDurumlar.Sabitler.FIRMWARE_ADRES = 192;
                        OzelDurumlar.Sabitler.SAATLIK_ARSIV_ADRES = 0;
                        OzelDurumlar.Sabitler.GUNLUK_ARSIV_ADRES = 0;
                        OzelDurumlar.Sabitler.AYLIK_ARSIV_ADRES = 0;
                        OzelDurumlar.Sabitler.HEDEF_COSFI1_ADRES = 34;
                        // Overrides the shared 124 set at the start of Getir.
                        OzelDurumlar.Sabitler.ALARMLAR_ADRES = 22;
                        OzelDurumlar.Sabitler.ALARMLAR_MIKTAR = 4;
                        OzelDurumlar.Sabitler.KADEMELER1_ADRES = 24;
                        OzelDurumlar.Sabitler.KADEMELER2_ADRES = 0;
                        // 44 + 48 = 92, which is where TEMEL_AYARLAR3 is placed for this group.
                        OzelDurumlar.Sabitler.KADEMELER3_ADRES = 44;
                        OzelDurumlar.Sabitler.KADEMELER1_MIKTAR = 2;
                        OzelDurumlar.Sabitler.KADEMELER2_MIKTAR = 0;
                        OzelDurumlar.Sabitler.KADEMELER3_MIKTAR = 48;
                        OzelDurumlar.Sabitler.SAYACLAR_ADRES = 0;
                        OzelDurumlar.Sabitler.SAYACLAR_MIKTAR = 0;
                        OzelDurumlar.Sabitler.DEMAND_ADRES = 0;
                        OzelDurumlar.Sabitler.DEMAND_MIKTAR = 0;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI1_ADRES = 0;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI2_ADRES = 0;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI3_ADRES = 0;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI4_ADRES = 0;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI1_MIKTAR = 0;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI2_MIKTAR = 0;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI3_MIKTAR = 0;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI4_MIKTAR = 0;
                        // Chain: 26 + 6 = 32 (KOMPANZASYON), 32 + 6 = 38 (KADEME_AYARLARI), 38 +
                        // 70 = 108 (TEMEL_AYARLAR2), 108 + 16 = 124 (ALARM_AYARLARI1), 124 + 50 =
                        // 174 (ALARM_AYARLARI2), and 174 + 18 = 192 (INFO2).
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR1_ADRES = 26;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR2_ADRES = 108;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR3_ADRES = 92;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING1_ADRES = 0;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING2_ADRES = 0;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR1_MIKTAR = 6;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR2_MIKTAR = 16;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR3_MIKTAR = 2;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING1_MIKTAR = 0;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING2_MIKTAR = 0;
                        OzelDurumlar.Sabitler.KADEME_AYARLARI_ADRES = 38;
                        OzelDurumlar.Sabitler.KADEME_AYARLARI_MIKTAR = 70;
                        OzelDurumlar.Sabitler.KOMPANZASYON_AYARLARI_ADRES = 32;
                        OzelDurumlar.Sabitler.KOMPANZASYON_AYARLARI_MIKTAR = 6;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI1_ADRES = 124;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI2_ADRES = 174;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI1_MIKTAR = 50;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI2_MIKTAR = 18;
                        // Replaces the 1998 written at the start, so this group ends with a
                        // different SAVE_CONFIG from every other model.
                        OzelDurumlar.Sabitler.SAVE_CONFIG = 2000;
                        OzelDurumlar.Sabitler.SIFRE_ADRESI = 122;
                        // Returning here keeps control away from the later if tests, none of which
                        // match these model strings anyway.
                        return;
                    }
                    // Read side: 128 + 54 = 182 (SAYACLAR), 182 + 56 = 238 (DEMAND), and 238 + 16
                    // = 254 (INFO1). KADEMELER2 (666, 24 entries) sits after the monthly field at
                    // 664.
                    if (deviceModel == "606011")
                    {
                        OzelDurumlar.Sabitler.DOUBLE_SAYACLAR_ADRES = 692;
                        OzelDurumlar.Sabitler.DOUBLE_SAYACLAR_MIKTAR = 16;
                        OzelDurumlar.Sabitler.BAUDRATE_ADRES = 2098;
                        OzelDurumlar.Sabitler.KOLE_ID_ADRES = 2100;
                        OzelDurumlar.Sabitler.TARIH_SAAT_ADRES = 258;
                        OzelDurumlar.Sabitler.INFO1_ADRES = 254;
                        OzelDurumlar.Sabitler.INFO2_ADRES = 2278;
                        OzelDurumlar.Sabitler.FIRMWARE_ADRES = 2280;
                        OzelDurumlar.Sabitler.SAATLIK_ARSIV_ADRES = 660;
                        OzelDurumlar.Sabitler.GUNLUK_ARSIV_ADRES = 662;
                        OzelDurumlar.Sabitler.AYLIK_ARSIV_ADRES = 664;
                        OzelDurumlar.Sabitler.HEDEF_COSFI1_ADRES = 2080;
                        OzelDurumlar.Sabitler.KADEMELER1_ADRES = 128;
                        OzelDurumlar.Sabitler.KADEMELER2_ADRES = 666;
                        OzelDurumlar.Sabitler.KADEMELER3_ADRES = 2020;
                        OzelDurumlar.Sabitler.KADEMELER1_MIKTAR = 54;
                        OzelDurumlar.Sabitler.KADEMELER2_MIKTAR = 24;
                        OzelDurumlar.Sabitler.KADEMELER3_MIKTAR = 48;
                        OzelDurumlar.Sabitler.SAYACLAR_ADRES = 182;
                        OzelDurumlar.Sabitler.SAYACLAR_MIKTAR = 56;
                        OzelDurumlar.Sabitler.DEMAND_ADRES = 238;
                        OzelDurumlar.Sabitler.DEMAND_MIKTAR = 16;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI1_ADRES = 260;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI2_ADRES = 380;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI3_ADRES = 420;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI4_ADRES = 540;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI1_MIKTAR = 120;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI2_MIKTAR = 40;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI3_MIKTAR = 120;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI4_MIKTAR = 120;
                        // Settings side: 2000 + 20 = 2020, + 56 = 2076, + 22 = 2098
                        // (TEMEL_AYARLAR2 and BAUDRATE), + 4 = 2102, + 90 = 2192, + 62 = 2254
                        // (TEMEL_AYARLAR3), and + 24 = 2278 (INFO2).
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR1_ADRES = 2000;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR2_ADRES = 2098;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR3_ADRES = 2254;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING1_ADRES = 2284;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING2_ADRES = 2296;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR1_MIKTAR = 20;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR2_MIKTAR = 4;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR3_MIKTAR = 24;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING1_MIKTAR = 12;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING2_MIKTAR = 12;
                        OzelDurumlar.Sabitler.KADEME_AYARLARI_ADRES = 2020;
                        OzelDurumlar.Sabitler.KADEME_AYARLARI_MIKTAR = 56;
                        OzelDurumlar.Sabitler.KOMPANZASYON_AYARLARI_ADRES = 2076;
                        OzelDurumlar.Sabitler.KOMPANZASYON_AYARLARI_MIKTAR = 22;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI1_ADRES = 2102;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI2_ADRES = 2192;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI1_MIKTAR = 90;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI2_MIKTAR = 62;
                        return;
                    }
                    // Same pattern as 606011, with KADEMELER1 at 102 and KADEMELER2 zero. This
                    // moves the read blocks 48 later (SAYACLAR 230, INFO1 302) and the settings
                    // blocks 48 later from KOMPANZASYON on (2124).
                    if (deviceModel == "606014")
                    {
                        OzelDurumlar.Sabitler.DOUBLE_SAYACLAR_ADRES = 716;
                        OzelDurumlar.Sabitler.DOUBLE_SAYACLAR_MIKTAR = 16;
                        OzelDurumlar.Sabitler.BAUDRATE_ADRES = 2146;
                        OzelDurumlar.Sabitler.KOLE_ID_ADRES = 2148;
                        OzelDurumlar.Sabitler.TARIH_SAAT_ADRES = 306;
                        OzelDurumlar.Sabitler.INFO1_ADRES = 302;
                        OzelDurumlar.Sabitler.INFO2_ADRES = 2324;
                        OzelDurumlar.Sabitler.FIRMWARE_ADRES = 2326;
                        OzelDurumlar.Sabitler.SAATLIK_ARSIV_ADRES = 708;
                        OzelDurumlar.Sabitler.GUNLUK_ARSIV_ADRES = 710;
                        OzelDurumlar.Sabitler.AYLIK_ARSIV_ADRES = 712;
                        OzelDurumlar.Sabitler.HEDEF_COSFI1_ADRES = 2128;
                        OzelDurumlar.Sabitler.KADEMELER1_ADRES = 128;
                        OzelDurumlar.Sabitler.KADEMELER2_ADRES = 0;
                        OzelDurumlar.Sabitler.KADEMELER3_ADRES = 2020;
                        OzelDurumlar.Sabitler.KADEMELER1_MIKTAR = 102;
                        OzelDurumlar.Sabitler.KADEMELER2_MIKTAR = 0;
                        OzelDurumlar.Sabitler.KADEMELER3_MIKTAR = 96;
                        OzelDurumlar.Sabitler.SAYACLAR_ADRES = 230;
                        OzelDurumlar.Sabitler.SAYACLAR_MIKTAR = 56;
                        OzelDurumlar.Sabitler.DEMAND_ADRES = 286;
                        OzelDurumlar.Sabitler.DEMAND_MIKTAR = 16;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI1_ADRES = 308;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI2_ADRES = 428;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI3_ADRES = 468;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI4_ADRES = 588;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI1_MIKTAR = 120;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI2_MIKTAR = 40;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI3_MIKTAR = 120;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI4_MIKTAR = 120;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR1_ADRES = 2000;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR2_ADRES = 2146;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR3_ADRES = 2300;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING1_ADRES = 2330;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING2_ADRES = 2342;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR1_MIKTAR = 20;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR2_MIKTAR = 4;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR3_MIKTAR = 24;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING1_MIKTAR = 12;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING2_MIKTAR = 12;
                        OzelDurumlar.Sabitler.KADEME_AYARLARI_ADRES = 2020;
                        OzelDurumlar.Sabitler.KADEME_AYARLARI_MIKTAR = 104;
                        OzelDurumlar.Sabitler.KOMPANZASYON_AYARLARI_ADRES = 2124;
                        OzelDurumlar.Sabitler.KOMPANZASYON_AYARLARI_MIKTAR = 22;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI1_ADRES = 2150;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI2_ADRES = 2240;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI1_MIKTAR = 90;
                        // Block 2 has 60 entries here versus 62 for 606011, and 2240 + 60 = 2300
                        // lands on TEMEL_AYARLAR3.
                        OzelDurumlar.Sabitler.ALARM_AYARLARI2_MIKTAR = 60;
                        return;
                    }
                    // Uses smaller step counts: KADEMELER1 46 gives SAYACLAR at 128 + 46 = 174,
                    // and KADEME_AYARLARI 48 gives KOMPANZASYON at 2020 + 48 = 2068.
                    if (deviceModel == "606021")
                    {
                        OzelDurumlar.Sabitler.DOUBLE_SAYACLAR_ADRES = 680;
                        OzelDurumlar.Sabitler.DOUBLE_SAYACLAR_MIKTAR = 16;
                        OzelDurumlar.Sabitler.BAUDRATE_ADRES = 2090;
                        OzelDurumlar.Sabitler.KOLE_ID_ADRES = 2092;
                        OzelDurumlar.Sabitler.TARIH_SAAT_ADRES = 250;
                        OzelDurumlar.Sabitler.INFO1_ADRES = 246;
                        OzelDurumlar.Sabitler.INFO2_ADRES = 2272;
                        OzelDurumlar.Sabitler.FIRMWARE_ADRES = 2274;
                        OzelDurumlar.Sabitler.SAATLIK_ARSIV_ADRES = 652;
                        OzelDurumlar.Sabitler.GUNLUK_ARSIV_ADRES = 654;
                        OzelDurumlar.Sabitler.AYLIK_ARSIV_ADRES = 656;
                        // No other branch writes this field. After a call for any other model it
                        // keeps 2248 if an earlier call was for 606021.
                        OzelDurumlar.Sabitler.YARDIMCI_CIKIS_ADRES = 2248;
                        OzelDurumlar.Sabitler.HEDEF_COSFI1_ADRES = 2072;
                        OzelDurumlar.Sabitler.KADEMELER1_ADRES = 128;
                        OzelDurumlar.Sabitler.KADEMELER2_ADRES = 658;
                        OzelDurumlar.Sabitler.KADEMELER3_ADRES = 2020;
                        OzelDurumlar.Sabitler.KADEMELER1_MIKTAR = 46;
                        OzelDurumlar.Sabitler.KADEMELER2_MIKTAR = 20;
                        OzelDurumlar.Sabitler.KADEMELER3_MIKTAR = 40;
                        OzelDurumlar.Sabitler.SAYACLAR_ADRES = 174;
                        OzelDurumlar.Sabitler.SAYACLAR_MIKTAR = 56;
                        OzelDurumlar.Sabitler.DEMAND_ADRES = 230;
                        OzelDurumlar.Sabitler.DEMAND_MIKTAR = 16;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI1_ADRES = 252;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI2_ADRES = 372;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI3_ADRES = 412;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI4_ADRES = 532;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI1_MIKTAR = 120;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI2_MIKTAR = 40;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI3_MIKTAR = 120;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI4_MIKTAR = 120;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR1_ADRES = 2000;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR2_ADRES = 2090;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR3_ADRES = 2246;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING1_ADRES = 2278;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING2_ADRES = 2290;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR1_MIKTAR = 20;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR2_MIKTAR = 4;
                        // 26 entries here versus 24 elsewhere, so 2246 + 26 = 2272 is where INFO2
                        // begins.
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR3_MIKTAR = 26;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING1_MIKTAR = 12;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING2_MIKTAR = 12;
                        OzelDurumlar.Sabitler.KADEME_AYARLARI_ADRES = 2020;
                        OzelDurumlar.Sabitler.KADEME_AYARLARI_MIKTAR = 48;
                        OzelDurumlar.Sabitler.KOMPANZASYON_AYARLARI_ADRES = 2068;
                        OzelDurumlar.Sabitler.KOMPANZASYON_AYARLARI_MIKTAR = 22;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI1_ADRES = 2094;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI2_ADRES = 2184;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI1_MIKTAR = 90;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI2_MIKTAR = 62;
                        return;
                    }
                    // The first of two layouts that also override the shared ANLIK_DEGERLER and
                    // HARMONIK values. The second branch for 606002/606007 repeats these instant
                    // and harmonic addresses.
                    if (deviceModel == "606001" || deviceModel == "606030")
                    {
                        OzelDurumlar.Sabitler.DOUBLE_SAYACLAR_ADRES = 1016;
                        OzelDurumlar.Sabitler.DOUBLE_SAYACLAR_MIKTAR = 16;
                        OzelDurumlar.Sabitler.BAUDRATE_ADRES = 2096;
                        OzelDurumlar.Sabitler.KOLE_ID_ADRES = 2098;
                        OzelDurumlar.Sabitler.TARIH_SAAT_ADRES = 582;
                        OzelDurumlar.Sabitler.INFO1_ADRES = 578;
                        OzelDurumlar.Sabitler.INFO2_ADRES = 2296;
                        OzelDurumlar.Sabitler.FIRMWARE_ADRES = 2298;
                        OzelDurumlar.Sabitler.SAATLIK_ARSIV_ADRES = 984;
                        OzelDurumlar.Sabitler.GUNLUK_ARSIV_ADRES = 986;
                        OzelDurumlar.Sabitler.AYLIK_ARSIV_ADRES = 988;
                        OzelDurumlar.Sabitler.HEDEF_COSFI1_ADRES = 2078;
                        // Tiling: 0 + 48 = 48, 48 + 104 = 152, 152 + 20 = 172, 172 + 104 = 276,
                        // 276 + 20 = 296, 296 + 104 = 400 (ALARMLAR), and 400 + 4 = 404
                        // (KADEMELER1).
                        OzelDurumlar.Sabitler.ANLIK_DEGERLER1_ADRES = 0;
                        OzelDurumlar.Sabitler.ANLIK_DEGERLER2_ADRES = 152;
                        OzelDurumlar.Sabitler.ANLIK_DEGERLER3_ADRES = 276;
                        OzelDurumlar.Sabitler.ANLIK_DEGERLER1_MIKTAR = 48;
                        OzelDurumlar.Sabitler.ANLIK_DEGERLER2_MIKTAR = 20;
                        OzelDurumlar.Sabitler.ANLIK_DEGERLER3_MIKTAR = 20;
                        OzelDurumlar.Sabitler.HARMONIK1_ADRES = 48;
                        OzelDurumlar.Sabitler.HARMONIK2_ADRES = 172;
                        OzelDurumlar.Sabitler.HARMONIK3_ADRES = 296;
                        OzelDurumlar.Sabitler.HARMONIK1_MIKTAR = 104;
                        OzelDurumlar.Sabitler.HARMONIK2_MIKTAR = 104;
                        OzelDurumlar.Sabitler.HARMONIK3_MIKTAR = 104;
                        OzelDurumlar.Sabitler.ALARMLAR_ADRES = 400;
                        OzelDurumlar.Sabitler.ALARMLAR_MIKTAR = 4;
                        OzelDurumlar.Sabitler.KADEMELER1_ADRES = 404;
                        OzelDurumlar.Sabitler.KADEMELER2_ADRES = 990;
                        OzelDurumlar.Sabitler.KADEMELER3_ADRES = 2018;
                        OzelDurumlar.Sabitler.KADEMELER1_MIKTAR = 54;
                        OzelDurumlar.Sabitler.KADEMELER2_MIKTAR = 24;
                        OzelDurumlar.Sabitler.KADEMELER3_MIKTAR = 48;
                        OzelDurumlar.Sabitler.SAYACLAR_ADRES = 458;
                        OzelDurumlar.Sabitler.SAYACLAR_MIKTAR = 56;
                        OzelDurumlar.Sabitler.DEMAND_ADRES = 514;
                        OzelDurumlar.Sabitler.DEMAND_MIKTAR = 64;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI1_ADRES = 584;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI2_ADRES = 704;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI3_ADRES = 744;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI4_ADRES = 864;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI1_MIKTAR = 120;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI2_MIKTAR = 40;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI3_MIKTAR = 120;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI4_MIKTAR = 120;
                        // Settings blocks start at 2000 with 18 entries, so KADEMELER3 and
                        // KADEME_AYARLARI begin at 2018 rather than 2020.
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR1_ADRES = 2000;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR2_ADRES = 2096;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR3_ADRES = 2272;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING1_ADRES = 2302;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING2_ADRES = 2314;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR1_MIKTAR = 18;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR2_MIKTAR = 4;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR3_MIKTAR = 24;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING1_MIKTAR = 12;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING2_MIKTAR = 12;
                        OzelDurumlar.Sabitler.KADEME_AYARLARI_ADRES = 2018;
                        OzelDurumlar.Sabitler.KADEME_AYARLARI_MIKTAR = 56;
                        OzelDurumlar.Sabitler.KOMPANZASYON_AYARLARI_ADRES = 2074;
                        OzelDurumlar.Sabitler.KOMPANZASYON_AYARLARI_MIKTAR = 22;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI1_ADRES = 2100;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI2_ADRES = 2190;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI1_MIKTAR = 90;
                        // 82 entries: 2190 + 82 = 2272, which is TEMEL_AYARLAR3.
                        OzelDurumlar.Sabitler.ALARM_AYARLARI2_MIKTAR = 82;
                        return;
                    }
                    // Same instant and harmonic layout as 606001/606030, but KADEMELER1 is 102
                    // with no KADEMELER2. SAYACLAR therefore moves from 458 to 506, and later read
                    // blocks move 48 as well (INFO1 626, hourly 1032).
                    if (deviceModel == "606002" || deviceModel == "606007")
                    {
                        OzelDurumlar.Sabitler.DOUBLE_SAYACLAR_ADRES = 1040;
                        OzelDurumlar.Sabitler.DOUBLE_SAYACLAR_MIKTAR = 16;
                        OzelDurumlar.Sabitler.BAUDRATE_ADRES = 2144;
                        OzelDurumlar.Sabitler.KOLE_ID_ADRES = 2146;
                        OzelDurumlar.Sabitler.TARIH_SAAT_ADRES = 630;
                        OzelDurumlar.Sabitler.INFO1_ADRES = 626;
                        OzelDurumlar.Sabitler.INFO2_ADRES = 2342;
                        OzelDurumlar.Sabitler.FIRMWARE_ADRES = 2344;
                        OzelDurumlar.Sabitler.SAATLIK_ARSIV_ADRES = 1032;
                        OzelDurumlar.Sabitler.GUNLUK_ARSIV_ADRES = 1034;
                        OzelDurumlar.Sabitler.AYLIK_ARSIV_ADRES = 1036;
                        OzelDurumlar.Sabitler.HEDEF_COSFI1_ADRES = 2126;
                        OzelDurumlar.Sabitler.ANLIK_DEGERLER1_ADRES = 0;
                        OzelDurumlar.Sabitler.ANLIK_DEGERLER2_ADRES = 152;
                        OzelDurumlar.Sabitler.ANLIK_DEGERLER3_ADRES = 276;
                        OzelDurumlar.Sabitler.ANLIK_DEGERLER1_MIKTAR = 48;
                        OzelDurumlar.Sabitler.ANLIK_DEGERLER2_MIKTAR = 20;
                        OzelDurumlar.Sabitler.ANLIK_DEGERLER3_MIKTAR = 20;
                        OzelDurumlar.Sabitler.HARMONIK1_ADRES = 48;
                        OzelDurumlar.Sabitler.HARMONIK2_ADRES = 172;
                        OzelDurumlar.Sabitler.HARMONIK3_ADRES = 296;
                        OzelDurumlar.Sabitler.HARMONIK1_MIKTAR = 104;
                        OzelDurumlar.Sabitler.HARMONIK2_MIKTAR = 104;
                        OzelDurumlar.Sabitler.HARMONIK3_MIKTAR = 104;
                        OzelDurumlar.Sabitler.ALARMLAR_ADRES = 400;
                        OzelDurumlar.Sabitler.ALARMLAR_MIKTAR = 4;
                        OzelDurumlar.Sabitler.KADEMELER1_ADRES = 404;
                        OzelDurumlar.Sabitler.KADEMELER2_ADRES = 0;
                        OzelDurumlar.Sabitler.KADEMELER3_ADRES = 2018;
                        OzelDurumlar.Sabitler.KADEMELER1_MIKTAR = 102;
                        OzelDurumlar.Sabitler.KADEMELER2_MIKTAR = 0;
                        OzelDurumlar.Sabitler.KADEMELER3_MIKTAR = 96;
                        OzelDurumlar.Sabitler.SAYACLAR_ADRES = 506;
                        OzelDurumlar.Sabitler.SAYACLAR_MIKTAR = 56;
                        OzelDurumlar.Sabitler.DEMAND_ADRES = 562;
                        OzelDurumlar.Sabitler.DEMAND_MIKTAR = 64;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI1_ADRES = 632;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI2_ADRES = 752;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI3_ADRES = 792;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI4_ADRES = 912;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI1_MIKTAR = 120;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI2_MIKTAR = 40;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI3_MIKTAR = 120;
                        OzelDurumlar.Sabitler.ALARM_DURUMLARI4_MIKTAR = 120;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR1_ADRES = 2000;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR2_ADRES = 2144;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR3_ADRES = 2318;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING1_ADRES = 2348;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING2_ADRES = 2360;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR1_MIKTAR = 18;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR2_MIKTAR = 4;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR3_MIKTAR = 24;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING1_MIKTAR = 12;
                        OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING2_MIKTAR = 12;
                        OzelDurumlar.Sabitler.KADEME_AYARLARI_ADRES = 2018;
                        OzelDurumlar.Sabitler.KADEME_AYARLARI_MIKTAR = 104;
                        OzelDurumlar.Sabitler.KOMPANZASYON_AYARLARI_ADRES = 2122;
                        OzelDurumlar.Sabitler.KOMPANZASYON_AYARLARI_MIKTAR = 22;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI1_ADRES = 2148;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI2_ADRES = 2238;
                        OzelDurumlar.Sabitler.ALARM_AYARLARI1_MIKTAR = 90;
                        // 2238 + 80 = 2318 gives TEMEL_AYARLAR3. The 48-entry shift from
                        // KADEME_AYARLARI (104 versus 56) accounts for the move from 2272.
                        OzelDurumlar.Sabitler.ALARM_AYARLARI2_MIKTAR = 80;
                        return;
                    }
                    break;
                // Unknown models exit here with only the shared values written, and every other
                // field keeps its earlier value.
                default:
                    return;
            }
        }
    }
}
