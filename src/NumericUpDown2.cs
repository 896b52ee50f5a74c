namespace PowersaveII
{
    /// <summary>
    /// Modbus slave ID, 0 to 247.
    /// </summary>
    public class NumericUpDown2 : NumericUpDown
    {
        public NumericUpDown2() : base(0, 247, 1, 1) { }
    }
}
