using System.Linq;
using Tordaza.Windows.Forms;
using Xunit;

namespace ActionEnumeration.Tests
{
    public class ControlRuleTests
    {
        [Fact]
        public void RangeSliderKeepsSelectionInsideLimitsAndInOrder()
        {
            var slider = new HorizontalRangeSliderControl { MinimumValue = -1f, MaximumValue = 1f };
            int changes = 0;
            slider.SelectionChanged += (s, e) => changes++;

            // A value below MinimumValue is clamped to it.
            slider.SelectedRangeMinimum = -5f;
            Assert.Equal(-1f, slider.SelectedRangeMinimum);
            slider.SelectedRangeMaximum = 0.5f;
            slider.SelectedRangeMinimum = 0.8f;   // may not pass the maximum
            Assert.Equal(0.5f, slider.SelectedRangeMinimum);

            slider.MaximumValue = 0.2f;           // a narrower limit pulls the selection in
            Assert.Equal(0.2f, slider.SelectedRangeMaximum);
            Assert.Equal(0.2f, slider.SelectedRangeMinimum);

            changes = 0;
            // The first reset moves the selection, so it raises one event. The second finds the
            // selection already at the limits and raises none.
            slider.ResetSelectedRange();
            slider.ResetSelectedRange();          // no change, no event
            Assert.Equal(1, changes);
            Assert.Equal(-1f, slider.SelectedRangeMinimum);
            // A reset goes to the current limits, so the maximum stays at 0.2 rather than the
            // first limit of 1.
            Assert.Equal(0.2f, slider.SelectedRangeMaximum);
        }

        [Fact]
        public void TreeComboFindsNestedNodesAndDropsARemovedSelection()
        {
            var box = new ComboTreeBox();
            var a = new ComboTreeNode("a");
            var a1 = new ComboTreeNode("a1") { Tag = 42 };
            a.Nodes.Add(a1);
            box.Nodes.Add(a);
            box.Nodes.Add(new ComboTreeNode("b"));
            int changes = 0;
            box.SelectedNodeChanged += (s, e) => changes++;

            Assert.Equal(new[] { "a", "a1", "b" }, box.AllNodes.Select(n => n.Text));
            // AllNodes includes nested nodes, so a child can be found by its Tag.
            box.SelectedNode = box.AllNodes.First(n => Equals(n.Tag, 42));
            // Setting the node that is already selected raises no event.
            box.SelectedNode = a1;
            Assert.Same(a1, box.SelectedNode);
            Assert.Equal(1, changes);

            // Clearing the nodes drops the selected node, and that counts as a change.
            box.Nodes.Clear();
            Assert.Null(box.SelectedNode);
            Assert.Equal(2, changes);
        }
    }
}
