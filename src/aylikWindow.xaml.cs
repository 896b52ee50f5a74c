namespace PowersaveII
{
    /// <summary>
    /// The monthly archive (file 3); ArsivWindow does the work.
    /// </summary>
    public partial class aylikWindow : ArsivWindow
    {
        public aylikWindow() : base(3, "Aylik")
        {
            InitializeComponent();
        }
    }
}
