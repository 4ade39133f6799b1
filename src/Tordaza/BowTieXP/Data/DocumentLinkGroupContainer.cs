using System;
using System.ComponentModel;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Notifications;

using System.Windows.Forms;

namespace Tordaza.BowTieXP.Data
{
	[TypeDescription("Document Link Group Container", "Document Link Group Containers", "DocLnk. Grp. cont.")]
	public class DocumentLinkGroupContainer : ContainerEntity, ICanSetReadOnly
	{
		//===============================================
		// Constructors
		//===============================================
		public DocumentLinkGroupContainer(BowTieCaseFile bowtieCaseFile)
			: base(bowtieCaseFile)
		{
			subDocumentLinkGroups = new EntityList<DocumentLinkGroup>(this, false);
		}

		//==============================================
		// Editable members
		//==============================================
		// The Document Link Group List
		private EntityList<DocumentLinkGroup> subDocumentLinkGroups;
        [CollectionType(typeof(DocumentLinkGroup))]
		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		public EntityList<DocumentLinkGroup> DocumentLinkGroups
		{
			get { return subDocumentLinkGroups; }
		}

		//==============================================
		// All document links of all groups in this
		// container.
		//==============================================
		public IEnumerable<DocumentLink> AllRecursiveDocumentLinks
		{
			get
			{
				// This is evaluated lazily, so groups or links added later show up on the next
				// enumeration. With no groups it yields nothing.
				return DocumentLinkGroups.SelectMany(group => group.RecursiveDocumentLinks);
			}
		}

		//==============================================
		// Text
		//==============================================
		// Text for this object
		public override string Text
		{
			// The text is the plural type name from the case file, not stored data, so it follows
			// the case file's terminology.
			get { return OwningBowTieCaseFile.GetPluralTypeDescription(typeof(DocumentLinkGroup)); }
		}

		// What image do we want to see for the container
		public override Entity.ImageIndex TreeViewImageIndex
		{
			get { return Entity.ImageIndex.BallPurple; }
		}

		// What type of headings will we want to see in the list view.
		public override AbstractListViewColumn[] CreateColumnHeaders()
		{
			// Containers are not shown as list view rows, so calling this is treated as an error.
			throw new ApplicationException("CreateColumnHeaders Should never be called on a container.");
		}

		public override AbstractListViewItem CreateListViewItem()
		{
			throw new ApplicationException("CreateListViewItem Should never be called on a container.");
		}

		// XML serialization
		internal override void Serialize(BowTieXmlWriter writer)
		{
			// Save all the data from this object to an Xml file
			writer.BeginElement("DocumentLinkGroupContainer");
			base.Serialize(writer);

			// Save the groups.
			writer.WriteEntityList(DocumentLinkGroups, "DocumentLinkGroups");

			// That's all
			writer.EndElement();
		}

		/// <summary>
		/// Converts an old reference document container. All old groups end up inside one new
		/// group, and each old group becomes a DocumentLink whose child links are its documents.
		/// </summary>
		internal void ReadReferenceDocumentGroups(XmlCaseReader reader)
		{
			reader.Reader.ReadStartElement("ReferenceDocumentGroupContainer");

			// we need this here for backwards compatibility
			reader.MoveToContentElement();

			if (reader.Reader.Name == "ReferenceDocumentGroups")
			{
				//=======================================================
				// Deserialize - an XmlCaseReader is passed that can be
				// used to restore the objects saved state.
				// It follows these same conventions.
				// IMPORTANT:  If all things in this entity are read then
				// when finished you must call
				// 'reader.Reader.ReadEndElement();'
				// if you do not empty elements (i.e. <Element /> will not 
				// generate an error.  But for data elements that contain 
				// Xml (i.e. <Element a="1" b="2">Data</Element>) you MUST
				// call 'reader.Reader.ReadEndElement();'
				//=======================================================
				int count = XmlConvert.ToInt32(reader.Reader.GetAttribute("Count"));
				// The Count attribute must be present and an integer, because XmlConvert.ToInt32
				// throws otherwise.
				reader.Reader.MoveToElement();
				reader.Reader.ReadStartElement("ReferenceDocumentGroups");
				// With a count of 0, no group is created or added.
				if (count > 0)
				{
					DocumentLinkGroup group = new DocumentLinkGroup(reader.caseFile);
					group.Name = "Reference Documents Group";
					for (int groupIndex = 0; groupIndex < count; groupIndex++)
					{
						reader.Reader.ReadStartElement("ReferenceDocumentGroup");
                        DocumentLink documentLink = new DocumentLink(reader.CaseFile);
						documentLink.Name = reader.ReadStringElement("Description");
						reader.MoveToContentElement();

						// Deserialize our list of docuements
                        if (reader.Reader.Name == "ReferenceDocuments")
						{
							int c = XmlConvert.ToInt32(reader.Reader.GetAttribute("Count"));
							reader.Reader.MoveToElement();
							reader.Reader.ReadStartElement("ReferenceDocuments");
							if (c > 0)
							{
								for (int i = 0; i < c; i++)
								{
									reader.Reader.ReadStartElement("ReferenceDocument");
									DocumentLink document = new DocumentLink(reader.CaseFile);
									// The old ID is kept as LegacyUniqueId and is also reused as
									// the UniqueID.
									document.LegacyUniqueId = reader.ReadOptionalInt("ID");
									document.UniqueID = document.LegacyUniqueId;
									document.Name = reader.ReadStringElement("Code");
									document.Description = reader.ReadStringElement("Title");
									document.Location = reader.ReadStringElement("Url");
									reader.Reader.ReadEndElement();

									// The document is registered with the reader and finalized
									// before it joins its parent link.
									reader.AddEntity(document);
									document.FinalizeDeserialization();
									documentLink.DocumentLinks.Add(document);
								}
								// This closes ReferenceDocuments. The next two ReadEndElement
								// calls close the group, then the ReferenceDocumentGroups list.
								reader.Reader.ReadEndElement();
							}
						}
						reader.Reader.ReadEndElement();
						documentLink.FinalizeDeserialization();
						group.DocumentLinks.Add(documentLink);
					}
					reader.Reader.ReadEndElement();

					// Now add this new item to the BowTieCaseFile's Child list...
					DocumentLinkGroups.Add(group);
				}
			}
			reader.Reader.ReadEndElement();
		}

		/// <summary>
		/// Converts an old product container. Each product becomes a DocumentLink in one new group,
		/// and any documents nested under a product are skipped rather than converted.
		/// </summary>
		internal void ReadProducts(XmlCaseReader reader)
		{
			reader.BeginElement("ProductContainer");

			// Need these for backwards compatibility
			int id = reader.ReadOptionalInt("ID");
			if (reader.fileVersion >= FileVersion.UserDataAdded) UserData.Deserialize(reader);
			reader.MoveToContentElement();

			//---------------------------------------------------
			// Products are now Reference Documents with a
			// link to a single URL.  If we open an older file
			// we want to show the product documents in a
			// ReferenceDocument entity at the top level.
			//---------------------------------------------------
			if (reader.Reader.Name == "Products")
			{
				// Deserialize our list of products
				int c = XmlConvert.ToInt32(reader.Reader.GetAttribute("Count"));
				reader.Reader.MoveToElement();
				reader.BeginElement("Products");
				if (c > 0)
				{
					DocumentLinkGroup group = new DocumentLinkGroup(reader.caseFile);
					group.Name = "Products Group";
					for (int i = 0; i < c; i++)
					{
						reader.BeginElement("Product");
                        DocumentLink document = new DocumentLink(reader.CaseFile);
						document.UniqueID = reader.ReadOptionalInt("ID");
						if (reader.fileVersion >= FileVersion.UserDataAdded) document.UserData.Deserialize(reader);
						// For example, description "Valve" gives the name "(Product) Valve".
						document.Name = "(Product) " + reader.ReadStringElement("Description");

						// The nested list element was renamed at DocumentLinksRenamed, so the name
						// skipped depends on the file version.
						if (reader.fileVersion < FileVersion.DocumentLinksRenamed)
							reader.SkipElement("ReferenceDocuments"); // legacy
						else
							reader.SkipElement("DocumentLinks");

						reader.AddEntity(document);
						document.FinalizeDeserialization();
						group.DocumentLinks.Add(document);
						reader.Reader.ReadEndElement();
					}
					reader.Reader.ReadEndElement();

					// Now add this new item to the BowTieCaseFile's Child list...
					DocumentLinkGroups.Add(group);
				}
			}
			reader.EndElement();
		}

		//==========================================================
		// Older files hold a single document link container; its
		// links are placed in one default group.
		//==========================================================
		internal override void Deserialize(XmlCaseReader reader)
		{
			// Newer files hold a list of groups. Older ones hold a flat DocumentLinkContainer
			// whose links are wrapped in one new group.
			if (reader.fileVersion >= FileVersion.DocumentLinkGroupsAdded)
			{
				reader.BeginElement("DocumentLinkGroupContainer");
				base.Deserialize(reader);
				reader.ReadEntityList(DocumentLinkGroups, "DocumentLinkGroups");
				reader.EndElement();
			}
			else
			{
				reader.BeginElement("DocumentLinkContainer");
				base.Deserialize(reader);
				DocumentLinkGroup group = new DocumentLinkGroup(reader.caseFile);
				// The name is built from the localized "Default" plus the case file's term for a
				// single group.
				group.Name = LocalizedStrings.BowTieCaseFile_Default + " " + reader.caseFile.ToTerm("#DocumentLinkGroup@s#");
				reader.ReadEntityList(group.DocumentLinks, "DocumentLinks");
				DocumentLinkGroups.Add(group);
				reader.EndElement();
			}
		}
		/// <summary>
		/// Null is accepted. The tree node is only refreshed when the value actually changes.
		/// </summary>
		public void SetReadOnly(bool? value)
		{
			if (value != readOnlyOverride)
			{
				readOnlyOverride = value;
				OwningBowTieCaseFile.OnReadOnlyChanged(this, new EventArgs());
			}
		}

		public override bool AllowAddChildren
		{
			get
			{
				// Only a not-read-only state allows adding outright; otherwise the case file's
				// AllowAddDocumentLinkGroups setting decides.
				if (IsReadOnly == false)
					return true;
				else
					return OwningBowTieCaseFile.AllowAddDocumentLinkGroups;
			}
		}
	}
}
