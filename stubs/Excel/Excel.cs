// Stand-in for Microsoft.Office.Interop.Excel (Excel itself is a host program that is not
// rebuilt here). It holds only the members that MainWindow and the archive windows call and
// keeps the workbook's cells in memory; nothing is shown and no file is written. It defines
// no type named Action.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSheetType { xlWorksheet = -4167 }

    public enum XlHAlign { xlHAlignRight = -4152 }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();
        public bool Visible { get; set; }
        /// <summary>No window exists, so the handle is 0.</summary>
        public int Hwnd { get { return 0; } }
    }

    public class Workbooks : List<Workbook>
    {
        public Workbook Add(object Template)
        {
            Workbook book = new Workbook();
            base.Add(book);
            return book;
        }
    }

    public class Workbook
    {
        public object ActiveSheet { get; } = new Worksheet();
    }

    public class Worksheet
    {
        /// <summary>Cell values keyed by (row, column), both from 1.</summary>
        public Dictionary<KeyValuePair<int, int>, object> Values { get; } = new Dictionary<KeyValuePair<int, int>, object>();

        public Range Cells { get { return new Range(this); } }
        public Range Columns { get { return new Range(this); } }

        /// <summary>Takes A1-style names; the second corner may be Missing.</summary>
        public Range get_Range(object Cell1, object Cell2)
        {
            return new Range(this);
        }
    }

    public class Range
    {
        private readonly Worksheet sheet;

        public Range(Worksheet sheet)
        {
            this.sheet = sheet;
        }

        public object this[object Row, object Column]
        {
            get
            {
                object value;
                sheet.Values.TryGetValue(Key(Row, Column), out value);
                return value;
            }
            set { sheet.Values[Key(Row, Column)] = value; }
        }

        public Range EntireRow { get { return this; } }
        public Range EntireColumn { get { return this; } }
        public Font Font { get; } = new Font();
        public object NumberFormat { get; set; }
        public object HorizontalAlignment { get; set; }

        public object AutoFit()
        {
            return true;
        }

        private static KeyValuePair<int, int> Key(object row, object column)
        {
            return new KeyValuePair<int, int>(System.Convert.ToInt32(row), System.Convert.ToInt32(column));
        }
    }

    public class Font
    {
        public object Bold { get; set; }
    }
}
