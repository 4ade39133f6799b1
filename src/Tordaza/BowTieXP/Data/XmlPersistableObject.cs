using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// A non-entity object stored in the case file through BowTieXmlWriter.WritePersistableList and
    /// XmlCaseReader.ReadPersistableList, which creates it with its parameterless constructor.
    /// </summary>
    public abstract class XmlPersistableObject
    {
        internal abstract void WriteToXml(BowTieXmlWriter writer);

        internal abstract void ReadFromXml(XmlCaseReader reader);
    }
}
