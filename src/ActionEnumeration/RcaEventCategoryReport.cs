/*
 * Builds an Excel workbook with a single worksheet listing the case file's RCA event categories.
 * GenerateReport calls Generate, which calls CreateWorkbook. CreateWorkbook configures an
 * XLHelper, opens the document, has WriteSheets name the active sheet and write the list, then
 * saves under a generated name and calls FinishReport.
 */
using System;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Ralnono.Reporting;
using Ralnono.XL;
using SpreadsheetGear;
namespace ActionEnumeration {
public sealed class RcaEventCategoryReport : BowTieReportSectionBase,
IHasTreeViewFilterTopLevelCriteria{
private RcaEventCategoryReport():
this(BowTieReportSectionBase.CreateEmptyCaseFile()){}
public RcaEventCategoryReport(BowTieCaseFile 
caseFile):
base(caseFile){
this.Icon = ReportIcons.
ExcelReport;
}public override void GenerateReport(){
Generate();
}public override string Title{
get{return 
StringTable.GetResourceString(398921);}
}public override string Category{
get{return ReportStrings.Report_Category_Lists;}	
}public override string Description{
get{return "";}
}public override BowTieCaseFile.LicenseEnum[] RequiredLicenses{
// Two license combinations are listed: IncidentXP with Rca, and IncidentXP with TopSetRca.
get{return new BowTieCaseFile.LicenseEnum[]{
BowTieCaseFile.LicenseEnum.IncidentXP|
BowTieCaseFile.LicenseEnum.Rca,
BowTieCaseFile.LicenseEnum.IncidentXP|BowTieCaseFile.LicenseEnum.TopSetRca};}}
public override string ReportName{
get{return 
StringTable.GetResourceString(398962);}
}public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit{get{
// All three types are required; unlike the BFA report there is no AnyOf set.
TreeViewFilterTopLevelCrit criteria=new 
TreeViewFilterTopLevelCrit();criteria.Required=new Type[]
{typeof(RcaEventCategoryContainer),typeof(Tordaza.BowTieXP.Data.Incidents.
IncidentContainer),typeof(IncidentLookupContainer)};return 
criteria;}}
public void Generate(){
CreateWorkbook(CaseContext,CaseFileTitle);}
/// <summary>
/// Helper settings must be applied before OpenDocument, and WriteSheets needs the workbook that
/// OpenDocument creates.
/// </summary>
private void CreateWorkbook(BowTieCaseFile 
caseFile,
string caseFileTitle){XLHelper 
helper=new XLHelper();string fileName=BowTieReportSectionBase.GenerateOutputFileName()+helper.FileExtension;
helper.CaseFileName=caseFileTitle;helper.SubTitle
=Title;helper.SetFontBaseProperties(8);helper.UseCellTextWrapping=false;
helper.UseCellWidthPercentages=false;
helper.OpenDocument(true);
WriteSheets(helper,caseFile);
helper.SaveDocument(fileName);
BowTieReportSectionBase.FinishReport(fileName);}
private void WriteSheets(XLHelper 
helper,BowTieCaseFile caseFile){
// The sheet name is the plural type description, passed through GetValidSheetName before it is
// used.
SheetWriter writer=new 
SheetWriter();string 
sheetName=helper.GetValidSheetName(caseFile.GetPluralTypeDescription(typeof(RcaEventCategory)));
helper.Workbook.ActiveWorksheet.Name=sheetName;writer.
WriteList(helper,
caseFile.RcaEventCategoryContainer.RcaEventCategories);
}}}
