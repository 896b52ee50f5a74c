/*
 * Lets the user view and change a date and time held behind the owner's rwd object at
 * OzelDurumlar.Sabitler.TARIH_SAAT_ADRES, stored as a count of seconds from local midnight, 1
 * January 1970. On load, AyarlariGetir reads that count, splits it into six numeric controls and
 * keeps a copy in the tmp fields; each edit compares the controls with that copy to enable or
 * disable Save and Cancel. A checkbox lets a one-second timer copy the PC clock into the controls
 * instead. Save asks for confirmation, writes the value back and reloads it as the new baseline.
 */
namespace PowersaveII
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Resources;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;

    /// <summary>
    /// Interaction logic for zamanWindow.xaml
    /// </summary>
    public partial class zamanWindow : Window
    {
        private CultureInfo ci;
        private Assembly asm = Assembly.Load("PowersaveII");
        private ResourceManager rm;
        private MainWindow mWin;
        private onayWindow onayWin;

        /// <summary>
        /// Baseline from the last successful read; DegerDegistiMi compares against it and
        /// BtnCancel_Click restores it.
        /// </summary>
        private int tmpSaniye;
        private int tmpDakika;
        private int tmpSaat;
        private int tmpGun;
        private int tmpAy;
        private int tmpYil;
        private DispatcherTimer TimerSistemSaati = new DispatcherTimer();

        public zamanWindow()
        {
            this.InitializeComponent();
            // However the window closes, the PC-clock timer stops with it.
            this.Closed += (s, e) => this.TimerSistemSaati.Stop();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.mWin = (MainWindow)this.Owner;

            this.ci = Thread.CurrentThread.CurrentUICulture;
            this.rm = new ResourceManager("PowersaveII.lang." + this.ci.TwoLetterISOLanguageName, this.asm);

            // Tick is attached here while the timer stays stopped; only checking chkSistemSaati
            // starts it.
            this.TimerSistemSaati.Tick += this.TimerSistemSaati_Tick;
            this.TimerSistemSaati.Interval = TimeSpan.FromMilliseconds(1000);

            this.lblTarihSaat.Content = this.rm.GetString("lblTarihSaat");

            this.btnKaydet.Content = this.rm.GetString("btnSave");
            this.btnCancel.Content = this.rm.GetString("btnCancel");
            this.btnExit.Content = this.rm.GetString("btnExit");

            // Label
            this.lblAy.Content = this.rm.GetString("lblAy");
            this.lblGun.Content = this.rm.GetString("lblGun");
            this.lblYil.Content = this.rm.GetString("lblYil");
            this.lblSaat.Content = this.rm.GetString("lblSaat");
            this.lblDakika.Content = this.rm.GetString("lblDakika");
            this.lblSaniye.Content = this.rm.GetString("lblSaniye");

            this.chkSistemSaati.Content = this.rm.GetString("chkSistemSaati");

            this.Top = this.Owner.Top + this.Owner.Height / 2 - this.Height / 4;
            this.Left = this.Owner.Left + (this.Owner.Width / 2) - (this.Width / 4);

            // Passing true makes this first read also attach the ValueChanged handlers.
            this.AyarlariGetir(true);
        }

        private void BtnKaydet_Click(object sender, RoutedEventArgs e)
        {
            this.onayWin = new onayWindow();
            this.onayWin.lblOnayMessage.Text = this.rm.GetString("msgSaveOnay");
            this.onayWin.Owner = this;

            // ShowDialog blocks until the confirmation window closes, after which Onaylandi tells
            // whether the user agreed.
            this.onayWin.ShowDialog();

            if (this.onayWin.Onaylandi)
            {
                // The wait window is shown modeless, so execution continues into the write while
                // it is on screen.
                waitWindow wait = new waitWindow();
                wait.Owner = this;
                wait.progWait.Visibility = Visibility.Hidden;
                wait.lblwaitMessage.Text = this.rm.GetString("msgWait");
                wait.lblESC.Visibility = Visibility.Hidden;
                wait.BorderBrush = Brushes.DarkRed;
                wait.Show();

                if (this.WriteRegisters(wait))
                {
                    // Pauses the UI thread for one second before success is reported.
                    System.Threading.Thread.Sleep(1000);
                    Metodlar.StatusBarAlert(this.rm.GetString("msgSaveSuccess"), Brushes.DarkGreen, Brushes.LightGreen, this.mWin);
                    this.btnKaydet.IsEnabled = false;
                    this.btnCancel.IsEnabled = false;
                    // Unchecking runs ChkSistemSaati_Unchecked, which stops the timer and
                    // re-enables the controls, so the reload below is not overwritten by the PC
                    // clock.
                    this.chkSistemSaati.IsChecked = false;
                    // Re-reads the stored value so the tmp baseline matches what was just written.
                    this.AyarlariGetir();
                    wait.Close();
                }
                else
                {
                    Metodlar.StatusBarAlert(this.rm.GetString("msgSaveError"), Brushes.DarkRed, Brushes.LightCoral, this.mWin);
                    wait.Close();
                }
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Restores the values from the last read; unchecking afterwards stops the PC-clock
            // timer so it cannot overwrite them.
            this.numSaniye.Value = this.tmpSaniye;
            this.numDakika.Value = this.tmpDakika;
            this.numSaat.Value = this.tmpSaat;
            this.numGun.Value = this.tmpGun;
            this.numAy.Value = this.tmpAy;
            this.numYil.Value = this.tmpYil;
            this.chkSistemSaati.IsChecked = false;
        }

        private void LblAyarlar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A right-button press is marked handled and ignored; any other press starts a window
            // drag.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                e.Handled = true;
            }
            else
            {
                this.DragMove();
            }
        }

        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void TimerSistemSaati_Tick(object sender, EventArgs e)
        {
            // Each tick copies the PC clock in; because the ValueChanged handlers are attached,
            // any mismatch with the baseline enables Save and Cancel.
            this.numSaniye.Value = DateTime.Now.Second;
            this.numDakika.Value = DateTime.Now.Minute;
            this.numSaat.Value = DateTime.Now.Hour;
            this.numGun.Value = DateTime.Now.Day;
            this.numAy.Value = DateTime.Now.Month;
            this.numYil.Value = DateTime.Now.Year;
        }

        private void ChkSistemSaati_Checked(object sender, RoutedEventArgs e)
        {
            this.numSaniye.IsEnabled = false;
            this.numDakika.IsEnabled = false;
            this.numSaat.IsEnabled = false;
            this.numGun.IsEnabled = false;
            this.numAy.IsEnabled = false;
            this.numYil.IsEnabled = false;

            // Editing stays locked while the timer drives the values; a DispatcherTimer waits one
            // Interval first, so the first update comes about a second after checking.
            this.TimerSistemSaati.Start();
        }

        private void ChkSistemSaati_Unchecked(object sender, RoutedEventArgs e)
        {
            this.numSaniye.IsEnabled = true;
            this.numDakika.IsEnabled = true;
            this.numSaat.IsEnabled = true;
            this.numGun.IsEnabled = true;
            this.numAy.IsEnabled = true;
            this.numYil.IsEnabled = true;

            this.TimerSistemSaati.Stop();
        }

        private void Num_Degisti(object sender, RoutedEventArgs e)
        {
            // A single field that differs from the baseline enables both buttons; once all six
            // match again, both are disabled.
            if (this.DegerDegistiMi())
            {
                this.btnKaydet.IsEnabled = true;
                this.btnCancel.IsEnabled = true;
            }
            else
            {
                this.btnKaydet.IsEnabled = false;
                this.btnCancel.IsEnabled = false;
            }
        }

        private void AyarlariGetir(bool ilkAcilis = false)
        {
            // A false result means the value could not be read; the else branch then locks and
            // closes the window.
            if (this.mWin.rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.TARIH_SAAT_ADRES, 2))
            {
                // The epoch has Local kind, so ToLocalTime leaves the result unchanged and the
                // count is taken from local midnight; a stored 86400 gives 2 January 1970,
                // 00:00:00.
                DateTime zaman = new DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Local);

                zaman = zaman.AddSeconds(this.mWin.rwd.intRegs.ElementAt(0).Value).ToLocalTime();

                this.tmpSaniye = zaman.Second;
                this.tmpDakika = zaman.Minute;
                this.tmpSaat = zaman.Hour;
                this.tmpGun = zaman.Day;
                this.tmpAy = zaman.Month;
                this.tmpYil = zaman.Year;

                this.numSaniye.Value = this.tmpSaniye;
                this.numDakika.Value = this.tmpDakika;
                this.numSaat.Value = this.tmpSaat;
                this.numGun.Value = this.tmpGun;
                this.numAy.Value = this.tmpAy;
                this.numYil.Value = this.tmpYil;

                if (ilkAcilis)
                {
                    // Handlers are attached only on the first read and only after the controls are
                    // filled, so loading does not mark the form as changed and later reloads add
                    // no duplicate handlers.
                    this.numGun.ValueChanged += this.Num_Degisti;
                    this.numAy.ValueChanged += this.Num_Degisti;
                    this.numYil.ValueChanged += this.Num_Degisti;
                    this.numSaat.ValueChanged += this.Num_Degisti;
                    this.numDakika.ValueChanged += this.Num_Degisti;
                    this.numSaniye.ValueChanged += this.Num_Degisti;
                }
            }
            else
            {
                // The window is disabled behind the modal alert, then closed once the alert is
                // dismissed.
                this.IsEnabled = false;

                alertWindow alert = new alertWindow();
                alert.lblAlertMessage.Text = "\n" + this.rm.GetString("msgDataError");
                alert.BorderBrush = Brushes.DarkRed;
                alert.Owner = this;
                alert.ShowDialog();

                this.Close();
            }
        }

        private bool DegerDegistiMi()
        {
            // Returns true at the first of the six fields that differs from the tmp baseline, and
            // false only when all of them match.
            if (this.tmpGun != this.numGun.Value)
            {
                return true;
            }

            if (this.tmpAy != this.numAy.Value)
            {
                return true;
            }

            if (this.tmpYil != this.numYil.Value)
            {
                return true;
            }

            if (this.tmpSaat != this.numSaat.Value)
            {
                return true;
            }

            if (this.tmpDakika != this.numDakika.Value)
            {
                return true;
            }

            if (this.tmpSaniye != this.numSaniye.Value)
            {
                return true;
            }

            return false;
        }

        private bool WriteRegisters(waitWindow w)
        {
            try
            {
                // Impossible combinations, such as day 31 in month 4, make this constructor throw
                // ArgumentOutOfRangeException, which the catch below handles.
                DateTime zaman = new DateTime(this.numYil.Value, this.numAy.Value, this.numGun.Value, this.numSaat.Value, this.numDakika.Value, this.numSaniye.Value);

                DateTime time1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Local);

                // Uses the same local 1970 epoch as AyarlariGetir, so the fields round-trip; 2
                // January 1970, 00:00:00 becomes 86400.
                uint seconds = (uint)((zaman - time1970).TotalSeconds);

                if (this.mWin.rwd.WriteRegisters(OzelDurumlar.Sabitler.TARIH_SAAT_ADRES, seconds))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // The wait window is closed and the exception text shown; returning false then
                // makes the caller report msgSaveError. Other exception types are not caught here
                // and reach the caller.
                w.Close();
                Metodlar.AlertGoster(ex.Message, Brushes.DarkRed, this);
                return false;
            }
        }
    }
}
