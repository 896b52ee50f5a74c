/*
 * Drives a settings window that shows device settings as Hucre items in fifteen ListViews, lets
 * the user edit them, and writes changed values back through the owner MainWindow's register
 * reader/writer (rwd). EditSettings_Click opens an edit session: it makes the RW items writable
 * and attaches lv_SelectionChanged. Key, focus and selection handlers pick a ListView by the
 * editor control's name and pass it to shared checkers, which keep edited values in
 * editDeger/stringEditDeger beside the device values doubleDeger/stringDeger. SaveChanges_Click
 * confirms and calls SaveRegisters, which writes only editable items whose value differs from the
 * device, then may reconnect the port and re-query the device. Export and Import carry editable
 * values in an XML file tagged with device model and system culture, and CancelSettings restores
 * the device values.
 */
using System;
using System.Windows;
using System.Reflection;
using Microsoft.Win32;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls;
using static PowersaveII.OzelDurumlar;
using System.Globalization;
using System.Resources;
using System.Xml;
using System.Text.RegularExpressions;
using Excel = Microsoft.Office.Interop.Excel;
using System.Threading;
using System.Windows.Media;

namespace PowersaveII
{
    /// <summary>
    /// Interaction logic for setWindow.xaml
    /// </summary>
    public partial class setWindow : Window
    {

        /// <summary>
        /// Loaded by name when the window is created; it is used only as the assembly whose
        /// embedded resources the ResourceManager reads.
        /// </summary>
        Assembly asm = Assembly.Load("PowersaveII");
        /// <summary>
        /// Owner main window, set in Window_Loaded. It supplies the register reader/writer rwd,
        /// connection open/close methods and device polling. Only a few handlers check it for null;
        /// the save path uses it directly.
        /// </summary>
        private MainWindow mWin;
        /// <summary>
        /// UI culture: every value shown in the lists is formatted with it, and its group and
        /// decimal separators are stripped or swapped before parsing.
        /// </summary>
        CultureInfo ci;
        /// <summary>
        /// Current (system) culture. Convert and TryParse calls without a format provider parse
        /// with it, so text is rewritten to its decimal separator first. Its Name also tags
        /// exported files and is checked on import.
        /// </summary>
        CultureInfo sysci;
        ResourceManager rm;
        /// <summary>
        /// A fresh onayWindow is assigned here for each confirmation question in SaveChanges_Click,
        /// and its Onaylandi flag is read after ShowDialog returns.
        /// </summary>
        onayWindow onayWin;
        /// <summary>
        /// List that last had a selection or was last passed to ChangeModeAll. LastLWKapat uses it
        /// to end the row edit in the previous list when another list is chosen or the session
        /// ends.
        /// </summary>
        ListView lastLW;

        /// <summary>
        /// Status-bar reset timer. Its Tick handler stops it, so each Start produces a single
        /// reset.
        /// </summary>
        public DispatcherTimer TimerStatusAyarlar = new DispatcherTimer();
        Dispatcher uiDispatcher;

        /// <summary>
        /// Filled by PortAyarlariDegisti: the new baud combo index, or -1 when the baud cell is
        /// unchanged.
        /// </summary>
        int degisenBaudRate;
        /// <summary>
        /// Filled by PortAyarlariDegisti: the new slave ID, with 0 meaning unchanged.
        /// </summary>
        byte degisenSlaveID;
        /// <summary>
        /// Filled by PortAyarlariDegisti: the new parity combo index, with -1 meaning unchanged.
        /// </summary>
        int degisenParite = -1;
        /// <summary>
        /// Set by WriteRegisters each time a register is written. SaveRegisters then calls
        /// SaveAndReset, and the save paths in SaveChanges_Click clear it again.
        /// </summary>
        bool ayarlarDegisti;
        /// <summary>
        /// True while a settings TextBox is being typed in: set on every key down, cleared on
        /// Return, Escape or focus loss. While true the window refuses to close and Save, Cancel
        /// and File stay disabled.
        /// </summary>
        bool editMode;

        /// <summary>
        /// Builds the ResourceManager base name from the UI language's two-letter code, for example
        /// "en" or "tr", so each UI language needs its own resource set under the lang namespace.
        /// Window_Activated rebuilds it so that a later culture change is picked up.
        /// </summary>
        public setWindow()
        {
            InitializeComponent();
            ci = Thread.CurrentThread.CurrentUICulture;
            sysci = Thread.CurrentThread.CurrentCulture;
            rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Owner must already be a MainWindow when the window loads, otherwise this cast
            // throws.
            mWin = (MainWindow)this.Owner;
            uiDispatcher = Dispatcher.CurrentDispatcher;
            // The handler is attached once per Loaded event. The 5000 ms interval is how long
            // after Start the status bar is reset.
            TimerStatusAyarlar.Tick += new EventHandler(TimerStatusAyarlar_Tick);
            TimerStatusAyarlar.Interval = TimeSpan.FromMilliseconds(5000);
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            // On every activation the window snaps to the owner's top-left corner and re-reads
            // both cultures and the resources, so a language change made while the window was
            // hidden reaches both messages and number formats.
            Top = Owner.Top;
            Left = Owner.Left;
            ci = Thread.CurrentThread.CurrentUICulture;
            sysci = Thread.CurrentThread.CurrentCulture;
            rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape hides the window only outside an edit session, because EditSettings is
            // disabled while editing. The main window's selected tab index is stored in aktifTab
            // before hiding.
            if (e.Key == Key.Escape)
            {
                if (EditSettings.IsEnabled == true)
                {
                    if (mWin != null)
                    {
                        mWin.aktifTab = mWin.tcRapidus.SelectedIndex;
                    }
                    this.Hide();
                }
            }
        }

        /// <summary>
        /// Closing is always cancelled and the window hidden instead, so the same instance and its
        /// lists stay alive. During a typing session nothing happens at all; otherwise unsaved
        /// edits are discarded by CancelSettings before hiding.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (editMode == true)
            {
                e.Cancel = true;
                return;
            }
            CancelSettings();
            e.Cancel = true;
            if (mWin != null)
            {
                mWin.aktifTab = mWin.tcRapidus.SelectedIndex;
            }
            this.Hide();
        }

        /// <summary>
        /// Writes
        /// &lt;Header&gt;&lt;Cell&gt;&lt;Model&gt;…&lt;/Model&gt;&lt;/Cell&gt;&lt;/Header&gt; with
        /// the connected device model; Import_Click compares it against the model connected at
        /// import time.
        /// </summary>
        private void ModelXMLYaz(XmlTextWriter yaz, string Header)
        {
            yaz.WriteStartElement(Header);
            yaz.WriteStartElement("Cell");
            yaz.WriteElementString("Model", Data.portSettings.deviceModel);
            yaz.WriteEndElement();
            yaz.WriteEndElement();
        }

        /// <summary>
        /// Returns the Model text of the last node that matches xpath, or an empty string when none
        /// match. A matching Cell without a Model child throws NullReferenceException, which
        /// Import_Click catches and reports.
        /// </summary>
        private string ModelXMLOku(XmlDocument xml, string xpath)
        {
            XmlNodeList cells = xml.SelectNodes(xpath);
            string DeviceModel = String.Empty;
            foreach (XmlNode cell in cells)
            {
                DeviceModel = cell["Model"].InnerText;
            }
            return DeviceModel;
        }

        /// <summary>
        /// Records the current culture's name, for example "de-DE". Exported numbers are written in
        /// that culture's decimal format, so Import_Click accepts the file only under the same
        /// name.
        /// </summary>
        private void DilXMLYaz(XmlTextWriter yaz, string Header)
        {
            yaz.WriteStartElement(Header);
            yaz.WriteStartElement("Cell");
            yaz.WriteElementString("Dil", sysci.Name);
            yaz.WriteEndElement();
            yaz.WriteEndElement();
        }

        /// <summary>
        /// Follows the same last-match rule as ModelXMLOku, but reads the Dil element.
        /// </summary>
        private string DilXMLOku(XmlDocument xml, string xpath)
        {
            XmlNodeList cells = xml.SelectNodes(xpath);
            string SystemLanguage = String.Empty;
            foreach (XmlNode cell in cells)
            {
                SystemLanguage = cell["Dil"].InnerText;
            }
            return SystemLanguage;
        }

        /// <summary>
        /// Exports one list as a Header element holding one Cell per exported item. Only items
        /// currently writable (ReadWrite true) are written, so outside an edit session the sections
        /// come out empty. The baud-rate and slave-ID cells and a SIFRE_ADRESI cell showing
        /// SIFRE_MASKE are never exported.
        /// </summary>
        private void ListeXMLYaz(XmlTextWriter yaz, string Header, ListView lv)
        {
            string value = string.Empty;

            yaz.WriteStartElement(Header);
            foreach (Hucre hucre in lv.Items)
            {
                if ((hucre.Adres == Utils.strAdres(Sabitler.SIFRE_ADRESI)) &&
                    (hucre.Deger == Sabitler.SIFRE_MASKE))
                {
                    continue;
                }
                if ((hucre.ReadWrite == false) ||
                    (hucre.Adres == Utils.strAdres(Sabitler.BAUDRATE_ADRES)) ||
                    (hucre.Adres == Utils.strAdres(Sabitler.KOLE_ID_ADRES)))
                {
                    continue;
                }

                yaz.WriteStartElement("Cell");
                yaz.WriteElementString("Adres", hucre.Adres);

                // Combo cells store their selected index. Other cells store the displayed text in
                // system-culture form. Example with ci = en-US and sysci = de-DE: "1,234.5" loses
                // its group separator to become "1234.5", and then "1234,5".
                if (hucre.Tip == "combo")
                {
                    yaz.WriteElementString("Deger", hucre.ComboDeger.ToString());
                }
                else
                {
                    value = hucre.Deger;
                    value = value.Replace(ci.NumberFormat.NumberGroupSeparator, "");
                    value = value.Replace(ci.NumberFormat.NumberDecimalSeparator, sysci.NumberFormat.NumberDecimalSeparator);
                    yaz.WriteElementString("Deger", value);
                }
                yaz.WriteEndElement();
            }
            yaz.WriteEndElement();
        }

        /// <summary>
        /// Applies file values to items matched by address, touching only writable items. Deger and
        /// editDeger change but doubleDeger does not, so WriteRegisters later sees a difference and
        /// writes. File addresses with no matching item are ignored, and a Cell lacking Adres or
        /// Deger throws.
        /// </summary>
        private void ListeXMLOku(XmlDocument xml, string xpath, ListView lv)
        {
            double val2;
            string sval1;
            string sval2;
            XmlNodeList cells = xml.SelectNodes(xpath);
            foreach (XmlNode cell in cells)
            {
                foreach (Hucre hucre in lv.Items)
                {
                    if ((hucre.ReadWrite == true) && (cell["Adres"].InnerText == hucre.Adres))
                    {
                        sval2 = cell["Deger"].InnerText;
                        // Both '.' and ',' are turned into the system decimal separator so that
                        // either style parses. The untouched sval2 is kept for integer, combo and
                        // string cells, which are parsed or stored as written.
                        sval1 = sval2;
                        sval1 = sval1.Replace(".", sysci.NumberFormat.NumberDecimalSeparator);
                        sval1 = sval1.Replace(",", sysci.NumberFormat.NumberDecimalSeparator);
                        if (hucre.Tip == "float")
                        {
                            // The value is parsed as a single-precision float in the system
                            // culture and shown with one decimal in the UI culture. Example: file
                            // "12,5" under de-DE gives 12.5, shown as "12.5" under en-US.
                            val2 = Convert.ToSingle(sval1);
                            hucre.Deger = string.Format(ci, "{0:#,0.0}", val2);
                            hucre.editDeger = val2;
                        }
                        else if (hucre.Tip == "float2")
                        {
                            val2 = Convert.ToSingle(sval1);
                            hucre.Deger = string.Format(ci, "{0:#,0.00}", val2);
                            hucre.editDeger = val2;
                        }
                        else if (hucre.Tip == "float3")
                        {
                            val2 = Convert.ToSingle(sval1);
                            hucre.Deger = string.Format(ci, "{0:#,0.000}", val2);
                            hucre.editDeger = val2;
                        }
                        else if ((hucre.Tip == "integer") || (hucre.Tip == "ctr"))
                        {
                            // Integer and ctr cells parse the raw file text with system-culture
                            // rules and show it without decimals, for example 1234 as "1,234" in
                            // en-US.
                            val2 = Convert.ToDouble(sval2);
                            hucre.Deger = string.Format(ci, "{0:#,0}", val2);
                            hucre.editDeger = val2;
                        }
                        else if (hucre.Tip == "counter")
                        {
                            val2 = Convert.ToDouble(sval1);
                            hucre.Deger = string.Format(ci, "{0:#,0.0}", val2);
                            hucre.editDeger = val2;
                        }
                        else if (hucre.Tip == "combo")
                        {
                            // The stored index picks the display text through ComboDegerGetir,
                            // which prompts the user if the index lies outside ComboListe.
                            hucre.ComboDeger = Convert.ToSingle(sval2);
                            ComboDegerGetir(hucre, lv);
                        }
                        else if (hucre.Tip == "string")
                        {
                            hucre.Deger = sval2;
                            hucre.stringEditDeger = sval2;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restores every item from the device values. Deger and editDeger come from doubleDeger,
        /// strings come from stringDeger, and combos get ComboDeger = doubleDeger. The formats
        /// match those used everywhere else, for example 1234.5 as float2 in en-US shows
        /// "1,234.50".
        /// </summary>
        public void FillCancelChanges(ListView lv)
        {
            foreach (Hucre hucre in lv.Items)
            {
                if (hucre.Tip == "float")
                {
                    hucre.Deger = string.Format(ci, "{0:#,0.0}", hucre.doubleDeger);
                    hucre.editDeger = hucre.doubleDeger;
                }
                else if (hucre.Tip == "float2")
                {
                    hucre.Deger = string.Format(ci, "{0:#,0.00}", hucre.doubleDeger);
                    hucre.editDeger = hucre.doubleDeger;
                }
                else if (hucre.Tip == "float3")
                {
                    hucre.Deger = string.Format(ci, "{0:#,0.000}", hucre.doubleDeger);
                    hucre.editDeger = hucre.doubleDeger;
                }
                else if ((hucre.Tip == "integer") || (hucre.Tip == "ctr"))
                {
                    // When the SIFRE_ADRESI cell holds SIFRE_DEGERI, the mask text is shown
                    // instead of the number and editDeger is left as it was.
                    if ((hucre.Adres == Utils.strAdres(Sabitler.SIFRE_ADRESI)) &&
                        (hucre.doubleDeger == Sabitler.SIFRE_DEGERI))
                    {
                        hucre.Deger = Sabitler.SIFRE_MASKE;
                    }
                    else
                    {
                        hucre.Deger = string.Format(ci, "{0:#,0}", hucre.doubleDeger);
                        hucre.editDeger = hucre.doubleDeger;
                    }
                }
                else if (hucre.Tip == "string")
                {
                    hucre.Deger = hucre.stringDeger;
                    hucre.stringEditDeger = hucre.stringDeger;
                }
                else if (hucre.Tip == "counter")
                {
                    hucre.Deger = string.Format(ci, "{0:#,0.0}", hucre.doubleDeger);
                    hucre.editDeger = hucre.doubleDeger;
                }
                else if (hucre.Tip == "combo")
                {
                    hucre.ComboDeger = hucre.doubleDeger;
                    ComboDegerGetir(hucre, lv);
                }
            }
        }

        /// <summary>
        /// Sets ReadWrite on items whose ReadWriteDurum equals rwGrup; all other items are left
        /// alone. Turning it off also clears rwEditDurum. As a side effect lastLW becomes lv, so
        /// after a series of calls it points at the last list passed. That is why callers run
        /// LastLWKapat before these calls.
        /// </summary>
        private void ChangeModeAll(bool editMode, ListView lv, string rwGrup)
        {
            lastLW = lv;
            if (editMode == true)
            {
                foreach (Hucre element in lv.Items)
                {
                    if (element.ReadWriteDurum == rwGrup)
                        element.ReadWrite = true;
                }
            }
            else
            {
                foreach (Hucre element in lv.Items)
                {
                    if (element.ReadWriteDurum == rwGrup)
                    {
                        element.ReadWrite = false;
                        element.rwEditDurum = false;
                    }
                }
            }
        }

        /// <summary>
        /// Ends the row edit in a list: it clears the selected item's rwEditDurum and removes the
        /// selection. A null list or a list with no selection is left as it is.
        /// </summary>
        private void LastLWKapat(ListView lv)
        {
            if (lv != null && lv.SelectedItem != null)
            {
                Hucre element = (Hucre)lv.SelectedItem;
                element.rwEditDurum = false;
                // Deselecting raises SelectionChanged. If lv_SelectionChanged is attached, it
                // finds SelectedItem null and does nothing.
                lv.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Per-key filter for a settings TextBox; setting e.Handled blocks the key. The rules
        /// depend on the selected item's Tip. Return commits the value and moves on, Escape shows
        /// the device value again, and Ctrl moves focus to SaveChanges. Any key that matches no
        /// branch is blocked.
        /// </summary>
        private void InputCharCheck(object sender, KeyEventArgs e, ListView lv)
        {
            TextBox txt = sender as TextBox;

            if (lv == null)
                return;

            if (lv.SelectedItem == null)
                return;

            Hucre element = (Hucre)lv.SelectedItem;

            // pozDec is -1 when the text has no UI decimal separator. decLen counts the separator
            // plus the digits after it; for example "12.3" gives pozDec 2 and decLen 2. The whole
            // text is measured, not the caret position.
            string decSep = ci.NumberFormat.NumberDecimalSeparator;
            int pozDec = txt.Text.IndexOf(decSep);
            int textLen = txt.Text.Length;
            int decLen = (textLen) - (pozDec);
            int selectedText = txt.SelectionLength;

            // Top-row and numpad digit keys are checked against per-type length and decimal
            // limits.
            if (((e.Key >= Key.D0) && (e.Key <= Key.D9)) ||
                ((e.Key >= Key.NumPad0) && (e.Key <= Key.NumPad9)))
            {
                if (element.Tip == "float")
                {
                    // Typing over a full selection replaces the text, so length limits are skipped
                    // in that case. The editor selects all when it appears.
                    if (selectedText == textLen)
                        return;

                    // float allows at most 12 characters while no separator is present, and one
                    // digit after it. Example: "12." (decLen 1) accepts a digit, while "12.3"
                    // (decLen 2) blocks it.
                    if ((textLen == 12) && (pozDec == -1))
                    {
                        e.Handled = true;
                        return;
                    }

                    if ((decLen > 1) && (pozDec != -1))
                    {
                        e.Handled = true;
                    }
                    return;
                }
                else if (element.Tip == "float2")
                {
                    if (selectedText == textLen)
                        return;

                    // float2 allows 7 characters while no separator is present, and two decimals:
                    // a digit is blocked once decLen exceeds 2.
                    if ((textLen == 7) && (pozDec == -1))
                    {
                        e.Handled = true;
                        return;
                    }

                    if ((decLen > 2) && (pozDec != -1))
                    {
                        e.Handled = true;
                    }
                    return;
                }
                else if (element.Tip == "float3")
                {
                    if (selectedText == textLen)
                        return;

                    // float3 allows 7 characters while no separator is present, and three
                    // decimals.
                    if ((textLen == 7) && (pozDec == -1))
                    {
                        e.Handled = true;
                        return;
                    }

                    if ((decLen > 3) && (pozDec != -1))
                    {
                        e.Handled = true;
                    }
                    return;
                }
                else if ((element.Tip == "integer") || (element.Tip == "ctr"))
                {
                    if (selectedText == textLen)
                        return;

                    // integer and ctr block digits once the text reaches 9 characters, whatever it
                    // contains.
                    if (textLen == 9)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                else if (element.Tip == "counter")
                {
                    if (selectedText == textLen)
                        return;

                    // counter allows 11 characters while no separator is present, and one decimal.
                    if ((textLen == 11) && (pozDec == -1))
                    {
                        e.Handled = true;
                        return;
                    }

                    if ((decLen > 1) && (pozDec != -1))
                    {
                        e.Handled = true;
                    }
                    return;
                }
                else if (element.Tip == "string")
                {
                    if (selectedText == textLen)
                        return;
                    // String cells stop accepting digits at 24 characters; the same limit applies
                    // to letters below.
                    if (textLen >= 24)
                    {
                        e.Handled = true;
                    }
                    return;
                }
            }
            else if (((e.Key >= Key.A) && (e.Key <= Key.Z)) || (e.Key == Key.OemQuotes))
            {
                if (element.Tip == "string")
                {
                    if (Keyboard.IsKeyToggled(Key.CapsLock) == false)
                    {
                        if (e.Key == Key.I)
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                    else
                    {
                        if (e.Key == Key.OemQuotes)
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                    if (selectedText == textLen)
                        return;
                    if (textLen >= 24)
                    {
                        e.Handled = true;
                    }
                    return;
                }
                // Letters in any numeric or combo cell are blocked.
                e.Handled = true;
                return;
            }
            else if ((e.Key == Key.Decimal) || (e.Key == Key.OemComma) || (e.Key == Key.OemPeriod))
            {
                // A decimal key is allowed once for fractional types; it is blocked when the
                // UI-culture separator is already in the text. The key is not mapped to a
                // character here, so the keyboard decides what is typed, and the Return branch
                // decides whether it parses.
                if ((element.Tip == "float") || (element.Tip == "counter") ||
                    (element.Tip == "float2") || (element.Tip == "float3"))
                {
                    if (pozDec != -1)
                    {
                        e.Handled = true;
                    }
                    return;
                }
                else if ((element.Tip == "integer") || (element.Tip == "ctr"))
                {
                    e.Handled = true;
                    return;
                }
                else if (element.Tip == "string")
                {
                    e.Handled = true;
                    return;
                }
            }
            else if ((e.Key == Key.OemMinus) || (e.Key == Key.Subtract))
            {
                // Minus is accepted only for float, float2 and float3, anywhere in the text;
                // parsing on Return decides whether the result is valid.
                if ((element.Tip == "float") || (element.Tip == "float2") || (element.Tip == "float3"))
                {
                    return;
                }
                else
                {
                    e.Handled = true;
                    return;
                }
            }
            else if (e.Key == Key.Return)
            {
                if (txt != null)
                {
                    // An untouched masked SIFRE_ADRESI cell just moves the selection down one row,
                    // with nothing committed.
                    if ((element.Adres == Utils.strAdres(Sabitler.SIFRE_ADRESI)) &&
                        (txt.Text == Sabitler.SIFRE_MASKE))
                    {
                        lv.SelectedIndex++;
                        return;
                    }
                    if (element.Tip != "string")
                    {
                        // A group separator after the first character leaves the key unhandled and
                        // nothing is committed, for example "1,234" with en-US. The editor strips
                        // separators when it appears, so this happens only when one was typed.
                        if (txt.Text.IndexOf(ci.NumberFormat.NumberGroupSeparator) > 0)
                            return;

                        // Text is rewritten from UI-culture to system-culture form before parsing,
                        // for example en-US "12.5" becomes "12,5" under a de-DE system culture.
                        string cevrimDeger = txt.Text;
                        cevrimDeger = cevrimDeger.Replace(ci.NumberFormat.NumberGroupSeparator, "");
                        cevrimDeger = cevrimDeger.Replace(ci.NumberFormat.NumberDecimalSeparator, sysci.NumberFormat.NumberDecimalSeparator);

                        double val;
                        // TryParse and the Convert calls below use the current (system) culture,
                        // which matches the rewrite above. Unparsable text keeps the editor open
                        // with the key handled.
                        bool res = double.TryParse(cevrimDeger, out val);

                        if (res == false)
                        {
                            e.Handled = true;
                            return;
                        }
                        else
                        {
                            // TextBoxMask may replace the text with the limit that was broken.
                            // Selecting all lets the user accept that limit with another Return or
                            // type over it.
                            if (TextBoxMask(txt, lv, cevrimDeger) == false)
                            {
                                txt.SelectAll();
                                e.Handled = true;
                                return;
                            }
                        }

                        // The accepted value is reformatted for display and kept in editDeger.
                        // Deger is set later by LostFocusCharCheck when the editor loses focus.
                        if (element.Tip == "float")
                        {
                            double val1 = Convert.ToDouble(cevrimDeger);
                            txt.Text = string.Format(ci, "{0:#,0.0}", val1);
                            element.editDeger = val1;
                        }
                        else if (element.Tip == "float2")
                        {
                            double val1 = Convert.ToDouble(cevrimDeger);
                            txt.Text = string.Format(ci, "{0:#,0.00}", val1);
                            element.editDeger = val1;
                        }
                        else if (element.Tip == "float3")
                        {
                            double val1 = Convert.ToDouble(cevrimDeger);
                            txt.Text = string.Format(ci, "{0:#,0.000}", val1);
                            element.editDeger = val1;
                        }
                        else if ((element.Tip == "integer") || (element.Tip == "ctr"))
                        {
                            double val1 = Convert.ToDouble(cevrimDeger);
                            txt.Text = string.Format(ci, "{0:#,0}", val1);
                            element.editDeger = val1;
                        }
                        else if (element.Tip == "counter")
                        {
                            double val1 = Convert.ToDouble(cevrimDeger);
                            txt.Text = string.Format(ci, "{0:#,0.0}", val1);
                            element.editDeger = val1;
                        }
                    }
                    else
                    {
                        // String text is trimmed, must not be empty, and may hold only ASCII
                        // letters, digits and spaces; otherwise the editor stays open.
                        txt.Text = txt.Text.Trim();

                        Regex regex = new Regex("^[a-zA-Z0-9 ]*$");
                        if (!regex.IsMatch(txt.Text))
                        {
                            e.Handled = true;
                            return;
                        }
                        if (txt.Text == "")
                        {
                            e.Handled = true;
                            return;
                        }
                        // The accepted string is kept in stringEditDeger; LostFocusCharCheck
                        // copies it into Deger.
                        element.stringEditDeger = txt.Text;
                    }
                }
                // Moves to the next row with ReadWrite true, starting just after the current row
                // and wrapping to row 0 at the end of the list. If the scan runs off the end, row
                // 0 is selected even when it is read-only, so the loop always ends.
                int i = lv.SelectedIndex;
                i++;
                if (i > lv.Items.Count - 1)
                    i = 0;
                Hucre hucre = (Hucre)lv.Items[i];
                if (hucre.ReadWrite == false)
                {
                    while (hucre.ReadWrite == false)
                    {
                        i++;
                        if (i > lv.Items.Count - 1)
                        {
                            lv.SelectedIndex = 0;
                            return;
                        }
                        hucre = (Hucre)lv.Items[i];
                    }
                    lv.SelectedIndex = i;
                }
                else
                {
                    lv.SelectedIndex = i;
                }
                // A commit ends the typing session and turns back on the buttons that
                // txtAyarlar_KeyDown disabled.
                editMode = false;
                SaveChanges.IsEnabled = true;
                CancelChanges.IsEnabled = true;
                FileSettings.IsEnabled = true;
                return;
            }
            else if (e.Key == Key.Escape)
            {
                // Escape resets only the text to the device value. editDeger keeps whatever was
                // last committed, and LostFocusCharCheck shows that value when focus leaves.
                if (element.Tip == "float")
                {
                    txt.Text = string.Format(ci, "{0:#,0.0}", element.doubleDeger);
                }
                else if (element.Tip == "float2")
                {
                    txt.Text = string.Format(ci, "{0:#,0.00}", element.doubleDeger);
                }
                else if (element.Tip == "float3")
                {
                    txt.Text = string.Format(ci, "{0:#,0.000}", element.doubleDeger);
                }
                else if ((element.Tip == "integer") || (element.Tip == "ctr"))
                {
                    if ((element.Adres == Utils.strAdres(Sabitler.SIFRE_ADRESI)) &&
                        (element.doubleDeger == Sabitler.SIFRE_DEGERI))
                    {
                        txt.Text = Sabitler.SIFRE_MASKE;
                    }
                    else
                    {
                        txt.Text = string.Format(ci, "{0:#,0}", element.doubleDeger);
                    }
                }
                else if (element.Tip == "string")
                {
                    txt.Text = element.stringDeger;
                }
                else if (element.Tip == "counter")
                {
                    // counter uses "#0.0" here, which has no group separator; for example 1234.5
                    // shows as "1234.5".
                    txt.Text = string.Format(ci, "{0:#0.0}", element.doubleDeger);
                }
                txt.Focus();
                txt.SelectAll();
                editMode = false;
                SaveChanges.IsEnabled = true;
                CancelChanges.IsEnabled = true;
                FileSettings.IsEnabled = true;
                return;
            }
            else if ((e.Key == Key.LeftCtrl) || (e.Key == Key.RightCtrl))
            {
                // Ctrl moves focus to SaveChanges. The editor's LostFocus handler then ends the
                // typing session.
                SaveChanges.Focus();
                return;
            }
            else
            {
                // Any key not covered by the branches above is marked handled.
                e.Handled = true;
            }
        }

        /// <summary>
        /// After an edit, puts the committed value into Deger for display. editDeger == -1 and an
        /// empty stringEditDeger both mean nothing was committed, and the device value is shown
        /// instead. The event is marked handled first so it does not travel further.
        /// </summary>
        private void LostFocusCharCheck(object sender, RoutedEventArgs e, ListView lv)
        {
            e.Handled = true; //Manuel handled gerekiyor

            if (lv == null)
                return;

            if (lv.SelectedItem == null)
                return;

            Hucre element = (Hucre)lv.SelectedItem;
            if (element.Tip == "float")
            {
                if (element.editDeger == -1)
                    element.Deger = string.Format(ci, "{0:#,0.0}", element.doubleDeger);
                else
                    element.Deger = string.Format(ci, "{0:#,0.0}", element.editDeger);
            }
            else if (element.Tip == "float2")
            {
                if (element.editDeger == -1)
                    element.Deger = string.Format(ci, "{0:#,0.00}", element.doubleDeger);
                else
                    element.Deger = string.Format(ci, "{0:#,0.00}", element.editDeger);
            }
            else if (element.Tip == "float3")
            {
                if (element.editDeger == -1)
                    element.Deger = string.Format(ci, "{0:#,0.000}", element.doubleDeger);
                else
                    element.Deger = string.Format(ci, "{0:#,0.000}", element.editDeger);
            }
            else if ((element.Tip == "integer") || (element.Tip == "ctr"))
            {
                if (element.editDeger == -1)
                    element.Deger = string.Format(ci, "{0:#,0}", element.doubleDeger);
                else
                    element.Deger = string.Format(ci, "{0:#,0}", element.editDeger);
            }
            else if (element.Tip == "string")
            {
                // For strings, an empty stringEditDeger counts as "not edited"; the Return branch
                // never stores an empty string there.
                if (element.stringEditDeger == "")
                    element.Deger = element.stringDeger;
                else
                    element.Deger = element.stringEditDeger;
            }
            else if (element.Tip == "counter")
            {
                if (element.editDeger == -1)
                    element.Deger = string.Format(ci, "{0:#0.0}", element.doubleDeger);
                else
                    element.Deger = string.Format(ci, "{0:#0.0}", element.editDeger);
            }
        }

        /// <summary>
        /// Range check on a committed number. It returns false after writing the broken limit into
        /// the editor. HEDEF_COSFI1_ADRES has a band around zero: negative values must be -0.8 or
        /// less and non-negative ones 0.8 or more, so -0.5 becomes "-0.8" while 0.95 passes. Other
        /// cells are checked against AltLimit and UstLimit only when both are set and UstLimitOzel
        /// is empty.
        /// </summary>
        private bool TextBoxMask(object sender, ListView lv, string cevrimDeger)
        {
            TextBox txt = (TextBox)sender;
            Hucre element = (Hucre)lv.SelectedItem;

            if (element.Adres == Utils.strAdres(Sabitler.HEDEF_COSFI1_ADRES))
            {
                double deg = Convert.ToDouble(cevrimDeger);
                if (deg < 0)
                {
                    // The limits are written with '.' and converted to the system separator for
                    // parsing, and to the UI separator for display.
                    if (deg > Convert.ToDouble("-0.8".Replace(".", sysci.NumberFormat.NumberDecimalSeparator)))
                    {
                        txt.Text = "-0.8".Replace(".", ci.NumberFormat.NumberDecimalSeparator);
                        return false;
                    }
                }
                else
                {
                    if (deg < Convert.ToDouble("0.8".Replace(".", sysci.NumberFormat.NumberDecimalSeparator)))
                    {
                        txt.Text = "0.8".Replace(".", ci.NumberFormat.NumberDecimalSeparator);
                        return false;
                    }
                }
            }
            // Example: AltLimit "1" and UstLimit "100". A value of 150 is rejected and the text
            // becomes "100"; a value of 0 becomes "1"; 50 passes.
            if ((element.AltLimit != "") && (element.UstLimit != "") && (element.UstLimitOzel == ""))
            {
                double deg = Convert.ToDouble(cevrimDeger);
                if (deg < Convert.ToDouble(element.AltLimit.Replace(".", sysci.NumberFormat.NumberDecimalSeparator)))
                {
                    txt.Text = element.AltLimit.Replace(".", ci.NumberFormat.NumberDecimalSeparator);
                    return false;
                }
                if (deg > Convert.ToDouble(element.UstLimit.Replace(".", sysci.NumberFormat.NumberDecimalSeparator)))
                {
                    txt.Text = element.UstLimit.Replace(".", ci.NumberFormat.NumberDecimalSeparator);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Key handling for combo editors. Return moves to the next writable row with the same wrap
        /// rule as InputCharCheck, Escape restores the device index, and Ctrl focuses SaveChanges.
        /// The chosen value itself reaches the item through the selection change, not here.
        /// </summary>
        private void ComboCheck(object sender, KeyEventArgs e, ListView lv)
        {
            ComboBox cmb = sender as ComboBox;

            if (lv == null)
                return;

            if (lv.SelectedItem == null)
                return;

            Hucre element = (Hucre)lv.SelectedItem;

            if (e.Key == Key.Return)
            {
                int i = lv.SelectedIndex;
                i++;
                if (i > lv.Items.Count - 1)
                    i = 0;
                Hucre hucre = (Hucre)lv.Items[i];
                if (hucre.ReadWrite == false)
                {
                    while (hucre.ReadWrite == false)
                    {
                        i++;
                        if (i > lv.Items.Count - 1)
                        {
                            lv.SelectedIndex = 0;
                            return;
                        }
                        hucre = (Hucre)lv.Items[i];
                    }
                    lv.SelectedIndex = i;
                }
                else
                {
                    lv.SelectedIndex = i;
                }
                return;
            }
            else if (e.Key == Key.Escape)
            {
                // doubleDeger holds the device's index; the cast truncates it to an int.
                cmb.SelectedIndex = (Int32)element.doubleDeger;
                return;
            }
            else if ((e.Key == Key.LeftCtrl) || (e.Key == Key.RightCtrl))
            {
                SaveChanges.Focus();
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Refreshes Deger from the selected item's ComboDeger. This method does not read the
        /// ComboBox, so ComboDeger must already hold the new index when it runs.
        /// </summary>
        private void ComboChange(object sender, SelectionChangedEventArgs e, ListView lv)
        {
            Hucre element = (Hucre)lv.SelectedItem;
            if (element != null)
            {
                ComboDegerGetir(element, lv);
            }
        }

        /// <summary>
        /// Maps ComboDeger to its text in ComboListe. An index outside the list throws, and the
        /// user then chooses between ending the process with exit code 1 and carrying on with Deger
        /// unchanged.
        /// </summary>
        public void ComboDegerGetir(Hucre h, ListView lv)
        {
            try
            {
                h.Deger = h.ComboListe[(Int32)h.ComboDeger];
            }
            catch (Exception exp)
            {
                MessageBoxResult result = System.Windows.MessageBox.Show(exp.Message + "\n" + "Cihaz modeliniz yanlış olabilir! (" + "Device model may be wrong!" + ")" + "\n" +
                    "Çıkmak ister misiniz? (" + "Do you want to exit?" + ")",
                                             "Hata",
                                             System.Windows.MessageBoxButton.YesNo,
                                             System.Windows.MessageBoxImage.Exclamation,
                                             MessageBoxResult.No);
                if (result == MessageBoxResult.Yes)
                {
                    System.Environment.Exit(1);
                }
            }
        }

        /// <summary>
        /// For the listed model codes, one model-specific compensation cell decides which Kademe
        /// lists are editable. ComboDeger above 0 makes list 3 RW and the other lists RO; 0 does
        /// the reverse. Every item touched gets ReadWrite false, so ChangeModeAll must run
        /// afterwards to open the RW items. Other models and addresses change nothing, and a null
        /// mWin skips everything.
        /// </summary>
        private void KademeAyarlarOzelDurum(Hucre h)
        {
            if (mWin == null)
                return;

            switch (Data.portSettings.deviceModel)
            {
                case "606011":
                    if (h.Adres == "42077")
                    {
                        if (h.ComboDeger > 0)
                        {
                            foreach (Hucre yaz in lvKademeAyarlar1.Items)
                            {
                                yaz.ReadWriteDurum = "RO";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar2.Items)
                            {
                                yaz.ReadWriteDurum = "RO";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar3.Items)
                            {
                                yaz.ReadWriteDurum = "RW";
                                yaz.ReadWrite = false;
                            }
                        }
                        else
                        {
                            foreach (Hucre yaz in lvKademeAyarlar1.Items)
                            {
                                yaz.ReadWriteDurum = "RW";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar2.Items)
                            {
                                yaz.ReadWriteDurum = "RW";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar3.Items)
                            {
                                yaz.ReadWriteDurum = "RO";
                                yaz.ReadWrite = false;
                            }
                        }
                    }
                    break;
                // These models also use lists 4 and 5, which follow lists 1 and 2.
                case "606014":
                    if (h.Adres == "42125")
                    {
                        if (h.ComboDeger > 0)
                        {
                            foreach (Hucre yaz in lvKademeAyarlar1.Items)
                            {
                                yaz.ReadWriteDurum = "RO";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar2.Items)
                            {
                                yaz.ReadWriteDurum = "RO";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar3.Items)
                            {
                                yaz.ReadWriteDurum = "RW";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar4.Items)
                            {
                                yaz.ReadWriteDurum = "RO";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar5.Items)
                            {
                                yaz.ReadWriteDurum = "RO";
                                yaz.ReadWrite = false;
                            }
                        }
                        else
                        {
                            foreach (Hucre yaz in lvKademeAyarlar1.Items)
                            {
                                yaz.ReadWriteDurum = "RW";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar2.Items)
                            {
                                yaz.ReadWriteDurum = "RW";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar3.Items)
                            {
                                yaz.ReadWriteDurum = "RO";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar4.Items)
                            {
                                yaz.ReadWriteDurum = "RW";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar5.Items)
                            {
                                yaz.ReadWriteDurum = "RW";
                                yaz.ReadWrite = false;
                            }
                        }
                    }
                    break;
                case "606021":
                    if (h.Adres == "42069")
                    {
                        if (h.ComboDeger > 0)
                        {
                            foreach (Hucre yaz in lvKademeAyarlar1.Items)
                            {
                                yaz.ReadWriteDurum = "RO";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar2.Items)
                            {
                                yaz.ReadWriteDurum = "RO";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar3.Items)
                            {
                                yaz.ReadWriteDurum = "RW";
                                yaz.ReadWrite = false;
                            }
                        }
                        else
                        {
                            foreach (Hucre yaz in lvKademeAyarlar1.Items)
                            {
                                yaz.ReadWriteDurum = "RW";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar2.Items)
                            {
                                yaz.ReadWriteDurum = "RW";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar3.Items)
                            {
                                yaz.ReadWriteDurum = "RO";
                                yaz.ReadWrite = false;
                            }
                        }
                    }
                    break;
                // Two model codes share one selector address and the three-list layout.
                case "606001":
                case "606030":
                    if (h.Adres == "42075")
                    {
                        if (h.ComboDeger > 0)
                        {
                            foreach (Hucre yaz in lvKademeAyarlar1.Items)
                            {
                                yaz.ReadWriteDurum = "RO";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar2.Items)
                            {
                                yaz.ReadWriteDurum = "RO";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar3.Items)
                            {
                                yaz.ReadWriteDurum = "RW";
                                yaz.ReadWrite = false;
                            }
                        }
                        else
                        {
                            foreach (Hucre yaz in lvKademeAyarlar1.Items)
                            {
                                yaz.ReadWriteDurum = "RW";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar2.Items)
                            {
                                yaz.ReadWriteDurum = "RW";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar3.Items)
                            {
                                yaz.ReadWriteDurum = "RO";
                                yaz.ReadWrite = false;
                            }
                        }
                    }
                    break;
                // Same five-list rule as 606014, with a different selector address.
                case "606002":
                case "606007":
                    if (h.Adres == "42123")
                    {
                        if (h.ComboDeger > 0)
                        {
                            foreach (Hucre yaz in lvKademeAyarlar1.Items)
                            {
                                yaz.ReadWriteDurum = "RO";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar2.Items)
                            {
                                yaz.ReadWriteDurum = "RO";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar3.Items)
                            {
                                yaz.ReadWriteDurum = "RW";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar4.Items)
                            {
                                yaz.ReadWriteDurum = "RO";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar5.Items)
                            {
                                yaz.ReadWriteDurum = "RO";
                                yaz.ReadWrite = false;
                            }
                        }
                        else
                        {
                            foreach (Hucre yaz in lvKademeAyarlar1.Items)
                            {
                                yaz.ReadWriteDurum = "RW";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar2.Items)
                            {
                                yaz.ReadWriteDurum = "RW";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar3.Items)
                            {
                                yaz.ReadWriteDurum = "RO";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar4.Items)
                            {
                                yaz.ReadWriteDurum = "RW";
                                yaz.ReadWrite = false;
                            }
                            foreach (Hucre yaz in lvKademeAyarlar5.Items)
                            {
                                yaz.ReadWriteDurum = "RW";
                                yaz.ReadWrite = false;
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Attached only during an edit session. Selecting a row in another list first ends the row
        /// edit in the previous list; then only the selected row is flagged with rwEditDurum.
        /// Marking the event handled stops it from bubbling to enclosing elements.
        /// </summary>
        private void lv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;

            ListView lv = (ListView)sender;
            if (lv != null)
            {
                if (lv.SelectedItem != null)
                {
                    if (lv != lastLW)
                    {
                        // lastLW can still be null before any list has been touched; LastLWKapat
                        // accepts null.
                        LastLWKapat(lastLW);
                    }
                    lastLW = lv;

                    // Clears every row's flag first, so at most one row in this list is flagged.
                    foreach (Hucre element in lv.Items)
                    {
                        element.rwEditDurum = false;
                    }

                    Hucre element1 = (Hucre)lv.SelectedItem;
                    element1.rwEditDurum = true;
                }
            }
        }

        /// <summary>
        /// When an editor TextBox appears, it takes focus, drops group separators and selects all.
        /// For example "1,234.5" becomes "1234.5" in en-US, and the next digit replaces the whole
        /// value, because the selection covers the text.
        /// </summary>
        private void txtAyarlar_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == false)
                return;

            TextBox txt = (TextBox)sender;

            if (txt != null)
            {
                txt.Focus();
                string sval = txt.Text;
                sval = sval.Replace(ci.NumberFormat.NumberGroupSeparator, "");
                txt.Text = sval;
                txt.SelectAll();
            }
        }

        /// <summary>
        /// Losing focus ends a typing session even without Return, turns the buttons back on, and
        /// passes the TextBox to LostFocusCharCheck by name; names not listed here are ignored.
        /// Each editor name must map to the same list here and in txtAyarlar_KeyDown.
        /// </summary>
        private void txtAyarlar_LostFocus(object sender, RoutedEventArgs e)
        {
            editMode = false;
            SaveChanges.IsEnabled = true;
            CancelChanges.IsEnabled = true;
            FileSettings.IsEnabled = true;

            TextBox txt = (TextBox)sender;
            if (txt != null)
            {
                switch (txt.Name)
                {
                    case "txtTemelAyarlar1":
                        LostFocusCharCheck(sender, e, lvTemelAyarlar1);
                        break;
                    case "txtTemelAyarlar2":
                        LostFocusCharCheck(sender, e, lvTemelAyarlar2);
                        break;
                    case "txtTemelAyarlar3":
                        LostFocusCharCheck(sender, e, lvTemelAyarlar3);
                        break;
                    case "txtKademeAyarlar1":
                        LostFocusCharCheck(sender, e, lvKademeAyarlar1);
                        break;
                    case "txtKademeAyarlar2":
                        LostFocusCharCheck(sender, e, lvKademeAyarlar2);
                        break;
                    case "txtKademeAyarlar3":
                        LostFocusCharCheck(sender, e, lvKademeAyarlar3);
                        break;
                    case "txtKademeAyarlar4":
                        LostFocusCharCheck(sender, e, lvKademeAyarlar4);
                        break;
                    case "txtKademeAyarlar5":
                        LostFocusCharCheck(sender, e, lvKademeAyarlar5);
                        break;
                    case "txtKompanzasyon":
                        LostFocusCharCheck(sender, e, lvKompanzasyonAyarlar);
                        break;
                    case "txtAlarmAyarlar1":
                        LostFocusCharCheck(sender, e, lvAlarmAyarlar1);
                        break;
                    case "txtAlarmAyarlar2":
                        LostFocusCharCheck(sender, e, lvAlarmAyarlar2);
                        break;
                    case "txtAlarmAyarlar3":
                        LostFocusCharCheck(sender, e, lvAlarmAyarlar3);
                        break;
                    case "txtAlarmAyarlar4":
                        LostFocusCharCheck(sender, e, lvAlarmAyarlar4);
                        break;
                    case "txtAlarmAyarlar5":
                        LostFocusCharCheck(sender, e, lvAlarmAyarlar5);
                        break;
                    case "txtAlarmAyarlar6":
                        LostFocusCharCheck(sender, e, lvAlarmAyarlar6);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Any key in an editor starts a typing session, and the buttons stay disabled until
        /// Return, Escape or focus loss. The TextBox name decides which ListView's selected item
        /// the key is checked against.
        /// </summary>
        private void txtAyarlar_KeyDown(object sender, KeyEventArgs e)
        {
            editMode = true;
            SaveChanges.IsEnabled = false;
            CancelChanges.IsEnabled = false;
            FileSettings.IsEnabled = false;

            TextBox txt = (TextBox)sender;
            if (txt != null)
            {
                switch (txt.Name)
                {
                    case "txtTemelAyarlar1":
                        InputCharCheck(sender, e, lvTemelAyarlar1);
                        break;
                    case "txtTemelAyarlar2":
                        InputCharCheck(sender, e, lvTemelAyarlar2);
                        break;
                    case "txtTemelAyarlar3":
                        InputCharCheck(sender, e, lvTemelAyarlar3);
                        break;
                    case "txtKademeAyarlar1":
                        InputCharCheck(sender, e, lvKademeAyarlar1);
                        break;
                    case "txtKademeAyarlar2":
                        InputCharCheck(sender, e, lvKademeAyarlar2);
                        break;
                    case "txtKademeAyarlar3":
                        InputCharCheck(sender, e, lvKademeAyarlar3);
                        break;
                    case "txtKademeAyarlar4":
                        InputCharCheck(sender, e, lvKademeAyarlar4);
                        break;
                    case "txtKademeAyarlar5":
                        InputCharCheck(sender, e, lvKademeAyarlar5);
                        break;
                    case "txtKompanzasyon":
                        InputCharCheck(sender, e, lvKompanzasyonAyarlar);
                        break;
                    case "txtAlarmAyarlar1":
                        InputCharCheck(sender, e, lvAlarmAyarlar1);
                        break;
                    case "txtAlarmAyarlar2":
                        InputCharCheck(sender, e, lvAlarmAyarlar2);
                        break;
                    case "txtAlarmAyarlar3":
                        InputCharCheck(sender, e, lvAlarmAyarlar3);
                        break;
                    case "txtAlarmAyarlar4":
                        InputCharCheck(sender, e, lvAlarmAyarlar4);
                        break;
                    case "txtAlarmAyarlar5":
                        InputCharCheck(sender, e, lvAlarmAyarlar5);
                        break;
                    case "txtAlarmAyarlar6":
                        InputCharCheck(sender, e, lvAlarmAyarlar6);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// A combo editor takes focus when it appears, so that keys reach cmbAyarlar_KeyDown.
        /// </summary>
        private void cmbAyarlar_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == false)
                return;

            ComboBox cmb = (ComboBox)sender;

            if (cmb != null)
            {
                cmb.Focus();
            }
        }

        /// <summary>
        /// Every key is marked handled. Only during an edit session (EditSettings disabled) is it
        /// passed to ComboCheck with the combo's list, chosen by control name.
        /// </summary>
        private void cmbAyarlar_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true; //Manuel handled gerekiyor

            ComboBox cmb = (ComboBox)sender;
            if (cmb != null)
            {
                if (!EditSettings.IsEnabled)
                {
                    switch (cmb.Name)
                    {
                        case "cmbTemelAyarlar1":
                            ComboCheck(sender, e, lvTemelAyarlar1);
                            break;
                        case "cmbTemelAyarlar2":
                            ComboCheck(sender, e, lvTemelAyarlar2);
                            break;
                        case "cmbTemelAyarlar3":
                            ComboCheck(sender, e, lvTemelAyarlar3);
                            break;
                        case "cmbKademeAyarlar1":
                            ComboCheck(sender, e, lvKademeAyarlar1);
                            break;
                        case "cmbKademeAyarlar2":
                            ComboCheck(sender, e, lvKademeAyarlar2);
                            break;
                        case "cmbKademeAyarlar3":
                            ComboCheck(sender, e, lvKademeAyarlar3);
                            break;
                        case "cmbKademeAyarlar4":
                            ComboCheck(sender, e, lvKademeAyarlar4);
                            break;
                        case "cmbKademeAyarlar5":
                            ComboCheck(sender, e, lvKademeAyarlar5);
                            break;
                        case "cmbKompanzasyon":
                            ComboCheck(sender, e, lvKompanzasyonAyarlar);
                            break;
                        case "cmbAlarmAyarlar1":
                            ComboCheck(sender, e, lvAlarmAyarlar1);
                            break;
                        case "cmbAlarmAyarlar2":
                            ComboCheck(sender, e, lvAlarmAyarlar2);
                            break;
                        case "cmbAlarmAyarlar3":
                            ComboCheck(sender, e, lvAlarmAyarlar3);
                            break;
                        case "cmbAlarmAyarlar4":
                            ComboCheck(sender, e, lvAlarmAyarlar4);
                            break;
                        case "cmbAlarmAyarlar5":
                            ComboCheck(sender, e, lvAlarmAyarlar5);
                            break;
                        case "cmbAlarmAyarlar6":
                            ComboCheck(sender, e, lvAlarmAyarlar6);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Marking the event handled stops the combo's SelectionChanged from bubbling to the
        /// ListView's lv_SelectionChanged. Changes are applied only during an edit session.
        /// </summary>
        private void cmbAyarlar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;

            ComboBox cmb = (ComboBox)sender;
            if (cmb != null)
            {
                if (!EditSettings.IsEnabled)
                {
                    switch (cmb.Name)
                    {
                        case "cmbTemelAyarlar1":
                            ComboChange(sender, e, lvTemelAyarlar1);
                            break;
                        case "cmbTemelAyarlar2":
                            ComboChange(sender, e, lvTemelAyarlar2);
                            break;
                        case "cmbTemelAyarlar3":
                            ComboChange(sender, e, lvTemelAyarlar3);
                            break;
                        case "cmbKademeAyarlar1":
                            ComboChange(sender, e, lvKademeAyarlar1);
                            break;
                        case "cmbKademeAyarlar2":
                            ComboChange(sender, e, lvKademeAyarlar2);
                            break;
                        case "cmbKademeAyarlar3":
                            ComboChange(sender, e, lvKademeAyarlar3);
                            break;
                        case "cmbKademeAyarlar4":
                            ComboChange(sender, e, lvKademeAyarlar4);
                            break;
                        case "cmbKademeAyarlar5":
                            ComboChange(sender, e, lvKademeAyarlar5);
                            break;
                        case "cmbKompanzasyon":
                            ComboChange(sender, e, lvKompanzasyonAyarlar);
                            break;
                        case "cmbAlarmAyarlar1":
                            ComboChange(sender, e, lvAlarmAyarlar1);
                            break;
                        case "cmbAlarmAyarlar2":
                            ComboChange(sender, e, lvAlarmAyarlar2);
                            break;
                        case "cmbAlarmAyarlar3":
                            ComboChange(sender, e, lvAlarmAyarlar3);
                            break;
                        case "cmbAlarmAyarlar4":
                            ComboChange(sender, e, lvAlarmAyarlar4);
                            break;
                        case "cmbAlarmAyarlar5":
                            ComboChange(sender, e, lvAlarmAyarlar5);
                            break;
                        case "cmbAlarmAyarlar6":
                            ComboChange(sender, e, lvAlarmAyarlar6);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the XML file in the fixed order that Import_Click reads: model, system language,
        /// then the fifteen lists by section name. The writer is closed on both success and
        /// failure. A failure shows the exception text and skips the success status.
        /// </summary>
        private void Export_Click(object sender, RoutedEventArgs e)
        {
            string outputFileName = null;

            SaveFileDialog dlg = new SaveFileDialog();
            dlg.RestoreDirectory = true;
            dlg.Filter = "Xml documents (.xml)|*.xml";
            if (dlg.ShowDialog() == true)
                outputFileName = dlg.FileName;
            if (outputFileName != null)
            {
                // XmlTextWriter creates or overwrites the chosen file as soon as it is
                // constructed, before anything is written.
                XmlTextWriter myXmlTextWriter = new XmlTextWriter(outputFileName, System.Text.Encoding.UTF8);
                myXmlTextWriter.Formatting = Formatting.Indented;
                try
                {
                    myXmlTextWriter.WriteStartDocument();
                    // The section names must match the XPath strings in Import_Click exactly.
                    myXmlTextWriter.WriteStartElement("Settings");

                    ModelXMLYaz(myXmlTextWriter, "CihazModeli");
                    DilXMLYaz(myXmlTextWriter, "SistemDili");

                    ListeXMLYaz(myXmlTextWriter, "TemelAyarlar1", lvTemelAyarlar1);
                    ListeXMLYaz(myXmlTextWriter, "TemelAyarlar2", lvTemelAyarlar2);
                    ListeXMLYaz(myXmlTextWriter, "TemelAyarlar3", lvTemelAyarlar3);

                    ListeXMLYaz(myXmlTextWriter, "KademeAyarlar1", lvKademeAyarlar1);
                    ListeXMLYaz(myXmlTextWriter, "KademeAyarlar2", lvKademeAyarlar2);
                    ListeXMLYaz(myXmlTextWriter, "KademeAyarlar3", lvKademeAyarlar3);
                    ListeXMLYaz(myXmlTextWriter, "KademeAyarlar4", lvKademeAyarlar4);
                    ListeXMLYaz(myXmlTextWriter, "KademeAyarlar5", lvKademeAyarlar5);

                    ListeXMLYaz(myXmlTextWriter, "KompanzasyonAyarlar", lvKompanzasyonAyarlar);

                    ListeXMLYaz(myXmlTextWriter, "AlarmAyarlar1", lvAlarmAyarlar1);
                    ListeXMLYaz(myXmlTextWriter, "AlarmAyarlar2", lvAlarmAyarlar2);
                    ListeXMLYaz(myXmlTextWriter, "AlarmAyarlar3", lvAlarmAyarlar3);
                    ListeXMLYaz(myXmlTextWriter, "AlarmAyarlar4", lvAlarmAyarlar4);
                    ListeXMLYaz(myXmlTextWriter, "AlarmAyarlar5", lvAlarmAyarlar5);
                    ListeXMLYaz(myXmlTextWriter, "AlarmAyarlar6", lvAlarmAyarlar6);

                    myXmlTextWriter.WriteEndElement();
                    myXmlTextWriter.Close();
                    Console.WriteLine("XML dosyası oluşturuldu ve veriler eklendi.");
                }
                catch (Exception exp)
                {
                    myXmlTextWriter.Close();
                    Metodlar.AlertGoster(exp.Message, System.Windows.Media.Brushes.DarkRed, this);
                    return;
                }

                // The success message comes from the resources loaded for the UI culture.
                Metodlar.StatusBarAlert(rm.GetString("msgFileSaveSuccess", ci), System.Windows.Media.Brushes.DarkGreen,
                    System.Windows.Media.Brushes.LightGreen, null, this);
            }
        }

        /// <summary>
        /// Loads a settings file only if its model equals the connected device model and its
        /// language tag equals the current culture name, because the values are stored in that
        /// culture's number format. Sections are then applied list by list. An exception stops the
        /// import part-way, with the lists before it already changed.
        /// </summary>
        private void Import_Click(object sender, RoutedEventArgs e)
        {
            string InputFile = null;

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.RestoreDirectory = true;
            dlg.Filter = "Xml documents (.xml)|*.xml";
            if (dlg.ShowDialog() == true)
                InputFile = dlg.FileName;
            if (InputFile != null)
            {
                XmlDocument xml = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                xml.XmlResolver = null;
                try
                {
                    xml.Load(InputFile);
                    // The model text must equal Data.portSettings.deviceModel exactly; otherwise
                    // nothing is applied.
                    if (ModelXMLOku(xml, "/Settings/CihazModeli/Cell") != Data.portSettings.deviceModel)
                    {
                        Metodlar.AlertGoster(rm.GetString("msgDosyaOkuModel", ci), System.Windows.Media.Brushes.DarkRed, this);
                        return;
                    }

                    // The culture name must match exactly, for example "de-DE" against "de-AT"
                    // fails.
                    if (DilXMLOku(xml, "/Settings/SistemDili/Cell") != sysci.Name)
                    {
                        Metodlar.AlertGoster(rm.GetString("msgDosyaOkuDil", ci), System.Windows.Media.Brushes.DarkRed, this);
                        return;
                    }

                    ListeXMLOku(xml, "/Settings/TemelAyarlar1/Cell", lvTemelAyarlar1);
                    ListeXMLOku(xml, "/Settings/TemelAyarlar2/Cell", lvTemelAyarlar2);
                    ListeXMLOku(xml, "/Settings/TemelAyarlar3/Cell", lvTemelAyarlar3);

                    ListeXMLOku(xml, "/Settings/KademeAyarlar1/Cell", lvKademeAyarlar1);
                    ListeXMLOku(xml, "/Settings/KademeAyarlar2/Cell", lvKademeAyarlar2);
                    ListeXMLOku(xml, "/Settings/KademeAyarlar3/Cell", lvKademeAyarlar3);
                    ListeXMLOku(xml, "/Settings/KademeAyarlar4/Cell", lvKademeAyarlar4);
                    ListeXMLOku(xml, "/Settings/KademeAyarlar5/Cell", lvKademeAyarlar5);

                    ListeXMLOku(xml, "/Settings/KompanzasyonAyarlar/Cell", lvKompanzasyonAyarlar);

                    ListeXMLOku(xml, "/Settings/AlarmAyarlar1/Cell", lvAlarmAyarlar1);
                    ListeXMLOku(xml, "/Settings/AlarmAyarlar2/Cell", lvAlarmAyarlar2);
                    ListeXMLOku(xml, "/Settings/AlarmAyarlar3/Cell", lvAlarmAyarlar3);
                    ListeXMLOku(xml, "/Settings/AlarmAyarlar4/Cell", lvAlarmAyarlar4);
                    ListeXMLOku(xml, "/Settings/AlarmAyarlar5/Cell", lvAlarmAyarlar5);
                    ListeXMLOku(xml, "/Settings/AlarmAyarlar6/Cell", lvAlarmAyarlar6);
                }
                catch (Exception exp) 
                {
                    Metodlar.AlertGoster(exp.Message, System.Windows.Media.Brushes.DarkRed, this);
                    return;
                }
                Metodlar.StatusBarAlert(rm.GetString("msgFileReadSuccess", ci), System.Windows.Media.Brushes.DarkGreen,
                    System.Windows.Media.Brushes.LightGreen, null, this);
                // Imported values are not written to the device yet; enabling SaveChanges lets the
                // user send them.
                SaveChanges.IsEnabled = true;
            }
        }

        /// <summary>
        /// Starts an edit session. KademeAyarlarOzelDurum runs first for every compensation item,
        /// because it rewrites ReadWriteDurum and clears ReadWrite; ChangeModeAll then opens the RW
        /// items. The selection handlers attached here are removed again by CancelSettings and by a
        /// successful SaveRegisters.
        /// </summary>
        private void EditSettings_Click(object sender, RoutedEventArgs e)
        {
            EditSettings.IsEnabled = false;
            CancelChanges.IsEnabled = true;
            SaveChanges.IsEnabled = true;
            FileSettings.IsEnabled = true;

            foreach(Hucre temp in lvKompanzasyonAyarlar.Items)
            {
                KademeAyarlarOzelDurum(temp);
            }

            ChangeModeAll(true, lvTemelAyarlar1, "RW");
            ChangeModeAll(true, lvTemelAyarlar2, "RW");
            ChangeModeAll(true, lvTemelAyarlar3, "RW");
            ChangeModeAll(true, lvKademeAyarlar1, "RW");
            ChangeModeAll(true, lvKademeAyarlar2, "RW");
            ChangeModeAll(true, lvKademeAyarlar3, "RW");
            ChangeModeAll(true, lvKademeAyarlar4, "RW");
            ChangeModeAll(true, lvKademeAyarlar5, "RW");
            ChangeModeAll(true, lvKompanzasyonAyarlar, "RW");
            ChangeModeAll(true, lvAlarmAyarlar1, "RW");
            ChangeModeAll(true, lvAlarmAyarlar2, "RW");
            ChangeModeAll(true, lvAlarmAyarlar3, "RW");
            ChangeModeAll(true, lvAlarmAyarlar4, "RW");
            ChangeModeAll(true, lvAlarmAyarlar5, "RW");
            ChangeModeAll(true, lvAlarmAyarlar6, "RW");

            // Each handler is added once per session, and EditSettings is disabled until the
            // session ends, which keeps additions and removals paired.
            lvTemelAyarlar1.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged); 
            lvTemelAyarlar2.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged); 
            lvTemelAyarlar3.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged); 
            lvKademeAyarlar1.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged); 
            lvKademeAyarlar2.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged); 
            lvKademeAyarlar3.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged); 
            lvKademeAyarlar4.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged); 
            lvKademeAyarlar5.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged); 
            lvKompanzasyonAyarlar.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged); 
            lvAlarmAyarlar1.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged); 
            lvAlarmAyarlar2.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged); 
            lvAlarmAyarlar3.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar4.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged); 
            lvAlarmAyarlar5.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged); 
            lvAlarmAyarlar6.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged); 
        }

        private void CancelChanges_Click(object sender, RoutedEventArgs e)
        {
            CancelSettings();
        }

        /// <summary>
        /// Ends an edit session without writing anything. LastLWKapat must run before
        /// ChangeModeAll, which overwrites lastLW. Each list is then locked and refilled from the
        /// device values, and the selection handlers are removed.
        /// </summary>
        private void CancelSettings()
        {
            EditSettings.IsEnabled = true;
            CancelChanges.IsEnabled = false;
            SaveChanges.IsEnabled = false;
            FileSettings.IsEnabled = false;

            LastLWKapat(lastLW);

            ChangeModeAll(false, lvTemelAyarlar1, "RW");
            FillCancelChanges(lvTemelAyarlar1);

            ChangeModeAll(false, lvTemelAyarlar2, "RW");
            FillCancelChanges(lvTemelAyarlar2);

            ChangeModeAll(false, lvTemelAyarlar3, "RW");
            FillCancelChanges(lvTemelAyarlar3);

            ChangeModeAll(false, lvKademeAyarlar1, "RW");
            FillCancelChanges(lvKademeAyarlar1);

            ChangeModeAll(false, lvKademeAyarlar2, "RW");
            FillCancelChanges(lvKademeAyarlar2);

            ChangeModeAll(false, lvKademeAyarlar3, "RW");
            FillCancelChanges(lvKademeAyarlar3);

            ChangeModeAll(false, lvKademeAyarlar4, "RW");
            FillCancelChanges(lvKademeAyarlar4);

            ChangeModeAll(false, lvKademeAyarlar5, "RW");
            FillCancelChanges(lvKademeAyarlar5);

            ChangeModeAll(false, lvKompanzasyonAyarlar, "RW");
            FillCancelChanges(lvKompanzasyonAyarlar);

            ChangeModeAll(false, lvAlarmAyarlar1, "RW");
            FillCancelChanges(lvAlarmAyarlar1);

            ChangeModeAll(false, lvAlarmAyarlar2, "RW");
            FillCancelChanges(lvAlarmAyarlar2);

            ChangeModeAll(false, lvAlarmAyarlar3, "RW");
            FillCancelChanges(lvAlarmAyarlar3);

            ChangeModeAll(false, lvAlarmAyarlar4, "RW");
            FillCancelChanges(lvAlarmAyarlar4);

            ChangeModeAll(false, lvAlarmAyarlar5, "RW");
            FillCancelChanges(lvAlarmAyarlar5);

            ChangeModeAll(false, lvAlarmAyarlar6, "RW");
            FillCancelChanges(lvAlarmAyarlar6);

            lvTemelAyarlar1.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvTemelAyarlar2.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvTemelAyarlar3.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvKademeAyarlar1.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvKademeAyarlar2.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvKademeAyarlar3.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvKademeAyarlar4.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvKademeAyarlar5.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvKompanzasyonAyarlar.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar1.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar2.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar3.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar4.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar5.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar6.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
        }

        /// <summary>
        /// Asks for confirmation, then saves in one of three ways. Over TCP with communication
        /// cells changed: a baud or parity change needs a second confirmation and ends by closing
        /// the window, and a slave-ID change reconnects. Over TCP with no such change: save, then
        /// poll. Serial: save, optionally apply the new port settings and reconnect, then poll. Any
        /// save failure keeps the edit session open.
        /// </summary>
        private void SaveChanges_Click(object sender, RoutedEventArgs e)
        {
            int i = 0;
            bool degisti = false;

            // Returns at once while SaveChanges is disabled, for example during a typing session.
            if (SaveChanges.IsEnabled == false)
                return;

            // Ends the row edit before the modal dialog takes focus.
            LastLWKapat(lastLW);            
            onayWin = new onayWindow();
            onayWin.lblOnayMessage.Text = rm.GetString("msgSaveOnay", ci);
            onayWin.Owner = this;
            onayWin.ShowDialog();

            if (onayWin.Onaylandi)
            {
                // The wait window is modeless so the save can run while it is shown; each branch
                // below closes it.
                waitWindow waitWin = new waitWindow();
                waitWin.Owner = this;
                waitWin.progWait.Visibility = Visibility.Visible;
                waitWin.lblwaitMessage.Text = rm.GetString("msgWait", ci);
                waitWin.BorderBrush = System.Windows.Media.Brushes.DarkRed;
                waitWin.Show();

                if (Data.tcpSettings.cnnTCP == true)
                {
                    // PortAyarlariDegisti also fills degisenBaudRate, degisenSlaveID and
                    // degisenParite for the steps below.
                    if (PortAyarlariDegisti() == true)
                    {
                        // A baud or parity change needs an extra confirmation. Declining returns
                        // before anything is written and leaves the edit session open.
                        if ((degisenBaudRate != -1) || (degisenParite != -1))
                        {
                            onayWin = new onayWindow();
                            onayWin.lblOnayMessage.Text = rm.GetString("msgGatewayDegistiOnay", ci);
                            onayWin.Owner = this;
                            onayWin.ShowDialog();
                            if (onayWin.Onaylandi)
                            {
                                degisti = true;
                            }
                            else
                            {
                                ayarlarDegisti = false;
                                waitWin.Close();
                                this.Focus();
                                return;
                            }
                        }

                        // Ending the session's buttons here reflects that SaveRegisters has
                        // already locked the lists.
                        if (SaveRegisters())
                        {
                            EditSettings.IsEnabled = true;
                            CancelChanges.IsEnabled = false;
                            SaveChanges.IsEnabled = false;
                            FileSettings.IsEnabled = false;
                            
                            // degisenSlaveID 0 means unchanged. If the user declines reconnecting,
                            // the save still stands and success is reported.
                            if (degisenSlaveID != 0)
                            {
                                onayWin = new onayWindow();
                                onayWin.lblOnayMessage.Text = rm.GetString("msgPortDegistiOnay", ci);
                                onayWin.Owner = this;
                                onayWin.ShowDialog();

                                if (onayWin.Onaylandi)
                                {
                                    // The new slave ID goes to the TCP settings, the connection
                                    // file is rewritten, and the TCP connection is reopened with
                                    // it.
                                    Data.tcpSettings.slaveID_tcp = degisenSlaveID;
                                    cnnWindow.DosyaYaz();
                                    mWin.CloseCnnTCP();
                                    mWin.OpenCnnTCP(false, false, null);
                                    mWin.PortDurumuGoster();
                                }
                                else
                                {
                                    ayarlarDegisti = false;
                                    waitWin.Close();
                                    Metodlar.StatusBarAlert(rm.GetString("msgSaveSuccess", ci), System.Windows.Media.Brushes.DarkGreen, System.Windows.Media.Brushes.LightGreen, null, this);
                                    this.Focus();
                                    return;
                                }
                            }
                            ayarlarDegisti = false;
                            // Polling runs at most 10 times: deneme++ < 10 compares before it
                            // increments, so the values 0 to 9 pass. It stops early once Sorgula
                            // clears sorguBekle. It is skipped when degisti is true; that path
                            // alerts and closes the window instead.
                            if (degisti == false)
                            {
                                mWin.sorguBekle = true;
                                int deneme = 0;
                                while (mWin.sorguBekle == true && deneme++ < 10)
                                {
                                    mWin.Sorgula(99, true);
                                }
                            }
                            waitWin.Close();
                            Metodlar.StatusBarAlert(rm.GetString("msgSaveSuccess", ci),
                                System.Windows.Media.Brushes.DarkGreen, System.Windows.Media.Brushes.LightGreen, null, this);
                            this.Focus();

                            if (degisti == true)
                            {
                                Metodlar.AlertGoster("\n" + rm.GetString("msgGatewayDegistiAlert", ci), Brushes.DarkRed, this);
                                // Close goes through Window_Closing, which hides the window
                                // instead of closing it.
                                Close();
                            }
                        }
                        else
                        {
                            // On failure the edit session stays open so the user can correct and
                            // retry. Registers written before the failure stay written.
                            ayarlarDegisti = false;
                            EditSettings.IsEnabled = false;
                            CancelChanges.IsEnabled = true;
                            SaveChanges.IsEnabled = true;
                            FileSettings.IsEnabled = true;
                            waitWin.Close();
                            Metodlar.StatusBarAlert(rm.GetString("msgSaveError", ci),
                                System.Windows.Media.Brushes.DarkRed, System.Windows.Media.Brushes.LightCoral, null, this);
                            this.Focus();
                            return;
                        }
                    }
                    else
                    {
                        // No communication cell changed, so the connection is kept and only the
                        // device data is re-queried.
                        if (SaveRegisters())
                        {
                            EditSettings.IsEnabled = true;
                            CancelChanges.IsEnabled = false;
                            SaveChanges.IsEnabled = false;
                            FileSettings.IsEnabled = false;
                            ayarlarDegisti = false;
                            mWin.sorguBekle = true;
                            int deneme = 0;
                            while (mWin.sorguBekle == true && deneme++ < 10)
                            {
                                mWin.Sorgula(99, true);
                            }
                            waitWin.Close();
                            Metodlar.StatusBarAlert(rm.GetString("msgSaveSuccess", ci),
                                System.Windows.Media.Brushes.DarkGreen, System.Windows.Media.Brushes.LightGreen, null, this);
                            this.Focus();
                        }
                        else
                        {
                            ayarlarDegisti = false;
                            EditSettings.IsEnabled = false;
                            CancelChanges.IsEnabled = true;
                            SaveChanges.IsEnabled = true;
                            FileSettings.IsEnabled = true;
                            waitWin.Close();
                            Metodlar.StatusBarAlert(rm.GetString("msgSaveError", ci),
                                System.Windows.Media.Brushes.DarkRed, System.Windows.Media.Brushes.LightCoral, null, this);
                            this.Focus();
                            return;
                        }
                    }
                }
                else
                {
                    // Serial path: registers are saved first, and only then are the new
                    // communication parameters applied to the local port.
                    if (SaveRegisters())
                    {
                        EditSettings.IsEnabled = true;
                        CancelChanges.IsEnabled = false;
                        SaveChanges.IsEnabled = false;
                        FileSettings.IsEnabled = false;
                        if (PortAyarlariDegisti() == true)
                        {
                            onayWin = new onayWindow();
                            onayWin.lblOnayMessage.Text = rm.GetString("msgPortDegistiOnay", ci);
                            onayWin.Owner = this;
                            onayWin.ShowDialog();
                            if (onayWin.Onaylandi)
                            {
                                // For the listed model codes the combo index is incremented before
                                // indeksToBaudRate converts it, for example 3 becomes 4. Other
                                // models pass it unchanged.
                                if (degisenBaudRate != -1)
                                {
                                    int baud = degisenBaudRate;
                                    switch (Data.portSettings.deviceModel)
                                    {
                                        case "606011":
                                        case "606021":
                                        case "606001":
                                        case "606030":
                                        case "606014":
                                        case "606002":
                                        case "606007":
                                            baud++;
                                            break;
                                        default:
                                            break;
                                    }
                                    Data.portSettings.baudRate = Metodlar.indeksToBaudRate(baud);
                                }
                                if (degisenSlaveID != 0)
                                {
                                    Data.portSettings.slaveID = degisenSlaveID;
                                }
                                if (degisenParite != -1)
                                {
                                    Data.portSettings.parite = degisenParite;
                                }
                                // Saves the new port settings and reopens the serial connection
                                // with them.
                                cnnWindow.DosyaYaz();
                                mWin.CloseCnn();
                                mWin.OpenCnn(false, null);
                                mWin.PortDurumuGoster();
                            }
                            else
                            {
                                ayarlarDegisti = false;
                                waitWin.Close();
                                Metodlar.StatusBarAlert(rm.GetString("msgSaveSuccess", ci),
                                    System.Windows.Media.Brushes.DarkGreen, System.Windows.Media.Brushes.LightGreen, null, this);
                                this.Focus();
                                return;
                            }
                        }
                        ayarlarDegisti = false;
                        
                        // Re-queries the device until Sorgula reports true, pausing 1 ms between
                        // tries. Sorgula is evaluated before the i < 10 test, so it can be called
                        // up to 11 times.
                        while ((mWin.Sorgula(99, true) == false) && (i < 10))
                        {
                            System.Threading.Thread.Sleep(1);
                            i++;
                        }
                        waitWin.Close();
                        Metodlar.StatusBarAlert(rm.GetString("msgSaveSuccess", ci),
                            System.Windows.Media.Brushes.DarkGreen, System.Windows.Media.Brushes.LightGreen, null, this);
                        this.Focus();
                    }
                    else
                    {
                        EditSettings.IsEnabled = false;
                        CancelChanges.IsEnabled = true;
                        SaveChanges.IsEnabled = true;
                        FileSettings.IsEnabled = true;
                        waitWin.Close();
                        Metodlar.StatusBarAlert(rm.GetString("msgSaveError", ci),
                            System.Windows.Media.Brushes.DarkRed, System.Windows.Media.Brushes.LightCoral, null, this);
                        this.Focus();
                        return;
                    }
                }
            }
            else
            {
                // Confirmation declined: the edit session continues with the buttons turned back
                // on.
                EditSettings.IsEnabled = false;
                CancelChanges.IsEnabled = true;
                SaveChanges.IsEnabled = true;
                FileSettings.IsEnabled = true;
                this.Focus();
            }
        }

        /// <summary>
        /// Decides whether writing may go ahead. A failed or throwing read of the protection value
        /// means no. Value 1 means yes only if the sifreWindow dialog is confirmed. Any other value
        /// means yes.
        /// </summary>
        public bool AyarKorumaKapat(MainWindow mWin)
        {
            byte slid = Convert.ToByte(Data.portSettings.slaveID);
            ushort korumadeger = 0;
            try
            {
                if (!mWin.rwd.AyarKorumaOku(ref korumadeger))
                    throw new Exception();
            }
            catch (Exception)
            {
                return false;
            }
            if (korumadeger == 1)
            {
                sifreWindow sifreWin = new sifreWindow();
                sifreWin.Owner = this;
                sifreWin.ShowDialog();
                if (sifreWin.Onaylandi == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Writes the lists in a fixed order and stops at the first list that fails. Some models
        /// must first pass AyarKorumaKapat. Kademe lists 4 and 5 are written only for the three
        /// model codes that use them. If anything was written, SaveAndReset is requested; on
        /// success the edit session ends and the selection handlers are removed.
        /// </summary>
        private bool SaveRegisters()
        {

            // Model codes in neither group skip the protection check and are written like the
            // second group.
            switch (Data.portSettings.deviceModel)
            {
                case "606061":
                case "607600":
                case "606065":
                case "606073":
                case "606071":
                    if (AyarKorumaKapat(mWin) != true)
                    {
                        return false;
                    }
                    break;
                case "606011":
                case "606021":
                case "606001":
                case "606030":
                case "606014":
                case "606002":
                case "606007":
                    break;
            }
            
            if (WriteRegisters(lvTemelAyarlar1) != true)
                return false;
            if (WriteRegisters(lvTemelAyarlar2) != true)
                return false;
            if (WriteRegisters(lvTemelAyarlar3) != true)
                return false;
            if (WriteRegisters(lvKademeAyarlar1) != true)
                return false;
            if (WriteRegisters(lvKademeAyarlar2) != true)
                return false;
            if (WriteRegisters(lvKademeAyarlar3) != true)
                return false;

            switch (Data.portSettings.deviceModel)
            {
                case "606014":
                case "606002":
                case "606007":
                    {
                        if (WriteRegisters(lvKademeAyarlar4) != true)
                            return false;
                        if (WriteRegisters(lvKademeAyarlar5) != true)
                            return false;
                    }
                    break;
            }

            if (WriteRegisters(lvKompanzasyonAyarlar) != true)
                return false;
            if (WriteRegisters(lvAlarmAyarlar1) != true)
                return false;
            if (WriteRegisters(lvAlarmAyarlar2) != true)
                return false;
            if (WriteRegisters(lvAlarmAyarlar3) != true)
                return false;
            if (WriteRegisters(lvAlarmAyarlar4) != true)
                return false;
            if (WriteRegisters(lvAlarmAyarlar5) != true)
                return false;
            if (WriteRegisters(lvAlarmAyarlar6) != true)
                return false;
            // ayarlarDegisti is true only when WriteRegisters actually wrote a register, so an
            // unchanged save sends no store-and-reset.
            if (ayarlarDegisti == true)
            {
                if (!SaveAndReset())
                {
                    return false;
                }
            }

            // The lists are locked only after every write succeeded; after a failure they stay
            // editable.
            ChangeModeAll(false, lvTemelAyarlar1, "RW");
            ChangeModeAll(false, lvTemelAyarlar2, "RW");
            ChangeModeAll(false, lvTemelAyarlar3, "RW");
            ChangeModeAll(false, lvKademeAyarlar1, "RW");
            ChangeModeAll(false, lvKademeAyarlar2, "RW");
            ChangeModeAll(false, lvKademeAyarlar3, "RW");
            ChangeModeAll(false, lvKademeAyarlar4, "RW");
            ChangeModeAll(false, lvKademeAyarlar5, "RW");
            ChangeModeAll(false, lvKompanzasyonAyarlar, "RW");
            ChangeModeAll(false, lvAlarmAyarlar1, "RW");
            ChangeModeAll(false, lvAlarmAyarlar2, "RW");
            ChangeModeAll(false, lvAlarmAyarlar3, "RW");
            ChangeModeAll(false, lvAlarmAyarlar4, "RW");
            ChangeModeAll(false, lvAlarmAyarlar5, "RW");
            ChangeModeAll(false, lvAlarmAyarlar6, "RW");

            lvTemelAyarlar1.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvTemelAyarlar2.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvTemelAyarlar3.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvKademeAyarlar1.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvKademeAyarlar2.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvKademeAyarlar3.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvKademeAyarlar4.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvKademeAyarlar5.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvKompanzasyonAyarlar.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar1.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar2.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar3.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar4.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar5.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar6.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);

            return true;
        }

        /// <summary>
        /// Writes each RW item whose value differs from the device value (doubleDeger or
        /// stringDeger), so unchanged items send nothing. It returns false on an empty Deger before
        /// the items after it are handled, and on the first failed write after showing the reader's
        /// status. Items already written stay written.
        /// </summary>
        private bool WriteRegisters(ListView lv)
        {
            int writeadr;
            ushort writeadrushort;
            UInt32 intregdata = 0;
            string strval;
            bool yaz = false;

            foreach (Hucre hucre in lv.Items)
            {
                if (hucre.ReadWriteDurum == "RW")
                {
                    // Register numbers become a zero-based offset, for example Adres 42077 becomes
                    // 2076. Convert.ToUInt16 throws for numbers below 40001.
                    writeadr = (Convert.ToInt32(hucre.Adres)) - 40001;
                    writeadrushort = Convert.ToUInt16(writeadr);
                    if (hucre.Deger == "")
                    {
                        return false;
                    }
                    // A cell still showing the mask was not edited, so nothing is sent for it.
                    if ((hucre.Adres == Utils.strAdres(Sabitler.SIFRE_ADRESI)) &&
                        (hucre.Deger == Sabitler.SIFRE_MASKE))
                    {
                        continue;
                    }

                    // Display text is turned back into system-culture form, for example en-US
                    // "1,234.5" becomes "1234,5" under de-DE.
                    strval = hucre.Deger;
                    strval = strval.Replace(ci.NumberFormat.NumberGroupSeparator, "");
                    strval = strval.Replace(ci.NumberFormat.NumberDecimalSeparator, sysci.NumberFormat.NumberDecimalSeparator);

                    // float, float2, float3 and ctr are sent as the 32-bit IEEE-754 bit pattern of
                    // the single-precision value; for example 1.0 becomes 0x3F800000. BlockCopy
                    // and ToUInt32 both use the machine's byte order, so the integer equals the
                    // bit pattern.
                    if ((hucre.Tip == "float") || (hucre.Tip == "float2") || (hucre.Tip == "float3") || (hucre.Tip == "ctr"))
                    {
                        float fval1;
                        fval1 = Convert.ToSingle(strval);
                        if (fval1 != hucre.doubleDeger)
                        {
                            float[] input = { fval1 };
                            byte[] inputbyte = new byte[4];
                            Buffer.BlockCopy(input, 0, inputbyte, 0, 4);
                            intregdata = BitConverter.ToUInt32(inputbyte, 0);
                            yaz = true;
                        }
                    }
                    else if (hucre.Tip == "integer")
                    {
                        double dval1;
                        dval1 = Convert.ToDouble(strval);
                        if (dval1 != hucre.doubleDeger)
                        {
                            // Integer cells are sent as the unsigned 32-bit number itself.
                            intregdata = Convert.ToUInt32(strval);
                            yaz = true;
                        }
                    }
                    else if (hucre.Tip == "string")
                    {
                        // Strings compare the committed text with the device text and are sent
                        // through WriteRegistersString.
                        if (hucre.Deger != hucre.stringDeger)
                            yaz = true;
                    }
                    else if (hucre.Tip == "counter")
                    {
                        // counter cells compare both sides as float and are sent as the float bit
                        // pattern, like the float types.
                        float fval1;
                        float fval2;
                        fval1 = Convert.ToSingle(strval);
                        fval2 = Convert.ToSingle(hucre.doubleDeger);
                        if (fval1 != fval2)
                        {
                            float[] input = { fval1 };
                            byte[] inputbyte = new byte[4];
                            Buffer.BlockCopy(input, 0, inputbyte, 0, 4);
                            intregdata = BitConverter.ToUInt32(inputbyte, 0);
                            yaz = true;
                        }
                    }
                    else if (hucre.Tip == "combo")
                    {
                        // Combo cells send the selected index.
                        if (hucre.ComboDeger != hucre.doubleDeger)
                        {
                            intregdata = Convert.ToUInt32(hucre.ComboDeger);
                            yaz = true;
                        }
                    }
                    // A false result from the writer is turned into an exception, so both failure
                    // kinds end in the same catch.
                    try
                    {
                        if (yaz == true)
                        {
                            if (hucre.Tip == "string")
                            {
                                if (!mWin.rwd.WriteRegistersString(writeadrushort, hucre.Deger))
                                    throw new Exception();
                            }
                            else
                            {
                                if (!mWin.rwd.WriteRegisters(writeadrushort, intregdata))
                                    throw new Exception();
                            }
                            // yaz is reset after each write so the next item is sent only if it
                            // differs; intregdata is simply overwritten.
                            yaz = false;
                            ayarlarDegisti = true;
                        }
                    }
                    catch (Exception)
                    {
                        Metodlar.AlertGoster(mWin.rwd.modbusStatus, mWin.rwd.statusColor, this);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Asks the device to store its settings and reset. A false result or an exception shows
        /// the reader's status and returns false.
        /// </summary>
        private bool SaveAndReset()
        {            
            try
            {
                if (!mWin.rwd.SaveSettingsAndReset())
                    throw new Exception();
            }
            catch (Exception)
            {
                Metodlar.AlertGoster(mWin.rwd.modbusStatus, mWin.rwd.statusColor, this);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Scans lvTemelAyarlar2 for the baud, slave-ID and parity cells and reports whether any of
        /// them differs from the device value. The new values go to degisenBaudRate (-1 if
        /// unchanged), degisenSlaveID (0 if unchanged) and degisenParite (-1 if unchanged). A cell
        /// missing from the list leaves its field as it was.
        /// </summary>
        private bool PortAyarlariDegisti()
        {
            bool sonuc = false;

            foreach (Hucre kontrol in lvTemelAyarlar2.Items)
            {
                if (kontrol.Adres == Utils.strAdres(Sabitler.BAUDRATE_ADRES))
                {
                    // Baud and parity are compared as combo indexes, for example ComboDeger 2
                    // against a device value of 3 counts as changed.
                    if (kontrol.ComboDeger != kontrol.doubleDeger)
                    {
                        degisenBaudRate = (int)kontrol.ComboDeger;
                        sonuc = true;
                    }
                    else
                    {
                        degisenBaudRate = -1;
                    }
                }
                if (kontrol.Adres == Utils.strAdres(Sabitler.KOLE_ID_ADRES))
                {
                    // The slave ID is compared as text: Deger "7" against doubleDeger 7 gives "7",
                    // so it is unchanged. Convert.ToByte throws for text outside 0 to 255.
                    if (kontrol.Deger != kontrol.doubleDeger.ToString())
                    {
                        degisenSlaveID = Convert.ToByte(kontrol.Deger);
                        sonuc = true;
                    }
                    else
                    {
                        degisenSlaveID = 0;
                    }
                }
                if (kontrol.Adres == Utils.strAdres(Sabitler.PARITE_ADRES))
                {
                    if (kontrol.ComboDeger != kontrol.doubleDeger)
                    {
                        degisenParite = (int)kontrol.ComboDeger;
                        sonuc = true;
                    }
                    else
                    {
                        degisenParite = -1;
                    }
                }
            }
            if (sonuc == true)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Clears the status bar once and stops the timer, so each Start gives a single reset after
        /// the 5 s interval.
        /// </summary>
        private void TimerStatusAyarlar_Tick(object sender, EventArgs e)
        {
            Metodlar.StatusBarReset(null, this);
            TimerStatusAyarlar.Stop();
        }

        /// <summary>
        /// Items.Refresh rebuilds each list's view from the current item values, so all fifteen
        /// lists show values that were changed on the items.
        /// </summary>
        public void AyarlarEkranTazele()
        {
            lvTemelAyarlar1.Items.Refresh();
            lvTemelAyarlar2.Items.Refresh();
            lvTemelAyarlar3.Items.Refresh();
            lvKademeAyarlar1.Items.Refresh();
            lvKademeAyarlar2.Items.Refresh();
            lvKademeAyarlar3.Items.Refresh();
            lvKademeAyarlar4.Items.Refresh();
            lvKademeAyarlar5.Items.Refresh();
            lvKompanzasyonAyarlar.Items.Refresh();
            lvAlarmAyarlar1.Items.Refresh();
            lvAlarmAyarlar2.Items.Refresh();
            lvAlarmAyarlar3.Items.Refresh();
            lvAlarmAyarlar4.Items.Refresh();
            lvAlarmAyarlar5.Items.Refresh();
            lvAlarmAyarlar6.Items.Refresh();
        }
    }
}
