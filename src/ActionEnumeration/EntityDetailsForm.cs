/*
 * Shows one entity's value for a chosen styling property in a tool window, next to a relation
 * diagram. ShowEntity fills the info panel (title, entity line, reference and value cell) and then
 * passes the grouped entities to the diagram canvas. Settings for the form are loaded in the
 * constructor and saved when it closes, both under the same key. Go-to-definition requests from
 * the canvas are raised again from this form, with the form as the sender.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    public sealed partial class EntityDetailsForm : Form
    {
        public EntityDetailsForm()
        {
            DpiTools.PatchDpi(this);
            InitializeComponent();
            OnLoadConfig();
            // Subscribing here lets canvas requests reach subscribers of this form's
            // GoToDefinitionRequested event.
            ucCircularRelationSelect.GoToDefinitionRequested += ucCircularRelationSelect_OnRequestGoToDefinition;
        }

        public void ShowEntity(OrderedDictionary<object, List<Entity>> pbByGroup, Entity e,
            StylingPropertyInfo pStylingProp, string sCustomPropName, int startGroup)
        {
            // The info panel is filled before the canvas receives the grouped entities.
            ShowEntityDetails(e, pStylingProp, sCustomPropName);
            ucCircularRelationSelect.ShowDialog(pbByGroup, e, startGroup);
        }


        private void ShowEntityDetails(Entity e, StylingPropertyInfo pStylingProp, string sCustomPropName)
        {
            // With no entity the title is cleared and the panel hidden; pStylingProp is not read
            // on this path.
            if (e == null)
            {
                this.Text = "";
                panelInfo.Visible = false;
            }
            else
            {
                var bfCurrent = e.OwningBowTieCaseFile;
                string sPropName;

                // A custom property with a non-empty name keeps the caller's name; other
                // properties get their display name from the case file's display options, and the
                // out value is ignored.
                if (
                    pStylingProp.
                    PropertyKind == StylingPropertyInfo.PropertyKindEnum.Custom
                    && sCustomPropName != "")
                {

                    sPropName = sCustomPropName;
                }
                else
                {
                    int iDummy;
                    var dictPropIDs = bfCurrent.DisplayOptions;

                    sPropName = dictPropIDs.GetPropertyDisplayName(e.GetType(),
                        pStylingProp, out iDummy);
                }

                this.Text = sPropName;

                panelInfo.Visible = true;


                // For example, a type description of "Threat" and text "Fire" gives "Threat:
                // Fire".
                lblShowing.Text = e.GetTypeDescription() + ": " + e.Text;


                ShowCellContents(e, pStylingProp, sPropName);
            }
        }

        private void ShowCellContents(Entity e, StylingPropertyInfo pStylingProp,
            string sPropRef)
        {
            object oContents;

            // A control's Effectiveness custom property is read straight from the control, not
            // through the display options.
            if (e is BowTieControl && pStylingProp.PropertyKind == StylingPropertyInfo.PropertyKindEnum.Custom && pStylingProp.PropertyName == "Effectiveness")
            {
                oContents = ((BowTieControl)e).Effectiveness;
            }
            else
            {
                oContents = e.OwningBowTieCaseFile.DisplayOptions.GetPropertyValue(e, pStylingProp);
            }

            lbReference.Text = LocalizedStrings2.SimpleBarDetailsForm_Reference + ": " +
                    sPropRef +
                    ")";

            // When the value is null the cell label is left as it was, so it can keep text and
            // colours from an earlier call.
            if (oContents != null)
            {


                var sText = oContents.ToString();

                var colorBack = Color.White;
                var colorFore = Color.Black;

                // An entity value shows its Text, and when it implements IHasColors its own
                // colours replace the white-on-black defaults.
                var eCont = oContents as Entity;
                if (eCont != null)
                {
                    sText = eCont.Text;

                    var iiHasColor = eCont as IHasColors;
                    if (iiHasColor != null)
                    {
                        colorFore = iiHasColor.TextColor;
                        colorBack = iiHasColor.Color;
                    }

                }

                lbCellContents.ForeColor = colorFore;
                lbCellContents.BackColor = colorBack;
                lbCellContents.Text = sText;
                lbCellContents.TextAlign = ContentAlignment.MiddleCenter;
                lbCellContents.BorderStyle = BorderStyle.FixedSingle;
            }
        }

        private void OnLoadConfig()
        {
            // The key matches the one used in OnSaveConfig, so settings saved on close are
            // restored the next time the form is constructed.
            Config.Inst.LoadSettings(this, "SimpleBarDetailsForm");
        }

        private void OnSaveConfig()
        {
            Config.Inst.SaveSettings(this, "SimpleBarDetailsForm");

        }

        private void SDetailsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            OnSaveConfig();
        }

        public event RequestGoToDefinitionEventHandler GoToDefinitionRequested;

        private void ucCircularRelationSelect_OnRequestGoToDefinition(object ss,
            RequestGoToDefinitionEventArgs e)
        {
            OnRequestGoToDefinitionHandler(ss, e);
        }

        void OnRequestGoToDefinitionHandler(object ss, RequestGoToDefinitionEventArgs e)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null invoke.
            var defDelegate = GoToDefinitionRequested;
            defDelegate?.Invoke(this, e);
        }
    }
}
