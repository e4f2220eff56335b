/*
 * Connects the main window to the single CommPort. The port list fills the drop-down, choosing a
 * port opens it and saves it in Settings, and status and unsolicited messages from the port reach
 * the status label on the UI thread. The firmware button loads a HEX file, remembers its path and
 * opens frmUpdate as a modal dialog. The tree is built once, with a node for each caliber and
 * barrel length. Each table added to it carries its own Grid in the node's Tag, and a grid that
 * the tree reports as selected is shown in pnlTable.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Manhattan_Control_Panel.Properties;
using GridCtrl;

namespace Manhattan_Control_Panel
{
    /// <summary>
    /// Main window: the serial port and its status, the firmware update, and the pellet tables
    /// with the selected one beside them.
    /// </summary>
    public partial class frmMain : Form
    {
        public frmMain()
        {
            InitializeComponent();

            // Node captions count from 1. Each barrel-length node starts with a placeholder child
            // before any table exists.
            for (int caliber = 0; caliber < Limits.NUMBER_OF_CALIBERS; caliber++)
            {
                TreeNode caliberNode = tvTables.Nodes.Add("Caliber " + (caliber + 1));
                for (int barrel = 0; barrel < Limits.NUMBER_OF_BARREL_LENGTHS; barrel++)
                    caliberNode.Nodes.Add("Barrel length " + (barrel + 1)).Nodes.Add("(no tables)");
            }
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            // Subscribed here and removed again in FormClosing, so port events reach only a live
            // window.
            CommPort.Instance.StatusChanged += new CommPort.StatusChangedEventHandler(ShowStatus);
            CommPort.Instance.UnsolicitedLog += new CommPort.DataReceivedEventHandler(ShowLog);
            cbPort.Items.AddRange(CommPort.Instance.GetAvailablePorts());
            // Selecting the saved port opens it through cbPort_SelectedIndexChanged.
            cbPort.SelectedItem = Settings.Default.CommPort;
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The port's reader is a foreground thread: it ends only when the port closes.
            CommPort.Instance.StatusChanged -= new CommPort.StatusChangedEventHandler(ShowStatus);
            // A new delegate for the same method on this form compares equal to the one added in
            // Load, so -= removes it.
            CommPort.Instance.UnsolicitedLog -= new CommPort.DataReceivedEventHandler(ShowLog);
            // Closed after the handlers are gone, so the reader's last status does not reach a
            // closing form.
            CommPort.Instance.Close();
        }

        /// <summary>
        /// Can be called from any thread: the port's reader and the update's worker call it too.
        /// </summary>
        private void ShowStatus(string status)
        {
            // BeginInvoke queues the call on the UI thread and returns at once, so the calling
            // thread does not wait for the label.
            if (InvokeRequired)
                BeginInvoke((MethodInvoker)delegate { ShowStatus(status); });
            else
                lblStatus.Text = status;
        }

        private void ShowLog(Ack ack, byte[] data)
        {
            // The Ack code prints by its enum name, and the data is read as ASCII text.
            ShowStatus(ack + " " + System.Text.Encoding.ASCII.GetString(data));
        }

        private void cbPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs for each selection, including the saved port set in Load, and then stores the
            // choice.
            CommPort.Instance.Open((string)cbPort.SelectedItem);
            Settings.Default.CommPort = (string)cbPort.SelectedItem;
            Settings.Default.Save();
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Intel HEX files (*.hex)|*.hex|All files (*.*)|*.*";
            dlg.FileName = Path.GetFileName(Settings.Default.LastUpdateFileName);
            // The folder of the last file is offered only when a file was used before.
            if (Settings.Default.LastUpdateFileName != "")
                dlg.InitialDirectory = Path.GetDirectoryName(Settings.Default.LastUpdateFileName);
            if (dlg.ShowDialog(this) != DialogResult.OK) return;

            try
            {
                HEX.Load(dlg.FileName);
            }
            catch (RankException ex)
            {
                // A RankException from loading is treated as a warning: Yes goes on to the update
                // and No stops. Any other exception stops after an error box.
                if (MessageBox.Show(this, ex.Message, "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    return;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Saved only after a load that succeeded or whose warning was accepted.
            Settings.Default.LastUpdateFileName = dlg.FileName;
            Settings.Default.Save();
            // using disposes the dialog after it closes; a form shown with ShowDialog is not
            // disposed on close.
            using (frmUpdate update = new frmUpdate())
                update.ShowDialog(this);
        }

        /// <summary>
        /// A new table gets a grid of Limits.TABLE_MAX_COMBINATIONS rows of pressure, power and
        /// speed.
        /// </summary>
        private void tvTables_AddNewTable(NodeLabelEditEventArgs e)
        {
            // Each table gets its own Grid with three numeric columns and rows of empty cells. It
            // lives in the node's Tag until the table is selected.
            Grid grid = new Grid();
            grid.AddColumn(new Column(grid, 110, Limits.MINIMUM_PRESSURE, Limits.MAXIMUM_PRESSURE, 1, 0) { Text = "Pressure (bar)" });
            grid.AddColumn(new Column(grid, 110, Limits.MINIMUM_POWER, Limits.MAXIMUM_POWER, 1, 0) { Text = "Power (%)" });
            grid.AddColumn(new Column(grid, 110, Limits.MINIMUM_FPS, Limits.MAXIMUM_FPS, 1, 0) { Text = "Speed (fps)" });
            for (int i = 0; i < Limits.TABLE_MAX_COMBINATIONS; i++)
                grid.AddRow();
            e.Node.Tag = grid;
        }

        private void tvTables_OnSelectedTableChanged(object sender, EventArgs e)
        {
            // Clear detaches the previous grid without disposing it, so the grid kept in its
            // node's Tag can be shown again later. A sender that is not a Grid leaves the panel
            // empty.
            pnlTable.Controls.Clear();
            if (sender is Grid grid)
            {
                grid.Dock = DockStyle.Fill;
                pnlTable.Controls.Add(grid);
            }
        }

        private void tvTables_OnDeletedTable(object sender, EventArgs e)
        {
            // Removing a grid that the panel does not hold does nothing.
            pnlTable.Controls.Remove((Grid)sender);
        }
    }
}
