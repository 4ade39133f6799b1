/*
 * Builds an Excel workbook that lists the case file's BFA causes, with one worksheet for each of
 * the three cause levels. GenerateReport calls Generate, which passes the case context and title
 * to CreateWorkbook. CreateWorkbook configures an XLHelper, opens the document, lets WriteSheets
 * fill the sheets, saves under a generated output name and passes that file to FinishReport. The
 * tree-view filter asks for both incident containers plus at least one of the three cause
 * containers.
 */
using System;
using Ralnono.XL;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bfa;
using Ralnono.Reporting;
using SpreadsheetGear;
namespace ActionEnumeration {
public sealed class BfaCauseReport : BowTieReportSectionBase,
IHasTreeViewFilterTopLevelCriteria{
private BfaCauseReport():
this(BowTieReportSectionBase.CreateEmptyCaseFile()){}
public BfaCauseReport(BowTieCaseFile 
caseFile):
base(caseFile){
this.Icon = ReportIcons.
ExcelReport;
}public override void GenerateReport(){
Generate();
}public override string Title{
get{return 
ReportStrings.RptListBfaLists_BFALists;
}}public override string Category{get{
return 
ReportStrings.Report_Category_Lists;}
}public override string Description{get{return "";}}public 
override BowTieCaseFile.LicenseEnum[] RequiredLicenses{get{return 
new BowTieCaseFile.LicenseEnum[]{BowTieCaseFile.LicenseEnum.IncidentXP|
BowTieCaseFile.LicenseEnum.Bfa};}}public override string 
ReportName{get{return 
StringTable.GetResourceString(398979);}}
public void Generate(){
CreateWorkbook(CaseContext,CaseFileTitle);
}public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit{get{
// Required types must all be present, while AnyOf is satisfied by any one of the three cause-level
// containers.
TreeViewFilterTopLevelCrit criteria=new 
TreeViewFilterTopLevelCrit();criteria.Required=new Type[]
{typeof(IncidentLookupContainer),typeof(Tordaza.BowTieXP.Data.Incidents.
IncidentContainer)};criteria.AnyOf=new Type[]{typeof(
BfaLevel1CauseContainer),typeof(BfaLevel2CauseContainer),typeof(
BfaLevel3CauseContainer)};return criteria;}}
/// <summary>
/// The helper's title, font and layout settings are applied before OpenDocument, and WriteSheets
/// runs only after it, because WriteSheets works on helper.Workbook.
/// </summary>
private void CreateWorkbook(BowTieCaseFile 
caseFile,
string caseFileTitle){XLHelper 
helper=new XLHelper();string fileName=BowTieReportSectionBase.GenerateOutputFileName()+helper.FileExtension;
helper.CaseFileName=caseFileTitle;helper.SubTitle
=Title;helper.SetFontBaseProperties(8);helper.UseCellTextWrapping=false;
helper.UseCellWidthPercentages=false;
helper.OpenDocument(true);WriteSheets(helper,caseFile)
;helper.SaveDocument(fileName);
BowTieReportSectionBase.FinishReport(fileName);
}private void WriteSheets(XLHelper 
helper,BowTieCaseFile caseFile){
SheetWriter writer=new 
SheetWriter();string 
sheetName=helper.GetValidSheetName(caseFile.GetPluralTypeDescription(typeof(BfaLevel1Cause)));
// Each level renames whichever worksheet is active at that moment, so the NewPage calls between
// the levels decide which sheet receives which name; the final Select makes the first sheet the
// one shown.
helper.Workbook.ActiveWorksheet.Name=sheetName;writer.
WriteList(helper,caseFile.BfaLevel1CauseContainer.BfaLevel1Causes);
helper.NewPage();sheetName=
helper.GetValidSheetName(caseFile.GetPluralTypeDescription(typeof(
BfaLevel2Cause)));helper.Workbook.ActiveWorksheet.Name=
sheetName;writer.WriteList(helper,caseFile
.BfaLevel2CauseContainer.BfaLevel2Causes);helper.
NewPage();sheetName=helper.
GetValidSheetName(caseFile.GetPluralTypeDescription(typeof(
BfaLevel3Cause)));helper.Workbook.ActiveWorksheet.Name=
sheetName;writer.WriteList(helper,caseFile
.BfaLevel3CauseContainer.BfaLevel3Causes);helper.
Workbook.Worksheets[0].Select();}}}
