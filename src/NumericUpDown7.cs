namespace PowersaveII
{
    /// <summary>
    /// Hour, 0 to 23.
    /// </summary>
    public class NumericUpDown7 : NumericUpDown
    {
        public NumericUpDown7() : base(0, 23, 0, 1) { }
    }
}
