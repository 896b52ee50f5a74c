namespace PowersaveII
{
    /// <summary>
    /// The hourly archive (file 1); ArsivWindow does the work.
    /// </summary>
    public partial class saatlikWindow : ArsivWindow
    {
        public saatlikWindow() : base(1, "Saatlik")
        {
            InitializeComponent();
        }
    }
}
