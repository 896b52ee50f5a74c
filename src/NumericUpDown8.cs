namespace PowersaveII
{
    /// <summary>
    /// Minute or second, 0 to 59.
    /// </summary>
    public class NumericUpDown8 : NumericUpDown
    {
        public NumericUpDown8() : base(0, 59, 0, 1) { }
    }
}
