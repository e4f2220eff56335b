/*
 * Runs a firmware update on a background thread while this form shows progress and refuses to
 * close. On load, a worker thread sends commands through the shared CommPort instance. It checks
 * that the image family in HEX matches the device, enters the bootloader, writes QSPI sectors page
 * by page, and writes and reads back EEPROM pages. It then unlocks, erases, writes and locks
 * flash, and exits the bootloader. Every status change goes through UpdateProgress, which marshals
 * onto the UI thread; a red or green result reveals the Close button, the only path that lets the
 * form close.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;


namespace Manhattan_Control_Panel
{
    public partial class frmUpdate : Form
    {
        private ConcurrentQueue<byte[]> queue = new ConcurrentQueue<byte[]>();
        public List<FLASH_PAGE> HEX_Data { get; internal set; }
        /// <summary>
        /// Shared serial link; every exchange made by the worker thread goes through this one
        /// instance.
        /// </summary>
        private CommPort com = CommPort.Instance;
        /// <summary>
        /// Runs AsyncWorker away from the UI thread, so the form keeps repainting while commands
        /// block on replies.
        /// </summary>
        private Thread worker;

        /// <summary>
        /// Compared with the first byte of the QSPI identity reply; any other byte stops the update
        /// before anything is written.
        /// </summary>
        const Int32 ISSI_MANUFACTURER_ID = 0x9D;
        private Progress progressBar;
        private System.Windows.Forms.Label lblProgress;
        private System.Windows.Forms.Label lblWarning;
        private System.Windows.Forms.Button btnClose;

        public frmUpdate()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The closing guard is hooked before the worker starts, so the form refuses to close from
        /// the moment the update begins.
        /// </summary>
        void frmUpdateProgress_Load(object sender, EventArgs e)
        {
            this.FormClosing += new FormClosingEventHandler(frmUpdateProgress_FormClosing);
            worker = new Thread(new ThreadStart(AsyncWorker));
            worker.Start();
        }

        delegate void UpdateProgressDelegate(string text, int percent, enmProgressColor barColor);
        /// <summary>
        /// Callable from the worker thread: off the UI thread it re-enters itself through Invoke,
        /// which blocks the worker until the controls have been updated.
        /// </summary>
        private void UpdateProgress(string text, int percent, enmProgressColor barColor)
        {
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)delegate { UpdateProgress(text, percent, barColor); });
            }
            else
            {
                if (barColor == enmProgressColor.Red)
                {
                    // A red result reported with 0 percent is drawn as a full bar, so the failure
                    // colour is plainly visible.
                    if (percent == 0)
                        percent = 100;

                    // Red and green are end states, so the Close button replaces the warning text.
                    btnClose.Visible = true;
                    lblWarning.Visible = false;
                }
                else if (barColor == enmProgressColor.Green)
                {
                    btnClose.Visible = true;
                    lblWarning.Visible = false;
                }

                lblProgress.Text = text;
                progressBar.Value = percent;
                progressBar.BarColor = barColor;
            }
        }

        /// <summary>
        /// Cancels every close request, including the title-bar and Alt+F4 paths; btnClose_Click
        /// removes this handler first.
        /// </summary>
        void frmUpdateProgress_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Prohibit application closing while form is opened
            e.Cancel = true;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Unhooking the guard is what lets the following Close go through.
            FormClosing -= new FormClosingEventHandler(frmUpdateProgress_FormClosing);
            Close();
        }

        RESPONSE TrySendAndReceive(Cmd cmd)
        {
            return TrySendAndReceive(cmd, new byte[] { });
        }

        /// <summary>
        /// Resends until the reply's ack equals the command value with bit 0 set. That allows up to
        /// 11 sends with 10 pauses of 200 ms, about 2 s of waiting, before it returns a response
        /// built locally with ACK_EMPTY.
        /// </summary>
        RESPONSE TrySendAndReceive(Cmd cmd, byte[] data)
        {
            int retryCnt = 0;
            while (true)
            {
                RESPONSE resp = com.SendAndReceive(cmd, data, false);

                // check response
                if ((int)resp.ack == ((int)cmd | 1))
                {
                    return resp;
                }
                else
                {
                    if (retryCnt < 10)
                    {
                        Thread.Sleep(200);
                        retryCnt++;
                    }
                    else
                        return new RESPONSE(Ack.ACK_EMPTY);
                }
            }
        }

        /// <summary>
        /// Drives the whole update on the worker thread; each failing step reports in red and
        /// returns at once, leaving the device in whatever state that step reached.
        /// </summary>
        void AsyncWorker()
        {
            string version = "";
            UInt16 fw_model_id = 0;
            RESPONSE response;

            // Make sure AVT and SUB don't mix!
            UpdateProgress("Contacting bootloader...", 0, enmProgressColor.Blue);
            // The family check runs only if the device answers the exit command, returns a
            // version, and HEX.VersionInfo is non-empty; otherwise the check is skipped and the
            // update goes ahead.
            if (TrySendAndReceive(Cmd.CMD_EXIT_BOOTLOADER).ack == Ack.ACK_EXIT_BOOTLOADER)
            {
                response = TrySendAndReceive(Cmd.CMD_VERSION);
                if (response.ack == Ack.ACK_VERSION && HEX.VersionInfo != "")
                {
                    version = System.Text.Encoding.UTF8.GetString(response.data, 0, response.data.Length);
                    if (version.StartsWith("AVT") || version.StartsWith("SUB"))
                    {
                        // Takes the last four characters and drops the dots, so a version ending
                        // in "1.27" gives 127; v > 126 selects firmware that is asked for its
                        // model id.
                        int v = int.Parse(version.Substring(version.Length - 4, 4).Replace(".", ""));
                        if (v > 126)
                        {
                            response = TrySendAndReceive(Cmd.CMD_FW_MODEL_CONTROL_READ);
                            // If the model read fails or does not return exactly two bytes, no
                            // family check is made for this device.
                            if (response.ack == Ack.ACK_FW_MODEL_CONTROL_READ && response.data.Length == 2)
                            {
                                fw_model_id = BitConverter.ToUInt16(response.data, 0);
                                // Model id 4012 requires an AVT image and 2834 a SUB image; any
                                // other id falls back to comparing the device's version prefix.
                                if (fw_model_id == 4012)
                                {
                                    if (!HEX.VersionInfo.StartsWith("AVT"))
                                    {
                                        UpdateProgress("Error! Firmware version mismatch.", 100, enmProgressColor.Red);
                                        return;
                                    }
                                }
                                else if (fw_model_id == 2834)
                                {
                                    if (!HEX.VersionInfo.StartsWith("SUB"))
                                    {
                                        UpdateProgress("Error! Firmware version mismatch.", 100, enmProgressColor.Red);
                                        return;
                                    }
                                }
                                else if (version.StartsWith("AVT"))
                                {
                                    if (!HEX.VersionInfo.StartsWith("AVT"))
                                    {
                                        UpdateProgress("Error! Firmware version mismatch.", 100, enmProgressColor.Red);
                                        return;
                                    }
                                }
                                else if (version.StartsWith("SUB"))
                                {
                                    if (!HEX.VersionInfo.StartsWith("SUB"))
                                    {
                                        UpdateProgress("Error! Firmware version mismatch.", 100, enmProgressColor.Red);
                                        return;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Firmware at 126 or below is not asked for a model id, so the version
                            // prefix alone must match the image prefix.
                            if (version.StartsWith("AVT"))
                            {
                                if (!HEX.VersionInfo.StartsWith("AVT"))
                                {
                                    UpdateProgress("Error! Firmware version mismatch.", 100, enmProgressColor.Red);
                                    return;
                                }
                            }
                            else if (version.StartsWith("SUB"))
                            {
                                if (!HEX.VersionInfo.StartsWith("SUB"))
                                {
                                    UpdateProgress("Error! Firmware version mismatch.", 100, enmProgressColor.Red);
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            // From here on the device is in its bootloader; later failures return without sending
            // the exit command.
            if (TrySendAndReceive(Cmd.CMD_ENTER_BOOTLOADER).ack != Ack.ACK_ENTER_BOOTLOADER)
            {
                UpdateProgress("Error! Bootloader did not respond.", 100, enmProgressColor.Red);
                return;
            }

            // Progress is counted in 256-byte steps plus one per EEPROM page; for example, two
            // QSPI sectors of 4096 bytes would add 32 steps.
            int total = (int)(HEX.QSPI.Count * HEX.QSPI_SECTOR_SIZE / 256L);
            total += HEX.EEPROM.Count;
            total += (int)(HEX.FLASH.Count * HEX.FLASH_SECTOR_SIZE / 256L);
            // Kept as a double, so each 100 / total increment accumulates without rounding; it is
            // cast to int only for display, and it is shown before each step is added.
            double count = 0;

            UpdateProgress("Reading data memory identity...", 0, enmProgressColor.Blue);
            // From here commands go straight to com.SendAndReceive, without TrySendAndReceive's
            // retry loop.
            response = com.SendAndReceive(Cmd.CMD_QSPI_PID_READ, true);
            if (response.ack != Ack.ACK_QSPI_PID_READ || response.data.Length != 3)
            {
                // Unlike later failures, identity errors do not return; the method falls through
                // to its end without writing anything.
                UpdateProgress("Error reading data memory identity.", 100, enmProgressColor.Red);
            }
            else if (response.data[0] != ISSI_MANUFACTURER_ID)
            {
                UpdateProgress("Error! Data memory identity did not match.", 100, enmProgressColor.Red);
            }
            else
            {
                for (int i = 0; i < HEX.QSPI.Count; i++)
                {
                    UInt32 addr = HEX.QSPI[i].addr;

                    // Groups bytes by index / 256 into ordered pages; a 600-byte sector yields
                    // pages of 256, 256 and 88 bytes.
                    var chunks = HEX.QSPI[i].data.Select((b, p) => new { Value = b, Index = p }).GroupBy(x => x.Index / 256).Select(grp => grp.Select(x => x.Value).ToArray()).ToArray();

                    // Each sector is erased once at its start address before any of its pages are
                    // written; success is a first reply byte of 1.
                    response = com.SendAndReceive(Cmd.CMD_QSPI_SECTOR_ERASE, BitConverter.GetBytes(addr), true);
                    if (response.ack != Ack.ACK_QSPI_SECTOR_ERASE || response.data[0] != 1)
                    {
                        UpdateProgress("Error! page erase failed at address: 0x" + addr.ToString("X8"), 100, enmProgressColor.Red);
                        return;
                    }

                    foreach (var chunk in chunks)
                    {
                        UpdateProgress("Writing data memory (page " + (i + 1) + " of " + HEX.QSPI.Count + ")...", (int)count, enmProgressColor.Blue);
                        count += 100.0 / total;

                        // Payload is the 4-byte address in host byte order followed by the page
                        // bytes.
                        response = com.SendAndReceive(Cmd.CMD_QSPI_PAGE_WRITE, BitConverter.GetBytes(addr).Concat(chunk).ToArray(), true);
                        if (response.ack != Ack.ACK_QSPI_PAGE_WRITE || response.data[0] != 1)
                        {
                            UpdateProgress("Error! Write failed at address: 0x" + addr.ToString("X8"), 100, enmProgressColor.Red);
                            return;
                        }

                        // The next page starts 0x100 bytes later, matching the 256-byte chunking
                        // above.
                        addr += 0x100;
                    }
                }

                // EEPROM pages are sent whole, without chunking, and each one is read back and
                // compared before the next is written.
                for (int i = 0; i < HEX.EEPROM.Count; i++)
                {
                    UpdateProgress("Writing EEPROM (page " + (i + 1) + " of " + HEX.EEPROM.Count + ")...", (int)count, enmProgressColor.Blue);
                    count += 100.0 / total;

                    response = com.SendAndReceive(Cmd.CMD_EEPROM_PAGE_WRITE, BitConverter.GetBytes(HEX.EEPROM[i].addr).Concat(HEX.EEPROM[i].data).ToArray(), true);
                    if (response.ack != Ack.ACK_EEPROM_PAGE_WRITE || response.data[0] != 1)
                    {
                        UpdateProgress("Error! Write failed at address: 0x" + HEX.EEPROM[i].addr.ToString("X8"), 100, enmProgressColor.Red);
                        return;
                    }

                    response = com.SendAndReceive(Cmd.CMD_EEPROM_PAGE_READ, BitConverter.GetBytes(HEX.EEPROM[i].addr), true);
                    // The read reply must hold the 4-byte address echo plus at least as many bytes
                    // as were written.
                    if (response.ack != Ack.ACK_EEPROM_PAGE_READ || response.data.Length < 4 + HEX.EEPROM[i].data.Length)
                    {
                        UpdateProgress("Error! Read failed at address: 0x" + HEX.EEPROM[i].addr.ToString("X8"), 100, enmProgressColor.Red);
                        return;
                    }

                    UInt32 returnedAddr = BitConverter.ToUInt32(response.data, 0);
                    if (returnedAddr != HEX.EEPROM[i].addr)
                    {
                        UpdateProgress("Error! Address returned did not match: 0x" + HEX.EEPROM[i].addr.ToString("X8"), 100, enmProgressColor.Red);
                        return;
                    }

                    // Compares the bytes after the address echo; SequenceEqual also requires equal
                    // length, so any extra trailing bytes fail the match.
                    if (!response.data.Skip(4).ToArray().SequenceEqual(HEX.EEPROM[i].data))
                    {
                        UpdateProgress("Error! Values at address 0x" + HEX.EEPROM[i].addr.ToString("X8") + " do not match.", 100, enmProgressColor.Red);
                        return;
                    }
                }

                // Start FLASH programming
                response = com.SendAndReceive(Cmd.CMD_UNLOCK_FLASH, true);
                // Unlock, erase and write count 0 as success, while the QSPI, EEPROM and lock
                // replies count 1.
                if (response.ack != Ack.ACK_UNLOCK_FLASH || response.data[0] != 0)
                {
                    UpdateProgress("Error! FLASH unlocking failed", 100, enmProgressColor.Red);
                    return;
                }

                for (int i = 0; i < HEX.FLASH.Count; i++)
                {
                    UInt32 addr = HEX.FLASH[i].addr;

                    // Split the hex data into 256 byte chunks
                    var chunks = HEX.FLASH[i].data.Select((b, p) => new { Value = b, Index = p }).GroupBy(x => x.Index / 256).Select(grp => grp.Select(x => x.Value).ToArray()).ToArray();

                    // As with QSPI, each flash sector is erased once before its 256-byte chunks
                    // are written at increasing addresses.
                    response = com.SendAndReceive(Cmd.CMD_ERASE_FLASH, BitConverter.GetBytes(addr), true);
                    if (response.ack != Ack.ACK_ERASE_FLASH || response.data[0] != 0)
                    {
                        UpdateProgress("Error! page erase failed at address: 0x" + addr.ToString("X8"), 100, enmProgressColor.Red);
                        return;
                    }

                    foreach (var chunk in chunks)
                    {
                        UpdateProgress("Writing program memory (page " + (i + 1) + " of " + HEX.FLASH.Count + ")...", (int)count, enmProgressColor.Blue);
                        count += 100.0 / total;

                        // Payload is the 4-byte address, one 0x40 byte, then the chunk; success is
                        // judged by reply byte data[5] being 0.
                        response = com.SendAndReceive(Cmd.CMD_WRITE_FLASH, BitConverter.GetBytes(addr).Concat(new byte[] { 0x40 }).Concat(chunk).ToArray(), true);
                        if (response.ack != Ack.ACK_WRITE_FLASH || response.data[5] != 0)
                        {
                            UpdateProgress("Error! Write failed at address: 0x" + addr.ToString("X8"), 100, enmProgressColor.Red);
                            return;
                        }

                        addr += 0x100;
                    }
                }

                // Lock the FLASH
                response = com.SendAndReceive(Cmd.CMD_LOCK_FLASH, true);
                // Locking is judged by a first reply byte of 1, unlike the unlock check above.
                if (response.ack != Ack.ACK_LOCK_FLASH || response.data[0] != 1)
                {
                    UpdateProgress("Error! FLASH locking failed", 100, enmProgressColor.Red);
                    return;
                }

                // fix for hanging bootloader when Exit command is sent immediately
                Thread.Sleep(1000);


                // after firmware update the response is delayed a lot...
                if (TrySendAndReceive(Cmd.CMD_EXIT_BOOTLOADER).ack != Ack.ACK_EXIT_BOOTLOADER)
                {
                    // Flash has already been written by this point; this message only reports that
                    // the bootloader did not confirm the exit.
                    UpdateProgress("Error! Firmware update failed, please try again.", 100, enmProgressColor.Red);
                }
                else
                {
                    // re-read version because it has probably changed
                    Thread.Sleep(500);
                    // The version is read again so the model-control write depends on the new
                    // firmware's number, using the same v > 126 rule.
                    response = TrySendAndReceive(Cmd.CMD_VERSION);
                    if (response.ack == Ack.ACK_VERSION)
                    {
                        version = System.Text.Encoding.UTF8.GetString(response.data, 0, response.data.Length);
                        if (version.StartsWith("AVT") || version.StartsWith("SUB"))
                        {
                            int v = int.Parse(version.Substring(version.Length - 4, 4).Replace(".", ""));
                            if (v > 126)
                            {
                                // Sent only to firmware 127 and above. If the version read fails,
                                // this step is skipped and the update still reports success.
                                if (TrySendAndReceive(Cmd.CMD_FW_MODEL_CONTROL_WRITE).ack != Ack.ACK_FW_MODEL_CONTROL_WRITE)
                                {
                                    UpdateProgress("Error! Firmware update failed, please try again.", 100, enmProgressColor.Red);
                                    return;
                                }
                            }
                        }
                    }

                    // Green reveals the Close button; this is also reached when the re-read
                    // version starts with neither AVT nor SUB.
                    UpdateProgress("Update completed!", 100, enmProgressColor.Green);
                }
            }
        }
    }
}
