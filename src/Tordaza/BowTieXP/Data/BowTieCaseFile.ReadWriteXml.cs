/*
 * Reads and writes a case file's XML content in a fixed sequence. ReadContainers reads the header,
 * rejects files with a newer format version, reads the settings, then fills each container in turn
 * from the shared reader and finishes with the tail. WriteToXml first writes the format version
 * and metadata, the user data key registry and the spreadsheet, then writes the same containers in
 * the same order ReadContainers reads them. After that it adds display profiles, case state,
 * server values, LOPA settings and snapshot data. WriteUserDataKeyRegistry writes the user data
 * definitions grouped by type, with counts ahead of the items they describe.
 */
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bfa;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using Tordaza.BowTieXP.Data.Lopa;
using Tordaza.BowTieXP.Notifications;
using System;
using System.Linq;

namespace Tordaza.BowTieXP.Data
{
	public partial class BowTieCaseFile
	{
		/// <summary>
		/// Every step reads from the same info reader in sequence. An exception from any step stops
		/// the read partway, and containers deserialized before it stay filled.
		/// </summary>
		private void ReadContainers(XmlCaseReader info)
		{
			// The version check below reads info.fileVersion, so it runs after ReadCaseFileHeader.
			ReadCaseFileHeader(info);
			// A file written by a newer version of the program is not read any further.
			if (info.fileVersion > FileVersion.Current2)
				throw new BowTieFileFormatTooNewException(info.fileVersion);
			// Settings are read only once the version check has passed, so a too-new file never
			// reaches the settings or any container.
			ReadCaseFileSettings(info);

			// From here to Audits, the containers are listed in the same order that WriteToXml
			// serializes them.
			SystemCategories.Deserialize(info);

			SystemTypes.Deserialize(info);

			ActionCategories.Deserialize(info);

			ActivityCategories.Deserialize(info);

			ActivityTypes.Deserialize(info);

			BrfCodes.Deserialize(info);

			HazardCategories.Deserialize(info);

			HazardBuildPhases.Deserialize(info);

			HazardTypes.Deserialize(info);

			Priorities.Deserialize(info);

			TaskFrequencies.Deserialize(info);

			Effectiveness.Deserialize(info);

			Criticalities.Deserialize(info);

			ControlTypes.Deserialize(info);

			OperationCategories.Deserialize(info);

			OperationTypes.Deserialize(info);

			PlotPlans.Deserialize(info);

			OrgUnitTypes.Deserialize(info);

			OrgUnits2.Deserialize(info);

			JobTitles.Deserialize(info);

			//BSCAT
			BscatLevel1CauseContainer.Deserialize(info);
			// The three cause levels are read in order 1, 2, 3, as in WriteToXml; BFA and TRIPOD
			// below follow the same pattern.
			BscatLevel2CauseContainer.Deserialize(info);
			BscatLevel3CauseContainer.Deserialize(info);

			//BFA
			BfaLevel1CauseContainer.Deserialize(info);
			BfaLevel2CauseContainer.Deserialize(info);
			BfaLevel3CauseContainer.Deserialize(info);

			//TRIPOD
			TripodLevel1CauseContainer.Deserialize(info);
			TripodLevel2CauseContainer.Deserialize(info);
			TripodLevel3CauseContainer.Deserialize(info);
			RcaEventCategoryContainer.Deserialize(info);
			TimelineCategoryContainer.Deserialize(info);
			TimelineConfidenceLevelContainer.Deserialize(info);

			IncidentTypeContainer.Deserialize(info);
			IncidentCategoryContainer.Deserialize(info);
			IncidentTierContainer.Deserialize(info);

			ThreatCategories.Deserialize(info);
			ConsequenceCategories.Deserialize(info);
			EscalationFactorCategories.Deserialize(info);
			ThreatTypes.Deserialize(info);
			ConsequenceTypes.Deserialize(info);
			EscalationFactorTypes.Deserialize(info);
			ControlCategories.Deserialize(info);

			SurveyTypes.Deserialize(info);

			// The eight risk matrices use ReadFromXml instead of Deserialize and are read 1
			// through 8, matching the WriteToXml order.
			RiskMatrix1.ReadFromXml(info);
			RiskMatrix2.ReadFromXml(info);
			RiskMatrix3.ReadFromXml(info);
			RiskMatrix4.ReadFromXml(info);
			RiskMatrix5.ReadFromXml(info);
			RiskMatrix6.ReadFromXml(info);
			RiskMatrix7.ReadFromXml(info);
			RiskMatrix8.ReadFromXml(info);

			DocumentLinkGroupContainer.Deserialize(info);
			WikiGroupContainer.Deserialize(info);

			SystemGroupContainer.Deserialize(info);
			UserSystemContainer.Deserialize(info);

			ComplianceFrameworks.Deserialize(info);

			OperationalRiskFactorContainer.Deserialize(info);

			CompetencyContainer.Deserialize(info);

			ManagementSystemContainer.Deserialize(info);

			OperationContainer.Deserialize(info);
			Incidents.Deserialize(info);

			BowTieGroupContainer.Deserialize(info);

			DeserializeTypeDescriptions(info);

			// The file's profiles replace the new file's built-in one, which the read creates again.
			treeViewFilterProfiles.Clear();
			DeserializeTreeViewFilterProfiles(info);

			DeserializeTreeViewToolTipItems(info);

			SoobCategories.Deserialize(info);

			SoobMatrixContainer.Deserialize(info);

			Audits.Deserialize(info);

			// ReadCaseFileTail is the only read after Audits.
			ReadCaseFileTail(info);
		}

		/// <summary>
		///   Writes the case file settings and all containers to the XML writer.
		/// </summary>
		/// <param name="info">
		///   The XML writer to write to.
		/// </param>
		internal void WriteToXml(BowTieXmlWriter info)
		{
			// The version value is formatted by ToString(4) and written under the
			// FileFormatVersion key ahead of all other values.
			const string FileFormatVersion = "FileFormatVersion";
			info.WriteValue(FileFormatVersion, FileVersion.Current2.ToString(4));
			// Records in the object that it now holds the format version just written.
			fileFormatVersion = FileVersion.Current2;

			// The two key modes are stored by their ToString names.
			info.WriteValue("ActionRegisterKey", actionRegisterKeyMode.ToString());
			info.WriteValue("BowTieControlRegisterKey", bowTieControlRegisterKeyMode.ToString());
			info.WriteValue("Author", Author);
			info.WriteValue("AuthorEmail", AuthorEmail);
			info.WriteValue("Company", Company);
			info.WriteValue("CaseFileSummary", CaseFileSummary);
			info.WriteValue("ShowCaseFileMetaDataOnOpening", ShowCaseFileMetaDataOnOpening);

			info.WriteValue("HeaderAndFooterFont", HeaderAndFooterFont);
			info.WriteValue("HeaderAndFooterColor", HeaderAndFooterColor);

			// These four calls come before the container sequence, between the header values and
			// SystemCategories.
			WriteContainersToXml(info);
			WriteUserDataKeyRegistry(info);
			// Raised immediately before SerializedSpreadsheet is read, so any change a handler
			// makes to that property appears in the output.
			OnSpreadsheetSerializationRequest();
			info.WriteValue("SerializedSpreadsheet", SerializedSpreadsheet);
			info.WriteValue("AddEscalationFactorsAndControlsToSpreadsheet", AddEscalationFactorsAndControlsToSpreadsheet);
			WriteNonSpreadsheetData(info);

			// This sequence, up to and including Audits, matches ReadContainers call for call.
			SystemCategories.Serialize(info);

			SystemTypes.Serialize(info);

			ActionCategories.Serialize(info);

			ActivityCategories.Serialize(info);

			ActivityTypes.Serialize(info);

			BrfCodes.Serialize(info);

			HazardCategories.Serialize(info);

			HazardBuildPhases.Serialize(info);

			HazardTypes.Serialize(info);

			Priorities.Serialize(info);

			TaskFrequencies.Serialize(info);

			Effectiveness.Serialize(info);

			Criticalities.Serialize(info);

			ControlTypes.Serialize(info);

			OperationCategories.Serialize(info);

			OperationTypes.Serialize(info);

			PlotPlans.Serialize(info);

			OrgUnitTypes.Serialize(info);

			OrgUnits2.Serialize(info);

			JobTitles.Serialize(info);

			//BSCAT
			BscatLevel1CauseContainer.Serialize(info);
			BscatLevel2CauseContainer.Serialize(info);
			BscatLevel3CauseContainer.Serialize(info);

			//BFA
			BfaLevel1CauseContainer.Serialize(info);
			BfaLevel2CauseContainer.Serialize(info);
			BfaLevel3CauseContainer.Serialize(info);

			//TRIPOD
			TripodLevel1CauseContainer.Serialize(info);
			TripodLevel2CauseContainer.Serialize(info);
			TripodLevel3CauseContainer.Serialize(info);
			RcaEventCategoryContainer.Serialize(info);
			TimelineCategoryContainer.Serialize(info);
			TimelineConfidenceLevelContainer.Serialize(info);

			IncidentTypeContainer.Serialize(info);
			IncidentCategoryContainer.Serialize(info);
			IncidentTierContainer.Serialize(info);

			ThreatCategories.Serialize(info);
			ConsequenceCategories.Serialize(info);
			EscalationFactorCategories.Serialize(info);
			ThreatTypes.Serialize(info);
			ConsequenceTypes.Serialize(info);
			EscalationFactorTypes.Serialize(info);
			ControlCategories.Serialize(info);

			SurveyTypes.Serialize(info);

			RiskMatrix1.WriteToXml(info);
			RiskMatrix2.WriteToXml(info);
			RiskMatrix3.WriteToXml(info);
			RiskMatrix4.WriteToXml(info);
			RiskMatrix5.WriteToXml(info);
			RiskMatrix6.WriteToXml(info);
			RiskMatrix7.WriteToXml(info);
			RiskMatrix8.WriteToXml(info);

			DocumentLinkGroupContainer.Serialize(info);
			WikiGroupContainer.Serialize(info);

			SystemGroupContainer.Serialize(info);
			UserSystemContainer.Serialize(info);

			ComplianceFrameworks.Serialize(info);

			OperationalRiskFactorContainer.Serialize(info);

			CompetencyContainer.Serialize(info);

			ManagementSystemContainer.Serialize(info);

			OperationContainer.Serialize(info);
			Incidents.Serialize(info);

			BowTieGroupContainer.Serialize(info);

			SerializeTypeDescriptions(info);

			SerializeTreeViewFilterProfiles(info);

			SerializeTreeViewToolTipItems(info);

			SoobCategories.Serialize(info);

			SoobMatrixContainer.Serialize(info);

			Audits.Serialize(info);

			// Everything from here to the end is written after Audits, where ReadContainers makes
			// only the ReadCaseFileTail call.
			DiagramDisplayOptionsProfile.WriteDisplayOptionsProfilesToXml(info, DisplayOptionsProfiles);

			WriteCLocal(info);
			WriteCaseState(info);

			WriteRecoverableFile(info);

			WriteCachedControlEffectiveness(info);

			// Server values are written as plain values after the cached control effectiveness.
			info.WriteValue("ServerCheckOutSpec", ServerCheckOutSpec);
			info.WriteValue("Server", Server);
			info.WriteValue("CustomizedServerPermissions", CustomizedServerPermissions);
			info.WriteValue("ServerMandatedPluginIds", serverMandatedPluginIds);
			info.WriteValue("SavedWithOfflineChanges", SavedWithOfflineChanges);

			// LOPA configuration and snapshot data are the last items written.
			lopaConfig.WriteToXml(info);

			WriteSnapshotData(info);
		}

		#region User data

		/// <summary>
		/// Writes one UserDataKeyRegistry element holding Count, the number of types, then one
		/// child element per type. For two types, the first with three definitions, Count is 2 and
		/// the first child has TypeKeyCount 3 followed by three definition writes. An empty
		/// dictionary gives Count 0 and no child elements.
		/// </summary>
		private void WriteUserDataKeyRegistry(BowTieXmlWriter info)
		{
			info.BeginElement("UserDataKeyRegistry");
			{
				int typesWithKeysInRegistry = userDataKeysByType.Keys.Count;
				info.WriteValue("Count", typesWithKeysInRegistry);
				foreach (var kvp in userDataKeysByType)
				{
					var type = kvp.Key;
					var userDataDefinitions = kvp.Value;

					info.BeginElement("UserDataKeyRegistryType");
					{
						// Type.FullName gives the namespace-qualified type name without the
						// assembly name.
						info.WriteValue("Type", type.FullName);
						// The definition count comes before the definitions themselves, like Count
						// before the type elements.
						info.WriteValue("TypeKeyCount", userDataDefinitions.Count);
						foreach (var userDataDefinition in userDataDefinitions)
						{
							// Each definition writes its own XML inside the current type element.
							userDataDefinition.WriteToXml(info);
						}
					}
					// Closes the per-type element; each BeginElement here is paired with one
					// EndElement.
					info.EndElement();
				}
			}
			// Closes the UserDataKeyRegistry element opened at the start.
			info.EndElement();
		}

		#endregion User data
	}
}
