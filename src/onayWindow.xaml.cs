/*
 * A confirmation dialog: the caller shows it, then reads Onaylandi. It is true only after OK, and
 * false after Cancel, Escape or any other close.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Resources;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace PowersaveII
{
    public partial class onayWindow
    {
        CultureInfo ci;
        ResourceManager rm;

        public bool Onaylandi;

        Assembly asm = Assembly.Load("PowersaveII");

        public onayWindow()
        {
            InitializeComponent();
        }

        private void lblOnayTitle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ci = Thread.CurrentThread.CurrentUICulture;
            rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);

            lblOnayTitle.Content = rm.GetString("lblAlertTitle", ci);
            btnOK.Content = rm.GetString("btnOK", ci);
            btnCancel.Content = rm.GetString("btnCancel", ci);

            int bol = 0;

            // The owner's text is split on dots and its second piece decides the divisor; for text
            // like PowersaveII.MainWindow, that piece is MainWindow.
            string[] splOwner = Owner.ToString().Split('.');
            if (splOwner[1] == "MainWindow" || splOwner[1] == "setWindow")
            {
                bol = 4;
            }
            else
            {
                bol = 2;
            }
            // With owner Top 0 and Height 600 and this Height 200, a divisor of 4 gives 300 - 50 =
            // 250, and a divisor of 2 gives 300 - 100 = 200.
            Top = Owner.Top + (Owner.Height / 2) - (this.Height / bol);
            Left = Owner.Left + (Owner.Width / 2) - (this.Width / bol);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Onaylandi = true;
            Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Onaylandi = false;
                Close();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Onaylandi = false;
            Close();
        }
    }
}
