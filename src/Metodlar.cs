using System;
using System.Globalization;
using System.IO.Ports;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PowersaveII
{
    /// <summary>
    /// Helpers shared by the windows: alerts, the status bars, the state of the connection and
    /// polling commands, and the conversions between slider positions and port settings.
    /// </summary>
    static class Metodlar
    {
        /// <summary>Slider positions 0 to 7, as MyTickBar labels them.</summary>
        private static readonly int[] baudRates = { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };

        /// <summary>Model codes in the order of deviceWindow's lstModel.</summary>
        private static readonly string[] modeller = { "606061", "607600", "606065", "606071", "606073", "606011", "606014", "606021", "606001", "606030", "606002", "606007" };

        /// <summary>Shows the message modally over sahip, framed in renk.</summary>
        public static void AlertGoster(string mesaj, Brush renk, Window sahip)
        {
            alertWindow alert = new alertWindow();
            alert.lblAlertMessage.Text = "\n" + mesaj;
            alert.BorderBrush = renk;
            alert.Owner = sahip;
            alert.ShowDialog();
        }

        /// <summary>
        /// Shows the message on the main status bar, or on setWindow's when mWin is null, and
        /// starts the timer that clears it after five seconds.
        /// </summary>
        public static void StatusBarAlert(string mesaj, Brush yazi, Brush arkaPlan, MainWindow mWin, setWindow sWin = null)
        {
            if (mWin != null)
            {
                mWin.lblStatus.Text = mesaj;
                mWin.lblStatus.Foreground = yazi;
                mWin.statusMain.Background = arkaPlan;
                mWin.TimerStatus.Stop();
                mWin.TimerStatus.Start();
            }
            else
            {
                sWin.lblStatusAyarlar.Text = mesaj;
                sWin.lblStatusAyarlar.Foreground = yazi;
                sWin.statusAyarlar.Background = arkaPlan;
                sWin.TimerStatusAyarlar.Stop();
                sWin.TimerStatusAyarlar.Start();
            }
        }

        /// <summary>Clears the main status bar, or setWindow's when mWin is null.</summary>
        public static void StatusBarReset(MainWindow mWin, setWindow sWin = null)
        {
            if (mWin != null)
            {
                mWin.lblStatus.Text = string.Empty;
                mWin.lblStatus.ClearValue(TextBlock.ForegroundProperty);
                mWin.statusMain.ClearValue(Control.BackgroundProperty);
            }
            else
            {
                sWin.lblStatusAyarlar.Text = string.Empty;
                sWin.lblStatusAyarlar.ClearValue(TextBlock.ForegroundProperty);
                sWin.statusAyarlar.ClearValue(Control.BackgroundProperty);
            }
        }

        /// <summary>Colours the port status bar.</summary>
        public static void PortGorunum(Brush yazi, Brush arkaPlan, MainWindow mWin)
        {
            mWin.lblPortStatus.Foreground = yazi;
            mWin.statusPort.Background = arkaPlan;
        }

        /// <summary>
        /// baglantiAcik enables the close commands, baglantiKapali the open commands.
        /// </summary>
        public static void BaglantiGorunum(bool baglantiAcik, bool baglantiKapali, MainWindow mWin)
        {
            mWin.CloseConnection.IsEnabled = baglantiAcik;
            mWin.cntCloseConnection.IsEnabled = baglantiAcik;
            mWin.OpenConnection.IsEnabled = baglantiKapali;
            mWin.cntOpenConnection.IsEnabled = baglantiKapali;
        }

        /// <summary>
        /// sorguCalisiyor enables the stop commands, sorguBaslatilabilir the start commands.
        /// </summary>
        public static void SorguGorunum(bool sorguCalisiyor, bool sorguBaslatilabilir, MainWindow mWin)
        {
            mWin.cntSorguStop.IsEnabled = sorguCalisiyor;
            mWin.sorguWin.btnStop.IsEnabled = sorguCalisiyor;
            mWin.cntSorguStart.IsEnabled = sorguBaslatilabilir;
            mWin.sorguWin.btnStart.IsEnabled = sorguBaslatilabilir;
        }

        public static void ScrollGorunum(ScrollBarVisibility gorunum, params ListView[] listeler)
        {
            foreach (ListView lv in listeler)
            {
                ScrollViewer.SetVerticalScrollBarVisibility(lv, gorunum);
            }
        }

        /// <summary>The parity name at slider position parite, as MyTickBar labels it.</summary>
        public static string PariteDil(int parite, CultureInfo ci, ResourceManager rm)
        {
            return rm.GetString("slParite" + parite, ci);
        }

        /// <summary>Slider position of a baud rate, -1 for a rate not on the slider.</summary>
        public static int baudRateToIndeks(int baudRate)
        {
            return Array.IndexOf(baudRates, baudRate);
        }

        public static int indeksToBaudRate(int indeks)
        {
            return baudRates[indeks];
        }

        /// <summary>0 none, 1 odd, 2 even, the order of the slParite texts.</summary>
        public static Parity indeksToParite(int indeks)
        {
            return (Parity)indeks;
        }

        /// <summary>Position of the model code in lstModel, -1 for an unknown code.</summary>
        public static int modelSiraGetir(string model)
        {
            return Array.IndexOf(modeller, model);
        }

        /// <summary>
        /// Adapts the cos φ settings of setWin to the firmware version (-1 when it could not be
        /// read). The present register tables hold one cos φ layout for every version, so nothing
        /// changes yet.
        /// </summary>
        public static void CosfiVersiyonKontrol(float versiyon, setWindow setWin, CultureInfo ci, ResourceManager rm, Assembly asm)
        {
        }

        /// <summary>
        /// Adapts the device-language list of setWin to the firmware version (-1 when it could not
        /// be read). The present register tables hold one language list for every version, so
        /// nothing changes yet.
        /// </summary>
        public static void DilListeKontrol(float versiyon, setWindow setWin, CultureInfo ci, ResourceManager rm, Assembly asm)
        {
        }
    }
}
