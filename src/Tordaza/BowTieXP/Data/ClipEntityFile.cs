/*
 * Holds an ordered list of clip items, each a ClipEntity or a ClipEntityGroup, and writes it to or
 * reads it from disk or a byte array. Saving builds XML through WriteToXml and stores it as one
 * password-protected zip entry, passed through XorStream into a temporary file next to the target.
 * That file is then handed to FileUtils to become the target, and loading reverses the chain
 * through ReadFromStream and ReadFromXml. The byte-array pair uses the same XML with no zip or
 * XorStream layer. Writing throws on any item that is neither type, and reading throws on any
 * other ItemType tag.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using System.Diagnostics;
using Tordaza.BowTieXP.Data.Utilities;

namespace Tordaza.BowTieXP.Data
{

#region public class ClipEntityFile
    public class ClipEntityFile
    {
        /// <summary>
        /// The list order is the order written to and read from XML. The add methods skip
        /// duplicates through Contains, but ReadFromXml appends each item it reads without that
        /// check.
        /// </summary>
        private readonly List<Object>   _objects   = new List<Object>();

        public ClipEntityFile()
        {
        }

        #region file version info

        /// <summary>
        /// This field is static, so every instance writes the same version string. It is set from
        /// FileVersions.CurrentVersion and is not changed here.
        /// </summary>
        private static Version _versionToSerializeWith = FileVersions.CurrentVersion;
        /// <summary>
        /// Compares two files item by item in order: the counts must match, and each pair must have
        /// the same runtime type. ClipEntity and ClipEntityGroup pairs must also pass their own
        /// IsEquivalent; items of any other type pass once their types match.
        /// </summary>
        public bool IsEquivalent(object obj)
        {          
            ClipEntityFile cef = obj as ClipEntityFile;
            if(cef == null) return false;
            else if(cef.Items.Length != Items.Length) return false;
            else
            {
                for(int i = 0; i < Items.Length; i++)
                {
                    Object thisO = Items[i];
                    Object thatO = cef.Items[i];

                    if(thisO.GetType() != thatO.GetType()) return false;

                    ClipEntity thisCe = thisO as ClipEntity;
                    if(thisCe != null)
                    {
                        ClipEntity thatCe = (ClipEntity)thatO;
                        if(!thisCe.IsEquivalent(thatCe)) return false;
                    }
                    else
                    {
                        ClipEntityGroup thisGrp = thisO as ClipEntityGroup;
                        if(thisGrp != null)
                        {
                            ClipEntityGroup thatGrp = (ClipEntityGroup)thatO;
                            if(!thisGrp.IsEquivalent(thatGrp)) return false;
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Returns false and leaves the list unchanged when the entity is already present according
        /// to Contains.
        /// </summary>
        public bool AddClipEntityItem(ClipEntity ce)
        {
            if(!_objects.Contains(ce))
            {
                _objects.Add(ce);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false when the entity is not in the list; otherwise removes its first occurrence
        /// and returns true.
        /// </summary>
        public bool RemoveClipEntityItem(ClipEntity ce)
        {
            if(_objects.Contains(ce))
            {
                _objects.Remove(ce);
                return true;
            };

            return false;
        }

        /// <summary>
        /// Uses the same duplicate rule as AddClipEntityItem, applied to groups that share the one
        /// item list.
        /// </summary>
        public bool AddGroupItem(ClipEntityGroup grp)
        {
            if(!_objects.Contains(grp))
            {
                _objects.Add(grp);
                return true;
            }

            return false;
        }

        public bool RemoveGroupItem(ClipEntityGroup grp)
        {
            if(_objects.Contains(grp))
            {
                _objects.Remove(grp);
                return true;
            };

            return false;
        }

        #endregion File version info

        /// <summary>
        /// Returns a new array on each call, so callers cannot change the list through it.
        /// IsEquivalent reads this property repeatedly inside its loop.
        /// </summary>
        public object[] Items
        {
			get
			{
				return _objects.ToArray();
			}
        }

        #region serialization

        /// <summary>
        /// Writes into a fresh temp file first, so the target is only touched after the whole zip
        /// is written. The temp file and target path then go to
        /// FileUtils.SafeDeleteDestAndMoveToDest. Access or IO failures there come back as
        /// BowTieSerializationException carrying both paths.
        /// </summary>
        public void Serialize(string filename)
        {
            string userFileName = filename;
            string tempFilename = GetTempFilename(filename);
            
            // ZipStrings.CodePage is static, so this setting applies process-wide. ReadFromStream
            // sets the same value, so names and comments are decoded with the setting they were
            // written with.
            ICSharpCode.SharpZipLib.Zip.ZipStrings.CodePage = 850; // default is 437.

            using(FileStream fs = File.Open(tempFilename, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                using(XorStream xs = new XorStream(fs))
                {
                    using(ZipOutputStream outputStream = new ZipOutputStream(xs))
                    {
                        outputStream.Password = GetPassword();
                        outputStream.SetComment("BowTieXP Clip Entities File");
                        outputStream.SetLevel(9);
                        outputStream.UseZip64 = UseZip64.Off;

                        // The single entry is named after the target file with a .bts extension.
                        // It is marked encrypted so the password set above applies to it.
                        ZipEntry zeObjects = new ZipEntry(Path.GetFileNameWithoutExtension(userFileName) + ".bts");
                        zeObjects.Comment = "BowTieXP Clip Entities File";
                        zeObjects.DateTime = DateTime.Now;
                        zeObjects.IsCrypted = true;
                        outputStream.PutNextEntry(zeObjects);

                        // The XML is written as UTF-16 (Encoding.Unicode) straight into the zip
                        // entry. Finish completes the zip before the streams are closed.
                        using(XmlTextWriter writer = new XmlTextWriter(outputStream, Encoding.Unicode))
                        {
                            WriteToXml(writer);
                            writer.Flush();
                            outputStream.Finish();
                            fs.Flush();
                            writer.Close();
                        }

                        // Errors while closing are swallowed here; the enclosing using blocks
                        // dispose the same streams again.
                        try
                        {
                            fs?.Close();
                            xs?.Close();
                            outputStream?.Close(); 
                        }
                        catch{}
                    }
                }
            } //fs closes

            try
            {
                FileUtils.SafeDeleteDestAndMoveToDest(tempFilename, userFileName);
            }
            catch(UnauthorizedAccessException unauthorizedAccessEx)
            {
                throw new BowTieSerializationException("Unable to move temp file to target Clip Entities file, access denied? ", tempFilename, userFileName, unauthorizedAccessEx);
            }
            catch(System.IO.IOException ioEx)
            {
                throw new BowTieSerializationException("Unable to move temp file to target Clip Entities file, file in use? ", tempFilename, userFileName, ioEx);
            }
        }

        private string GetTempFilename(string originalFilename, int tempNumber)
        {
            return $"{originalFilename}.tmp.{tempNumber.ToString(System.Globalization.CultureInfo.InvariantCulture)}";
        }

        /// <summary>
        /// Picks the first free name in the target's directory of the form name.tmp.N, counting N
        /// up from 1. Example: if report.clip.tmp.1 exists and report.clip.tmp.2 does not, the
        /// result is report.clip.tmp.2 in that directory.
        /// </summary>
        private string GetTempFilename(string ceFilename)
        {
            string ceFileDir  = Path.GetDirectoryName(ceFilename);
            string ceFileNameOnly = Path.GetFileName(ceFilename);
            int tempCount = 1;
            string tempFilename = GetTempFilename(ceFileNameOnly, tempCount++);
            while(System.IO.File.Exists(System.IO.Path.Combine(ceFileDir, tempFilename))) tempFilename = GetTempFilename(ceFileNameOnly, tempCount++);
            return System.IO.Path.Combine(ceFileDir, tempFilename);
        }

        /// <summary>
        /// Opens the file read-only while still allowing other readers, and fills a new instance
        /// through ReadFromStream. Any exception raised while reading reaches the caller.
        /// </summary>
        public static ClipEntityFile Deserialize(string filename)
        {
            using (FileStream fs = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                ClipEntityFile result = new ClipEntityFile();
                result.ReadFromStream(fs);

                try
                {
                    fs.Close();
                }
                catch { }

                return result;
            }
        }

        /// <summary>
        /// Mirrors Serialize: XorStream first, then zip with the same password, then XML. Setting
        /// XmlResolver to null stops the reader from resolving external resources.
        /// </summary>
        private void ReadFromStream(System.IO.Stream str)
        {
            ICSharpCode.SharpZipLib.Zip.ZipStrings.CodePage = 850;  // default is 437.

            using(XorStream xs = new XorStream(str))
            {
                using(ZipInputStream inputStream = new ZipInputStream(xs))
                {
                    inputStream.Password = GetPassword();
                    // Only the first entry is read; any further entries in the archive are
                    // ignored.
                    inputStream.GetNextEntry();
                    
                    using(XmlTextReader reader = new XmlTextReader(inputStream))
                    {
                        reader.XmlResolver = null;
                        ReadFromXml(reader);
                    }

                    try
                    {
                        inputStream.CloseEntry();
                    }
                    catch { }
                    try
                    {
                        inputStream.Close();
                    }
                    catch { }
                }
            }
        }
        #endregion serialization
        #region serialization components

        private string GetPassword()
        {
            return ResourceUtility.GetPassword("ClipEntityFilePswd");
        }

        /// <summary>
        /// The layout is a ClipEntityFile root holding Version and ItemCount, then one Item per
        /// list entry. Each Item holds an ItemType tag followed by the entity or group XML, and
        /// ReadFromXml depends on this exact element order.
        /// </summary>
        private void WriteToXml(System.Xml.XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartDocument(true);
            xmlWriter.WriteStartElement("ClipEntityFile");
            // ToString(4) writes all four version parts, for example 1.0.1.0.
            xmlWriter.WriteElementString("Version",   _versionToSerializeWith.ToString(4));
            xmlWriter.WriteElementString("ItemCount", XmlConvert.ToString(_objects.Count));
            foreach(Object o in _objects)
            {
                xmlWriter.WriteStartElement("Item");
                if(o is ClipEntity)
                {
                    xmlWriter.WriteElementString("ItemType", "ClipEntity");
                    ClipEntity.WriteToXml(xmlWriter, (ClipEntity)o);
                }
                else if(o is ClipEntityGroup)
                {
                    xmlWriter.WriteElementString("ItemType", "ClipEntityGrouping");
                    ((ClipEntityGroup)o).WriteToXml(xmlWriter);
                }
                else
                {
                    throw new ApplicationException("Unkown item type - cannot serialize to clip entity file");
                }
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndDocument();
            xmlWriter.Flush();
        }

        /// <summary>
        /// Reads elements in the fixed order that WriteToXml produces, and passes the version read
        /// from the file to each item reader. The loop runs exactly ItemCount times, so a count
        /// that disagrees with the number of Item elements makes the next ReadStartElement or
        /// ReadEndElement throw.
        /// </summary>
        private void ReadFromXml(System.Xml.XmlReader reader)
        {
            reader.MoveToContent();

            reader.ReadStartElement("ClipEntityFile");
            string versionStr   = reader.ReadElementString("Version");
            Version readVersion = new Version(versionStr);
            int itemCount       = XmlConvert.ToInt32(reader.ReadElementString("ItemCount"));
            for(int i = 0; i < itemCount; i++)
            {
                reader.ReadStartElement("Item");
                string itemType = reader.ReadElementString("ItemType");
                if(itemType == "ClipEntity")
                {
                    ClipEntity ce = ClipEntity.ReadFromXml(reader, readVersion);
                    _objects.Add(ce);
                }
                else if(itemType == "ClipEntityGrouping")
                {
                    ClipEntityGroup grp = ClipEntityGroup.ReadFromXml(reader, readVersion);
                    _objects.Add(grp);
                }
                else
                {
                    throw new ApplicationException("Unkown item type found in clip entity file - cannot deserialize");
                }
                reader.ReadEndElement(); // read end element for the group or ClipEntityItem
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Produces plain XML bytes with no zip or XorStream layer, encoded with the StreamWriter's
        /// default encoding; TryCreateFromBytes reads this form. Any exception yields an empty
        /// array and false, after logging to the console.
        /// </summary>
        public bool TryToSerializedBytes(out byte[] bytes)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream())
                using (StreamWriter w = new StreamWriter(ms))
                using (XmlTextWriter writer = new XmlTextWriter(w))
                {
                    WriteToXml(writer);
                    writer.Flush();
                    // Rewinds the stream so the read copies the whole written content from the
                    // start.
                    ms.Position = 0;
                    long bytesCount = ms.Length;
                    bytes = new byte[bytesCount];
                    ms.Read(bytes, 0, Convert.ToInt32(bytesCount));
                }

                return true;
            }
            catch (Exception ex)
            {
                bytes = Array.Empty<byte>();
                Console.WriteLine("Error: Can not Serialize clip entity into a byte[], " + ex.Message + ", \n" + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Accepts the XML form produced by TryToSerializedBytes, not a saved file. On any failure,
        /// including a null array, file is set to null and the method returns false.
        /// </summary>
        public static bool TryCreateFromBytes(byte[] bytes, out ClipEntityFile file)
        {
            try
            {
                file = new ClipEntityFile();
                using (MemoryStream ms = new MemoryStream(bytes, 0, bytes.Length))
                using (XmlTextReader r = new XmlTextReader(ms))
                {
                    r.XmlResolver = null;
                    file.ReadFromXml(r);
                }
                return true;
            }
            catch (Exception ex)
            {
                file = null;
                Console.WriteLine("Error: Can not deserialize clip entity file from byte[], " + ex.Message + ", \n" + ex.StackTrace);
                return false;
            }
        }

        #endregion serialization components

        /// <summary>
        /// Lists the known file format versions. Only CurrentVersion is used here, for writing.
        /// </summary>
        internal class FileVersions
        {
            public FileVersions()
            {
            }

            public static readonly Version InitialVersion = new Version("1.0.0.0");
            public static readonly Version CurrentVersion = new Version("1.0.1.0");
        }
    }

#endregion ClipEntityFile
}
