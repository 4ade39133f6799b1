/*
 * Reads and writes the case file format: saving builds the XML tree, puts it as one
 * password-protected entry in a zip archive and passes that through a byte-transforming stream,
 * while loading undoes these layers after checking a four-byte header. Saving to a path writes a
 * uniquely named temp file first and then moves it over the target. Loading disables undo
 * tracking, reads the XML, resolves links and then runs clean-up passes on the result in a fixed
 * order. The rest of the class raises change events for entities that belong to the case file tree
 * and registers new subtrees in the type and child indexes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;

using ICSharpCode.SharpZipLib.Zip;
using Tordaza.BowTieXP.Data.Utilities;
using Tordaza.BowTieXP.Notifications;
using System.Linq;

namespace Tordaza.BowTieXP.Data
{
	public partial class BowTieCaseFile
	{
        /// <summary>
        /// Reads the registry of user data keys per entity type. Files older than PositionsAdded
        /// store only a key name, plus a default value from UserDataDefaultValuesAdded on; newer
        /// files store a full definition that is read even when its type is unknown, so the reader
        /// stays in step with the XML.
        /// </summary>
        private void ReadUserDataKeys(XmlCaseReader reader)
        {
            reader.BeginElement("UserDataKeyRegistry");

            int collectionCount = reader.ReadIntElement("Count");

            for (int i = 0; i < collectionCount; i++)
            {
                reader.BeginElement("UserDataKeyRegistryType");

                string typeFullName = reader.ReadStringElement("Type");
                // Files that name the type Location have their keys attached to BowTieGroup
                // instead.
                if (typeFullName == "Tordaza.BowTieXP.Data.Location")
                    typeFullName = "Tordaza.BowTieXP.Data.BowTieGroup";

                Type userDataType = BowTieCaseFile.AllEntityTypes.GetTypeByFullName(typeFullName);
                // An unknown type is only logged; its keys are still consumed below but not
                // registered.
                if (userDataType == null)
                {
                    Console.WriteLine("Did not find type for user data key definition - type was '{0}'", typeFullName);
                }

                int keyCount = reader.ReadIntElement("TypeKeyCount");
                for (int j = 0; j < keyCount; j++)
                {
                    if (reader.fileVersion < FileVersion.PositionsAdded)
                    {
                        string keyName = reader.ReadStringElement("KeyName");

                        string keyDefaultValue = "";
                        if (reader.fileVersion >= FileVersion.UserDataDefaultValuesAdded)
                            keyDefaultValue = reader.ReadStringElement("DefaultValue");

                        if (userDataType != null)
                        {
                            AddUserDataKey(userDataType, keyName, "", false, "");
                            if (keyDefaultValue != "")
                            {
                                SetUserDataKeySettings(userDataType, keyName, keyDefaultValue, "");
                            }
                        }
                    }
                    else
                    {
                        UserDataDefinition def = new UserDataDefinition(userDataType);
                        bool ok = def.ReadFromXml(reader);
                        if (userDataType != null)
                        {
                            // Keys already present are not added a second time, so a file that
                            // lists a key twice registers it once.
                            if (!UserDataKeyExists(def.Type, def.KeyName))
                            {
                                int key = AddUserDataKey(def, -1);
                            }
                        }
                    }
                }
                reader.EndElement();
            }

            reader.EndElement();
        }

		/// <summary>
		/// Consumes the ConnectionEntity element so the reader moves past it; none of the values
		/// read here are kept on the case file. From ConnectionEntityRemoved on the whole element
		/// is skipped in one step.
		/// </summary>
		private void ReadConnectionEntity(XmlCaseReader reader)
		{
			if (reader.fileVersion < FileVersion.ConnectionEntityRemoved)
			{
				var typeName = "ConnectionEntity";
				reader.MoveToContentElement();

				// If the next content element has another name, nothing is consumed and the
				// caller's reading goes on from the same position.
				if (reader.Reader.Name == typeName)
				{
					reader.BeginElement(typeName);

					// connection ID
                    int connectionEntityId = reader.ReadOptionalInt("ID");
                    if (reader.fileVersion >= FileVersion.UserDataCollectionsAdded)
                        reader.SkipElement("UserDataCollection");

					string selectedListGuidsString = reader.ReadStringElement("SelectedListGuids");

					reader.SkipElement("Connection");

					reader.BeginElement("ListEntities");

					int collectionCount = reader.ReadIntElement("Count");
					for (int i = 0; i < collectionCount; i++)
					{
						reader.BeginElement("SPListEntity");

						// list entity ID
                        int entId = reader.ReadOptionalInt("ID");
                        if (reader.fileVersion >= FileVersion.UserDataCollectionsAdded)
                            reader.SkipElement("UserDataCollection");
						DateTime lastSynchronized = reader.ReadDateTimeElement("LastSynchronized");

                        // The nested List element is opened and its known children skipped one by
                        // one before it is closed again.
                        reader.BeginElement("List");
                        reader.SkipElement("ListInfo");
                        reader.SkipElement("Columns");
                        reader.SkipElement("List");
                        reader.SkipElement("Lookups");
                        reader.SkipElement("Items");
                        reader.SkipElement("SPListItemEntities");
                        reader.EndElement();

						reader.EndElement();
					}

					reader.EndElement();
					reader.EndElement();
				}
			}
			else
			{
				reader.SkipElement("ConnectionEntity");
			}
		}

        /// <summary>
        /// Makes sure the plugin context is set up before the password resource is looked up;
        /// saving and loading both use this password for the zip entry.
        /// </summary>
        private static string GetCaseFilePassword()
        {
            EnsurePluginContext();

			return ResourceUtility.GetPassword("BowTieCaseFilePswd");
		}

		private string BuildTempFileName(string fileName, int tempId)
		{
			return fileName + ".tmp." + tempId.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Tries suffixes from 1 upward until no file of that name exists in the target's
		/// directory. For example, with "case.btf" and "case.btf.tmp.1" already present, the result
		/// is "case.btf.tmp.2" in the same directory.
		/// </summary>
		private string GetUniqueTempFileName(string fileName)
		{
			string directory = Path.GetDirectoryName(fileName);
			string nameOnly = Path.GetFileName(fileName);

			int tempId = 1;
			string tempFilename = BuildTempFileName(nameOnly, tempId++);
			while (File.Exists(Path.Combine(directory, tempFilename)))
				tempFilename = BuildTempFileName(nameOnly, tempId++);

			return Path.Combine(directory, tempFilename);
		}

        /// <summary>
        /// Writes the case file to the chosen stream.
        /// </summary>
        /// <param name="stream">The stream to write to.</param>
        public void Serialize(Stream stream)
        {
            WriteZippedXml(stream);
        }

        /// <summary>
        /// Writes the case file to the chosen file.
        /// </summary>
        /// <param name="filename">The name of the file to write to.</param>
        public void Serialize(string filename)
        {
            Serialize(filename, true);
        }

        /// <summary>
        /// Serializes the bow tie case file
        /// </summary>
        /// <param name="updateLastKnownPath">
        /// If true, the "last known path" is updated to filename.
        /// </param>
        public void Serialize(string filename, bool updateLastKnownPath)
        {
            Serialize(filename, updateLastKnownPath, null);
        }

        /// <summary>
        /// Serializes the bow tie case file
        /// </summary>
        /// <param name="updateLastKnownPath">
        /// If true, the "last known path" is updated to filename.
        /// </param>
        public void Serialize(string filename, bool updateLastKnownPath, Mutex mutex)
        {
            // The temp file sits in the same directory as the target, so the later move stays on
            // the same volume and the target is only replaced once the whole file has been
            // written.
            string desiredFilename = filename;
            string tempFilename = GetUniqueTempFileName(filename);

            Stream stream = null;
            try
            {
                stream = File.Open(tempFilename, FileMode.Create, FileAccess.Write, FileShare.None);
                WriteZippedXml(stream);
                stream.Flush();
            }
            finally
            {
                // The stream is closed before the move so the temp file is no longer held open
                // when it is renamed.
                if (stream != null)
                    stream.Close();
            }

            try
            {
                // The last known path and the remote name and location change only after the move
                // succeeds; an access or I/O failure is rethrown with both file names attached.
                FileUtils.SafeDeleteDestAndMoveToDest(tempFilename, desiredFilename, mutex);

                if (updateLastKnownPath)
                {
                    this.lastKnownPath = desiredFilename;
                    this.RemoteLocation = "";
                    this.RemoteName = "";
                }
            }
            catch (UnauthorizedAccessException exception)
            {
                throw new BowTieSerializationException(
                    "Unable to move temp file to target file, access denied? ",
                    tempFilename, desiredFilename, exception);
            }
            catch (System.IO.IOException exception)
            {
                throw new BowTieSerializationException(
                    "Unable to move temp file to target file, file in use? ",
                    tempFilename, desiredFilename, exception);
            }
        }

        /// <summary>
        /// Serialize helper for writing as XML directly to a file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public void SerializeAsXml(string filename)
        {
            Stream stream = null;
            try
            {
                stream = File.Open(filename, FileMode.Create, FileAccess.Write, FileShare.None);

                WriteXmlContent(stream);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }

        /// <summary>
        /// Layers the streams: the XML writer writes into the zip stream, which writes through the
        /// XorStream into the target. Zip64 is turned off and one encrypted entry holds the whole
        /// XML.
        /// </summary>
        private void WriteZippedXml(Stream stream, bool leaveOpen = false)
        {
            XorStream sa = new XorStream(stream);
            // This static code page is set the same way when reading, so entry names and comments
            // are encoded and decoded alike.
            ZipStrings.CodePage = 850;
            ZipOutputStream sos = new ZipOutputStream(sa);
            sos.Password = GetCaseFilePassword();
            sos.SetComment("BowTieXP Case File");
            sos.SetLevel(9);
            sos.UseZip64 = ICSharpCode.SharpZipLib.Zip.UseZip64.Off;

            ZipEntry entry = new ZipEntry("bowtiecasefile.xml");
            entry.Comment = "BowTieXP Case File";
            entry.DateTime = DateTime.Now;
            entry.IsCrypted = true;
            sos.PutNextEntry(entry);

            WriteXmlContent(sos, leaveOpen);
            // Finish completes the archive, including the central directory, so the target holds a
            // whole zip before the caller flushes or closes it.
            sos.Finish();
        }

        private void WriteXmlContent(Stream stream, bool leaveOpen = false)
        {
            BowTieXmlWriter serializer = new BowTieXmlWriter(stream, leaveOpen);

            // Key existence assertions are switched off while writing, and the finally block
            // switches them back on even if writing throws.
            this.SkipUserdataKeyExistAsserts = true;
            try
            {
                WriteToXml(serializer);
                serializer.Finish();
            }
            finally
            {
                this.SkipUserdataKeyExistAsserts = false;
            }
        }

		/// <summary>
		/// Deserializes a BowTieCaseFile.
		/// </summary>
		public static BowTieCaseFile Deserialize(string filename)
		{
			// Opens the file read-only with read sharing, parses it and records the path as the
			// last known path while clearing the remote fields; a failure while closing the stream
			// is swallowed so it cannot hide the result or an earlier exception.
			Stream stream = null;
			BowTieCaseFile bowTieCaseFile = null;

			try
			{
				EnsurePluginContext();
				stream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
				bowTieCaseFile = Deserialize(stream);
				bowTieCaseFile.lastKnownPath = filename;
				bowTieCaseFile.RemoteLocation = "";
				bowTieCaseFile.RemoteName = "";
			}
			finally
			{
				try { if (stream != null) stream.Close(); }
				catch {};
			}

			return bowTieCaseFile;
		}

		/// <summary>
		/// Deserializes a BowTieCaseFile.
		/// </summary>
		public static BowTieCaseFile Deserialize(Stream stream)
		{
			// The header is peeked and the position reset, so the stream must support seeking. If
			// fewer than four bytes are read, the rest of the array stays zero, which matches
			// neither header and leads to FileNotRecognizedException.
			byte[] bytesHave = new byte[4];
			int lenHave = stream.Read(bytesHave, 0, bytesHave.Length);
			stream.Seek(0, SeekOrigin.Begin);

			Stream s = null;

			// These bytes are the standard local file header signature of a zip archive, so the
			// data is read without the byte transform.
			if ((bytesHave[0] == 'P') && (bytesHave[1] == 'K') && (bytesHave[2] == 3) && (bytesHave[3] == 4))
			{
				s = stream;
			}
			else if (bytesHave[0] == 0xAF && bytesHave[1] == 0xB4 && bytesHave[2] == 0xFC && bytesHave[3] == 0xFB)
			{
				// The other accepted header means the data passed through XorStream when it was
				// saved, so the same wrapper is put around the input.
				s = new XorStream(stream);
			}
			else
			{
				string msg = LocalizedStrings.BowTieCaseFile_FileHeaderNotRecognizedAreYouSureThisIsABowTieXP;
				throw new FileNotRecognizedException(msg);
			}

			EnsurePluginContext();
			ZipStrings.CodePage = 850;
			ZipInputStream stringInputStream = new ZipInputStream(s);
			stringInputStream.Password = GetCaseFilePassword();

			// Simply read the first entry in the zip file to get the contained xml file.
			ZipEntry entry = stringInputStream.GetNextEntry();

			BowTieCaseFile bowTieCaseFile = null;

			try
			{
                // Undo tracking stays off for the whole load, so building the model does not fill
                // the undo history; the finally block turns it back on even if parsing fails.
                CommandManager.Inst.DisableUndoTracking();

				bowTieCaseFile = new BowTieCaseFile();
				bowTieCaseFile.IsDeserializing = true;

                XmlCaseReader transfer;
                try
                {
                    // An XML error raised while the reader is being set up is reported as content
                    // that is not recognized as a case file.
                    transfer = new XmlCaseReader(stringInputStream, bowTieCaseFile);
                }
                catch (XmlException xe)
                {
                    throw new FileNotRecognizedException(LocalizedStrings.BowTieCaseFile_FileContentNotRecognizedAreYouSureThisIsABowTieXP, xe);
                }

                bowTieCaseFile.SkipUserdataKeyExistAsserts = true;
                bowTieCaseFile.DeserializeCaseFile(transfer);
                bowTieCaseFile.SkipUserdataKeyExistAsserts = false;

                // Links are resolved only after the whole document has been read, so a reference
                // to an entity that appears later in the XML can still be found.
                transfer.ResolvePendingLinks();

                // These two clean-up passes run while IsDeserializing is still true;
                // ExplodeQuestions and the recalculations that follow run after it has been
                // cleared.
                PropagateNullValueCodes(bowTieCaseFile);
                RemoveOrphanPerformances(bowTieCaseFile);

                bowTieCaseFile.IsDeserializing = false;

                ExplodeQuestions(bowTieCaseFile);

				bowTieCaseFile.CalculateOnlineStatus();
                bowTieCaseFile.RecalculateLopa();
			}
			finally
			{
                CommandManager.Inst.EnableUndoTracking();
            }

            stringInputStream.CloseEntry();

            return bowTieCaseFile;
		}

        /// <summary>
        /// Copies the code and description of the effectiveness null value onto the null value of
        /// each type in AllNullValueTypes, provided that null value has a code or a description.
        /// </summary>
        private static void PropagateNullValueCodes(BowTieCaseFile bowTieCaseFile)
        {
            var nullEffectivenessCode = bowTieCaseFile.EffectivenessNullValue.Code;
            var nullEffectivenessDesc = bowTieCaseFile.EffectivenessNullValue.Description;

            foreach (var type in AllNullValueTypes)
            {
                Entity nullValue = bowTieCaseFile.GetNullValueForType(type);

                if(nullValue is IHasCode)
                    ((IHasCode)nullValue).Code = nullEffectivenessCode;
                if(nullValue is IHasDescription)
                    ((IHasDescription)nullValue).Description = nullEffectivenessDesc;
            }
        }

        /// <summary>
        /// First drops invalid answers from every fill-out of every questionnaire in every audit,
        /// then converts the questions that are flagged for conversion.
        /// </summary>
        private static void ExplodeQuestions(BowTieCaseFile bowTieCaseFile)
        {
            foreach (var audit in bowTieCaseFile.Audits.Audits)
            {
                foreach (var questionnaire in audit.Questionnaires)
                {
                    foreach (var fillOut in questionnaire.FillOuts)
                        fillOut.CleanupInvalidAnswers();
                }
            }

            // The list is built before any Explode runs, so the set of questions is fixed;
            // only questions an older file marked for separate answers per linked element are
            // exploded, read-only ones excepted.
            var hazards = bowTieCaseFile.Audits.GetAllContainedOfType<Question>()
                                                .Where(i => !i.IsReadOnly && i.IsLegacyContextSensitiveQuestionToBeConverted)
                                                .ToList();

            foreach (var hazard in hazards)
            {
                var performances = hazard.Explode();
            }
        }

        /// <summary>
        /// Removals are collected first and applied after all loops end, so no collection changes
        /// while it is being enumerated. Read-only groups and hazards are left untouched.
        /// </summary>
        private static void RemoveOrphanPerformances(BowTieCaseFile bowTieCaseFile)
        {
            var groups = bowTieCaseFile.bowTieGroups.GetAllContainedOfType<BowTieGroup>();
            var performancesToRemove = new List<Performance>();

            foreach (var group in groups)
            {
                if(group.IsReadOnly)
                    continue;

                // For example, if a group holds org units A and B, a performance for org unit C is
                // removed, and so is one for A whose effectiveness is the null value.
                var orgUnitsInGroup = group.OrgUnits.ToArray();
                foreach (var hazard in group.Hazards)
                {
                    if(hazard.IsReadOnly)
                        continue;

                    var performances = hazard.GetAllContainedOfType<Performance>();
                    foreach (var performance in performances)
                    {
                        // Remove performances whose org unit is not part of the group or whose effectiveness is not set.
                        bool shouldBeDeleted = false;
                        if (Array.IndexOf(orgUnitsInGroup, performance.OrgUnit) < 0)
                            shouldBeDeleted = true;
                        else if (performance.Effectiveness.IsNullValue)
                            shouldBeDeleted = true;

                        if (shouldBeDeleted)
                            performancesToRemove.Add(performance);
                    }
                }
            }

            foreach (var performance in performancesToRemove)
            {
                performance.ParentCollection.Remove(performance);
            }
        }

        /// <summary>
        /// Occurs when [graphable entities expand collapse changed].
        /// </summary>
        public event EventHandler GraphableEntitiesExpandCollapseChanged
        {
            // The event is stored in a private delegate field so it can be raised from the methods
            // below.
            add { graphableEntitiesExpandCollapsed += value; }
            remove { graphableEntitiesExpandCollapsed -= value; }
        }

        void OnGraphableEntitiesExpandCollapseChanged(object sender, EventArgs e)
		{
            if (graphableEntitiesExpandCollapsed != null)
                graphableEntitiesExpandCollapsed(sender, e);
        }

        void OnGraphableEntitiesExpandCollapseChanged()
		{
            OnGraphableEntitiesExpandCollapseChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Suspensions nest: Begin, Begin, End leaves the count at 1 and raises nothing, and the
        /// last End brings it to 0 and raises the expand/collapse event once.
        /// </summary>
        internal void BeginGraphableSuspend()
		{
			graphableSuspendCount++;
		}

        internal void EndGraphableSuspend()
		{
			--graphableSuspendCount;
			if (graphableSuspendCount == 0)
				OnGraphableEntitiesExpandCollapseChanged();
		}

        /// <summary>
        /// Occurs when [entity added].
        /// </summary>
        public event EntityAddedEventHandler EntityAdded
        {
            add { entityAdded += value; }
            remove { entityAdded -= value; }
        }

        void OnEntityAdded(object sender, EntityAddedEventArgs e)
		{
            if (entityAdded != null)
                entityAdded(sender, e);
        }

        /// <summary>
        /// For a link collection, the event is raised only when the collection's owner is in the
        /// case file tree, and nothing is registered. For an owning collection, the added entity
        /// must be in the tree, and its whole subtree is registered in the indexes before the event
        /// is raised, so handlers can already find it.
        /// </summary>
        internal void OnEntityAdded(IBowTieList list, Entity entity)
		{
			if (Entity.IsLinkCollection(list))
			{
				if (!list.Owner.IsPartOfCaseFileTree)
					return;
			}
			else
			{
				if (!entity.IsPartOfCaseFileTree)
					return;

				RegisterEntityTree(entity);
			}

			OnEntityAdded(this, new EntityAddedEventArgs(list, entity));
		}

		/// <summary>
		/// Recurses only through non-linked child collections, so entities that are merely
		/// referenced are not registered again from here.
		/// </summary>
		private void RegisterEntityTree(Entity entity)
		{
			TypeIndex.AssumeEntityReferenceEntryForType(entity.GetType());
			ChildIndex.Register(entity);

			foreach (EntityChildCollectionInfo entityCollectionInfo in entity.GetNonLinkedChildCollectionInfos())
				foreach (Entity child in entityCollectionInfo.Collection)
					RegisterEntityTree(child);
		}

        /// <summary>
        /// Occurs when [entity inserted].
        /// </summary>
        public event EntityInsertedEventHandler EntityInserted
        {
            add { entityInserted += value; }
            remove { entityInserted -= value; }
        }

        void OnEntityInserted(object sender, EntityInsertedEventArgs e)
		{
			if (entityInserted != null)
				entityInserted(sender, e);
		}

        /// <summary>
        /// Applies the same tree-membership filter as OnEntityAdded but registers nothing in the
        /// indexes.
        /// </summary>
        internal void OnEntityInserted(IBowTieList list, Entity entity, int index)
		{
			if (Entity.IsLinkCollection(list))
			{
				if (!list.Owner.IsPartOfCaseFileTree)
					return;
			}
			else
			{
				if (!entity.IsPartOfCaseFileTree)
					return;
			}

			OnEntityInserted(this, new EntityInsertedEventArgs(list, entity, index));
		}

		/// <summary>
		/// Occurs when [entity deleted].
		/// </summary>
		public event EntityDeletedEventHandler EntityDeleted
		{
			add { entityDeleted += value; }
			remove { entityDeleted -= value; }
		}

		void OnEntityDeleted2(object sender, EntityDeletedEventArgs e)
		{
			if (entityDeleted != null)
				entityDeleted(sender, e);
		}

        /// <summary>
        /// For an owning collection, DeleteChildren runs before the event is raised; for a link
        /// collection only the owner's tree membership is checked.
        /// </summary>
        internal void OnEntityDeleted2(IBowTieList collection, Entity entity)
		{
			if (Entity.IsLinkCollection(collection))
			{
				if (!collection.Owner.IsPartOfCaseFileTree)
					return;
			}
			else
			{
				if (!entity.IsPartOfCaseFileTree)
					return;

				DeleteChildren(entity);
			}

			OnEntityDeleted2(this, new EntityDeletedEventArgs(collection, entity));
		}
	}
}
