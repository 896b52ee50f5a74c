/*
 * Year field whose start value is the current year.
 */
namespace PowersaveII
{
    /// <summary>
    /// Year, 2000 to 2099.
    /// </summary>
    public class NumericUpDown6 : NumericUpDown
    {
        public NumericUpDown6() : base(2000, 2099, System.DateTime.Now.Year, 1) { }
    }
}
