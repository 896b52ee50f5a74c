/*
 * Keeps the number in a field and mirrors it into a text box beside two repeat buttons. The
 * buttons step by Adim through Sinirla; typed text is taken only on focus loss or Enter, through
 * MetniAl. Subclasses fix range, start value and step through the protected constructor; the
 * parameterless one gives 0 to 60000, starting at 1000, stepping by 500.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace PowersaveII
{
    /// <summary>
    /// A whole-number field with up and down buttons. The buttons and typed text stay within
    /// MinValue and MaxValue; ValueChanged fires whenever Value changes, also when code sets it.
    /// </summary>
    public class NumericUpDown : UserControl
    {
        private readonly TextBox txtDeger = new TextBox { MinWidth = 50, VerticalContentAlignment = VerticalAlignment.Center };
        private int deger;

        public event RoutedEventHandler ValueChanged;

        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        /// <summary>How far one button press moves the value.</summary>
        protected int Adim { get; set; }

        public int Value
        {
            get { return deger; }
            set
            {
                // The empty-text test lets the first assignment fill the box even when the start
                // value equals the field's default 0, as NumericUpDown7's start value 0 does.
                if (deger == value && txtDeger.Text.Length > 0)
                    return;
                deger = value;
                txtDeger.Text = value.ToString();
                if (ValueChanged != null)
                    ValueChanged(this, new RoutedEventArgs());
            }
        }

        public NumericUpDown() : this(0, 60000, 1000, 500) { }

        protected NumericUpDown(int minValue, int maxValue, int value, int adim)
        {
            MinValue = minValue;
            MaxValue = maxValue;
            Adim = adim;
            // Set here, before any caller can attach a handler, so this first ValueChanged reaches
            // no one.
            Value = value;

            RepeatButton btnUp = new RepeatButton { Content = "▲", FontSize = 7, Padding = new Thickness(3, 0, 3, 0) };
            RepeatButton btnDown = new RepeatButton { Content = "▼", FontSize = 7, Padding = new Thickness(3, 0, 3, 0) };
            // A held RepeatButton keeps firing Click. At 59800 with step 500, one press gives
            // 60300, which Sinirla cuts to 60000.
            btnUp.Click += (s, e) => Value = Sinirla(Value + Adim);
            btnDown.Click += (s, e) => Value = Sinirla(Value - Adim);
            txtDeger.LostFocus += (s, e) => MetniAl();
            txtDeger.KeyDown += (s, e) => { if (e.Key == Key.Enter) MetniAl(); };

            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            Grid.SetRowSpan(txtDeger, 2);
            Grid.SetColumn(btnUp, 1);
            Grid.SetColumn(btnDown, 1);
            Grid.SetRow(btnDown, 1);
            grid.Children.Add(txtDeger);
            grid.Children.Add(btnUp);
            grid.Children.Add(btnDown);
            Content = grid;
        }

        private int Sinirla(int value)
        {
            return value < MinValue ? MinValue : value > MaxValue ? MaxValue : value;
        }

        /// <summary>Unparsable text puts the current value back.</summary>
        private void MetniAl()
        {
            int yeni;
            if (int.TryParse(txtDeger.Text, out yeni))
                Value = Sinirla(yeni);
            // Rewriting the text matters even after a good parse: " 5" gives Value 5 unchanged, so
            // the setter returns early and only this line shows "5"; "70" in the hour field shows
            // "23".
            txtDeger.Text = Value.ToString();
        }
    }
}
