/*
 * Builds an Excel workbook that lists every management system's activities as an indented tree,
 * with one row per activity and a block of activity properties to the right. WriteReport first
 * finds the deepest activity nesting across all management systems, then writes a header row, a
 * legend line and the activity rows, and finally auto-fits the data columns and saves. Each row
 * has the same width, maxDepth + DataColumnCount + DataColumnOffset, so the tree part and the data
 * block line up for every activity. WriteActivity recurses through sub-activities, grouping each
 * activity's children under its row. Rows of activities without a live link from a BowTieControl
 * are drawn in maroon.
 */
using System;
using Tordaza.BowTieXP.Data;
using Ralnono.XL;
using Ralnono.Reporting;
using System.Drawing;
using System.Collections.Generic;
namespace ActionEnumeration
{
/// <summary>
/// Class that provides the report feature:
/// Activities linked to Controls Hierarchical List.
/// </summary>
sealed public class ActivitiesLinkedToControlsReport : BowTieReportSectionBase , Tordaza.BowTieXP.Data.IHasTreeViewFilterTopLevelCriteria
{
/// <summary>
/// Number of property columns written per activity, from Category through Description.
/// </summary>
const int DataColumnCount = 9;

/// <summary>
/// The property block starts this many columns after maxDepth; with maxDepth 2 the data sits in
/// columns 7 to 15 and each row is 16 cells wide.
/// </summary>
const int DataColumnOffset = 5;

/// <summary>
/// Private default constructor
/// </summary>
ActivitiesLinkedToControlsReport():this(BowTieReportSectionBase.CreateEmptyCaseFile()){}

/// <summary>
/// Constructor
/// </summary>
public ActivitiesLinkedToControlsReport(Tordaza.BowTieXP.Data.BowTieCaseFile caseFile):base(caseFile){Icon = ReportIcons.ActivitiesLinkedToControls;}

#region Overrides of BowTieReportSectionBase
/// <summary>
/// report title
/// </summary>
public override string Title{get{return ReportStrings.RptActivitiesLinkedToControlsHierarchicalList_Title;}}

/// <summary>
/// button title
/// </summary>
public override string Category{get{return 
StringTable.GetResourceString(184316);}}

/// <summary>
/// long description
/// </summary>
public override string Description {get{return 
ReportStrings.RptActivitiesLinkedToControlsHierarchicalList_Description;}}

/// <summary>
/// license/purchase option string of comma-separated Functions
/// </summary>
public override Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum[] RequiredLicenses{get{return new BowTieCaseFile.LicenseEnum[] {BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Advanced};}}

/// <summary>
/// report heading
/// </summary>
public override string ReportName{get{return StringTable.GetResourceString(410474);}}

/// <summary>
/// Code to specify filter levels required for ManagementSystems tree views
/// displaying bowties.
/// </summary>
public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
{get { var t = new TreeViewFilterTopLevelCrit();
// Requires both the bowtie group container and the management system container levels in the tree
// view filter.
t.Required = new Type[]{typeof(BowTieGroupContainer), typeof(ManagementSystemContainer)};

return t;}}
/// <summary>
/// Driver 
/// </summary>
    public override void GenerateReport()
    {
        // Takes the case file and its title from the base class.
        WriteReport(CaseContext, CaseFileTitle);
    }

/// <summary>
/// Creates the report workbook for a case file
/// </summary>
/// <param name="caseFile"></param>
/// <param name="caseFileName"></param>
public void WriteReport(BowTieCaseFile caseFile, string caseFileName)
{if(caseFileName == null) caseFileName = "";
if(caseFile==null)return;
caseFile.GetTypeDescriptionObject(typeof(BowTieControl));
var activityDescription = caseFile.GetTypeDescriptionObject(typeof(Activity));
var xlHelper = new XLHelper();
var fileName = BowTieReportSectionBase.GenerateOutputFileName() + xlHelper.FileExtension;
var subTitle = 
caseFile.ToTerm(ReportStrings.RptActivitiesLinkedToControlsHierarchicalList_SubTitle);
xlHelper.CaseFileName = caseFileName;
xlHelper.SubTitle = subTitle;
xlHelper.SetFontBaseProperties(8f);
xlHelper.UseCellTextWrapping = false;

// The document must be open before any header, legend or row is written.
xlHelper.OpenDocument(true);            // View report within Excel

var notLinkedLegend = caseFile.ToTerm(ReportStrings.RptActivitiesLinkedToControlsHierarchicalList_RedNotLinkedToAnyBowTieControl);
var maxDepth = 0;//Max depth of activities
// The deepest nesting across all management systems is found before any output, because the header
// and every row use the same width.
foreach (ManagementSystem element in caseFile.ManagementSystemContainer.ManagementSystems)
{
  var depth = GetMaxDepth<Activity>(element.Activities, activity => activity.Activities);
  if(depth > maxDepth)maxDepth = depth;
}
WriteColumnHeaders(caseFile, xlHelper, maxDepth);
// The legend explains the maroon colour that WriteActivity gives to unlinked activities.
xlHelper.Write(subTitle + StringTable.GetResourceString(3451) + notLinkedLegend);
xlHelper.NewLine();
// Set after the header and legend are written, so the WidthPerc values given by WriteActivity
// apply to the activity rows.
xlHelper.UseCellWidthPercentages = true;
//Write full table of result.
foreach (var managementSystem in caseFile.ManagementSystemContainer.ManagementSystems)
{
foreach (var activity in managementSystem.Activities)
{
WriteActivity(xlHelper, caseFile, activity, 0, maxDepth);
}
}
// Clears the grouping state left by the nested BeginGroup/EndGroup calls once all rows are
// written.
xlHelper.ClearGroupingStack();


// Only the property columns are auto-fitted; with maxDepth 3 these are columns 8 to 16.
var firstDataColumn = maxDepth + DataColumnOffset;
for(var column = firstDataColumn; column <
maxDepth + DataColumnCount + DataColumnOffset; 
column++)
{
xlHelper.Workbook.ActiveWorksheet.Cells[0,column].
    EntireColumn.AutoFit();
}

#region Wrap up
// The workbook is saved under the generated name and that file is then handed to FinishReport.
xlHelper.SaveDocument(fileName);

BowTieReportSectionBase.FinishReport(fileName);
#endregion

}

private void WriteColumnHeaders  (BowTieCaseFile caseFile, XLHelper xlHelper, int maxDepth)
{
var activityDescription = caseFile.GetTypeDescriptionObject(typeof(Activity));

// The header row uses the same cell count as the activity rows so its labels sit above the
// matching property columns.
Cell[] cells = xlHelper.GetNewCells(maxDepth + DataColumnCount +
        DataColumnOffset);
Cell.SetFont(cells, xlHelper.FontTableColumnHeader);

//Write 1st set of headers
for(var column =  maxDepth;  column < 
    maxDepth + DataColumnCount;
column++){cells[column].Borders = true;}

// Labels come from the Activity type's property descriptions, so they follow the case file's own
// wording.
cells[maxDepth + DataColumnOffset].Value = 
    activityDescription.GetPropertyDescription(
StringTable.GetResourceString(21996));
cells[maxDepth + DataColumnOffset+1].Value = 
    activityDescription.GetPropertyDescription(
StringTable.GetResourceString(93778));
cells[maxDepth + DataColumnOffset+2].Value = 
    activityDescription.GetPropertyDescription(
StringTable.GetResourceString(93828));
cells[maxDepth + DataColumnOffset+3].Value = 
    activityDescription.GetPropertyDescription(
StringTable.GetResourceString(93660));
cells[maxDepth + DataColumnOffset+4].Value = 
    activityDescription.GetPropertyDescription(
StringTable.GetResourceString(93685));
cells[maxDepth + DataColumnOffset+5].Value = 
    activityDescription.GetPropertyDescription(
StringTable.GetResourceString(93894));
cells[maxDepth + DataColumnOffset+6].Value = 
    activityDescription.GetPropertyDescription(
StringTable.GetResourceString(93651));
cells[maxDepth + DataColumnOffset+7].Value = 
    activityDescription.GetPropertyDescription(
StringTable.GetResourceString(5162));
cells[maxDepth + DataColumnOffset+8].Value = 
    activityDescription.GetPropertyDescription(
StringTable.GetResourceString(14444));

xlHelper.WriteTableRow(cells);
}
private void WriteActivity(XLHelper xlHelper, BowTieCaseFile caseFile, Activity activity, 
int depth, int maxDepth)
{
//subsection elements that have links in parents
var isLinkedToControl = false;
// An activity counts as linked only when a back link's parent is exactly BowTieControl (subclasses
// fail the GetType test) and that link is not on the clipboard.
foreach(var backLink in activity.BackLinks)
{
    if(backLink.Parent.GetType() == typeof(BowTieControl) &&
!backLink.IsOnClipboard)
    {
isLinkedToControl = true;
break;
    }
}

var cells = xlHelper.GetNewCells(maxDepth + DataColumnCount + 
                    DataColumnOffset);
// Columns to the left of the activity's depth stay narrow so the text indents by level, while its
// own column and those to the right get a wider share.
for(var column = 0; column < depth; 
column++) cells[column].WidthPerc = 2;

for(var 
column = depth; 
column < maxDepth + DataColumnCount + DataColumnOffset; 
column++) cells[column].WidthPerc = 15;

Cell.SetBorders(cells, true);
// Top-level activities use the column header font to stand out from nested ones.
if(depth > 0)
{
    cells[depth].Font = xlHelper.FontNormal;
}
else cells[depth].Font = xlHelper.FontTableColumnHeader;
cells[depth].Value = activity.Text;
var textColor = Color.DarkBlue;
if(!isLinkedToControl)textColor = Color.Maroon;
cells[depth].ForegroundColor = textColor;



// The colour is also applied from maxDepth onward, so the whole property block matches the
// activity's linked state.
for(var column = maxDepth; column < maxDepth + DataColumnCount + 
DataColumnOffset; 
column++) 
{
    cells[column].ForegroundColor = textColor;
}
var element = activity;
// Null-valued lookups become empty cells, while Verification, Code, Name and Description are
// written as they are.
cells[maxDepth + DataColumnOffset].Value = 
    element.Category.IsNullValue ? "" : element.Category.Text;
cells[maxDepth + DataColumnOffset+1].Value = 
    element.Frequency.IsNullValue ? "" : element.Frequency.Text;
cells[maxDepth + DataColumnOffset+2].Value = 
    element.Responsible.IsNullValue ? "" : element.Responsible.Text;
cells[maxDepth + DataColumnOffset+3].Value = 
element.Verification;
// The build-complete flag is shown as the report's Yes or No text.
cells[maxDepth + DataColumnOffset+4].Value = 
   element.SignOffBuildComplete ? 
ReportStrings.Report_Yes : ReportStrings.Report_No;
cells[maxDepth + DataColumnOffset+5].Value = 
    element.SignOffAuthorized.IsNullValue ? "" : element.SignOffAuthorized.Text;
cells[maxDepth + DataColumnOffset+6].Value = element.Code;
cells[maxDepth + DataColumnOffset+7].Value = element.Name;
cells[maxDepth + DataColumnOffset+8].Value = element.Description;

// A blank line goes before each top-level activity, separating the trees of separate roots.
if(element.Parent is ManagementSystem)xlHelper.NewLine();

xlHelper.WriteTableRow(cells);

  //Write row of activity
xlHelper.BeginGroup();
//Write the children of the activity
foreach (var _subActivity in activity.Activities)
{
    WriteActivity(xlHelper,
caseFile, 
_subActivity, depth+1,
maxDepth);
}
// Closes the group opened above once all descendants have been written recursively.
xlHelper.EndGroup(true);
}//WriteActivity

#endregion
}//ActivitiesLinkedToControlsReport
}//ActionEnumeration
