using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GridCtrl
{
    /// <summary>
    /// Abstract class to represent an object in the grid, like the grid, a column, row or cell
    /// </summary>
    public abstract class GridObject
    {
        /// <summary>
        /// Enumerator type to identify a concrete object in the grid
        /// </summary>
        public enum ObjectType
        {
            Grid,
            Column,
            Row,
            Cell
        }

        /// <summary>
        /// Leaves grid null; it must be assigned before Selected or Size is set, as both setters
        /// call into it.
        /// </summary>
        public GridObject() { }
        /// <summary>
        /// defaultSize is cast unchecked, so values above int.MaxValue become negative sizes.
        /// </summary>
        public GridObject(Grid grid, uint defaultSize)
        {
            this.grid = grid;
            this.size = (int)defaultSize;
        }

        /// <summary>
        /// Get the type associated with this object
        /// </summary>
        /// <returns>The type associated with this object</returns>
        public abstract ObjectType GetObjectType();


        // Property: Size, get or set the size of this object
        private int size = 0;


        // Property: Can be resized
        public bool CanResize { get; set; } = true;


        // Property: Selected, get or sets if the object is selected
        private bool selected = false;

        /// <summary>
        /// Get or set if the object is selected
        /// </summary>
        public bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                // Repaints only this object's area, even when the value is unchanged.
                grid.Invalidate(this);
            }
        }



        // Property: Header, get or sets if the object is a row header
        public bool Header { get; set; } = false;


        // Property: Visible, get or sets if the object is visible
        public bool Visible { get; set; } = true;

        /// <summary>
        /// References the parent grid
        /// </summary>
        public Grid grid = null;

        /// <summary>
        /// Get or sets the size of this object
        /// </summary>
        public virtual int Size
        {
            get { return size; }

            set {
                // A size change moves everything after this object, so the whole grid is repainted
                // and the scroll ranges are recomputed.
                size = value;
                grid.Invalidate();
                grid.AdjustScrollbars();
            }
        }

        // Dispose
        // Flag: Has Dispose already been called?
        protected bool disposed = false;
        protected virtual void Dispose(bool disposeManagedResources)
        {
        }
        /// <summary>
        /// Implementation of IDisposable
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

    }

    /// <summary>
    /// Numeric editor laid over a cell; it detaches itself from the grid when editing ends and
    /// writes back only on commit.
    /// </summary>
    public class NumericCellEditor : NumericUpDown
    {
        private Grid gridCtrl = null;
        private Cell selectedCell = null;

        public NumericCellEditor(Grid gridCtrl, Cell selectedCell, Rectangle rect, double min, double max, double increment, int decimalPlace)
        {
            this.gridCtrl = gridCtrl;
            this.selectedCell = selectedCell;
            Font = new Font(selectedCell.FontName, selectedCell.TextHeight, selectedCell.FontStyle, GraphicsUnit.Pixel);
            AutoSize = false;
            BorderStyle = BorderStyle.None;
            rect.Inflate(-1, 0);
            // Centres the editor vertically in the row: a 24-pixel row with a 20-pixel editor
            // gives an offset of 3.
            rect.Offset(0, (selectedCell.Row.Size - this.Height) / 2 + 1);
            Bounds = rect;
            this.DecimalPlaces = decimalPlace;
            this.Maximum = new decimal(99999999);
            this.Minimum = (decimal)min;
            // If max is below min, NumericUpDown lowers Minimum to max when Maximum is set.
            this.Maximum = (decimal)max;
            this.Increment = (decimal)increment;
            this.TextAlign = selectedCell.HorizontalAlignment;
            try
            {
                // Invariant culture reads "16.5" the same in every locale. Text that won't
                // convert, or a value outside Minimum..Maximum, falls back to Minimum.
                this.Value = Convert.ToDecimal(selectedCell.Value, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch { this.Value = this.Minimum; }
            Select(0, this.Text.Length);
        }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            // Marking Tab as an input key keeps it from moving focus, so OnKeyDown sees it and
            // commits.
            if (e.KeyCode == Keys.Tab)
                e.IsInputKey = true;
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape key. Cancel editing, don't set the data.
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = e.SuppressKeyPress = true;
                EndEditing(false);
            }
            // Tab key. End editing, save data.
            else if (e.KeyCode == Keys.Tab)
            {
                e.Handled = e.SuppressKeyPress = true;
                EndEditing(true);
            }            
            else if (e.KeyCode == Keys.Return)
            {
                // The queued Tab comes back through the Tab branch above, so Return commits the
                // same way Tab does.
                SendKeys.Send("{TAB}");
                e.Handled = e.SuppressKeyPress = true;
            }

            base.OnKeyDown(e);
        }

        public void EndEditing(bool acceptInput)
        {
            gridCtrl.Controls.Remove(this);

            if (acceptInput)
            {
                // The cell receives the displayed text, formatted with DecimalPlaces digits, not
                // the decimal Value.
                selectedCell.Value = this.Text;
            }
        }
    }
}
