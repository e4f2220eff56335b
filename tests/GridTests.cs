/*
 * Tests the GridCtrl grid by opening editors with real double-clicks and typing through Ui.Run,
 * and also covers cell lookup across grids and when the vertical scroll bar appears. Each editing
 * test builds a form with a filled grid, one column and one row, then holds on to the Cell. Cell
 * values are read inside the steps, because Ui.Run closes the form once the last step has run.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GridCtrl;
using Xunit;

namespace Tests
{
    public class GridTests
    {
        // The first cell lies below the 24-pixel header band.
        static readonly Point firstCell = new Point(50, 36);

        /// <summary>
        /// Fill docking sizes the grid to the form, so firstCell, given in grid coordinates, lands
        /// on the first row's cell.
        /// </summary>
        static Grid NewGrid(Form form)
        {
            Grid grid = new Grid() { Dock = DockStyle.Fill };
            form.Controls.Add(grid);
            return grid;
        }

        [Fact]
        public void NumericEdit_TabStoresTheText_AboveMaximumStoresMaximum_EscapeKeepsTheOldValue()
        {
            Form form = new Form();
            Grid grid = NewGrid(form);
            // The test expects 999 to be stored as 285, so 285 acts as this column's upper bound.
            Column column = new Column(grid, 100, 30, 285, 1, 0);
            grid.AddColumn(column);
            Cell cell = grid.GetCell(grid.AddRow(), column);
            List<object> values = new List<object>();

            // Each double-click opens the editor and Tab commits the text. Each value is read one
            // tick later, after the commit has run.
            Ui.Run(form,
                () => Ui.DoubleClick(grid, firstCell),
                () => { Ui.X("type 120"); Ui.X("key Tab"); },
                () => { values.Add(cell.Value); Ui.DoubleClick(grid, firstCell); },
                () => { Ui.X("type 999"); Ui.X("key Tab"); },
                () => { values.Add(cell.Value); Ui.DoubleClick(grid, firstCell); },
                () => { Ui.X("type 50"); Ui.X("key Escape"); },
                () => values.Add(cell.Value));

            // "120" is stored as typed. "999" is stored as "285". Escape drops "50", so the third
            // read still finds "285" from the step before.
            Assert.Equal(new object[] { "120", "285", "285" }, values);
        }

        [Fact]
        public void TextUfsEdit_KeepsUfsCharactersOnly()
        {
            Form form = new Form();
            Grid grid = NewGrid(form);
            Column column = new Column(grid, 100, 4, true);
            grid.AddColumn(column);
            Cell cell = grid.GetCell(grid.AddRow(), column);

            // The empty last step gives the Tab commit one more 400 ms tick before the form
            // closes.
            Ui.Run(form,
                () => Ui.DoubleClick(grid, firstCell),
                () => { Ui.X("type ab?1"); Ui.X("key Tab"); },
                () => { });

            // Typed "ab?1" is stored as "AB-1": letters are upper-cased and '?' becomes '-'.
            Assert.Equal("AB-1", cell.Value);
        }

        [Fact]
        public void GetCell_ThrowsGridException_ForARowOfAnotherGrid()
        {
            Grid grid = new Grid();
            Column column = new Column(grid, 100, 0, 10, 1, 0);
            grid.AddColumn(column);
            grid.AddRow();
            Grid other = new Grid();
            other.AddColumn(new Column(other, 100, 0, 10, 1, 0));

            // No form is needed: the row comes from other while the column belongs to grid.
            Assert.Throws<GridException>(() => grid.GetCell(other.AddRow(), column));
        }

        [Fact]
        public void VerticalScrollBar_ShowsOnceTheRowsOverflow()
        {
            // A 100-pixel client height holds one row under the header but not five.
            Form form = new Form() { ClientSize = new Size(200, 100) };
            Grid grid = NewGrid(form);
            grid.AddColumn(new Column(grid, 100, 0, 10, 1, 0));
            form.Show();
            VScrollBarEx bar = grid.Controls.OfType<VScrollBarEx>().Single();

            grid.AddRow();
            // Read straight after the first row, before any events are pumped.
            bool shownForOneRow = bar.Visible;
            for (int i = 0; i < 4; i++) grid.AddRow();
            // The condition is always false, so this pumps for the full 100 ms and lets the grid
            // lay out the bar.
            Ui.Pump(() => false, 100);

            Assert.False(shownForOneRow);
            Assert.True(bar.Visible);
            // The form was opened with Show, not Ui.Run, so the test must dispose it itself.
            form.Dispose();
        }
    }
}
