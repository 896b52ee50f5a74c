/*
 * Draws text labels under a slider's ticks instead of the default tick marks, because OnRender
 * never calls the base implementation. When Maximum is 7 the eight tick positions are labelled
 * with baud rates, and when Maximum is 2 they are labelled with the three localized parity names;
 * for any other Maximum nothing is drawn.
 */
using System.Text;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows;
using System.Reflection;
using System.Globalization;
using System.Resources;
using System.Threading;

namespace PowersaveII
{
    public class MyTickBar : TickBar
    {
        protected override void OnRender(DrawingContext dc)
        {
            Assembly asm = Assembly.Load("PowersaveII");
            CultureInfo ci = Thread.CurrentThread.CurrentUICulture;
            // Loaded on every render, from the current thread's UI culture.
            ResourceManager rm = new ResourceManager("PowersaveII.lang." + ci.TwoLetterISOLanguageName, asm);

            FontFamily fontFamily = new FontFamily("Arial");
            Typeface typeface = new Typeface(fontFamily, FontStyles.Normal, FontWeights.Bold, FontStretches.Condensed);
            Size size = new Size(this.ActualWidth, this.ActualHeight);

            double X = 0;
            FormattedText FT = null;
            string text = "";

            int i = 0, k = 0;
            double maks=0;
            // Each tick value is turned into text and later parsed with int.Parse, so ticks must
            // be whole numbers.
            string[] Ts = new string[Ticks.Count];

            if (Maximum == 7)
            {
                maks = 7;

                foreach (double item in Ticks)
                {
                    Ts[k] = item.ToString();
                    k++;
                }

                for (i = 0; i < Ticks.Count; i++)
                {
                    // Spreads the ticks across the width plus 2: a width of 138 gives 20 per step,
                    // so tick 3 lands at X 60 and its label starts at 50 after the 10-unit left
                    // shift.
                    X = ((size.Width + 2) / maks) * (int.Parse(Ts[i]));
                    text = Ts[i];

                    // Tick values with no matching case keep their own number as the label.
                    switch (Ts[i])
                    {
                        case "0": text = "1200"; break;
                        case "1": text = "2400"; break;
                        case "2": text = "4800"; break;
                        case "3": text = "9600"; break;
                        case "4": text = "19200"; break;
                        case "5": text = "38400"; break;
                        case "6": text = "57600"; break;
                        case "7": text = "115200"; break;
                    }

                    FT = new FormattedText(
                                text,
                                CultureInfo.GetCultureInfo("en-US"),
                                FlowDirection.LeftToRight,
                                typeface, 11, System.Windows.Media.Brushes.Black);

                    dc.DrawText(FT, new Point((X - 10), 32));
                }
            }

            // The two blocks are exclusive, so reusing k here starts it from 0.
            if (Maximum == 2)
            {
                maks = 2;

                foreach (double item in Ticks)
                {
                    Ts[k] = item.ToString();
                    k++;
                }

                for (i = 0; i < Ticks.Count; i++)
                {
                    X = ((size.Width + 2) / maks) * (int.Parse(Ts[i]));
                    text = Ts[i];

                    switch (Ts[i])
                    {
                        // Parity labels come from the resources, so they follow the UI language,
                        // while the text is shaped with en-US culture settings.
                        case "0": text = rm.GetString("slParite0", ci); break;
                        case "1": text = rm.GetString("slParite1", ci); break;
                        case "2": text = rm.GetString("slParite2", ci); break;
                    }

                    FT = new FormattedText(
                                text,
                                CultureInfo.GetCultureInfo("en-US"),
                                FlowDirection.LeftToRight,
                                typeface, 11, System.Windows.Media.Brushes.Black);

                    dc.DrawText(FT, new Point((X - 10), 32));
                }
            }
        }
    }
}
