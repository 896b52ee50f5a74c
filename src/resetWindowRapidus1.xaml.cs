/*
 * Runs a modal dialog that applies up to three reset options to the meter behind the owning
 * MainWindow. After confirmation, ResetValues first passes AyarKorumaKapat, which may ask for a
 * password, then writes 1 to the address of each ticked box. It sets defaultPortSettings when the
 * first or third box is ticked. SaveSettingsAndReset then commits; on success the connection is
 * rebuilt with default values if that flag is set, and on failure RollBack writes 0 to a second
 * address for each still-ticked box. A checkbox counter controls the buttons and CancelReset
 * clears the boxes.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Reflection;

namespace PowersaveII
{
    /// <summary>
    /// resetWindowRapidus1.xaml etkileşim mantığı
    /// </summary>
    public partial class resetWindowRapidus1 : Window
    {
        Assembly asm = Assembly.Load("PowersaveII");
        private MainWindow mWin;
        private CultureInfo ci;
        private ResourceManager rm;
        private onayWindow onayWin;
        /// <summary>
        /// Checked events minus Unchecked events; the Reset and Cancel buttons are enabled only
        /// while it is above zero.
        /// </summary>
        private int saveEnable = 0;
        /// <summary>
        /// Written by ResetValues on each run and read by btnReset_Click, which clears it again
        /// once default settings are applied.
        /// </summary>
        bool defaultPortSettings = false;
        public resetWindowRapidus1()
        {
            InitializeComponent();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            mWin = (MainWindow)Owner;
            ci = Thread.CurrentThread.CurrentUICulture;
            rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);
            lblResetValues.Content = rm.GetString("lblResetValues", ci);
            btnReset.Content = rm.GetString("btnReset", ci);
            btnCancel.Content = rm.GetString("btnCancel", ci);
            btnExit.Content = rm.GetString("btnExit", ci);
            chk41001.Content = rm.GetString("ResetSettings", ci);
            chk41003.Content = rm.GetString("ResetAlarmLimits", ci);
            chk41005.Content = rm.GetString("ReturntoFactorySettings", ci);
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // Convert.ToByte throws when slaveID cannot fit in a byte, and this happens before the
            // confirmation dialog opens.
            byte unitAdress = Convert.ToByte(Data.portSettings.slaveID);
            onayWin = new onayWindow();
            onayWin.lblOnayMessage.Text = rm.GetString("msgResetOnay", ci);
            onayWin.Owner = this;
            onayWin.ShowDialog();
            if (onayWin.Onaylandi == true)
            {
                waitWindow waitWin = new waitWindow();
                waitWin.lblwaitMessage.Text = rm.GetString("msgWait", ci);
                waitWin.BorderBrush = Brushes.DarkRed;
                waitWin.Owner = this;
                waitWin.Show();
                if (ResetValues() == true)
                {
                    // Reached only when the protection check and every ticked write succeeded;
                    // SaveSettingsAndReset then commits them.
                    if (mWin.rwd.SaveSettingsAndReset() == true)
                    {
                        // Waits 2 s on this thread before the connection is touched.
                        Thread.Sleep(2000);
                        if (defaultPortSettings == true)
                        {
                            // For TCP only slave ID 1 is restored. For a serial link slave ID 1,
                            // baud 38400 and parity value 0 are restored, and both paths save with
                            // cnnWindow.DosyaYaz and reopen the connection.
                            if (Data.tcpSettings.cnnTCP == true)
                            {
                                Data.tcpSettings.slaveID_tcp = 1;
                                cnnWindow.DosyaYaz();
                                defaultPortSettings = false;
                                mWin.CloseCnnTCP();
                                mWin.OpenCnnTCP(false);
                                mWin.PortDurumuGoster();
                            }
                            else
                            {
                                Data.portSettings.slaveID = 1;
                                Data.portSettings.baudRate = 38400;
                                Data.portSettings.parite = 0;
                                cnnWindow.DosyaYaz();
                                defaultPortSettings = false;
                                mWin.CloseCnn();
                                mWin.OpenCnn(false);
                                mWin.PortDurumuGoster();
                            }
                        }
                        Metodlar.StatusBarAlert(rm.GetString("msgResetSuccess", ci), Brushes.DarkGreen, Brushes.LightGreen, mWin, null);
                        CancelReset();
                        btnReset.IsEnabled = false;
                        btnCancel.IsEnabled = false;
                    }
                    else
                    {
                        // The boxes are still ticked here, since CancelReset runs only on success,
                        // so RollBack writes 0 for the same options; the error message follows
                        // whatever it returns.
                        RollBack();
                        Metodlar.StatusBarAlert(rm.GetString("msgResetError", ci), Brushes.DarkRed, Brushes.LightCoral, mWin, null);
                    }
                }
                else
                {
                    Metodlar.StatusBarAlert(rm.GetString("msgResetError", ci), Brushes.DarkRed, Brushes.LightCoral, mWin, null);
                }
                // Closes the wait window on every path after confirmation, success or error alike.
                waitWin.Close();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelReset();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            CancelReset();
            Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                CancelReset();
                Close();
            }
        }

        private void chk_Checked(object sender, RoutedEventArgs e)
        {
            saveEnable++;
            if (saveEnable > 0)
                btnReset.IsEnabled = true;
            if (saveEnable > 0)
                btnCancel.IsEnabled = true;
        }

        private void chk_Unchecked(object sender, RoutedEventArgs e)
        {
            saveEnable--;
            if (saveEnable == 0)
                btnReset.IsEnabled = false;
            if (saveEnable == 0)
                btnCancel.IsEnabled = false;
        }

        /// <summary>
        /// Returns true when the meter reports no protection. When yetki is 1, it returns whether
        /// the password dialog was confirmed. If the read fails or throws, the result is false.
        /// </summary>
        public bool AyarKorumaKapat(MainWindow mWin)
        {
            byte unitAdress = Convert.ToByte(Data.portSettings.slaveID);
            UInt16 yetki = 0;
            try
            {
                // Any exception from AyarKorumaOku is swallowed here, so callers see only false
                // and learn nothing of the cause.
                if (mWin.rwd.AyarKorumaOku(ref yetki) == false)
                    throw new Exception();
            }
            catch (Exception)
            {
                return false;
            }
            // Only the value 1 triggers the password prompt; 0, 2 or any other value returns true
            // without asking.
            if (yetki == 1)
            {
                sifreWindow sifreWin = new sifreWindow();
                sifreWin.Owner = this;
                sifreWin.ShowDialog();
                if (sifreWin.Onaylandi == true)
                    return true;
                else
                    return false;
            }
            return true;
        }

        private bool ResetValues()
        {
            byte unitAdress = Convert.ToByte(Data.portSettings.slaveID);
            // Cleared before any check so that a flag left by an earlier run cannot trigger the
            // default-connection step.
            defaultPortSettings = false;
            // The protection check comes before any write, so a declined password or a failed read
            // writes nothing.
            if (AyarKorumaKapat(mWin) == false)
                return false;
            // Ticked boxes are written in the order 1000, 1002, 1004. The flag is set only after
            // the first or third write succeeds, and a failure returns false with earlier writes
            // left applied.
            if (chk41001.IsChecked == true)
            {
                if (mWin.rwd.ResetValues(1000, 1) == false)
                    return false;
                defaultPortSettings = true;
            }
            if (chk41003.IsChecked == true)
                if (mWin.rwd.ResetValues(1002, 1) == false)
                    return false;
            if (chk41005.IsChecked == true)
            {
                if (mWin.rwd.ResetValues(1004, 1) == false)
                    return false;
                defaultPortSettings = true;
            }

            // With no box ticked the method still returns true once the protection check passes.
            return true;
        }
        private bool RollBack()
        {
            byte unitAdress = Convert.ToByte(Data.portSettings.slaveID);
            // RollBack repeats the protection check, so the password dialog can appear a second
            // time during one reset.
            if (AyarKorumaKapat(mWin) == false)
                return false;
            // Each ticked box gets 0 at its own address, ten above the one ResetValues wrote; the
            // first failure stops the remaining writes.
            if (chk41001.IsChecked == true)
                if (mWin.rwd.ResetValues(1010, 0) == false)
                    return false;
            if (chk41003.IsChecked == true)
                if (mWin.rwd.ResetValues(1012, 0) == false)
                    return false;
            if (chk41005.IsChecked == true)
                if (mWin.rwd.ResetValues(1014, 0) == false)
                    return false;
            return true;
        }

        private void CancelReset()
        {
            chk41001.IsChecked = false;
            chk41003.IsChecked = false;
            chk41005.IsChecked = false;
        }
    }
}
