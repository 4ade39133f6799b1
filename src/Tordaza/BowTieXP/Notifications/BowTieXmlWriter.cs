/*
 * Serializes bow-tie case data as UTF-8 XML through one shared XmlWriter. Each constructor writes
 * the XML declaration and opens a BowTieCaseFile root element at once, so callers only add content
 * and must call Finish to close the root and flush. Entities write themselves through
 * WriteTo(this) or WriteToXml(this) and call back into the list, link and WriteValue methods here.
 * Missing values are written as the text "null" rather than left out, and links carry only an
 * entity's UniqueID. NextId hands out sequential numbers starting at 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Utilities;
using System.Drawing;

namespace Tordaza.BowTieXP.Notifications
{
	 
 	internal class BowTieXmlWriter : IEntityWriter
	{ 
		 
		 

        /// <summary>
        /// The single writer that every method writes through; WriteCustom also hands it to outside
        /// code, so the element nesting depends on all of them together.
        /// </summary>
        public XmlWriter Writer;

        /// <summary>
        /// Only WriteValue(string, string) reads this flag; no other overload strips characters.
        /// </summary>
        readonly bool
        stripInvalidChars;

 		 
		/// <summary>
		/// Starting at 1 means GetNextId never returns 0, which fits WriteLink rejecting any
		/// UniqueID that is not greater than 0.
		/// </summary>
		protected int 
		NextId = 1;


        /// <summary>
        /// CheckCharacters is false, so the XmlWriter does not reject characters that are not valid
        /// in XML; stripInvalidXmlChars is the only filter for string values.
        /// </summary>
        public BowTieXmlWriter(Stream stream, bool stripInvalidXmlChars = false)
        {
            var self = this;

            var xmlWriter = XmlWriter.Create(stream, new XmlWriterSettings()
            {
                CheckCharacters = false, 
                Encoding = Encoding.UTF8
            });

            self.Writer = xmlWriter;

            // The root element is opened here, so every later write lands inside BowTieCaseFile
            // until Finish closes it.
            WriteHeader();

            stripInvalidChars = stripInvalidXmlChars;
        }

        /// <summary>
        /// Sets up the writer the same way as the stream constructor, but over a text writer.
        /// </summary>
        public BowTieXmlWriter (Utf8StringWriter textWriter, bool stripInvalidXmlChars = false) 

        {
           
            Writer = System.Xml.XmlWriter.Create(textWriter,
                new XmlWriterSettings() {CheckCharacters = false, Encoding = System.Text.Encoding.UTF8});




            WriteHeader();

            stripInvalidChars = stripInvalidXmlChars;
        }


        protected virtual void 
        WriteHeader() 
        {
            // Passing true marks the document as standalone in the XML declaration.
            Writer.WriteStartDocument(true);

            Writer.WriteStartElement("BowTieCaseFile");
        }




    /// <summary>
    /// Closes the root element opened by WriteHeader, ends the document and flushes. Output is
    /// incomplete until this has been called once, after all other writes.
    /// </summary>
    public virtual void 
    Finish()
	{

        Writer.WriteEndElement();

        Writer.WriteEndDocument();

        Writer.Flush();
    }

    public int 
    GetNextId() 
    {
        // Post-increment, so the calls return 1, 2, 3 and so on.
        return 
        NextId++;
    }

    public void 
    WriteEntity(BowTieXP.Data.Entity entity) 
    {
        // WriteEntityBody is empty here, so this writes nothing unless a subclass overrides it.
        WriteEntityBody(entity);
    }


    protected virtual void 
    WriteEntityBody(BowTieXP.Data.Entity entity) 
    {
    }

    public virtual void 
    WriteEntityListWithOwner(Data.Entity owner, Data.IBowTieList list, string elementName)
    {
        Writer.WriteStartElement(elementName);
        // The owner is written as the first child ahead of the list items, so the count includes
        // it: a list of 3 items gives Count="4".
        Writer.WriteAttributeString("Count", XmlConvert.ToString(list.Count + 1 ));
        owner.WriteTo(this);

        foreach (Data.Entity item in list)
        {
            item.WriteTo(this);
        }

        Writer.WriteEndElement();
    }

    public virtual void 
    WriteEntityList(Data.IBowTieList list, string elementName)
    {
        Writer.WriteStartElement(elementName);
        // Count is written as an attribute before the items, so it reflects list.Count at the
        // moment of the call.
        Writer.WriteAttributeString("Count", XmlConvert.ToString(list.Count));

        foreach (Data.Entity item in list)
        {
            item.WriteTo(this);
        }

        Writer.WriteEndElement();
    }

    public virtual void 
    WritePersistableList(System.Collections.Generic.IList<Data.XmlPersistableObject> list, string elementName)
    {
        Writer.WriteStartElement(elementName);
        Writer.WriteAttributeString("Count", XmlConvert.ToString(list.Count));

        foreach (Data.XmlPersistableObject item in list)
        {
            // Unlike the entity lists, items here write themselves through WriteToXml rather than
            // WriteTo.
            item.WriteToXml(this);
        }

        Writer.WriteEndElement();
    }





    /// <summary>
    /// Produces
    /// &lt;elementName&gt;&lt;Link&gt;&lt;ID&gt;n&lt;/ID&gt;&lt;/Link&gt;&lt;/elementName&gt;, a
    /// reference to an entity rather than its contents.
    /// </summary>
    public virtual void WriteLink(string elementName, BowTieXP.Data.Entity entity)
    {
        Writer.WriteStartElement(elementName);
        WriteLink(entity);
        Writer.WriteEndElement();
    }

    protected virtual void WriteLink(BowTieXP.Data.Entity entity) 
    {
        // Every linked entity must already have an id above 0. A UniqueID of 0 or less throws, so
        // ids have to be assigned before serializing starts.
        if (! (entity.UniqueID > 0))
        {
            throw new System.ApplicationException("Error in the application: cannot serialize - not all ids have been assigned");
        }

        Writer.WriteStartElement("Link");
        
        Writer.WriteElementString("ID", XmlConvert.ToString(entity.UniqueID));
        
        Writer.WriteEndElement();
    }

    public virtual void WriteNonEmptyList(Data.IBowTieList list, string elementName)
    {
        // An empty list writes no element at all, not even an empty one with Count="0".
        if (list.Count > 0)
        {
            Writer.WriteStartElement(elementName);
            Writer.WriteAttributeString("Count", XmlConvert.ToString(list.Count));

                foreach (Data.Entity item in list)
                {
                    // Items are written as id links only, not as full entity bodies.
                    WriteLink(item);
                }

                Writer.WriteEndElement();
        }
    }

        /// <summary>
        /// Opens an element that the caller must close with a matching EndElement.
        /// </summary>
        public virtual void BeginElement(string elementName)
        {
            Writer.WriteStartElement(elementName);
        }
        public virtual void EndElement()
        {
            Writer.WriteEndElement();
        }

        public virtual void WriteValue(string elementName, BowTieXP.Data.BowTieFont font)
        {
            // A null font is written as the literal text "null".
            if (font == null)
                Writer.WriteElementString(elementName, "null");
            else
            {

                Writer.WriteElementString(elementName,
                FontSerializer.GetFontString(font));
            }
        }


        public virtual void WriteValue(string elementName, Color color)
        {
            // Color.Empty is written as "empty"; every other colour is written as a hex string.
            if (color == Color.Empty)
                Writer.WriteElementString(elementName, "empty");
            else
                Writer.WriteElementString(elementName, FontSerializer.ColorToHexString(color));
        }


        public virtual void WriteValue(string elementName, string value)
        {
            if (stripInvalidChars)
            {
                value = StripInvalidXmlChars(value);
            }

            Writer.WriteElementString(elementName, value);
        }

        public string StripInvalidXmlChars(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            var result = new StringBuilder();
            var builder = result.Clear();
            for (int i = 0; i < value.Length; i++)
            {
                if (System.Xml.XmlConvert.IsXmlChar(value[i]))
                {
                    result.Append(value[i]);
                }
                else if (i + 1 < value.Length && XmlConvert.IsXmlSurrogatePair(value[i + 1], value[i]))
                {
                    var buffer1 = result.Append(value[i]);
                    var buffer2 = result.Append(value[++i]);
                }
            }
            return result.ToString();

        }



        public virtual void WriteValue(string elementName, System.Drawing.Drawing2D.HatchStyle hatchStyle)
        {
            // The hatch style is stored as its integer enum value, not its name.
            Writer.WriteElementString(elementName, XmlConvert.ToString((int) hatchStyle));
        }


        public virtual void WriteValue(string elementName, bool value)
        {
            Writer.WriteElementString(elementName, XmlConvert.ToString(value));
        }

        public virtual void WriteValue(string elementName, bool? value)
        {
            // A missing value is written as "null" rather than leaving the element out.
            if (!value.HasValue)

             Writer.WriteElementString(elementName, "null");

            else
              Writer.WriteElementString(elementName, XmlConvert.ToString(value.Value));
        }

        public virtual void WriteValue(string elementName, int value)
        {
            Writer.WriteElementString(elementName, XmlConvert.ToString(value));
        }


        public virtual void WriteValue(string elementName, double value)
        {
            Writer.WriteElementString(elementName, XmlConvert.ToString(value));
        }

        public virtual void WriteValue(string elementName, double? value)
        {
            if (!value.HasValue)
                Writer.WriteElementString(elementName, "null");

            else
            
                Writer.WriteElementString(elementName, XmlConvert.ToString(value.Value));
            
        }
        
        public virtual void 
        WritePlotPlanLocation(IHasPlotPlanLocation location)
        {
            // for use with serializing "legacy source", which does not understand IHasPlotPlanLocation
            Writer.WriteStartElement("PlotPlanLocation");
            
            // Each coordinate is cast to double and written through the double overload.
            WriteValue("PPL_X", (double)location.PPL_X);
            WriteValue("PPL_Y", (double)location.PPL_Y);
            WriteValue("PPL_S", (double)location.PPL_S);

            // PlotPlan is cast to Entity and written as a link, so it needs a UniqueID above 0 or
            // WriteLink throws.
            WriteLink("PlotPlan", (Entity)location.PlotPlan);
            


            Writer.WriteEndElement();
        }

        public virtual void WriteValue(string elementName, decimal value)
        {
            Writer.WriteElementString(elementName, XmlConvert.ToString(value));
        }


        public virtual void WriteValue(string elementName, byte[] data)
        {
            // Base64 output uses only letters, digits, '+', '/' and '=', so it can never contain
            // "]]>" and fits in a single CDATA section.
            var
                base64 = Convert.ToBase64String(data);

            Writer.WriteStartElement(elementName);
            
            Writer.WriteCData(base64);

            Writer.WriteEndElement();
        }


        public virtual void WriteValue(string elementName, DateTime value)  
        {
            // DateTime.MinValue stands for "no value" and is written as "null".
            if (value == DateTime.MinValue)
            {
                Writer.WriteElementString(elementName, "null");

            }
            else
            {
                // Other values are written in UTC form.
                Writer.WriteElementString(elementName, XmlConvert.ToString(value, XmlDateTimeSerializationMode.Utc));
            }
        }

        public virtual void 
        WriteValue(string elementName, DateTimeOffset value)
        {
            // DateTimeOffset.MinValue is written as "null"; other values keep their offset.
            if (value == DateTimeOffset.MinValue)
              Writer.WriteElementString(elementName, "null");

            else

            Writer.WriteElementString(elementName, XmlConvert.ToString(value));
        }

        public virtual void WriteValue(string elementName, Guid value)
        {
            Writer.WriteElementString(elementName, XmlConvert.ToString(value));
        }

        public virtual void WriteValue (string elementName, Guid? value)
        {
            // A null Guid is written as "null".
            if (!value.HasValue)

                Writer.WriteElementString(elementName, "null");

            else
                Writer.WriteElementString(elementName, XmlConvert.ToString(value.Value));
        }

        



        public void 
        WriteDictionary(Dictionary<string, string> dictionary)
        {
            Writer.WriteStartElement("Dictionary");

            var count = dictionary.Count;

            // Unlike the list methods, the count here is a child element rather than an attribute.
            Writer.WriteElementString("Count", count.ToString());

            foreach (string key in dictionary.Keys)
            {
                // Each entry becomes <e><k>key</k><v>value</v></e>.
                Writer.WriteStartElement("e");

                Writer.WriteElementString("k", key);
                Writer.WriteElementString("v", dictionary[key]);
                
                Writer.WriteEndElement();
            }

            Writer.WriteEndElement();
        }


        public void 
        WriteStringList(List<string> list)
        {
            Writer.WriteStartElement("List");

            var count = list.Count;

            // The count comes first, followed by one "val" element for each string.
            Writer.WriteElementString("Count", count.ToString());

            foreach (var 
                item in list)
            {
                Writer.WriteElementString("val", item);
            }

            Writer.WriteEndElement();
        }
        
        public void
        WriteCustom(Action<XmlWriter> writeAction)
        {
            // The action gets the raw writer and must leave the element nesting balanced for the
            // writes that follow.
            writeAction.Invoke(Writer);
        }




	}  
}
