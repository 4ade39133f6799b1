/*
 * Builds an Excel matrix that counts, for each job title, the references to it found under each
 * hazard, with hazards grouped by their bow-tie group. BuildHazardReport takes the hazards from
 * HazardList, or every hazard of every group when it is null, puts them into case-file order,
 * gathers all linkable job titles and passes both lists to WriteHazardMatrix. The matrix drops job
 * titles with no counts and writes a rotated header row. For each group it then writes a row of
 * summed counts followed by that group's hazard rows, each group's hazards inside an outline
 * group. If HazardList was null it is set back to null afterwards, so the next run again covers
 * all hazards.
 */
using System.Collections.Generic;
using System.Drawing;
using System;

using Tordaza.BowTieXP.Data;
using Ralnono.Reporting;
using Ralnono.XL;
using SpreadsheetGear;
namespace ActionEnumeration {
public sealed class HazardJobTitleReport : BowTieReportSectionBase,
IHasTreeViewFilterTopLevelCriteria{
/// <summary>
/// Set through HazardList; null means report on every hazard in the case file.
/// </summary>
private List<Hazard> hazards;
private HazardJobTitleReport():
this(BowTieReportSectionBase.CreateEmptyCaseFile()){}
public HazardJobTitleReport(BowTieCaseFile
caseFile):
base(caseFile){
this.Icon = ReportIcons.
ExcelReport;
}public override void GenerateReport(){
Generate();
}public override string Title{
get{return ReportStrings.
RptJobTitleCountsPerHazard_JobTitleSCountPerHazardS;			}
}public override string Category{
get{
return StringTable.
GetResourceString(89387);	}
}public override string Description{
get{
return ReportStrings.
RptJobTitleCountsPerHazard_JobTitleSCountPerHazardS;	}
}public override BowTieCaseFile.LicenseEnum[] RequiredLicenses{
get{return new BowTieCaseFile.LicenseEnum[]{
BowTieCaseFile.LicenseEnum.BowTieXP};		}
}public override string ReportName{
get{ return StringTable.
GetResourceString(398868);}
}public List<Hazard> HazardList{
get{return hazards;}
set{hazards=value;}
}
public void Generate(){
BuildHazardReport(CaseContext,
CaseFileTitle);}
public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit{get{
TreeViewFilterTopLevelCrit criteria=new 
TreeViewFilterTopLevelCrit();
criteria.Required=new Type[]{typeof(
BowTieGroupContainer),typeof(JobTitleContainer)};
return criteria;}}
public void BuildHazardReport(BowTieCaseFile 
caseFile,string caseFileTitle){
List<JobTitle> jobTitles=new List<JobTitle>();
// Remembers whether the hazard list was built here, so it can be reset to null once the report is
// written.
bool reportAll=hazards==null;
if (hazards==null)
{
hazards=new List<Hazard>();
foreach(BowTieGroup group in 
caseFile.BowTieGroupContainer.
BowTieGroups){
foreach(Hazard hazard in 
group.Hazards)
{
hazards.Add(
hazard);
}
}

}
jobTitles.Clear();
foreach(JobTitle jobTitle in 
caseFile.GetAllEntitiesForLinking(typeof
(JobTitle))){
jobTitles.
Add(jobTitle);
}
// The list is rebuilt in group-and-tree order, keeping only hazards found under some group; Clear
// works on the same list object that was assigned through HazardList, so that list is rewritten in
// place.
List<Hazard> previousHazards=new List<Hazard>();
previousHazards.AddRange(hazards);
hazards.Clear();
foreach(BowTieGroup bowTieGroup in 
caseFile.BowTieGroupContainer.BowTieGroups)
{
foreach(Hazard candidate in 
bowTieGroup.Hazards){
if (previousHazards.Contains(candidate))
{
hazards.Add(candidate);
}
}
}
XLHelper helper=new XLHelper();
helper.OpenDocument(true);
helper.SetFontBaseProperties(8);
helper.CaseFileName=
caseFileTitle;
string fileName=BowTieReportSectionBase.GenerateOutputFileName()+helper.FileExtension;
helper.CaseFileName=
caseFileTitle;
helper.SetFontBaseProperties(8);

helper.OpenDocument(false);
// With no job titles or no hazards, no matrix is written and the saved workbook holds only what
// OpenDocument created.
if(jobTitles.Count>0&&
HazardList.Count>0){
WriteHazardMatrix(caseFile,helper,
jobTitles,HazardList);
}
if(reportAll){hazards=null;}

helper.SaveDocument(fileName);
BowTieReportSectionBase.FinishReport(fileName);
}private void WriteHazardMatrix(BowTieCaseFile 
caseFile,
XLHelper helper,List<JobTitle> 
jobTitles,List<Hazard> hazardList){if 
(jobTitles.Count==0||hazardList.Count==0)
{return;}int[,]
counts=new int[jobTitles.Count,hazardList.Count]
;for(int jobIndex=0;jobIndex<jobTitles.Count;jobIndex++){JobTitle 
jobTitle=jobTitles[jobIndex];for(int 
hazardIndex=0;hazardIndex<hazardList.Count;
++hazardIndex)counts[jobIndex,hazardIndex]=0;
// A reference counts toward a hazard when its owner is the hazard itself or has it as nearest
// Hazard ancestor; clipboard entries and owners outside the case-file tree are skipped. Example: a
// job title set on a property of hazard 2 and linked from a barrier under it gives counts[j,2] =
// 2.
foreach(PropertyBackLink propertyBackLink in 
jobTitle.PropertyBackLinks)
{if(propertyBackLink.IsOnClipboard)
{continue;}if
(!propertyBackLink.PropertyOwner.IsPartOfCaseFileTree)
{continue;}Hazard 
hazard=propertyBackLink.PropertyOwner
as Hazard;if (hazard==null)
hazard=propertyBackLink.
PropertyOwner.GetNearestParent<Hazard>();if(hazard!=null)
{int index= hazards.IndexOf(
hazard);if(!(index<0))
{++counts[jobIndex,index];}}}
foreach(BackLink backLink in jobTitle.BackLinks)
{if(backLink.IsOnClipboard)
{continue;}if
(!backLink.Parent.IsPartOfCaseFileTree)
{continue;}Hazard 
hazard=backLink.Parent
as Hazard;if (hazard==null) 
hazard=backLink.Parent.
GetNearestParent<Hazard>();if(hazard!=null)
{int index= hazards.IndexOf(
hazard);if(!(index<0))
{++counts[jobIndex,index];}}}	
}
// A job title is kept if it has a non-zero count for at least one hazard; if none qualifies,
// nothing is written.
List<JobTitle> usedJobTitles=new List<JobTitle>();
for(int jobIndex=0;jobIndex<jobTitles.Count;jobIndex++){
for(int hazardIndex=0;hazardIndex<hazardList.Count;
++hazardIndex){if(counts[jobIndex,hazardIndex]>0)
{usedJobTitles.Add(jobTitles[jobIndex]);break;
}}}if(usedJobTitles.Count==0){return;}
// Copies the kept job titles' rows into a compact matrix whose row index matches usedJobTitles.
int[,] usedCounts=new int[usedJobTitles.Count
,hazardList.Count];for(int 
usedIndex=0;usedIndex<usedJobTitles.Count;
++usedIndex){JobTitle 
usedJobTitle=usedJobTitles[usedIndex];int 
sourceIndex=jobTitles.IndexOf(usedJobTitle)
;for(int column=0;column<hazardList.Count;
column++){usedCounts[usedIndex,
column]=counts[sourceIndex,column];
}}counts=new int[0,0];Cell[] rowCells=
helper.GetNewCells(usedJobTitles.Count+1);
// Column 0 holds hazard and group names; each later column is one used job title.
Cell.SetBorders(rowCells,true);FormatRowCells(rowCells);for
(int usedIndex=0;usedIndex<usedJobTitles.Count
;++usedIndex){JobTitle
usedJobTitle=usedJobTitles[usedIndex];Cell 
headerCell=rowCells[usedIndex+1];
// Text is turned 90 degrees because FormatRowCells makes the job-title columns only 3 units wide.
headerCell.BackgroundColor=Color.Yellow;headerCell.TextAngle=90;
headerCell.Value=usedJobTitle.
Text;headerCell.Font=
helper.FontTableColumnHeader;headerCell.XLWrapText=
true;headerCell.HorizontalAlign=
HorizontalAlignment.Center;headerCell.VerticalAlign=
VerticalAlignment.Bottom;}
// RunningCell.Y-1 is the header row just written; its height of 175 leaves room for the rotated
// titles.
helper.WriteTableRow(rowCells);IRange
range=helper.GetRange(helper.RunningCell.Y-1,0,helper.RunningCell.
Y-1,jobTitles.Count);range.RowHeight=
175;BowTieGroup 
currentGroup=null;Cell[] groupCells=null;
// Rows are buffered so that each group row's totals are complete before anything below the header
// is written.
List<Cell[]> rows=new List<Cell[]>();for(int 
rowIndex=0;rowIndex<hazardList.Count;
++rowIndex){Hazard 
hazard=hazardList[rowIndex];BowTieGroup 
group=hazard.
Parent as BowTieGroup;if(currentGroup!=group)
{currentGroup=group;Cell[] 
newGroupCells=helper.
GetNewCells(usedJobTitles.Count+1);
// The Tag separates group rows from hazard rows when the buffered rows are written out.
newGroupCells[0].Tag=group;
FormatRowCells(newGroupCells);Cell.SetBorders(newGroupCells,true);
Cell.SetColors(newGroupCells,helper.ColorHeader,Color.LightYellow);
Cell.SetFont(newGroupCells,
helper.FontTableColumnHeader);
newGroupCells[0].Font=
helper.FontHeader2a;newGroupCells[0].
Value=currentGroup.Text;groupCells=newGroupCells;
rows.Add(groupCells);}
rowCells=helper.
GetNewCells(usedJobTitles.Count+1);
FormatRowCells(rowCells);
rowCells[0].Value=hazard.Text;
rowCells[0].Tag=hazard;for(int 
usedIndex=0;usedIndex<usedJobTitles.Count
;++usedIndex)
{
// rowIndex follows hazardList, the same order used for the count columns.
int count=usedCounts[usedIndex,rowIndex];
if(count!=0)
{
rowCells[usedIndex+1].
Value=count;
// An empty group cell takes the first count, and later counts are added to it; for example, hazard
// counts 2 and 3 give a group total of 5.
if(groupCells[usedIndex+1].Value.ToString()!="")
{groupCells[usedIndex+1].
Value=(int)groupCells[usedIndex+1].Value+count;}
else{groupCells[usedIndex+1].Value=
count;}
}}SetRunningRowHeight(helper);rows.Add(rowCells);}
// Before each row the running row is set to height 28. A group row closes the previous outline
// group, except for the first group, and then opens a new one; the last group is closed after the
// loop.
helper.ClearGroupingStack();bool firstGroup
=true;foreach(Cell[] row in rows)
{SetRunningRowHeight(helper);if 
(row[0].Tag is BowTieGroup)
{if(firstGroup){firstGroup=false;}
else{helper.EndGroup(true);}}
helper.WriteTableRow(row);
if (row[0].Tag is BowTieGroup)
helper.BeginGroup();}if 
(rows.Count>1){
helper.EndGroup(true);}
// Freezes the header row, scrolls to the top and selects the first cell.
helper.Workbook.ActiveWorksheet.WindowInfo.ScrollRow=0;helper.Workbook.
ActiveWorksheet.WindowInfo.SplitRows=1;helper.Workbook.
ActiveWorksheet.WindowInfo.FreezePanes=true;helper.
GetRange(0,0,0,0).Select();
}private void SetRunningRowHeight(XLHelper 
helper){IRange 
range=helper.GetRange(helper.RunningCell.Y,0,helper.RunningCell.
Y,0);range.EntireRow.RowHeight=28;}private void 
FormatRowCells(Cell[] cells){if 
(cells.Length==0){return;}SetPadding(cells);cells[0].AbsoluteXLWidth=55;
// The name column is 55 wide and right-aligned; count columns are 3 wide and centred.
cells[0].HorizontalAlign=HorizontalAlignment.
Right;cells[0].VerticalAlign=VerticalAlignment.Middle;if 
(cells.Length>1){for (int i=1;i<cells.Length;
i++){cells[i].AbsoluteXLWidth=3;
cells[i].VerticalAlign=VerticalAlignment.Middle;
cells[i].HorizontalAlign=HorizontalAlignment.Center;}}}
private void SetPadding(Cell[] cells){
Cell.SetCellPadding(cells,50,40,40,100);}}}
