/*
 * Imports rows from a spreadsheet, CSV, tab-delimited or XML file into a BowTieCaseFile, creating
 * entities of one mapped type per import. ImportFile opens the file into a DataTable, checks that
 * every mapped column exists, then hands the table to ImportRows. ImportRows does all its work
 * inside one CommandManager transaction. Rows fill entities through PopulateEntity. Mappings with
 * a key property build a path hierarchy under a temporary root entity, which can afterwards be
 * moved to the top level. Counters and the static CancelRequested flag are shared state that
 * listeners read whenever MessageReceived fires.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Data.UI;

namespace BowTieReports
{
	/// <summary>
	/// Each instance is bound to one case file. Its counters describe the most recent import and
	/// are reset at the start of every ImportRows call.
	/// </summary>
	internal sealed class ExternalFileImporter
	{
		/// <summary>
		/// Open-file dialog filter strings in pipe-separated "label|patterns" pairs; semicolons
		/// separate several patterns in one entry.
		/// </summary>
		public const string ExcelFileFilter = "Excel (*.xls, *.xlsx, *.xlsm)|*.xls;*.xlsx;*.xlsm|csv files(*.csv)|*.csv|Tab delimited files (*.txt)|*.txt|xml data (*.xml)|*.xml";
		public const string ScrapBookFileFilter = "Scrap book files (*.bts)|*.bts";

		/// <summary>
		/// Carries one status line to MessageReceived subscribers; an empty message is used as a
		/// progress tick so listeners can re-read the counters.
		/// </summary>
		public sealed class ImportMessageEventArgs : EventArgs
		{
			string _message = "";
			public ImportMessageEventArgs(string message)
			{
				_message = message;
			}

			public string Message
			{
				get
				{
					return _message;
				}
			}
		}
		public delegate void ImportMessageHandler(object sender, ImportMessageEventArgs e);

		/// <summary>
		/// Progress counters; CurrentRecord is 1-based while rows are processed and stays at the
		/// last row number once the loop ends.
		/// </summary>
		public int CurrentRecord { get; set; }
		public int TotalRecords { get; set; }
		public int RecordsAdded { get; set; }
		public int RecordsSkipped { get; set; }
		public int NofWarnings { get; set; }
		public int NofEntitiesToMove { get; set; }
		public int NofEntitiesMoved { get; set; }
		/// <summary>
		/// Static, so a cancel request is seen by every importer instance; ImportFile clears it,
		/// while a direct ImportRows call does not, so a stale true cancels that call before its
		/// first row.
		/// </summary>
		public static bool CancelRequested;
		BowTieCaseFile _caseFile;

		public event ImportMessageHandler MessageReceived;
		/// <summary>
		/// Raises MessageReceived only when someone is subscribed, so status reporting costs
		/// nothing without listeners.
		/// </summary>
		private void HandleImportStatus(string status)
		{
			if (MessageReceived != null)
			{
				ImportMessageEventArgs e = new ImportMessageEventArgs(status);
				MessageReceived(this, e);
			}
		}
		public ExternalFileImporter(BowTieCaseFile caseFile)
		{
			_caseFile = caseFile;
		}

		/// <summary>
		/// Resets the counters to their idle values; -1 for CurrentRecord and NofEntitiesToMove
		/// marks "not started" and "nothing to move" as distinct from zero.
		/// </summary>
		private void Init()
		{
			Init(-1, 0, 0, 0, 0, -1, 0);
		}

		private void Init(int currentRecord, int totalRecords, int recordsAdded, int recordsSkipped, int nofWarnings, int nofEntitiesToMove, int nofEntitiesMoved)
		{
			CurrentRecord = currentRecord;
			TotalRecords = totalRecords;
			RecordsAdded = recordsAdded;
			RecordsSkipped = recordsSkipped;
			NofWarnings = nofWarnings;
			NofEntitiesToMove = nofEntitiesToMove;
			NofEntitiesMoved = nofEntitiesMoved;
		}

		/// <summary>
		/// CreateNew always adds a new entity per row; UpdateExisting adds only rows whose id
		/// matches no existing top-level entity.
		/// </summary>
		public enum ImportMode
		{
			CreateNew = 0,
			UpdateExisting = 1
		}
		/// <summary>
		/// Clears any previous cancel request, then loads the file and runs the column check before
		/// ImportRows, so a missing column throws before any transaction or entity is created.
		/// </summary>
		public void ImportFile(string file, string sheet, ImportMapping spec, char arrayDivider, ImportMode importMode, bool sortAccordingToLongDescription, bool keepRootObject)
		{
			Init();

			CancelRequested = false;
			Tordaza.BowTieXP.Data.DataImportHelper.FileTypes fileType = Tordaza.BowTieXP.Data.DataImportHelper.GetFileType(file);
			DataTable dataTable = Tordaza.BowTieXP.Data.DataImportHelper.OpenFile(file, sheet, fileType);
			CheckTableFormat(dataTable, spec);
			ImportRows(dataTable, spec, arrayDivider, importMode, sortAccordingToLongDescription, keepRootObject);
		}

		/// <summary>
		/// Throws on the first mapped column absent from the table, matching names
		/// case-insensitively after trimming. As a side effect it trims table column names in
		/// place, so the later name-based cell lookups find headers that carried stray spaces.
		/// </summary>
		private void CheckTableFormat(DataTable dataTable, ImportMapping spec)
		{
			//check whether all required columns are indeed present
			bool columnToPropertyFound = false;
			foreach (string columnName in spec.ColumnNames)
			{
				columnToPropertyFound = false;
				foreach (DataColumn column in dataTable.Columns)
				{
					string trimmedName = column.ColumnName.Trim();
					// Blank headers can never match a mapped name, so they are neither renamed nor
					// compared.
					if (trimmedName == "")
					{
						continue;
					}

					if (column.ColumnName != trimmedName)
					{
						column.ColumnName = trimmedName;
					}

					if (string.Compare(column.ColumnName, columnName, true) == 0)
					{
						columnToPropertyFound = true;
						break;
					}
				}

				if (!columnToPropertyFound)
				{
					throw new ApplicationException(string.Format(ActionEnumeration.ReportListViewIds.ImportExternalFile_FormattingErrorColumn0NotFoundInData, columnName));
				}
			}

			// Only true when the last mapped name was found; an empty ColumnNames array leaves it
			// false and no confirmation is sent.
			if (columnToPropertyFound)
			{
				HandleImportStatus(ActionEnumeration.ReportListViewIds.ImportExternalFile_DataSeemsToBeWellFormatted);
			}
		}

		/// <summary>
		/// Creates or updates one entity per non-empty row, reporting progress and warnings through
		/// MessageReceived. On cancel it ends the transaction and returns; on any error it ends the
		/// transaction, posts a summary with the counters and rethrows. The work done so far stays
		/// in the ended transaction and can be undone as a whole.
		/// </summary>
		public void ImportRows(DataTable dataTable, ImportMapping spec, char arrayDivider, ImportMode importMode, bool sortAccordingToLongDescription, bool keepRootObject)
		{
			Init();

			// Tracks whether this method must still end the transaction; each exit path clears it
			// so EndTransaction is never called twice.
			bool startedTransaction = false;

			if (dataTable.Rows.Count == 0)
			{
				HandleImportStatus(ActionEnumeration.ReportListViewIds.ImportExternalFile_DoneFileDoesNotContainAnyRowsToImport);
			}
			else
			{
				TotalRecords = dataTable.Rows.Count;
				// The first mapped column doubles as the identity used for duplicate detection
				// and, in UpdateExisting mode, for matching existing entities.
				PropertyInfo mainIdProperty = spec.ItemType.GetProperty(spec.ColumnNames[0]);
				// Null when KeyPropertyName is empty; only the keyed branch reads it.
				PropertyInfo longDescriptionproperty = spec.ItemType.GetProperty(spec.KeyPropertyName);
				IBowTieList topLevelCollection = GetTopLevelCollectionByType(spec.ItemType);
				string commandManagerTransactionDescription = "";
				Entity rootObject;
				List<string> valuesOfKeyColumn;

				try
				{
					// The same description is reused in the undo hints shown after a cancel or
					// failure, so the user can find the transaction to roll back.
					commandManagerTransactionDescription = ActionEnumeration.ReportListViewIds.ImportExternalFile_ImportOfExternal + StringTable.GetResourceString(3451) + _caseFile.GetPluralTypeDescription(spec.ItemType);
					CommandManager.Inst.BeginTransaction(commandManagerTransactionDescription);
					startedTransaction = true;

					HandleImportStatus(ActionEnumeration.ReportListViewIds.ImportExternalFile_Starting + StringTable.GetResourceString(3451));
					HandleImportStatus(TotalRecords.ToString() + StringTable.GetResourceString(3451) + ActionEnumeration.ReportListViewIds.DataImporter_RecordsInFile);

					// Types without a top-level collection fall back to a default group the case
					// file finds or creates; if that also fails the import aborts inside the
					// transaction.
					if (topLevelCollection == null)
					{
						bool discardMe;
						_caseFile.TryFindOrCreateDefaultTopLevelGroup(spec.ItemType, true, out topLevelCollection, out discardMe);
					}

					if (topLevelCollection == null)
					{
						throw new ApplicationException(StringTable.GetResourceString(93292));
					}

					if (CancelRequested)
					{
						//user has cancelled
						CommandManager.Inst.EndTransaction();
						startedTransaction = false;

						HandleUserHasCancelledImport(commandManagerTransactionDescription);
						return;
					}

					rootObject = null;
					// With a key property, every imported entity hangs below one temporary root of
					// the item type, so hierarchy building has a single parent to start from.
					if (spec.KeyPropertyName != "")
					{
						//to hold all the entities we create
						rootObject = (Entity)Activator.CreateInstance(spec.ItemType, _caseFile);
						rootObject.BeginEdit();
						longDescriptionproperty.SetValue(rootObject, StringTable.GetResourceString(93377), null);
						rootObject.EndEdit();
						
						topLevelCollection.Add(rootObject);
					}

					// Numbering starts at 1 so messages match the spreadsheet row a user sees
					// below the header.
					CurrentRecord = 1;

					valuesOfKeyColumn = new List<string>();

					foreach (DataRow dataRow in dataTable.Rows)
					{
						Entity foundEntity = null;

						// Blank rows count as warnings but not as skips, so RecordsAdded +
						// RecordsSkipped can be less than TotalRecords.
						if (IsDataRowEmpty(dataRow, dataTable))
						{
							NofWarnings++;
							string warning = string.Format(ActionEnumeration.ReportListViewIds.ImportExternalFile_WarningSkippingEmptyRecord);
							HandleImportStatus(warning);

							// CurrentRecord is only increased while below the row count, which
							// caps it at the last row; with 3 rows it goes 1, 2, 3 and stays at 3.
							if (CurrentRecord < dataTable.Rows.Count)
							{
								CurrentRecord++;
							}

							continue;
						}

						// Unkeyed path: entities are flat in the top-level collection and
						// identified by the first mapped column.
						if (spec.KeyPropertyName == "")
						{
							foundEntity = null;

							string idValue = dataRow[mainIdProperty.Name].ToString();
						
							// Empty ids are never tracked, so any number of rows with a blank id
							// are all imported.
							if (!string.IsNullOrEmpty(idValue))
							{
								// A second row with the same id in the file is skipped and counted
								// both as a warning and as a skip; the comparison is exact and
								// case-sensitive.
								if(valuesOfKeyColumn.Contains(idValue))
								{
									NofWarnings++;
									RecordsSkipped++;
									string message = string.Format(ActionEnumeration.ReportListViewIds.ImportExternalFile_WarningRecordSkippedDataContainsADuplicateItemWith1Value2, CurrentRecord, mainIdProperty.Name, idValue);
									HandleImportStatus(message);

									if (CurrentRecord < dataTable.Rows.Count)
									{
										CurrentRecord++;
									}

									continue;
								}
								else
								{
									valuesOfKeyColumn.Add(idValue);
								}
							}

							if (importMode == ImportMode.UpdateExisting)
							{
								foundEntity = FindEntityByValue(topLevelCollection, mainIdProperty, dataRow[mainIdProperty.Name]);
							}

							// In CreateNew mode foundEntity is always null because the lookup
							// above runs only in UpdateExisting, so this branch always adds in
							// CreateNew.
							if (foundEntity == null || (foundEntity != null && importMode == ImportMode.CreateNew))
							{
								Entity newEntity = (Entity)Activator.CreateInstance(spec.ItemType, _caseFile);
								PopulateEntity(spec, newEntity, dataRow);
								topLevelCollection.Add(newEntity);

								RecordsAdded++;
							}
							else if (importMode == ImportMode.UpdateExisting)
							{
								// An existing match is left untouched: UpdateExisting skips
								// matched rows rather than overwriting their values.
								RecordsSkipped++;
								string feedback = string.Format(ActionEnumeration.ReportListViewIds.ImportExternalFile_Row0Skipped, CurrentRecord.ToString()) + StringTable.GetResourceString(93390);
								HandleImportStatus(feedback + foundEntity.Text);
							}
						}
						else
						{
							//track duplicates, warn as appropriate
							string longDescriptionValue = dataRow[spec.KeyPropertyName].ToString();
							// In the keyed path a repeated key only warns; the row still runs, and
							// the hierarchy lookup returns the entity made for the earlier row,
							// which is repopulated and counted as added again.
							string uniqueKey = longDescriptionValue;
							if (valuesOfKeyColumn.Contains(uniqueKey))
							{
								NofWarnings++;
								string message = string.Format(ActionEnumeration.ReportListViewIds.ImportExternalFile_WarningRecordSkippedDataContainsADuplicateItemWith1Value2, CurrentRecord, spec.KeyPropertyName, uniqueKey);
								HandleImportStatus(message);
							}
							else
							{
								valuesOfKeyColumn.Add(uniqueKey);
							}

							// Keyed rows create or fill entities only in CreateNew mode; under
							// UpdateExisting they only record their key.
							if (importMode == ImportMode.CreateNew)
							{
								Entity lookUpEntity = LookForOrCreateEntityUsingHierarchy(rootObject, longDescriptionValue, arrayDivider, longDescriptionproperty);
								Entity existingOrNewEntity = LocateByLongDescriptionOrCreateNewEntity(lookUpEntity, longDescriptionValue, longDescriptionproperty, sortAccordingToLongDescription);
								PopulateEntity(spec, existingOrNewEntity, dataRow);
								RecordsAdded++;
							}
						}

						// Sends an empty status every 100 rows as a progress tick, so listeners
						// can refresh counters without a flood of messages.
						if (CurrentRecord % 100 == 0)
						{
							HandleImportStatus("");
						}

						//you've been rudely interrupted! (got to interrupt the interrupter, then)
						if (CancelRequested)
						{
							// Cancellation is checked after each completed row, so a row is never
							// left half imported; rows already done stay in the ended transaction.
							CommandManager.Inst.EndTransaction();
							startedTransaction = false;

							HandleUserHasCancelledImport(commandManagerTransactionDescription);
							return;
						}

						if (CurrentRecord < dataTable.Rows.Count)
						{
							CurrentRecord++;
						}
					}

					// When the root is not kept, its direct children are moved to the top-level
					// collection and the empty root is removed.
					if (keepRootObject == false)
					{
						if (rootObject != null)//only ever null when spec.KeyPropertyName is empty
						{
							HandleImportStatus("");
							IBowTieList rootCollection = GetChildCollectionForLongDescription(rootObject);
							if (rootCollection.Count > 0)
							{
								// Set only when there is something to move, so NofEntitiesToMove
								// stays -1 when the root had no children.
								NofEntitiesToMove = rootCollection.Count;
							}

							// Always takes index 0 and relies on each clipboard Cut removing that
							// child from the root's collection, so Count falls to zero; each Paste
							// puts it at the start of the top-level collection.
							while (rootCollection.Count > 0)
							{
								SelectedEntity selected = new SelectedEntity((Entity)rootCollection[0], rootCollection);
								EntityClipboard.Inst.Cut(new SelectedEntity[] { selected });
								List<EntityClipboard.PasteResult> pasteResults = Tordaza.BowTieXP.Data.EntityClipboard.Inst.Paste(topLevelCollection.Owner, topLevelCollection, 0f, 0f);
								NofEntitiesMoved++;
								HandleImportStatus("");
							}

							// Removed after the loop so the root is empty by then and none of the
							// imported children go with it.
							topLevelCollection.Remove(rootObject);
						}
					}
				}
				catch
				{
					// Ends the transaction before rethrowing so the case file is not left inside
					// an open transaction.
					if (startedTransaction)
					{
						CommandManager.Inst.EndTransaction();
						startedTransaction = false;

						string postmortem = "";

						// Summary lists the failing row number, the counters so far and how to
						// undo, so the user can judge what was already imported.
						string msg = string.Format(ActionEnumeration.ReportListViewIds.ImportExternalFile_ErrorProcessingRecord0, CurrentRecord.ToString());
						string msg2 = StringTable.GetResourceString(93397) + ActionEnumeration.ReportListViewIds.ImportExternalFile_ThisImportEnds;
						string msg3 = string.Format(ActionEnumeration.ReportListViewIds.ImportExternalFile_YouCanRollbackAnyChangesAlreadyMadeByUndoing0, commandManagerTransactionDescription) + StringTable.GetResourceString(203);

						string stat1 = string.Format(StringTable.GetResourceString(93406), CurrentRecord) + StringTable.GetResourceString(203);
						string stat2 = string.Format(StringTable.GetResourceString(93447), RecordsAdded) + StringTable.GetResourceString(203);
						string stat3 = string.Format(StringTable.GetResourceString(93488), RecordsSkipped) + StringTable.GetResourceString(203);
						string stat4 = string.Format(StringTable.GetResourceString(93529), NofWarnings) + StringTable.GetResourceString(203);

						postmortem += msg + msg2 + msg3 + stat1 + stat2 + stat3 + stat4;
						HandleImportStatus(postmortem);

						// Rethrows the original exception so callers still see the real failure
						// after the summary was posted.
						throw;
					}
				}

				// Normal completion: the transaction is still open only when neither cancel nor
				// error paths ended it.
				if (startedTransaction)
				{
					CommandManager.Inst.EndTransaction();
					startedTransaction = false;
				}
			}
		}

		/// <summary>
		/// A row is empty when every cell is DBNull or an empty string; whitespace-only cells and
		/// any non-string value count as content.
		/// </summary>
		private bool IsDataRowEmpty(DataRow dataRow, DataTable dataTable)
		{
			foreach (DataColumn column in dataTable.Columns)
			{
				if (dataRow.IsNull(column.ColumnName) == false)
				{
					// For a non-string cell the "as string" cast yields null, which differs from
					// "", so such a cell marks the row non-empty.
					if((dataRow[column.ColumnName] as string != "")) return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Linear scan of the top-level collection only, so nested entities are never matched; the
		/// first entity whose property text equals the cell text case-insensitively wins, e.g.
		/// "abc" matches "ABC".
		/// </summary>
		public Entity FindEntityByValue(IBowTieList topLevelCollection, PropertyInfo mainIdProperty, object dataValue)
		{
			foreach (Entity entity in topLevelCollection)
			{
				object idValue = mainIdProperty.GetValue(entity, new object[] { });

				if (string.Compare(idValue.ToString(), dataValue.ToString(), true) == 0)
				{
					return entity;
				}
			}

			return null;
		}

		/// <summary>
		/// Builds one message with the counters and, when a transaction was named, a hint for
		/// undoing it.
		/// </summary>
		private void HandleUserHasCancelledImport(string commandManagerTransactionDescription)
		{
			string postmortem = ActionEnumeration.ReportListViewIds.ImportExternalFile_NewCRc0RcAdded1RcSkipped2;

			string stats = StringTable.GetResourceString(5150) + string.Format(postmortem, CurrentRecord, RecordsAdded, RecordsSkipped, NofWarnings) + StringTable.GetResourceString(203);
			stats += ActionEnumeration.ReportListViewIds.ImportExternalFile_ImportCancelledByUserRequest;

			if (commandManagerTransactionDescription != "")
			{
				stats += StringTable.GetResourceString(203) + string.Format(ActionEnumeration.ReportListViewIds.ImportExternalFile_YouCanRollbackAnyChangesAlreadyMadeByUndoing0, commandManagerTransactionDescription);
			}

			HandleImportStatus(stats);
		}

		/// <summary>
		/// Copies each mapped column into the property of the same name, then resolves lookup
		/// columns to existing entities; column names must therefore equal property names on
		/// ItemType. The whole update sits between BeginEdit and EndEdit.
		/// </summary>
		public void PopulateEntity(ImportMapping spec, Entity entity, DataRow dataRow)
		{
			entity.BeginEdit();

			foreach (string dataSourceColumn in spec.ColumnNames)
			{
				PropertyInfo info = spec.ItemType.GetProperty(dataSourceColumn);
				// DBNull cells leave the property untouched rather than clearing it.
				bool isnull = dataRow.IsNull(dataSourceColumn);
				if (!isnull)
				{
					string val = "";
					val = dataRow[dataSourceColumn].ToString();

					if (info.PropertyType == typeof(string))
					{
						info.SetValue(entity, val, null);
					}
					else if (info.PropertyType == typeof(bool))
					{
						// Empty text keeps the current value; other text goes to bool.Parse, which
						// accepts only "true" or "false" in any case and throws FormatException
						// otherwise, ending the import.
						if (val != "")
						{
							bool bb = bool.Parse(val);
							info.SetValue(entity, bb, null);
						}
					}
					else if (info.PropertyType == typeof(DateTime))
					{
						if (val != "")
						{
							DateTime time;
							// Unparseable dates throw, which ImportRows turns into a failed import
							// with a summary rather than a silent skip.
							bool bb = Tordaza.BowTieXP.Data.DataImportHelper.TryImportDateTimeFromString(val, out time);
							if (!bb)
							{
								throw new FormatException(ActionEnumeration.ReportListViewIds.Importexternalfile_DateTimeParsingError);
							}

							info.SetValue(entity, time, null);
						}
					}
					else if (info.PropertyType == typeof(DateTimeOffset))
					{
						if (val != "")
						{
							DateTimeOffset time;
							bool bb = Tordaza.BowTieXP.Data.DataImportHelper.TryImportDateTimeOffsetFromString(val, out time);
							if (!bb)
							{
								throw new FormatException(ActionEnumeration.ReportListViewIds.Importexternalfile_DateTimeOffsetParsingError);
							}

							info.SetValue(entity, time, null);
						}
					}
					else
					{
						// Other property types receive the raw cell object, which must already be
						// assignable to the property or SetValue throws.
						info.SetValue(entity, dataRow[dataSourceColumn], null);
					}
				}
			}

			// A lookup mapping replaces an entity-typed property with an existing entity whose
			// chosen property text equals the cell text.
			foreach (ImportMapping.LookupColumnMapping lookUpSpec in spec.LookupMappings)
			{
				if (dataRow.IsNull(lookUpSpec.SourceColumn) || dataRow[lookUpSpec.SourceColumn].ToString() == "")
				{
					continue;
				}

				string lookUpValue = dataRow[lookUpSpec.SourceColumn].ToString().Trim();

				PropertyInfo info = spec.ItemType.GetProperty(lookUpSpec.TargetProperty);
				// The property must already hold an entity, since its runtime type and case file
				// define the set of candidates.
				Entity infoValue = (Entity)info.GetValue(entity, new object[] { });

				bool handled = false;

				// Candidates are compared by the editable property named LookupPropertyName, with
				// both sides trimmed and compared case-sensitively; the first match wins and ends
				// both loops.
				foreach (Entity possibleValue in infoValue.OwningBowTieCaseFile.GetAllEntitiesForBinding(infoValue.GetType()))
				{
					EntityPropertyInfo[] eis = possibleValue.GetEditableEntityPropertyInfos();
					foreach (EntityPropertyInfo ep in eis)
					{
						if (ep.PropertyName == lookUpSpec.LookupPropertyName)
						{
							if (dataRow[lookUpSpec.SourceColumn].ToString().Trim() == ep.PropertyValue.ToString().Trim())
							{
								info.SetValue(entity, possibleValue, new object[] { });
								handled = true;
								break;
							}
						}
					}

					if (handled)
					{
						break;
					}
				}

				// An unmatched value keeps the property's current entity and adds a warning naming
				// the value and the lookup type.
				if (!handled)
				{
					NofWarnings++;
					string msg = string.Format(ActionEnumeration.ReportListViewIds.ImportExternalFile_WarningCanTFindValue0InThe1LookupTable, lookUpValue, infoValue.GetPluralTypeDescription());
					HandleImportStatus(msg);
				}
			}

			entity.EndEdit();
		}

		/// <summary>
		/// A type is importable when licensed and either its top-level collection is writable or,
		/// with no top-level collection, its group collection can take new items.
		/// </summary>
		public bool CanImportType(Type t)
		{
			if (!_caseFile.IsLicensedType(t)) return false;

			IBowTieList collection = GetTopLevelCollectionByType(t);
			if (collection != null && collection.IsReadOnly == false)
			{
				return true;
			}

			if (collection == null)
			{
				//if description must go to a list, assume users may create new description items if they are allowed to create such a bunch
				if (MayCreateLongDescriptionCollections(t))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Maps the four types that live inside groups to the group collection that holds them,
		/// provided the group type is licensed; any other type yields null.
		/// </summary>
		private IBowTieList GetTopLevelCollectionByTypeOfLongDescriptionFile(Type t)
		{
			if (!_caseFile.IsLicensedType(t)) return null;

			if (t == typeof(Activity) && _caseFile.IsLicensedType(typeof(ManagementSystem)))
			{
				return _caseFile.ManagementSystemContainer.ManagementSystems;
			}
			else if (t == typeof(DocumentLink) && _caseFile.IsLicensedType(typeof(DocumentLinkGroup)))
			{
				return _caseFile.DocumentLinkGroupContainer.DocumentLinkGroups;
			}
			else if (t == typeof(Objective) && _caseFile.IsLicensedType(typeof(ComplianceFramework)))
			{
				return _caseFile.ComplianceFrameworks.Frameworks;
			}
			else if (t == typeof(WikiPage) && _caseFile.IsLicensedType(typeof(WikiGroup)))
			{
				return _caseFile.WikiGroupContainer.WikiGroups;
			}

			return null;
		}

		/// <summary>
		/// Allows creation when the group collection itself is writable or at least one group in it
		/// is writable.
		/// </summary>
		private bool MayCreateLongDescriptionCollections(Type t)
		{
			IBowTieList collection = GetTopLevelCollectionByTypeOfLongDescriptionFile(t);

			if (collection == null)
			{
				return false;
			}

			if (collection.IsReadOnly == false)
			{
				return true;
			}

			foreach (Entity entity in collection)
			{
				if (!entity.IsReadOnly) return true;
			}

			return false;
		}

		/// <summary>
		/// Null for types the case file keeps no top-level collection for, which sends ImportRows
		/// to the default-group fallback.
		/// </summary>
		private IBowTieList GetTopLevelCollectionByType(Type t)
		{
			if (!BowTieCaseFile.HasTopLevelCollection(t)) return null;

			return _caseFile.GetTopLevelCollectionForType(t);
		}

		/// <summary>
		/// Returns the first child collection whose item type equals the entity's exact runtime
		/// type, or null. Keyed imports call it without a null check, so their item types need such
		/// a collection.
		/// </summary>
		private IBowTieList GetChildCollectionForLongDescription(Entity root)
		{
			foreach (IBowTieList bowtieList in root.GetChildCollections())
			{
				if (bowtieList.ItemType == root.GetType())
				{
					return bowtieList;
				}
			}

			return null;
		}

		/// <summary>
		/// Walks or builds the parent chain for a divided description and returns the parent of its
		/// last segment. Each level's description is the full prefix up to that level. For "A/B/C"
		/// with divider '/' it matches or creates "A" under root, then "A/B" under "A", and returns
		/// "A/B".
		/// </summary>
		private Entity LookForOrCreateEntityUsingHierarchy(Entity root, string longunescapedDescription, char arrayDivider, PropertyInfo shortDescriptionSetterProperty)
		{
			string[] dividedDescription = longunescapedDescription.Split(arrayDivider);
			// Only the first segment is trimmed; later segments are appended as they are, so "A /
			// B" looks for "A", then "A/ B".
			string toBeMatched = dividedDescription[0].Trim();
			Entity currentParent = root;

			// Runs one step fewer than the segment count, so a one-segment description returns
			// root and the entity itself is placed directly below it.
			for (int i = 0; i < dividedDescription.Length - 1; i++)
			{
				bool handled = false;

				IBowTieList parentOfParent = GetChildCollectionForLongDescription(currentParent);
				foreach (Entity childOfParent in parentOfParent)
				{
					// Stored descriptions are trimmed and compared case-insensitively, so " a "
					// matches the prefix "A".
					string lookedKey = shortDescriptionSetterProperty.GetValue(childOfParent, new object[] { }).ToString().Trim();

					if (string.Compare(lookedKey, toBeMatched, true) == 0)
					{
						handled = true;
						currentParent = childOfParent;
						toBeMatched = toBeMatched + arrayDivider.ToString() + dividedDescription[i + 1];
						break;
					}
				}

				if (!handled)
				{
					// A missing level is created as an entity of the root's type holding only the
					// prefix as its description.
					Entity newEntity = (Entity)Activator.CreateInstance(root.GetType(), _caseFile);
					newEntity.BeginEdit();
					shortDescriptionSetterProperty.SetValue(newEntity, toBeMatched, null);
					newEntity.EndEdit();

					// Writes a trace line with the new entity and its parent to the console
					// through a resource format string.
					Console.WriteLine(StringTable.GetResourceString(93570), newEntity.Text, currentParent.Text);

					GetChildCollectionForLongDescription(currentParent).Add(newEntity);
					currentParent = newEntity;
					toBeMatched = toBeMatched + arrayDivider.ToString() + dividedDescription[i + 1];
				}
			}

			return currentParent;
		}

		/// <summary>
		/// Returns the child of root whose description equals lookedKey case-insensitively, else
		/// creates it. With sorted set, the new child goes before the first child that compares
		/// greater; for children "A" and "C", a new "B" lands at index 1.
		/// </summary>
		private Entity LocateByLongDescriptionOrCreateNewEntity(Entity root, string lookedKey, PropertyInfo shortDescriptionSetterProperty, bool sorted)
		{
			IBowTieList parentOfParent = GetChildCollectionForLongDescription(root);
			foreach (Entity childOfParent in parentOfParent)
			{
				// Unlike the hierarchy walk, the stored text is not trimmed here, so a stored "X "
				// does not match "X".
				string lookedUpShortDesc = shortDescriptionSetterProperty.GetValue(childOfParent, new object[] { }).ToString();

				if (string.Compare(lookedUpShortDesc, lookedKey, true) == 0)
				{
					return childOfParent;
				}
			}

			//else, create a new one
			Entity newEntity = (Entity)Activator.CreateInstance(root.GetType(), _caseFile);
			// The new entity is given only its description; PopulateEntity fills the rest
			// afterwards.
			shortDescriptionSetterProperty.SetValue(newEntity, lookedKey, null);

			bool inserted = false;

			// Sorted insertion only keeps the list in order if it already was, since it stops at
			// the first greater item.
			if (sorted)
			{
				for (int i = 0; i < parentOfParent.Count; i++)
				{
					string key = shortDescriptionSetterProperty.GetValue(parentOfParent[i], new object[] { }).ToString();
					string lookedToSortat = shortDescriptionSetterProperty.GetValue(newEntity, new object[] { }).ToString();

					int braa = string.Compare(lookedToSortat, key, true);
					if (braa < 0)
					{
						inserted = true;

						parentOfParent.Insert(i, newEntity);
						break;
					}
				}
			}

			// An unsorted import, or a key greater than every sibling, appends at the end.
			if (!inserted)
			{
				parentOfParent.Add(newEntity);
			}

			return newEntity;
		}

		/// <summary>
		/// Describes how one entity type is imported. ColumnNames are the data columns, and also
		/// the property names they are written to, with the first one serving as the row id.
		/// KeyPropertyName, when non-empty, selects the hierarchical path import.
		/// </summary>
		public sealed class ImportMapping
		{
			public Type ItemType;
			/// <summary>
			/// Built once on first read of DefaultMappings and then shared by all callers.
			/// </summary>
			private static ImportMapping[] _defaultMappings;
			/// <summary>
			/// Empty means flat import; the constructor keeps the empty string when passed null.
			/// </summary>
			public string KeyPropertyName = "";
			public string[] ColumnNames = new string[0];
			public List<LookupColumnMapping> LookupMappings = new List<LookupColumnMapping>();

			public ImportMapping(Type itemType, string[] columnNames, string keyPropertyName)
			{
				if (keyPropertyName != null)
				{
					KeyPropertyName = keyPropertyName;
				}

				ItemType = itemType;
				ColumnNames = columnNames;
			}

			public ImportMapping(Type itemType, string[] columnNames)
				: this(itemType, columnNames, null)
			{
			}

			/// <summary>
			/// Lazily builds the mapping list: hand-written mappings for specific types first, then
			/// reflection adds every other concrete data type that exposes a description. Reflected
			/// types with children of their own type get a key property and so import
			/// hierarchically.
			/// </summary>
			public static ImportMapping[] DefaultMappings
			{
				get
				{
					if (_defaultMappings != null)
					{
						return _defaultMappings;
					}

					List<Type> mappedTypes = new List<Type>();
					List<ImportMapping> mappings = new List<ImportMapping>();

					ImportMapping activityMapping = new ImportMapping(typeof(Activity),
						new string[]
						{
							StringTable.GetResourceString(93651),
							StringTable.GetResourceString(5162),
							StringTable.GetResourceString(14444),
							StringTable.GetResourceString(93660),
							StringTable.GetResourceString(93685),
							StringTable.GetResourceString(93726),
							StringTable.GetResourceString(93749)
						},
						StringTable.GetResourceString(93651));
					activityMapping.LookupMappings.Add(new LookupColumnMapping(StringTable.GetResourceString(93778), StringTable.GetResourceString(93778), StringTable.GetResourceString(14444)));
					activityMapping.LookupMappings.Add(new LookupColumnMapping(StringTable.GetResourceString(93797), StringTable.GetResourceString(93828), StringTable.GetResourceString(93651)));
					activityMapping.LookupMappings.Add(new LookupColumnMapping(StringTable.GetResourceString(21996), StringTable.GetResourceString(21996), StringTable.GetResourceString(14444)));
					activityMapping.LookupMappings.Add(new LookupColumnMapping(StringTable.GetResourceString(93851), StringTable.GetResourceString(93894), StringTable.GetResourceString(93651)));
					mappings.Add(activityMapping);
					mappedTypes.Add(typeof(Activity));

					mappings.Add(new ImportMapping(typeof(Competency), new string[] { StringTable.GetResourceString(14444) }));
					mappedTypes.Add(typeof(Competency));

					mappings.Add(new ImportMapping(typeof(DocumentLink),
						new string[]
						{
							StringTable.GetResourceString(93651),
							StringTable.GetResourceString(5162),
							StringTable.GetResourceString(14444),
							StringTable.GetResourceString(93929)
						},
						StringTable.GetResourceString(93651)));
					mappedTypes.Add(typeof(DocumentLink));

					mappings.Add(new ImportMapping(typeof(JobTitle), new string[] { StringTable.GetResourceString(93651), StringTable.GetResourceString(14444) }, StringTable.GetResourceString(93651)));
					mappedTypes.Add(typeof(JobTitle));

					mappings.Add(new ImportMapping(typeof(OperationalRiskFactor), new string[] { StringTable.GetResourceString(93651), StringTable.GetResourceString(14444) }, StringTable.GetResourceString(93651)));
					mappedTypes.Add(typeof(OperationalRiskFactor));

					ImportMapping operationMapping = new ImportMapping(typeof(Operation), new string[] { StringTable.GetResourceString(93651), StringTable.GetResourceString(14444) }, StringTable.GetResourceString(93651));
					operationMapping.LookupMappings.Add(new LookupColumnMapping(StringTable.GetResourceString(93946), StringTable.GetResourceString(21996), StringTable.GetResourceString(93651)));
					operationMapping.LookupMappings.Add(new LookupColumnMapping(StringTable.GetResourceString(93971), StringTable.GetResourceString(21987), StringTable.GetResourceString(93651)));
					operationMapping.LookupMappings.Add(new LookupColumnMapping(StringTable.GetResourceString(93797), StringTable.GetResourceString(93828), StringTable.GetResourceString(93651)));
					mappings.Add(operationMapping);
					mappedTypes.Add(typeof(Operation));

					mappings.Add(new ImportMapping(typeof(BowTieSystem), new string[] { StringTable.GetResourceString(93651), StringTable.GetResourceString(14444) }, StringTable.GetResourceString(93651)));
					mappedTypes.Add(typeof(BowTieSystem));

					mappings.Add(new ImportMapping(typeof(UserSystem), new string[] { StringTable.GetResourceString(93651), StringTable.GetResourceString(14444) }, StringTable.GetResourceString(93651)));
					mappedTypes.Add(typeof(UserSystem));

					// Passes an empty key explicitly, so parts are imported flat with duplicate
					// ids detected on the first column.
					mappings.Add(new ImportMapping(typeof(Part), new string[] { StringTable.GetResourceString(93651), StringTable.GetResourceString(14444), StringTable.GetResourceString(93988) }, ""));
					mappedTypes.Add(typeof(Part));

					mappings.Add(new ImportMapping(typeof(WikiPage),
						new string[]
						{
							StringTable.GetResourceString(93651),
							StringTable.GetResourceString(5162),
							StringTable.GetResourceString(14444)
						},
						StringTable.GetResourceString(93651)));
					mappedTypes.Add(typeof(WikiPage));

					// Types skipped by the reflection pass even when their interfaces would
					// qualify.
					List<Type> excludedTypes = new List<Type>
					{
						typeof(Audit),
						typeof(BscatLevel1Cause),
						typeof(BscatLevel2Cause),
						typeof(BscatLevel3Cause)
					};

					// Scans only the assembly that defines BowTieCaseFile.
					Assembly dataAssembly = Assembly.GetAssembly(typeof(BowTieCaseFile));
					foreach (Type candidateType in dataAssembly.GetTypes())
					{
						if (candidateType.IsAbstract || candidateType.IsInterface)
						{
							continue;
						}

						// Hand-mapped types are skipped so the reflection pass never replaces or
						// duplicates their mappings.
						if (mappedTypes.Contains(candidateType) || excludedTypes.Contains(candidateType))
						{
							continue;
						}

						bool hasCode = typeof(IHasCode).IsAssignableFrom(candidateType);
						bool hasDescription = typeof(IHasDescription).IsAssignableFrom(candidateType);
						bool hasLongDescription = typeof(IHasLongDescription).IsAssignableFrom(candidateType);
						// True when the type has a non-linked child collection of its own exact
						// type, which is what the hierarchy walk needs.
						bool hasChildrenOfOwnType = Entity.GetNonLinkedChildCollectionInfosForType(candidateType)
							.Any(childInfo => childInfo.CollectionItemType == candidateType);

						// The checks are ordered by how much the type exposes; a type with code
						// but no description gets no mapping.
						if (hasCode && hasDescription && hasLongDescription)
						{
							ImportMapping mapping = new ImportMapping(candidateType, new string[] { StringTable.GetResourceString(93651), StringTable.GetResourceString(14444), StringTable.GetResourceString(94005) });
							if (hasChildrenOfOwnType)
							{
								mapping.KeyPropertyName = StringTable.GetResourceString(93651);
							}
							mappings.Add(mapping);
							mappedTypes.Add(candidateType);
						}
						else if (hasCode && hasDescription)
						{
							ImportMapping mapping = new ImportMapping(candidateType, new string[] { StringTable.GetResourceString(93651), StringTable.GetResourceString(14444) });
							if (hasChildrenOfOwnType)
							{
								mapping.KeyPropertyName = StringTable.GetResourceString(93651);
							}
							mappings.Add(mapping);
							mappedTypes.Add(candidateType);
						}
						else if (!hasCode && hasDescription)
						{
							mappings.Add(new ImportMapping(candidateType, new string[] { StringTable.GetResourceString(14444) }));
							mappedTypes.Add(candidateType);
						}
					}

					_defaultMappings = mappings.ToArray();
					return _defaultMappings;
				}
			}

			/// <summary>
			/// One lookup: SourceColumn is read from the row, TargetProperty is the entity property
			/// set, and LookupPropertyName is the property compared on the candidate entities.
			/// </summary>
			public sealed class LookupColumnMapping
			{
				public string SourceColumn = "";
				public string TargetProperty = "";
				public string LookupPropertyName = "";

				public LookupColumnMapping(string sourceColumn, string targetProperty, string lookupPropertyName)
				{
					SourceColumn = sourceColumn;
					TargetProperty = targetProperty;
					LookupPropertyName = lookupPropertyName;
				}
			}
		}
	}
}
