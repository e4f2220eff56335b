using System.Collections.Generic;

namespace GridCtrl
{
    /// <summary>
    /// A row of the grid; its Size is its height. It holds one cell for each column.
    /// </summary>
    public class Row : GridObject
    {
        internal List<Cell> cells = new List<Cell>();

        public Row(Grid grid, int height) : base(grid, (uint)height)
        {
        }

        public override GridObject.ObjectType GetObjectType()
        {
            return GridObject.ObjectType.Row;
        }
    }
}
