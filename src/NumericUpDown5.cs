namespace PowersaveII
{
    /// <summary>
    /// Month, 1 to 12.
    /// </summary>
    public class NumericUpDown5 : NumericUpDown
    {
        public NumericUpDown5() : base(1, 12, 1, 1) { }
    }
}
