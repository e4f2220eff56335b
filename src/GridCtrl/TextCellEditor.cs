/*
 * Borderless, upper-casing TextBox laid over a grid cell to edit it in place. It starts from the
 * cell's value with all text selected. Escape discards the edit and removes the box, Return is
 * turned into a Tab, and EndEditing(true) writes the text back.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GridCtrl
{
    /// <summary>
    /// Textbox control used to edit a cell
    /// </summary>
    public class TextCellEditor : TextBox
    {
        private Grid gridCtrl = null;
        private Cell selectedCell = null;

        /// <summary>
        /// TextCellEditor constructor
        /// </summary>
        /// <param name="gridCtrl">Grid associated with</param>
        /// <param name="selectedCell">Selected cell</param>
        /// <param name="rect">Text box size</param>
        public TextCellEditor(Grid gridCtrl, Cell selectedCell, Rectangle rect)
        {
            this.gridCtrl = gridCtrl;
            this.selectedCell = selectedCell;
            this.Font = new Font(selectedCell.FontName, selectedCell.TextHeight, selectedCell.FontStyle, GraphicsUnit.Pixel);
            AutoSize = false;
            CharacterCasing = CharacterCasing.Upper;
            BorderStyle = BorderStyle.None;
            // Shrinks the box one pixel on each side and centres it in the row; a 24-pixel row
            // with an 18-pixel box moves it down by (24 - 18) / 2 + 1 = 4.
            rect.Inflate(-1, 0);
            rect.Offset(0, (selectedCell.Row.Size - this.Height) / 2 + 1);
            Bounds = rect;
            this.TextAlign = selectedCell.HorizontalAlignment;
            this.Text = selectedCell.Value.ToString();
            this.MaxLength = selectedCell.Col.MaxLength;
            AcceptsReturn = false;
            AcceptsTab = false;
            Select(0, Text.Length);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape key. Cancel editing, don't set the data.
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = e.SuppressKeyPress = true;
                EndEditing(false);
            }
            // Return key. Send a Tab instead.
            else if (e.KeyCode == Keys.Return)
            {
                e.Handled = e.SuppressKeyPress = true;
                System.Windows.Forms.SendKeys.Send("{TAB}");
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// The editor is removed from the grid in both cases; only accepted input reaches the cell,
        /// and it is always stored as a string, whatever type the value had before.
        /// </summary>
        public void EndEditing(bool acceptInput)
        {
            gridCtrl.Controls.Remove(this);

            if (acceptInput)
            {
                selectedCell.Value = this.Text;
            }
        }
    }

}
