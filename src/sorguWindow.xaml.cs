/*
 * Holds a small tool window whose step control feeds the shared Data.sorguSettings.sorguStep
 * value, and whose Start and Stop buttons call SorguBaslat and SorguDurdur on the owning
 * MainWindow. Closing the window, the exit button and Escape all hide the window rather than close
 * it, so the same instance and its step value stay available to be shown again.
 */
namespace PowersaveII
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for sorguWindow.xaml
    /// </summary>
    public partial class sorguWindow : Window
    {
        public sorguWindow()
        {
            this.InitializeComponent();
            // The starting value is copied before the handler is attached, so sorguStep is set
            // even if the user never touches the control.
            Data.sorguSettings.sorguStep = this.numSorguStep.Value;
            this.numSorguStep.ValueChanged += this.NumSorguStep_ValueChanged;
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            // Repositions relative to the owner on activation; with an owner at Top 100 and Height
            // 600 and this window 200 high, Top becomes 100 + 300 - 50 = 350.
            this.Top = this.Owner.Top + this.Owner.Height / 2 - this.Height / 4;
            this.Left = this.Owner.Left + (this.Owner.Width / 2) - (this.Width / 4);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling the close keeps this instance alive, which is what lets Hide and a later
            // Show reuse it.
            e.Cancel = true;
            this.Hide();
        }

        private void LblQuery_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void NumSorguStep_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Clamps into MinValue..MaxValue before storing, so sorguStep never receives an
            // out-of-range value from here.
            if (this.numSorguStep.Value < this.numSorguStep.MinValue)
            {
                this.numSorguStep.Value = this.numSorguStep.MinValue;
            }

            if (this.numSorguStep.Value > this.numSorguStep.MaxValue)
            {
                this.numSorguStep.Value = this.numSorguStep.MaxValue;
            }

            Data.sorguSettings.sorguStep = this.numSorguStep.Value;
        }

        private void BtnStart_Click(object sender, RoutedEventArgs e)
        {
            // Owner must be a MainWindow, otherwise this cast throws InvalidCastException.
            MainWindow window = (MainWindow)this.Owner;
            window.SorguBaslat();
        }

        private void BtnStop_Click(object sender, RoutedEventArgs e)
        {
            MainWindow window = (MainWindow)this.Owner;
            window.SorguDurdur();
        }

        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Hide();
            }
        }
    }
}
