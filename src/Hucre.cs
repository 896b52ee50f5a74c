/*
 * Holds one list row as plain fields behind properties whose setters all go through Ayarla, so a
 * value that actually changes raises PropertyChanged with that property's name and one that does
 * not change raises nothing. The fields keep their last value until set again. Readers such as the
 * list bindings see the new value as soon as the event fires.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PowersaveII
{
    /// <summary>
    /// One row of a list: a register's description from the model XML and its value as last read
    /// from the device or entered by the user. Rows change on the polling thread, so every
    /// property reports its changes to the bound lists.
    /// </summary>
    public class Hucre : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The compiler fills ad with the calling member's name, so a call from the Deger setter
        /// reports "Deger" without the name being written out.
        /// </summary>
        private void Ayarla<T>(ref T alan, T deger, [CallerMemberName] string ad = null)
        {
            // The default comparer compares strings by content and bool[] or List<string> by
            // reference. A double NaN counts as equal to NaN, so setting doubleDeger to NaN twice
            // notifies only once.
            if (EqualityComparer<T>.Default.Equals(alan, deger))
                return;
            alan = deger;
            // The event is raised after the field is stored, so a handler that reads the property
            // gets the new value. With no subscriber the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(ad));
        }

        private string adres, sira, grup, tip, readWriteDurum, birimOzel, altLimit, ustLimit, ustLimitOzel;
        /// <summary>
        /// Only stringEditDeger_ gets the initializer; the other strings in this declaration start
        /// as null.
        /// </summary>
        private string register, birim, birimDefault, deger, stringDeger_, stringEditDeger_ = string.Empty, model;
        /// <summary>
        /// The initializer belongs to kademeGucu alone; kademe through kademeCalismaSuresi start as
        /// null.
        /// </summary>
        private string kademe, kademeNo, kademeOran, kademeAnahtarSayisi, kademeCalismaSuresi, kademeGucu = "0";
        private string kademeTipi, kademeOngorulenDeger, bos1, bos3;
        private bool readWrite, rwEditDurum_, bayrak;
        /// <summary>
        /// Only editDeger_ starts at -1; doubleDeger_ and comboDeger start at 0.
        /// </summary>
        private double doubleDeger_, editDeger_ = -1, comboDeger;
        private List<string> comboListe = new List<string>();
        private int bitIndeks, bosOnde;
        /// <summary>
        /// All 32 entries start false, and the array lives as long as the cell unless Bits is given
        /// a new one.
        /// </summary>
        private bool[] bits = new bool[32];

        /// <summary>Register in 4xxxx notation; bit cells add a two-digit bit number.</summary>
        public string Adres { get { return adres; } set { Ayarla(ref adres, value); } }
        /// <summary>Sort key, compared as text.</summary>
        public string Sira { get { return sira; } set { Ayarla(ref sira, value); } }
        public string Grup { get { return grup; } set { Ayarla(ref grup, value); } }
        public string Tip { get { return tip; } set { Ayarla(ref tip, value); } }
        /// <summary>"RW" or "RO".</summary>
        public string ReadWriteDurum { get { return readWriteDurum; } set { Ayarla(ref readWriteDurum, value); } }
        /// <summary>True while the cell is in edit mode.</summary>
        public bool ReadWrite { get { return readWrite; } set { Ayarla(ref readWrite, value); } }
        public bool rwEditDurum { get { return rwEditDurum_; } set { Ayarla(ref rwEditDurum_, value); } }
        public string BirimOzel { get { return birimOzel; } set { Ayarla(ref birimOzel, value); } }
        public string AltLimit { get { return altLimit; } set { Ayarla(ref altLimit, value); } }
        public string UstLimit { get { return ustLimit; } set { Ayarla(ref ustLimit, value); } }
        public string UstLimitOzel { get { return ustLimitOzel; } set { Ayarla(ref ustLimitOzel, value); } }
        public string Register { get { return register; } set { Ayarla(ref register, value); } }
        public string Birim { get { return birim; } set { Ayarla(ref birim, value); } }
        public string BirimDefault { get { return birimDefault; } set { Ayarla(ref birimDefault, value); } }
        public string Deger { get { return deger; } set { Ayarla(ref deger, value); } }
        public double doubleDeger { get { return doubleDeger_; } set { Ayarla(ref doubleDeger_, value); } }
        /// <summary>-1 until the user enters a value.</summary>
        public double editDeger { get { return editDeger_; } set { Ayarla(ref editDeger_, value); } }
        public string stringDeger { get { return stringDeger_; } set { Ayarla(ref stringDeger_, value); } }
        /// <summary>Empty until the user enters a text.</summary>
        public string stringEditDeger { get { return stringEditDeger_; } set { Ayarla(ref stringEditDeger_, value); } }
        public double ComboDeger { get { return comboDeger; } set { Ayarla(ref comboDeger, value); } }
        /// <summary>
        /// Replacing the list notifies, but adding to or removing from the same list raises no
        /// event, because the comparison is by reference.
        /// </summary>
        public List<string> ComboListe { get { return comboListe; } set { Ayarla(ref comboListe, value); } }
        public string Model { get { return model; } set { Ayarla(ref model, value); } }
        public int BitIndeks { get { return bitIndeks; } set { Ayarla(ref bitIndeks, value); } }
        /// <summary>Room for the 32 bits of a two-register value.</summary>
        public bool[] Bits { get { return bits; } set { Ayarla(ref bits, value); } }
        public bool Bayrak { get { return bayrak; } set { Ayarla(ref bayrak, value); } }
        public string Kademe { get { return kademe; } set { Ayarla(ref kademe, value); } }
        public string KademeNo { get { return kademeNo; } set { Ayarla(ref kademeNo, value); } }
        public string KademeOran { get { return kademeOran; } set { Ayarla(ref kademeOran, value); } }
        public string KademeAnahtarSayisi { get { return kademeAnahtarSayisi; } set { Ayarla(ref kademeAnahtarSayisi, value); } }
        public string KademeCalismaSuresi { get { return kademeCalismaSuresi; } set { Ayarla(ref kademeCalismaSuresi, value); } }
        /// <summary>Starts as "0" because FillKademe parses it for every step.</summary>
        public string KademeGucu { get { return kademeGucu; } set { Ayarla(ref kademeGucu, value); } }
        public string KademeTipi { get { return kademeTipi; } set { Ayarla(ref kademeTipi, value); } }
        public string KademeOngorulenDeger { get { return kademeOngorulenDeger; } set { Ayarla(ref kademeOngorulenDeger, value); } }
        public int BosOnde { get { return bosOnde; } set { Ayarla(ref bosOnde, value); } }
        public string Bos1 { get { return bos1; } set { Ayarla(ref bos1, value); } }
        public string Bos3 { get { return bos3; } set { Ayarla(ref bos3, value); } }
    }
}
