/*
 * Shows values read from the connected device: temperature, battery, clock, serial number,
 * firmware version and model, as the labels name them. All work happens in Window_Loaded. It
 * translates the labels, fixes the decimal separator of the placeholder values, places the window
 * over the owner MainWindow and reads registers through the owner's rwd object. The five listed
 * models use a shorter read layout plus a fixed serial address. All other models read six
 * registers from each of two configured addresses. The waitWindow given to the constructor stays
 * open until the reads finish and the status bar is reset, then it is closed.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Resources;
using System.Reflection;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PowersaveII
{
    public partial class infoWindow : Window
    {
        MainWindow mWin;
        CultureInfo ci;
        ResourceManager rm;
        waitWindow ww;

        Assembly asm = Assembly.Load("PowersaveII");

        public infoWindow(waitWindow w)
        {
            InitializeComponent();

            // Held until the end of Window_Loaded, which closes it; showing it is left to the
            // caller.
            ww = w;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            mWin = (MainWindow)Owner;

            ci = Thread.CurrentThread.CurrentUICulture;
            rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);

            lblDeviceInfo.Content = rm.GetString("lblDeviceInfo", ci);
            btnExit.Content = rm.GetString("btnExit", ci);

            lblTemp.Content = rm.GetString("lblTemp", ci);
            lblBattery.Content = rm.GetString("Battery", ci);
            lblTime.Content = rm.GetString("lblTime", ci);

            lblSerialNumber.Content = rm.GetString("lblSerialNumber", ci);
            lblDeviceFirmwareVersion.Content = rm.GetString("lblDeviceFirmwareVersion", ci);
            lblDeviceModel.Content = rm.GetString("lblDeviceModel", ci);

            // These replacements act on the labels' starting content, before any read. Values read
            // later are formatted with ci itself.
            if (ci.Name == "tr-TR")
            {
                lblTempValue.Content = lblTempValue.Content.ToString().Replace(".", ",");
                lblBatteryValue.Content = lblBatteryValue.Content.ToString().Replace(".", ",");
            }
            else if (ci.Name == "ru-RU")
            {
                lblTempValue.Content = lblTempValue.Content.ToString().Replace(".", " ");
                lblBatteryValue.Content = lblBatteryValue.Content.ToString().Replace(".", ",");
            }
            else if (ci.Name == "es-ES")
            {
                lblTempValue.Content = lblTempValue.Content.ToString().Replace(",", ".");
                lblBatteryValue.Content = lblBatteryValue.Content.ToString().Replace(",", ".");
            }
            else
            {
                lblTempValue.Content = lblTempValue.Content.ToString().Replace(",", ".");
                lblBatteryValue.Content = lblBatteryValue.Content.ToString().Replace(",", ".");
            }

            Top = Owner.Top + (Owner.Height / 2) - (this.Height / 4);
            Left = Owner.Left + (Owner.Width / 2) - (this.Width / 4);

            // For these five models: two registers at INFO1 give only the temperature, four at
            // INFO2 give firmware and model, and the serial number comes from a fixed address.
            if (Data.portSettings.deviceModel == "606061" || Data.portSettings.deviceModel == "607600" || Data.portSettings.deviceModel == "606065" || Data.portSettings.deviceModel == "606073" || Data.portSettings.deviceModel == "606071")
            {
                // A configured address of zero or less skips this read, leaving the labels as set
                // above.
                if (OzelDurumlar.Sabitler.INFO1_ADRES > 0)
                {
                    mWin.rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.INFO1_ADRES, 2);

                    // The floatRegs count is taken as the sign that the read returned data before
                    // indexing into floatRegs and intRegs.
                    if (mWin.rwd.floatRegs.Count != 0)
                    {
                        var kvpFloat = mWin.rwd.floatRegs.ElementAt(0);
                        float fTemp = kvpFloat.Value;
                        // "0.0#" keeps one or two decimals with the culture's separator: 23.456
                        // becomes "23.46", 23 becomes "23.0", and under tr-TR 23.456 becomes
                        // "23,46".
                        lblTempValue.Content = string.Format(ci, "{0:0.0#} °C", fTemp);
                        lblBatteryValue.Content = "-";
                        lblTimeValue.Content = "-";
                    }
                }

                if (OzelDurumlar.Sabitler.INFO2_ADRES > 0)
                {
                	mWin.rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.INFO2_ADRES, 4);

                	if (mWin.rwd.floatRegs.Count != 0) {
                		lblSerialValue.Content = "-";

                		var kvpFloat = mWin.rwd.floatRegs.ElementAt(0);
                		float fDFV = kvpFloat.Value;
                		lblDFV.Content = string.Format(ci, "{0:0.0##}", fDFV);
                		// The firmware version always shows a dot whatever the culture; under
                		// tr-TR, 1,25 becomes 1.25.
                		lblDFV.Content = lblDFV.Content.ToString().Replace(",", ".");

                		var kvpInt = mWin.rwd.intRegs.ElementAt(1);
                		float fDM = kvpInt.Value;
                		// The "#" format prints nothing for zero, so a model value of 0 leaves the
                		// label empty.
                		lblDM.Content = string.Format(ci, "{0:#}", fDM);
                	}
                }

                // The serial number for these models is read from register 1504 in every case,
                // whether or not INFO1 and INFO2 are configured.
                mWin.rwd.ReadDefaultSettings((ushort)1504, 2);

                if (mWin.rwd.floatRegs.Count != 0)
                {
                    var kvpInt = mWin.rwd.intRegs.ElementAt(0);
                    UInt32 UInt32Value = kvpInt.Value;
                    lblSerialValue.Content = (UInt32Value);
                }
            }
            else
            {
                if (OzelDurumlar.Sabitler.INFO1_ADRES > 0)
                {
                    // Six registers: float entry 0 is the temperature, float entry 1 the battery
                    // voltage and integer entry 2 the clock in seconds.
                    mWin.rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.INFO1_ADRES, 6);

                    if (mWin.rwd.floatRegs.Count != 0)
                    {
                        var kvpFloat = mWin.rwd.floatRegs.ElementAt(0);
                        float fTemp = kvpFloat.Value;
                        lblTempValue.Content = string.Format(ci, "{0:0.0#} °C", fTemp);

                        var kvpBattery = mWin.rwd.floatRegs.ElementAt(1);
                        float fBattery = kvpBattery.Value;
                        lblBatteryValue.Content = string.Format(ci, "{0:0.0#} V", fBattery);

                        var kvpTime = mWin.rwd.intRegs.ElementAt(2);
                        UInt32 uTime = kvpTime.Value;
                        // The clock is counted in seconds from this base, shown as day.month.year
                        // with 24-hour time; a value of 90 adds one minute and thirty seconds.
                        DateTime dtTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Local);
                        dtTime = dtTime.AddSeconds(uTime).ToLocalTime();
                        lblTimeValue.Content = string.Format(ci, "{0:dd.MM.yyyy HH:mm:ss}", dtTime);
                    }
                }

                if (OzelDurumlar.Sabitler.INFO2_ADRES > 0)
                {
                    mWin.rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.INFO2_ADRES, 6);

                    if (mWin.rwd.floatRegs.Count != 0)
                    {
                        // Integer entry 0 is the serial number, float entry 1 the firmware version
                        // and integer entry 2 the model, following the same index pattern as the
                        // INFO1 read.
                        var kvpSerial = mWin.rwd.intRegs.ElementAt(0);
                        UInt32 uSerial = kvpSerial.Value;
                        lblSerialValue.Content = string.Format(ci, "{0:#}", uSerial);

                        var kvpFloat = mWin.rwd.floatRegs.ElementAt(1);
                        float fDFV = kvpFloat.Value;
                        lblDFV.Content = string.Format(ci, "{0:0.0##}", fDFV);
                        lblDFV.Content = lblDFV.Content.ToString().Replace(",", ".");

                        var kvpInt = mWin.rwd.intRegs.ElementAt(2);
                        float fDM = kvpInt.Value;
                        lblDM.Content = string.Format(ci, "{0:#}", fDM);
                    }
                }
            }

            // The status bar is reset and the wait window closed only after all reads, so the wait
            // indicator covers the whole load.
            Metodlar.StatusBarReset(mWin, null);

            ww.Close();
        }

        private void lblBilgi_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }
    }
}
