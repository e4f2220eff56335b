/*
 * Keeps columns and rows in two lists, each row holding one cell per column in column order, and
 * lays them out by summing sizes. GetBounds turns a column, row or cell into a client rectangle
 * offset by the two scroll bars; painting, hit testing, partial repaints and editor placement all
 * go through it. Adding a column or row changes the totals, so AdjustScrollbars resets the bars'
 * visibility and ranges and the control repaints. Editing opens a numeric or text editor as a
 * child control. Scrolling, clicking or Tab commit it through CommitEditing, and focus returns to
 * the grid once the editor removes itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GridCtrl
{
    /// <summary>
    /// Grid of cells below a header band of column titles. A cell is selected by a click or the
    /// arrow keys and edited in place after a double-click, Return or F2.
    /// </summary>
    public class Grid : UserControl
    {
        private const int HEADER_HEIGHT = 24;
        private const int ROW_HEIGHT = 24;

        /// <summary>
        /// Index i of columns matches index i of every row's cells. AddColumn and AddRow keep this,
        /// and GetCell, OnKeyDown and the arrow-key moves rely on it.
        /// </summary>
        private List<Column> columns = new List<Column>();
        private List<Row> rows = new List<Row>();
        private HScrollBarEx hScrollBar = new HScrollBarEx();
        private VScrollBarEx vScrollBar = new VScrollBarEx();
        /// <summary>
        /// The only cell whose Selected flag SelectCell leaves set. It stays null until a cell is
        /// first clicked, so Return, F2 and the arrow keys do nothing before that.
        /// </summary>
        private Cell selectedCell = null;

        // The open editor, and its EndEditing; the editor takes itself out of Controls when done.
        private Control editor = null;
        private Action<bool> endEditing = null;

        public Grid()
        {
            // Double buffering keeps the full repaints done on each scroll step from flickering.
            DoubleBuffered = true;
            BackColor = SystemColors.Window;
            hScrollBar.Dock = DockStyle.Bottom;
            hScrollBar.Visible = false;
            // Both bars share one handler, so a scroll on either one commits the edit and
            // repaints.
            hScrollBar.ValueChanged += new EventHandler(ScrollBar_ValueChanged);
            vScrollBar.Dock = DockStyle.Right;
            vScrollBar.Visible = false;
            vScrollBar.ValueChanged += new EventHandler(ScrollBar_ValueChanged);
            Controls.Add(hScrollBar);
            Controls.Add(vScrollBar);
        }

        public List<Row> GetRowList()
        {
            return rows;
        }

        public void AddColumn(Column column)
        {
            columns.Add(column);
            // Existing rows get an empty cell for the new column, so every row stays as long as
            // the column list.
            foreach (Row row in rows)
                row.cells.Add(new Cell(this, row, column));
            Invalidate();
            AdjustScrollbars();
        }

        /// <summary>
        /// Adds a row holding one empty cell for each column
        /// </summary>
        public Row AddRow()
        {
            // Every row is created with the fixed ROW_HEIGHT of 24 pixels as its Size.
            Row row = new Row(this, ROW_HEIGHT);
            foreach (Column column in columns)
                row.cells.Add(new Cell(this, row, column));
            rows.Add(row);
            Invalidate();
            AdjustScrollbars();
            return row;
        }

        public Cell GetCell(Row row, Column column)
        {
            int index = columns.IndexOf(column);
            // Both lookups are linear scans. A row or column of another grid, or one not yet
            // added, throws rather than indexing a wrong cell.
            if (index < 0 || !rows.Contains(row))
                throw new GridException("The row or the column does not belong to this grid");
            return row.cells[index];
        }

        /// <summary>
        /// Area of a column's band, a row's band or a cell, in client coordinates as scrolled
        /// </summary>
        private Rectangle GetBounds(GridObject obj)
        {
            // Starts from the whole client area, so a column alone keeps the full height and a row
            // alone the full width. A cell takes its X and width from its column and its Y and
            // height from its row.
            Rectangle rect = ClientRectangle;
            Column column = obj as Column ?? (obj as Cell)?.Col;
            Row row = obj as Row ?? (obj as Cell)?.Row;
            if (column != null)
            {
                // Example: with columns 140, 80 and 100 wide and the bar at 30, the third column
                // starts at 140 + 80 - 30 = 190.
                rect.X = columns.TakeWhile(c => c != column).Sum(c => c.Size) - hScrollBar.Value;
                rect.Width = column.Size;
            }
            if (row != null)
            {
                // Rows start below the header. With 24-pixel rows and the bar at 0, the third
                // row's Y is 24 + 48 = 72. Rows scrolled off the top get a Y below HEADER_HEIGHT
                // and lie under the header band.
                rect.Y = HEADER_HEIGHT + rows.TakeWhile(r => r != row).Sum(r => r.Size) - vScrollBar.Value;
                rect.Height = row.Size;
            }
            return rect;
        }

        /// <summary>
        /// Repaints only the object's area
        /// </summary>
        public void Invalidate(GridObject obj)
        {
            // Queues only this object's rectangle for repaint, as computed at the current scroll
            // position.
            Invalidate(GetBounds(obj));
        }

        /// <summary>
        /// Shows each scroll bar only when the columns or rows overflow the client area.
        /// </summary>
        public void AdjustScrollbars()
        {
            int width = columns.Sum(c => c.Size);
            int height = rows.Sum(r => r.Size);
            // The header band never scrolls, so the rows share only the height below it.
            int clientHeight = ClientSize.Height - HEADER_HEIGHT;
            bool hNeeded = width > ClientSize.Width;
            // Each visible bar takes space from the other direction. The horizontal need is first
            // judged without the vertical bar, the vertical need then allows for it, and the
            // horizontal need is checked again against the vertical bar's width. Example: columns
            // 350 wide in a client 360 wide, with rows overflowing. The first check says no and
            // vNeeded is true; with a 17-pixel bar, 350 > 343 makes the horizontal bar needed too.
            bool vNeeded = height > clientHeight - (hNeeded ? hScrollBar.Height : 0);
            hNeeded = width > ClientSize.Width - (vNeeded ? vScrollBar.Width : 0);

            hScrollBar.Visible = hNeeded;
            vScrollBar.Visible = vNeeded;
            // Ranges are set for hidden bars as well. Since a hidden bar's total fits in its shown
            // size, SetRange pulls its value back to 0.
            SetRange(hScrollBar, width, ClientSize.Width - (vNeeded ? vScrollBar.Width : 0));
            SetRange(vScrollBar, height, clientHeight - (hNeeded ? hScrollBar.Height : 0));
        }

        private static void SetRange(ScrollBar scrollBar, int total, int shown)
        {
            // A shown size under 1, as when the client is shorter than the header, is raised to 1
            // so LargeChange stays positive.
            shown = Math.Max(shown, 1);
            // With Maximum = total - 1 and LargeChange = shown, the highest value reachable is
            // Maximum - LargeChange + 1 = total - shown. Example: 200 pixels of rows with 112
            // shown gives Maximum 199, LargeChange 112 and a top value of 88.
            scrollBar.Maximum = Math.Max(total - 1, 0);
            scrollBar.LargeChange = shown;
            // Both bars step by one row height, the horizontal one too.
            scrollBar.SmallChange = ROW_HEIGHT;
            // Pulls the value back when the content shrank or the view grew, so no blank space
            // stays scrolled into view; it becomes 0 once everything fits.
            scrollBar.Value = Math.Min(scrollBar.Value, Math.Max(total - shown, 0));
        }

        private void ScrollBar_ValueChanged(object sender, EventArgs e)
        {
            // An open editor was placed at its cell's bounds when it opened and does not follow
            // the scroll, so it is ended first. Every cell then moves, hence the full repaint.
            CommitEditing();
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The client size decides both whether each bar is needed and how much of the content
            // is shown.
            AdjustScrollbars();
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // One wheel notch is a Delta of 120 and scrolls one row, so a Delta of 240 moves up 48
            // pixels. Integer division makes a Delta smaller than 120 scroll nothing. The result
            // is held between 0 and total minus shown, the same top limit SetRange gives. Setting
            // Value raises ValueChanged, which commits any edit and repaints.
            if (vScrollBar.Visible)
                vScrollBar.Value = Math.Max(0, Math.Min(vScrollBar.Value - e.Delta / 120 * ROW_HEIGHT, vScrollBar.Maximum - vScrollBar.LargeChange + 1));
            base.OnMouseWheel(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;

            foreach (Row row in rows)
                foreach (Cell cell in row.cells)
                {
                    Rectangle rect = GetBounds(cell);
                    // Only cells that meet the repaint area are drawn, so Invalidate(obj) redraws
                    // just that object's cells.
                    if (!rect.IntersectsWith(e.ClipRectangle))
                        continue;
                    if (cell.Selected)
                        g.FillRectangle(SystemBrushes.Highlight, rect);
                    TextFormatFlags align = cell.HorizontalAlignment == HorizontalAlignment.Right ? TextFormatFlags.Right : TextFormatFlags.Left;
                    // Value may be any object; its ToString is what gets drawn.
                    TextRenderer.DrawText(g, cell.Value.ToString(), Font, rect, cell.Selected ? SystemColors.HighlightText : ForeColor,
                        align | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                    // The bottom and right lines sit on the last pixel row and column inside the
                    // cell, so neighbouring cells share a single line.
                    g.DrawLine(SystemPens.ControlLight, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
                    g.DrawLine(SystemPens.ControlLight, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom - 1);
                }

            // The header band stays in place while the rows scroll under it.
            g.FillRectangle(SystemBrushes.Control, 0, 0, ClientSize.Width, HEADER_HEIGHT);
            foreach (Column column in columns)
            {
                // Header cells take the column's scrolled X, so titles follow horizontal scrolling
                // while staying at the top. The header is drawn after the cells so that it covers
                // rows scrolled above it.
                Rectangle rect = GetBounds(column);
                rect.Height = HEADER_HEIGHT;
                TextRenderer.DrawText(g, column.Text, Font, rect, ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                g.DrawRectangle(SystemPens.ControlDark, rect.X, 0, rect.Width - 1, HEADER_HEIGHT - 1);
            }
        }

        private void SelectCell(Cell cell)
        {
            // Clearing the previous cell's flag keeps at most one cell marked Selected.
            if (selectedCell != null)
                selectedCell.Selected = false;
            selectedCell = cell;
            cell.Selected = true;
        }

        private Cell GetCellAt(Point p)
        {
            // A click on the header band gives no cell, even where a row scrolled under it still
            // has bounds there.
            if (p.Y < HEADER_HEIGHT)
                return null;
            foreach (Row row in rows)
                foreach (Cell cell in row.cells)
                    if (GetBounds(cell).Contains(p))
                        return cell;
            return null;
        }

        private void BeginEditing(Cell cell)
        {
            Column column = cell.Col;
            if (column.Type == Column.ColumnType.Numeric)
            {
                // The editor is placed at the cell's bounds as they are now. The column's Minimum,
                // Maximum, Increment and DecimalPlace are handed to the numeric editor.
                NumericCellEditor numericEditor = new NumericCellEditor(this, cell, GetBounds(cell), column.Minimum, column.Maximum, column.Increment, column.DecimalPlace);
                // endEditing is kept beside editor so that CommitEditing can end either kind of
                // editor through one call.
                endEditing = numericEditor.EndEditing;
                editor = numericEditor;
            }
            else
            {
                TextCellEditor textEditor = new TextCellEditor(this, cell, GetBounds(cell));
                endEditing = textEditor.EndEditing;
                editor = textEditor;
            }
            // Added as a child, the editor shows over the cell; Focus then sends keys to it
            // instead of to the grid.
            Controls.Add(editor);
            editor.Focus();
        }

        /// <summary>
        /// Ends the open editor, if any, keeping its input.
        /// </summary>
        private void CommitEditing()
        {
            // Parent == this tells an editor that is still open from one that already removed
            // itself, so a finished editor is not ended twice.
            if (editor != null && editor.Parent == this)
            {
                // Reading Value parses what is still being typed, kept within Minimum and
                // Maximum, so that the numeric editor's Text is the value it checked.
                if (editor is NumericCellEditor numericEditor)
                    numericEditor.Value = numericEditor.Value;
                endEditing(true);
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            // Keyboard input comes back to the grid once the editor is gone; deferred, as the
            // container still counts the editor as its active control here. The editor and its
            // font serve that edit alone, so they are freed then too.
            if (e.Control == editor)
            {
                // The control and font are copied to locals because editor may already refer to a
                // newer editor by the time the deferred call runs.
                Control removed = e.Control;
                Font font = removed.Font;
                BeginInvoke((MethodInvoker)delegate { Focus(); removed.Dispose(); font.Dispose(); });
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A click anywhere ends an open edit, keeping its input, before the selection moves.
            CommitEditing();
            // Focus brings keyboard input back to the grid for the arrow keys and Return.
            Focus();
            // A click on the header or on empty space below the rows keeps the current selection.
            Cell cell = GetCellAt(e.Location);
            if (cell != null)
                SelectCell(cell);
            base.OnMouseDown(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            // The mouse-down of the same double-click has already committed any edit and selected
            // this cell.
            Cell cell = GetCellAt(e.Location);
            if (cell != null)
                BeginEditing(cell);
            base.OnMouseDoubleClick(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                // Without these cases, the arrow keys and Return count as dialog keys for focus
                // moves and default buttons and never reach OnKeyDown; F2 arrives anyway.
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Return:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (selectedCell != null)
            {
                int r = rows.IndexOf(selectedCell.Row);
                int c = columns.IndexOf(selectedCell.Col);
                // Return or F2 edits in place. Each arrow key moves one cell and stops at the
                // edges without wrapping. Up and Down take cell c of the neighbouring row, which
                // works because every row holds one cell per column.
                if (e.KeyCode == Keys.Return || e.KeyCode == Keys.F2)
                    BeginEditing(selectedCell);
                else if (e.KeyCode == Keys.Up && r > 0)
                    SelectCell(rows[r - 1].cells[c]);
                else if (e.KeyCode == Keys.Down && r < rows.Count - 1)
                    SelectCell(rows[r + 1].cells[c]);
                else if (e.KeyCode == Keys.Left && c > 0)
                    SelectCell(selectedCell.Row.cells[c - 1]);
                else if (e.KeyCode == Keys.Right && c < columns.Count - 1)
                    SelectCell(selectedCell.Row.cells[c + 1]);
            }
            base.OnKeyDown(e);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Tab ends an open edit, keeping its input: TextCellEditor leaves Tab to its
            // container, and NumericCellEditor's inner text box passes it on too.
            if (keyData == Keys.Tab && editor != null && editor.Parent == this)
            {
                // Returning true keeps Tab from also moving focus to the next control.
                CommitEditing();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Columns and rows are disposed together with the grid.
                foreach (Column column in columns)
                    column.Dispose();
                foreach (Row row in rows)
                    row.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
