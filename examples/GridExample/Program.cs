/*
 * Builds a small form holding a Grid with three columns and fills three rows from a string table
 * through GetCell. It then docks a NumericUpDownEx above the grid and runs the form.
 */
using System;
using System.Windows.Forms;
using GridCtrl;
using Manhattan_Control_Panel;

namespace GridExample
{
    /// <summary>
    /// Example: a Grid with one column of each type, and a NumericUpDownEx above it.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Form form = new Form() { Text = "Grid example", ClientSize = new System.Drawing.Size(360, 160) };

            Grid grid = new Grid() { Dock = DockStyle.Fill };
            Column name = new Column(grid, 140, 16, false) { Text = "Name" };
            Column ufsName = new Column(grid, 80, 4, true) { Text = "UFS name" };
            Column weight = new Column(grid, 100, 5.0, 40.0, 0.5, 1) { Text = "Weight (gr)" };
            grid.AddColumn(name);
            grid.AddColumn(ufsName);
            grid.AddColumn(weight);
            string[,] pellets = { { "Domed", "DOM1", "16.5" }, { "Pointed", "PNT2", "18.0" }, { "Hollow point", "HOL3", "14.5" } };
            for (int i = 0; i < pellets.GetLength(0); i++)
            {
                Row row = grid.AddRow();
                // GetCell looks up the cell by its row and column, and throws GridException for
                // either one if it was not added to this grid; both were added just above.
                grid.GetCell(row, name).Value = pellets[i, 0];
                grid.GetCell(row, ufsName).Value = pellets[i, 1];
                // The weight is stored as a string; the grid draws any Value through its ToString,
                // so it shows exactly as given here.
                grid.GetCell(row, weight).Value = pellets[i, 2];
            }

            NumericUpDownEx pressure = new NumericUpDownEx()
            {
                Dock = DockStyle.Top,
                Tag = "0.0=Off",
                Unit = "bar",
                DecimalPlaces = 1,
                Increment = 0.5M,
                Maximum = 300
            };

            // Docked controls are laid out from the last added to the first. The Top control,
            // added after the grid, therefore takes its band first, and the Fill grid gets what is
            // left.
            form.Controls.Add(grid);
            form.Controls.Add(pressure);
            Application.Run(form);
        }
    }
}
