namespace PowersaveII
{
    /// <summary>
    /// Day of the month, 1 to 31.
    /// </summary>
    public class NumericUpDown4 : NumericUpDown
    {
        public NumericUpDown4() : base(1, 31, 1, 1) { }
    }
}
