using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GridCtrl
{
    /// <summary>
    /// One cell, at a row and a column. Its font is the grid's; its text is aligned right in
    /// numeric columns and left otherwise.
    /// </summary>
    public class Cell : GridObject
    {
        public Row Row { get; }
        public Column Col { get; }

        public Cell(Grid grid, Row row, Column col) : base(grid, 0)
        {
            Row = row;
            Col = col;
        }

        public override GridObject.ObjectType GetObjectType()
        {
            return GridObject.ObjectType.Cell;
        }

        private object value = "";

        /// <summary>
        /// Get or set the value; in a TextUFS column each character outside the UFS set becomes
        /// '-'.
        /// </summary>
        public object Value
        {
            get { return value; }
            set
            {
                if (Col.Type == Column.ColumnType.TextUFS)
                    this.value = new string(value.ToString().Select(c => UFS_ALPHABET.ConvertToAsciiChar(UFS_ALPHABET.ConvertFromAsciiChar(c))).ToArray());
                else
                    this.value = value;
                grid.Invalidate(this);
            }
        }

        public string FontName
        {
            get { return grid.Font.Name; }
        }

        /// <summary>
        /// Height of the grid's font in pixels
        /// </summary>
        public float TextHeight
        {
            get { return grid.Font.SizeInPoints * 96f / 72f; }
        }

        public FontStyle FontStyle
        {
            get { return grid.Font.Style; }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return Col.Type == Column.ColumnType.Numeric ? HorizontalAlignment.Right : HorizontalAlignment.Left; }
        }
    }
}
