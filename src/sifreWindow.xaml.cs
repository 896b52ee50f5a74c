/*
 * Password dialog that unlocks the device's settings protection. The typed number is written
 * through the main window's rwd object, protection is then read back, and the dialog closes with
 * Onaylandi set only when that value is zero. On load it localises its labels and positions itself
 * over its owner.
 */
using System;
using System.Windows;
using System.Threading;
using System.Reflection;
using System.Resources;
using System.Globalization;
using System.Windows.Input;

namespace PowersaveII {

    public partial class sifreWindow : Window {
        
        CultureInfo ci;
        ResourceManager rm;

        Assembly asm = Assembly.Load("PowersaveII");

        /// <summary>
        /// Set true only after protection reads back as zero and false on Escape; if the window
        /// closes any other way it keeps its default of false.
        /// </summary>
        public bool Onaylandi;
        UInt16 AyarKoruma;
        byte SlaveID;

        public sifreWindow() {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            ci = Thread.CurrentThread.CurrentUICulture;
            // Resources are chosen by two-letter language code, so a Turkish UI culture loads
            // PowersaveII.lang.tr.
            rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);
            lblSifreTitle.Content = rm.GetString("lblSifreTitle", ci); ;
            lblSifreMessage.Content = rm.GetString("lblSifreMessage", ci);

            int h = 0;
            // The second dot-separated part of the owner's string form is compared with window
            // class names to choose the divisor h.
            string[] sahip = Owner.ToString().Split('.');
            if (sahip[1] == "MainWindow" || sahip[1] == "setWindow") {
                h = 4;
            }
            else {
                h = 2;
            }

            // With h = 2 the dialog is centred on its owner; with h = 4 it sits lower. For
            // example, an owner with Top 100 and Height 600 and a dialog of Height 200 gives Top
            // 300 when h = 2, but 100 + 300 - 50 = 350 when h = 4.
            Top = Owner.Top + Owner.Height / 2 - this.Height / h;
            Left = Owner.Left + Owner.Width / 2 - this.Width / h;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e) {

            // The owner is MainWindow itself or a window that MainWindow owns.
            MainWindow main = Owner as MainWindow ?? (MainWindow)Owner.Owner;
            SlaveID = Convert.ToByte(Data.portSettings.slaveID);

            // Digit keys return without being marked handled, so they reach the password box.
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)) {
                return;
            }
            else if (e.Key == Key.Enter) {
                double sifre;
                bool result = double.TryParse(txtSifre.Password, out sifre);
                // Text that is not numeric is kept from going further and is selected so it can be
                // retyped.
                if (!result) {
                    e.Handled = true; // Sadece sayi
                    txtSifre.Focus();
                    txtSifre.SelectAll();
                    return;
                }

                UInt16 enteredPassword = Convert.ToUInt16(txtSifre.Password);

                try {
                    if (!main.rwd.AyarKorumaYaz(enteredPassword))
                        throw new Exception();
                }
                catch (Exception) {
                    Metodlar.AlertGoster(main.rwd.modbusStatus, main.rwd.statusColor, this);
                }

                try {
                    // Acceptance is judged by reading protection back, not by the write result; a
                    // failed write only shows the device status, a failed read also accepts nothing.
                    if (!main.rwd.AyarKorumaOku(ref AyarKoruma))
                        throw new Exception();
                }
                catch (Exception) {
                    Metodlar.AlertGoster(main.rwd.modbusStatus, main.rwd.statusColor, this);
                    return;
                }

                // A protection value of zero is the only case counted as unlocked; otherwise the
                // text is selected for another try.
                if (AyarKoruma == 0) {
                    Onaylandi = true;
                    this.Close();
                }
                else {
                    txtSifre.Focus();
                    txtSifre.SelectAll();
                }
            }
            else if(e.Key == Key.Escape) {
                Onaylandi = false;
                this.Close();
            }
            else {
                // Every other key, including Backspace, is marked handled.
                e.Handled = true;
            }
        }

        private void Window_Activated(object sender, EventArgs e) {
            // Each activation refills the box with 0000 and selects it, so the first digit typed
            // replaces it.
            txtSifre.Password = "0000";
            txtSifre.Focus();
            txtSifre.SelectAll();
        }
    }
}
