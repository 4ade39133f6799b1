using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The display format of one numeric property: the format from its NumberFormat attribute, or
    /// the one the user set instead. Only a customized format is stored in the case file.
    /// </summary>
    public class DisplayFormatObject : XmlPersistableObject
    {
        private BowTieCaseFile file;
        private string propertyName;
        private string formatString;
        private string customFormatString;

        public DisplayFormatObject()
        {
        }

        internal DisplayFormatObject(BowTieCaseFile file, string propertyName, string formatString)
        {
            this.file = file;
            this.propertyName = propertyName;
            this.formatString = formatString;
        }

        public string PropertyName
        {
            get { return propertyName; }
        }

        /// <summary>
        /// The format in use; setting the attribute's own format clears the customization.
        /// </summary>
        public string ActiveFormatstring
        {
            get { return customFormatString ?? formatString; }
            set { customFormatString = value == formatString ? null : value; }
        }

        public bool HasBeenCustomized
        {
            get { return customFormatString != null; }
        }

        internal override void WriteToXml(BowTieXmlWriter writer)
        {
            writer.BeginElement("DisplayFormat");
            writer.WriteValue("PropertyName", propertyName);
            writer.WriteValue("CustomFormat", customFormatString);
            writer.EndElement();
        }

        internal override void ReadFromXml(XmlCaseReader reader)
        {
            reader.BeginElement("DisplayFormat");
            file = reader.caseFile;
            propertyName = reader.ReadStringElement("PropertyName");
            customFormatString = reader.ReadStringElement("CustomFormat");
            reader.EndElement();
        }
    }
}
