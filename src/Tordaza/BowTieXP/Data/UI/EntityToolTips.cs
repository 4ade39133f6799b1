/*
 * Builds the multi-line tool tip text for model entities in a bowtie case file. The public
 * GetToolTip checks the entity's exact runtime type and hands it to the private overload for that
 * type. Each overload fills a StringBuilder with labels localized through the owning case file's
 * ToTerm and with values read from the entity. Hazards and consequences get one line per named
 * risk matrix, in both an initial and a residual section. Controls list their activities, sorted
 * by the nested comparer. One shared instance is reached through Inst, and it holds no data of its
 * own, so each result depends only on the entity passed in.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bscat;

namespace Tordaza.BowTieXP.Data.UI
{
    /// <summary>
    /// Exposes the ToolTip of most BowTieXP model classes
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors")]
    public class EntityToolTips
    {
        /// <summary>
        /// Private so that the instance created in inst is the only one; callers reach it through
        /// Inst.
        /// </summary>
        private EntityToolTips()
        {
        }
        /// <summary>
        /// Created once when the type is initialized and handed out unchanged by Inst.
        /// </summary>
        private static EntityToolTips inst = new EntityToolTips();

        /// <summary>
        /// Gets a static instance of the EntityToolTips holder class.
        /// </summary>
        public static EntityToolTips Inst
        {
            get { return inst; }
        }

        /// <summary>
        /// Gets the tool tip text for the specified model entity.
        /// </summary>
        /// <param name="et">The entity to introspect.</param>
        /// <returns>A string to use as the entity's tool tip.</returns>
		public string GetToolTip(Entity et)
		{
			// A null entity gives an empty tool tip instead of an exception, so callers can show
			// the result without checking for null first.
			if (et == null) return "";

			// In general, this function works knowing which Entity## to cast to
			// based upon the type found on the entity.  This will work
			// for all concrete classes.
			if (et.GetType() == typeof(Action)) return GetToolTip((Action)et);
			// Every test compares the exact runtime type with ==, not with is. An instance of a
			// subclass matches no branch and falls through to the empty result at the end. Because
			// each test is exact, the order of these checks does not change the outcome.
			if (et.GetType() == typeof(Consequence)) return GetToolTip((Consequence)et);
			if (et.GetType() == typeof(BowTieControl)) return GetToolTip((BowTieControl)et);
			if (et.GetType() == typeof(Hazard)) return GetToolTip((Hazard)et);

            // Incident analysis types are dispatched the same way as the bowtie types above.
            if (et.GetType() == typeof(BscatCausation)) return GetToolTip((BscatCausation)et);
            if (et.GetType() == typeof(IncidentControl)) return GetToolTip((IncidentControl)et);

			// Timeline-related types; some of their overloads return an empty string.
			if(et.GetType()==typeof(BbmEvent)) return GetToolTip((BbmEvent)et);
            if (et.GetType() == typeof(TimelineEvent)) return GetToolTip((TimelineEvent)et);
            if (et.GetType() == typeof(TimelineActor)) return GetToolTip((TimelineActor)et);
            if (et.GetType() == typeof(TimelineColumn)) return GetToolTip((TimelineColumn)et);

			// Reached for any other exact type, including subclasses of the types tested above.
			return "";	// Entity is a type of entity that doesn't have a tooltip
		}

		/// <summary>
		/// Gets a tool tip for the specified ModelCS Action control.
		/// </summary>
		/// <param name="action">Action element family to introspect.</param>
		/// <returns>String containing tool-tip to be displayed.</returns>
		private string GetToolTip(Action action)
		{
			// Each line is "label: value" ending in a newline, so the result also ends with a
			// newline. The labels come from ToTerm on the owning case file, so the action must
			// belong to a case file. ActionParty and Priority are dereferenced for their Text.
			StringBuilder toolTip = new StringBuilder();
			BowTieCaseFile caseFile = action.OwningBowTieCaseFile;
            toolTip.Append(string.Format(caseFile.ToTerm("#Action@p:Code#") + ": {0}\n", action.Code));
            toolTip.Append(string.Format(caseFile.ToTerm("#Action@p:Name#") + ": {0}\n", action.Name));
            toolTip.Append(string.Format(caseFile.ToTerm("#Action@p:Description#") + ": {0}\n", action.Description));
			toolTip.Append(string.Format(caseFile.ToTerm("#Action@p:ActionParty#") + ": {0}\n", action.ActionParty.Text));
			// ToShortDateString formats the target date using the current culture.
			toolTip.Append(string.Format(caseFile.ToTerm("#Action@p:DateTarget#") + ": {0}\n", action.DateTarget.ToShortDateString()));
			toolTip.Append(string.Format(caseFile.ToTerm("#Action@p:Priority#") + ": {0}\n", action.Priority.Text));
			return toolTip.ToString();
		}


		/// <summary>
		/// Gets a tool tip for the specified ModelCS Consequence.
		/// </summary>
		/// <param name="consequence">Consequence element family to introspect.</param>
		/// <returns>String containing tool-tip to be displayed.</returns>
		private string GetToolTip(Consequence consequence)
		{
			// A consequence with no assessed risks returns an empty tool tip before the case file
			// or its matrices are read.
			if (!consequence.HasAnyRisksAssessed) return "";

			BowTieCaseFile caseFile = consequence.OwningBowTieCaseFile;
			DiagramDisplayOptions display = consequence.OwningBowTieCaseFile.DisplayOptions;
			StringBuilder toolTip = new StringBuilder();

            // A risk matrix counts as in use only when its name is non-empty. These eight flags
            // decide which lines appear, and they are reused in both sections, so the initial and
            // residual sections list the same matrices in the same order.
            bool show1 = !String.IsNullOrEmpty(consequence.OwningBowTieCaseFile.RiskMatrix1.MatrixName);
            bool show2 = !String.IsNullOrEmpty(consequence.OwningBowTieCaseFile.RiskMatrix2.MatrixName);
            bool show3 = !String.IsNullOrEmpty(consequence.OwningBowTieCaseFile.RiskMatrix3.MatrixName);
            bool show4 = !String.IsNullOrEmpty(consequence.OwningBowTieCaseFile.RiskMatrix4.MatrixName);
            bool show5 = !String.IsNullOrEmpty(consequence.OwningBowTieCaseFile.RiskMatrix5.MatrixName);
            bool show6 = !String.IsNullOrEmpty(consequence.OwningBowTieCaseFile.RiskMatrix6.MatrixName);
            bool show7 = !String.IsNullOrEmpty(consequence.OwningBowTieCaseFile.RiskMatrix7.MatrixName);
            bool show8 = !String.IsNullOrEmpty(consequence.OwningBowTieCaseFile.RiskMatrix8.MatrixName);

            // When no matrix is named, nothing has been appended yet, so this returns an empty
            // string and no heading is shown.
            if (!(show1 || show2 || show3|| show4|| show5|| show6|| show7|| show8)) return toolTip.ToString();

			// The heading for the initial section is the property description text that the
			// consequence supplies for InitialRiskAssessmentDescription.
			toolTip.Append(consequence.GetPropertyDescription("InitialRiskAssessmentDescription") + "\n");

            // Matrix n is always paired with RiskAssessmentn. Each initial line puts the display
            // code in brackets. For example, a matrix named People whose code is B3 and whose
            // description is Medium gives "People - [B3] (Medium)".
            if (show1) toolTip.Append(String.Format("{0} - [{1}] ({2})", caseFile.RiskMatrix1.MatrixName, caseFile.RiskMatrix1.GetAssessmentDisplayCode(consequence.RiskAssessment1), caseFile.RiskMatrix1.GetRiskAssessmentDescription(consequence.RiskAssessment1)) + "\n");
            if (show2) toolTip.Append(String.Format("{0} - [{1}] ({2})", caseFile.RiskMatrix2.MatrixName, caseFile.RiskMatrix2.GetAssessmentDisplayCode(consequence.RiskAssessment2), caseFile.RiskMatrix2.GetRiskAssessmentDescription(consequence.RiskAssessment2)) + "\n");
            if (show3) toolTip.Append(String.Format("{0} - [{1}] ({2})", caseFile.RiskMatrix3.MatrixName, caseFile.RiskMatrix3.GetAssessmentDisplayCode(consequence.RiskAssessment3), caseFile.RiskMatrix3.GetRiskAssessmentDescription(consequence.RiskAssessment3)) + "\n");
            if (show4) toolTip.Append(String.Format("{0} - [{1}] ({2})", caseFile.RiskMatrix4.MatrixName, caseFile.RiskMatrix4.GetAssessmentDisplayCode(consequence.RiskAssessment4), caseFile.RiskMatrix4.GetRiskAssessmentDescription(consequence.RiskAssessment4)) + "\n");
            if (show5) toolTip.Append(String.Format("{0} - [{1}] ({2})", caseFile.RiskMatrix5.MatrixName, caseFile.RiskMatrix5.GetAssessmentDisplayCode(consequence.RiskAssessment5), caseFile.RiskMatrix5.GetRiskAssessmentDescription(consequence.RiskAssessment5)) + "\n");
            if (show6) toolTip.Append(String.Format("{0} - [{1}] ({2})", caseFile.RiskMatrix6.MatrixName, caseFile.RiskMatrix6.GetAssessmentDisplayCode(consequence.RiskAssessment6), caseFile.RiskMatrix6.GetRiskAssessmentDescription(consequence.RiskAssessment6)) + "\n");
            if (show7) toolTip.Append(String.Format("{0} - [{1}] ({2})", caseFile.RiskMatrix7.MatrixName, caseFile.RiskMatrix7.GetAssessmentDisplayCode(consequence.RiskAssessment7), caseFile.RiskMatrix7.GetRiskAssessmentDescription(consequence.RiskAssessment7)) + "\n");
            if (show8) toolTip.Append(String.Format("{0} - [{1}] ({2})", caseFile.RiskMatrix8.MatrixName, caseFile.RiskMatrix8.GetAssessmentDisplayCode(consequence.RiskAssessment8), caseFile.RiskMatrix8.GetRiskAssessmentDescription(consequence.RiskAssessment8)) + "\n");
			// Leaves a blank line between the initial and residual sections.
			toolTip.Append("\n");

            toolTip.Append(consequence.GetPropertyDescription("ResidualRiskAssessmentDescription") + "\n");

            // Residual lines read the ResidualRiskAssessment fields through the same matrices and
            // print the code without brackets. The example above becomes "People - B3 (Medium)".
            if (show1) toolTip.Append(String.Format("{0} - {1} ({2})", caseFile.RiskMatrix1.MatrixName, caseFile.RiskMatrix1.GetAssessmentDisplayCode(consequence.ResidualRiskAssessment1), caseFile.RiskMatrix1.GetRiskAssessmentDescription(consequence.ResidualRiskAssessment1)) + "\n");
            if (show2) toolTip.Append(String.Format("{0} - {1} ({2})", caseFile.RiskMatrix2.MatrixName, caseFile.RiskMatrix2.GetAssessmentDisplayCode(consequence.ResidualRiskAssessment2), caseFile.RiskMatrix2.GetRiskAssessmentDescription(consequence.ResidualRiskAssessment2)) + "\n");
            if (show3) toolTip.Append(String.Format("{0} - {1} ({2})", caseFile.RiskMatrix3.MatrixName, caseFile.RiskMatrix3.GetAssessmentDisplayCode(consequence.ResidualRiskAssessment3), caseFile.RiskMatrix3.GetRiskAssessmentDescription(consequence.ResidualRiskAssessment3)) + "\n");
            if (show4) toolTip.Append(String.Format("{0} - {1} ({2})", caseFile.RiskMatrix4.MatrixName, caseFile.RiskMatrix4.GetAssessmentDisplayCode(consequence.ResidualRiskAssessment4), caseFile.RiskMatrix4.GetRiskAssessmentDescription(consequence.ResidualRiskAssessment4)) + "\n");
            if (show5) toolTip.Append(String.Format("{0} - {1} ({2})", caseFile.RiskMatrix5.MatrixName, caseFile.RiskMatrix5.GetAssessmentDisplayCode(consequence.ResidualRiskAssessment5), caseFile.RiskMatrix5.GetRiskAssessmentDescription(consequence.ResidualRiskAssessment5)) + "\n");
            if (show6) toolTip.Append(String.Format("{0} - {1} ({2})", caseFile.RiskMatrix6.MatrixName, caseFile.RiskMatrix6.GetAssessmentDisplayCode(consequence.ResidualRiskAssessment6), caseFile.RiskMatrix6.GetRiskAssessmentDescription(consequence.ResidualRiskAssessment6)) + "\n");
            if (show7) toolTip.Append(String.Format("{0} - {1} ({2})", caseFile.RiskMatrix7.MatrixName, caseFile.RiskMatrix7.GetAssessmentDisplayCode(consequence.ResidualRiskAssessment7), caseFile.RiskMatrix7.GetRiskAssessmentDescription(consequence.ResidualRiskAssessment7)) + "\n");
            if (show8) toolTip.Append(String.Format("{0} - {1} ({2})", caseFile.RiskMatrix8.MatrixName, caseFile.RiskMatrix8.GetAssessmentDisplayCode(consequence.ResidualRiskAssessment8), caseFile.RiskMatrix8.GetRiskAssessmentDescription(consequence.ResidualRiskAssessment8)) + "\n");
			// The result ends with a newline after the last residual line.
			return toolTip.ToString();
		}
		/// <summary>
		/// Gets a tool tip for the specified ModelCS BowTieControl.
		/// </summary>
		/// <param name="bowTieControl">BowTieControl element family to introspect.</param>
		/// <returns>String containing tool-tip to be displayed.</returns>
		private string GetToolTip(BowTieControl bowTieControl)
		{
			StringBuilder toolTip = new StringBuilder();
			BowTieCaseFile caseFile = bowTieControl.OwningBowTieCaseFile;

            // The control's text line ends with two newlines, so a blank line separates it from
            // the property lines that follow.
            toolTip.Append(string.Format(caseFile.ToTerm("#BowTieControl@s#") + ": {0}\n", bowTieControl.Text) + "\n");
            toolTip.Append(string.Format(caseFile.ToTerm("#BowTieControl@p:Effectiveness#") + ": {0}", bowTieControl.Effectiveness.Description) + "\n");
            toolTip.Append(string.Format(caseFile.ToTerm("#BowTieControl@p:Criticality#") + ": {0}", bowTieControl.Criticality.Description) + "\n");
            // The Type line also ends with a blank line, which separates the properties from the
            // activity list.
            toolTip.Append(string.Format(caseFile.ToTerm("#BowTieControl@p:Type#") + ": {0}\n", bowTieControl.Type.Description) + "\n");


            // The activity heading and list are added only when the control has at least one
            // activity. A control with no activities ends right after the Type line.
            if (bowTieControl.Activities.Count > 0)
            {
                // Sorts a copy of the activities, so the control's own collection keeps its order.
                List<Activity> activities = ActivityComparer.SortActivities(bowTieControl.Activities);
                // The localized heading is used as the format string with an empty argument array,
                // so nothing is substituted into it.
                toolTip.Append(string.Format(caseFile.ToTerm("#Activity@m#:") + "\n", new object[] { }));
                // A second header line names the column order used by the entries below.
                toolTip.Append(string.Format(caseFile.ToTerm("(#Activity@s# #Activity@p:Category#,  #Activity@p:Responsible#,  #Activity@s#)") + "\n", new object[] { }));

                if (bowTieControl.Activities.Count > 0)
                {
                    foreach (Activity act in activities)
                    {
                        // Each entry reads "- category: responsible code - name". For example,
                        // category Inspection, responsible code OPS and name Weekly check give "-
                        // Inspection: OPS - Weekly check".
                        toolTip.Append(String.Format("- {0}: {1} - {2}", act.Category.Text, act.Responsible.Code, act.Name) + "\n");
                    }
                }
                else
                {
                    toolTip.Append(LocalizedStrings.EntityToolTips_NoneAssigned);
                }

            }
            // With activities listed, the result ends with the newline after the last entry.
            return toolTip.ToString();
        }
        /// <summary>
        /// Gets a tool tip for the specified ModelCS Hazard element.
        /// </summary>
        /// <param name="hazard">Hazard element family to introspect.</param>
        /// <returns>String containing tool-tip to be displayed.</returns>
        private string GetToolTip(Hazard hazard)
		{
			// Follows the same layout as the consequence tool tip. Here the early exits return the
			// empty builder's text, which is also an empty string.
			StringBuilder toolTip = new StringBuilder();
			// Hazards with no assessed risks get no tool tip, and the matrices are never read.
			if (!hazard.HasAnyRisksAssessed) return toolTip.ToString();

			BowTieCaseFile caseFile = hazard.OwningBowTieCaseFile;


            // Only matrices with a non-empty name take part, in both sections below.
            bool show1 = !String.IsNullOrEmpty(caseFile.RiskMatrix1.MatrixName);
            bool show2 = !String.IsNullOrEmpty(caseFile.RiskMatrix2.MatrixName);
            bool show3 = !String.IsNullOrEmpty(caseFile.RiskMatrix3.MatrixName);
            bool show4 = !String.IsNullOrEmpty(caseFile.RiskMatrix4.MatrixName);
            bool show5 = !String.IsNullOrEmpty(caseFile.RiskMatrix5.MatrixName);
            bool show6 = !String.IsNullOrEmpty(caseFile.RiskMatrix6.MatrixName);
            bool show7 = !String.IsNullOrEmpty(caseFile.RiskMatrix7.MatrixName);
            bool show8 = !String.IsNullOrEmpty(caseFile.RiskMatrix8.MatrixName);
            if (!(show1 || show2 || show3 || show4 || show5 || show6 || show7 || show8)) return toolTip.ToString();

			// The heading text comes from the hazard's property description for the initial
			// assessment.
			toolTip.Append(hazard.GetPropertyDescription("InitialRiskAssessmentDescription") + "\n");

            // Initial lines show the display code in brackets, followed by the description in
            // parentheses.
            if (show1) toolTip.Append(String.Format("{0} - [{1}] ({2})", caseFile.RiskMatrix1.MatrixName, caseFile.RiskMatrix1.GetAssessmentDisplayCode(hazard.RiskAssessment1), caseFile.RiskMatrix1.GetRiskAssessmentDescription(hazard.RiskAssessment1)) + "\n");
            if (show2) toolTip.Append(String.Format("{0} - [{1}] ({2})", caseFile.RiskMatrix2.MatrixName, caseFile.RiskMatrix2.GetAssessmentDisplayCode(hazard.RiskAssessment2), caseFile.RiskMatrix2.GetRiskAssessmentDescription(hazard.RiskAssessment2)) + "\n");
            if (show3) toolTip.Append(String.Format("{0} - [{1}] ({2})", caseFile.RiskMatrix3.MatrixName, caseFile.RiskMatrix3.GetAssessmentDisplayCode(hazard.RiskAssessment3), caseFile.RiskMatrix3.GetRiskAssessmentDescription(hazard.RiskAssessment3)) + "\n");
            if (show4) toolTip.Append(String.Format("{0} - [{1}] ({2})", caseFile.RiskMatrix4.MatrixName, caseFile.RiskMatrix4.GetAssessmentDisplayCode(hazard.RiskAssessment4), caseFile.RiskMatrix4.GetRiskAssessmentDescription(hazard.RiskAssessment4)) + "\n");
            if (show5) toolTip.Append(String.Format("{0} - [{1}] ({2})", caseFile.RiskMatrix5.MatrixName, caseFile.RiskMatrix5.GetAssessmentDisplayCode(hazard.RiskAssessment5), caseFile.RiskMatrix5.GetRiskAssessmentDescription(hazard.RiskAssessment5)) + "\n");
            if (show6) toolTip.Append(String.Format("{0} - [{1}] ({2})", caseFile.RiskMatrix6.MatrixName, caseFile.RiskMatrix6.GetAssessmentDisplayCode(hazard.RiskAssessment6), caseFile.RiskMatrix6.GetRiskAssessmentDescription(hazard.RiskAssessment6)) + "\n");
            if (show7) toolTip.Append(String.Format("{0} - [{1}] ({2})", caseFile.RiskMatrix7.MatrixName, caseFile.RiskMatrix7.GetAssessmentDisplayCode(hazard.RiskAssessment7), caseFile.RiskMatrix7.GetRiskAssessmentDescription(hazard.RiskAssessment7)) + "\n");
            if (show8) toolTip.Append(String.Format("{0} - [{1}] ({2})", caseFile.RiskMatrix8.MatrixName, caseFile.RiskMatrix8.GetAssessmentDisplayCode(hazard.RiskAssessment8), caseFile.RiskMatrix8.GetRiskAssessmentDescription(hazard.RiskAssessment8)) + "\n");
			// Blank line between the initial and residual sections.
			toolTip.Append("\n");

            toolTip.Append(hazard.GetPropertyDescription("ResidualRiskAssessmentDescription") + "\n");

            // Residual lines leave the code unbracketed, so the two sections can be told apart.
            if (show1) toolTip.Append(String.Format("{0} - {1} ({2})", caseFile.RiskMatrix1.MatrixName, caseFile.RiskMatrix1.GetAssessmentDisplayCode(hazard.ResidualRiskAssessment1), caseFile.RiskMatrix1.GetRiskAssessmentDescription(hazard.ResidualRiskAssessment1)) + "\n");
            if (show2) toolTip.Append(String.Format("{0} - {1} ({2})", caseFile.RiskMatrix2.MatrixName, caseFile.RiskMatrix2.GetAssessmentDisplayCode(hazard.ResidualRiskAssessment2), caseFile.RiskMatrix2.GetRiskAssessmentDescription(hazard.ResidualRiskAssessment2)) + "\n");
            if (show3) toolTip.Append(String.Format("{0} - {1} ({2})", caseFile.RiskMatrix3.MatrixName, caseFile.RiskMatrix3.GetAssessmentDisplayCode(hazard.ResidualRiskAssessment3), caseFile.RiskMatrix3.GetRiskAssessmentDescription(hazard.ResidualRiskAssessment3)) + "\n");
            if (show4) toolTip.Append(String.Format("{0} - {1} ({2})", caseFile.RiskMatrix4.MatrixName, caseFile.RiskMatrix4.GetAssessmentDisplayCode(hazard.ResidualRiskAssessment4), caseFile.RiskMatrix4.GetRiskAssessmentDescription(hazard.ResidualRiskAssessment4)) + "\n");
            if (show5) toolTip.Append(String.Format("{0} - {1} ({2})", caseFile.RiskMatrix5.MatrixName, caseFile.RiskMatrix5.GetAssessmentDisplayCode(hazard.ResidualRiskAssessment5), caseFile.RiskMatrix5.GetRiskAssessmentDescription(hazard.ResidualRiskAssessment5)) + "\n");
            if (show6) toolTip.Append(String.Format("{0} - {1} ({2})", caseFile.RiskMatrix6.MatrixName, caseFile.RiskMatrix6.GetAssessmentDisplayCode(hazard.ResidualRiskAssessment6), caseFile.RiskMatrix6.GetRiskAssessmentDescription(hazard.ResidualRiskAssessment6)) + "\n");
            if (show7) toolTip.Append(String.Format("{0} - {1} ({2})", caseFile.RiskMatrix7.MatrixName, caseFile.RiskMatrix7.GetAssessmentDisplayCode(hazard.ResidualRiskAssessment7), caseFile.RiskMatrix7.GetRiskAssessmentDescription(hazard.ResidualRiskAssessment7)) + "\n");
            if (show8) toolTip.Append(String.Format("{0} - {1} ({2})", caseFile.RiskMatrix8.MatrixName, caseFile.RiskMatrix8.GetAssessmentDisplayCode(hazard.ResidualRiskAssessment8), caseFile.RiskMatrix8.GetRiskAssessmentDescription(hazard.ResidualRiskAssessment8)) + "\n");
            return toolTip.ToString();
		}

		/// <summary>
		/// Gets a tool tip for the specified ModelCS BscatCausation.
		/// </summary>
		/// <param name="bscatCausation">BscatCausation element family to introspect.</param>
		/// <returns>String containing tool-tip to be displayed.</returns>
        private string GetToolTip(BscatCausation bscatCausation)
        {
            // Prints three sections, each a localized label, a colon and a blank line, then the
            // text.
            StringBuilder toolTip = new StringBuilder();

            BowTieCaseFile caseFile = bscatCausation.OwningBowTieCaseFile;

            // The trailing "\n\n" is added only when the text is non-empty. For example, "Slip"
            // gives "Label:\n\nSlip\n\n", while an empty description leaves just "Label:\n\n", and
            // the next label follows straight after. Because Length is read, each description must
            // be non-null.
            toolTip.Append(string.Format(caseFile.ToTerm("#BscatCausation@p:Level1Description#") + ":\n\n{0}{1}",
                bscatCausation.Level1Description, (bscatCausation.Level1Description.Length > 0) ? "\n\n" : ""));

            toolTip.Append(string.Format(caseFile.ToTerm("#BscatCausation@p:Level2Description#") + ":\n\n{0}{1}",
                bscatCausation.Level2Description, (bscatCausation.Level2Description.Length > 0) ? "\n\n" : ""));

            toolTip.Append(string.Format(caseFile.ToTerm("#BscatCausation@p:Level3Description#") + ":\n\n{0}{1}",
                bscatCausation.Level3Description, (bscatCausation.Level3Description.Length > 0) ? "\n\n" : ""));

            return toolTip.ToString();
        }

		/// <summary>
		/// Gets a tool tip for the specified ModelCS IncidentControl.
		/// </summary>
		/// <param name="incidentControl">IncidentControl element family to introspect.</param>
		/// <returns>String containing tool-tip to be displayed.</returns>
        private string GetToolTip(IncidentControl incidentControl)
        {
            // Uses the same section pattern as the causation tool tip, for five fields in a fixed
            // order.
            StringBuilder toolTip = new StringBuilder();

            BowTieCaseFile caseFile = incidentControl.OwningBowTieCaseFile;

            // Each field's Length is read to decide on the trailing blank line, so every one of
            // the five text properties must be non-null.
            toolTip.Append(string.Format(caseFile.ToTerm("#IncidentControl@p:Description#") + ":\n\n{0}{1}",
                incidentControl.Description, (incidentControl.Description.Length > 0) ? "\n\n" : ""));

            toolTip.Append(string.Format(caseFile.ToTerm("#IncidentControl@p:FailureDescription#") + ":\n\n{0}{1}",
                incidentControl.FailureDescription, (incidentControl.FailureDescription.Length > 0) ? "\n\n" : ""));

            toolTip.Append(string.Format(caseFile.ToTerm("#IncidentControl@p:FailureDetails#") + ":\n\n{0}{1}",
                incidentControl.FailureDetails, (incidentControl.FailureDetails.Length > 0) ? "\n\n" : ""));

            toolTip.Append(string.Format(caseFile.ToTerm("#IncidentControl@p:Challenge#") + ":\n\n{0}{1}",
                incidentControl.Challenge, (incidentControl.Challenge.Length > 0) ? "\n\n" : ""));

            toolTip.Append(string.Format(caseFile.ToTerm("#IncidentControl@p:Response#") + ":\n\n{0}{1}",
                incidentControl.Response, (incidentControl.Response.Length > 0) ? "\n\n" : ""));

            return toolTip.ToString();
        }

		/// <summary>
		/// Gets a tool tip for the specified ModelCS BbmEvent.
		/// </summary>
		/// <param name="bbmEvent">BbmEvent element family to introspect.</param>
		/// <returns>String containing tool-tip to be displayed.</returns>
		private string GetToolTip(BbmEvent bbmEvent)
		{
			// Produces a single section in the same label, blank line, text pattern.
			StringBuilder toolTip = new StringBuilder();

			BowTieCaseFile caseFile = bbmEvent.OwningBowTieCaseFile;

            toolTip.Append(string.Format(caseFile.ToTerm("#IncidentControl@p:Description#") + ":\n\n{0}{1}",
                bbmEvent.Description, (bbmEvent.Description.Length > 0) ? "\n\n" : ""));

			return toolTip.ToString();
		}

		/// <summary>
		/// Gets a tool tip for the specified Model RcaEvent.
		/// </summary>
		/// <param name="rcaEvent">RcaEvent element family to introspect.</param>
		/// <returns>String containing tool-tip to be displayed.</returns>
		private string GetToolTip(RcaEvent rcaEvent)
		{
			return "";
		}

		/// <summary>
		/// Gets a tool tip for the specified ModelCS TimelineColumn.
		/// </summary>
		/// <param name="timelineColumn">TimelineColumn element family to introspect.</param>
		/// <returns>String containing tool-tip to be displayed.</returns>
		private string GetToolTip(TimelineColumn timelineColumn)
		{
			return "";
		}

		/// <summary>
		/// Gets a tool tip for the specified ModelCS TimelineActor.
		/// </summary>
		/// <param name="timelineActor">TimelineActor element family to introspect.</param>
		/// <returns>String containing tool-tip to be displayed.</returns>
		private string GetToolTip(TimelineActor timelineActor)
		{
			return "";
		}

		/// <summary>
		/// Gets a tool tip for the specified ModelCS TimelineEvent.
		/// </summary>
		/// <param name="timelineEvent">TimelineEvent element family to introspect.</param>
		/// <returns>String containing tool-tip to be displayed.</returns>
		private string GetToolTip(TimelineEvent timelineEvent)
		{
			// Each label term starts with "\n", so every field, including the first, begins on a
			// new line. The leading newline is removed by the Trim at the end.
			StringBuilder toolTip = new StringBuilder();

			BowTieCaseFile caseFile = timelineEvent.OwningBowTieCaseFile;
            toolTip.Append(string.Format(caseFile.ToTerm("\n#TimelineEvent@p:TimelineConfidenceLevel#") + ": {0}", timelineEvent.TimelineConfidenceLevel.Description));
            toolTip.Append(string.Format(caseFile.ToTerm("\n#TimelineEvent@p:TimelineCategory#") + ": {0}", timelineEvent.TimelineCategory.Description));
            toolTip.Append(string.Format(caseFile.ToTerm("\n#TimelineEvent@p:TimelineLocation#") + ": {0}", timelineEvent.TimelineLocation.Description));
            // The document link block is added only when there are links. It is preceded by a
            // blank line, and each link's text follows on its own "- " line.
            if (timelineEvent.DocumentLinks.Count > 0)
            {
                toolTip.Append(string.Format(caseFile.ToTerm("\n\n#DocumentLink@m#:"), new object[] { }));
                foreach (DocumentLink dl in timelineEvent.DocumentLinks)
                    toolTip.Append(string.Format("\n- {0}", dl.Text));
            }

			// Trim removes the leading newline left by the first field and any whitespace at
			// either end.
			return toolTip.ToString().Trim();
		}


		/// <summary>
		/// Gets the text to display on the status bar when the item has the mouse over it
		/// describing the same content that is in the tool tip. 
		/// </summary>
		/// <param name="et">The item to get the status bar text for.</param>
		/// <returns>A single line string containing the text to appear in the status bar</returns>
		public string GetStatusBarText(Entity et)
		{
			// Convenience overload for callers that have no use for the color; the value returned
			// through the out parameter is discarded.
			Color dummy;
			return GetStatusBarText(et, out dummy);
		}

        /// <summary>
        /// Gets the text to display on the status bar when the item has the mouse over it
        /// describing the same content that is in the tool tip. 
        /// </summary>
        /// <param name="et">The item to get the status bar text for.</param>
        /// <returns>A single line string containing the text to appear in the status bar</returns>
        public string GetStatusBarText(Entity et, out Color color)
		{
			color = SystemColors.ControlText;
            return "";
		}


		/// <summary>
		/// Orders activities first by where their category sits in the case file's list of activity
		/// categories, then by the activity's own CompareTo, and finally by hash code.
		/// </summary>
		private class ActivityComparer : IComparer<Activity>
		{
            /// <summary>
            /// Copies the entity list into a new List and sorts that copy, leaving the source list
            /// unchanged. List.Sort is not stable, and the hash code tie-break in Compare makes
            /// most remaining ties decide an order.
            /// </summary>
            public static List<Activity> SortActivities(EntityList<Activity> et)
            {
                List<Activity> activities = new List<Activity>();
                foreach (Activity a in et)
                    activities.Add(a);
                activities.Sort(new ActivityComparer());
                return activities;
            }


			public int Compare(Activity actX, Activity actY)
			{
				// Null activities sort after all non-null ones, and two nulls compare as equal.
				if (actX == null && actY == null) return 0;
				if (actX == null && actY != null) return 1;
				if (actX != null && actY == null) return -1;

				ActivityCategory actCatX = actX.Category;
				ActivityCategory actCatY = actY.Category;

				// The category list is fetched from the first activity's category's case file on
				// every comparison. Each activity must therefore have a category that belongs to a
				// case file.
				Entity[] cats = actCatX.OwningBowTieCaseFile.GetAllEntitiesForBinding(typeof(ActivityCategory));
				// IndexOf returns -1 for a category that is not in the list, so such activities
				// sort before all listed ones. For example, with categories [A, B], an activity in
				// B (index 1) sorts after one in A (index 0).
				int iCatX = Array.IndexOf(cats, actCatX);
				int iCatY = Array.IndexOf(cats, actCatY);

				int retCmp = iCatX.CompareTo(iCatY);
				// Activities in the same category are ordered by Activity.CompareTo.
				if (retCmp == 0) retCmp = actX.CompareTo(actY);
				// As a last resort the hash codes are compared. Two distinct activities that share
				// a hash code still compare as equal.
				if (retCmp == 0) retCmp = actX.GetHashCode().CompareTo(actY.GetHashCode());
				return retCmp;
			}

		}
	}
}
