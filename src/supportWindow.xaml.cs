/*
 * Shows a support dialog that, once loaded, fills its labels from a resource set chosen by the
 * current UI culture, displays the running assembly's version and places itself relative to the
 * owner. Hyperlinks are handed to Process.Start, and the exit button or Escape closes the window.
 */
namespace PowersaveII
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Navigation;

    /// <summary>
    /// Interaction logic for supportWindow.xaml
    /// </summary>
    public partial class supportWindow : Window
    {
        private MainWindow mWin;
        private CultureInfo ci;
        private ResourceManager rm;
        private Assembly asm = Assembly.Load("PowersaveII");

        public supportWindow()
        {
            this.InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.mWin = (MainWindow)this.Owner;

            this.ci = Thread.CurrentThread.CurrentUICulture;
            // Only the two-letter language code goes into the base name, so UI cultures en-US and
            // en-GB both resolve to the set ending in lang.en inside asm.
            this.rm = new ResourceManager("PowersaveII.lang." + this.ci.TwoLetterISOLanguageName, this.asm);

            this.lblPV.Content = Assembly.GetExecutingAssembly().GetName().Version.Major + "." + Assembly.GetExecutingAssembly().GetName().Version.Minor + "." + Assembly.GetExecutingAssembly().GetName().Version.Build;
            this.lblSupport.Content = this.rm.GetString("lblSupport");
            this.btnExit.Content = this.rm.GetString("btnExit");
            this.lblProgramVersion.Content = this.rm.GetString("lblProgramVersion");
            this.lblSupportMail.Content = this.rm.GetString("lblSupportMail");
            this.lblRemarks.Text = this.rm.GetString("lblRemarks");

            this.Top = this.Owner.Top + this.Owner.Height / 2 - this.Height / 4;
            this.Left = this.Owner.Left + (this.Owner.Width / 2) - (this.Width / 4);
        }

        private void LblSupport_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The link's absolute URI goes to Process.Start, and marking the event handled keeps
            // the hyperlink from navigating on its own.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            // Close, unlike Hide, ends this instance; a closed WPF window cannot be shown again,
            // so a new supportWindow is needed each time.
            this.Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }
    }
}
