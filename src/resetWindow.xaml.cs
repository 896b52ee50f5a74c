/*
 * Runs a modal reset dialog over the owning MainWindow. The user ticks reset options and confirms
 * them in an onayWindow, then the chosen resets are written through mWin.rwd and ResetSave commits
 * them. ResetValues sends the writes and records in returnFactorySettings whether the factory
 * option ran. btnReset_Click reads that flag to decide whether to rebuild the connection with
 * default settings saved through cnnWindow.DosyaYaz. Checkbox events keep a counter that enables
 * the Reset and Cancel buttons, and CancelReset clears the boxes on exit and after a successful
 * reset.
 */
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
    /// resetWindow.xaml etkileşim mantığı
    /// </summary>
    public partial class resetWindow : Window
    {
        /// <summary>
        /// Resources are looked up in this assembly, loaded by its name, under a base name that
        /// Window_Loaded builds per UI language.
        /// </summary>
        Assembly asm = Assembly.Load("PowersaveII");
        CultureInfo ci;
        ResourceManager rm;
        MainWindow mWin;
        /// <summary>
        /// Count of Checked events minus Unchecked events; zero means no box is ticked and both
        /// action buttons are off.
        /// </summary>
        int saveEnable;
        /// <summary>
        /// Set only by ResetValues after the factory write succeeds; btnReset_Click clears it once
        /// the connection has been reopened.
        /// </summary>
        bool returnFactorySettings;
        public resetWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Owner must be a MainWindow set before the window loads, because every later device
            // write goes through its rwd member.
            mWin = (MainWindow)Owner;
            ci = Thread.CurrentThread.CurrentUICulture;
            // With an English UI culture the base name becomes PowersaveII.lang.en, and every
            // string is read with that same culture.
            rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);
            lblResetValues.Content = rm.GetString("lblResetValues", ci);
            btnReset.Content = rm.GetString("btnReset", ci);
            btnCancel.Content = rm.GetString("btnCancel", ci);
            btnExit.Content = rm.GetString("btnExit", ci);
            chk41900.Content = rm.GetString("ResetEnergyMeters", ci);
            chk41902.Content = rm.GetString("ResetDemandValues", ci);
            chk41910.Content = rm.GetString("ResetHourlyRecords", ci);
            chk41912.Content = rm.GetString("ResetDailyRecords", ci);
            chk41914.Content = rm.GetString("ResetMontlyRecords", ci);
            chk41916.Content = rm.GetString("ResetAlarmRecords", ci);
            chk41005.Content = rm.GetString("ReturntoFactorySettings", ci);
            // Places the dialog relative to the owner's centre, for example owner Top 100, owner
            // Height 600 and own Height 200 give 100 + 300 - 50 = 350.
            Top = Owner.Top + (Owner.Height / 2) - (Height / 4);
            Left = Owner.Left + (Owner.Width / 2) - (Width / 4);
        }

        private void lblResetValues_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so the label starts a drag only on a
            // left press.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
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
        private bool ResetValues()
        {

            // The factory option takes precedence: when it is ticked the other six boxes are
            // ignored and only 8000 receives 1 through WriteRegisters.
            if (chk41005.IsChecked == true)
            {
                if (mWin.rwd.WriteRegisters(8000, 1) == true)
                {
                    // After the factory write, Birim and BirimDefault are emptied on every item of
                    // the three lvAlarmDurumlari lists; each item must be a Hucre or the foreach
                    // cast throws.
                    foreach (Hucre v in mWin.lvAlarmDurumlari1.Items)
                    {
                        v.Birim = "";
                        v.BirimDefault = "";
                    }
                    foreach (Hucre v in mWin.lvAlarmDurumlari2.Items)
                    {
                        v.Birim = "";
                        v.BirimDefault = "";
                    }
                    foreach (Hucre v in mWin.lvAlarmDurumlari3.Items)
                    {
                        v.Birim = "";
                        v.BirimDefault = "";
                    }
                    returnFactorySettings = true;
                }
                else
                    return false;
            }
            else
            {
                // Otherwise each ticked box sends 1 to its own address in a fixed order from 1900
                // to 1916; the first failed call returns false, and resets sent before it stay
                // applied.
                if (chk41900.IsChecked == true)
                    if (mWin.rwd.ResetValues(1900, 1) == false)
                        return false;
                if (chk41902.IsChecked == true)
                    if (mWin.rwd.ResetValues(1902, 1) == false)
                        return false;
                if (chk41910.IsChecked == true)
                    if (mWin.rwd.ResetValues(1910, 1) == false)
                        return false;
                if (chk41912.IsChecked == true)
                    if (mWin.rwd.ResetValues(1912, 1) == false)
                        return false;
                if (chk41914.IsChecked == true)
                    if (mWin.rwd.ResetValues(1914, 1) == false)
                        return false;
                if (chk41916.IsChecked == true)
                {
                    // Only this last option also empties Birim and BirimDefault in the three
                    // lists, and only after its write succeeds.
                    if (mWin.rwd.ResetValues(1916, 1) == true)
                    {
                        foreach (Hucre v in mWin.lvAlarmDurumlari1.Items)
                        {
                            v.Birim = "";
                            v.BirimDefault = "";
                        }
                        foreach (Hucre v in mWin.lvAlarmDurumlari2.Items)
                        {
                            v.Birim = "";
                            v.BirimDefault = "";
                        }
                        foreach (Hucre v in mWin.lvAlarmDurumlari3.Items)
                        {
                            v.Birim = "";
                            v.BirimDefault = "";
                        }
                    }
                    else
                        return false;
                }
            }
            // Also true when no box is ticked, since no write is then attempted.
            return true;
        }
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the confirmation window closes; unless Onaylandi is true,
            // nothing is written.
            onayWindow onayWin = new onayWindow();
            onayWin.lblOnayMessage.Text = rm.GetString("msgResetOnay", ci);
            onayWin.Owner = this;
            onayWin.ShowDialog();
            if (onayWin.Onaylandi == true)
            {
                waitWindow waitWin = new waitWindow();
                waitWin.Owner = this;
                waitWin.progWait.Visibility = Visibility.Visible;
                waitWin.lblwaitMessage.Text = rm.GetString("msgWait", ci);
                waitWin.BorderBrush = Brushes.DarkRed;
                waitWin.Show();
                if (ResetValues() == true)
                {
                    Thread.Sleep(100);
                    // ResetSave is told whether the factory write ran; a false result here or from
                    // ResetValues ends in the error status message.
                    if (mWin.rwd.ResetSave(returnFactorySettings) == true)
                    {
                        if (Data.tcpSettings.cnnTCP == true)
                        {
                            // Over TCP the handler sleeps 10 s before touching the connection,
                            // blocking this thread for the whole wait.
                            Thread.Sleep(10000);
                            if (returnFactorySettings == true)
                            {
                                // After a factory reset over TCP, only the slave ID is restored to
                                // 1. It is saved with cnnWindow.DosyaYaz, and the connection is
                                // closed and reopened so later requests use it.
                                Data.tcpSettings.slaveID_tcp = 1;
                                cnnWindow.DosyaYaz();
                                returnFactorySettings = false;
                                mWin.CloseCnnTCP();
                                mWin.OpenCnnTCP(false);
                                mWin.PortDurumuGoster();
                            }
                            // Polls the active tab every 1 ms until it answers, at most 10
                            // times, so a silent meter cannot hold the dialog here.
                            int deneme = 0;
                            while (mWin.Sorgula(mWin.aktifTab, false) == false && ++deneme < 10)
                                Thread.Sleep(1);
                        }
                        else
                        {
                            if (returnFactorySettings == true)
                            {
                                // For a serial link the factory path also restores baud 38400 and
                                // parity value 0 before saving and reopening the port.
                                Data.portSettings.slaveID = 1;
                                Data.portSettings.baudRate = 38400;
                                Data.portSettings.parite = 0;
                                cnnWindow.DosyaYaz();
                                returnFactorySettings = false;
                                mWin.CloseCnn();
                                mWin.OpenCnn(false);
                                mWin.PortDurumuGoster();
                            }
                            // If Sorgula keeps returning false, it is called 10 times with nine 1
                            // ms sleeps between, then the loop ends and the success message is
                            // still shown.
                            int deneme = 0;
                            while (mWin.Sorgula(mWin.aktifTab, false) == false && ++deneme < 10)
                                Thread.Sleep(1);
                        }
                        waitWin.Close();
                        Metodlar.StatusBarAlert(rm.GetString("msgResetSuccess", ci), Brushes.DarkGreen, Brushes.LightGreen, mWin, null);
                        // Clearing the boxes and disabling both buttons means the reset cannot be
                        // repeated until a box is ticked again.
                        CancelReset();
                        btnReset.IsEnabled = false;
                        btnCancel.IsEnabled = false;
                    }
                    else
                    {
                        Metodlar.StatusBarAlert(rm.GetString("msgResetError", ci), Brushes.DarkRed, Brushes.LightCoral, mWin, null);
                        waitWin.Close();
                    }
                }
                else
                {
                    Metodlar.StatusBarAlert(rm.GetString("msgResetError", ci), Brushes.DarkRed, Brushes.LightCoral, mWin, null);
                    waitWin.Close();
                }
            }
        }

        private void chk_Checked(object sender, RoutedEventArgs e)
        {
            // Two ticks then one untick leave saveEnable at 1, so both buttons stay enabled until
            // the last ticked box is cleared.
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
        /// Setting IsChecked to false on a box that is already clear raises no Unchecked event, so
        /// the counter drops only for boxes that were ticked.
        /// </summary>
        private void CancelReset()
        {
            chk41900.IsChecked = false;
            chk41902.IsChecked = false;
            chk41910.IsChecked = false;
            chk41912.IsChecked = false;
            chk41914.IsChecked = false;
            chk41916.IsChecked = false;
            chk41005.IsChecked = false;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelReset();
        }
    }
}
