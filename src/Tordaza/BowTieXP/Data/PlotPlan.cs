/*
 * Holds plot plans. PlotPlanContainer keeps the list of PlotPlan entities and is read-only
 * whenever the case file's lookup tables are. A PlotPlan stores a code, a name, an image as raw
 * bytes and a lowercase MD5 hex hash of those bytes. GetPlanAsDrawingImage decodes the local bytes
 * when there are any. When there are none but a hash is set, it raises the static
 * RequestLazyLoadImageFromServer event and decodes the stream a subscriber supplies.
 */
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.IO;

using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Notifications;
using System.Windows.Forms;
using System.Drawing;

namespace Tordaza.BowTieXP.Data
{
	[TypeDescription("Plot Plans", "Plot Plans", "PPns.")]
	public class PlotPlanContainer : ContainerEntity
	{
		public PlotPlanContainer(BowTieCaseFile owner)
            : base(owner)
        {
			m_PlotPlans = new EntityList<PlotPlan>(this, false);
		}

		private EntityList<PlotPlan> m_PlotPlans;
		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(typeof(PlotPlan))]
		public EntityList<PlotPlan> PlotPlans
		{
			get
			{
				return m_PlotPlans;
			}
		}

		internal Entity[] PlotPlanArray
		{
			get
			{
				Entity[] ameList = m_PlotPlans.ToArray();
				return ameList;
			}
		}
		
		internal override void Serialize(BowTieXmlWriter writer)
		{
			writer.BeginElement("PlotPlans");
			base.Serialize(writer);
			writer.WriteEntityList(this.PlotPlans, "Entries");
			writer.EndElement();
		}
		internal override void Deserialize(XmlCaseReader reader)
		{
			reader.BeginElement("PlotPlans");
			base.Deserialize(reader);
			reader.ReadEntityList(this.PlotPlans, "Entries");
			reader.EndElement();
		}
		/// <summary>
		/// With no owning case file the container is writable; otherwise it mirrors the lookup
		/// table container's read-only state.
		/// </summary>
		public override bool IsReadOnly
		{
			get
			{
				if(OwningBowTieCaseFile == null)
					return false;
				
				return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
			}
		}
	}

	[TypeDescription("Plot Plan", "Plot Plans", "PPl.")]
	public class PlotPlan : 
		Entity, 
		ISystemGroupMember,
		IHasCode,
		IHasDescription
	{
		public delegate void RequestLazyLoadImageFromSeverHandler(object sender, RequestLazyLoadImageFromSeverEventArgs args);
		/// <summary>
		/// A subscriber sets Stream to the image data; leaving it null or empty counts as a failed
		/// load.
		/// </summary>
		public class RequestLazyLoadImageFromSeverEventArgs
		{
			public RequestLazyLoadImageFromSeverEventArgs()
			{
			}
			private Stream m_Stream = null;
			public Stream Stream
			{
				get
				{
					return m_Stream;
				}
				set
				{
					m_Stream = value;
				}
			}			
		}


		public PlotPlan(BowTieCaseFile owner)
            : base(owner)
        {
			m_ImageAsBytes = new byte[0];
		}

		/// <summary>
		/// Static, so one subscriber serves every PlotPlan instance; with no subscriber, the lazy
		/// load returns null.
		/// </summary>
		public static event RequestLazyLoadImageFromSeverHandler RequestLazyLoadImageFromServer;
		/// <summary>
		/// 2 * 1024 * 1024 = 2,097,152 bytes. Validate reports only lengths strictly above this, so
		/// an image of exactly this size passes, and the setter itself does not reject large
		/// images.
		/// </summary>
		private const int MAX_IMAGE_LENGTH = 1024 * 1024 * 2; // 2Mb

		/// <summary>
		/// Counts failed lazy loads for this instance; once it reaches 3, GetImageViaLazyLoad stops
		/// raising the event. It is not serialized, and nothing here resets it.
		/// </summary>
		private int m_ExceptionCount = 0;

		/*************************************************************************
		 * Properties.
		 * 
		 *************************************************************************/
		private string m_Code = "";
		[PropertyDescription("Code", PropertyCategory.None)]
		[Searchable(UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true)]
		public string Code
		{
			get
			{
				return m_Code;
			}
			set
			{
				EnsureWritable();
				this.m_Code = value;
			}
		}		
		private string m_Description = "";
		[PropertyDescription("Name", PropertyCategory.None)]
		[Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		public string Description
		{
			get
			{
				return m_Description;
			}
			set
			{
				EnsureWritable();
				this.m_Description = value;
			}
		}		
		private string m_Hash = "";
		[PropertyDescription("Hash", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public string Hash
		{
			get
			{
				return m_Hash;
			}
			set
			{
				EnsureWritable();
				this.m_Hash = value;
			}
		}
		private byte [] m_ImageAsBytes = new byte[0];
		[PropertyDescription("Image", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public byte [] ImageBytes
		{
			get
			{
				return m_ImageAsBytes;
			}
			set
			{
				// Assigning empty bytes when none are stored does nothing: no write check, no
				// validation and no hash update.
				if(value.Length == 0 && m_ImageAsBytes.Length == 0)
					return;

				EnsureWritable();
				ValidateImageData(value);

				this.m_ImageAsBytes = value;

				// Create the Hash
				UpdateHash();
			}
		}
		public void UpdateHash()
		{
			// During a cloning operation the hash is left unchanged, even if the bytes have just
			// changed.
			if (CommandManager.Inst.InCloningOperation) return;
			
			if(m_ImageAsBytes.Length == 0)
			{
				this.Hash = "";
			}
			else
			{
				using (MD5 md5 = MD5.Create())
				{
					byte[] hash = md5.ComputeHash(m_ImageAsBytes);
					// BitConverter gives "0A-1B-..."; removing the dashes and lowering the case
					// gives a 32-character hex string for the 16-byte MD5 digest.
					this.Hash = BitConverter.ToString(hash).Replace("-", "").ToLower();
				}
			}
		}

		private void ValidateImageData(byte [] b)
		{
			// Checks are skipped while the case file is deserializing, and empty data is accepted
			// as clearing the image.
			if (OwningBowTieCaseFile.IsDeserializing)
			{
				return;
			}

			if(b.Length == 0)
			{
				return;
			}

			System.Drawing.Size drawingSize = System.Drawing.Size.Empty;
			using(Image image = ConvertToImage(b))
			{
				drawingSize = image.Size;
			}

			// A 0 x 0 result throws an ApplicationException. The stored bytes and hash stay as
			// they were, because the setter assigns only after this returns.
			if(drawingSize == System.Drawing.Size.Empty)
			{
				throw new System.ApplicationException("Not expected, image with no dimensions");
			}
		}
		private Image ConvertToImage(byte [] b)
		{
			ImageConverter converter = new ImageConverter();
			return (Image)converter.ConvertFrom(b);
		}

		public System.Drawing.Image GetPlanAsDrawingImage()
		{
			// Sources are tried in order: a null entity gives null, then stored bytes are decoded,
			// and only a plan with no bytes but a non-empty Hash falls through to the lazy load.
			if(IsNullValue)
				return null;

			if(ImageBytes.Length != 0)
			{
				return ConvertToImage(m_ImageAsBytes);
			}

			// Use another function that reads lazily in the data
			if(Hash.Length == 0)
				return null;

			return GetImageViaLazyLoad();
		}
		private System.Drawing.Image GetImageViaLazyLoad()
		{
			// Each of these guards returns null without counting a failure: no server set, no
			// subscriber, entity not in the case file tree, or three failures already.
			if(string.IsNullOrEmpty(OwningBowTieCaseFile.Server))
				return null;
			
			if(PlotPlan.RequestLazyLoadImageFromServer == null)
				return null;
				
			if(this.IsPartOfCaseFileTree == false)
				return null;

			if(m_ExceptionCount >= 3)
				return null;
				
			// Call listeners of this class
			RequestLazyLoadImageFromSeverEventArgs args = new RequestLazyLoadImageFromSeverEventArgs();
			// Raised synchronously, so any handler has filled args.Stream before this call
			// returns.
			PlotPlan.RequestLazyLoadImageFromServer(this, args);
			
			// If the image could not be downloaded then return
			if (args.Stream == null || args.Stream.Length == 0)
			{
				m_ExceptionCount++;
				return null;
			}
			
			// Got the image from the stream
			return Image.FromStream(args.Stream);
		}
		

		public override ValidationError[] Validate()
		{
			List<ValidationError> errors = new System.Collections.Generic.List<ValidationError>();

			if(Description == null || Description.Length == 0)
			{
                errors.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));
			}

			if(Code == null || Code.Length == 0)
			{
                errors.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));
			}

			if(m_ImageAsBytes != null && m_ImageAsBytes.Length > MAX_IMAGE_LENGTH)
			{				
				errors.Add(new ValidationError(this, "ImageBytes", LocalizedStrings.PlotPlan_ImageIsTooLargeMax2Mb));
			}
			
			return errors.ToArray();
		}

		public override string Text
		{
			get
			{
				return this.Code.Trim().Length > 0 ? (Code + " " + Description) : Description;
			}
		}
		public override AbstractListViewColumn[] CreateColumnHeaders()
		{
			AbstractListViewColumn [] ameColumns = new AbstractListViewColumn[2];		
			
			ameColumns[0] = new AbstractListViewColumn();
			ameColumns[0].Text = GetPropertyDescription("Code");
			
			ameColumns[1] = new AbstractListViewColumn();
			ameColumns[1].Text = GetPropertyDescription("Description");
						
            return ameColumns;
		}
		public override AbstractListViewItem CreateListViewItem()
		{
			AbstractListViewItem   ameListItem  = new AbstractListViewItem(Code);
			ameListItem.SubItems.Add(new AbstractListViewSubItem(Description));
			ameListItem.Tag = this;

            return ameListItem;
		}
		public override ImageIndex TreeViewImageIndex
		{
			get
			{
				return ImageIndex.SquareGreen;
			}
		}

		internal override void Serialize(BowTieXmlWriter writer)
		{
			writer.BeginElement("PlotPlan");
			base.Serialize(writer);

			writer.WriteValue("Description", Description);
			writer.WriteValue("Code", Code);
			writer.WriteValue("Hash", Hash);
			writer.WriteValue("ImageBytes", ImageBytes);
			writer.EndElement();
		}
		internal override void Deserialize(XmlCaseReader reader)
		{
			reader.BeginElement("PlotPlan");
			base.Deserialize(reader);

			this.Description = reader.ReadStringElement("Description");
			this.Code = reader.ReadStringElement("Code");
			this.Hash = reader.ReadStringElement("Hash");
			// Bytes go straight to the field, skipping the setter: no write check, no image
			// validation and no hash recomputation, so Hash keeps the value read just before.
			this.m_ImageAsBytes = reader.ReadBytesElement("ImageBytes");
			
			reader.EndElement();
		}
	}
}
