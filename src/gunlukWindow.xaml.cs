namespace PowersaveII
{
    /// <summary>
    /// The daily archive (file 2); ArsivWindow does the work.
    /// </summary>
    public partial class gunlukWindow : ArsivWindow
    {
        public gunlukWindow() : base(2, "Gunluk")
        {
            InitializeComponent();
        }
    }
}
