/*
 * Tree of tables, with table nodes at Level 2 whose Tag holds a Grid, and a context menu to add,
 * rename, delete and reorder them. A right click on a table node stores it in ctxNode and enables
 * the menu items that fit its position; every menu handler then works on ctxNode. Add new and
 * Rename switch on LabelEdit and start an edit, and OnAfterLabelEdit validates and normalizes the
 * name before raising AddNewTable for new nodes and OnSelectedTableChanged. The selected table is
 * kept in selectedTableNode and marked with an arrow by OnDrawNode, which also notices when that
 * node has been removed from the tree.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Manhattan_Control_Panel.Properties;
using GridCtrl;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace Manhattan_Control_Panel
{
    class TTreeView : TreeView
    {
        /// <summary>
        /// Read when the window handle is created, so the style bit applies from the start.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style = cp.Style | 0x80;     // turn on TVS_NOTOOLTIPS
                return cp;
            }
        }

        /// <summary>
        /// Signature of AddNewTable; handlers receive the newly named node wrapped in label-edit
        /// arguments.
        /// </summary>
        public delegate void AddNewTableDelegate(NodeLabelEditEventArgs e);

        public event AddNewTableDelegate AddNewTable;
        /// <summary>
        /// Raised with the deleted node's Tag as sender, while the node is still in the tree.
        /// </summary>
        public event EventHandler OnDeletedTable;
        /// <summary>
        /// Sender is the Tag of the selected node, or null when the selection has been cleared.
        /// </summary>
        public event EventHandler OnSelectedTableChanged;

        #region CONTEXT_MENU
        private ToolStripMenuItem addNewToolStripMenuItem;
        private ToolStripMenuItem renameToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private ToolStripMenuItem moveUpToolStripMenuItem;
        private ToolStripMenuItem moveDownToolStripMenuItem;
        private ToolStripMenuItem moveToTopToolStripMenuItem;
        private ToolStripMenuItem moveToBottomToolStripMenuItem;

        private ToolStripMenuItem NewToolStripMenuItem(string name, string text)
        {
            return new System.Windows.Forms.ToolStripMenuItem()
            {
                Name = name,
                Size = new System.Drawing.Size(121, 22),
                Text = text
            };
        }

        private ToolStripSeparator NewToolStripSeparator(string name)
        {
            return new System.Windows.Forms.ToolStripSeparator()
            {
                Name = name,
                Size = new System.Drawing.Size(118, 6)
            };
        }
        #endregion
        /// <summary>
        /// Table node marked with the arrow; its Tag is what OnSelectedTableChanged passes on.
        /// </summary>
        private TreeNode selectedTableNode = null;
        private ContextMenuStrip ctxTreeView = new ContextMenuStrip();
        /// <summary>
        /// Node the context menu was opened on, set on each right click of a table node and cleared
        /// after a delete.
        /// </summary>
        private TreeNode ctxNode = null;
        /// <summary>
        /// Times the last showMessage call so that repeated errors within a second produce only one
        /// box.
        /// </summary>
        private Stopwatch msgSw = new Stopwatch();

        /// <summary>
        /// Only the label text is owner-drawn; lines and glyphs are left to the control. The menu
        /// lists the four move items, then Add new and Rename, then Delete, split by separators.
        /// </summary>
        public TTreeView()
        {
            DrawMode = TreeViewDrawMode.OwnerDrawText;

            addNewToolStripMenuItem = NewToolStripMenuItem("addNewToolStripMenuItem", "Add new");
            addNewToolStripMenuItem.Click += new System.EventHandler(this.AddNewToolStripMenuItem_Click);

            renameToolStripMenuItem = NewToolStripMenuItem("renameToolStripMenuItem", "Rename");
            renameToolStripMenuItem.Click += new System.EventHandler(this.RenameToolStripMenuItem_Click);

            deleteToolStripMenuItem = NewToolStripMenuItem("deleteToolStripMenuItem", "Delete");
            deleteToolStripMenuItem.Click += new System.EventHandler(this.DeleteToolStripMenuItem_Click);
           
            moveUpToolStripMenuItem = NewToolStripMenuItem("moveUpToolStripMenuItem", "Move up");
            moveUpToolStripMenuItem.Click += new System.EventHandler(this.moveUpToolStripMenuItem_Click);

            moveDownToolStripMenuItem = NewToolStripMenuItem("moveDownToolStripMenuItem", "Move down");
            moveDownToolStripMenuItem.Click += new System.EventHandler(this.moveDownToolStripMenuItem_Click);

            moveToTopToolStripMenuItem = NewToolStripMenuItem("moveToTopToolStripMenuItem", "Move to top");
            moveToTopToolStripMenuItem.Click += new System.EventHandler(this.moveToTopToolStripMenuItem_Click);
           
            moveToBottomToolStripMenuItem = NewToolStripMenuItem("moveToBottomToolStripMenuItem", "Move to bottom");
            moveToBottomToolStripMenuItem.Click += new System.EventHandler(this.moveToBottomToolStripMenuItem_Click);

            ctxTreeView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.moveUpToolStripMenuItem,
                this.moveDownToolStripMenuItem,
                this.moveToTopToolStripMenuItem,
                this.moveToBottomToolStripMenuItem,
                NewToolStripSeparator("toolStripMenuItemSeparator1"),
                this.addNewToolStripMenuItem,
                this.renameToolStripMenuItem,
                NewToolStripSeparator("toolStripMenuItemSeparator2"),
                this.deleteToolStripMenuItem
            });
            ctxTreeView.Name = "ctxTreeView";
            ctxTreeView.Size = new System.Drawing.Size(122, 76);
        }

        /// <summary>
        /// Set by Add new and cleared by Rename; tells OnAfterLabelEdit whether to raise
        /// AddNewTable.
        /// </summary>
        bool isNew = false;
        private void AddNewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode parent = ctxNode.Parent;
            // A node without a Tag, such as the placeholder added on delete, is blanked and
            // reused; otherwise an empty sibling is appended under the same parent and becomes
            // ctxNode.
            if (ctxNode.Tag == null) ctxNode.Text = "";
            else
            {
                ctxNode = new TreeNode("");
                parent.Nodes.Add(ctxNode);
            }
            // LabelEdit must be on before BeginEdit; OnAfterLabelEdit turns it off again once a
            // name is accepted.
            LabelEdit = true;
            isNew = true;
            ctxNode.BeginEdit();
        }

        private void RenameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LabelEdit = true;
            isNew = false;
            ctxNode.BeginEdit();
        }

        private void DeleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Nothing happens unless a form is open to own the box and the user answers Yes.
            if (Application.OpenForms.Count > 0)
                if (MessageBox.Show(Application.OpenForms[0], "This action cannot be undone. Are you sure you want to delete table " + ctxNode.Text + "?", "Error",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    OnDeletedTable?.Invoke(ctxNode.Tag, e);
                    // Before the last table of a group is removed, a "(no tables)" node is added
                    // so the group keeps a child; that tag-less child is what Add new reuses
                    // later.
                    if (ctxNode.Parent.Nodes.Count == 1) ctxNode.Parent.Nodes.Add("(no tables)");
                    ctxNode.Remove();
                    ((Grid)ctxNode.Tag).Dispose();
                    ctxNode = null;
                    // If the deleted node was the selected one its Parent is now null, and the
                    // repaint requested here lets OnDrawNode clear the selection and report null.
                    this.Invalidate();
                }
        }

        private void moveUpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode parent = ctxNode.Parent;
            // The menu item is enabled only when Index > 0, so index - 1 is a valid slot after the
            // removal.
            int index = ctxNode.Index;
            parent.Nodes.RemoveAt(index);
            parent.Nodes.Insert(index - 1, ctxNode);
            this.Invalidate();
        }

        private void moveDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode parent = ctxNode.Parent;
            // After removal the old next sibling sits at index, so inserting at index + 1 puts the
            // node after it: A, B, C with B moved down gives A, C, B.
            int index = ctxNode.Index;
            parent.Nodes.RemoveAt(index);
            parent.Nodes.Insert(index + 1, ctxNode);
            this.Invalidate();
        }

        private void moveToTopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode parent = ctxNode.Parent;
            int index = ctxNode.Index;
            parent.Nodes.RemoveAt(index);
            parent.Nodes.Insert(0, ctxNode);
            this.Invalidate();
        }

        private void moveToBottomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Removing first and then adding appends the node after all its remaining siblings.
            TreeNode parent = ctxNode.Parent;
            int index = ctxNode.Index;
            parent.Nodes.RemoveAt(index);
            parent.Nodes.Add(ctxNode);
            this.Invalidate();
        }

        /// <summary>
        /// Every call restarts the stopwatch, so a box appears only if no call came in during the
        /// previous second; rapid repeats stay silent. The text gets a hint about grains appended.
        /// </summary>
        private void showMessage(string msg)
        {
            if (Application.OpenForms.Count > 0 && (!msgSw.IsRunning || msgSw.ElapsedMilliseconds > 1000))
                MessageBox.Show(Application.OpenForms[0], msg + " Please specify the pellet weight in grains, for example \"16.5 gr\"", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            msgSw.Restart();
        }

        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            if (e.Node == null) return;

            String editText = "";

            // Label is null when the user left the text unchanged, so the node's current text is
            // checked instead.
            if (e.Label != null)
                editText = e.Label.Trim();
            else if (e.Node.Text != null)
                editText = e.Node.Text.Trim();

            // Check for a blank or empty state. 
            if (String.IsNullOrEmpty(editText))
            {
                // Rejected names cancel the edit and reopen it, so the user stays in the editor
                // until the name passes.
                showMessage("Invalid table name, cannot be left blank or empty.");
                e.CancelEdit = true;
                e.Node.BeginEdit();
            }
            else if (editText.Length > 16)
            {
                showMessage("Invalid table name, it exceeds the maximum allowable length of 16 characters.");
                e.CancelEdit = true;
                e.Node.BeginEdit();
            }
            else
            {
                bool validCharsOnly = true;

                String str = "";
                foreach (char c in editText)
                {
                    // Only character codes 32 to 127 pass; any other character rejects the whole
                    // name.
                    if (c < 32 || c > 127)
                    {
                        validCharsOnly = false;
                        str += "_";
                    }
                    else str += c;
                }
 
                if (!validCharsOnly)
                {
                    showMessage("Invalid table name, it contains some invalid character.");
                    e.CancelEdit = true;
                    e.Node.BeginEdit();
                }
                else
                {
                    // A leading separator followed by a digit gets a zero in front, so ".5"
                    // becomes "0.5" and can match the number pattern.
                    if (str.Length > 1 && (str[0] == '.' || str[0] == ',') && str[1] >= '0' && str[1] <= '9')
                        str = "0" + str;
                    // Anchored only at the start, so any name beginning with digits is treated as
                    // a weight; a name like "abc" keeps its text unchanged.
                    Regex regex = new Regex(@"^\d+[,.]{0,1}\d{0,16}");
                    if (regex.Match(str).Success)
                    {
                        string t = "";
                        // Keeps digits and separators, turning commas into dots, and drops
                        // everything from the first other character: "16,5gr" gives "16.5", stored
                        // as "16.5 gr".
                        foreach (char c in str)
                        {
                            if (c >= '0' && c <= '9') t += c;
                            else if (c == '.' || c == ',') t += '.';
                            else break;
                        }
                        str = t + " gr";
                    }
                    // The normalized text is set directly and the edit cancelled, so the tree does
                    // not overwrite it with the raw label.
                    e.Node.Text = str;
                    e.CancelEdit = true;
                    e.Node.EndEdit(true);
                    // Editing stays off until the next Add new or Rename.
                    LabelEdit = false;
                    if (isNew)
                    {
                        // The new table becomes the selection first, so the change event raised
                        // next passes this node's Tag.
                        selectedTableNode = e.Node;
                        AddNewTable?.Invoke(new NodeLabelEditEventArgs(e.Node));
                    }
                    // Raised after every accepted name, including renames; with no table selected
                    // (the selected one was deleted) it is raised with null.
                    OnSelectedTableChanged.Invoke(selectedTableNode?.Tag, EventArgs.Empty);
                }
            }
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            // Levels 0 and 1 are groups: a left click to the right of the label's left edge
            // toggles expansion.
            if (e.Node.Level < 2)
            {
                if (e.X > e.Node.Bounds.Left)
                    if (e.Button == MouseButtons.Left)
                    {
                        if (e.Node.IsExpanded) e.Node.Collapse();
                        else e.Node.Expand();
                    }
            }
            else
            {
                int siblingsCount = e.Node.Parent.GetNodeCount(false);
                // False only for a lone node without a Tag, the placeholder, which then can be
                // replaced only through Add new.
                bool nodeHasValidValue = siblingsCount > 1 || e.Node.Tag != null;
                if (e.Button == MouseButtons.Right)
                {
                    renameToolStripMenuItem.Enabled = nodeHasValidValue;
                    deleteToolStripMenuItem.Enabled = nodeHasValidValue;
                    // Move items depend on position: up and top need an earlier sibling, down and
                    // bottom a later one.
                    moveUpToolStripMenuItem.Enabled = siblingsCount > 1 && e.Node.Index > 0;
                    moveDownToolStripMenuItem.Enabled = siblingsCount > 1 && e.Node.Index < siblingsCount - 1;
                    moveToTopToolStripMenuItem.Enabled = siblingsCount > 1 && e.Node.Index > 0;
                    moveToBottomToolStripMenuItem.Enabled = siblingsCount > 1 && e.Node.Index < siblingsCount - 1;
                    // Stored before the menu opens, because every menu handler reads ctxNode.
                    ctxNode = e.Node;
                    ctxTreeView.Show(this, e.Location);
                }
                else if (e.Button == MouseButtons.Left & nodeHasValidValue)
                {
                    TreeNode nd = GetNodeAt(e.X, e.Y);
                    // Checking the point against the node bounds ignores clicks on the row outside
                    // the label text.
                    if (nd.Bounds.Contains(e.X, e.Y))
                    {
                        // Is it already selected?
                        if (selectedTableNode != nd)
                        {
                            selectedTableNode = nd;
                            OnSelectedTableChanged.Invoke(selectedTableNode.Tag, EventArgs.Empty);
                            this.Invalidate();
                        }
                    }
                }
            }
        }

        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            // A left double click on a table selects it the same way a single click does, then the
            // base class runs its default handling.
            if (e.Node.Level == 2 && e.Button == MouseButtons.Left)
            {
                int siblingsCount = e.Node.Parent.GetNodeCount(false);
                bool nodeHasValidValue = siblingsCount > 1 || e.Node.Tag != null;
                TreeNode nd = GetNodeAt(e.X, e.Y);
                if (nd.Bounds.Contains(e.X, e.Y) & nodeHasValidValue)
                {
                    // Is it already selected?
                    if (selectedTableNode != nd)
                    {
                        selectedTableNode = nd;
                        OnSelectedTableChanged.Invoke(selectedTableNode.Tag, EventArgs.Empty);
                        this.Invalidate();
                    }
                }
            }
            base.OnNodeMouseDoubleClick(e);
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            // A selected node with no Parent has been removed from the tree; its Grid is disposed,
            // the selection cleared and listeners told with null. This runs while painting, which
            // Delete requests through Invalidate.
            if (selectedTableNode != null && selectedTableNode.Parent == null)
            {
                if (selectedTableNode.Tag != null)
                    ((Grid)selectedTableNode.Tag).Dispose();                
                selectedTableNode = null;
                OnSelectedTableChanged.Invoke(null, EventArgs.Empty);
            }

            // NodeFont overrides the control font when it is set.
            Font fontToUse = e.Node.NodeFont != null ? e.Node.NodeFont : Font;
            using (SolidBrush backbrush = new SolidBrush(BackColor))
            {
                // Only the label bounds are cleared with the control colours, so the built-in
                // selection highlight does not appear; the arrow shows the selection instead.
                e.Graphics.FillRectangle(backbrush, e.Node.Bounds);
            }

            TextRenderer.DrawText(e.Graphics, e.Node.Text, fontToUse, e.Node.Bounds, ForeColor, BackColor, TextFormatFlags.Default);

           // The arrow sits at the left edge of the control, centred on the row for a 16-pixel
           // image: a 20-pixel row at Y 40 puts it at 42.
           if (e.Node == selectedTableNode)
                e.Graphics.DrawImage(Resources.ArrowRight, 0, e.Node.Bounds.Y + (e.Node.Bounds.Height - 16) / 2);
        }
    }
}
