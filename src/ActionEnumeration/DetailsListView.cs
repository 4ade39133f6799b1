using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Details of one question answer profile: a row per answer option with its count and a bar
    /// for its share of the replies, and below it a row per fill-out that gave that answer, with
    /// its remarks. The context menu asks to go to the fill-out of a row.
    /// </summary>
    public sealed class DetailsListView : ClvListView
    {
        private readonly ClvColumnHeader _answerColumn = new ClvColumnHeader(string.Empty, 200);
        private readonly ClvColumnHeader _countColumn = new ClvColumnHeader(string.Empty, 50);
        private readonly ClvColumnHeader _barColumn = new ClvColumnHeader(string.Empty, 120);
        private readonly ClvColumnHeader _remarksColumn = new ClvColumnHeader(string.Empty, 200);
        private readonly ContextMenuStrip _contextMenu = new ContextMenuStrip();
        private readonly ToolStripMenuItem _goToMenuItem = new ToolStripMenuItem();
        private QuestionAnswerProfileData _qap;
        private List<Entity> _affectsExposureContributors = new List<Entity>();

        public DetailsListView()
        {
            Columns.AddRange(new[] { _answerColumn, _countColumn, _barColumn, _remarksColumn });
            ShowPlusMinus = true;
            AutoSizeLastColumn = true;
            _contextMenu.Items.Add(_goToMenuItem);
            _contextMenu.Opening += OnContextMenuOpening;
            _goToMenuItem.Click += OnGoToMenuItemClick;
            ItemContextMenuStrip = _contextMenu;
        }

        /// <summary>
        /// Column that lists, on each answer row, the entities given to Configure as affecting
        /// exposure. Not shown when null.
        /// </summary>
        public ClvColumnHeader ColumnCheckOnlyAffectsExposure { get; set; }

        /// <summary>
        /// Asks to show an entity of a row (the fill-out) elsewhere in the program.
        /// </summary>
        public event RequestGoToDefinitionEventHandler RequestGoToDefinition;

        public void Configure(QuestionAnswerProfileData qap, List<Entity> affectsExposureContributors)
        {
            _qap = qap;
            _affectsExposureContributors = affectsExposureContributors ?? new List<Entity>();
        }

        /// <summary>
        /// Fills the list from the profile given to Configure.
        /// </summary>
        public void Populate()
        {
            BeginUpdate();
            Items.Clear();
            if (ColumnCheckOnlyAffectsExposure != null && !Columns.Contains(ColumnCheckOnlyAffectsExposure))
                Columns.Add(ColumnCheckOnlyAffectsExposure);
            if (_qap != null)
            {
                var answers = _qap.Question.OrdinalAnswerValuesArray;
                for (int i = 0; i < answers.Length; i++)
                {
                    var row = new ClvItem(answers[i]) { Expanded = true, Tag = i };
                    PadSubItems(row);
                    row.SubItems[1].Text = _qap.AnswerCounts[i].ToString();
                    row.SubItems[2].PaintLocation += OnBarPaint;
                    if (ColumnCheckOnlyAffectsExposure != null)
                        row.SubItems[Columns.IndexOf(ColumnCheckOnlyAffectsExposure)].Text =
                            string.Join(", ", _affectsExposureContributors.ConvertAll(e => e.Text));

                    foreach (var qa in _qap.QuestionAnswers)
                    {
                        if (qa.AnswerValueAsIndex != i)
                            continue;
                        var fillOut = qa.Parent as FillOut;
                        var child = new ClvItem(fillOut != null ? fillOut.Text : string.Empty) { Tag = fillOut };
                        PadSubItems(child);
                        child.SubItems[3].Text = qa.Remarks.Trim();
                        row.Items.Add(child);
                    }
                    Items.Add(row);
                }
            }
            EndUpdate();
        }

        private void PadSubItems(ClvItem item)
        {
            while (item.SubItems.Count < Columns.Count)
                item.SubItems.Add(string.Empty);
        }

        /// <summary>
        /// The bar's length is the option's share of the counted replies, its color the sign of
        /// the option's value.
        /// </summary>
        private void OnBarPaint(object sender, ClvSubItem.PaintLocationEventArgs e)
        {
            var subItem = sender as ClvSubItem;
            if (_qap == null || _qap.N == 0 || subItem == null || subItem.Item == null || !(subItem.Item.Tag is int))
                return;
            int index = (int)subItem.Item.Tag;
            var r = e.PaintRectangle;
            int width = (int)Math.Round((r.Width - 4) * (float)_qap.AnswerCounts[index] / _qap.N);
            if (width <= 0)
                return;
            var color = _qap.Question.GetPNValueByAnswerValueArrayIndex(index) < 0 ? Config.Inst.QnnNegativeColor : Config.Inst.QnnPositiveColor;
            using (var brush = new SolidBrush(color))
                e.Graphics.FillRectangle(brush, r.X + 2, r.Y + 3, width, Math.Max(1, r.Height - 6));
        }

        private void OnContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var under = GetItemUnderMouse();
            var fillOut = under != null && under.Item != null ? under.Item.Tag as FillOut : null;
            // Only fill-out rows lead somewhere.
            if (fillOut == null)
            {
                e.Cancel = true;
                return;
            }
            _goToMenuItem.Text = LocalizedStrings2.Qdetailsbarslistview_GoTo;
            _goToMenuItem.Tag = fillOut;
        }

        private void OnGoToMenuItemClick(object sender, EventArgs e)
        {
            var met = _goToMenuItem.Tag as Entity;
            if (met != null)
                RequestGoToDefinition?.Invoke(this, new RequestGoToDefinitionEventArgs(met));
        }
    }
}
