/*
 * Renders a list of pending modifications (PageCache items) as formatted rich text in a read-only
 * RichTextBox, after a header that says what is being compared. Callers pass data through one of
 * the two SetSource overloads. Each overload records its inputs and the mode (whole case file or
 * single entity) in fields, then calls DrawContent. DrawContent writes the header and walks the
 * list, calling DrawNormalMod per item; that method builds each entry from many AppendRichText
 * calls, each inserting text at the end with its own font and colour. ReverseView chooses between
 * an inline parent-based layout and one that prints entity paths through DrawEntityLocation and
 * ParseEntityPath; the toolbar toggles that flag and redraws, or saves the rendered text to a
 * temporary RTF file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Properties;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
	/// <summary>
	/// This control is able to display the script that describes the prospective updates to be carried out on a source bow tie case file.
	/// </summary>
	internal sealed class ScriptViewerControl : System.Windows.Forms.UserControl
	//-----------------------------------------------------------
	{
		/// <summary>
		/// InitializeComponent has to run first, because the tab stops captured below and the
		/// initial draw both read richTextBoxOutput.
		/// </summary>
		public ScriptViewerControl()
		//--------------------------
		{
			InitializeComponent();
			// The flag is read at draw time, so changing it later only takes effect on the next
			// redraw.
			ShowChildDeletions = false;

			// remember the default tabs so they can be restored later
			selectionTabsHolder = richTextBoxOutput.SelectionTabs;
			// Passing the same DPI twice makes this a plain first pass: toolbar icons are rendered
			// and DrawContent runs, which at this point only clears the box because no
			// modification list has been set yet.
			RescaleForm(this.GetDeviceDpi(), this.GetDeviceDpi());
		}

		// automatically re-scale for Hi-Dpi display
		protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
		//--------------------------------------------------------------------------------
		{
			// The base call rescales the standard layout before the icons are re-rendered and the
			// text is rebuilt at the new DPI.
			base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
			RescaleForm(deviceDpiOld, deviceDpiNew);
		}
		// instance variables
		// void rescale icons in toolstrip
		private void RescaleForm(int deviceDpiOld, int deviceDpiNew)
		//-----RescaleForm--------------------------------------------
		{
			// The two DPI arguments are not used here; icons are re-rendered for the control's
			// current state and the whole script is redrawn from the stored fields.
			DpiTools.RenderToolStripIcons(richTextBoxToolStrip);
			DrawContent();
		}

		/// <summary>
		/// Tab stops the text box had right after construction; RestoreSelectionTabs puts them back
		/// after drawing code has set tabs for a section.
		/// </summary>
		private int[] selectionTabsHolder;

		// Red, green, blue wotuld look better, but some people colourblind

		private static readonly System.Drawing.Color normalColor = System.Drawing.SystemColors.ControlText;
		/// <summary>
		/// Used for the type descriptions that precede each quoted entity text.
		/// </summary>
		private static readonly System.Drawing.Color extraColorFrom = System.Drawing.Color.Gray;
		/// <summary>
		/// Used for indented detail lines such as property differences and collection changes.
		/// </summary>
		private static readonly System.Drawing.Color extraColor = System.Drawing.Color.FromArgb(80, 80, 80);
		private static readonly System.Drawing.Color changedColor = System.Drawing.Color.Gray;
		/// <summary>
		/// Used only for the small-print entity location lines of the reversed layout.
		/// </summary>
		private static readonly System.Drawing.Color infoColor = System.Drawing.Color.RoyalBlue;

		/// <summary>
		/// Selects the layout DrawNormalMod uses; setting it does not redraw by itself, which is
		/// why the toolbar toggle sets it and then calls SetSource.
		/// </summary>
		public bool ReverseView = false;

		// fonts to use
		Font sansSerifFontRegular = new Font(FontFamily.GenericSansSerif, 9.0f, FontStyle.Regular);
		Font monoFontRegular = new Font(FontFamily.GenericMonospace, 9.0f, FontStyle.Regular);
		Font sansSerifFontItalic = new Font(FontFamily.GenericSansSerif, 9.0f, FontStyle.Italic);
		/// <summary>
		/// Smaller italic font reserved for entity locations written by DrawEntityLocation.
		/// </summary>
		Font sansSerifFontSmallItalic = new Font(FontFamily.GenericSansSerif, 7.0f, FontStyle.Italic);

		// options for what to show
		private bool _showChildDeletions = false; // if true, deletions of child items are listed too

		// options for how to descriobe what we show
		private enum SourceKind { None = 0, CaseFile = 1, Entity = 2 }; // the two legal modes of this dialog
		/// <summary>
		/// Set by whichever SetSource overload ran last; while it is None, RefreshSource does
		/// nothing.
		/// </summary>
		private SourceKind _updateScriptMode = SourceKind.None; // default to unknown

		// memeber variables
		public static int MaxModifications = 1000;

		/// <summary>
		/// The modifications to render, in display order. When null, DrawContent stops right after
		/// clearing the box; when empty, it draws the header plus a no-differences message.
		/// </summary>
		private List<PageCache> _singleModList = null;

		// the case file shown by this control
		private BowTieCaseFile _caseFile = null;

		/// <summary>
		/// Only filled in CaseFile mode; the Entity overload sets both to null.
		/// </summary>
		private BowTieCaseFile __originalCaseFile = null;
		private BowTieCaseFile __changedCaseFile = null;

		/// <summary>
		/// Case file used to look up type descriptions for entities; when null, the description
		/// helpers fall back to their placeholder text.
		/// </summary>
		private BowTieCaseFile _privateSubjectBowtie = null;

		/// <summary>
		/// Both file names feed the header text and are kept so a redraw can rebuild it.
		/// </summary>
		private string _sourceCaseFilename = null;
		private string _altCaseFilename = null;
		/// <summary>
		/// Only filled in Entity mode. These are the pair the header describes and the pair the
		/// toggle handler redraws from.
		/// </summary>
		private Tordaza.BowTieXP.Data.Entity _UpdateScriptEntity1 = null;
		private Tordaza.BowTieXP.Data.Entity _UpdateScriptEntity2 = null;

		// controls
		private System.Windows.Forms.RichTextBox richTextBoxOutput;
		/// <summary>
		/// Toolbar holding the two menu items; its icons are re-rendered whenever RescaleForm runs.
		/// </summary>
		private System.Windows.Forms.ToolStrip richTextBoxToolStrip;
		/// <summary>
		/// Its Click saves the rendered RTF; DrawContent sets its Enabled state after each draw.
		/// </summary>
		private System.Windows.Forms.ToolStripMenuItem modifyPrintOrCopyBtn;
		/// <summary>
		/// Its checked state drives ReverseView through the toggle handler.
		/// </summary>
		private System.Windows.Forms.ToolStripMenuItem copyAndPrintMenuItem;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Read each time DrawNormalMod meets a DeleteChild item; when false such items produce no
		/// text but still count towards the modification limit in DrawContent.
		/// </summary>
		public bool ShowChildDeletions
		{
			get { return _showChildDeletions; }
			set { _showChildDeletions = value; }
		}

		public BowTieCaseFile CaseFile
		{
			get { return _caseFile; }
			// Assigning redraws through RefreshSource, which rebuilds from the values the last
			// SetSource call stored.
			set
			{
				_caseFile = value;
				RefreshSource();
			}
		}

		/// <summary>
		/// redisplay the current source, if there is one
		/// </summary>
		private void RefreshSource()
		//--------------------------
		{
			// Re-enters the SetSource overload matching the current mode, passing the stored
			// arguments.
			switch (_updateScriptMode)
			{
				case SourceKind.CaseFile:
					// Both sides must be present before redrawing; otherwise the box keeps its
					// current content.
					if (__originalCaseFile != null && __changedCaseFile != null)
					{
						SetSource(__originalCaseFile, _sourceCaseFilename, __changedCaseFile, _altCaseFilename, _singleModList, _privateSubjectBowtie);
					}
					break;
				case SourceKind.Entity:
					if (_UpdateScriptEntity1 != null && _UpdateScriptEntity2 != null)
					{
						SetSource(_UpdateScriptEntity1, _sourceCaseFilename, _UpdateScriptEntity2, _altCaseFilename, _singleModList, _privateSubjectBowtie);
					}
					break;
			}
		}

		/// <summary>
		/// Switches to whole-case-file mode and records every argument for later redraws. It clears
		/// the entity pair so the header and the toggle take the case-file path, then redraws
		/// immediately.
		/// </summary>
		public void SetSource(Tordaza.BowTieXP.Data.BowTieCaseFile originalCaseFile, string sourceCaseFilename, Tordaza.BowTieXP.Data.BowTieCaseFile changedCaseFile, string altCaseFilename, List<PageCache> exactChangeInstructions, Tordaza.BowTieXP.Data.BowTieCaseFile displayBowtie)
		//-----SetSource--
		{
			// Setting the type
			// so we may display information about mods
			// to a full casefile
			_updateScriptMode = SourceKind.CaseFile;

			// the two casefiles in use
			this.__originalCaseFile = originalCaseFile;
			this.__changedCaseFile = changedCaseFile;

			// priavte
			this._privateSubjectBowtie = displayBowtie;

			// the source and alt caseFilename
			// used for the canned messages

			this._sourceCaseFilename = sourceCaseFilename;
			this._altCaseFilename = altCaseFilename;

			// the exact modications to be made,
			// must only have been reordered
			this._singleModList = exactChangeInstructions;

			// the entities that we are talking about in the update script,
			// in this mode set to null
			this._UpdateScriptEntity1 = null;
			this._UpdateScriptEntity2 = null;

			// replot
			DrawContent();
		}

		/// <summary>
		/// Entity-mode counterpart: clears the case-file pair, stores the two entities that
		/// DrawDefaultHeader describes, and redraws. displayBowtie still supplies the type
		/// descriptions for every line.
		/// </summary>
		public void SetSource(Tordaza.BowTieXP.Data.Entity originalEntity, string sourceCaseFilename, Tordaza.BowTieXP.Data.Entity changedEntity, string altCaseFilename, List<PageCache> exactChangeInstructions, Tordaza.BowTieXP.Data.BowTieCaseFile displayBowtie)
		//-----SetSource--
		{

			// setting the type
			// so we may display information about mods
			// to a single entity
			_updateScriptMode = SourceKind.Entity;

			// intially set the casefiles to null
			this.__originalCaseFile = null;
			this.__changedCaseFile = null;

			// entity's originalCaseFile
			this._privateSubjectBowtie = displayBowtie;

			// the source and alt caseFilename
			// used for the canned messages
			this._sourceCaseFilename = sourceCaseFilename;
			this._altCaseFilename = altCaseFilename;

			// the exact modications to be made,
			// must only have been reordered
			this._singleModList = exactChangeInstructions;

			// the entities that we are talking about in the update script,
			this._UpdateScriptEntity1 = originalEntity;
			this._UpdateScriptEntity2 = changedEntity;

			// replot
			DrawContent();
		}

		/// <summary>
		/// draw the basic screen info without the differences
		/// </summary>
		private void DrawContent()
		//------------------------
		{
			// clear the screen
			richTextBoxOutput.Rtf = "";

			// don't panic if the file is empty
			if (this._singleModList == null) { return; }

			Console.WriteLine("DEBUG: Entering .UpdateScriptViewerControl::DrawContent().");
			// The timer started here is formatted by the console line at the end of this method.
			ElapsedTimer2.Start();

			// suspend the layout
			richTextBoxOutput.SuspendLayout();

			// start with the header information
			DrawDefaultHeader();

			// for each of the modifications in the singleModList
			// we need to generate some text.
			// An id-text update is followed by the property updates of the same object.

			// the list of updates that we actually display
			List<PageCache> updatesToDisplay = new List<PageCache>();

			// The counter starts at 1, so the limit check fires once MaxModifications items have
			// been drawn. With the default 1000, drawing the 1000th item makes it 1001, and the
			// loop stops after appending the warning.
			int modsShown = 1;

			// Special message if there are no differences
			if (this._singleModList.Count == 0)
			{
				// Written after the header; the loop below then does nothing for an empty list.
				AppendRichText(StringTable.GetResourceString(181408) + DiffStrings.UpdateScriptViewerControl_NoDifferencesFound + StringTable.GetResourceString(181415), this.sansSerifFontItalic, normalColor);
			}

			// Items are drawn in list order, with one exception: an UpdateTextId pulls forward
			// every UpdateProperties item for the same entity, so each property update appears
			// right after its id-text change.
			foreach (PageCache mod in this._singleModList)
			{
				// if the mods already been shown
				// (i.e. the id-text mod pair)
				// then don't show it again
				if (!updatesToDisplay.Contains(mod))
				{
					// add this mod
					updatesToDisplay.Add(mod);

					// UpdateTextId is the only type that can draw more than one item in a single
					// outer step; every other type draws just itself.
					switch (mod.ModType)
					{
						// implicit updates of collections
						case PageCache.ModTypeEnum.UpdateTextId:
							DrawNormalMod(mod);
							modsShown++;
							// search the mods for the modification to the properties
							// of this object.
							foreach (PageCache tempMod in this._singleModList)
							{
								// find the property update
								if (tempMod.ModType == PageCache.ModTypeEnum.UpdateProperties)
								{
									// check for the same entity
									if (ReferenceEquals(tempMod.X, mod.X))
									{
										// Recording the property update here keeps the outer loop
										// from drawing it a second time when it reaches it. The
										// id-text mod is drawn first in this branch, followed by
										// these matching property updates.
										updatesToDisplay.Add(tempMod);
										DrawNormalMod(tempMod);
										modsShown++;
									}
								}
							}

							break;


						/////////////////////////////////////
						// normal operations

						// just display this one
						default:
							// DrawNormalMod decides per type what to print; a hidden DeleteChild
							// prints nothing yet is still counted here.
							DrawNormalMod(mod);
							modsShown++;
							break;
					} // switch mod type

				} // end of if mod is in updatesToDisplay

				// stop when too many modifications have been shown
				if (modsShown > MaxModifications)
				{
					// The check runs after every outer step, including steps that skip an item
					// already drawn. An UpdateTextId step can raise the counter by several at
					// once, so the count may pass the limit by more than one before this warning
					// is written.
					AppendRichText(StringTable.GetResourceString(181420) + string.Format(DiffStrings.UpdateScriptViewerControl_ScriptContainsTooManyModificationsToShow, MaxModifications.ToString()), this.sansSerifFontRegular, CaseDiffDialog.ErrorColor);
					// Stops the outer loop, so later items are neither drawn nor counted.
					break;
				}
			} // for each mod

			// end' resume draw
			richTextBoxOutput.ResumeLayout(true);

			this.modifyPrintOrCopyBtn.Enabled = richTextBoxOutput.Rtf != "";

			// excecution timing
			Console.WriteLine(StringTable.GetResourceString(179934), ElapsedTimer2.FormatElapsed());
		} // all text fine

		/// <summary>
		/// Tab stops apply to the current selection, which AppendRichText leaves at the end of the
		/// text, so they govern the paragraph about to be written.
		/// </summary>
		private void SetSelectionTabs(int[] selectionTabs)
		//-----SetSelectionTabs-----------------------------
		{
			this.richTextBoxOutput.SelectionTabs = selectionTabs;
		} // set selection tabs


		/// <summary>
		/// Puts back the tab stops captured in the constructor.
		/// </summary>
		private void RestoreSelectionTabs()
		//-----RestoreSelectionTabs--------------------------------
		{
			// reset the selection tabs
			this.richTextBoxOutput.SelectionTabs = this.selectionTabsHolder;
		} // tabs restored

		/// <summary>
		/// All output goes through here. Any Environment.NewLine inside the text is removed first.
		/// The caret then moves to the end, the selection font and colour are set, and replacing
		/// the empty selection inserts the text with those attributes.
		/// </summary>
		private void AppendRichText(string text, System.Drawing.Font font, System.Drawing.Color colorName)
		//-----AppendRichText-----------------------------------
		{
			// clean up the string
			text = text.Replace(Environment.NewLine, "");

			// set cursor at the end (appending)
			int caretLocation = this.richTextBoxOutput.Text.Length;
			// A caret at the text's length leaves an empty selection at the end, so the insert
			// appends rather than overwrites anything.
			this.richTextBoxOutput.SelectionStart = caretLocation;

			// store the old font and color for use in a minute
			Font oldFont = this.richTextBoxOutput.SelectionFont;
			// A null font keeps whatever font the selection already has, while the colour argument
			// is always applied.
			Color oldColor = this.richTextBoxOutput.SelectionColor;

			// use this font
			if (font != null) oldFont = font;

			oldColor = colorName;

			// set font and color
			richTextBoxOutput.SelectionColor = oldColor;
			richTextBoxOutput.SelectionFont = oldFont;

			// write the text to the ctrl
			richTextBoxOutput.SelectedText = text;
		} // end of fonts set and text appended

		/// <summary>
		/// write the lines describing a single modification
		/// </summary>
		private void DrawNormalMod(PageCache mod)
		//---------------------------------------
		{
			// Separator, quote, line break, indent and closing pieces come from the string table
			// and are joined around keywords and entity text.
			string sep = StringTable.GetResourceString(3451);
			string quote = StringTable.GetResourceString(6157);
			string lineBreak = StringTable.GetResourceString(203);
			string indent = StringTable.GetResourceString(1623);
			string quoteClose = StringTable.GetResourceString(181540);
			string pairClose = StringTable.GetResourceString(181547);

			Font plainFont = this.sansSerifFontRegular;
			Font keywordFont = this.monoFontRegular;
			Font detailFont = this.sansSerifFontItalic;
			// Type descriptions come from this case file; when it or an entity is null the helpers
			// print their placeholder text instead.
			BowTieCaseFile bowtie = this._privateSubjectBowtie;

			// The default layout names parent entities inline (from-parent, on-parent, to-parent);
			// the reversed layout replaces them with location paths printed by DrawEntityLocation.
			if (!ReverseView)
			{
				switch (mod.ModType)
				{
					// An item without a type throws, and DrawContent does not catch it, so the
					// whole draw stops.
					case PageCache.ModTypeEnum.None:
						throw new ApplicationException(StringTable.GetResourceString(181445));

					// Delete shows the removed entity X and the parent it leaves, XParent; X.Text
					// is read directly, so X must not be null here.
					case PageCache.ModTypeEnum.Delete:
						AppendRichText(DiffStrings.UpdateScriptViewerControl_DELETE + sep, keywordFont, CaseDiffDialog.ErrorColor);
						AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.X) + sep, plainFont, extraColorFrom);
						AppendRichText(quote + mod.X.Text + quote, plainFont, normalColor);
						AppendRichText(sep + DiffStrings.UpdateScriptViewerControl_FROMPARENT + sep, keywordFont, CaseDiffDialog.ErrorColor);
						AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.XParent) + sep, plainFont, extraColorFrom);
						AppendRichText(quote + InformationIfNoRelevantEntity(mod.XParent) + quote, plainFont, normalColor);
						AppendRichText(lineBreak, plainFont, normalColor);
						AppendRichText(lineBreak, plainFont, normalColor);
						break;

					// Only shown when ShowChildDeletions is set; otherwise nothing is appended.
					case PageCache.ModTypeEnum.DeleteChild:
						if (_showChildDeletions)
						{
							AppendRichText(DiffStrings.UpdateScriptViewerControl_DELETECHILD + sep, keywordFont, CaseDiffDialog.ErrorColor);
							AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.X) + sep, plainFont, extraColorFrom);
							AppendRichText(quote + InformationIfNoRelevantEntity(mod.X) + quote, plainFont, normalColor);
							AppendRichText(sep + DiffStrings.UpdateScriptViewerControl_FROMPARENT + sep, keywordFont, CaseDiffDialog.ErrorColor);
							AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.XParent), plainFont, extraColorFrom);
							AppendRichText(StringTable.GetResourceString(53442) + InformationIfNoRelevantEntity(mod.XParent) + quote, plainFont, normalColor);
							AppendRichText(lineBreak, plainFont, normalColor);
							AppendRichText(lineBreak, plainFont, normalColor);
						}
						break;

					// Insert names the new entity Y and its parent YParent; without a parent, the
					// item is described as going into the root collection.
					case PageCache.ModTypeEnum.Insert:
						if (mod.YParent != null)
						{
							AppendRichText(DiffStrings.UpdateScriptViewerControl_INSERT + sep, keywordFont, CaseDiffDialog.AddedColor);
							AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.Y) + sep, plainFont, extraColorFrom);
							AppendRichText(quote + InformationIfNoRelevantEntity(mod.Y) + quote, plainFont, normalColor);
							AppendRichText(sep + DiffStrings.UpdateScriptViewerControl_ONPARENT + sep, keywordFont, CaseDiffDialog.AddedColor);
							AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.YParent) + sep, plainFont, extraColorFrom);
							AppendRichText(quote + InformationIfNoRelevantEntity(mod.YParent) + quote, plainFont, normalColor);
							AppendRichText(lineBreak, plainFont, normalColor);
							AppendRichText(lineBreak, plainFont, normalColor);
						}
						else
						{
							// Root-level insert; Y.Text is read directly rather than through the
							// null-tolerant helper.
							AppendRichText(DiffStrings.UpdateScriptViewerControl_INSERT + sep, keywordFont, CaseDiffDialog.AddedColor);
							AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.Y) + sep, plainFont, extraColorFrom);
							AppendRichText(quote + mod.Y.Text + quote, plainFont, normalColor);
							AppendRichText(sep + DiffStrings.UpdateScriptViewerControl_ATROOTCOLLECTION, keywordFont, CaseDiffDialog.AddedColor);
							AppendRichText(lineBreak, plainFont, normalColor);
							AppendRichText(lineBreak, plainFont, normalColor);
						}
						break;

					// Move lists the entity, the parent it leaves and the parent it joins.
					case PageCache.ModTypeEnum.Move:
						AppendRichText(DiffStrings.UpdateScriptViewerControl_MOVE + sep, keywordFont, CaseDiffDialog.ModifiedColor);
						AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.X) + sep, plainFont, extraColorFrom);
						AppendRichText(quote + InformationIfNoRelevantEntity(mod.X) + quote, plainFont, normalColor);
						AppendRichText(sep + DiffStrings.UpdateScriptViewerControl_FROMPARENT + sep, keywordFont, CaseDiffDialog.ModifiedColor);
						AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.XParent) + sep, plainFont, extraColorFrom);
						AppendRichText(quote + InformationIfNoRelevantEntity(mod.XParent) + quote, plainFont, normalColor);
						AppendRichText(sep + DiffStrings.UpdateScriptViewerControl_TOPARENT + sep, keywordFont, CaseDiffDialog.ModifiedColor);
						AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.YParent) + sep, plainFont, extraColorFrom);
						AppendRichText(quote + InformationIfNoRelevantEntity(mod.YParent) + quote, plainFont, normalColor);
						AppendRichText(lineBreak, plainFont, normalColor);
						AppendRichText(lineBreak, plainFont, normalColor);
						break;

					// Id-text update: X is the current entity, YParent its parent on the changed
					// side, and Y supplies the text it becomes.
					case PageCache.ModTypeEnum.UpdateTextId:
						AppendRichText(DiffStrings.UpdateScriptViewerControl_UPDATEIDTEXT + sep, keywordFont, CaseDiffDialog.MovedColor);
						AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.X) + sep, plainFont, extraColorFrom);
						AppendRichText(quote + InformationIfNoRelevantEntity(mod.X) + quote, plainFont, normalColor);
						AppendRichText(sep + DiffStrings.UpdateScriptViewerControl_ONPARENT + sep, keywordFont, CaseDiffDialog.AddedColor);
						AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.YParent) + sep, plainFont, extraColorFrom);
						AppendRichText(quote + InformationIfNoRelevantEntity(mod.YParent) + quote, plainFont, normalColor);
						AppendRichText(DiffStrings.UpdateScriptViewerControl_INTO + sep, keywordFont, CaseDiffDialog.MovedColor);
						AppendRichText(quote + InformationIfNoRelevantEntity(mod.Y) + quote, plainFont, normalColor);
						AppendRichText(lineBreak, plainFont, normalColor);
						AppendRichText(lineBreak, plainFont, normalColor);
						break;

					// Property updates print a header line, then each difference string on its own
					// line in the detail style.
					case PageCache.ModTypeEnum.UpdateProperties:
						AppendRichText(DiffStrings.UpdateScriptViewerControl_UPDATEPROPERTIESOF + sep, keywordFont, CaseDiffDialog.MovedColor);
						AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.X) + sep, plainFont, extraColorFrom);
						AppendRichText(quote + InformationIfNoRelevantEntity(mod.X) + quote, plainFont, normalColor);
						AppendRichText(sep + DiffStrings.UpdateScriptViewerControl_ONPARENT + sep, keywordFont, CaseDiffDialog.MovedColor);
						AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.YParent) + sep, plainFont, extraColorFrom);
						AppendRichText(quote + InformationIfNoRelevantEntity(mod.YParent) + quote, plainFont, normalColor);
						AppendRichText(lineBreak, plainFont, normalColor);
						// Any tab characters in the difference strings align to a single stop at
						// 50 pixels.
						SetSelectionTabs(new int[] { 50 });
						foreach (string propertyDiff in mod.PropertyDiffs)
						{
							AppendRichText(propertyDiff + lineBreak, detailFont, extraColor);
						}
						AppendRichText(lineBreak, plainFont, normalColor);
						break;

					// Linked-collection updates describe the changed-side entity Y, then list each
					// collection's removed, added and implicitly updated members.
					case PageCache.ModTypeEnum.UpdateLinkedChildCollections:
						AppendRichText(DiffStrings.UpdateScriptViewerControl_UPDATELINKSOF + sep, keywordFont, CaseDiffDialog.MovedColor);
						AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.Y) + sep, plainFont, extraColorFrom);
						AppendRichText(quote + InformationIfNoRelevantEntity(mod.Y) + quote, plainFont, normalColor);
						AppendRichText(sep + DiffStrings.UpdateScriptViewerControl_ONPARENT + sep, keywordFont, CaseDiffDialog.MovedColor);
						AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.YParent) + sep, plainFont, extraColorFrom);
						AppendRichText(quote + InformationIfNoRelevantEntity(mod.YParent) + quote, plainFont, normalColor);
						AppendRichText(lineBreak, plainFont, normalColor);
						// Two stops, at 30 and 100 pixels, for the indented removed, added and
						// paired lines below.
						SetSelectionTabs(new int[] { 30, 100 });
						// A null list of collection differences leaves only the header line and a
						// trailing break.
						if (mod.LinkedCollectionDiffs != null)
						{
							foreach (CompareState collectionDiff in mod.LinkedCollectionDiffs)
							{
								// Each collection block starts with the description of the
								// property that holds the collection.
								AppendRichText(collectionDiff.ChildInfoOne.PropertyDescription.ActiveDescription + lineBreak, detailFont, extraColor);

								foreach (Tordaza.BowTieXP.Data.Entity removed in collectionDiff.RemovedEntities)
								{
									AppendRichText(indent + DiffStrings.UpdateScriptViewerControl_REMOVE + sep, detailFont, CaseDiffDialog.ErrorColor);
									AppendRichText(quote + removed.Text + quoteClose, detailFont, extraColor);
								}

								foreach (Tordaza.BowTieXP.Data.Entity added in collectionDiff.AddedEntities)
								{
									AppendRichText(indent + DiffStrings.UpdateScriptViewerControl_ADD + sep, detailFont, CaseDiffDialog.AddedColor);
									AppendRichText(quote + added.Text + quoteClose, detailFont, extraColor);
								}

								// EntityPairs maps an entity on one side to its counterpart; each
								// pair prints as the key's text, the INTO keyword, then the
								// value's text.
								foreach (Tordaza.BowTieXP.Data.Entity pairKey in collectionDiff.EntityPairs.Keys)
								{
									AppendRichText(indent + DiffStrings.UpdateScriptViewerControl_IMPLICITUPDATE + sep, detailFont, CaseDiffDialog.MovedColor);
									AppendRichText(quote + pairKey.Text + quote, detailFont, extraColor);
									AppendRichText(sep + DiffStrings.UpdateScriptViewerControl_INTO + sep, detailFont, CaseDiffDialog.MovedColor);
									AppendRichText(quote + collectionDiff.EntityPairs[pairKey].Text + pairClose, detailFont, extraColor);
								}
							}
						}
						AppendRichText(lineBreak, plainFont, normalColor);
						break;
				}
			}
			else
			{
				// Reversed layout: each entity is followed by its location path instead of a
				// parent name.
				switch (mod.ModType)
				{
					case PageCache.ModTypeEnum.None:
						throw new ApplicationException(StringTable.GetResourceString(181445));

					case PageCache.ModTypeEnum.Delete:
						AppendRichText(DiffStrings.UpdateScriptViewerControl_DELETE + sep, keywordFont, CaseDiffDialog.ErrorColor);
						AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.X) + sep, plainFont, extraColorFrom);
						AppendRichText(quote + InformationIfNoRelevantEntity(mod.X) + quoteClose, plainFont, normalColor);
						// Prints the path of X in the same paragraph; a top-level or null entity
						// yields no path text.
						DrawEntityLocation(mod.X);
						AppendRichText(lineBreak, plainFont, normalColor);
						AppendRichText(lineBreak, plainFont, normalColor);
						break;

					case PageCache.ModTypeEnum.DeleteChild:
						if (_showChildDeletions)
						{
							AppendRichText(DiffStrings.UpdateScriptViewerControl_DELETECHILD, keywordFont, CaseDiffDialog.ErrorColor);
							AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.X) + sep, plainFont, extraColorFrom);
							AppendRichText(quote + InformationIfNoRelevantEntity(mod.X) + quoteClose, plainFont, normalColor);
							DrawEntityLocation(mod.X);
							AppendRichText(lineBreak, plainFont, normalColor);
							AppendRichText(lineBreak, plainFont, normalColor);
						}
						break;

					case PageCache.ModTypeEnum.Insert:
						AppendRichText(DiffStrings.UpdateScriptViewerControl_INSERT + sep, keywordFont, CaseDiffDialog.AddedColor);
						AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.Y) + sep, plainFont, extraColorFrom);
						AppendRichText(quote + InformationIfNoRelevantEntity(mod.Y) + quoteClose, plainFont, normalColor);
						DrawEntityLocation(mod.Y);
						AppendRichText(lineBreak, plainFont, normalColor);
						AppendRichText(lineBreak, plainFont, normalColor);
						break;

					// Move prints the old location of X, then the TO keyword line and the new
					// location of Y.
					case PageCache.ModTypeEnum.Move:
						AppendRichText(DiffStrings.UpdateScriptViewerControl_MOVE + sep, keywordFont, CaseDiffDialog.ModifiedColor);
						AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.X) + sep, plainFont, extraColorFrom);
						AppendRichText(quote + InformationIfNoRelevantEntity(mod.X) + quoteClose, plainFont, normalColor);
						DrawEntityLocation(mod.X);
						AppendRichText(lineBreak, plainFont, extraColorFrom);
						AppendRichText(DiffStrings.UpdateScriptViewerControl_TO + lineBreak, keywordFont, CaseDiffDialog.ModifiedColor);
						DrawEntityLocation(mod.Y);
						AppendRichText(lineBreak, plainFont, normalColor);
						AppendRichText(lineBreak, plainFont, normalColor);
						break;

					// Shows the old entity X, then the location path of Y after the INTO keyword.
					case PageCache.ModTypeEnum.UpdateTextId:
						AppendRichText(DiffStrings.UpdateScriptViewerControl_UPDATEIDTEXT + sep, keywordFont, CaseDiffDialog.MovedColor);
						AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.X) + sep, plainFont, extraColorFrom);
						AppendRichText(quote + InformationIfNoRelevantEntity(mod.X) + quoteClose, plainFont, normalColor);
						AppendRichText(DiffStrings.UpdateScriptViewerControl_INTO + lineBreak, keywordFont, CaseDiffDialog.MovedColor);
						DrawEntityLocation(mod.Y);
						AppendRichText(lineBreak, plainFont, normalColor);
						AppendRichText(lineBreak, plainFont, normalColor);
						break;

					case PageCache.ModTypeEnum.UpdateProperties:
						AppendRichText(DiffStrings.UpdateScriptViewerControl_UPDATEPROPERTIESOF + sep, keywordFont, CaseDiffDialog.MovedColor);
						AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.X) + sep, plainFont, extraColorFrom);
						AppendRichText(quote + InformationIfNoRelevantEntity(mod.X) + quoteClose, plainFont, normalColor);
						// The location comes from Y while the quoted text comes from X.
						DrawEntityLocation(mod.Y);
						AppendRichText(lineBreak, plainFont, normalColor);
						SetSelectionTabs(new int[] { 50 });
						foreach (string propertyDiff in mod.PropertyDiffs)
						{
							AppendRichText(propertyDiff + lineBreak, detailFont, extraColor);
						}
						AppendRichText(lineBreak, plainFont, normalColor);
						break;

					// Same collection detail as the default layout, preceded by the location path
					// of Y and an extra break.
					case PageCache.ModTypeEnum.UpdateLinkedChildCollections:
						AppendRichText(DiffStrings.UpdateScriptViewerControl_UPDATELINKSOF + sep, keywordFont, CaseDiffDialog.MovedColor);
						AppendRichText(DescriptionIfNoRelevantEntity(bowtie, mod.Y) + sep, plainFont, extraColorFrom);
						AppendRichText(quote + InformationIfNoRelevantEntity(mod.Y) + quoteClose, plainFont, normalColor);
						DrawEntityLocation(mod.Y);
						AppendRichText(lineBreak, plainFont, normalColor);
						AppendRichText(lineBreak, plainFont, normalColor);
						SetSelectionTabs(new int[] { 30, 100 });
						if (mod.LinkedCollectionDiffs != null)
						{
							foreach (CompareState collectionDiff in mod.LinkedCollectionDiffs)
							{
								AppendRichText(collectionDiff.ChildInfoOne.PropertyDescription.ActiveDescription + lineBreak, detailFont, extraColor);

								foreach (Tordaza.BowTieXP.Data.Entity removed in collectionDiff.RemovedEntities)
								{
									AppendRichText(indent + DiffStrings.UpdateScriptViewerControl_REMOVE + sep, detailFont, CaseDiffDialog.ErrorColor);
									AppendRichText(quote + removed.Text + quoteClose, detailFont, extraColor);
								}

								foreach (Tordaza.BowTieXP.Data.Entity added in collectionDiff.AddedEntities)
								{
									AppendRichText(indent + DiffStrings.UpdateScriptViewerControl_ADD, detailFont, CaseDiffDialog.AddedColor);
									AppendRichText(quote + added.Text + quoteClose, detailFont, extraColor);
								}

								foreach (Tordaza.BowTieXP.Data.Entity pairKey in collectionDiff.EntityPairs.Keys)
								{
									AppendRichText(indent + DiffStrings.UpdateScriptViewerControl_IMPLICITUPDATE, detailFont, CaseDiffDialog.MovedColor);
									AppendRichText(quote + pairKey.Text + quote, detailFont, extraColor);
									AppendRichText(sep + DiffStrings.UpdateScriptViewerControl_INTO + sep, detailFont, CaseDiffDialog.MovedColor);
									AppendRichText(quote + collectionDiff.EntityPairs[pairKey].Text + pairClose, detailFont, extraColor);
								}
							}
						}
						AppendRichText(lineBreak, plainFont, normalColor);
						break;
				}
			}
		}

		/// <summary>
		/// write the location of an entity in small print
		/// </summary>
		private void DrawEntityLocation(Tordaza.BowTieXP.Data.Entity entity)
		//--------------------------------------------------------------------
		{
			// Thirteen stops of 5 pixels each give tabs in the path a tight step; they stay in
			// force for later text until another section sets its own tabs.
			SetSelectionTabs(new int[] { 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5 });
			// Small italic in infoColor sets the path apart from the main script text.
			AppendRichText(EntityLocationString(entity), this.sansSerifFontSmallItalic, infoColor);
		}

		/// <summary>
		/// write the header that tells what the script is about
		/// </summary>
		private void DrawDefaultHeader()
		//------------------------------
		{
			// The header depends on the mode: two file names for a case-file comparison, or entity
			// details for an entity comparison; mode None leaves it empty.
			string header = "";
			if (_updateScriptMode == SourceKind.CaseFile)
			{
				header = DiffStrings.UpdateScriptViewerControl_PseudoScriptThatListsAllModifications;
				// Placeholders {0} and {1} of the resource string receive the source and alt file
				// names.
				header = string.Format(header, _sourceCaseFilename, _altCaseFilename);
			}
			else if (_updateScriptMode == SourceKind.Entity)
			{
				// Different owning case files select a header that names both files; a shared
				// owner selects one built from the entities and their parents.
				if (!ReferenceEquals(_UpdateScriptEntity1.OwningBowTieCaseFile, _UpdateScriptEntity2.OwningBowTieCaseFile))
				{
					header = DiffStrings.UpdateScriptViewerControl_PseudoScriptThatListsAllModificationsMakeThis0TheSameAs3;
					// Arguments in format order: the type of entity 1, its text, the source file
					// name, entity 2's text and the alt file name.
					header = string.Format(header, _privateSubjectBowtie.GetTypeDescription(_UpdateScriptEntity1), _UpdateScriptEntity1.Text, _sourceCaseFilename, _UpdateScriptEntity2.Text, _altCaseFilename);
				}
				else
				{
					header = DiffStrings.UpdateScriptViewerControl_PseudoScript3;
					if (_UpdateScriptEntity1 == null || _UpdateScriptEntity2 == null)
					{
						header = "";
					}
					else
					{
						// Seven arguments fill the template in this order: entity 1's type and
						// text, its parent's type, entity 1's text again, entity 2's text, entity
						// 2's parent's type, and entity 2's text again.
						header = string.Format(header,
							DescriptionIfNoRelevantEntity(_privateSubjectBowtie, _UpdateScriptEntity1),
							InformationIfNoRelevantEntity(_UpdateScriptEntity1),
							DescriptionIfNoRelevantEntity(_privateSubjectBowtie, _UpdateScriptEntity1.Parent),
							InformationIfNoRelevantEntity(_UpdateScriptEntity1),
							_UpdateScriptEntity2.Text,
							DescriptionIfNoRelevantEntity(_privateSubjectBowtie, _UpdateScriptEntity2.Parent),
							InformationIfNoRelevantEntity(_UpdateScriptEntity2));
					}
				}
			}
			// Written in the fixed regular font at the top of the cleared box, followed by a
			// closing resource string, before any modification line.
			AppendRichText(header, this.monoFontRegular, normalColor);
			AppendRichText(StringTable.GetResourceString(181556), this.monoFontRegular, normalColor);
		}

		/// <summary>
		/// Returns the entity's text, or the shared placeholder resource string when the entity is
		/// null, so callers can format a missing parent without checking for null.
		/// </summary>
		private string InformationIfNoRelevantEntity(Tordaza.BowTieXP.Data.Entity entity)
		//-----InformationIfNoRelevantEntity-----
		{
			string errorText = StringTable.GetResourceString(181736);
			if (entity == null)
			{
				return errorText;
			}


			// oh, okay then it's all fine.
			return entity.Text;
			// done.
		}

		/// <summary>
		/// Same placeholder rule as InformationIfNoRelevantEntity, extended to a missing case file;
		/// otherwise the case file supplies the entity's type name.
		/// </summary>
		private string DescriptionIfNoRelevantEntity(Tordaza.BowTieXP.Data.BowTieCaseFile bowtieCaseFile, Tordaza.BowTieXP.Data.Entity entity)
		//-----DescriptionIfNoRelevantEntity-----
		{
			string errorText = StringTable.GetResourceString(181736);
			if (entity == null || bowtieCaseFile == null)
				return errorText;

			// return the type name from the bowtie
			// since this type info shouldn't clutter up the top-level
			// item such as objectives, etc.
			return bowtieCaseFile.GetTypeDescription(entity);
			// done.
		}

		/// <summary>
		/// Variant returning the case file's abbreviated type name, with the same placeholder
		/// fallback.
		/// </summary>
		private string AbbreviatedDescriptionIfNoRelevantEntity(Tordaza.BowTieXP.Data.BowTieCaseFile bowtieCaseFile, Tordaza.BowTieXP.Data.Entity entity)
		//-----AbbreviatedDescriptionIfNoRelevantEntity-----
		{
			string errorText = StringTable.GetResourceString(181736);
			if (entity == null || bowtieCaseFile == null)
				return errorText;

			// return the type name from the bowtie
			// since this type info shouldn't clutter up the top-level
			// item such as objectives, etc.
			return bowtieCaseFile.GetAbbreviatedTypeDescription(entity);
			// done.
		}

		/// <summary>
		/// EntityLocationString
		/// </summary>
		/// <param name="entityToStringify"></param>
		/// <returns></returns>
		string EntityLocationString(Tordaza.BowTieXP.Data.Entity entityToStringify)
		//---------------------------------------------------------------------------
		{
			// if the object's parent is null then it's a top level object
			if (entityToStringify == null) { return String.Empty; }
			// A top-level entity has no path to show, so its location string is empty.
			if (entityToStringify.Parent == null) { return String.Empty; }
			// The path comes from EntityUtility with true as the second argument. It is then
			// formatted with type hints and per-level indentation, with no extra level separator.
			Tordaza.BowTieXP.Data.Entity[] pathTo = Tordaza.BowTieXP.Data.EntityUtility.Inst.GetPathTo(entityToStringify, true);
			string pathToStr = ParseEntityPath(pathTo, true, true, "");
			return pathToStr;

		}



		/// <summary>
		/// Builds a single string describing the path of entities.
		/// </summary>
		/// <param name="locationAry"></param>
		/// <param name="addChildLevelHints"></param>
		/// <param name="simplifyLevels"></param>
		/// <returns></returns>
		private string ParseEntityPath(Tordaza.BowTieXP.Data.Entity[] locationAry, bool addChildLevelHints, bool simplifyLevels, string levelSep)
		//-----ParseEntityPath--------------------------------------------------------------
		{
			// Builds one string from the entity path, either as an indented list when
			// simplifyLevels is set or as a single separated line.
			string locString = "";
			// Number of indent strings to write before the next entry; it grows by one per level.
			int shiftOver = 0;
			foreach (Tordaza.BowTieXP.Data.Entity ent in locationAry)
			{


				// indent up to but no incl shiftOver
				if (simplifyLevels)
				{
					// For a path A, B, C, A gets no indent, B one indent string and C two.
					for (int i = 0; i < shiftOver; i++)
					{
						locString = locString + StringTable.GetResourceString(1623);
					}

					// if a sep is specified we preceed with that
					if (levelSep != null || levelSep != "") { locString = locString + levelSep + " "; }

					// After the indent and separator comes an upper-cased abbreviated type hint,
					// when requested, and then the entity text through a format resource.
					if (addChildLevelHints)
					{
						locString = locString + string.Format(StringTable.GetResourceString(181743), ent.GetAbbreviatedTypeDescription().ToUpper());
					}
					locString = locString + string.Format(StringTable.GetResourceString(181756), ent.Text);

					// inc the level
					shiftOver = shiftOver + 1;
				}
				else
				{
					// In the flat form the separator goes only between entries, so the first entry
					// has none.
					if (locString.Length > 0)
					{
						// A null or empty separator falls back to the platform directory
						// separator, so a path A, B, C reads 'A' \ 'B' \ 'C' on Windows, each
						// entry possibly preceded by its type hint.
						if (levelSep == null || levelSep == "") { levelSep = System.IO.Path.DirectorySeparatorChar.ToString(); }
						locString = locString + " " + levelSep + " ";
					}

					if (addChildLevelHints)
					{
						locString = locString + string.Format(StringTable.GetResourceString(181743), ent.GetAbbreviatedTypeDescription());
					}

					locString = locString + string.Format("'{0}'", ent.Text);
				}

			} // next collection
			// Trim drops the leading and trailing spaces that separators and indentation can
			// leave.
			return locString.Trim();
		}



		/// <summary>
		/// Toggles the reversed view and redraws the script.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void splitPrintOrCopyBtn_ButtonClick(object sender, EventArgs e)
		{
			// usage metrics
			Analytics.Instance.IncrementAndPostCodeMetricCount(StringTable.GetResourceString(181767), StringTable.GetResourceString(181804));

			// The menu item's checked state is the source of truth, and ReverseView mirrors it.
			copyAndPrintMenuItem.Checked = !copyAndPrintMenuItem.Checked;
			this.ReverseView = copyAndPrintMenuItem.Checked;

			// re-render screen
			if (_updateScriptMode == SourceKind.Entity)
			{
				// Redrawing goes through SetSource with the stored values so the current mode is
				// kept; any mode other than Entity re-enters through the case-file overload.
				SetSource(_UpdateScriptEntity1, _sourceCaseFilename, _UpdateScriptEntity2, _altCaseFilename, _singleModList, _privateSubjectBowtie);
			}
			else
			{
				SetSource(__originalCaseFile, _sourceCaseFilename, __changedCaseFile, _altCaseFilename, _singleModList, _privateSubjectBowtie);
			}
		}

		/// <summary>
		/// Saves the rendered text, formatting included, as an RTF file under a fresh temporary
		/// name and passes that path to BowTieReportSectionBase.FinishReport.
		/// </summary>
		private void saveOption_Click(object sender, EventArgs e)
		{
			// usage metrics
			Analytics.Instance.IncrementAndPostCodeMetricCount(StringTable.GetResourceString(181767), StringTable.GetResourceString(181837));

			// A wait cursor is shown while the file is written and handed on.
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

			string tempName = Tordaza.BowTieXP.Data.UI.TempFiles.GetTempFilenameWithoutExtension() + ".rtf";
			richTextBoxOutput.SaveFile(tempName);
			BowTieReportSectionBase.FinishReport(tempName);

			this.Cursor = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// Disposes the designer container's components before the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout, with resources applied under names read from the string table. The
		/// first toolbar item's Click is wired to saveOption_Click and the second's to the view
		/// toggle.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptViewerControl));
			this.richTextBoxOutput = new System.Windows.Forms.RichTextBox();
			this.richTextBoxToolStrip = new System.Windows.Forms.ToolStrip();
			this.modifyPrintOrCopyBtn = new System.Windows.Forms.ToolStripMenuItem();
			this.copyAndPrintMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.richTextBoxToolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// richTextBoxOutput
			// 
			this.richTextBoxOutput.AllowDrop = true;
			resources.ApplyResources(this.richTextBoxOutput, StringTable.GetResourceString(181877));
			this.richTextBoxOutput.BackColor = System.Drawing.SystemColors.Window;
			this.richTextBoxOutput.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.richTextBoxOutput.Name = StringTable.GetResourceString(181877);
			this.richTextBoxOutput.ReadOnly = true;
			this.richTextBoxOutput.TabStop = false;
			// 
			// richTextBoxToolStrip
			// 
			this.richTextBoxToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.modifyPrintOrCopyBtn,
				this.copyAndPrintMenuItem});
			resources.ApplyResources(this.richTextBoxToolStrip, StringTable.GetResourceString(181886));
			this.richTextBoxToolStrip.Name = StringTable.GetResourceString(181886);
			// 
			// modifyPrintOrCopyBtn
			// 
			resources.ApplyResources(this.modifyPrintOrCopyBtn, StringTable.GetResourceString(181911));
			this.modifyPrintOrCopyBtn.Name = StringTable.GetResourceString(181911);
			this.modifyPrintOrCopyBtn.Tag = StringTable.GetResourceString(45181);
			this.modifyPrintOrCopyBtn.Click += new System.EventHandler(this.saveOption_Click);
			// 
			// copyAndPrintMenuItem
			// 
			resources.ApplyResources(this.copyAndPrintMenuItem, StringTable.GetResourceString(181930));
			this.copyAndPrintMenuItem.Name = StringTable.GetResourceString(181930);
			this.copyAndPrintMenuItem.Tag = StringTable.GetResourceString(16904);
			this.copyAndPrintMenuItem.Click += new System.EventHandler(this.splitPrintOrCopyBtn_ButtonClick);
			// 
			// ScriptViewerControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.richTextBoxToolStrip);
			this.Controls.Add(this.richTextBoxOutput);
			this.Name = StringTable.GetResourceString(181961);
			resources.ApplyResources(this, StringTable.GetResourceString(1508));
			this.richTextBoxToolStrip.ResumeLayout(false);
			this.richTextBoxToolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
