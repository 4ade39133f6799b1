using System;
using System.Collections.Generic;
using System.Text;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// A Soob Matrix Value, which we use to serialize relationships in a Soob Matrix.
    /// </summary>
    [TypeDescription("Soob Matrix Value", "Soob Matrix Values", "SBMtx. Val.")]
    public class SoobValue : Entity
    {
        private Entity xEntity;
        private Entity yEntity;
        private SoobCategory category;
        private EntityList<DocumentLink> documentLinks;

        internal const string SoobValueTag = "#@SV:";
        private const string xFlag = "#@x:";
        private const string yFlag = "#@y:";
        private const string documentFlag = "#@l:";
        private const string categoryFlag = "#@c:";
        private const string descriptionFlag = "#@d:";
        private const string separator = ",";

        /// <summary>
        /// Initializes a new instance of the <see cref="SoobValue"/> class.
        /// </summary>
        public SoobValue(BowTieCaseFile b) : base(b)
        {
            documentLinks = new EntityList<DocumentLink>(this, true);
            // Category starts as the case file's null category rather than null, so Serialize and
            // the setter's handler calls always have an entity to work with.
            category = OwningBowTieCaseFile.SoobCategoryNullValue;
        }

        /// <summary>
        /// Gets or sets the X-value.
        /// </summary>
        [PropertyDescription("X", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Entity X
        {
            get
            { return xEntity; }

            set
            {
                AssertSetAllowed(GetType(), value);
                xEntity = value;
            }
        }

        /// <summary>
        /// Gets or sets the Y-value.
        /// </summary>
        [PropertyDescription("Y", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public Entity Y
        {
            get
            { return yEntity; }

            set
            {
                AssertSetAllowed(GetType(), value);
                yEntity = value;
            }
        }

        string description = "";

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        [PropertyDescription("Description", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
        public string Description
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

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        [PropertyDescription("Category", PropertyCategory.None)]
        [Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
        public SoobCategory Category
        {
            get
            {
                return category;
            }
            set
            {
                AssertSetAllowed(GetType(), value);
                // Assigning the current category again returns early, so no change or access
                // notifications are raised.
                if (value == category)
                {
                    return;
                }
                ValidateNewPropertyValue(value);
                category.NotifyBeforePropertyChanged(this, "Category");
                UnsubscribePropertiesChangedHandler(category);
                // A cell whose X and Y are the same entity lies on the diagonal and may not take a
                // category. This check only applies once both X and Y are set.
                if (xEntity != null && Y != null && xEntity == yEntity)
                {
                    throw new ApplicationException("Diagonal values must not be assigned a value");
                }
                category = value;
                SubscribePropertiesChangedHandler(category);
                category.NotifyAfterPropertyChanged(this, "Category");
            }
        }

        /// <summary>
        /// Gets or sets the document links.
        /// </summary>
        /// <value>The document links.</value>
        [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
        [CollectionType(true, typeof(DocumentLink))]
        public EntityList<DocumentLink> DocumentLinks
        {
            get
            {
                return documentLinks;
            }
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <returns>An array containing validation errors.</returns>
        public override ValidationError[] Validate()
        {
            List<ValidationError> errors = new List<ValidationError>();
            ValidationError error = null;

            // The packed string starts with this tag, so a description may not contain it.
            // Otherwise the tag would also appear inside the packed text.
            if (Description.IndexOf(SoobValue.SoobValueTag) >= 0)
            {
                error =
                    new ValidationError("Description",
                        GetPropertyDescription("Description") + " " + LocalizedStrings.SoobValue_MayNotContainText + " " + SoobValueTag);
                errors.Add(error);
            }

            return errors.ToArray();
        }

        /// <summary>
        /// Gets the formatted text.
        /// </summary>
        /// <value>The formatted text.</value>
        public override string Text
        {
            get
            {
                return description;
            }
        }

        /// <summary>
        /// Should never be called.
        /// </summary>
        /// <returns></returns>
        public override AbstractListViewColumn[] CreateColumnHeaders()
        {
            throw new ApplicationException("CreateColumnHeaders Should never be called on a SoobValue.");
        }

        /// <summary>
        /// Should never be called.
        /// </summary>
        /// <returns></returns>
        public override AbstractListViewItem CreateListViewItem()
        {
            throw new ApplicationException("CreateListViewItem Should never be called on a LookupTable.");
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        protected override bool IsImportMatch(Entity dst)
        {
            // A SoobValue is never treated as matching an existing entity during import.
            return false;
        }

        /// <summary>
        /// Serializes this instance to the specified writer.
        /// </summary>
        internal override void Serialize(BowTieXmlWriter writer)
        {
            // The element order written here must match the order read in ReadFields.
            writer.BeginElement("SoobValue");
            base.Serialize(writer);
            writer.WriteValue("Description", Description);
            writer.WriteLink("X", X);
            writer.WriteLink("Y", Y);
            writer.WriteLink("CategoryLink", Category);
            writer.WriteNonEmptyList(DocumentLinks, "DocumentLinks");
            writer.EndElement();
        }

        /// <summary>
        /// De-serializes this instance from the specified reader.
        /// </summary>
        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("SoobValue");
            base.Deserialize(reader);
            Description = reader.ReadStringElement("Description");
            // X and Y are read before Category so that the diagonal check in the Category setter
            // sees both of them.
            X = reader.ReadLinkedEntity("X", null);
            Y = reader.ReadLinkedEntity("Y", null);
            Category = (SoobCategory)reader.ReadLinkedEntity("CategoryLink", typeof(SoobCategory));
            reader.ReadEntityReferences(DocumentLinks, "DocumentLinks");
            reader.EndElement();
        }

        /// <summary>
        /// Records the serialization of the instance into a formatted string, for use in the analysis table.
        /// </summary>
        /// <returns></returns>
        internal string Serialize()
        {
            // Builds the packed string in the fixed order tag, x, y, category, links, description,
            // which Deserialize depends on. For example, X id 5, Y id 7, category id 3, links 10
            // and 11 and description "abc" give "#@SV:#@x:5#@y:7#@c:3#@l:10,11#@d:abc". With no
            // links, "#@l:" is directly followed by "#@d:".
            StringBuilder s = new StringBuilder("");
            //Add the flag first.
            s.Append(SoobValueTag);
            // Both ends of the relationship are required because their ids are written into the
            // string.
            if (X == null || Y == null)
                throw new ApplicationException("ERROR! X and Y values cannot be null when serializing!");
            //Add the x flag
            s.Append(xFlag);
            //Add the unique id of our x value.
            s.Append(X.UniqueID.ToString());
            //Add the y flag
            s.Append(yFlag);
            //Add the unique id of our y value.
            s.Append(Y.UniqueID.ToString());
            //Add the category flag
            s.Append(categoryFlag);
            //Add the unique id of our category.
            s.Append(Category.UniqueID.ToString());
            //Add the document Flag
            s.Append(documentFlag);
            //Add in our links
            for (int i = 0; i < DocumentLinks.Count; i++)
            {
                //Add this DocumentLink's uniqueID
                s.Append(DocumentLinks[i].UniqueID.ToString());
                //Add the separator.
                if (i < DocumentLinks.Count - 1) s.Append(separator);
            }
            //Add the description flag
            s.Append(descriptionFlag);
            //Add the description text.
            s.Append(Description);
            //Return the string
            return s.ToString();
        }

        /// <summary>
        /// De-serializes the string which contains all of the properties for this instance.
        /// </summary>
        internal void Deserialize(String data, XmlCaseReader reader)
        {
            // Each index is taken from the first occurrence of its flag, and the names are shifted
            // by one: yIndex holds the category flag's position, categoryFlagIndex the document
            // flag's and documentFlagIndex the description flag's. Each field runs from the end of
            // its flag to the start of the next flag.
            int xFlagIndex = -1;
            int xIndex = -1;

            int yFlagIndex = -1;
            int yIndex = -1;

            int categoryFlagIndex = -1;
            int documentFlagIndex = -1;

            //Find our flag indices.
            xFlagIndex = data.IndexOf(SoobValueTag);
            xIndex = data.IndexOf(xFlag);

            yFlagIndex = data.IndexOf(yFlag);
            yIndex = data.IndexOf(categoryFlag);

            categoryFlagIndex = data.IndexOf(documentFlag);

            documentFlagIndex = data.IndexOf(descriptionFlag);

            //If any of the indices did not get found, throw an application exception.
            if ((xFlagIndex != 0) ||
                (xIndex <= 0) ||
                (yFlagIndex <= 0) ||
                (yIndex <= 0) ||
                (categoryFlagIndex <= 0) ||
                (documentFlagIndex <= 0))
            {
                // Only presence is checked here, and the string must also start with the tag. If
                // the flags are out of order, a computed length goes negative and Substring throws
                // instead. A non-numeric id makes Convert.ToInt32 throw.
                throw new ApplicationException("Wrong input format for SoobValue deserialization!");
            }

            //Making a temporary string variable to hold our substrings.
            string tmp = "";
            int length = 0;
            int start = 0;

            //First, let's extract out our x-value.
            length = yFlagIndex - xIndex - xFlag.Length;  //Length
            //Calculates the start
            start = xIndex + xFlag.Length; //Starting
            //Extracts out our substring.
            tmp = data.Substring(start, length);
            //Finds our x entity in the case file
            X = reader.GetEntity(Convert.ToInt32(tmp));

            //Let's extract out our y-value.
            tmp = "";
            length = yIndex - yFlagIndex - yFlag.Length;  //Length
                                                          //Calculates the start
            start = yFlagIndex + yFlag.Length; //Starting
                                               //Extracts out our substring.
            tmp = data.Substring(start, length);
            //Finds our y entity in the case file.
            Y = reader.GetEntity(Convert.ToInt32(tmp));

            //Let's extract out our category
            length = categoryFlagIndex - yIndex - categoryFlag.Length;  //Length
                                                                        //Calculates the start
            start = yIndex + categoryFlag.Length; //Starting
                                                  //Extracts out our substring.
            tmp = data.Substring(start, length);
            //Finds our category in the case file.
            Category = (SoobCategory)reader.GetEntity(Convert.ToInt32(tmp));

            //Let's extract out our documents
            length = documentFlagIndex - categoryFlagIndex - documentFlag.Length;  //Length
                                                                                   //Calculates the start
            start = categoryFlagIndex + documentFlag.Length; //Starting
                                                             //Extracts out our substring.
            tmp = data.Substring(start, length);
            // An empty field means the value had no document links.
            if (tmp.Length > 0)
            {
                //Splits our string to extract all of our unique id's.
                String[] tmp2 = tmp.Split(separator.ToCharArray());
                //Add the new DocumentLinks.
                foreach (String s in tmp2)
                {
                    // Empty pieces, such as those left by a doubled or trailing comma, are
                    // skipped.
                    if (s.Length > 0)
                    {
                        DocumentLinks.Add((DocumentLink)reader.GetEntity(Convert.ToInt32(s)));
                    }
                }
            }

            //Extract out our description.
            Description = data.Substring(documentFlagIndex + descriptionFlag.Length);

        }

    }
}
