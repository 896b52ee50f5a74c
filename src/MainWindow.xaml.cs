/*
 * Builds the main window's register lists from an XML resource chosen by the device model code and
 * fills them from a device reached through rwd, over a serial port or Modbus TCP. Each list's text
 * is kept in one of four UI cultures. ModelAyarla loads the model XML, EkranHazirla creates Hucre
 * cells for each ListView through ListeHazirla and then localizes names, units and value text
 * through DilDegistir, and ModelDegistir stamps the model into every cell. A BackgroundWorker loop
 * calls Sorgula for the index in aktifTab, which reads register blocks into rwd and copies them
 * into cells with FillDynamicData (and FillKademe for tab 3), then sleeps for the configured step.
 * Menu handlers hold that loop with _pauseEvent around modal dialogs, and Settings_Click switches
 * it to index 99 to read setWin's lists before showing that window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using Microsoft.Office.Interop.Excel;
using CultureInfo = System.Globalization.CultureInfo;
using Range = Microsoft.Office.Interop.Excel.Range;

namespace PowersaveII
{
    public partial class MainWindow
    {
        /// <summary>
        /// Shared by ListeHazirla and AlarmSabitleri. ModelAyarla loads the model's register XML
        /// here, and AlarmSabitleri later loads the alarm resources into the same instance.
        /// ListeHazirla must therefore select its records while the model document is loaded, which
        /// is why EkranHazirla builds every list before it calls DilDegistir.
        /// </summary>
        private readonly XmlDocument xml = new XmlDocument();
        /// <summary>
        /// Record nodes selected by the most recent ListeHazirla call; DilDegistirHucre finds each
        /// cell's metadata here by matching Adres, so it only sees records from that selection.
        /// </summary>
        private XmlNodeList xnList;
        private XmlNodeList xnListAlarm;
        /// <summary>
        /// Maps an alarm ID, as the register value's string (e.g. "12"), to its localized
        /// description; AlarmSabitleri fills it and alarm_id cells read it.
        /// </summary>
        private readonly Hashtable htAlarmID = new Hashtable();
        /// <summary>
        /// Same keys as htAlarmID, mapped to a localized unit; FillDynamicData writes the unit into
        /// the cell whose Adres equals the alarm cell's BirimOzel.
        /// </summary>
        private readonly Hashtable htAlarmBirim = new Hashtable();
        /// <summary>
        /// Maps the alarm_durum register value, as a string, to its localized description.
        /// </summary>
        private readonly Hashtable htAlarmDurum = new Hashtable();
        /// <summary>
        /// Holds the connection and the register dictionaries (floatRegs, intRegs, doubleRegs,
        /// stringRegs) that the ReadDefaultSettings calls fill and FillDynamicData and Sorgula
        /// read.
        /// </summary>
        public RapidusRWD rwd = new RapidusRWD();
        /// <summary>
        /// Culture chosen by DilDegistir; resource lookups and most value formats in this window
        /// pass it explicitly, so they follow the chosen language rather than the thread's
        /// CurrentCulture.
        /// </summary>
        private CultureInfo ci;
        /// <summary>
        /// Assembly whose embedded resources hold the per-language string tables named
        /// PowersaveII.lang. followed by a two-letter language code.
        /// </summary>
        private readonly Assembly asm = Assembly.Load("PowersaveII");
        /// <summary>
        /// Resource table for ci, replaced on each DilDegistir call; AlarmSabitleri and
        /// DilDegistirHucre build their own local tables with the same naming.
        /// </summary>
        private ResourceManager rm;
        /// <summary>
        /// Created once and reused; DilDegistir updates its labels whether or not it is showing.
        /// </summary>
        public sorguWindow sorguWin = new sorguWindow();
        /// <summary>
        /// Single settings window. Its ListViews are built and localized together with the main
        /// lists and are filled by Sorgula's index 99 branch; Settings_Click shows it modally.
        /// </summary>
        private setWindow setWin = new setWindow();
        /// <summary>
        /// Each tick resets the status bar and stops the timer, so one Start gives one reset 5 s
        /// later.
        /// </summary>
        public DispatcherTimer TimerStatus = new DispatcherTimer();
        /// <summary>
        /// One-shot 100 ms delay whose tick starts polling through SorguBaslat.
        /// </summary>
        private DispatcherTimer TimerSorgu = new DispatcherTimer();
        /// <summary>
        /// Started after a read or Modbus error is shown; one second later its tick resets the
        /// status bar and stops the timer.
        /// </summary>
        private DispatcherTimer TimerHata = new DispatcherTimer();
        /// <summary>
        /// Runs the polling loop in worker_DoWork; SorguDurdur requests cancellation, which the
        /// loop checks between reads and between one-second sleeps.
        /// </summary>
        public BackgroundWorker worker = new BackgroundWorker();
        /// <summary>
        /// Checked without waiting at the start of each cycle; once it is set, the worker leaves
        /// its loop and reports cancellation.
        /// </summary>
        private readonly ManualResetEvent _shutdownEvent = new ManualResetEvent(false);
        /// <summary>
        /// Starts signaled. Dialog handlers Reset it so the worker blocks at the top of its next
        /// cycle, and Set it afterwards to let the worker continue; a read already under way still
        /// finishes first.
        /// </summary>
        private readonly ManualResetEvent _pauseEvent = new ManualResetEvent(true);
        /// <summary>
        /// Captured in the constructor, which runs on the UI thread. Worker-side code reaches the
        /// controls through it, and an Invoke without a priority made from the UI thread itself
        /// runs the delegate directly.
        /// </summary>
        private readonly Dispatcher uiDispatcher;
        /// <summary>
        /// Set true by Settings_Click and cleared by Sorgula once every index 99 block has been
        /// read; Settings_Click waits on it before opening setWin.
        /// </summary>
        public bool sorguBekle = true;
        /// <summary>
        /// Selects the block the worker reads next: 0 to 6 follow the tcRapidus tab index, 99 reads
        /// setWin's lists, and any other value reads nothing.
        /// </summary>
        public int aktifTab;
        /// <summary>
        /// Set by modbusTCP_OnException. On TCP, the next FillDynamicData call or tab 4 double read
        /// that sees it clears it and discards that pass.
        /// </summary>
        public bool sorunluOkuma;
        /// <summary>
        /// Sorgula tab 4 pairs these arrays by index: lvSayaclar1 position sayaclar1Sira[a] gets
        /// doubleRegs element sayaclar1Eleman[a], and lvSayaclar2 position sayaclar2Sira[a] gets
        /// element sayaclar2Eleman[a]. For a = 1, both lists use position 7, with elements 1 and 3.
        /// </summary>
        private readonly int[] sayaclar1Sira = { 0, 7 };
        private readonly int[] sayaclar2Sira = { 0, 7 };
        private readonly int[] sayaclar1Eleman = { 0, 1 };
        private readonly int[] sayaclar2Eleman = { 2, 3 };

        /// <summary>
        /// Wires the polling worker and the three timers without starting any of them, then applies
        /// the start-up language.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            uiDispatcher = Dispatcher.CurrentDispatcher;
            worker.WorkerSupportsCancellation = true;
            worker.WorkerReportsProgress = true;
            worker.DoWork += worker_DoWork;
            worker.ProgressChanged += worker_ProgressChanged;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;

            TimerSorgu.Tick += TimerSorgu_Tick;
            TimerSorgu.Interval = TimeSpan.FromMilliseconds(100);

            TimerStatus.Tick += TimerStatus_Tick;
            TimerStatus.Interval = TimeSpan.FromMilliseconds(5000);

            TimerHata.Tick += TimerHata_Tick;
            TimerHata.Interval = TimeSpan.FromMilliseconds(1000);

            // es-ES is the only culture kept at start-up; any other, tr-TR and ru-RU included,
            // starts in en-US.
            if (Thread.CurrentThread.CurrentCulture.Name == "es-ES")
            {
                DilDegistir("es-ES");
                btnSpanish.IsEnabled = false;
            }
            else
            {
                DilDegistir("en-US");
                btnEnglish.IsEnabled = false;
            }
        }

        /// <summary>
        /// Subscribed in Rapidus_Loaded. SelectionChanged from ListViews inside the tabs also
        /// bubbles up to this handler, but aktifTab is taken from tcRapidus.SelectedIndex rather
        /// than from the event, so the tab index stays correct.
        /// </summary>
        private void tcRapidus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            aktifTab = tcRapidus.SelectedIndex;

            // Excel export is offered only on index 6, because ExcelExport reads lvAlarmDurumlari1
            // to 3.
            if (aktifTab == 6)
            {
                cntExcelExport.IsEnabled = true;
            }
            else
            {
                cntExcelExport.IsEnabled = false;
            }
            // Marks the routed event handled, so ancestors of tcRapidus do not receive it.
            e.Handled = true;
        }

        /// <summary>
        /// Moves the window one caption height below the top of the work area and lowers MaxHeight
        /// to the work area height when it is taller; e.g. a 1040-pixel work area caps a larger
        /// MaxHeight at 1040.
        /// </summary>
        private void Rapidus_Loaded(object sender, RoutedEventArgs e)
        {
            Rect workingArea = SystemParameters.WorkArea;
            double scHeight = workingArea.Height;
            double captionHeigth = SystemParameters.WindowCaptionHeight;
            Top = workingArea.Top + captionHeigth;

            if (scHeight < MaxHeight)
            {
                MaxHeight = scHeight;
            }

            // The two DosyaOku steps run before ModelAyarla and PortDurumuGoster, which read
            // Data.portSettings and Data.tcpSettings.
            deviceWindow.DosyaOku();
            cnnWindow.DosyaOku();
            ModelAyarla();
            PortDurumuGoster();

            // Subscribed last, so selection events raised while the model and lists are being set
            // up do not change aktifTab.
            tcRapidus.SelectionChanged += tcRapidus_SelectionChanged;
        }

        /// <summary>
        /// Writes the connection summary to lblPortStatus and colors it green or red: by
        /// rwd.connected for TCP and by rwd.sp.IsOpen for serial. The TCP text reads IP: plus the
        /// address, then the port and slave ID, each with its label taken from rm.
        /// </summary>
        public void PortDurumuGoster()
        {
            if (Data.tcpSettings.cnnTCP)
            {
                lblPortStatus.Text = "IP:" + Data.tcpSettings.ipAdresi + " " + rm.GetString("lblPort", ci) + ":" + Data.tcpSettings.port_tcp + " " + rm.GetString("lblSlaveID", ci) + ":" + Data.tcpSettings.slaveID_tcp;
                if (rwd.connected)
                {
                    Metodlar.PortGorunum(Brushes.DarkGreen, Brushes.LightGreen, this);
                }
                else
                {
                    Metodlar.PortGorunum(Brushes.DarkRed, Brushes.LightCoral, this);
                }
            }
            else
            {
                // Parity text comes from Metodlar.PariteDil, so it follows the current language
                // like the other labels.
                lblPortStatus.Text = rm.GetString("lblSlaveID", ci) + ":" + Data.portSettings.slaveID + " Port:" + Data.portSettings.port + " " + rm.GetString("lblBaudRate", ci) + ":" + Data.portSettings.baudRate + " " + rm.GetString("lblParite", ci) + ":" + Metodlar.PariteDil(Data.portSettings.parite, ci, rm);
                if (rwd.sp.IsOpen)
                {
                    Metodlar.PortGorunum(Brushes.DarkGreen, Brushes.LightGreen, this);
                }
                else
                {
                    Metodlar.PortGorunum(Brushes.DarkRed, Brushes.LightCoral, this);
                }
            }
        }

        /// <summary>
        /// Rebuilds the three alarm tables from embedded XML. The faz argument picks the alarm ID
        /// resource, and kaynak_alarm_durum then supplies the status texts. Each record's Aciklama
        /// and Birim text is looked up in the language resources and used as it stands when there
        /// is no entry. Hashtable.Add throws on a repeated Alarm_ID or Alarm_Durum, which ends the
        /// rebuild part way through.
        /// </summary>
        private void AlarmSabitleri(string faz)
        {
            ResourceManager rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);
            htAlarmID.Clear();
            htAlarmBirim.Clear();
            htAlarmDurum.Clear();
            String str = "";
            String index = "Aciklama";
            String index1 = "Birim";

            // "1F" selects one alarm ID resource and every other value selects the second;
            // DilDegistir passes "1F" or "3F" depending on the model code.
            if (faz == "1F")
            {
                xml.LoadXml(PowersaveII.Properties.Resources.kaynak_alarm_id_1F);
            }
            else
            {
                xml.LoadXml(PowersaveII.Properties.Resources.kaynak_alarm_id_3F);
            }

            xnListAlarm = xml.SelectNodes("/monalyzer/record");

            foreach (XmlNode xn in xnListAlarm)
            {
                // An empty or missing resource entry falls back to the raw XML text, so an
                // untranslated record still shows its source text.
                str = rm.GetString(xn[index].InnerText, ci);
                if (String.IsNullOrEmpty(str))
                {
                    str = xn[index].InnerText;
                }
                htAlarmID.Add(xn["Alarm_ID"].InnerText, str);

                str = rm.GetString(xn[index1].InnerText, ci);
                if (String.IsNullOrEmpty(str))
                {
                    str = xn[index1].InnerText;
                }
                htAlarmBirim.Add(xn["Alarm_ID"].InnerText, str);
            }

            // Replaces the shared xml document again; after AlarmSabitleri returns, xml holds this
            // status document instead of the model XML.
            xml.LoadXml(PowersaveII.Properties.Resources.kaynak_alarm_durum);
            xnListAlarm = xml.SelectNodes("/monalyzer/record");

            foreach (XmlNode xn in xnListAlarm)
            {
                str = rm.GetString(xn[index].InnerText, ci);
                if (String.IsNullOrEmpty(str))
                {
                    str = xn[index].InnerText;
                }
                htAlarmDurum.Add(xn["Alarm_Durum"].InnerText, str);
            }
        }

        /// <summary>
        /// Creates one Hucre for each XML record whose Bolum text equals the ListView's Name
        /// (BolumOzel for lvKademeler7), binds the cells as the list's ItemsSource, then copies
        /// each record's remaining fields into its cell. It reads whatever document xml holds, so
        /// it must run while the model XML is loaded.
        /// </summary>
        private void ListeHazirla(ListView lv)
        {
            string adr = string.Empty;
            string bolum = string.Empty;
            // Kept in xnList so DilDegistirHucre can later look up the same records by Adres.
            xnList = xml.SelectNodes("/monalyzer/record");
            List<Hucre> lstHucre = new List<Hucre>();

            if (lv == lvKademeler7)
            {
                foreach (XmlNode xn in xnList)
                {
                    bolum = xn["BolumOzel"].InnerText;
                    if (lv.Name == bolum)
                    {
                        adr = xn["Adres"].InnerText;
                        lstHucre.Add(new Hucre { Adres = adr });
                    }
                }
            }
            else
            {
                foreach (XmlNode xn in xnList)
                {
                    bolum = xn["Bolum"].InnerText;
                    if (lv.Name == bolum)
                    {
                        adr = xn["Adres"].InnerText;
                        lstHucre.Add(new Hucre { Adres = adr });
                    }
                }
            }

            // ItemsSource is cleared before Items.Clear because WPF throws when Items is changed
            // while ItemsSource is in use; the old group descriptions are removed so that repeated
            // calls do not stack a second grouping.
            lv.ItemsSource = null;
            lv.Items.Clear();
            lv.Items.GroupDescriptions.Clear();
            lv.ItemsSource = lstHucre;

            // Every node with a matching Adres is applied in turn, so when two records share an
            // address the later record's fields win. A record that lacks one of these elements
            // throws, the message is shown in a box, and the remaining fields of that cell stay
            // unset.
            foreach (Hucre h in lv.Items)
            {
                foreach (XmlNode xmlNode in xnList)
                {
                    if (h.Adres == xmlNode["Adres"].InnerText)
                    {
                        try
                        {
                            h.Sira = xmlNode["Sira"].InnerText;
                            h.Grup = xmlNode["Grup"].InnerText;
                            h.Tip = xmlNode["Tip"].InnerText;
                            h.ReadWriteDurum = xmlNode["ReadWrite"].InnerText;
                            h.BirimOzel = xmlNode["BirimOzel"].InnerText;
                            h.AltLimit = xmlNode["AltLimit"].InnerText;
                            h.UstLimit = xmlNode["UstLimit"].InnerText;
                            h.UstLimitOzel = xmlNode["UstLimitOzel"].InnerText;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                }
            }
            // Sorting by Sira and grouping by Grup are added to the list's default view after the
            // cells are bound.
            lv.Items.SortDescriptions.Add(new SortDescription("Sira", ListSortDirection.Ascending));
            lv.Items.GroupDescriptions.Add(new PropertyGroupDescription("Grup"));
        }

        /// <summary>
        /// Switches the window to culture dil. It sets ci, the UI thread's CurrentUICulture and rm,
        /// relabels menus, tabs, setWin and sorguWin, refreshes the port status, and then
        /// relocalizes every cell list. Only the UI culture changes; value text is formatted with
        /// ci passed explicitly.
        /// </summary>
        private void DilDegistir(string dil)
        {
            ci = new CultureInfo(dil);
            Thread.CurrentThread.CurrentUICulture = ci;
            // The resource base name uses only the two-letter language code, e.g. es-ES gives
            // PowersaveII.lang.es.
            rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);

            ProgramSettings.Header = rm.GetString("ProgramSettings", ci);
            DeviceModel.Header = rm.GetString("DeviceModel", ci);
            CnnSettings.Header = rm.GetString("CnnSettings", ci);
            Connection.Header = rm.GetString("Connection", ci);
            OpenConnection.Header = rm.GetString("Open", ci);
            CloseConnection.Header = rm.GetString("Close", ci);
            Sorgu.Header = rm.GetString("Sorgu", ci);
            Sorgu.Header = rm.GetString("Sorgu", ci);
            DeviceSettings.Header = rm.GetString("DeviceSettings", ci);
            Settings.Header = rm.GetString("Settings", ci);
            ResetValues.Header = rm.GetString("ResetValues", ci);
            Zaman.Header = rm.GetString("Zaman", ci);
            DeviceInfo.Header = rm.GetString("DeviceInfo", ci);
            Arsiv.Header = rm.GetString("Arsiv", ci);
            Saatlik.Header = rm.GetString("Saatlik", ci);
            Gunluk.Header = rm.GetString("Gunluk", ci);
            Aylik.Header = rm.GetString("Aylik", ci);
            Help.Header = rm.GetString("Help", ci);
            Support.Header = rm.GetString("Support", ci);
            About.Header = rm.GetString("About", ci);

            cntOpenConnection.Header = rm.GetString("OpenCnn", ci);
            cntCloseConnection.Header = rm.GetString("CloseCnn", ci);
            cntSorguStart.Header = rm.GetString("cntSorguStart", ci);
            cntSorguStop.Header = rm.GetString("cntSorguStop", ci);
            cntExcelExport.Header = rm.GetString("cntExcelAktar", ci);

            tabAnlikDegerler.Header = rm.GetString("tabAnlikDegerler", ci);
            tabHarmonik.Header = rm.GetString("tabHarmonik", ci);
            tabAlarmlar.Header = rm.GetString("tabAlarmlar", ci);
            tabKademeler.Header = rm.GetString("tabKademeler", ci);
            tabSayaclar.Header = rm.GetString("tabSayaclar", ci);
            tabDemand.Header = rm.GetString("tabDemand", ci);
            tabAlarmDurumlari.Header = rm.GetString("tabAlarmDurumlari", ci);

            setWin.Title = rm.GetString("Title", ci);
            setWin.EditSettings.Header = rm.GetString("EditSettings", ci);
            setWin.CancelChanges.Header = rm.GetString("CancelChanges", ci);
            setWin.SaveChanges.Header = rm.GetString("SaveChanges", ci);
            setWin.FileSettings.Header = rm.GetString("FileSettings", ci);
            setWin.FileExport.Header = rm.GetString("FileExport", ci);
            setWin.FileImport.Header = rm.GetString("FileImport", ci);
            setWin.tabTemelAyarlar.Header = rm.GetString("tabTemelAyarlar", ci);
            setWin.tabKademeAyarlar1.Header = rm.GetString("tabKademeAyarlar1", ci);
            setWin.tabKademeAyarlar2.Header = rm.GetString("tabKademeAyarlar2", ci);
            setWin.tabKompanzasyonAyarlar.Header = rm.GetString("tabKompanzasyonAyarlar", ci);
            setWin.tabAlarmAyarlar1.Header = rm.GetString("tabAlarmAyarlar1", ci);
            setWin.tabAlarmAyarlar2.Header = rm.GetString("tabAlarmAyarlar2", ci);

            sorguWin.lblQuery.Content = rm.GetString("lblSorgu", ci);
            sorguWin.btnStart.Content = rm.GetString("btnStart", ci);
            sorguWin.btnStop.Content = rm.GetString("btnStop", ci);
            sorguWin.btnExitSorgu.Content = rm.GetString("btnExitSorgu", ci);
            sorguWin.lblScanRate.Content = rm.GetString("lblScanRate", ci);

            // Refreshed here so the port status labels use the new language.
            PortDurumuGoster();

            DilDegistirHucre(lvAnlikDegerler1, ci);
            DilDegistirHucre(lvAnlikDegerler2, ci);
            DilDegistirHucre(lvAnlikDegerler3, ci);
            DilDegistirHucre(lvHarmonik1, ci);
            DilDegistirHucre(lvHarmonik2, ci);
            DilDegistirHucre(lvHarmonik3, ci);
            DilDegistirHucre(lvAlarmlar1, ci);
            DilDegistirHucre(lvAlarmlar2, ci);
            // lvKademeler1 is redrawn by FillKademe instead of DilDegistirHucre. With sorgulandi
            // false, only cells that already carry a KademeNo get a new label, so a switch before
            // any poll leaves them blank.
            FillKademe(lvKademeler1, false);
            DilDegistirHucre(lvSayaclar1, ci);
            DilDegistirHucre(lvSayaclar2, ci);
            DilDegistirHucre(lvDemand1, ci);
            DilDegistirHucre(lvDemand2, ci);
            DilDegistirHucre(lvDemand3, ci);

            // The model code chooses which alarm ID resource AlarmSabitleri loads; codes not
            // listed leave the tables unchanged. This has to run before the lvAlarmDurumlari lists
            // are relocalized, because their alarm_id and alarm_durum text is looked up in the
            // rebuilt tables.
            switch (Data.portSettings.deviceModel)
            {
                case "606011":
                case "606014":
                case "606021":
                    AlarmSabitleri("1F");
                    break;

                case "606001":
                case "606030":
                case "606002":
                case "606007":
                    AlarmSabitleri("3F");
                    break;
            }

            DilDegistirHucre(lvAlarmDurumlari1, ci);
            DilDegistirHucre(lvAlarmDurumlari2, ci);
            DilDegistirHucre(lvAlarmDurumlari3, ci);

            DilDegistirHucre(setWin.lvTemelAyarlar1, ci);
            DilDegistirHucre(setWin.lvTemelAyarlar2, ci);
            DilDegistirHucre(setWin.lvTemelAyarlar3, ci);
            DilDegistirHucre(setWin.lvKademeAyarlar1, ci);
            DilDegistirHucre(setWin.lvKademeAyarlar2, ci);
            DilDegistirHucre(setWin.lvKademeAyarlar3, ci);
            DilDegistirHucre(setWin.lvKademeAyarlar4, ci);
            DilDegistirHucre(setWin.lvKademeAyarlar5, ci);
            DilDegistirHucre(setWin.lvKompanzasyonAyarlar, ci);
            DilDegistirHucre(setWin.lvAlarmAyarlar1, ci);
            DilDegistirHucre(setWin.lvAlarmAyarlar2, ci);
            DilDegistirHucre(setWin.lvAlarmAyarlar3, ci);
            DilDegistirHucre(setWin.lvAlarmAyarlar4, ci);
            DilDegistirHucre(setWin.lvAlarmAyarlar5, ci);
            DilDegistirHucre(setWin.lvAlarmAyarlar6, ci);
        }

        /// <summary>
        /// Relocalizes one list in two passes per cell. First, for every record in xnList with the
        /// cell's Adres, it refreshes combo entries, alarm texts, unit, Register and Grup from rm,
        /// falling back to the raw XML text. Then, for cells with neither ReadWrite nor rwEditDurum
        /// set, it reformats the stored doubleDeger with ci according to Tip. An exception while
        /// reading a record is shown in a message box and the loop continues.
        /// </summary>
        private void DilDegistirHucre(ListView lv, CultureInfo ci)
        {
            ResourceManager rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);
            const string index4 = "Register";
            const string index5 = "Grup";
            const string index6 = "Birim";
            string index7 = string.Empty;

            foreach (Hucre h in lv.Items)
            {
                foreach (XmlNode xmlNode in xnList)
                {
                    if (h.Adres == xmlNode["Adres"].InnerText)
                    {
                        try
                        {
                            // Combo0 to Combo13 are read in order and empty entries are skipped,
                            // so Combo0 "A", an empty Combo1 and Combo2 "B" give a two-item list.
                            // A missing ComboN element throws and ends the rebuild for that cell
                            // with a message box.
                            if (h.Tip == "combo")
                            {
                                h.ComboListe.Clear();
                                for (int pos = 0; pos <= 13; pos++)
                                {
                                    index7 = "Combo" + pos;
                                    string str = "";
                                    if (!String.IsNullOrEmpty(xmlNode[index7].InnerText))
                                    {
                                        str = rm.GetString(xmlNode[index7].InnerText, ci);
                                    }
                                    if (String.IsNullOrEmpty(str))
                                    {
                                        str = xmlNode[index7].InnerText;
                                    }
                                    if (!String.IsNullOrEmpty(str))
                                    {
                                        h.ComboListe.Add(str);
                                    }
                                }
                            }
                            else if (h.Tip == "alarm_id")
                            {
                                // Alarm text is only rewritten while a serial or TCP connection is
                                // up. A cell still showing "-" keeps it; any other cell gets the
                                // table text for its stored number, or null when the number is not
                                // in the table.
                                if (rwd.sp.IsOpen || rwd.connected)
                                {
                                    if (h.Deger == "-")
                                    {
                                        h.Deger = "-";
                                    }
                                    else
                                    {
                                        h.Deger = (string)htAlarmID[h.doubleDeger.ToString()];
                                    }
                                }
                            }
                            else if (h.Tip == "alarm_durum")
                            {
                                if (rwd.sp.IsOpen || rwd.connected)
                                {
                                    if (h.Deger == "-")
                                    {
                                        h.Deger = "-";
                                    }
                                    else
                                    {
                                        h.Deger = (string)htAlarmDurum[h.doubleDeger.ToString()];
                                    }
                                }
                            }
                            else if (lv != lvAlarmDurumlari1 && lv != lvAlarmDurumlari2 && lv != lvAlarmDurumlari3)
                            {
                                // BirimDefault keeps the untranslated unit, and the k and M
                                // prefixes used when formatting are built from it rather than from
                                // the localized Birim.
                                if (!String.IsNullOrEmpty(xmlNode[index6].InnerText))
                                {
                                    h.Birim = rm.GetString(xmlNode[index6].InnerText, ci);
                                }
                                if (String.IsNullOrEmpty(h.Birim))
                                {
                                    h.Birim = xmlNode[index6].InnerText;
                                }
                                h.BirimDefault = xmlNode[index6].InnerText;
                            }

                            // When the record's Register text is empty, the cell keeps its earlier
                            // value; otherwise a missing resource entry leaves it empty for a
                            // moment, and the raw text is then used. Grup below follows the same
                            // rule.
                            if (!String.IsNullOrEmpty(xmlNode[index4].InnerText))
                            {
                                h.Register = rm.GetString(xmlNode[index4].InnerText, ci);
                            }
                            if (String.IsNullOrEmpty(h.Register))
                            {
                                h.Register = xmlNode[index4].InnerText;
                            }

                            if (!String.IsNullOrEmpty(xmlNode[index5].InnerText))
                            {
                                h.Grup = rm.GetString(xmlNode[index5].InnerText, ci);
                            }
                            if (String.IsNullOrEmpty(h.Grup))
                            {
                                h.Grup = xmlNode[index5].InnerText;
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                }

                if (!h.ReadWrite && !h.rwEditDurum)
                {
                    // Same unit scaling as FillDynamicData: a unit other than "", "%" or "-" on a
                    // cell that is not RW gets an M prefix above 999999 in magnitude and a k
                    // prefix above 999. E.g. 1234.5 with unit V becomes 1.2345 and shows as "1.2"
                    // kV. Unscaled values only change separators, e.g. 1,234.5 under en-US and
                    // 1.234,5 under tr-TR.
                    if (h.Tip == "float")
                    {
                        double tmpD = h.doubleDeger;
                        string megaBirim = "M" + h.BirimDefault;
                        string kiloBirim = "k" + h.BirimDefault;
                        string birim = h.BirimDefault;

                        if (birim != "" && birim != "%" && birim != "-" && h.ReadWriteDurum != "RW")
                        {
                            if (h.doubleDeger > 999999 || h.doubleDeger < -999999)
                            {
                                tmpD = h.doubleDeger / 1000000;
                                h.Birim = megaBirim;
                            }
                            else if (h.doubleDeger > 999 || h.doubleDeger < -999)
                            {
                                tmpD = h.doubleDeger / 1000;
                                h.Birim = kiloBirim;
                            }
                            else
                            {
                                tmpD = h.doubleDeger;
                                h.Birim = birim;
                            }
                        }
                        h.Deger = string.Format(ci, "{0:#,0.0}", tmpD);
                    }
                    else if (h.Tip == "float2")
                    {
                        h.Deger = string.Format(ci, "{0:#,0.00}", h.doubleDeger);
                    }
                    else if (h.Tip == "float3")
                    {
                        h.Deger = string.Format(ci, "{0:#,0.000}", h.doubleDeger);
                    }
                    else if (h.Tip == "integer" || h.Tip == "ctr")
                    {
                        // At the address from Utils.strAdres(SIFRE_ADRESI), a value equal to
                        // SIFRE_DEGERI is shown as SIFRE_MASKE; every other integer or ctr value
                        // is shown with group separators and no decimals.
                        if (h.Adres == Utils.strAdres(OzelDurumlar.Sabitler.SIFRE_ADRESI) && h.doubleDeger == OzelDurumlar.Sabitler.SIFRE_DEGERI)
                        {
                            h.Deger = OzelDurumlar.Sabitler.SIFRE_MASKE;
                        }
                        else
                        {
                            h.Deger = string.Format(ci, "{0:#,0}", h.doubleDeger);
                        }
                    }
                    else if (h.Tip == "bos")
                    {
                        h.Deger = string.Format(ci, "{0:#,0.0}", h.doubleDeger);
                    }
                    else if (h.Tip == "counter")
                    {
                        h.Deger = string.Format(ci, "{0:#,0.0}", h.doubleDeger);
                    }
                    else if (h.Tip == "combo")
                    {
                        // lvKademeler7 combo cells show the raw number, which FillKademe maps to a
                        // type label through its "0" to "13" cases; other combo cells let
                        // setWin.ComboDegerGetir pick their text from ComboDeger.
                        if (lv == lvKademeler7)
                        {
                            h.Deger = string.Format(ci, "{0:#,0}", h.doubleDeger);
                        }
                        else
                        {
                            h.ComboDeger = h.doubleDeger;
                            setWin.ComboDegerGetir(h, lv);
                        }
                    }
                }
            }

            // The column 2 header is skipped for lvAlarmlar1 and lvAlarmlar2; all other lists get
            // three headers.
            GridView gv = (GridView)lv.View;
            gv.Columns[0].Header = rm.GetString("colDegisken", ci);
            gv.Columns[1].Header = rm.GetString("colDeger", ci);
            if (lv.Name != "lvAlarmlar1" && lv.Name != "lvAlarmlar2")
            {
                gv.Columns[2].Header = rm.GetString("colBirim", ci);
            }
        }

        /// <summary>
        /// With no saved model, it moves the window left and opens deviceWindow modally. Otherwise
        /// it enables the tabs and the archive and time menus, loads the model's register XML,
        /// builds and localizes every list through EkranHazirla, sets which lists and label rows
        /// are visible, calls OzelDurumlar.Getir, and stamps the model into each cell. A code
        /// outside the listed cases loads no XML and builds no lists, but ModelDegistir still runs.
        /// </summary>
        public void ModelAyarla()
        {
            if (String.IsNullOrEmpty(Data.portSettings.deviceModel))
            {
                Rect workingArea = SystemParameters.WorkArea;
                // Example: a 1920-pixel work area and an 800-pixel window give 960 - 600, so the
                // window moves 360 pixels left.
                Left -= (workingArea.Width / 2) - (Width / 4) * 3;
                deviceWindow w = new deviceWindow { Owner = this };
                w.ShowDialog();
            }
            else
            {
                tabAnlikDegerler.IsEnabled = true;
                tabHarmonik.IsEnabled = true;
                tabAlarmlar.IsEnabled = true;
                tabKademeler.IsEnabled = true;
                tabSayaclar.IsEnabled = true;
                tabDemand.IsEnabled = true;
                tabAlarmDurumlari.IsEnabled = true;
                Zaman.IsEnabled = true;
                Saatlik.IsEnabled = true;
                Gunluk.IsEnabled = true;
                Aylik.IsEnabled = true;

                // Each case loads its XML before calling EkranHazirla, because ListeHazirla
                // selects its records from the xml document.
                switch (Data.portSettings.deviceModel)
                {
                    // These five codes share one layout: no time or archive menus, only
                    // tabAnlikDegerler, tabAlarmlar and tabKademeler enabled, and one label row.
                    // The inner switch picks each code's own XML.
                    case "606061":
                    case "607600":
                    case "606065":
                    case "606073":
                    case "606071":
                        Zaman.IsEnabled = false;
                        Saatlik.IsEnabled = false;
                        Gunluk.IsEnabled = false;
                        Aylik.IsEnabled = false;

                        switch (Data.portSettings.deviceModel)
                        {
                            case "606061":
                                xml.LoadXml(PowersaveII.Properties.Resources.kaynak_114R);
                                break;

                            case "607600":
                                xml.LoadXml(PowersaveII.Properties.Resources.kaynak_116R);
                                break;

                            case "606065":
                                xml.LoadXml(PowersaveII.Properties.Resources.kaynak_118R);
                                break;

                            case "606071":
                                xml.LoadXml(PowersaveII.Properties.Resources.kaynak_110R);
                                break;

                            case "606073":
                                xml.LoadXml(PowersaveII.Properties.Resources.kaynak_111R);
                                break;
                        }

                        EkranHazirla();
                        ListeGizle(Visibility.Hidden);
                        setWin.tabKademeAyarlar2.IsEnabled = false;

                        // tabKademeAyarlar2 is disabled for this layout, so a setWin tab control
                        // left at index 2 is moved back to index 0; the other cases that disable
                        // it do the same.
                        if (setWin.tcAyarlar.SelectedIndex == 2)
                        {
                            setWin.tcAyarlar.SelectedIndex = 0;
                        }

                        KademeGizleRow1(Visibility.Visible);
                        KademeGizleRow2(Visibility.Hidden);
                        Metodlar.ScrollGorunum(ScrollBarVisibility.Hidden, lvAnlikDegerler1, lvAlarmlar1);
                        tabHarmonik.IsEnabled = false;
                        tabSayaclar.IsEnabled = false;
                        tabDemand.IsEnabled = false;
                        tabAlarmDurumlari.IsEnabled = false;
                        OzelDurumlar.Getir();
                        break;

                    case "606011":
                        xml.LoadXml(PowersaveII.Properties.Resources.kaynak_211R);
                        EkranHazirla();
                        ListeGizle(Visibility.Hidden);
                        setWin.tabKademeAyarlar2.IsEnabled = false;
                        if (setWin.tcAyarlar.SelectedIndex == 2) setWin.tcAyarlar.SelectedIndex = 0;
                        KademeGizleRow1(Visibility.Visible);
                        KademeGizleRow2(Visibility.Hidden);
                        Metodlar.ScrollGorunum(ScrollBarVisibility.Hidden, lvAnlikDegerler1, lvAlarmlar1, lvAlarmlar2);
                        Metodlar.ScrollGorunum(ScrollBarVisibility.Visible, lvHarmonik1, lvHarmonik2, lvHarmonik3, lvAlarmDurumlari1, lvAlarmDurumlari2, lvAlarmDurumlari3);
                        OzelDurumlar.Getir();
                        break;

                    case "606014":
                        xml.LoadXml(PowersaveII.Properties.Resources.kaynak_212R);
                        EkranHazirla();
                        ListeGizle(Visibility.Hidden);
                        // This code and the 606002/606007 pair are the only cases that enable
                        // tabKademeAyarlar2 and show the second label row.
                        setWin.tabKademeAyarlar2.IsEnabled = true;
                        KademeGizleRow1(Visibility.Visible);
                        KademeGizleRow2(Visibility.Visible);
                        Metodlar.ScrollGorunum(ScrollBarVisibility.Hidden, lvAnlikDegerler1, lvAlarmlar1, lvAlarmlar2);
                        Metodlar.ScrollGorunum(ScrollBarVisibility.Visible, lvHarmonik1, lvHarmonik2, lvHarmonik3, lvAlarmDurumlari1, lvAlarmDurumlari2, lvAlarmDurumlari3);
                        OzelDurumlar.Getir();
                        break;

                    case "606021":
                        xml.LoadXml(PowersaveII.Properties.Resources.kaynak_218R);
                        EkranHazirla();
                        ListeGizle(Visibility.Hidden);
                        setWin.tabKademeAyarlar2.IsEnabled = false;
                        if (setWin.tcAyarlar.SelectedIndex == 2) setWin.tcAyarlar.SelectedIndex = 0;
                        KademeGizleRow1(Visibility.Visible);
                        KademeGizleRow2(Visibility.Hidden);
                        Metodlar.ScrollGorunum(ScrollBarVisibility.Hidden, lvAnlikDegerler1, lvAlarmlar1, lvAlarmlar2);
                        Metodlar.ScrollGorunum(ScrollBarVisibility.Visible, lvHarmonik1, lvHarmonik2, lvHarmonik3, lvAlarmDurumlari1, lvAlarmDurumlari2, lvAlarmDurumlari3);
                        OzelDurumlar.Getir();
                        break;

                    case "606001":
                    case "606030":
                        xml.LoadXml(PowersaveII.Properties.Resources.kaynak_231R);
                        EkranHazirla();
                        // These codes and the 606002/606007 pair show every value list; the other
                        // models hide the second and third lists through ListeGizle.
                        ListeGizle(Visibility.Visible);
                        setWin.tabKademeAyarlar2.IsEnabled = false;
                        if (setWin.tcAyarlar.SelectedIndex == 2) setWin.tcAyarlar.SelectedIndex = 0;
                        KademeGizleRow1(Visibility.Visible);
                        KademeGizleRow2(Visibility.Hidden);
                        Metodlar.ScrollGorunum(ScrollBarVisibility.Visible, lvAnlikDegerler1, lvAlarmlar1, lvAlarmlar2, lvHarmonik1, lvHarmonik2, lvHarmonik3, lvAlarmDurumlari1, lvAlarmDurumlari2, lvAlarmDurumlari3);
                        OzelDurumlar.Getir();
                        break;

                    case "606002":
                    case "606007":
                        xml.LoadXml(PowersaveII.Properties.Resources.kaynak_232R);
                        EkranHazirla();
                        ListeGizle(Visibility.Visible);
                        setWin.tabKademeAyarlar2.IsEnabled = true;
                        KademeGizleRow1(Visibility.Visible);
                        KademeGizleRow2(Visibility.Visible);
                        Metodlar.ScrollGorunum(ScrollBarVisibility.Visible, lvAnlikDegerler1, lvAlarmlar1, lvAlarmlar2, lvHarmonik1, lvHarmonik2, lvHarmonik3, lvAlarmDurumlari1, lvAlarmDurumlari2, lvAlarmDurumlari3);
                        OzelDurumlar.Getir();
                        break;
                }

                // Runs for every non-empty code, so after a model change each cell's Model matches
                // Data.portSettings.deviceModel.
                ModelDegistir(Data.portSettings.deviceModel);
            }
        }

        /// <summary>
        /// Applies one visibility to lvAnlikDegerler2 and 3, lvDemand2 and 3 and lvHarmonik3;
        /// lvHarmonik2 keeps its current visibility.
        /// </summary>
        private void ListeGizle(Visibility durum)
        {
            lvAnlikDegerler2.Visibility = durum;
            lvAnlikDegerler3.Visibility = durum;
            lvHarmonik3.Visibility = durum;
            lvDemand2.Visibility = durum;
            lvDemand3.Visibility = durum;
        }

        /// <summary>
        /// Shows or hides the first row of lbl/rec controls (AS, CS, KG, KT, OD), whose label text
        /// FillKademe sets; KademeGizleRow2 does the same for the second row.
        /// </summary>
        private void KademeGizleRow1(Visibility durum)
        {
            lblAS1.Visibility = durum;
            lblCS1.Visibility = durum;
            lblKG1.Visibility = durum;
            lblKT1.Visibility = durum;
            lblOD1.Visibility = durum;
            recAS1.Visibility = durum;
            recCS1.Visibility = durum;
            recKG1.Visibility = durum;
            recKT1.Visibility = durum;
            recOD1.Visibility = durum;
        }

        private void KademeGizleRow2(Visibility durum)
        {
            lblAS2.Visibility = durum;
            lblCS2.Visibility = durum;
            lblKG2.Visibility = durum;
            lblKT2.Visibility = durum;
            lblOD2.Visibility = durum;
            recAS2.Visibility = durum;
            recCS2.Visibility = durum;
            recKG2.Visibility = durum;
            recKT2.Visibility = durum;
            recOD2.Visibility = durum;
        }

        /// <summary>
        /// Sets Model on every cell of the 38 lists that EkranHazirla builds, one list at a time
        /// through ModelDegistirHucre.
        /// </summary>
        private void ModelDegistir(string model)
        {
            ModelDegistirHucre(lvAnlikDegerler1, model);
            ModelDegistirHucre(lvAnlikDegerler2, model);
            ModelDegistirHucre(lvAnlikDegerler3, model);
            ModelDegistirHucre(lvHarmonik1, model);
            ModelDegistirHucre(lvHarmonik2, model);
            ModelDegistirHucre(lvHarmonik3, model);
            ModelDegistirHucre(lvAlarmlar1, model);
            ModelDegistirHucre(lvAlarmlar2, model);
            ModelDegistirHucre(lvKademeler1, model);
            ModelDegistirHucre(lvKademeler2, model);
            ModelDegistirHucre(lvKademeler3, model);
            ModelDegistirHucre(lvKademeler4, model);
            ModelDegistirHucre(lvKademeler5, model);
            ModelDegistirHucre(lvKademeler6, model);
            ModelDegistirHucre(lvKademeler7, model);
            ModelDegistirHucre(lvSayaclar1, model);
            ModelDegistirHucre(lvSayaclar2, model);
            ModelDegistirHucre(lvDemand1, model);
            ModelDegistirHucre(lvDemand2, model);
            ModelDegistirHucre(lvDemand3, model);
            ModelDegistirHucre(lvAlarmDurumlari1, model);
            ModelDegistirHucre(lvAlarmDurumlari2, model);
            ModelDegistirHucre(lvAlarmDurumlari3, model);
            ModelDegistirHucre(setWin.lvTemelAyarlar1, model);
            ModelDegistirHucre(setWin.lvTemelAyarlar2, model);
            ModelDegistirHucre(setWin.lvTemelAyarlar3, model);
            ModelDegistirHucre(setWin.lvKademeAyarlar1, model);
            ModelDegistirHucre(setWin.lvKademeAyarlar2, model);
            ModelDegistirHucre(setWin.lvKademeAyarlar3, model);
            ModelDegistirHucre(setWin.lvKademeAyarlar4, model);
            ModelDegistirHucre(setWin.lvKademeAyarlar5, model);
            ModelDegistirHucre(setWin.lvKompanzasyonAyarlar, model);
            ModelDegistirHucre(setWin.lvAlarmAyarlar1, model);
            ModelDegistirHucre(setWin.lvAlarmAyarlar2, model);
            ModelDegistirHucre(setWin.lvAlarmAyarlar3, model);
            ModelDegistirHucre(setWin.lvAlarmAyarlar4, model);
            ModelDegistirHucre(setWin.lvAlarmAyarlar5, model);
            ModelDegistirHucre(setWin.lvAlarmAyarlar6, model);
        }

        private void ModelDegistirHucre(ListView lv, string model)
        {
            foreach (Hucre h in lv.Items)
            {
                h.Model = model;
            }
        }

        /// <summary>
        /// Derives the display fields of each lvKademeler1 cell from the cells at matching
        /// positions in lvKademeler2 to 7, so those lists must be ordered to match lvKademeler1's
        /// BitIndeks values. It builds a three-character state from bit flags, copies the count,
        /// time, estimate, power and type values, and divides the estimate by the power. The ratio
        /// is turned into a height inside the WPF path markup strings Bos1 and Bos3.
        /// </summary>
        private void FillKademe(ListView lv, Boolean sorgulandi = false)
        {
            // Declared outside the loop, so a cell whose estimate is "-" reuses the figure parsed
            // for the previous cell, or 0 for the first cell.
            float kademeOngorulen = 0;
            float kademeGuc;
            uint tamSayi = 20;
            double kademeOranY = 0.0;

            foreach (Hucre h in lv.Items)
            {
                // With lvKademeler3 filled, the digits are the Bayrak flags at the same position
                // in lvKademeler1 (this cell), lvKademeler2 and lvKademeler3, in that order; e.g.
                // true, false, true gives "101".
                if (lvKademeler3.Items.Count > 0)
                {
                    lvKademeler2.Items.MoveCurrentToPosition(h.BitIndeks);
                    Hucre h1 = (Hucre)lvKademeler2.Items.CurrentItem;
                    lvKademeler3.Items.MoveCurrentToPosition(h.BitIndeks);
                    Hucre h2 = (Hucre)lvKademeler3.Items.CurrentItem;

                    if (h.Bayrak && h1.Bayrak && h2.Bayrak)
                    {
                        h.Kademe = "111";
                    }

                    if (h.Bayrak && h1.Bayrak && !h2.Bayrak)
                    {
                        h.Kademe = "110";
                    }

                    if (h.Bayrak && !h1.Bayrak && h2.Bayrak)
                    {
                        h.Kademe = "101";
                    }

                    if (h.Bayrak && !h1.Bayrak && !h2.Bayrak)
                    {
                        h.Kademe = "100";
                    }

                    if (!h.Bayrak && h1.Bayrak && h2.Bayrak)
                    {
                        h.Kademe = "011";
                    }

                    if (!h.Bayrak && h1.Bayrak && !h2.Bayrak)
                    {
                        h.Kademe = "010";
                    }

                    if (!h.Bayrak && !h1.Bayrak && h2.Bayrak)
                    {
                        h.Kademe = "001";
                    }

                    if (!h.Bayrak && !h1.Bayrak && !h2.Bayrak)
                    {
                        h.Kademe = "000";
                    }
                }
                else if (lvKademeler2.Items.Count > 0)
                {
                    if (h.Bayrak && h.Bits[h.BitIndeks + 16])
                    {
                        h.Kademe = "110";
                    }

                    if (h.Bayrak && !h.Bits[h.BitIndeks + 16])
                    {
                        h.Kademe = "010";
                    }

                    if (!h.Bayrak && h.Bits[h.BitIndeks + 16])
                    {
                        h.Kademe = "100";
                    }

                    if (!h.Bayrak && !h.Bits[h.BitIndeks + 16])
                    {
                        h.Kademe = "000";
                    }
                }

                // Positions in lvKademeler4 and lvKademeler5 follow BitIndeks. The lvKademeler5
                // value is divided by 60 and shown with two decimals, e.g. 150 becomes "2.50"
                // under en-US.
                if (lvKademeler4.Items.Count > 0)
                {
                    lvKademeler4.Items.MoveCurrentToPosition(h.BitIndeks);
                    Hucre h4 = (Hucre)lvKademeler4.Items.CurrentItem;
                    h.KademeAnahtarSayisi = h4.doubleDeger.ToString();
                }

                if (lvKademeler5.Items.Count > 0)
                {
                    lvKademeler5.Items.MoveCurrentToPosition(h.BitIndeks);
                    Hucre h5 = (Hucre)lvKademeler5.Items.CurrentItem;
                    double calismaSuresi = h5.doubleDeger / 60;
                    h.KademeCalismaSuresi = calismaSuresi.ToString("F2", ci);
                }

                // The estimate from lvKademeler6 is used only for models outside this list, and it
                // is shown as an absolute value; the listed models always get "-".
                if (lvKademeler6.Items.Count > 0 && Data.portSettings.deviceModel != "606014" && Data.portSettings.deviceModel != "606002" && Data.portSettings.deviceModel != "606007" && Data.portSettings.deviceModel != "606061" && Data.portSettings.deviceModel != "607600" && Data.portSettings.deviceModel != "606065" && Data.portSettings.deviceModel != "606071" && Data.portSettings.deviceModel != "606073")
                {
                    lvKademeler6.Items.MoveCurrentToPosition(h.BitIndeks);
                    Hucre h6 = (Hucre)lvKademeler6.Items.CurrentItem;
                    double ongKademeDegeri = Math.Abs(h6.doubleDeger);
                    h.KademeOngorulenDeger = ongKademeDegeri.ToString("F2", ci);
                }
                else
                {
                    h.KademeOngorulenDeger = "-";
                }

                if (lvKademeler7.Items.Count > 0)
                {
                    // For these models lvKademeler7 holds two cells per lvKademeler1 cell: power
                    // at BitIndeks * 2 and a type code at BitIndeks * 2 + 1. E.g. BitIndeks 3
                    // reads positions 6 and 7, and a code of "8" gives "C1-2"; codes outside 0 to
                    // 13 leave KademeTipi unchanged.
                    if (Data.portSettings.deviceModel != "606061" && Data.portSettings.deviceModel != "607600" && Data.portSettings.deviceModel != "606065" && Data.portSettings.deviceModel != "606071" && Data.portSettings.deviceModel != "606073")
                    {
                        lvKademeler7.Items.MoveCurrentToPosition(h.BitIndeks * 2);
                        Hucre h7 = (Hucre)lvKademeler7.Items.CurrentItem;
                        h.KademeGucu = h7.doubleDeger.ToString("F2", ci);
                        lvKademeler7.Items.MoveCurrentToPosition(h.BitIndeks * 2 + 1);
                        Hucre h71 = (Hucre)lvKademeler7.Items.CurrentItem;

                        switch (h71.Deger)
                        {
                            case "0":
                                h.KademeTipi = "C";
                                break;

                            case "1":
                                h.KademeTipi = "L";
                                break;

                            case "2":
                                h.KademeTipi = "C1";
                                break;

                            case "3":
                                h.KademeTipi = "C2";
                                break;

                            case "4":
                                h.KademeTipi = "C3";
                                break;

                            case "5":
                                h.KademeTipi = "L1";
                                break;

                            case "6":
                                h.KademeTipi = "L2";
                                break;

                            case "7":
                                h.KademeTipi = "L3";
                                break;

                            case "8":
                                h.KademeTipi = "C1-2";
                                break;

                            case "9":
                                h.KademeTipi = "C2-3";
                                break;

                            case "10":
                                h.KademeTipi = "C3-1";
                                break;

                            case "11":
                                h.KademeTipi = "L1-2";
                                break;

                            case "12":
                                h.KademeTipi = "L2-3";
                                break;

                            case "13":
                                h.KademeTipi = "L3-1";
                                break;
                        }
                    }
                    else
                    {
                        // The five listed models have one lvKademeler7 cell per position and no
                        // type code.
                        lvKademeler7.Items.MoveCurrentToPosition(h.BitIndeks);
                        Hucre h7 = (Hucre)lvKademeler7.Items.CurrentItem;
                        h.KademeGucu = h7.doubleDeger.ToString("F2", ci);
                        h.KademeTipi = "-";
                    }
                }

                // Both texts were made with F2 in ci and have "." removed before parsing. Under
                // en-US, "12.50" becomes 1250, so estimate and power are scaled by the same 100
                // and the ratio does not change.
                if (h.KademeOngorulenDeger != "-")
                {
                    kademeOngorulen = Convert.ToSingle(h.KademeOngorulenDeger.Replace(".", ""));
                }

                if (kademeOngorulen < 0)
                {
                    kademeOngorulen = Math.Abs(kademeOngorulen);
                }

                kademeGuc = Convert.ToSingle(h.KademeGucu.Replace(".", ""));
                // Example: estimate 50 and power 100 give 0.5, shown with P0 as 50 percent;
                // tamSayi is then 100 - 50 = 50, plus 8 for the 0.45 to 0.6 band, which gives 58.
                // A power of 0 with a non-zero estimate gives infinity, and the cap below turns it
                // into 1.
                kademeOranY = kademeOngorulen / kademeGuc;

                if (kademeOranY >= 1)
                {
                    kademeOranY = 1;
                }

                h.KademeOran = kademeOranY.ToString("P0", ci);
                tamSayi = (uint)(100 - (kademeOranY * 100));

                // The bands from 0.05 up to just below 1 add 2, 4, 6, 8, 12, 16 or 20 to the
                // height; a ratio below 0.05 adds nothing.
                if (kademeOranY >= 0.05 && kademeOranY < 0.15)
                {
                    tamSayi += 2;
                }

                if (kademeOranY >= 0.15 && kademeOranY < 0.25)
                {
                    tamSayi += 4;
                }

                if (kademeOranY >= 0.25 && kademeOranY < 0.45)
                {
                    tamSayi += 6;
                }

                if (kademeOranY >= 0.45 && kademeOranY < 0.6)
                {
                    tamSayi += 8;
                }

                if (kademeOranY >= 0.6 && kademeOranY < 0.7)
                {
                    tamSayi += 12;
                }

                if (kademeOranY >= 0.7 && kademeOranY < 0.8)
                {
                    tamSayi += 16;
                }

                if (kademeOranY >= 0.8 && kademeOranY < 1)
                {
                    tamSayi += 20;
                }

                // States whose middle digit is 0 (000, 100, 101, 001) clear every detail field,
                // and KademeOran becomes null so no percentage is shown.
                if ((h.Kademe == "000") || (h.Kademe == "100") || (h.Kademe == "101") || (h.Kademe == "001"))
                {
                    h.KademeOran = null;
                    h.KademeAnahtarSayisi = "-";
                    h.KademeCalismaSuresi = "-";
                    h.KademeGucu = "-";
                    h.KademeTipi = "-";
                    h.KademeOngorulenDeger = "-";
                    h.BosOnde = 0;
                }

                // A ratio at or below 0, a ratio capped at 1, or a zero estimate resets the height
                // to 20 and BosOnde to 0. Only a ratio strictly between 0 and 1 sets BosOnde to 1.
                if (kademeOranY <= 0)
                {
                    tamSayi = 20;
                    h.BosOnde = 0;
                }

                if (kademeOranY >= 1)
                {
                    tamSayi = 20;
                    h.BosOnde = 0;
                }

                if (kademeOranY > 0 && kademeOranY < 1)
                {
                    h.BosOnde = 1;
                }

                if (kademeOngorulen == 0)
                {
                    h.BosOnde = 0;
                    tamSayi = 20;
                }

                // For models outside the list, a ratio of exactly 0 replaces the state with "red";
                // the listed models never show a percentage.
                if (Data.portSettings.deviceModel != "606014" && Data.portSettings.deviceModel != "606002" && Data.portSettings.deviceModel != "606007" && Data.portSettings.deviceModel != "606061" && Data.portSettings.deviceModel != "607600" && Data.portSettings.deviceModel != "606065" && Data.portSettings.deviceModel != "606071" && Data.portSettings.deviceModel != "606073")
                {
                    if (kademeOranY == 0)
                    {
                        h.Kademe = "red";
                    }
                }
                else
                {
                    h.KademeOran = null;
                }

                // Bos1 outlines the region between y 20 and y tamSayi, from x 0 to 40, with
                // elliptical arcs, and Bos3 is the arc at y tamSayi. E.g. tamSayi 58 gives "M0,20
                // A10,5 0 0 1 40,20 L40,58 A10,5 0 0 1 0,58 Z".
                h.Bos1 = "M0,20 A10,5 0 0 1 40,20 L40," + tamSayi + " A10,5 0 0 1 0," + tamSayi + " Z";
                h.Bos3 = "M0," + tamSayi + " A10,5 0 0 1 40," + tamSayi;

                // Labels are assigned after a poll (sorgulandi true), or when a cell already has
                // one.
                if (sorgulandi == true || h.KademeNo != "")
                {
                    // KADEME_SAYISI_218R is set to 9 or 7 whenever a connection opens. BitIndeks
                    // is zero-based, so with 7 the cells with BitIndeks 0 to 6 (labels S1 to S7)
                    // stay, and the rest are blanked.
                    if (Data.portSettings.deviceModel == "606021" && h.BitIndeks >= OzelDurumlar.Sabitler.KADEME_SAYISI_218R)
                    {
                        h.KademeNo = "";
                        h.Kademe = "000";
                        h.KademeOran = null;
                        h.KademeAnahtarSayisi = "-";
                        h.KademeCalismaSuresi = "-";
                        h.KademeGucu = "-";
                        h.KademeTipi = "-";
                        h.KademeOngorulenDeger = "-";
                        h.BosOnde = 0;
                    }
                    else
                    {
                        // The StepPrefix resource text is overwritten straight away: tr-TR uses K
                        // and every other culture uses S, followed by BitIndeks + 1, so BitIndeks
                        // 0 gives "K1" or "S1".
                        h.KademeNo = rm.GetString("StepPrefix", ci) + (h.BitIndeks + 1);

                        if (ci.Name == "tr-TR")
                        {
                            h.KademeNo = "K" + (h.BitIndeks + 1);
                        }
                        else if (ci.Name == "ru-RU")
                        {
                            h.KademeNo = "S" + (h.BitIndeks + 1);
                        }
                        else if (ci.Name == "es-ES")
                        {
                            h.KademeNo = "S" + (h.BitIndeks + 1);
                        }
                        else
                        {
                            h.KademeNo = "S" + (h.BitIndeks + 1);
                        }
                    }
                }
            }

            // Label texts are read from rm, so they follow the current language on every call.
            lblAS1.Content = rm.GetString("SwitchingCount", ci) + " : ";
            lblCS1.Content = rm.GetString("OperationTime", ci) + " : ";
            lblKG1.Content = rm.GetString("StepPower", ci) + " : ";
            lblKT1.Content = rm.GetString("StepType", ci) + " : ";
            lblOD1.Content = rm.GetString("EstimatedPower", ci) + " : ";
            lblAS2.Content = rm.GetString("SwitchingCount", ci) + " : ";
            lblCS2.Content = rm.GetString("OperationTime", ci) + " : ";
            lblKG2.Content = rm.GetString("StepPower", ci) + " : ";
            lblKT2.Content = rm.GetString("StepType", ci) + " : ";
            lblOD2.Content = rm.GetString("EstimatedPower", ci) + " : ";
        }

        /// <summary>
        /// Copies register values from rwd into the cells of one list. It takes the union of the
        /// keys of rwd.floatRegs, intRegs and doubleRegs, keeps the cells whose first five Adres
        /// characters equal one of those keys, and converts each one by Tip in Adres order. Any
        /// exception, such as a missing key or a short address, ends the pass silently, and later
        /// cells keep their previous values.
        /// </summary>
        public void FillDynamicData(ListView lv)
        {
            double tmpD;
            string sOld;

            try
            {
                // On TCP, a null rwd.values or a pending sorunluOkuma skips this pass.
                // sorunluOkuma is cleared before the throw, so each exception event causes only
                // one skipped call.
                if (Data.tcpSettings.cnnTCP && rwd.values == null)
                {
                    throw new Exception();
                }

                if (Data.tcpSettings.cnnTCP && sorunluOkuma)
                {
                    sorunluOkuma = false;
                    throw new Exception();
                }

                sOld = string.Empty;
                var RegLists = (rwd.floatRegs.Keys.ToList()).Union(rwd.intRegs.Keys.ToList()).Union(rwd.doubleRegs.Keys.ToList()).ToList();

                // Cells are matched on a five-character prefix, so a bit cell whose Adres carries
                // two extra digits is selected through its register's key; a key followed by "05",
                // for example, later reads bit 5.
                IOrderedEnumerable<Hucre> query = lv.Items.Cast<Hucre>().Where(h => RegLists.Select((a, i) => new { Adres = a, Sirano = i }).Any(regs => regs.Adres == h.Adres.Substring(0, 5))).OrderBy(h => h.Adres);

                foreach (Hucre d in query)
                {
                    // sOld carries the unit from cell to cell: a cell whose BirimOzel is "X" is
                    // scaled with the BirimDefault of the cell processed before it in Adres order.
                    if (d.BirimOzel != "X")
                    {
                        sOld = d.BirimDefault;
                    }

                    if (!d.ReadWrite)
                    {
                        if (d.Tip == "float")
                        {
                            // float, float2, float3, ctr and counter look up floatRegs by the full
                            // Adres; integer, datetime, alarm_id, alarm_durum and combo use
                            // intRegs.
                            d.doubleDeger = rwd.floatRegs[d.Adres];
                            tmpD = d.doubleDeger;
                            string megaBirim = "M" + sOld;
                            string kiloBirim = "k" + sOld;
                            string birim = sOld;

                            // Same unit scaling as in DilDegistirHucre, e.g. -2500 with unit W
                            // becomes -2.5 shown as "-2.5" kW.
                            if (birim != "" && birim != "%" && birim != "-" && d.ReadWriteDurum != "RW")
                            {
                                if (d.doubleDeger > 999999 || d.doubleDeger < -999999)
                                {
                                    tmpD = d.doubleDeger / 1000000;
                                    d.Birim = megaBirim;
                                }
                                else if (d.doubleDeger > 999 || d.doubleDeger < -999)
                                {
                                    tmpD = d.doubleDeger / 1000;
                                    d.Birim = kiloBirim;
                                }
                                else
                                {
                                    tmpD = d.doubleDeger;
                                    d.Birim = birim;
                                }
                            }
                            d.Deger = string.Format(ci, "{0:#,0.0}", tmpD);
                        }
                        else if (d.Tip == "float2")
                        {
                            d.doubleDeger = rwd.floatRegs[d.Adres];
                            d.Deger = string.Format(ci, "{0:#,0.00}", d.doubleDeger);
                        }
                        else if (d.Tip == "float3")
                        {
                            d.doubleDeger = rwd.floatRegs[d.Adres];
                            d.Deger = string.Format(ci, "{0:#,0.000}", d.doubleDeger);
                        }
                        else if (d.Tip == "ctr")
                        {
                            d.doubleDeger = rwd.floatRegs[d.Adres];
                            d.Deger = string.Format(ci, "{0:#,0}", d.doubleDeger);
                        }
                        else if (d.Tip == "integer")
                        {
                            d.doubleDeger = rwd.intRegs[d.Adres];
                            if (d.Adres == Utils.strAdres(OzelDurumlar.Sabitler.SIFRE_ADRESI) && d.doubleDeger == OzelDurumlar.Sabitler.SIFRE_DEGERI)
                            {
                                d.Deger = OzelDurumlar.Sabitler.SIFRE_MASKE;
                            }
                            else
                            {
                                d.Deger = string.Format(ci, "{0:#,0}", d.doubleDeger);
                            }
                        }
                        else if (d.Tip == "counter")
                        {
                            d.doubleDeger = rwd.floatRegs[d.Adres];
                            d.Deger = string.Format(ci, "{0:#,0.0}", d.doubleDeger);
                        }
                        else if (d.Tip == "datetime")
                        {
                            // The value is seconds added to 1970-01-01 00:00 local time. A result
                            // in 1970, or one whose short date text equals "01.01.2012", shows
                            // "-"; a register of 0 therefore shows "-".
                            tmpD = rwd.intRegs[d.Adres];
                            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Local);
                            dt = dt.AddSeconds(tmpD).ToLocalTime();
                            if (dt.Year == 1970 || dt.ToShortDateString() == "01.01.2012")
                            {
                                d.Deger = "-";
                            }
                            else
                            {
                                d.Deger = string.Format(ci, "{0:dd.MM.yyyy HH:mm:ss}", dt);
                            }
                        }
                        else if (d.Tip == "alarm_id")
                        {
                            d.doubleDeger = rwd.intRegs[d.Adres];
                            // The register two addresses higher is also read, e.g. Adres "40100"
                            // also reads "40102". Only when both are 0 is "-" shown; otherwise the
                            // text comes from htAlarmID keyed by the value's string, and a value
                            // missing from the table gives null text.
                            double dbDahaOnce = Convert.ToDouble(rwd.intRegs[(Convert.ToInt32(d.Adres) + 2).ToString()]);

                            if (d.doubleDeger == 0 && dbDahaOnce == 0)
                            {
                                d.Deger = "-";
                            }
                            else
                            {
                                d.Deger = (string)htAlarmID[d.doubleDeger.ToString()];
                                // Here BirimOzel holds the Adres of another cell, and that cell
                                // receives the alarm's unit from htAlarmBirim.
                                foreach (Hucre h in lv.Items)
                                {
                                    if (h.Adres == d.BirimOzel)
                                    {
                                        h.Birim = (string)htAlarmBirim[d.doubleDeger.ToString()];
                                    }
                                }
                            }
                        }
                        else if (d.Tip == "alarm_durum")
                        {
                            d.doubleDeger = rwd.intRegs[d.Adres];
                            double dbDahaOnce = Convert.ToDouble(rwd.intRegs[(Convert.ToInt32(d.Adres) + 2).ToString()]);

                            if (d.doubleDeger == 0 && dbDahaOnce == 0)
                            {
                                d.Deger = "-";
                            }
                            else
                            {
                                d.Deger = (string)htAlarmDurum[d.doubleDeger.ToString()];
                            }
                        }
                        else if (d.Tip == "bit")
                        {
                            // The last two Adres characters give the bit index and the first five
                            // the register. The 32-bit register value is spread into Bits,
                            // including the BitIndeks + 16 bits that FillKademe reads. E.g. a
                            // value of 5 with index 2 sets Bayrak true.
                            d.BitIndeks = Convert.ToInt32(d.Adres.Substring(d.Adres.Length - 2));
                            int rgVal = (int)rwd.intRegs[d.Adres.Substring(0, 5)];
                            var ba = new BitArray(new[] { rgVal });
                            ba.CopyTo(d.Bits, 0);
                            d.Bayrak = d.Bits[d.BitIndeks];
                        }
                        else if (d.Tip == "combo")
                        {
                            // Combo values are shown the same way as in DilDegistirHucre: raw for
                            // lvKademeler7, through setWin.ComboDegerGetir for the other lists.
                            d.doubleDeger = rwd.intRegs[d.Adres];
                            if (lv == lvKademeler7)
                            {
                                d.Deger = string.Format(ci, "{0:#,0}", d.doubleDeger);
                            }
                            else
                            {
                                d.ComboDeger = d.doubleDeger;
                                setWin.ComboDegerGetir(d, lv);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void DeviceModel_Click(object sender, RoutedEventArgs e)
        {
            if (!DeviceModel.IsEnabled)
            {
                return;
            }
            deviceWindow w = new deviceWindow { Owner = this };
            w.ShowDialog();
        }

        private void CnnSettings_Click(object sender, RoutedEventArgs e)
        {
            if (!CnnSettings.IsEnabled)
            {
                return;
            }
            cnnWindow w = new cnnWindow { Owner = this };
            w.ShowDialog();
        }

        /// <summary>
        /// Blanks the alarm status units before connecting, since FillDynamicData fills them again
        /// from htAlarmBirim as alarms are read; Data.tcpSettings.cnnTCP then chooses the TCP or
        /// serial path.
        /// </summary>
        private void OpenConnection_Click(object sender, RoutedEventArgs e)
        {
            if (!OpenConnection.IsEnabled)
            {
                return;
            }

            foreach (Hucre h in lvAlarmDurumlari1.Items)
            {
                h.Birim = "";
                h.BirimDefault = "";
            }

            foreach (Hucre h in lvAlarmDurumlari2.Items)
            {
                h.Birim = "";
                h.BirimDefault = "";
            }

            foreach (Hucre h in lvAlarmDurumlari3.Items)
            {
                h.Birim = "";
                h.BirimDefault = "";
            }

            if (Data.tcpSettings.cnnTCP)
            {
                OpenCnnTCP();
            }
            else
            {
                OpenCnn();
            }
        }

        private void CloseConnection_Click(object sender, RoutedEventArgs e)
        {
            if (!CloseConnection.IsEnabled)
            {
                return;
            }

            // Cancellation is requested first, and the connection is closed only after the worker
            // has finished, so no read is started against a closed connection.
            SorguDurdur();
            // A Background-priority call from the UI thread runs a nested frame, so the worker's
            // Invoke calls and its completion, which clears IsBusy, get to run.
            while (worker.IsBusy)
            {
                uiDispatcher.Invoke(DispatcherPriority.Background, (Action)(() => { }));
            }

            if (Data.tcpSettings.cnnTCP)
            {
                CloseCnnTCP();
            }
            else
            {
                CloseCnn();
            }
        }

        private void Query_Click(object sender, RoutedEventArgs e)
        {
            if (!Sorgu.IsEnabled)
            {
                return;
            }

            // sorguWin is reused, so its Owner is set again on each opening.
            sorguWin.Owner = this;
            sorguWin.ShowDialog();
        }

        private void cntSorguStart_Click(object sender, RoutedEventArgs e)
        {
            if (!cntSorguStart.IsEnabled)
            {
                return;
            }
            // Both context-menu handlers check their own item's IsEnabled before starting or
            // stopping polling.
            SorguBaslat();
        }

        private void cntSorguStop_Click(object sender, RoutedEventArgs e)
        {
            if (!cntSorguStop.IsEnabled)
            {
                return;
            }
            SorguDurdur();
        }

        private void btnTurkish_Click(object sender, RoutedEventArgs e)
        {
            // After DilDegistir, the status bar is reset and setWin refreshes its screen; the
            // Invoke is made from the UI thread, so it runs at once. The other three language
            // handlers follow the same order.
            DilDegistir("tr-TR");
            Metodlar.StatusBarReset(this);
            btnEnglish.IsEnabled = true;
            btnSpanish.IsEnabled = true;
            btnRusca.IsEnabled = true;
            uiDispatcher.Invoke((Action)(() => { setWin.AyarlarEkranTazele(); }));
        }

        private void btnRusca_Click(object sender, RoutedEventArgs e)
        {
            DilDegistir("ru-RU");
            Metodlar.StatusBarReset(this);
            btnSpanish.IsEnabled = true;
            btnEnglish.IsEnabled = true;
            btnRusca.IsEnabled = false;
            uiDispatcher.Invoke((Action)(() => { setWin.AyarlarEkranTazele(); }));
        }

        private void btnSpanish_Click(object sender, RoutedEventArgs e)
        {
            DilDegistir("es-ES");
            Metodlar.StatusBarReset(this);
            btnRusca.IsEnabled = true;
            btnEnglish.IsEnabled = true;
            btnSpanish.IsEnabled = false;
            uiDispatcher.Invoke((Action)(() => { setWin.AyarlarEkranTazele(); }));
        }

        private void btnEnglish_Click(object sender, RoutedEventArgs e)
        {
            DilDegistir("en-US");
            Metodlar.StatusBarReset(this);
            btnRusca.IsEnabled = true;
            btnSpanish.IsEnabled = true;
            btnEnglish.IsEnabled = false;
            uiDispatcher.Invoke((Action)(() => { setWin.AyarlarEkranTazele(); }));
        }

        private void cntExcelExport_Click(object sender, RoutedEventArgs e)
        {
            if (!cntExcelExport.IsEnabled)
            {
                return;
            }
            ExcelExport();
        }

        /// <summary>
        /// Gated on DeviceSettings, which the worker enables after a successful read and the error
        /// paths disable. Polling is held while the dialog is open: the five listed models use
        /// resetWindowRapidus1, the other listed codes use resetWindow, and any other code opens
        /// nothing.
        /// </summary>
        private void ResetValues_Click(object sender, RoutedEventArgs e)
        {
            if (!DeviceSettings.IsEnabled)
            {
                return;
            }

            if (worker.IsBusy)
            {
                _pauseEvent.Reset();
            }

            switch (Data.portSettings.deviceModel)
            {
                case "606061":
                case "607600":
                case "606065":
                case "606073":
                case "606071":
                    resetWindowRapidus1 ww = new resetWindowRapidus1 { Owner = this };
                    ww.ShowDialog();
                    break;

                case "606011":
                case "606014":
                case "606021":
                case "606001":
                case "606030":
                case "606002":
                case "606007":
                    resetWindow w = new resetWindow { Owner = this };
                    w.ShowDialog();
                    break;
            }

            if (worker.IsBusy)
            {
                _pauseEvent.Set();
            }
        }

        /// <summary>
        /// Does nothing for the five listed models. Otherwise it pauses polling and shows a wait
        /// window for 1000 one-millisecond sleeps, each run as its own Background-priority dispatch
        /// so the window keeps drawing, then opens zamanWindow modally and resumes polling.
        /// </summary>
        private void Zaman_Click(object sender, RoutedEventArgs e)
        {
            switch (Data.portSettings.deviceModel)
            {
                case "606061":
                case "607600":
                case "606065":
                case "606073":
                case "606071":
                    break;

                default:
                    if (!DeviceSettings.IsEnabled)
                    {
                        return;
                    }

                    if (worker.IsBusy)
                    {
                        _pauseEvent.Reset();
                    }

                    waitWindow w = new waitWindow();
                    w.Owner = this;
                    w.progWait.Visibility = Visibility.Visible;
                    w.lblwaitMessage.Text = rm.GetString("msgWait", ci);
                    w.BorderBrush = Brushes.DarkRed;
                    w.Show();

                    int i = 0;
                    int forlimit = 1000;

                    while (i < forlimit)
                    {
                        uiDispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                        {
                            Thread.Sleep(1);
                            i++;
                        }));
                    }

                    w.Close();

                    zamanWindow zmn = new zamanWindow { Owner = this };
                    zmn.ShowDialog();

                    if (worker.IsBusy)
                    {
                        _pauseEvent.Set();
                    }
                    break;
            }
        }

        /// <summary>
        /// Reads all settings into setWin through the polling worker before showing it. aktifTab 99
        /// makes the worker's next cycle run Sorgula's settings branch, and sorguDurdur true makes
        /// its sleep loop break at once, so cycles run back to back. Meanwhile the UI thread pumps
        /// Background-priority calls that each sleep 1 ms, until Sorgula clears sorguBekle or 12000
        /// iterations have passed.
        /// </summary>
        private void Settings_Click(object sender, RoutedEventArgs e)
        {
            int i = 0;
            int forlimit = 12000;

            if (!DeviceSettings.IsEnabled)
            {
                return;
            }

            sorguBekle = true;
            aktifTab = 99; //Ayarlar okunması modbus hatalarını engellemek için
            Metodlar.StatusBarReset(this); //Ayarlar okunması esnasında mesajları engellemek için
            Data.sorguSettings.sorguDurdur = true;  //Ayarlar okunması esnasında mesajları engellemek için

            waitWindow sw = new waitWindow();
            sw.Owner = this;
            sw.progWait.Visibility = Visibility.Visible;
            sw.lblwaitMessage.Text = rm.GetString("msgWait", ci);
            sw.BorderBrush = Brushes.DarkRed;
            sw.Show();

            // If polling is not running, nothing clears sorguBekle, so the loop runs to its limit
            // and the error branch follows.
            while (sorguBekle && i < forlimit)
            {
                uiDispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                {
                    Thread.Sleep(1);
                    i++;
                }));
            }
            var versiyon = Utils.VersiyonGetir(this);
            //Versiyon üzerinden Cosfi ekran güncellemeleri
            Metodlar.CosfiVersiyonKontrol(versiyon, setWin, ci, rm, asm);
            DilDegistirHucre(setWin.lvTemelAyarlar3, ci);

            //Versiyon üzerinden dil ekran güncellemeleri
            Metodlar.DilListeKontrol(versiyon, setWin, ci, rm, asm);

            uiDispatcher.Invoke((Action)(() => { setWin.AyarlarEkranTazele(); }));

            sw.Close();

            // i below the limit means sorguBekle was cleared in time. Polling is paused only while
            // setWin is shown, and on this path aktifTab stays 99 until the tab selection changes,
            // so later cycles keep reading the settings lists.
            if (i < forlimit)
            {
                if (worker.IsBusy)
                {
                    _pauseEvent.Reset();
                }
                setWin.Owner = this;
                setWin.ShowDialog();
                Data.sorguSettings.sorguDurdur = false;

                if (worker.IsBusy)
                {
                    _pauseEvent.Set();
                }
            }
            else
            {
                Metodlar.AlertGoster(rm.GetString("msgSettingsError", ci), Brushes.DarkRed, this);
                // On timeout, polling returns to the selected tab instead of 99, with its pause.
                aktifTab = tcRapidus.SelectedIndex;
                Data.sorguSettings.sorguDurdur = false;
            }
        }

        /// <summary>
        /// Same pattern as Gunluk_Click and Aylik_Click: nothing for the five listed models;
        /// otherwise the handler is gated on Arsiv, and polling is held while the window is open
        /// with its archive button enabled and its Excel button disabled.
        /// </summary>
        private void Saatlik_Click(object sender, RoutedEventArgs e)
        {
            switch (Data.portSettings.deviceModel)
            {
                case "606061":
                case "607600":
                case "606065":
                case "606073":
                case "606071":
                    break;

                default:
                    if (!Arsiv.IsEnabled)
                    {
                        return;
                    }

                    if (worker.IsBusy)
                    {
                        _pauseEvent.Reset();
                    }

                    saatlikWindow w = new saatlikWindow
                    {
                        btnArsivAl = { IsEnabled = true },
                        btnExcelAktar = { IsEnabled = false },
                        Owner = this
                    };
                    w.ShowDialog();

                    if (worker.IsBusy)
                    {
                        _pauseEvent.Set();
                    }
                    break;
            }
        }

        private void Gunluk_Click(object sender, RoutedEventArgs e)
        {
            switch (Data.portSettings.deviceModel)
            {
                case "606061":
                case "607600":
                case "606065":
                case "606073":
                case "606071":
                    break;

                default:
                    if (!Arsiv.IsEnabled)
                    {
                        return;
                    }

                    if (worker.IsBusy)
                    {
                        _pauseEvent.Reset();
                    }

                    gunlukWindow w = new gunlukWindow
                    {
                        btnArsivAl = { IsEnabled = true },
                        btnExcelAktar = { IsEnabled = false },
                        Owner = this
                    };
                    w.ShowDialog();

                    if (worker.IsBusy)
                    {
                        _pauseEvent.Set();
                    }
                    break;
            }
        }

        private void Aylik_Click(object sender, RoutedEventArgs e)
        {
            switch (Data.portSettings.deviceModel)
            {
                case "606061":
                case "607600":
                case "606065":
                case "606073":
                case "606071":
                    break;

                default:
                    if (!Arsiv.IsEnabled)
                    {
                        return;
                    }

                    if (worker.IsBusy)
                    {
                        _pauseEvent.Reset();
                    }

                    aylikWindow w = new aylikWindow
                    {
                        btnArsivAl = { IsEnabled = true },
                        btnExcelAktar = { IsEnabled = false },
                        Owner = this
                    };
                    w.ShowDialog();

                    if (worker.IsBusy)
                    {
                        _pauseEvent.Set();
                    }
                    break;
            }
        }

        /// <summary>
        /// Pauses polling, then waits through 8000 / (baud index + 1) pumped one-millisecond sleeps
        /// before opening infoWindow, which receives the wait window iw; iw is not closed here.
        /// E.g. a baud index of 3 gives 2000 iterations and index 4 gives 1600.
        /// </summary>
        private void Info_Click(object sender, RoutedEventArgs e)
        {
            int i = 0;

            if (!DeviceSettings.IsEnabled)
            {
                return;
            }

            waitWindow iw = new waitWindow();
            iw.Owner = this;
            iw.lblwaitMessage.Text = rm.GetString("msgWait", ci);
            iw.progWait.Visibility = Visibility.Visible;
            iw.BorderBrush = Brushes.DarkRed;
            iw.Show();

            if (worker.IsBusy)
            {
                _pauseEvent.Reset();
            }

            int forlimit = 8000 / (Metodlar.baudRateToIndeks(Data.portSettings.baudRate) + 1);

            while (i < forlimit)
            {
                uiDispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                {
                    Thread.Sleep(1);
                    i++;
                }));
            }

            infoWindow w = new infoWindow(iw) { Owner = this };
            w.ShowDialog();

            if (worker.IsBusy)
            {
                _pauseEvent.Set();
            }
            // Focus returns to this window once the dialog has closed and polling has resumed.
            Focus();
        }

        private void Support_Click(object sender, RoutedEventArgs e)
        {
            supportWindow w = new supportWindow { Owner = this };
            w.ShowDialog();
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            aboutWindow w = new aboutWindow { Owner = this };
            w.ShowDialog();
        }

        private void RapidusHelp_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Writes lvAlarmDurumlari1 to 3 to a new Excel workbook through COM interop and shows it.
        /// Row 1 holds "Alarm Nr", the Register texts of lvAlarmDurumlari1's first four cells in
        /// columns 2 to 5, and the Unit text in column 6. Each later row is one record built from
        /// the cells by Tip, and the row advances only after a float2 cell. Any failure is shown as
        /// a warning.
        /// </summary>
        private void ExcelExport()
        {
            // CurrentCulture is en-US for the Excel calls only; the thread's own is restored after.
            CultureInfo kultur = Thread.CurrentThread.CurrentCulture;
            try
            {
                int j = 0;
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                Microsoft.Office.Interop.Excel.Application xlApp = new Microsoft.Office.Interop.Excel.Application();
                Workbook xlWorkBook = xlApp.Workbooks.Add(XlSheetType.xlWorksheet);
                Worksheet xlWorkSheet = (Worksheet)xlWorkBook.ActiveSheet;

                if (xlApp == null)
                {
                    throw new Exception(rm.GetString("ExcelError", ci));
                }
                // Columns A to E are given the text format "@" before values are written, so Excel
                // keeps the strings as written; column E is right-aligned.
                Range xlMyRange = xlWorkSheet.get_Range("a1", "e1");
                xlMyRange.EntireRow.Font.Bold = true;
                xlMyRange.EntireColumn.NumberFormat = "@";
                xlMyRange = xlWorkSheet.get_Range("e1", System.Reflection.Missing.Value);
                xlMyRange.EntireColumn.HorizontalAlignment = XlHAlign.xlHAlignRight;
                CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(lvAlarmDurumlari1.ItemsSource);
                xlWorkSheet.Cells[1, 1] = "Alarm Nr";
                xlWorkSheet.Cells[1, 6] = rm.GetString("Unit", ci);

                // Headers are taken from the view's first four items in its current order; with
                // fewer than four items CurrentItem is null, the access throws, and the warning is
                // shown.
                view.MoveCurrentToFirst();
                for (int hucreAdet = 2; hucreAdet < 6; hucreAdet++)
                {
                    Hucre h = (Hucre)view.CurrentItem;
                    xlWorkSheet.Cells[1, hucreAdet] = h.Register;
                    view.MoveCurrentToNext();
                }

                // Example: cells of Tip datetime, alarm_id, alarm_durum and float2 fill row 2
                // columns 2 to 5, with the unit in column 6, and j becomes 1, so the next record
                // fills row 3. Column 1 gets j + 1 for every cell, so it ends up holding the
                // record number.
                foreach (Hucre h in lvAlarmDurumlari1.Items)
                {
                    xlWorkSheet.Cells[j + 2, 1] = j + 1;
                    switch (h.Tip)
                    {
                        case "datetime":
                            xlWorkSheet.Cells[j + 2, 2] = h.Deger;
                            break;

                        case "alarm_id":
                            xlWorkSheet.Cells[j + 2, 3] = h.Deger;
                            break;

                        case "alarm_durum":
                            xlWorkSheet.Cells[j + 2, 4] = h.Deger;
                            break;

                        case "float2":
                            xlWorkSheet.Cells[j + 2, 5] = string.Format(ci, "{0:#,0.00}", h.Deger);
                            xlWorkSheet.Cells[j + 2, 6] = h.Birim;
                            j++;
                            break;
                    }
                }

                // j carries on from the previous list, so the records of the three lists follow
                // one another on the sheet.
                foreach (Hucre h in lvAlarmDurumlari2.Items)
                {
                    xlWorkSheet.Cells[j + 2, 1] = j + 1;
                    switch (h.Tip)
                    {
                        case "datetime":
                            xlWorkSheet.Cells[j + 2, 2] = h.Deger;
                            break;

                        case "alarm_id":
                            xlWorkSheet.Cells[j + 2, 3] = h.Deger;
                            break;

                        case "alarm_durum":
                            xlWorkSheet.Cells[j + 2, 4] = h.Deger;
                            break;

                        case "float2":
                            xlWorkSheet.Cells[j + 2, 5] = string.Format(ci, "{0:#,0.00}", h.Deger);
                            xlWorkSheet.Cells[j + 2, 6] = h.Birim;
                            j++;
                            break;
                    }
                }

                foreach (Hucre h in lvAlarmDurumlari3.Items)
                {
                    xlWorkSheet.Cells[j + 2, 1] = j + 1;
                    switch (h.Tip)
                    {
                        case "datetime":
                            xlWorkSheet.Cells[j + 2, 2] = h.Deger;
                            break;

                        case "alarm_id":
                            xlWorkSheet.Cells[j + 2, 3] = h.Deger;
                            break;

                        case "alarm_durum":
                            xlWorkSheet.Cells[j + 2, 4] = h.Deger;
                            break;

                        case "float2":
                            xlWorkSheet.Cells[j + 2, 5] = string.Format(ci, "{0:#,0.00}", h.Deger);
                            xlWorkSheet.Cells[j + 2, 6] = h.Birim;
                            j++;
                            break;
                    }
                }

                xlWorkSheet.Columns.AutoFit();
                xlApp.Visible = true;
                // Utils.SetForegroundWindow is passed Excel's window handle to bring the new
                // workbook to the front.
                Utils.SetForegroundWindow(xlApp.Hwnd);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message, rm.GetString("Caution", ci), MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = kultur;
            }
        }

        /// <summary>
        /// Polling loop on the worker thread: wait at _pauseEvent, leave if _shutdownEvent is set,
        /// read the block for aktifTab, enable the device menus after a successful read, then sleep
        /// in one-second steps. aktifTab is read anew each cycle, so a tab change takes effect on
        /// the next cycle.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (!worker.CancellationPending)
            {
                bool isSorgulandi;

                _pauseEvent.WaitOne(Timeout.Infinite);

                if (_shutdownEvent.WaitOne(0))
                {
                    break;
                }

                isSorgulandi = Sorgula(aktifTab);

                if (isSorgulandi)
                {
                    uiDispatcher.Invoke((Action)(() =>
                    {
                        DeviceSettings.IsEnabled = true;
                        Arsiv.IsEnabled = true;
                    }));
                }

                // sorguStep is in milliseconds and is slept in whole seconds: 3000 gives three
                // sleeps, 2500 gives two, and anything under 1000 gives none. Cancellation is
                // checked before each sleep, so a stop takes effect within about a second;
                // sorguDurdur ends the wait early without ending the loop.
                for (int i = 1; i <= Data.sorguSettings.sorguStep / 1000; i++)
                {
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }

                    if (Data.sorguSettings.sorguDurdur)
                    {
                        break;
                    }

                    Thread.Sleep(TimeSpan.FromSeconds(1));
                }
            }
            // Set on this exit too, so leaving the loop is reported as cancelled and
            // RunWorkerCompleted shows the stopped message.
            e.Cancel = true;
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on the UI thread. A worker exception is shown and nothing else changes. On
        /// cancellation, SorguGorunum gets true as its second argument when TCP is selected or the
        /// serial port is open, and false otherwise, and the stop is reported in the status bar.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
                return;
            }

            if (e.Cancelled)
            {
                if (Data.tcpSettings.cnnTCP)
                {
                    Metodlar.SorguGorunum(false, true, this);
                }
                else if (rwd.sp.IsOpen)
                {
                    Metodlar.SorguGorunum(false, true, this);
                }
                else
                {
                    Metodlar.SorguGorunum(false, false, this);
                }
                Metodlar.StatusBarAlert(rm.GetString("msgSorguDurduruldu", ci), Brushes.DarkRed, Brushes.LightCoral, this);
            }
            else
            {
                lblStatus.Text = e.Result.ToString();
            }
        }

        public void TimerSorgu_Tick(object sender, EventArgs e)
        {
            // One-shot: polling is started once and the timer stops itself.
            SorguBaslat();
            TimerSorgu.Stop();
        }

        public void TimerStatus_Tick(object sender, EventArgs e)
        {
            Metodlar.StatusBarReset(this);
            TimerStatus.Stop();
        }

        public void TimerHata_Tick(object sender, EventArgs e)
        {
            Metodlar.StatusBarReset(this);
            TimerHata.Stop();
        }

        private void Rapidus_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing the main window shuts the whole application down, which also closes any
            // other open windows such as setWin and sorguWin.
            System.Windows.Application.Current.Shutdown();
        }

        private void Rapidus_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Left Ctrl, left Alt and R held together show the executing assembly's revision
            // number in a message box.
            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) &&
                System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftAlt) &&
                System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.R))
            {
                MessageBox.Show("Rapidus Revizyon Numarası : " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Revision, "Draverix Test Bölümü", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Attached to rwd.OnException in OpenCnnTCP, and its control updates go through
        /// uiDispatcher.Invoke, so they work from whichever thread raises the event. Codes 1 to 6
        /// and 10 are standard Modbus exception codes and get matching texts, and 20 and 253 to 255
        /// get connection, timeout or byte-count texts. Codes 7, 8, 9 and any other code leave the
        /// message empty but still mark the read as failed.
        /// </summary>
        private void modbusTCP_OnException(ushort id, byte unit, byte function, byte exception)
        {
            string exc = String.Empty;

            switch (exception)
            {
                case 1:
                    exc += rm.GetString("excIllegalFunction", ci);
                    break;

                case 2:
                    exc += rm.GetString("excIllegalDataAdr", ci);
                    break;

                case 3:
                    exc += rm.GetString("excIllegalDataVal", ci);
                    break;

                case 4:
                    exc += rm.GetString("excSlaveDeviceFailure", ci);
                    break;

                case 5:
                    exc += rm.GetString("excAck", ci);
                    break;

                case 6:
                    exc += rm.GetString("excSlaveIsBusy", ci);
                    break;

                case 10:
                    exc += rm.GetString("excGatePathUnavailable", ci);
                    break;

                case 253:
                    exc += rm.GetString("excExceptionNotConnected", ci);
                    break;

                case 254:
                    exc += rm.GetString("excExceptionConnectionLost", ci);
                    break;

                case 255:
                    exc += rm.GetString("excExceptionTimeout", ci);
                    break;

                case 20:
                    exc += rm.GetString("excInsufficientBytesReceived", ci);
                    break;

                case 7:
                    break;

                case 8:
                    break;

                case 9:
                    break;
            }

            uiDispatcher.Invoke((Action)(() =>
            {
                // sorunluOkuma makes the next TCP FillDynamicData pass or tab 4 read discard its
                // data. The device menus stay disabled until the worker's next successful Sorgula,
                // and TimerHata clears the bar after one second.
                sorunluOkuma = true;
                DeviceSettings.IsEnabled = false;
                Arsiv.IsEnabled = false;
                if (OpenConnection.IsEnabled)
                {
                    cntSorguStart.IsEnabled = false;
                }
                lblStatus.Text = exc;
                lblStatus.Foreground = Brushes.DarkRed;
                statusMain.Background = Brushes.LightCoral;
                TimerHata.Start();
            }));
        }

        /// <summary>
        /// Connects rwd to the configured address and port with the configured timeouts. On success
        /// it updates the menus and status, and for model 606021 it sets KADEME_SAYISI_218R from
        /// Utils.YardimciCikisKontrol. Any exception closes the wait window w if one is given,
        /// shows an alert unless sessizMi is set, and opens cnnWindow so the settings can be
        /// changed.
        /// </summary>
        public void OpenCnnTCP(bool versiyonSorgula = false, bool sessizMi = false, waitWindow w = null)
        {
            try
            {
                rwd.timeout = Data.tcpSettings.resTimeout;

                rwd.connect(Data.tcpSettings.ipAdresi, Data.tcpSettings.port_tcp, true, Data.tcpSettings.cnnTimeout);
                // Removing the handler before adding it keeps exactly one subscription however
                // often the connection is reopened, since removing a handler that is not attached
                // does nothing.
                rwd.OnException -= modbusTCP_OnException;
                rwd.OnException += modbusTCP_OnException;

                Metodlar.BaglantiGorunum(true, false, this);
                // The query controls are reset only when the worker is idle, so a running poll
                // keeps its current controls.
                if (!worker.IsBusy)
                {
                    Metodlar.SorguGorunum(false, true, this);
                }
                Metodlar.StatusBarAlert(rm.GetString("msgTCPBaglantiAcik", ci), Brushes.DarkGreen, Brushes.LightGreen, this);
                Metodlar.PortGorunum(Brushes.DarkGreen, Brushes.LightGreen, this);

                if (Data.portSettings.deviceModel == "606021")
                {
                    if (Utils.YardimciCikisKontrol(this))
                    {
                        OzelDurumlar.Sabitler.KADEME_SAYISI_218R = 9;
                    }
                    else
                    {
                        OzelDurumlar.Sabitler.KADEME_SAYISI_218R = 7;
                    }
                }
            }
            catch
            {
                if (w != null)
                {
                    w.Close();
                }

                if (!sessizMi)
                {
                    Metodlar.AlertGoster(rm.GetString("msgTCPBaglantiHata", ci), Brushes.DarkRed, this);
                }
                cnnWindow w2 = new cnnWindow { Owner = this };
                w2.ShowDialog();
            }
        }

        /// <summary>
        /// Serial counterpart of OpenCnnTCP: it does nothing when the port is already open and
        /// opens cnnWindow when no port is configured. Otherwise it opens rwd with the port, baud
        /// rate and parity and reports rwd.modbusStatus. sessizMi suppresses only the failure
        /// alert; Sorgula's error path uses it to reopen a closed port without an alert.
        /// </summary>
        public void OpenCnn(bool sessizMi = false, waitWindow w = null)
        {
            if (rwd.sp.IsOpen) //Bağlantı açıksa tekrar açma.
            {
                return;
            }

            if (string.IsNullOrEmpty(Data.portSettings.port))
            {
                if (w != null)
                {
                    w.Close();
                }
                Metodlar.AlertGoster(rm.GetString("msgPortSettingsAlert", ci), Brushes.DarkRed, this);
                cnnWindow w2 = new cnnWindow { Owner = this };
                w2.ShowDialog();
                return;
            }

            if (rwd.Open(Data.portSettings.port, Data.portSettings.baudRate, Metodlar.indeksToParite(Data.portSettings.parite), 5000))
            {
                Metodlar.BaglantiGorunum(true, false, this);
                if (!worker.IsBusy)
                {
                    Metodlar.SorguGorunum(false, true, this);
                }
                Metodlar.StatusBarAlert(rwd.modbusStatus, rwd.statusColor, Brushes.LightGreen, this);
                Metodlar.PortGorunum(Brushes.DarkGreen, Brushes.LightGreen, this);
                if (Data.portSettings.deviceModel == "606021")
                {
                    if (Utils.YardimciCikisKontrol(this))
                    {
                        OzelDurumlar.Sabitler.KADEME_SAYISI_218R = 9;
                    }
                    else
                    {
                        OzelDurumlar.Sabitler.KADEME_SAYISI_218R = 7;
                    }
                }
            }
            else
            {
                if (w != null)
                {
                    w.Close();
                }
                if (!sessizMi)
                {
                    Metodlar.AlertGoster(rwd.modbusStatus, rwd.statusColor, this);
                }
            }
        }

        /// <summary>
        /// Disconnects, then updates the menus and status through uiDispatcher.Invoke, which runs
        /// directly when called on the UI thread; an exception from disconnect shows the TCP error
        /// alert.
        /// </summary>
        public void CloseCnnTCP()
        {
            try
            {
                rwd.disconnect();
                uiDispatcher.Invoke((Action)(() =>
                {
                    Metodlar.BaglantiGorunum(false, true, this);
                    if (!worker.IsBusy)
                    {
                        Metodlar.SorguGorunum(false, false, this);
                    }
                    Metodlar.StatusBarAlert(rm.GetString("msgTCPBaglantiKapali", ci), Brushes.DarkGreen, Brushes.LightGreen, this);
                    Metodlar.PortGorunum(Brushes.DarkRed, Brushes.LightCoral, this);
                }));
            }
            catch (Exception)
            {
                Metodlar.AlertGoster(rm.GetString("msgTCPBaglantiHata", ci), Brushes.DarkRed, this);
            }
        }

        public void CloseCnn()
        {
            // rwd.Close's result decides between the closed-state display and an alert with
            // rwd.modbusStatus.
            if (rwd.Close())
            {
                uiDispatcher.Invoke((Action)(() =>
                {
                    Metodlar.BaglantiGorunum(false, true, this);
                    if (!worker.IsBusy)
                    {
                        Metodlar.SorguGorunum(false, false, this);
                    }
                    Metodlar.StatusBarAlert(rwd.modbusStatus, rwd.statusColor, Brushes.LightGreen, this);
                    Metodlar.PortGorunum(Brushes.DarkRed, Brushes.LightCoral, this);
                }));
            }
            else
            {
                Metodlar.AlertGoster(rwd.modbusStatus, rwd.statusColor, this);
            }
        }

        public void SorguBaslat()
        {
            // Starts the worker only when it is idle, so repeated starts are ignored; the current
            // UI culture is passed as the worker argument.
            if (!worker.IsBusy)
            {
                worker.RunWorkerAsync(Thread.CurrentThread.CurrentUICulture);
                uiDispatcher.Invoke((Action)(() =>
                {
                    Metodlar.StatusBarAlert(rm.GetString("msgSorguBaslatildi", ci), Brushes.DarkGreen, Brushes.LightGreen, this);
                    Metodlar.SorguGorunum(true, false, this);
                }));
            }
        }

        public void SorguDurdur()
        {
            // Only requests cancellation. The worker stops at its next check, RunWorkerCompleted
            // then shows the stopped message, and CloseConnection_Click waits for that before it
            // closes the connection.
            if (worker.IsBusy)
            {
                worker.CancelAsync();
                uiDispatcher.Invoke((Action)(() =>
                {
                    Metodlar.StatusBarAlert(rm.GetString("msgSorguDurduruluyor", ci), Brushes.DarkRed, Brushes.LightCoral, this);
                    Metodlar.SorguGorunum(false, true, this);
                }));
            }
        }

        /// <summary>
        /// Builds all 38 lists from the current xml document, then reapplies the UI language
        /// through DilDegistir so names, units and groups are filled in. tr-TR, ru-RU and es-ES are
        /// kept, and any other culture falls back to en-US.
        /// </summary>
        private void EkranHazirla()
        {
            ListeHazirla(lvAnlikDegerler1);
            ListeHazirla(lvAnlikDegerler2);
            ListeHazirla(lvAnlikDegerler3);
            ListeHazirla(lvHarmonik1);
            ListeHazirla(lvHarmonik2);
            ListeHazirla(lvHarmonik3);
            ListeHazirla(lvAlarmlar1);
            ListeHazirla(lvAlarmlar2);
            ListeHazirla(lvKademeler1);
            ListeHazirla(lvKademeler2);
            ListeHazirla(lvKademeler3);
            ListeHazirla(lvKademeler4);
            ListeHazirla(lvKademeler5);
            ListeHazirla(lvKademeler6);
            ListeHazirla(lvKademeler7);
            ListeHazirla(lvSayaclar1);
            ListeHazirla(lvSayaclar2);
            ListeHazirla(lvDemand1);
            ListeHazirla(lvDemand2);
            ListeHazirla(lvDemand3);
            ListeHazirla(lvAlarmDurumlari1);
            ListeHazirla(lvAlarmDurumlari2);
            ListeHazirla(lvAlarmDurumlari3);
            ListeHazirla(setWin.lvTemelAyarlar1);
            ListeHazirla(setWin.lvTemelAyarlar2);
            ListeHazirla(setWin.lvTemelAyarlar3);
            ListeHazirla(setWin.lvKademeAyarlar1);
            ListeHazirla(setWin.lvKademeAyarlar2);
            ListeHazirla(setWin.lvKademeAyarlar3);
            ListeHazirla(setWin.lvKademeAyarlar4);
            ListeHazirla(setWin.lvKademeAyarlar5);
            ListeHazirla(setWin.lvKompanzasyonAyarlar);
            ListeHazirla(setWin.lvAlarmAyarlar1);
            ListeHazirla(setWin.lvAlarmAyarlar2);
            ListeHazirla(setWin.lvAlarmAyarlar3);
            ListeHazirla(setWin.lvAlarmAyarlar4);
            ListeHazirla(setWin.lvAlarmAyarlar5);
            ListeHazirla(setWin.lvAlarmAyarlar6);

            if (Thread.CurrentThread.CurrentUICulture.Name == "tr-TR")
            {
                DilDegistir("tr-TR");
            }
            else if (Thread.CurrentThread.CurrentUICulture.Name == "ru-RU")
            {
                DilDegistir("ru-RU");
            }

            else if (Thread.CurrentThread.CurrentUICulture.Name == "es-ES")
            {
                DilDegistir("es-ES");
            }
            else
            {
                DilDegistir("en-US");
            }
        }

        /// <summary>
        /// Reads the register blocks for one index through rwd and fills that index's lists: 0 to 6
        /// are the main tabs and 99 the setWin lists. Every block read must succeed, or the method
        /// throws to its handlers. The same lists are refilled after each block, and
        /// FillDynamicData updates only cells whose address prefix is among rwd's current keys.
        /// Returns true when every block was read.
        /// </summary>
        public bool Sorgula(int aktifTab, bool mesajGoster = true)
        {
            Hucre h1;
            Hucre h2;

            try
            {
                if (aktifTab == 0)
                {
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ANLIK_DEGERLER1_ADRES, OzelDurumlar.Sabitler.ANLIK_DEGERLER1_MIKTAR))
                    {
                        FillDynamicData(lvAnlikDegerler1);
                        FillDynamicData(lvAnlikDegerler2);
                        FillDynamicData(lvAnlikDegerler3);
                    }
                    else
                    {
                        throw new Exception();
                    }

                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ANLIK_DEGERLER2_ADRES, OzelDurumlar.Sabitler.ANLIK_DEGERLER2_MIKTAR))
                    {
                        FillDynamicData(lvAnlikDegerler1);
                        FillDynamicData(lvAnlikDegerler2);
                        FillDynamicData(lvAnlikDegerler3);
                    }
                    else
                    {
                        throw new Exception();
                    }

                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ANLIK_DEGERLER3_ADRES, OzelDurumlar.Sabitler.ANLIK_DEGERLER3_MIKTAR))
                    {
                        FillDynamicData(lvAnlikDegerler1);
                        FillDynamicData(lvAnlikDegerler2);
                        FillDynamicData(lvAnlikDegerler3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    return true;
                }

                if (aktifTab == 1)
                {
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.HARMONIK1_ADRES, OzelDurumlar.Sabitler.HARMONIK1_MIKTAR))
                    {
                        FillDynamicData(lvHarmonik1);
                        FillDynamicData(lvHarmonik2);
                        FillDynamicData(lvHarmonik3);
                    }
                    else
                    {
                        throw new Exception();
                    }

                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.HARMONIK2_ADRES, OzelDurumlar.Sabitler.HARMONIK2_MIKTAR))
                    {
                        FillDynamicData(lvHarmonik1);
                        FillDynamicData(lvHarmonik2);
                        FillDynamicData(lvHarmonik3);
                    }
                    else
                    {
                        throw new Exception();
                    }

                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.HARMONIK3_ADRES, OzelDurumlar.Sabitler.HARMONIK3_MIKTAR))
                    {
                        FillDynamicData(lvHarmonik1);
                        FillDynamicData(lvHarmonik2);
                        FillDynamicData(lvHarmonik3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    return true;
                }

                if (aktifTab == 2)
                {
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ALARMLAR_ADRES, OzelDurumlar.Sabitler.ALARMLAR_MIKTAR))
                    {
                        FillDynamicData(lvAlarmlar1);
                        FillDynamicData(lvAlarmlar2);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    return true;
                }

                if (aktifTab == 3)
                {
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.KADEMELER1_ADRES, OzelDurumlar.Sabitler.KADEMELER1_MIKTAR))
                    {
                        FillDynamicData(lvKademeler1);
                        FillDynamicData(lvKademeler2);
                        FillDynamicData(lvKademeler3);
                        FillDynamicData(lvKademeler4);
                        FillDynamicData(lvKademeler5);
                    }
                    else
                    {
                        throw new Exception();
                    }

                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.KADEMELER2_ADRES, OzelDurumlar.Sabitler.KADEMELER2_MIKTAR))
                    {
                        FillDynamicData(lvKademeler6);
                        FillDynamicData(lvKademeler7);
                    }
                    else
                    {
                        throw new Exception();
                    }

                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.KADEMELER3_ADRES, OzelDurumlar.Sabitler.KADEMELER3_MIKTAR))
                    {
                        FillDynamicData(lvKademeler6);
                        FillDynamicData(lvKademeler7);
                    }
                    else
                    {
                        throw new Exception();
                    }

                    // FillKademe needs the values from all five lvKademeler lists and touches
                    // lvKademeler1's display, so it runs after the three block reads on the UI
                    // thread.
                    uiDispatcher.Invoke((Action)(() => { FillKademe(lvKademeler1, true); }));
                    return true;
                }
                if (aktifTab == 4)
                {
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.SAYACLAR_ADRES, OzelDurumlar.Sabitler.SAYACLAR_MIKTAR))
                    {
                        FillDynamicData(lvSayaclar1);
                        FillDynamicData(lvSayaclar2);
                    }
                    else
                    {
                        throw new Exception();
                    }

                    // The double block is written by position rather than by address; on TCP, the
                    // same null-values and sorunluOkuma checks as in FillDynamicData apply.
                    if (rwd.ReadDefaultSettingsDouble(OzelDurumlar.Sabitler.DOUBLE_SAYACLAR_ADRES, OzelDurumlar.Sabitler.DOUBLE_SAYACLAR_MIKTAR))
                    {
                        if (Data.tcpSettings.cnnTCP && rwd.values == null)
                        {
                            throw new Exception();
                        }

                        if (Data.tcpSettings.cnnTCP && sorunluOkuma)
                        {
                            sorunluOkuma = false;
                            throw new Exception();
                        }

                        for (int a = 0; a <= 1; a++)
                        {
                            lvSayaclar1.Items.MoveCurrentToPosition(sayaclar1Sira[a]);
                            h1 = (Hucre)lvSayaclar1.Items.CurrentItem;
                            h1.doubleDeger = rwd.doubleRegs.ElementAt(sayaclar1Eleman[a]).Value;

                            // A value above 5e10 aborts the read and returns false, leaving the
                            // earlier text in place. ElementAt follows the dictionary's
                            // enumeration order; for a = 0, lvSayaclar1 position 0 gets element 0
                            // and lvSayaclar2 position 0 gets element 2.
                            if (h1.doubleDeger > 5e10)
                            {
                                throw new Exception();
                            }
                            else
                            {
                                h1.Deger = string.Format(ci, "{0:#,0.0}", h1.doubleDeger);
                            }

                            lvSayaclar2.Items.MoveCurrentToPosition(sayaclar2Sira[a]);
                            h2 = (Hucre)lvSayaclar2.Items.CurrentItem;
                            h2.doubleDeger = rwd.doubleRegs.ElementAt(sayaclar2Eleman[a]).Value;

                            if (h2.doubleDeger > 5e10)
                            {
                                throw new Exception();
                            }
                            else
                            {
                                h2.Deger = string.Format(ci, "{0:#,0.0}", h2.doubleDeger);
                            }
                        }
                    }
                    else
                    {
                        throw new Exception();
                    }
                    return true;
                }

                if (aktifTab == 5)
                {
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.DEMAND_ADRES, OzelDurumlar.Sabitler.DEMAND_MIKTAR))
                    {
                        FillDynamicData(lvDemand1);
                        FillDynamicData(lvDemand2);
                        FillDynamicData(lvDemand3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    return true;
                }

                if (aktifTab == 6)
                {
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ALARM_DURUMLARI1_ADRES, OzelDurumlar.Sabitler.ALARM_DURUMLARI1_MIKTAR))
                    {
                        FillDynamicData(lvAlarmDurumlari1);
                        FillDynamicData(lvAlarmDurumlari2);
                        FillDynamicData(lvAlarmDurumlari3);
                    }
                    else
                    {
                        throw new Exception();
                    }

                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ALARM_DURUMLARI2_ADRES, OzelDurumlar.Sabitler.ALARM_DURUMLARI2_MIKTAR))
                    {
                        FillDynamicData(lvAlarmDurumlari1);
                        FillDynamicData(lvAlarmDurumlari2);
                        FillDynamicData(lvAlarmDurumlari3);
                    }
                    else
                    {
                        throw new Exception();
                    }

                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ALARM_DURUMLARI3_ADRES, OzelDurumlar.Sabitler.ALARM_DURUMLARI3_MIKTAR))
                    {
                        FillDynamicData(lvAlarmDurumlari1);
                        FillDynamicData(lvAlarmDurumlari2);
                        FillDynamicData(lvAlarmDurumlari3);
                    }
                    else
                    {
                        throw new Exception();
                    }

                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ALARM_DURUMLARI4_ADRES, OzelDurumlar.Sabitler.ALARM_DURUMLARI4_MIKTAR))
                    {
                        FillDynamicData(lvAlarmDurumlari1);
                        FillDynamicData(lvAlarmDurumlari2);
                        FillDynamicData(lvAlarmDurumlari3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    return true;
                }

                // Index 99 is set by Settings_Click; clearing sorguBekle only after every block
                // has been read is what lets Settings_Click open setWin.
                if (aktifTab == 99)
                {
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.TEMEL_AYARLAR1_ADRES, OzelDurumlar.Sabitler.TEMEL_AYARLAR1_MIKTAR))
                    {
                        FillDynamicData(setWin.lvTemelAyarlar1);
                        FillDynamicData(setWin.lvTemelAyarlar2);
                        FillDynamicData(setWin.lvTemelAyarlar3);
                    }
                    else
                    {
                        throw new Exception();
                    }

                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.TEMEL_AYARLAR2_ADRES, OzelDurumlar.Sabitler.TEMEL_AYARLAR2_MIKTAR))
                    {
                        FillDynamicData(setWin.lvTemelAyarlar1);
                        FillDynamicData(setWin.lvTemelAyarlar2);
                        FillDynamicData(setWin.lvTemelAyarlar3);
                    }
                    else
                    {
                        throw new Exception();
                    }

                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.TEMEL_AYARLAR3_ADRES, OzelDurumlar.Sabitler.TEMEL_AYARLAR3_MIKTAR))
                    {
                        FillDynamicData(setWin.lvTemelAyarlar1);
                        FillDynamicData(setWin.lvTemelAyarlar2);
                        FillDynamicData(setWin.lvTemelAyarlar3);
                    }
                    else
                    {
                        throw new Exception();
                    }

                    // Every value in rwd.stringRegs is appended in enumeration order, and the
                    // joined text goes into both Deger and stringDeger of the lvTemelAyarlar3 cell
                    // at that block's address; the second string block works the same way.
                    if (rwd.ReadDefaultSettingsString(OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING1_ADRES, OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING1_MIKTAR))
                    {
                        var sb = new StringBuilder();
                        foreach (var ifade in rwd.stringRegs)
                        {
                            sb.Append(ifade.Value);
                        }

                        foreach (Hucre h in setWin.lvTemelAyarlar3.Items)
                        {
                            if (h.Adres == Utils.strAdres(OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING1_ADRES))
                            {
                                h.Deger = sb.ToString();
                                h.stringDeger = sb.ToString();
                            }
                        }
                    }
                    else
                    {
                        throw new Exception();
                    }

                    if (rwd.ReadDefaultSettingsString(OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING2_ADRES, OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING2_MIKTAR))
                    {
                        var sb = new StringBuilder();
                        foreach (var ifade in rwd.stringRegs)
                        {
                            sb.Append(ifade.Value);
                        }

                        foreach (Hucre h in setWin.lvTemelAyarlar3.Items)
                        {
                            if (h.Adres == Utils.strAdres(OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING2_ADRES))
                            {
                                h.Deger = sb.ToString();
                                h.stringDeger = sb.ToString();
                            }
                        }
                    }
                    else
                    {
                        throw new Exception();
                    }

                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.KADEME_AYARLARI_ADRES, OzelDurumlar.Sabitler.KADEME_AYARLARI_MIKTAR))
                    {
                        FillDynamicData(setWin.lvKademeAyarlar1);
                        FillDynamicData(setWin.lvKademeAyarlar2);
                        FillDynamicData(setWin.lvKademeAyarlar3);
                        FillDynamicData(setWin.lvKademeAyarlar4);
                        FillDynamicData(setWin.lvKademeAyarlar5);
                    }
                    else
                    {
                        throw new Exception();
                    }

                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.KOMPANZASYON_AYARLARI_ADRES, OzelDurumlar.Sabitler.KOMPANZASYON_AYARLARI_MIKTAR))
                    {
                        FillDynamicData(setWin.lvKompanzasyonAyarlar);
                    }
                    else
                    {
                        throw new Exception();
                    }

                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ALARM_AYARLARI1_ADRES, OzelDurumlar.Sabitler.ALARM_AYARLARI1_MIKTAR))
                    {
                        FillDynamicData(setWin.lvAlarmAyarlar1);
                        FillDynamicData(setWin.lvAlarmAyarlar2);
                        FillDynamicData(setWin.lvAlarmAyarlar3);
                    }
                    else
                    {
                        throw new Exception();
                    }

                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ALARM_AYARLARI2_ADRES, OzelDurumlar.Sabitler.ALARM_AYARLARI2_MIKTAR))
                    {
                        FillDynamicData(setWin.lvAlarmAyarlar4);
                        FillDynamicData(setWin.lvAlarmAyarlar5);
                        FillDynamicData(setWin.lvAlarmAyarlar6);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    sorguBekle = false;
                    return true;
                }
                // Indices other than 0 to 6 and 99 read nothing and return false.
                return false;
            }
            catch (KeyNotFoundException)
            {
                // A missing register key returns false without any message.
                return false;
            }
            catch (Exception)
            {
                // For serial connections with mesajGoster set, the UI thread reopens a closed port
                // without an alert, returns aktifTab to the selected tab (ending any index 99
                // reading), disables the device menus and shows rwd's status, on a coral
                // background when statusColor is Brushes.DarkRed. On TCP this handler returns
                // false without a message.
                if (!Data.tcpSettings.cnnTCP)
                {
                    if (mesajGoster)
                    {
                        uiDispatcher.Invoke((Action)(() =>
                        {
                            Brush isare = Brushes.DarkRed;

                            if (!rwd.sp.IsOpen)
                            {
                                OpenCnn(true);
                            }

                            // this. is needed because the aktifTab parameter hides the field.
                            this.aktifTab = tcRapidus.SelectedIndex;
                            DeviceSettings.IsEnabled = false;
                            Arsiv.IsEnabled = false;
                            lblStatus.Text = rwd.modbusStatus;
                            lblStatus.Foreground = rwd.statusColor;

                            if (rwd.statusColor == isare)
                            {
                                statusMain.Background = Brushes.LightCoral;
                            }
                            else
                            {
                                statusMain.Background = Brushes.LightGreen;
                            }
                            TimerHata.Start();
                        }));
                    }
                }
                return false;
            }
        }
    }
}
