using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace ActionEnumeration
{
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
[DebuggerNonUserCode]
internal sealed partial class ResourceStrings
{
	private static ResourceManager resourceMan;

	private static CultureInfo resourceCulture;

	internal ResourceStrings()
	{
	}

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal static ResourceManager ResourceManager
	{
		get
		{
			if (resourceMan == null)
			{
				ResourceManager resourceManager = (resourceMan = new ResourceManager(StringTable.GetResourceString(487779), typeof(ResourceStrings).Assembly));
			}
			return resourceMan;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal static CultureInfo Culture
	{
		get
		{
			return resourceCulture;
		}
		set
		{
			resourceCulture = value;
		}
	}

	internal static string Actions_Add01 => ResourceManager.GetString(StringTable.GetResourceString(487850), resourceCulture);

	internal static string Actions_AddNewItem_InitialDescription => ResourceManager.GetString(StringTable.GetResourceString(487877), resourceCulture);

	internal static string Actions_AddNewItemUndoCommandName => ResourceManager.GetString(StringTable.GetResourceString(487952), resourceCulture);

	internal static string Actions_DeleteItem_Caption => ResourceManager.GetString(StringTable.GetResourceString(488019), resourceCulture);

	internal static string Actions_DeleteLink_Caption => ResourceManager.GetString(StringTable.GetResourceString(488072), resourceCulture);

	internal static string Actions_DeleteMultipleLinks_Message => ResourceManager.GetString(StringTable.GetResourceString(488125), resourceCulture);

	internal static string Actions_DeleteResult_Caption => ResourceManager.GetString(StringTable.GetResourceString(488196), resourceCulture);

	internal static string Actions_DeleteSingleLink_Message => ResourceManager.GetString(StringTable.GetResourceString(488253), resourceCulture);

	internal static string AddIncomingBscatEvent => ResourceManager.GetString(StringTable.GetResourceString(488318), resourceCulture);

	internal static string AddNewIncidentSDiagram => ResourceManager.GetString(StringTable.GetResourceString(488361), resourceCulture);

	internal static string AddOutgoingBscatEvent => ResourceManager.GetString(StringTable.GetResourceString(488406), resourceCulture);

	internal static string AutoUpdate_None => ResourceManager.GetString(StringTable.GetResourceString(488449), resourceCulture);

	internal static string ChooseEntityControl_None => ResourceManager.GetString(StringTable.GetResourceString(266370), resourceCulture);

	internal static string ChooseEntityControl_NoValueAssigned => ResourceManager.GetString(StringTable.GetResourceString(488480), resourceCulture);

	internal static string DndUtils_AddTheDragged0AsChildS => ResourceManager.GetString(StringTable.GetResourceString(488551), resourceCulture);

	internal static string DndUtils_AddTheDropped0AsChildS => ResourceManager.GetString(StringTable.GetResourceString(488614), resourceCulture);

	internal static string DndUtils_And => ResourceManager.GetString(StringTable.GetResourceString(488677), resourceCulture);

	internal static string DndUtils_AssignTheDragged0AsLinks => ResourceManager.GetString(StringTable.GetResourceString(488702), resourceCulture);

	internal static string DndUtils_AssignTheDropped0AsLinks => ResourceManager.GetString(StringTable.GetResourceString(488769), resourceCulture);

	internal static string DndUtils_Of01 => ResourceManager.GetString(StringTable.GetResourceString(488836), resourceCulture);

	internal static string DndUtils_SetTheDragged0AsPropertyValue => ResourceManager.GetString(StringTable.GetResourceString(488863), resourceCulture);

	internal static string DndUtils_SetTheDropped0AsPropertyValue => ResourceManager.GetString(StringTable.GetResourceString(488940), resourceCulture);

	internal static string FileAssociation_Error => ResourceManager.GetString(StringTable.GetResourceString(489017), resourceCulture);

	internal static string FileAssociation_RegistrationOfTheFileAssociationFailed => ResourceManager.GetString(StringTable.GetResourceString(489060), resourceCulture);

	internal static string FileDialog_LoadItems => ResourceManager.GetString(StringTable.GetResourceString(489169), resourceCulture);

	internal static string FileDialog_LoadTOPSETTordazaBlackBoxInvestigation => ResourceManager.GetString(StringTable.GetResourceString(489210), resourceCulture);

	internal static string FileDialog_SaveScrapBookItems => ResourceManager.GetString(StringTable.GetResourceString(489313), resourceCulture);

	internal static string FileDialog_ScrapbookItems => ResourceManager.GetString(StringTable.GetResourceString(489372), resourceCulture);

	internal static string FileDialogs_CommaSeparated => ResourceManager.GetString(StringTable.GetResourceString(489423), resourceCulture);

	internal static string FileDialogs_FileWasNotSaved => ResourceManager.GetString(StringTable.GetResourceString(489476), resourceCulture);

	internal static string FormDNDSetAsPropertyDialog_NoPropertySelected => ResourceManager.GetString(StringTable.GetResourceString(489531), resourceCulture);

	internal static string FormDNDSetAsPropertyDialog_PleaseAssignDestinationPropertiesTo => ResourceManager.GetString(StringTable.GetResourceString(489622), resourceCulture);

	internal static string FormDNDSetAsPropertyDialog_PleaseSpecifyToWhichPropertyTheDragged => ResourceManager.GetString(StringTable.GetResourceString(489747), resourceCulture);

	internal static string FormDNDSetAsPropertyDialog_SetDragged0 => ResourceManager.GetString(StringTable.GetResourceString(489879), resourceCulture);

	internal static string FormDNDSetAsPropertyDialog_ToProperty => ResourceManager.GetString(StringTable.GetResourceString(489956), resourceCulture);

	internal static string FormFileAssociationConfirmation_WouldYouLikeToAlwaysOpen0FilesWithThisVersionOf1WhenDoubleClickingThem => ResourceManager.GetString(StringTable.GetResourceString(490031), resourceCulture);

	internal static string FormGroupByDialog_Group0By => ResourceManager.GetString(StringTable.GetResourceString(490237), resourceCulture);

	internal static string FormMain_AddNewHazardS => ResourceManager.GetString(StringTable.GetResourceString(490290), resourceCulture);

	internal static string FormMain_AllFiles => ResourceManager.GetString(StringTable.GetResourceString(109715), resourceCulture);

	internal static string FormMain_CaseFile => ResourceManager.GetString(StringTable.GetResourceString(111694), resourceCulture);

	internal static string FormMain_DiagramFile => ResourceManager.GetString(StringTable.GetResourceString(490335), resourceCulture);

	internal static string FormMain_DictionaryFile => ResourceManager.GetString(StringTable.GetResourceString(490376), resourceCulture);

	internal static string FormMain_ErrorSavingFile => ResourceManager.GetString(StringTable.GetResourceString(114167), resourceCulture);

	internal static string FormMain_NewConsequenceS => ResourceManager.GetString(StringTable.GetResourceString(490423), resourceCulture);

	internal static string FormMain_NewHazardS => ResourceManager.GetString(StringTable.GetResourceString(490472), resourceCulture);

	internal static string FormMain_NewLocationS => ResourceManager.GetString(StringTable.GetResourceString(490511), resourceCulture);

	internal static string FormMain_NewThreatS => ResourceManager.GetString(StringTable.GetResourceString(490554), resourceCulture);

	internal static string FormMain_RestoreDefaultFonts => ResourceManager.GetString(StringTable.GetResourceString(117568), resourceCulture);

	internal static string FormMain_SaveImage => ResourceManager.GetString(StringTable.GetResourceString(490593), resourceCulture);

	internal static string FormMain_SaveSqlScript => ResourceManager.GetString(StringTable.GetResourceString(490630), resourceCulture);

	internal static string FormMain_SaveVisioDiagram => ResourceManager.GetString(StringTable.GetResourceString(490675), resourceCulture);

	internal static string FormMain_SaveWindowLayout => ResourceManager.GetString(StringTable.GetResourceString(490726), resourceCulture);

	internal static string FormMain_WindowLayoutFile => ResourceManager.GetString(StringTable.GetResourceString(490777), resourceCulture);

	internal static string OpenFileDialog_ImportEntities_Title => ResourceManager.GetString(StringTable.GetResourceString(490828), resourceCulture);

	internal static string OpenFileDialog_LoadCase_Title => ResourceManager.GetString(StringTable.GetResourceString(490899), resourceCulture);

	internal static string OpenFileDialog_LoadDictionary_Title => ResourceManager.GetString(StringTable.GetResourceString(490958), resourceCulture);

	internal static string OpenFileDialog_LoadWindowLayout_Title => ResourceManager.GetString(StringTable.GetResourceString(491029), resourceCulture);

	internal static string SaveFileDialog_SaveCaseAs_Title => ResourceManager.GetString(StringTable.GetResourceString(491104), resourceCulture);

	internal static string TreeViewActions_AreYouSureYouWantToDelete01 => ResourceManager.GetString(StringTable.GetResourceString(491167), resourceCulture);

	internal static string TreeViewActions_AreYouSureYouWantToDelete01TheyAreUsedLinkedIn2Place => ResourceManager.GetString(StringTable.GetResourceString(491254), resourceCulture);

	internal static string TreeViewActions_AreYouSureYouWantToDeleteThis0ItIsUsedLinkedIn1Place => ResourceManager.GetString(StringTable.GetResourceString(491392), resourceCulture);

	internal static string TreeviewActions_AreYouSureYouWantToDeleteThis0The0AndOrItsChildren => ResourceManager.GetString(StringTable.GetResourceString(491530), resourceCulture);

	internal static string TreeViewActions_CAREFULYouAreAboutToDeleteOneOrMoreGlobal0IfYou => ResourceManager.GetString(StringTable.GetResourceString(491664), resourceCulture);

	internal static string TreeviewActions_Delete0 => ResourceManager.GetString(StringTable.GetResourceString(491791), resourceCulture);

	internal static string TreeViewActions_Deleted01 => ResourceManager.GetString(StringTable.GetResourceString(491838), resourceCulture);

	internal static string TreeviewActions_DeleteMultipleItems => ResourceManager.GetString(StringTable.GetResourceString(491889), resourceCulture);

	internal static string TreeviewActions_DeleteRemove0 => ResourceManager.GetString(StringTable.GetResourceString(491960), resourceCulture);

	internal static string TreeviewActions_DeleteRemoveMultipleItems => ResourceManager.GetString(StringTable.GetResourceString(492019), resourceCulture);

	internal static string Treeviewactions_Diagram => ResourceManager.GetString(StringTable.GetResourceString(492102), resourceCulture);

	internal static string TreeviewActions_DoubleClickToEdit => ResourceManager.GetString(StringTable.GetResourceString(492149), resourceCulture);

	internal static string TreeviewActions_NewIncident => ResourceManager.GetString(StringTable.GetResourceString(492216), resourceCulture);

	internal static string TreeviewActions_Remove0Link => ResourceManager.GetString(StringTable.GetResourceString(492271), resourceCulture);

	internal static string TreeviewActions_Remove0Links => ResourceManager.GetString(StringTable.GetResourceString(492326), resourceCulture);

	internal static string TreeViewActions_RemovedReplaced0LinksToTheDeletedItem => ResourceManager.GetString(StringTable.GetResourceString(492383), resourceCulture);

	internal static string TreeViewActions_RemovedReplaced0LinksToTheDeletedItems => ResourceManager.GetString(StringTable.GetResourceString(492490), resourceCulture);

	internal static string TreeViewActions_RemovedReplaced1LinkToTheDeletedItem => ResourceManager.GetString(StringTable.GetResourceString(492599), resourceCulture);

	internal static string TreeViewActions_RemovedReplaced1LinkToTheDeletedItems => ResourceManager.GetString(StringTable.GetResourceString(492704), resourceCulture);

	internal static string TreeviewActions_RemoveMultipleLinks => ResourceManager.GetString(StringTable.GetResourceString(492811), resourceCulture);

	internal static string TreeViewActions_YouCannotSelectAReplacementValueNoReplacementValues => ResourceManager.GetString(StringTable.GetResourceString(492882), resourceCulture);

	internal static string TreeviewActions_YouCannotSelectAReplacementValueThereAreTooManyDifferent => ResourceManager.GetString(StringTable.GetResourceString(493018), resourceCulture);

	internal static string TreeViewActions_YouCanSelectAReplacementValueFromTheListBelow => ResourceManager.GetString(StringTable.GetResourceString(493164), resourceCulture);

	internal static string TreeViewActionsAddIncidentEvent_New0 => ResourceManager.GetString(StringTable.GetResourceString(493287), resourceCulture);

	internal static string TreeViewActionsAddIncidentEventRCA_AddNew0 => ResourceManager.GetString(StringTable.GetResourceString(493360), resourceCulture);

	internal static string UndoRedo_Delete => ResourceManager.GetString(StringTable.GetResourceString(493445), resourceCulture);
}
}
