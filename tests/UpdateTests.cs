/*
 * Runs frmUpdate end to end against a RifleStub process joined to it by a socat pseudo-terminal
 * pair, with firmware loaded by HEX.Load beforehand. Each InlineData passes options to the stub,
 * along with the progress text and bar colour the form must end with. The test waits for btnClose
 * to become visible, which marks the end of the update, and reads the result then.
 * CommPort.Instance is shared, so it is closed in finally for the next case.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Manhattan_Control_Panel;
using Xunit;
using static Tests.HexFile;

namespace Tests
{
    public class UpdateTests
    {
        /// <summary>
        /// A socat pseudo-terminal pair, the program's end /dev/ttyS80, with the rifle's stand-in
        /// on /dev/ttyS81.
        /// </summary>
        sealed class RifleLine : IDisposable
        {
            private Process socat;
            private Process rifle;

            public RifleLine(string options)
            {
                // Links left by an earlier run are removed, so the File.Exists wait below sees
                // only the new ones.
                File.Delete("/dev/ttyS80");
                File.Delete("/dev/ttyS81");
                socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=/dev/ttyS80 pty,raw,echo=0,link=/dev/ttyS81") { UseShellExecute = false });
                // Waits up to 5 seconds for socat to create both links before the stub opens its
                // end.
                Ui.Pump(() => File.Exists("/dev/ttyS80") && File.Exists("/dev/ttyS81"), 5000);
                // The options go straight to RifleStub on the command line after the port path.
                rifle = Process.Start(new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RifleStub.exe") + " /dev/ttyS81 " + options) { UseShellExecute = false });
            }

            public void Dispose()
            {
                // The stub is killed before socat, so it no longer holds the line when socat
                // removes the links.
                rifle.Kill();
                // TERM lets socat remove its links.
                Process.Start("kill", socat.Id.ToString()).WaitForExit();
                socat.WaitForExit();
            }
        }

        [Theory]
        [InlineData("", "Update completed!", enmProgressColor.Green)]
        [InlineData("--busy 2000", "Update completed!", enmProgressColor.Green)]
        [InlineData("--version SUB_v1.20 --model 2834", "Error! Firmware version mismatch.", enmProgressColor.Red)]
        [InlineData("--manufacturer 20", "Error! Data memory identity did not match.", enmProgressColor.Red)]
        public void Update_EndsAsTheRifleAnswers(string options, string expected, enmProgressColor color)
        {
            // The flash record carries "AVT_v1.30" after two leading bytes. QSPI gets three bytes
            // at 0x90000000 and EEPROM three bytes at 0x40.
            HEX.Load(Write(
                Record(0, 4, 0x08, 0x00), Record(0x4000, 0, Encoding.ASCII.GetBytes("..AVT_v1.30\0")),
                Record(0, 4, 0x90, 0x00), Record(0x0000, 0, 1, 2, 3),
                Record(0, 4, 0x00, 0x00), Record(0x0040, 0, 4, 5, 6),
                End));

            using (new RifleLine(options))
            {
                // As on a first start: the first listed port opens, then the user picks the line's.
                CommPort.Instance.Open("/dev/ttyS81");
                CommPort.Instance.Open("/dev/ttyS80");
                frmUpdate form = new frmUpdate();
                try
                {
                    form.Show();
                    Control close = form.Controls["btnClose"];
                    // Up to 60 seconds are allowed, which also covers the "--busy 2000" case.
                    Ui.Pump(() => close.Visible, 60000);

                    Assert.Equal(expected, form.Controls["lblProgress"].Text);
                    // BarColor is Green on success and Red on each error case.
                    Assert.Equal(color, ((Progress)form.Controls["progressBar"]).BarColor);
                    ((Button)close).PerformClick();
                }
                finally
                {
                    // Runs even when an assert fails, so the port is closed and the next case can
                    // open it again.
                    form.Dispose();
                    CommPort.Instance.Close();
                }
            }
        }
    }
}
