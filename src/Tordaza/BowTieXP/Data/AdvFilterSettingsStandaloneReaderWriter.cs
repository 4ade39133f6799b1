using System;
using System.IO;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Saves one set of advanced filter settings to a file of its own, and reads it back, in the
    /// case file's XML form with a version element first.
    /// </summary>
    public class AdvFilterSettingsStandaloneReaderWriter
    {
        public AdvFilterSettings Settings { get; set; }

        /// <summary>
        /// Writes Settings to the file; false when the file cannot be written.
        /// </summary>
        public bool Serialize(string path)
        {
            try
            {
                using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    BowTieXmlWriter writer = new BowTieXmlWriter(stream);
                    writer.WriteValue("Version", FileVersion.Current2.ToString(4));
                    Settings.WriteToXml(writer);
                    writer.Finish();
                }
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// The settings in the file, or null when it holds none that can be read.
        /// </summary>
        public AdvFilterSettings Deserialize(string path)
        {
            try
            {
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    XmlCaseReader reader = new XmlCaseReader(stream, null);
                    reader.fileVersion = new Version(reader.ReadStringElement("Version"));
                    AdvFilterSettings settings = new AdvFilterSettings();
                    settings.ReadFromXml(reader);
                    return settings;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is System.Xml.XmlException || ex is FormatException || ex is ArgumentException)
            {
                return null;
            }
        }
    }
}
