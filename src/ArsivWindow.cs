using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Office.Interop.Excel;
using Button = System.Windows.Controls.Button;
using Range = Microsoft.Office.Interop.Excel.Range;
using Window = System.Windows.Window;

namespace PowersaveII
{
    /// <summary>
    /// Shared body of the hourly, daily and monthly archive windows: downloads one archive from
    /// the device, lists it and exports it to Excel.
    ///
    /// Record layout, the same for the three archives:
    /// - At SAATLIK_ARSIV_ADRES, GUNLUK_ARSIV_ADRES or AYLIK_ARSIV_ADRES two holding registers
    ///   hold, high word first, how many records that archive keeps (resetWindow's hourly, daily
    ///   and monthly resets clear them).
    /// - The records are file records (FC20, reference type 6) in file 1 (hourly), 2 (daily) or
    ///   3 (monthly). Record n, counted from 0, is the KAYIT_UZUNLUGU registers from record
    ///   number n * KAYIT_UZUNLUGU: four 32-bit values, high word first: its time in seconds
    ///   since 1970 (as TARIH_SAAT), then active energy (kWh), inductive and capacitive reactive
    ///   energy (kVArh) as floats.
    /// </summary>
    public class ArsivWindow : Window
    {
        private const int KAYIT_UZUNLUGU = 8;
        /// <summary>Records per request: 120 registers, within one Modbus reply.</summary>
        private const int PARCA = 15;

        public Button btnArsivAl = new Button { Margin = new Thickness(5), MinWidth = 75 };
        public Button btnExcelAktar = new Button { Margin = new Thickness(5), MinWidth = 75 };
        public Button btnExit = new Button { Margin = new Thickness(5), MinWidth = 75 };
        public BackgroundWorker workerWait = new BackgroundWorker { WorkerSupportsCancellation = true };

        private readonly Label lblBaslik = new Label();
        private readonly ListView lvArsiv = new ListView();
        private readonly GridView gvArsiv = new GridView();
        private readonly ushort dosya;
        private readonly string baslikAnahtari;
        private ushort arsivAdres;
        private MainWindow mWin;
        private waitWindow ww;
        private CultureInfo ci;
        private ResourceManager rm;
        private readonly Assembly asm = Assembly.Load("PowersaveII");

        /// <summary>
        /// dosya is the archive's file number; baslikAnahtari the language key of its title.
        /// </summary>
        protected ArsivWindow(ushort dosya, string baslikAnahtari)
        {
            this.dosya = dosya;
            this.baslikAnahtari = baslikAnahtari;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Width = 640;
            Height = 450;
            BorderThickness = new Thickness(2);
            BorderBrush = Brushes.DarkRed;

            for (int i = 0; i < 5; i++)
                gvArsiv.Columns.Add(new GridViewColumn { DisplayMemberBinding = new Binding("[" + i + "]") });
            lvArsiv.View = gvArsiv;

            StackPanel butonlar = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            butonlar.Children.Add(btnArsivAl);
            butonlar.Children.Add(btnExcelAktar);
            butonlar.Children.Add(btnExit);
            DockPanel.SetDock(lblBaslik, Dock.Top);
            DockPanel.SetDock(butonlar, Dock.Bottom);
            DockPanel panel = new DockPanel();
            panel.Children.Add(lblBaslik);
            panel.Children.Add(butonlar);
            panel.Children.Add(lvArsiv);
            Content = panel;

            lblBaslik.MouseDown += (s, e) => { if (e.LeftButton == MouseButtonState.Pressed) DragMove(); };
            KeyDown += (s, e) => { if (e.Key == Key.Escape) Close(); };
            // MainWindow polls again once this window closes, so it stays open while downloading.
            Closing += (s, e) => e.Cancel = workerWait.IsBusy;
            Loaded += ArsivWindow_Loaded;
            btnArsivAl.Click += BtnArsivAl_Click;
            btnExcelAktar.Click += (s, e) => ExcelExport();
            btnExit.Click += (s, e) => Close();
            workerWait.DoWork += WorkerWait_DoWork;
            workerWait.RunWorkerCompleted += WorkerWait_RunWorkerCompleted;
        }

        private void ArsivWindow_Loaded(object sender, RoutedEventArgs e)
        {
            mWin = (MainWindow)Owner;
            ci = Thread.CurrentThread.CurrentUICulture;
            rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);
            arsivAdres = dosya == 1 ? OzelDurumlar.Sabitler.SAATLIK_ARSIV_ADRES : dosya == 2 ? OzelDurumlar.Sabitler.GUNLUK_ARSIV_ADRES : OzelDurumlar.Sabitler.AYLIK_ARSIV_ADRES;

            lblBaslik.Content = rm.GetString(baslikAnahtari, ci);
            btnArsivAl.Content = rm.GetString("btnArsivAl", ci);
            btnExcelAktar.Content = rm.GetString("cntExcelAktar", ci);
            btnExit.Content = rm.GetString("btnExit", ci);
            string[] basliklar = { "colArsivNo", "colArsivZaman", "colAktifEnerji", "colEnduktifEnerji", "colKapasitifEnerji" };
            for (int i = 0; i < basliklar.Length; i++)
                gvArsiv.Columns[i].Header = rm.GetString(basliklar[i], ci);

            Top = Owner.Top + Owner.Height / 2 - Height / 2;
            Left = Owner.Left + Owner.Width / 2 - Width / 2;
        }

        private void BtnArsivAl_Click(object sender, RoutedEventArgs e)
        {
            if (workerWait.IsBusy)
                return;
            btnArsivAl.IsEnabled = false;
            btnExcelAktar.IsEnabled = false;
            lvArsiv.ItemsSource = null;

            ww = new waitWindow { Owner = this };
            ww.progWait.Visibility = Visibility.Visible;
            ww.lblwaitMessage.Text = rm.GetString("msgWait", ci);
            ww.Show();
            workerWait.RunWorkerAsync();
        }

        /// <summary>Runs on the worker thread; the result is the list's rows.</summary>
        private void WorkerWait_DoWork(object sender, DoWorkEventArgs e)
        {
            RapidusRWD rwd = mWin.rwd;
            if (!rwd.ReadDefaultSettings(arsivAdres, 2) || rwd.intRegs.Count == 0)
                throw new InvalidOperationException(rwd.modbusStatus);
            uint adet = rwd.intRegs.ElementAt(0).Value;

            // ReadFileSettings puts value k of a read, from 1, at index 2k - 1 of the file's row.
            rwd.floatFileRegisters = new float[4, 2 * PARCA * KAYIT_UZUNLUGU];
            rwd.intFileRegisters = new uint[4, 2 * PARCA * KAYIT_UZUNLUGU];
            DateTime baz = new DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Local);
            List<string[]> satirlar = new List<string[]>();
            for (uint n = 0; n < adet; n += PARCA)
            {
                if (workerWait.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                int parca = (int)Math.Min(PARCA, adet - n);
                if (!rwd.ReadFileSettings(dosya, (ushort)(n * KAYIT_UZUNLUGU), (byte)(parca * KAYIT_UZUNLUGU)))
                    throw new InvalidOperationException(rwd.modbusStatus);
                for (int j = 0; j < parca; j++)
                {
                    int k = j * 4 * 2;
                    satirlar.Add(new[]
                    {
                        (n + j + 1).ToString(ci),
                        string.Format(ci, "{0:dd.MM.yyyy HH:mm}", baz.AddSeconds(rwd.intFileRegisters[dosya, k + 1])),
                        rwd.floatFileRegisters[dosya, k + 3].ToString("F2", ci),
                        rwd.floatFileRegisters[dosya, k + 5].ToString("F2", ci),
                        rwd.floatFileRegisters[dosya, k + 7].ToString("F2", ci)
                    });
                }
            }
            e.Result = satirlar;
        }

        private void WorkerWait_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ww.Close();
            btnArsivAl.IsEnabled = true;
            if (e.Error != null)
            {
                Metodlar.AlertGoster(e.Error.Message, Brushes.DarkRed, this);
            }
            else if (!e.Cancelled)
            {
                lvArsiv.ItemsSource = (List<string[]>)e.Result;
                btnExcelAktar.IsEnabled = true;
            }
        }

        /// <summary>Writes the list to a new workbook: the column headers, then one row a record.</summary>
        private void ExcelExport()
        {
            try
            {
                Microsoft.Office.Interop.Excel.Application xlApp = new Microsoft.Office.Interop.Excel.Application();
                Workbook xlWorkBook = xlApp.Workbooks.Add(XlSheetType.xlWorksheet);
                Worksheet xlWorkSheet = (Worksheet)xlWorkBook.ActiveSheet;
                Range xlMyRange = xlWorkSheet.get_Range("a1", "e1");
                xlMyRange.EntireRow.Font.Bold = true;
                // Text format keeps the values as the list shows them.
                xlMyRange.EntireColumn.NumberFormat = "@";

                for (int c = 0; c < gvArsiv.Columns.Count; c++)
                    xlWorkSheet.Cells[1, c + 1] = gvArsiv.Columns[c].Header;
                int r = 2;
                foreach (string[] satir in lvArsiv.Items)
                {
                    for (int c = 0; c < satir.Length; c++)
                        xlWorkSheet.Cells[r, c + 1] = satir[c];
                    r++;
                }

                xlWorkSheet.Columns.AutoFit();
                xlApp.Visible = true;
                Utils.SetForegroundWindow(xlApp.Hwnd);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message, rm.GetString("Caution", ci), MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }
}
