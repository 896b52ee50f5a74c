/*
 * Code-behind for a small alert dialog. On load it fills its title and OK button text from a
 * language resource chosen by the current UI culture and places itself over its owner window. It
 * closes on OK or Escape and can be dragged by its title.
 */
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace PowersaveII
{
    /// <summary>
    /// alertWindow.xaml için etkileşim mantığı
    /// </summary>
    public partial class alertWindow
    {
        /// <summary>
        /// Language resources are looked up in the PowersaveII assembly, loaded by name.
        /// </summary>
        private Assembly asm = Assembly.Load("PowersaveII");
        public alertWindow()
        {
            InitializeComponent();
        }

        System.Globalization.CultureInfo ci;
        ResourceManager rm;
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ci = Thread.CurrentThread.CurrentUICulture;
            // The resource base name uses the two-letter language code, so a UI culture of en-US
            // looks for PowersaveII.lang.en.
            rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);
            lblAlertTitle.Content = rm.GetString("lblAlertTitle", ci);
            btnOK.Content = rm.GetString("btnOK", ci);

            int bolen = 0;
            // Owner must be set before the window loads, because its string form is split on dots
            // and the second part is compared with two window names.
            string[] owner = Owner.ToString().Split('.');
            if(owner[1] == "MainWindow" || owner[1] == "setWindow")
            {
                bolen = 4;
            }
            else
                bolen = 2;
            // With bolen 2 the dialog is centred on the owner; with 4 it moves down and right by a
            // quarter of its own size. For an owner at top 0 and 800 high and a dialog 200 high,
            // Top is 300 with 2 and 350 with 4.
            this.Top = Owner.Top+(Owner.Height/2) -(this.Height/bolen);
            this.Left = Owner.Left + (Owner.Width / 2) - (this.Width/bolen);
        }

        private void lblAlertTitle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging starts only while the left button is held on the title label.
            if (e.LeftButton == MouseButtonState.Pressed) { DragMove(); }   
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the dialog the same way the OK button does.
            if (e.Key == Key.Escape) { Close(); }
        }
    }
}
