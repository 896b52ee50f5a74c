/*
 * A WPF dialog for editing the device connection, either a serial RTU link (port, baud rate,
 * parity, slave ID) or a TCP link (slave ID, IPv4 octets, port, two timeouts). Values pass through
 * three layers: the persisted Properties settings, the static working copies in Data.tcpSettings
 * and Data.portSettings, and the controls. On load, DosyaOku copies the persisted values into
 * Data, PortStatus lists the serial ports, ResetData fills the controls, and AktifPasifYap enables
 * one group. Every edit handler calls ChangeCheck, which compares the controls with Data to enable
 * Save and Cancel. Save runs FillData to copy the controls into Data, then DosyaYaz to persist
 * Data.
 */
using System;
using System.Globalization;
using System.IO.Ports;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PowersaveII
{
    public partial class cnnWindow : Window
    {
        /// <summary>
        /// The main window, set in Window_Loaded; FillData calls its PortDurumuGoster after copying
        /// the controls into Data.
        /// </summary>
        MainWindow mWin;
        /// <summary>
        /// Assembly that holds the localized string resources read through rm.
        /// </summary>
        Assembly asm = Assembly.Load("PowersaveII");
        CultureInfo ci;
        /// <summary>
        /// Resource set chosen by the UI culture's two-letter code; for an "en" culture the base
        /// name is "PowersaveII.lang.en".
        /// </summary>
        ResourceManager rm;

        public cnnWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Needs Owner to be set before the window is shown. If the owner's string form is exactly
        /// "PowersaveII.MainWindow", the owner is the main window. Any other owner must itself be
        /// owned by the main window, or the cast fails.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (Owner.ToString() == "PowersaveII.MainWindow")
                mWin = (MainWindow)Owner;
            else
                mWin = (MainWindow)Owner.Owner;

            ci = Thread.CurrentThread.CurrentUICulture;
            rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);

            lblCnnSettings.Content = rm.GetString("lblCnnSettings", ci);
            btnRefresh.Content = rm.GetString("btnRefresh", ci);
            btnSave.Content = rm.GetString("btnSave", ci);
            btnCancel.Content = rm.GetString("btnCancel", ci);
            btnExit.Content = rm.GetString("btnExit", ci);

            lblBaudRate.Content = rm.GetString("lblBaudRate", ci);
            lblKoleID.Content = rm.GetString("lblSlaveID", ci);
            lblParite.Content = rm.GetString("lblParite", ci);
            cnnRTU.Content = rm.GetString("cnnRTU", ci);
            lblKoleID_tcp.Content = rm.GetString("lblSlaveID", ci);
            lblAdresIP.Content = rm.GetString("lblAdresIP", ci);
            lblPort.Content = rm.GetString("lblPort", ci);
            lblCnnTimeout.Content = rm.GetString("lblCnnTimeout", ci);
            lblCnnTimeoutUnit.Content = rm.GetString("lblCnnTimeoutUnit", ci);
            lblResTimeout.Content = rm.GetString("lblResTimeout", ci);
            lblResTimeoutUnit.Content = rm.GetString("lblResTimeoutUnit", ci);

            // Divisor for centring on the owner: 2.75 when opened from the main window, 1.9
            // otherwise. For an owner at Left 100 with Width 800 and a dialog Width of 400,
            // divisor 2.75 gives 100 + 400 - 145.5 = 354.5.
            float bolen = 0;

            // Index 1 assumes the owner's string form contains at least one dot.
            string[] splOwner = Owner.ToString().Split('.');
            if (splOwner[1] == "MainWindow")
                bolen = 2.75f;
            else
                bolen = 1.9f;

            //// Pencerenin açılacağı yeri belirle
            this.Top = Owner.Top + Owner.Height / 2 - this.Height / bolen;
            this.Left = Owner.Left + Owner.Width / 2 - this.Width / bolen;

            // Handlers are attached before ResetData runs below. ResetData's writes to the
            // controls therefore fire them, including radioChecked, which updates
            // Data.tcpSettings.cnnTCP.
            cnnRTU.Checked += radioChecked;
            cnnTCP.Checked += radioChecked;

            // The TCP slave ID shares the RTU slave ID handler, so both re-evaluate the dirty
            // state in the same way.
            numKoleID_tcp.ValueChanged += new RoutedEventHandler(numKoleID_ValueChanged);
            txtIPAddress1.TextChanged += new TextChangedEventHandler(txtDegisti);
            txtIPAddress2.TextChanged += new TextChangedEventHandler(txtDegisti);
            txtIPAddress3.TextChanged += new TextChangedEventHandler(txtDegisti);
            txtIPAddress4.TextChanged += new TextChangedEventHandler(txtDegisti);
            txtPort.TextChanged += new TextChangedEventHandler(txtDegisti);
            txtCnnTimeout.TextChanged += new TextChangedEventHandler(txtDegisti);
            txtResTimeout.TextChanged += new TextChangedEventHandler(txtDegisti);

            // On key up, each numeric box is reduced to its first run of digits.
            txtIPAddress1.KeyUp += new KeyEventHandler(txtTusBasildi);
            txtIPAddress2.KeyUp += new KeyEventHandler(txtTusBasildi);
            txtIPAddress3.KeyUp += new KeyEventHandler(txtTusBasildi);
            txtIPAddress4.KeyUp += new KeyEventHandler(txtTusBasildi);
            txtPort.KeyUp += new KeyEventHandler(txtTusBasildi);
            txtCnnTimeout.KeyUp += new KeyEventHandler(txtTusBasildi);
            txtResTimeout.KeyUp += new KeyEventHandler(txtTusBasildi);

            // The same clamp runs on both GotFocus and LostFocus, so a value is forced into range
            // when the user enters or leaves the box.
            txtIPAddress1.GotFocus += new RoutedEventHandler(txtFokuslandi);
            txtIPAddress2.GotFocus += new RoutedEventHandler(txtFokuslandi);
            txtIPAddress3.GotFocus += new RoutedEventHandler(txtFokuslandi);
            txtIPAddress4.GotFocus += new RoutedEventHandler(txtFokuslandi);
            txtPort.GotFocus += new RoutedEventHandler(txtFokuslandi);
            txtCnnTimeout.GotFocus += new RoutedEventHandler(txtFokuslandi);
            txtResTimeout.GotFocus += new RoutedEventHandler(txtFokuslandi);

            txtIPAddress1.LostFocus += new RoutedEventHandler(txtFokuslandi);
            txtIPAddress2.LostFocus += new RoutedEventHandler(txtFokuslandi);
            txtIPAddress3.LostFocus += new RoutedEventHandler(txtFokuslandi);
            txtIPAddress4.LostFocus += new RoutedEventHandler(txtFokuslandi);
            txtPort.LostFocus += new RoutedEventHandler(txtFokuslandi);
            txtCnnTimeout.LostFocus += new RoutedEventHandler(txtFokuslandi);
            txtResTimeout.LostFocus += new RoutedEventHandler(txtFokuslandi);
            
            lstPorts.SelectionChanged += new SelectionChangedEventHandler(Liste_Degisti);
            SlBaudRate.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider_Degisti);
            numKoleID.ValueChanged += new RoutedEventHandler(numKoleID_ValueChanged);
            SlParite.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider_Degisti);

            // DosyaOku must come first, because PortStatus and ResetData read the Data copies it
            // fills.
            DosyaOku();
            PortStatus();

            ResetData();
            // This runs after PortStatus, so the enabled state of the baud and parity sliders ends
            // up decided by the connection mode.
            if (Properties.tcpSettings.Default.cnnTCP)
                AktifPasifYap(true);
            else
                AktifPasifYap(false);
        }
        /// <summary>
        /// Dragging the header label moves the borderless window.
        /// </summary>
        private void lblPortSettings_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed) { DragMove(); }
        }
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Escape)
                Close();
        }
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            PortStatus();
        }
        /// <summary>
        /// The mode is read from Data, which radioChecked keeps in step with the radio buttons. A
        /// slave ID of 0 for the active mode makes Save return silently, with nothing stored.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (Data.tcpSettings.cnnTCP && numKoleID_tcp.Value == 0)
                return;
            if (!Data.tcpSettings.cnnTCP && numKoleID.Value == 0)
                return;

            // FillData must run before DosyaYaz, because DosyaYaz persists from Data, not from the
            // controls.
            FillData();
            DosyaYaz();

            btnSave.IsEnabled = false;
            btnCancel.IsEnabled = false;
        }
        /// <summary>
        /// Restores the controls from the stored values. Setting the stored radio button fires
        /// radioChecked, which also resets the mode held in Data.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            ResetData();
            if (Properties.tcpSettings.Default.cnnTCP)
                AktifPasifYap(true);
            else
                AktifPasifYap(false);
        }
        /// <summary>
        /// Discards unsaved edits in the controls before closing, including any unsaved change of
        /// mode in Data.
        /// </summary>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            ResetData();
            Close();
        }
        /// <summary>
        /// Sources are mixed. The TCP slave ID and all serial values come from Data, while the IP,
        /// port, timeouts and mode come from the persisted settings. The buttons are disabled at
        /// the end, so the state is clean whatever the handlers fired by these writes decided.
        /// </summary>
        public void ResetData()
        {
            if (Properties.tcpSettings.Default.cnnTCP)
                cnnTCP.IsChecked = true;
            else
                cnnRTU.IsChecked = true;

            numKoleID_tcp.Value = Data.tcpSettings.slaveID_tcp;
            // The stored address must split into at least four dot-separated parts, or the index
            // lookups throw.
            txtIPAddress1.Text = parcala(Properties.tcpSettings.Default.ipAdresi)[0];
            txtIPAddress2.Text = parcala(Properties.tcpSettings.Default.ipAdresi)[1];
            txtIPAddress3.Text = parcala(Properties.tcpSettings.Default.ipAdresi)[2];
            txtIPAddress4.Text = parcala(Properties.tcpSettings.Default.ipAdresi)[3];
            txtPort.Text = Properties.tcpSettings.Default.port_tcp.ToString();
            txtCnnTimeout.Text = Properties.tcpSettings.Default.cnnTimeout.ToString();
            txtResTimeout.Text = Properties.tcpSettings.Default.resTimeout.ToString();

            // A null or empty stored port clears the list selection.
            if (!string.IsNullOrEmpty(Data.portSettings.port))
                lstPorts.SelectedItem = Data.portSettings.port;
            else
                lstPorts.SelectedItem = null;
            // The slider position is an index, not a rate; Metodlar converts it in both
            // directions, back again in FillData.
            SlBaudRate.Value = Metodlar.baudRateToIndeks(Data.portSettings.baudRate);
            SlParite.Value = Data.portSettings.parite;
            numKoleID.Value = Data.portSettings.slaveID;

            btnSave.IsEnabled = false;
            btnCancel.IsEnabled = false;
        }
        /// <summary>
        /// Copies only the active mode's controls into Data. Serial values are copied only when a
        /// port is selected; otherwise Data keeps its previous serial values.
        /// </summary>
        private void FillData()
        {
            if(Data.tcpSettings.cnnTCP)
            {
                Data.tcpSettings.slaveID_tcp = (byte)numKoleID_tcp.Value;
                Data.tcpSettings.ipAdresi = txtIPAddress1.Text+"."+txtIPAddress2.Text+"."+txtIPAddress3.Text+"."+txtIPAddress4.Text;
                // Convert.ToUInt16 rejects empty text and values above 65535, so these lines
                // depend on the boxes holding the digits left by txtTusBasildi and the ranges set
                // by txtFokuslandi.
                Data.tcpSettings.port_tcp = Convert.ToUInt16(txtPort.Text);
                Data.tcpSettings.cnnTimeout = Convert.ToUInt16(txtCnnTimeout.Text);
                Data.tcpSettings.resTimeout = Convert.ToUInt16(txtResTimeout.Text);
            }
            else
            {
                if (lstPorts.SelectedItem != null)
                {
                    Data.portSettings.port = lstPorts.SelectedItem.ToString();
                    Data.portSettings.baudRate = Metodlar.indeksToBaudRate((int)SlBaudRate.Value);
                    Data.portSettings.parite = (int)SlParite.Value;
                    Data.portSettings.slaveID = (byte)numKoleID.Value;
                }
            }
            // Lets the main window redisplay the connection status from the updated Data.
            if (mWin != null)
                mWin.PortDurumuGoster();
        }
        /// <summary>
        /// Static, so the stored settings can be loaded into Data without an instance of the
        /// window.
        /// </summary>
        public static void DosyaOku()
        {
            Data.tcpSettings.cnnTCP = Properties.tcpSettings.Default.cnnTCP;
            Data.tcpSettings.slaveID_tcp = Properties.tcpSettings.Default.slaveID_tcp;
            Data.tcpSettings.ipAdresi = Properties.tcpSettings.Default.ipAdresi;
            Data.tcpSettings.port_tcp = Properties.tcpSettings.Default.port_tcp;
            Data.tcpSettings.cnnTimeout = Properties.tcpSettings.Default.cnnTimeout;
            Data.tcpSettings.resTimeout = Properties.tcpSettings.Default.resTimeout;

            Data.portSettings.port = Properties.portSettings.Default.port;
            Data.portSettings.baudRate = Properties.portSettings.Default.baudRate;
            Data.portSettings.parite = Properties.portSettings.Default.parite;
            Data.portSettings.slaveID = Properties.portSettings.Default.slaveID;
        }
        /// <summary>
        /// Persists only the active mode's group, so the other group's stored values stay
        /// untouched. The mode flag is written afterwards and saved with a second Save call.
        /// </summary>
        public static void DosyaYaz()
        {
            if (Data.tcpSettings.cnnTCP)
            {
                Properties.tcpSettings.Default.slaveID_tcp = Data.tcpSettings.slaveID_tcp;
                Properties.tcpSettings.Default.ipAdresi = Data.tcpSettings.ipAdresi;
                Properties.tcpSettings.Default.port_tcp = Data.tcpSettings.port_tcp;
                Properties.tcpSettings.Default.cnnTimeout = Data.tcpSettings.cnnTimeout;
                Properties.tcpSettings.Default.resTimeout = Data.tcpSettings.resTimeout;
                Properties.tcpSettings.Default.Save();
            }
            else
            {
                Properties.portSettings.Default.port = Data.portSettings.port;
                Properties.portSettings.Default.baudRate = Data.portSettings.baudRate;
                Properties.portSettings.Default.parite = Data.portSettings.parite;
                Properties.portSettings.Default.slaveID = Data.portSettings.slaveID;
                Properties.portSettings.Default.Save();
            }
            Properties.tcpSettings.Default.cnnTCP = Data.tcpSettings.cnnTCP;
            Properties.tcpSettings.Default.Save();
        }
        /// <summary>
        /// Returns whether any serial port exists. When there are ports, it reselects the port
        /// stored in Data and enables the baud and parity sliders. When there are none, it clears
        /// the list and disables them.
        /// </summary>
        private bool PortStatus()
        {
            lstPorts.ItemsSource = SerialPort.GetPortNames();
            lstPorts.Items.Refresh();

            if (lstPorts.Items.Count > 0)
            {
                if (Data.portSettings.port != null)
                    lstPorts.SelectedItem = Data.portSettings.port;
                else
                    lstPorts.SelectedIndex = -1;
                SlBaudRate.IsEnabled = true;
                SlParite.IsEnabled = true;
                return true;
            }
            else
            {
                lstPorts.ItemsSource = null;
                SlBaudRate.IsEnabled = false;
                SlParite.IsEnabled = false;
                return false;
            }
        }
        /// <summary>
        /// Fires for whichever radio button becomes checked. Comparing the new choice with the mode
        /// still held in Data marks the form dirty when they differ and clean when they match. In
        /// RTU mode the buttons are changed only while a port is selected.
        /// </summary>
        private void radioChecked(object sender, RoutedEventArgs e)
        {
            if (cnnTCP.IsChecked == true)
            {
                if (Data.tcpSettings.cnnTCP)
                {
                    AktifPasifYap(true);
                    DuzenleIptalYap(false);
                }
                else
                {
                    AktifPasifYap(true);
                    DuzenleIptalYap(true);
                }
            }
            else
            {
                if (Data.tcpSettings.cnnTCP)
                {
                    AktifPasifYap(false);
                    if (lstPorts.SelectedItem != null)
                        DuzenleIptalYap(true);
                }
                else
                {
                    AktifPasifYap(false);
                    if (lstPorts.SelectedItem != null)
                        DuzenleIptalYap(false);
                }
            }

            // Must stay last, because the comparisons above need the previous mode. Writing it now
            // makes ChangeCheck and btnSave_Click see the new mode before anything is saved.
            Data.tcpSettings.cnnTCP = cnnTCP.IsChecked.Value;
        }
        /// <summary>
        /// Returns true when anything differs from Data. It first compares the mode in Data with
        /// the persisted mode, which catches a switch made by radioChecked but not yet saved. It
        /// then compares the active group's controls with Data as text. In RTU mode with no port
        /// selected, only a mode change counts.
        /// </summary>
        private bool ChangeCheck()
        {
            if (Data.tcpSettings.cnnTCP != Properties.tcpSettings.Default.cnnTCP)
                return true;
            if (Data.tcpSettings.cnnTCP)
            {
                if (numKoleID_tcp.Value != Data.tcpSettings.slaveID_tcp)
                    return true;
                if (txtIPAddress1.Text != parcala(Data.tcpSettings.ipAdresi)[0])
                    return true;
                if (txtIPAddress2.Text != parcala(Data.tcpSettings.ipAdresi)[1])
                    return true;
                if (txtIPAddress3.Text != parcala(Data.tcpSettings.ipAdresi)[2])
                    return true;
                if (txtIPAddress4.Text != parcala(Data.tcpSettings.ipAdresi)[3])
                    return true;
                // The comparison is textual, so it relies on txtTusBasildi normalising the digits;
                // a stored port 502 matches "502" but would not match "0502".
                if (txtPort.Text != Data.tcpSettings.port_tcp.ToString())
                    return true;
                if (txtCnnTimeout.Text != Data.tcpSettings.cnnTimeout.ToString())
                    return true;
                if (txtResTimeout.Text != Data.tcpSettings.resTimeout.ToString())
                    return true;
            }
            else
            {
                if (lstPorts.SelectedItem != null)
                {
                    if (lstPorts.SelectedItem.ToString() != Data.portSettings.port)
                        return true;
                    if (SlBaudRate.Value != Metodlar.baudRateToIndeks(Data.portSettings.baudRate))
                        return true;
                    if (SlParite.Value != Data.portSettings.parite)
                        return true;
                    if (numKoleID.Value != Data.portSettings.slaveID)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Sets Save and Cancel together from ChangeCheck, just as DuzenleIptalYap would.
        /// </summary>
        public void Slider_Degisti(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (ChangeCheck())
            {
                btnSave.IsEnabled = true;
                btnCancel.IsEnabled = true;
            }
            else
            {
                btnSave.IsEnabled = false;
                btnCancel.IsEnabled = false;
            }
        }
        /// <summary>
        /// Same dirty-state toggle, fired when the selected serial port changes.
        /// </summary>
        public void Liste_Degisti(object sender, SelectionChangedEventArgs e)
        {
            if (ChangeCheck())
            {
                btnSave.IsEnabled = true;
                btnCancel.IsEnabled = true;
            }
            else
            {
                btnSave.IsEnabled = false;
                btnCancel.IsEnabled = false;
            }
        }
        /// <summary>
        /// ChangeCheck runs twice, and both blocks set the same two buttons, so the second block
        /// repeats the first result.
        /// </summary>
        public void numKoleID_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (ChangeCheck())
                DuzenleIptalYap(true);
            else
                DuzenleIptalYap(false);
            if (ChangeCheck())
            {
                btnSave.IsEnabled = true;
                btnCancel.IsEnabled = true;
            }
            else
            {
                btnSave.IsEnabled = false;
                btnCancel.IsEnabled = false;
            }
        }
        /// <summary>
        /// Besides updating the dirty state, this moves the caret to the end of the text, so text
        /// rewritten by the key and focus handlers keeps the cursor after the last digit.
        /// </summary>
        private void txtDegisti(object sender, TextChangedEventArgs e)
        {
            TextBox textbox = (TextBox)sender;
            if (ChangeCheck())
                DuzenleIptalYap(true);
            else
                DuzenleIptalYap(false);

            textbox.Select(textbox.Text.Length, 1);
        }
        /// <summary>
        /// Keeps only the first run of digits, parsed and reprinted as an integer. For example,
        /// "12a34" becomes "12", "007" becomes "7", and "abc" becomes empty. Setting Text fires
        /// txtDegisti again.
        /// </summary>
        private void txtTusBasildi(object sender, KeyEventArgs e)
        {
            TextBox text = sender as TextBox;
            Regex regex = new Regex("[0-9]+");
            Match match = regex.Match(text.Text);

            if (string.IsNullOrEmpty(match.Value))
                text.Text = "";
            else
            {
                int intTemp = Convert.ToInt32(match.Value);
                text.Text = intTemp.ToString();
            }
        }
        /// <summary>
        /// Selects all the text, then clamps the value by the box's name. Octets are kept in 0 to
        /// 255, the port in 1 to 65535, and both timeouts in 300 to 30000. Text that does not
        /// parse, including empty text, is replaced by the lower bound. For example, a port of
        /// "70000" becomes "65535" and a timeout of "50" becomes "300".
        /// </summary>
        private void txtFokuslandi(object sender, RoutedEventArgs e)
        {
            TextBox textbox = (TextBox)sender;
            textbox.SelectAll();
            int value;

            bool ok = Int32.TryParse(textbox.Text, out value);

            switch (textbox.Name)
            {
                case "txtIPAddress1":
                case "txtIPAddress2":
                case "txtIPAddress3":
                case "txtIPAddress4":
                    if (!ok)
                        textbox.Text = "0";
                    else
                    {
                        if (Convert.ToInt32(textbox.Text) < 0 || string.IsNullOrEmpty(textbox.Text))
                            textbox.Text = "0";
                        else if (Convert.ToInt32(textbox.Text) > 255)
                            textbox.Text = "255";
                    }
                    break;
                case "txtPort":
                    if (!ok)
                        textbox.Text = "1";
                    else
                    {
                        if (Convert.ToInt32(textbox.Text) < 1)
                            textbox.Text = "1";
                        else if (Convert.ToInt32(textbox.Text) > 65535)
                            textbox.Text = "65535";
                    }
                    break;
                case "txtCnnTimeout":
                    if (!ok)
                        textbox.Text = "300";
                    else
                    {
                        if (Convert.ToInt32(textbox.Text) < 300)
                            textbox.Text = "300";
                        else if (Convert.ToInt32(textbox.Text) > 30000)
                            textbox.Text = "30000";
                    }
                    break;

                case "txtResTimeout":
                    if (!ok)
                        textbox.Text = "300";
                    else
                    {
                        if (Convert.ToInt32(textbox.Text) < 300)
                            textbox.Text = "300";
                        else if (Convert.ToInt32(textbox.Text) > 30000)
                            textbox.Text = "30000";
                    }
                    break;
            }
        }
        /// <summary>
        /// True enables the TCP controls and disables the serial ones, including the port refresh
        /// button; false does the reverse.
        /// </summary>
        private void AktifPasifYap(bool durum)
        {
            numKoleID_tcp.IsEnabled = durum;
            txtIPAddress1.IsEnabled = durum;
            txtIPAddress2.IsEnabled = durum;
            txtIPAddress3.IsEnabled = durum;
            txtIPAddress4.IsEnabled = durum;
            txtPort.IsEnabled = durum;
            txtCnnTimeout.IsEnabled = durum;
            txtResTimeout.IsEnabled = durum;

            lstPorts.IsEnabled = !durum;
            btnRefresh.IsEnabled = !durum;
            numKoleID.IsEnabled = !durum;
            SlBaudRate.IsEnabled = !durum;
            SlParite.IsEnabled = !durum;
        }
        private string[] parcala(string ip)
        {
            string[] stringSeparators = new string[] { "." };
            string[] result;

            result = ip.Split(stringSeparators, StringSplitOptions.None);

            return result;
        }
        /// <summary>
        /// Enables or disables Save and Cancel together.
        /// </summary>
        private void DuzenleIptalYap(bool durum)
        {
            btnSave.IsEnabled = durum;
            btnCancel.IsEnabled = durum;
        }
    }
}
