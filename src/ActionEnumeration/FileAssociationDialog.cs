namespace ActionEnumeration
{
    using System.Windows.Forms;
    using Tordaza.Windows.Forms;

    public sealed partial class FileAssociationDialog : Form
    {
        public FileAssociationDialog()
        {
            this.StartPosition = FormStartPosition.CenterParent;
            // Called before InitializeComponent, ahead of any resources or layout being applied.
            DpiTools.PatchDpi(this);
            this.InitializeComponent();

            // Runs after InitializeComponent, so this text replaces the label text applied from
            // resources.
            this.questionLabel.Text = string.Format(
                ResourceStrings.FormFileAssociationConfirmation_WouldYouLikeToAlwaysOpen0FilesWithThisVersionOf1WhenDoubleClickingThem,
                StringTable.GetResourceString(2215),
                LicenseManager2.Instance.GetLicenseName());
        }

#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e)
        {
            base.OnDpiChanged(e);
        }
#endif
    }
}
