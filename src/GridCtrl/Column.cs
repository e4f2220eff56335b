/*
 * Describes one grid column, either text (TextUFS when the ufs flag is set) with a maximum length,
 * or numeric with a range, step and decimal places. Each constructor stores the parent grid and
 * width.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GridCtrl {
	public class Column : GridObject {
		public enum ColumnType {
			Text,
			TextUFS,
			Numeric
		}

		public int MaxLength { get; set; } = 0;
		public int DecimalPlace { get; set; } = 0;
		public Double Minimum { get; set; } = 0.0;
		public Double Maximum { get; set; } = 0.0;
		public Double Increment { get; set; } = 0.0;
		/// <summary>
		/// Both constructors overwrite this default with the type they build.
		/// </summary>
		public ColumnType Type { get; set; } = ColumnType.Numeric;
		public string Text { get; set; } = "";
		public Double FillSize { get; set; } = 1.0;

		/// <summary>
		/// Numeric range, step and decimal places stay at zero for text columns.
		/// </summary>
		public Column(Grid parentGrid, int width, int maxLength, bool ufs) {
			if (ufs)
				Type = ColumnType.TextUFS;
			else
				Type = ColumnType.Text;

			grid = parentGrid;
			this.Size = width;
			this.MaxLength = maxLength;
		}

		public Column(Grid parentGrid, int width, Double min, Double max, Double increment, int decimalPlace) {
			Type = ColumnType.Numeric;
			grid = parentGrid;
			this.Size = width;
			this.Minimum = min;
			this.Maximum = max;
			this.Increment = increment;
			this.DecimalPlace = decimalPlace;
		}

		public override GridObject.ObjectType GetObjectType() {
			return GridObject.ObjectType.Column;
		}

		// This finalizer will run only if the Dispose method
		// does not get called.
		~Column() {
			Dispose(false);
		}

		/// <summary>
		/// No resources are released here; the flag only makes later calls no-ops.
		/// </summary>
		protected override void Dispose(bool disposeManagedResources) {
			if (!this.disposed) {
				if (disposeManagedResources) {
					// Dispose managed resources.
				}

				// Note disposing has been done.
				disposed = true;
			}
		}

		/// <summary>
		/// Returns the row's position in the grid's row list, not a cell value, so the third row
		/// gives 2 and an absent row gives -1.
		/// </summary>
		public object Value(Row row) {
			List<Row> l = grid.GetRowList();
			return l.IndexOf(row);
		}

	}
}
