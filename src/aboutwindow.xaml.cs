/*
 * An about dialog that fills its labels from a language resource set picked by the current UI
 * culture and places itself over its owner window. It also shows ten numbered frame images one
 * after another, advancing to the next frame each time the animation completes. It closes through
 * its button or the Escape key, and it can be dragged by its label.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace PowersaveII {
    public partial class aboutWindow : Window {
        private MainWindow mWin;
        private System.Globalization.CultureInfo ci;
        private ResourceManager rm;
        private Assembly asm = Assembly.Load("PowersaveII");
        int ctr = 0;

        public aboutWindow() {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // Owner must be set before the window is shown, because this cast and the positioning
            // below both read it.
            mWin = (MainWindow)this.Owner;
            ci = Thread.CurrentThread.CurrentUICulture;
            // The resource base name is built from the two-letter language code, so an English UI
            // loads "PowersaveII.lang.en".
            rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);

            lblAbout.Content = rm.GetString("lblAbout", ci);
            btnExit.Content = rm.GetString("btnExit", ci);
            lblWeb.Content = rm.GetString("lblWeb", ci);
            lblGMPosta.Content = rm.GetString("lblGMPosta", ci);
            lblGMAdres.Content = rm.GetString("lblGMAdres", ci);

            // Offsets use a quarter of this window's size rather than half, so the window sits
            // below and right of the owner's exact centre.
            Top = this.Owner.Top + this.Owner.Height / 2 - this.Height / 4;
            Left = this.Owner.Left + this.Owner.Width / 2 - this.Width / 4;

        }

        private void lblAbout_MouseDown(object sender, MouseButtonEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed) {
                // DragMove is only valid while the left button is held, hence the check.
                this.DragMove();
            }
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e) {
            // The link's absolute URI is handed to the operating system, and marking the event
            // handled stops the hyperlink from navigating itself.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void DoubleAnimation_Completed(object sender, EventArgs e) {
            ShowImage();
            // animate
            da.BeginAnimation(FrameworkElement.WidthProperty, this.da);
        }

        private void ShowImage() {
            // ctr runs from 0 to 9, so frames tmp-0.png through tmp-9.png repeat in a loop.
            string pngUri = @"/images/animation/tmp-" + ctr + ".png";
            System.Windows.Media.Imaging.BitmapImage logo = new System.Windows.Media.Imaging.BitmapImage();
            logo.BeginInit();
            logo.UriSource = new Uri(pngUri, UriKind.Relative);
            logo.EndInit();
            flagImage.Source = logo;

            ctr++;
            if (ctr > 9) ctr = 0;
        }

        private void btnExit_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Escape) this.Close(); /* close window with esc */
        }



    }
}
