using System;
using System.Collections.Generic;
using System.Linq;

namespace Tordaza.BowTieXP.Data
{
    public partial class BowTieCaseFile
    {
        /// <summary>The diagram the file was last worked on in.</summary>
        public Diagrams LastUsedDiagram { get; set; }

        /// <summary>What the running licence allows in this file; the window sets it when the file becomes current.</summary>
        public LicenseEnum License
        {
            get { return license; }
            set { license = value; }
        }

        /// <summary>The file is saved in the format of this build from now on.</summary>
        public void SetFileVersionToLatest()
        {
            fileFormatVersion = FileVersion.Current2;
        }

        /// <summary>The properties that hold the null value, i.e. have no value assigned.</summary>
        public PropertyBackLink[] FindNoValueAssignedBackLinks(Entity nullValue)
        {
            return nullValue.PropertyBackLinks.Where(pbl => !pbl.IsOnClipboard).ToArray();
        }

        /// <summary>
        /// The link collections of the given item type that hold no link, one entry per owner
        /// (the back-link has the owner as parent and no child).
        /// </summary>
        public BackLink[] FindNoLinksAssignedBackLinks(Type itemType)
        {
            var result = new List<BackLink>();
            foreach (Entity container in GetTopLevelCollections())
                foreach (Entity owner in container.GetAllContainedOfType<Entity>())
                    foreach (EntityChildCollectionInfo info in owner.GetChildCollectionInfos())
                        if (info.IsLinkCollection && info.CollectionItemType == itemType && info.Collection != null && info.Collection.Count == 0)
                            result.Add(new BackLink(owner, null, info.Collection));
            return result.ToArray();
        }
    }
}
