/*
 * Modal wait notice shown over another window. It localises its texts, places itself like the
 * password dialog, and on Escape asks the owning report window's workerWait to cancel before
 * closing.
 */
using System;
using System.Windows;
using System.Globalization;
using System.Threading;
using System.Resources;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Media;

namespace PowersaveII {

    /// <summary>
    /// waitWindow.xaml etkileşim mantığı
    /// </summary>
    public partial class waitWindow : Window {

        /// <summary>
        /// Holds the owner's class name taken in Window_Loaded, which Window_KeyDown reads to
        /// decide what to cancel.
        /// </summary>
        string sahip = string.Empty;
        Assembly asm = Assembly.Load("PowersaveII");

        public waitWindow() {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            CultureInfo ci = Thread.CurrentThread.CurrentUICulture;
            ResourceManager rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);
            lblwaitMessage.Text = rm.GetString("msgWait", ci);
            lblESC.Text = rm.GetString("msgESC", ci);

            BorderBrush = Brushes.DarkRed;

            int h = 0;
            string[] Osahip = Owner.ToString().Split('.');
            sahip = Osahip[1];

            // The Escape hint appears only for the hourly, daily and monthly report owners, and
            // only while the progress bar is visible.
            if (sahip == "saatlikWindow" || sahip == "gunlukWindow" || sahip == "aylikWindow") {
                if (progWait.IsVisible) {
                    lblESC.Visibility = Visibility.Visible;
                }
            }

            if (sahip == "MainWindow" || sahip == "setWindow") {
                h = 4;
            }
            else {
                h = 2;
            }

            // Same placement rule as the password dialog: h = 2 centres the window on its owner,
            // and h = 4 shifts it down and right by a quarter of its own size.
            Top = Owner.Top + Owner.Height / 2 - this.Height / h;
            Left = Owner.Left + Owner.Width / 2 - this.Width / h;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Escape) {
                // Each report owner is cast to its own type, because workerWait is reached through
                // the concrete class.
                if (sahip == "saatlikWindow") {
                    saatlikWindow saatlik = (saatlikWindow)Owner;
                    saatlik.workerWait.CancelAsync();
                }
                else if (sahip == "gunlukWindow") {
                    gunlukWindow gunluk = (gunlukWindow)Owner;
                    gunluk.workerWait.CancelAsync();
                }
                else if (sahip == "aylikWindow") {
                    aylikWindow aylik = (aylikWindow)Owner;
                    aylik.workerWait.CancelAsync();
                }
                // For any other owner, Escape only closes the window.
                this.Close();
            }
        }
    }
}
