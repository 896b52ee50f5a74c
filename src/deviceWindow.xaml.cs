/*
 * Lets the user choose the connected device's model from a list, either by hand or by querying the
 * device, and stores the choice. Window_Loaded translates the labels, places the window over the
 * owner MainWindow and, when a model is already stored in Data.portSettings.deviceModel, selects
 * it and shows its picture. Every selection change goes through Liste_Degisti. It swaps the
 * picture and turns on Save and Cancel only when the first six characters of the selected item
 * differ from the stored model. Saving writes the model to Data.portSettings and the application
 * settings, then asks the owner to adjust itself. Querying opens a TCP or serial link through the
 * owner, tries each model address and closes the link afterwards.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Resources;
using System.Reflection;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PowersaveII
{
    public partial class deviceWindow : Window
    {
        /// <summary>
        /// The owner window, assigned in Window_Loaded; every handler that reaches the connection
        /// or settings goes through it, so this window must be shown with Owner set.
        /// </summary>
        MainWindow mWin;
        CultureInfo ci;
        ResourceManager rm;

        Assembly asm = Assembly.Load("PowersaveII");
        /// <summary>
        /// Set by ChangeCheck or SaveDataModel. Liste_Degisti clears it right after turning on the
        /// buttons, so it marks a pending change only between those calls.
        /// </summary>
        bool boolSaveChangedModel = false;

        public deviceWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            mWin = (MainWindow)Owner;

            ci = Thread.CurrentThread.CurrentUICulture;
            // The resource base name ends with the two-letter language code, so a de-DE culture
            // reads strings from PowersaveII.lang.de in this assembly.
            rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);

            lblDeviceModel.Content = rm.GetString("lblDeviceModel", ci);
            btnSorgula.Content = rm.GetString("btnSorgula", ci);
            btnSave.Content = rm.GetString("btnSave", ci);
            btnCancel.Content = rm.GetString("btnCancel", ci);
            btnExit.Content = rm.GetString("btnExit", ci);
            btnCnnType.Content = rm.GetString("btnCnnType", ci);
                        
            // Places the window relative to the owner. For example, with owner Top 100 and Height
            // 600 and this window's Height 200, the result is 100 + 300 - 50 = 350.
            Top = Owner.Top + (Owner.Height / 2) - (this.Height / 4);
            Left = Owner.Left + (Owner.Width / 2) - (this.Width / 4);

            // The handler is attached before FillDataModel, so selecting the stored model below
            // also runs Liste_Degisti. It finds no difference and leaves Save and Cancel off.
            lstModel.SelectionChanged += Liste_Degisti;

            if (!string.IsNullOrEmpty(Data.portSettings.deviceModel))
            {
                FillDataModel();
                ImageDevice.Source = new BitmapImage(new Uri("/PowersaveII;component/images/model/" + Data.portSettings.deviceModel + ".jpg", UriKind.Relative));
            }
        }

        private void lblDeviceModel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void btnSorgula_Click(object sender, RoutedEventArgs e)
        {
            // Stays off while the query runs and the wait window is shown, so a second click
            // cannot start another query.
            btnSorgula.IsEnabled = false;

            waitWindow w = new waitWindow();
            w.Owner = this;
            w.progWait.Visibility = Visibility.Visible;
            w.lblwaitMessage.Text = rm.GetString("msgWait", ci);
            w.BorderBrush = Brushes.DarkRed;
            w.Show();

            // The connection-type setting picks the TCP branch or the serial branch. Both take the
            // same steps, each with its own open and close calls.
            if (PowersaveII.Properties.tcpSettings.Default.cnnTCP)
            {
                if (!mWin.rwd.connected)
                {
                    btnSorgula.IsEnabled = true;

                    mWin.OpenCnnTCP(false, false, w);
                }

                // This is a fresh check rather than an else, so the query runs straight after a
                // successful open. If the open fails, nothing more happens here.
                if (mWin.rwd.connected)
                {
                    Array modelAdresleri = Enum.GetValues(typeof(Data.MODEL_ADRESLERI));
                    // Addresses are tried in the enum's declared order. The first one that yields
                    // a known model wins, and the wait window and connection are closed before
                    // returning.
                    foreach (int adres in modelAdresleri)
                    {
                        if (ModelGetir(Convert.ToUInt16(adres)))
                        {
                            w.Close();
                            mWin.CloseCnnTCP();

                            btnSorgula.IsEnabled = true;

                            return;
                        }
                    }

                    w.Close();
                    mWin.CloseCnnTCP();

                    // Reached only when no address gave a known model. After the alert, the
                    // connection dialog opens modally.
                    Metodlar.AlertGoster(rm.GetString("msgModel", ci), Brushes.DarkRed, this);

                    btnSorgula.IsEnabled = true;

                    //modeli sorgulayamadığı için manuel yapsın
                    cnnWindow cW = new cnnWindow();
                    cW.Owner = this;
                    cW.ShowDialog();
                }
            }
            else
            {
                // Same flow as the TCP branch, keyed on whether the serial port is open.
                if (!mWin.rwd.sp.IsOpen)
                {
                    btnSorgula.IsEnabled = true;

                    mWin.OpenCnn(false, w);
                }

                if (mWin.rwd.sp.IsOpen)
                {
                    Array modelAdresleri = Enum.GetValues(typeof(Data.MODEL_ADRESLERI));
                    foreach (int adres in modelAdresleri)
                    {
                        if (ModelGetir(Convert.ToUInt16(adres)))
                        {
                            w.Close();
                            mWin.CloseCnn();

                            btnSorgula.IsEnabled = true;

                            return;
                        }
                    }

                    w.Close();
                    mWin.CloseCnn();

                    Metodlar.AlertGoster(rm.GetString("msgModel", ci), Brushes.DarkRed, this);

                    btnSorgula.IsEnabled = true;

                    //modeli sorgulayamadığı için manuel yapsın
                    cnnWindow cW = new cnnWindow();
                    cW.Owner = this;
                    cW.ShowDialog();
                }
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The model must be in Data.portSettings before DosyaYaz copies it to the stored
            // settings.
            SaveDataModel();
            DosyaYaz();

            btnSave.IsEnabled = false;
            btnCancel.IsEnabled = false;

            // SaveDataModel always sets this flag, so after every save the owner runs ModelAyarla
            // and turns off its DeviceSettings and Arsiv controls.
            if (boolSaveChangedModel)
            {
                mWin.ModelAyarla();
                mWin.DeviceSettings.IsEnabled = false;
                mWin.Arsiv.IsEnabled = false;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Reselects the stored model, or clears the selection when none is stored, which drops
            // the pending choice.
            FillDataModel();

            btnSave.IsEnabled = false;
            btnCancel.IsEnabled = false;
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // When no model has been stored, leaving this window ends the whole application; Close
            // still runs afterwards.
            if (string.IsNullOrEmpty(Data.portSettings.deviceModel))
            {
                Application.Current.Shutdown();
            }

            Close();
        }

        private void btnCnnType_Click(object sender, RoutedEventArgs e)
        {
            cnnWindow cW = new cnnWindow();
            cW.Owner = this;
            cW.ShowDialog();
        }

        /// <summary>
        /// Static and touches no controls. It copies the stored model into Data.portSettings, the
        /// reverse of DosyaYaz.
        /// </summary>
        public static void DosyaOku()
        {
            Data.portSettings.deviceModel = PowersaveII.Properties.portSettings.Default.deviceModel;
        }

        private void DosyaYaz()
        {
            PowersaveII.Properties.portSettings.Default.deviceModel = Data.portSettings.deviceModel;
            // Without Save, the new value would last only for the current run.
            PowersaveII.Properties.portSettings.Default.Save();
        }

        public void FillDataModel()
        {
            if (!String.IsNullOrEmpty(Data.portSettings.deviceModel))
            {
                // modelSiraGetir maps a model string to its list index. ModelGetir treats -1 as
                // not found, and a -1 here clears the selection.
                lstModel.SelectedIndex = Metodlar.modelSiraGetir(Data.portSettings.deviceModel);
            }
            else
            {
                lstModel.SelectedIndex = -1;
            }
        }

        private void SaveDataModel()
        {
            // Only the first six characters of the item's text are kept. For example, an item
            // whose text starts with 123456 stores 123456, the same slice ChangeCheck and
            // Liste_Degisti compare.
            Data.portSettings.deviceModel = lstModel.SelectedItem.ToString().Substring(0, 6);
            boolSaveChangedModel = true;
        }

        /// <summary>
        /// Reads two registers from startAdres and takes the first integer register as the model
        /// code. It returns false when nothing came back or the code is not in the list. Setting
        /// SelectedIndex fires Liste_Degisti, which updates the picture and buttons.
        /// </summary>
        private bool ModelGetir(UInt16 startAdres)
        {
            mWin.rwd.ReadDefaultSettings(startAdres, 2);

            if (mWin.rwd.intRegs.Count == 0)
            {
                return false;
            }

            var kvp = mWin.rwd.intRegs.ElementAt(0);

            string strModel = kvp.Value.ToString();

            int sira = Metodlar.modelSiraGetir(strModel);

            if (sira > -1)
            {
                lstModel.SelectedIndex = sira;

                return true;
            }

            return false;
        }

        private void ChangeCheck()
        {
            if (lstModel.SelectedItem != null)
            {
                // Only a difference sets the flag. It is never cleared here; Liste_Degisti does
                // that after acting on it.
                if (lstModel.SelectedItem.ToString().Substring(0, 6) != Data.portSettings.deviceModel)
                {
                    boolSaveChangedModel = true;
                }
            }
        }

        private void Liste_Degisti(object sender, SelectionChangedEventArgs e)
        {
            // Stays empty when the selection is cleared, as FillDataModel does when no model is
            // stored.
            string sTemp = string.Empty;

            ListBox liste = (ListBox)sender;

            if (liste.SelectedItem != null)
            {
                sTemp = liste.SelectedItem.ToString().Substring(0, 6);
            }

            // An empty selection has no model picture, so the image is cleared.
            ImageDevice.Source = sTemp == string.Empty ? null : new BitmapImage(new Uri("/PowersaveII;component/images/model/" + sTemp + ".jpg", UriKind.Relative));

            ChangeCheck();

            if (boolSaveChangedModel)
            {
                btnSave.IsEnabled = true;
                btnCancel.IsEnabled = true;

                // Cleared at once, so the next selection change is judged against the stored model
                // afresh.
                boolSaveChangedModel = false;
            }
            else
            {
                btnSave.IsEnabled = false;
                btnCancel.IsEnabled = false;
            }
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
