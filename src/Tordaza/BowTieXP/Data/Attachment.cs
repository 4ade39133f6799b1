/*
 * Holds a file attached to a case file: its bytes, name, description, report flag and an MD5 hash
 * and UTC modified time, both recomputed whenever Data is assigned. Files come in through
 * AddAttachmentFromFilePath, which checks the list and file, creates the attachment, and calls
 * LoadAttachmentDataFromLocalPath to read bytes and name; both check the extension against the
 * deny list and the case file's whitelist. Serialize and Deserialize write and read the same
 * elements in the same order. During Deserialize the isLoading flag stops the Data setter from
 * overwriting the hash and modified time just read from the file.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    [TypeDescription("Attachment", "Attachments", "Att.")]
    public partial class Attachment : Entity, IHasDescription
    {
        /// <summary>
        /// Shown as the attachment's name in lists and text (see Text and CreateColumnHeaders);
        /// Validate rejects it when empty.
        /// </summary>
        private String description = "";

        /// <summary>
        /// Lowercase hex MD5 of data, or empty when data is empty; kept in step with data by
        /// UpdateHash.
        /// </summary>
        private String hash = "";

        private bool isReport = false;

        private DateTime modified = DateTime.MinValue;

        private byte[] data = new byte[0];

        private String fileName = "";

        /// <summary>
        /// Set only around reading Data in Deserialize, so that UpdateHash and UpdateModified leave
        /// the loaded values alone.
        /// </summary>
        private bool isLoading = false;

        public Attachment(BowTieCaseFile btf) : base(btf)
        {
        }

        /// <summary>
        /// Extensions always refused by IsAllowedAttachmentFileType, whatever the whitelist says;
        /// entries include the leading dot to match Path.GetExtension.
        /// </summary>
        public static readonly String[] deny = new[] { ".bat", ".bin", ".cmd", ".com", ".cpl", ".csx", ".exe", ".gadget", ".inf", ".ins", ".inx", ".isu", ".job", ".msc", ".msi", ".msp", ".mst", ".paf", ".pif", ".ps1", ".reg", ".rgs", ".sct", ".shb", ".shs", ".vb", ".vbe", ".vbs", ".vbscript", ".ws", ".wsf", ".btf", };

        [PropertyDescription("Name", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
        public String Description
        {
            get
            {
                return description;
            }
            set
            {
                EnsureWritable();
                description = value;
            }
        }

        [PropertyDescription("Hash", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public String Hash
        {
            get
            {
                return hash;
            }
            set
            {
                EnsureWritable();
                hash = value;
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("IsReport", PropertyCategory.None)]
        public bool IsReport
        {
            get
            {
                return isReport;
            }
            set
            {
                EnsureWritable();
                isReport = value;
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        [PropertyDescription("Last Modified", PropertyCategory.None)]
        public DateTime Modified
        {
            get
            {
                return modified;
            }
            set
            {
                EnsureWritable();
                modified = value;
            }
        }

        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
        [PropertyDescription("File", PropertyCategory.None)]
        public byte[] Data
        {
            get
            {
                return data;
            }
            set
            {
                // Assigning empty bytes over empty bytes is a no-op, so it skips EnsureWritable
                // and keeps the existing hash and modified time.
                if (value.Length == 0 && data.Length == 0)
                {
                    return;
                }
                EnsureWritable();
                data = value;
                // Hash first, then modified time; both setters call EnsureWritable again and both
                // steps are skipped while loading or cloning.
                UpdateHash();
                UpdateModified();
            }
        }

        [PropertyDescription("FileName", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
        public String FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                EnsureWritable();
                fileName = value;
            }
        }

        public String Extension
        {
            get
            {
                if (String.IsNullOrEmpty(fileName))
                    return "";
                // Includes the dot and is lowercased, e.g. "Plan.PDF" gives ".pdf"; a name with no
                // extension gives "".
                return Path.GetExtension(fileName).ToLowerInvariant();
            }
        }

        public void UpdateHash()
        {
            if (isLoading)
                return;
            // While cloning, the hash copied from the source is kept rather than recomputed.
            if (CommandManager.Inst.InCloningOperation)
            {
                return;
            }
            if (data.Length == 0)
            {
                Hash = "";
                return;
            }
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                var hash = md5.ComputeHash(data);
                // BitConverter yields "AB-12-..." for the 16 digest bytes; removing dashes and
                // lowercasing gives a 32-character string like "ab12...".
                Hash = BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }

        private void UpdateModified()
        {
            if (isLoading)
            {
                return;
            }
            if (CommandManager.Inst.InCloningOperation)
                return;
            // Stored as UTC, so values are comparable across time zones.
            this.Modified = DateTime.Now.ToUniversalTime();
        }

        public override String Text
        {
            get
            {
                return this.Description;
            }
        }

        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            return new AbstractListViewColumn[]
            {
                new AbstractListViewColumn() { Text = GetPropertyDescription("Description") },
            };
        }

        public override ValidationError[] Validate()
        {
            if (String.IsNullOrEmpty(Description))
                return new ValidationError[] { new ValidationError("Description", LocalizedStrings.Validation_CannotBeEmpty) };

            return new ValidationError[0];
        }

        public override Entity.ImageIndex TreeViewImageIndex
        {
            get
            {
                return Tordaza.BowTieXP.Data.Entity.ImageIndex.TriangleDownBlue;
            }
        }

        /// <summary>
        /// With Description "Plan" and FileName "plan.pdf" this returns "[Plan](plan.pdf)"; with
        /// addDescription false it returns "[](plan.pdf)".
        /// </summary>
        public String GetMarkdownLink(bool addDescription)
        {
            var fileName = FileName;
            var description = addDescription ? this.Description : "";
            return $"[{description}]({fileName})";
        }

        public static bool IsAllowedAttachmentFileType(String filePath, String[] extensionWhiteList)
        {
            // Includes the leading dot, so whitelist entries must include it too, e.g. ".pdf" not
            // "pdf".
            var extension = Path.GetExtension(filePath);

            // The deny list wins: "run.EXE" is refused even if ".exe" is whitelisted, since the
            // comparison ignores case.
            if (deny.Any(s => String.Compare(s, extension, ignoreCase: true) == 0))
                return false;

            // A null whitelist means no restriction beyond the deny list.
            if (extensionWhiteList == null)
                return true;

            // An empty whitelist, unlike null, refuses every file.
            if (!extensionWhiteList.Any())
                return false;

            if (extensionWhiteList.Any(s => String.Compare(s, extension, ignoreCase: true) == 0))
                return true;

            return false;
        }

        public static void LoadAttachmentDataFromLocalPath(Attachment et, String filePath)
        {
            // Throws rather than returning false, so the caller must catch;
            // AddAttachmentFromFilePath turns the message into errMessage.
            if (!IsAllowedAttachmentFileType(filePath, et.OwningBowTieCaseFile.FileExtensionWhiteList))
                throw new ApplicationException("File can not be attached");

            // Data is assigned before FileName, so the hash and modified time are updated from the
            // new bytes.
            et.Data = File.ReadAllBytes(filePath);
            et.FileName = Path.GetFileName(filePath);
        }

        public delegate void RequestContentEventHandler(Object sender, RequestContentEventArgs args);
        public class RequestContentEventArgs : EventArgs
        {
            public RequestContentEventArgs()
            {
            }

            /// <summary>
            /// Defaults let a parameterless raise ask handlers to open the file with no temp path
            /// given.
            /// </summary>
            public Boolean StartFile { get; set; } = true;

            public String TempPath { get; set; } = "";
        }
        /// <summary>
        /// Static, so one subscription serves every attachment; handlers tell which one asked from
        /// the sender.
        /// </summary>
        public static event RequestContentEventHandler RequestContent;

        public void OnRequestContent()
        {
            OnRequestContent(new RequestContentEventArgs());
        }
        public void OnRequestContent(RequestContentEventArgs args)
        {
            // Copying to a local first means a handler removed on another thread between the null
            // check and the call cannot cause a null invocation.
            var evnt = RequestContent;
            if (evnt != null)
            {
                evnt(this, args);
            }
        }

        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("Attachment");
            // Base data is written before the attachment's own values; Deserialize reads in the
            // same order.
            base.Serialize(writer);

            writer.WriteValue("Description", Description);
            writer.WriteValue("Hash", Hash);
            writer.WriteValue("Data", Data);
            writer.WriteValue("FileName", FileName);
            writer.WriteValue("IsReport", IsReport);
            writer.WriteValue("Modified", Modified);

            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("Attachment");
            base.Deserialize(reader);

            // Files older than AttachmentFileName stored the description under "Name".
            if (reader.fileVersion < FileVersion.AttachmentFileName)
                Description = reader.ReadStringElement("Name");
            else
                Description = reader.ReadStringElement("Description");

            // The hash is read before Data so that, with isLoading set, the stored hash survives
            // the Data assignment.
            Hash = reader.ReadStringElement("Hash");
            isLoading = true;
            Data = reader.ReadBytesElement("Data");
            isLoading = false;

            // FileName exists only from AttachmentFileName on; older files keep the default "".
            if (reader.fileVersion >= FileVersion.AttachmentFileName)
                FileName = reader.ReadStringElement("FileName");

            // IsReport and Modified were added together, so both are read or both are skipped.
            if (reader.fileVersion >= FileVersion.AttachmentIsReport)
            {
                IsReport = reader.ReadBoolElement("IsReport");
                Modified = reader.ReadDateTimeElement("Modified");
            }

            reader.EndElement();
        }

        public static bool AddAttachmentFromFilePath(IBowTieList attachments, String filePath)
        {
            String tmp;
            return AddAttachmentFromFilePath(attachments, filePath, out tmp);
        }
        /// <summary>
        /// Returns false without a message for a null or empty path, a missing file, a null or
        /// read-only list, or a refused extension; errMessage is set only when loading the file
        /// throws.
        /// </summary>
        public static bool AddAttachmentFromFilePath(IBowTieList attachments, String filePath, out String errMessage)
        {
            errMessage = "";

            if (String.IsNullOrEmpty(filePath))
                return false;

            if (!File.Exists(filePath))
                return false;

            if (attachments == null)
                return false;

            if (attachments.IsReadOnly)
                return false;

            var owner = attachments.Owner;
            var owningBtf = owner.OwningBowTieCaseFile;

            // Checked here too so a refused file yields a plain false instead of an exception from
            // the load step.
            if (!IsAllowedAttachmentFileType(filePath, owningBtf.FileExtensionWhiteList))
                return false;

            var attachment = (Attachment)Activator.CreateInstance(typeof(Attachment), owningBtf);
            try
            {
                LoadAttachmentDataFromLocalPath(attachment, filePath);
            }
            catch (Exception exc)
            {
                errMessage = exc.Message;
                return false;
            }
            // The description is the file name without extension, e.g. "C:\docs\plan.pdf" gives
            // "plan", while FileName keeps "plan.pdf".
            attachment.Description = Path.GetFileNameWithoutExtension(filePath);

            // Added only after loading succeeded, so a failed read never leaves an empty
            // attachment in the list.
            attachments.Add(attachment);
            return true;
        }
    }
}
