/*
 * Drives frmMain's table tree with real right-clicks and context-menu clicks to add, rename, move
 * and delete tables under the first barrel node. Each step runs on one 400 ms tick of Ui.Run.
 * Nodes, node texts and panel contents that the asserts need are copied into locals inside the
 * steps, because the form is closed by the time the asserts run.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GridCtrl;
using Manhattan_Control_Panel;
using Xunit;

namespace Tests
{
    public class MainWindowTests
    {
        static void RightClick(TreeView tree, TreeNode node)
        {
            // Aims 5 pixels inside the node's left edge, at its vertical middle. xdotool's "click
            // 3" is the right button.
            Ui.Click(tree, new Point(node.Bounds.X + 5, node.Bounds.Y + node.Bounds.Height / 2), "click 3");
        }

        static void ClickMenu(TreeView tree, string item)
        {
            // The context menu is a private field of TTreeView, so reflection reads it.
            // Items[item] finds the entry by its Name.
            ContextMenuStrip menu = (ContextMenuStrip)typeof(TTreeView).GetField("ctxTreeView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tree);
            Rectangle bounds = menu.Items[item].Bounds;
            Ui.Click(menu, new Point(bounds.X + 10, bounds.Y + bounds.Height / 2));
        }

        static void AnswerMessageBox()
        {
            // Waits until the window titled exactly "Error" has focus, so that Return answers that
            // box.
            Ui.X("search --name ^Error$ windowfocus --sync");
            Ui.X("key Return");
        }

        [Fact]
        public void Tables_NamedAsPelletWeights_RefuseBlankNames_MoveDown_Delete_AndRenameAfterTheSelectedIsDeleted()
        {
            frmMain form = new frmMain();
            TTreeView tree = (TTreeView)form.Controls.Find("tvTables", false)[0];
            Panel panel = (Panel)form.Controls.Find("pnlTable", false)[0];
            TreeNode barrel = tree.Nodes[0].Nodes[0];
            TreeNode first = null;
            TreeNode second = null;
            bool blankReopened = false;
            string[] moved = null;
            Control[] shown = null;
            Control[] emptied = null;

            // Steps: the first table is named "16,5gr". The second table gets an empty name, is
            // refused with an error box, and reopens for editing, which is when it is typed "18".
            // The first table is moved down and then deleted. A third table "20" is added after
            // the second and deleted while selected. Finally the second table is renamed.
            Ui.Run(form,
                () => { tree.Nodes[0].Expand(); barrel.Expand(); },
                () => RightClick(tree, barrel.Nodes[0]),
                () => ClickMenu(tree, "addNewToolStripMenuItem"),
                () => { Ui.X("type 16,5gr"); Ui.X("key Return"); },
                () => { first = barrel.Nodes[0]; RightClick(tree, first); },
                () => ClickMenu(tree, "addNewToolStripMenuItem"),
                () => Ui.X("key Return"),
                () => AnswerMessageBox(),
                () => { second = barrel.Nodes[1]; blankReopened = second.IsEditing; Ui.X("type 18"); Ui.X("key Return"); },
                () => RightClick(tree, first),
                () => ClickMenu(tree, "moveDownToolStripMenuItem"),
                () => { moved = barrel.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray(); RightClick(tree, first); },
                () => ClickMenu(tree, "deleteToolStripMenuItem"),
                () => AnswerMessageBox(),
                () => { shown = panel.Controls.Cast<Control>().ToArray(); RightClick(tree, second); },
                () => ClickMenu(tree, "addNewToolStripMenuItem"),
                () => { Ui.X("type 20"); Ui.X("key Return"); },
                () => RightClick(tree, barrel.Nodes[1]),
                () => ClickMenu(tree, "deleteToolStripMenuItem"),
                () => AnswerMessageBox(),
                () => { emptied = panel.Controls.Cast<Control>().ToArray(); RightClick(tree, second); },
                () => ClickMenu(tree, "renameToolStripMenuItem"),
                () => { Ui.X("type 20,3"); Ui.X("key Return"); });

            // The comma becomes a decimal point and " gr" is appended to the name.
            Assert.Equal("16.5 gr", first.Text);
            // A table node's Tag holds its Grid, which has TABLE_MAX_COMBINATIONS rows of
            // pressure, power and speed cells, each limited to that quantity's range.
            Grid grid = Assert.IsType<Grid>(first.Tag);
            Assert.Equal(Limits.TABLE_MAX_COMBINATIONS, grid.GetRowList().Count);
            Column[] columns = grid.GetRowList()[0].cells.Select(c => c.Col).ToArray();
            Assert.Equal(new[] { "Pressure (bar)", "Power (%)", "Speed (fps)" }, columns.Select(c => c.Text));
            Assert.Equal(new double[] { Limits.MINIMUM_PRESSURE, Limits.MINIMUM_POWER, Limits.MINIMUM_FPS }, columns.Select(c => c.Minimum));
            Assert.Equal(new double[] { Limits.MAXIMUM_PRESSURE, Limits.MAXIMUM_POWER, Limits.MAXIMUM_FPS }, columns.Select(c => c.Maximum));

            Assert.True(blankReopened);
            // After the move down, the first table follows "18 gr".
            Assert.Equal(new[] { "18 gr", "16.5 gr" }, moved);

            // The deleted table leaves the tree and its grid is disposed; the other one is shown.
            Assert.True(grid.IsDisposed);
            Assert.Same(second.Tag, Assert.Single(shown));

            // Deleting the selected table empties the panel; a rename after it is still taken.
            Assert.Empty(emptied);
            // "20,3" is stored as "20.3 gr", and the "18 gr" node carrying that name is the only
            // one left.
            Assert.Equal(new[] { "20.3 gr" }, barrel.Nodes.Cast<TreeNode>().Select(n => n.Text));
        }
    }
}
