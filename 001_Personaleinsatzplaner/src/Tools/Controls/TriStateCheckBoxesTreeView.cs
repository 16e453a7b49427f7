/*
 * Each node's check state lives in its StateImageIndex, and TreeNode.Checked is kept in step with
 * it. A left click on the state image, or Space on the selected node, calls Umschalten. Umschalten
 * picks the new state and hands it to SetNodeCheckState, which writes it through Setzen to the
 * node, optionally to all its descendants, and then to each ancestor in turn. Nodes that still
 * have no box index get one from their Checked value at three points: when the boxes are switched
 * on, on EndUpdate, and before a node expands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Tools.Controls
{
    /// <summary>
    /// TreeView with check boxes that know a third, mixed state. The state is shown by the state
    /// image (0 unchecked, 1 checked, 2 mixed); TreeNode.Checked is true only for checked. A click
    /// on the box or the space key toggles the node, then AfterTriStateCheck is raised; changes
    /// through SetNodeCheckState raise no event. AutoCheckChilds gives the new state to all
    /// descendants, AutoCheckParents derives each ancestor from its children.
    /// </summary>
    public class TriStateCheckBoxesTreeView : TreeView
    {
        public delegate void AfterTriStateCheckEventHandler(object sender, TreeViewTriStateEventArgs args);

        public class TreeViewTriStateEventArgs : EventArgs
        {
            public TreeViewTriStateEventArgs(TreeNode node, CheckState checkState)
            {
                Node = node;
                CheckState = checkState;
            }

            public TreeNode Node { get; }
            public CheckState CheckState { get; }
        }

        public event AfterTriStateCheckEventHandler AfterTriStateCheck;

        /// <summary>
        /// One image list serves all nodes. It is attached as StateImageList only while tri-state
        /// boxes are switched on.
        /// </summary>
        private readonly ImageList kaestchen = new ImageList { ImageSize = new Size(16, 16), ColorDepth = ColorDepth.Depth32Bit };
        private bool useTriStateCheckBoxes;

        public TriStateCheckBoxesTreeView()
        {
            // The images are added in the order of the CheckState values 0, 1 and 2, so (int)state
            // is directly the image index that Setzen writes and GetNodeCheckState reads.
            foreach (var cs in new[] { CheckState.Unchecked, CheckState.Checked, CheckState.Indeterminate })
                kaestchen.Images.Add(KaestchenZeichnen(cs));
        }

        [DefaultValue(true)]
        public bool AutoCheckChilds { get; set; } = true;

        [DefaultValue(true)]
        public bool AutoCheckParents { get; set; } = true;

        [DefaultValue(false)]
        public bool UseTriStateCheckBoxes
        {
            get => useTriStateCheckBoxes;
            set
            {
                useTriStateCheckBoxes = value;
                // Switching off only detaches the images. The nodes keep their StateImageIndex, so
                // switching on again shows their earlier states, including mixed ones.
                StateImageList = value ? kaestchen : null;
                if (value)
                    KaestchenErgaenzen(Nodes);
            }
        }

        /// <summary>
        /// Nodes added since the last update get their box here.
        /// </summary>
        public new void EndUpdate()
        {
            // Nodes added between BeginUpdate and EndUpdate still have index -1 here. They get a
            // box that matches their Checked value before the base EndUpdate runs.
            if (useTriStateCheckBoxes)
                KaestchenErgaenzen(Nodes);
            base.EndUpdate();
        }

        public void SetNodeCheckState(TreeNode node, CheckState state)
        {
            Setzen(node, state);
            // Descendants at every depth take the same state as the node. Umschalten only ever
            // passes Checked or Unchecked, but a mixed state given here would be copied down as
            // mixed.
            if (AutoCheckChilds)
                foreach (var kind in GetChildren(node.Nodes))
                    Setzen(kind, state);
            // Ancestors are recomputed from the nearest one upward, so each sees its children
            // already updated. Example: children Checked and Unchecked make the parent
            // Indeterminate; a grandparent with that parent among its children then becomes
            // Indeterminate as well.
            if (AutoCheckParents)
                for (var eltern = node.Parent; eltern != null; eltern = eltern.Parent)
                {
                    var kinder = eltern.Nodes.Cast<TreeNode>().Select(GetNodeCheckState).ToList();
                    Setzen(eltern, kinder.All(x => x == CheckState.Checked) ? CheckState.Checked
                        : kinder.All(x => x == CheckState.Unchecked) ? CheckState.Unchecked : CheckState.Indeterminate);
                }
        }

        /// <summary>
        /// All nodes below the given ones, at any depth, parents before their children.
        /// </summary>
        public IEnumerable<TreeNode> GetChildren(TreeNodeCollection nodes)
        {
            foreach (TreeNode n in nodes)
            {
                yield return n;
                foreach (var k in GetChildren(n.Nodes))
                    yield return k;
            }
        }

        public IEnumerable<TreeNode> GetCheckedChildren(TreeNodeCollection nodes)
        {
            return GetChildren(nodes).Where(x => x.Checked);
        }

        /// <summary>
        /// An index of -1 (no box assigned yet), or any value other than 1 or 2, reads as
        /// Unchecked.
        /// </summary>
        private static CheckState GetNodeCheckState(TreeNode n)
        {
            return n.StateImageIndex == 1 ? CheckState.Checked : n.StateImageIndex == 2 ? CheckState.Indeterminate : CheckState.Unchecked;
        }

        private static void Setzen(TreeNode n, CheckState state)
        {
            bool haken = state == CheckState.Checked;
            // Checked is written only when it differs, so an unchanged node does not raise the
            // base TreeView's BeforeCheck/AfterCheck events again.
            if (n.Checked != haken)
                n.Checked = haken;
            // Set after Checked, which resets the shown box to checked/unchecked.
            n.StateImageIndex = (int)state;
        }

        private void KaestchenErgaenzen(TreeNodeCollection nodes)
        {
            // The nodes are collected with ToList before any is changed. Only nodes still at -1
            // are touched, so states already set, including mixed ones, are kept.
            foreach (var n in GetChildren(nodes).Where(x => x.StateImageIndex < 0).ToList())
                n.StateImageIndex = n.Checked ? 1 : 0;
        }

        private void Umschalten(TreeNode node)
        {
            // Mixed and Unchecked both toggle to Checked; only Checked toggles to Unchecked.
            var neu = GetNodeCheckState(node) == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
            SetNodeCheckState(node, neu);
            // The event is raised after the node, its descendants and its ancestors are all
            // updated, and it carries the state the toggled node received.
            AfterTriStateCheck?.Invoke(this, new TreeViewTriStateEventArgs(node, neu));
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            // Children added under a collapsed node get their boxes just before they become
            // visible.
            if (useTriStateCheckBoxes)
                KaestchenErgaenzen(e.Node.Nodes);
            base.OnBeforeExpand(e);
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            // HitTest limits the toggle to a click on the box itself. A click on the label or the
            // expand sign leaves the state unchanged.
            if (useTriStateCheckBoxes && e.Button == MouseButtons.Left && HitTest(e.Location).Location == TreeViewHitTestLocations.StateImage)
                Umschalten(e.Node);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Space toggles the selected node, and Handled marks the key as dealt with.
            if (useTriStateCheckBoxes && e.KeyCode == Keys.Space && SelectedNode != null)
            {
                Umschalten(SelectedNode);
                e.Handled = true;
            }
        }

        private static Bitmap KaestchenZeichnen(CheckState state)
        {
            // The box is a 12-pixel square inside the 16-pixel image: a tick for Checked, a filled
            // grey square for mixed, and empty for Unchecked.
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.FillRectangle(Brushes.White, 2, 2, 12, 12);
                g.DrawRectangle(Pens.DimGray, 2, 2, 12, 12);
                if (state == CheckState.Checked)
                    using (var stift = new Pen(Color.Black, 2))
                        g.DrawLines(stift, new[] { new Point(4, 8), new Point(7, 11), new Point(12, 4) });
                else if (state == CheckState.Indeterminate)
                    g.FillRectangle(Brushes.DimGray, 5, 5, 7, 7);
            }
            return bmp;
        }
    }
}
