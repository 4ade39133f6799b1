using System.Drawing;
using System.Drawing.Drawing2D;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The writing calls an entity needs to store itself; implemented by BowTieXmlWriter.
    /// </summary>
    internal interface IEntityWriter
    {
        void BeginElement(string elementName);
        void EndElement();
        void WriteValue(string elementName, string value);
        void WriteValue(string elementName, Color color);
        void WriteValue(string elementName, HatchStyle hatchStyle);
        void WriteEntityList(IBowTieList list, string elementName);
    }

    /// <summary>
    /// The reading calls an entity needs to restore itself; implemented by XmlCaseReader.
    /// </summary>
    internal interface IEntityReader
    {
        void BeginElement(string element);
        void EndElement();
        string ReadStringElement(string element);
        Color ReadColorElement(string element);
        HatchStyle ReadHatchStyleElement(string element);
        void ReadEntityList(IBowTieList list, string element);
    }
}
