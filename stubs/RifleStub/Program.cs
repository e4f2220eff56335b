// Stand-in for the rifle's bootloader, a device that is not rebuilt here. It sits on the far end
// of a serial line, reads command frames (0x02, count of code and data bytes in 2 bytes
// little-endian, code, data, checksum making count to checksum add up to 0 modulo 256) and
// answers each from its own memories.
//   mono RifleStub.exe PORT [--version AVT_v1.27] [--model 4012] [--manufacturer 9D] [--busy 0]
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace RifleStub
{
    class Program
    {
        static string version = "AVT_v1.27";
        static ushort model = 4012;
        static byte manufacturer = 0x9D;
        static int busy = 0;
        static bool locked = true;
        static bool flashWritten = false;
        static bool bootloaderLeft = false;
        static Dictionary<uint, byte> flash = new Dictionary<uint, byte>();
        static Dictionary<uint, byte> qspi = new Dictionary<uint, byte>();
        static Dictionary<uint, byte> eeprom = new Dictionary<uint, byte>();
        static SerialPort port;

        static void Main(string[] args)
        {
            for (int i = 1; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--version") version = args[i + 1];
                else if (args[i] == "--model") model = ushort.Parse(args[i + 1]);
                else if (args[i] == "--manufacturer") manufacturer = Convert.ToByte(args[i + 1], 16);
                else if (args[i] == "--busy") busy = int.Parse(args[i + 1]);
            }

            port = new SerialPort(args[0], 115200);
            port.Open();
            List<byte> frame = new List<byte>();
            while (true)
            {
                int b = port.ReadByte();
                if (frame.Count == 0 && b != 0x02) continue;
                frame.Add((byte)b);
                if (frame.Count < 3 || frame.Count < frame[1] + (frame[2] << 8) + 4) continue;

                byte[] f = frame.ToArray();
                frame.Clear();
                if ((byte)f.Skip(1).Sum(x => x) == 0)
                    Answer(f[3], f.Skip(4).Take(f.Length - 5).ToArray());
            }
        }

        static void Send(int code, params byte[] data)
        {
            int count = data.Length + 1;
            List<byte> f = new List<byte> { 0x02, (byte)count, (byte)(count >> 8), (byte)code };
            f.AddRange(data);
            f.Add((byte)-f.Skip(1).Sum(x => x));
            port.Write(f.ToArray(), 0, f.Count);
        }

        /// <summary>
        /// An erase that takes the --busy milliseconds: ACK_IN_PROGRESS (0x23) each 250 ms, then
        /// the frames sent meanwhile are dropped.
        /// </summary>
        static void Busy()
        {
            for (int t = 0; t < busy; t += 250) { Send(0x23); System.Threading.Thread.Sleep(250); }
            port.DiscardInBuffer();
        }

        static void Fill(Dictionary<uint, byte> memory, uint addr, uint size)
        {
            for (uint i = 0; i < size; i++) memory[addr + i] = 0xFF;
        }

        static void Store(Dictionary<uint, byte> memory, uint addr, byte[] data)
        {
            for (uint i = 0; i < data.Length; i++) memory[addr + i] = data[i];
        }

        /// <summary>
        /// The start option, or once flash was written and the bootloader left, the version text
        /// found in flash.
        /// </summary>
        static string Version()
        {
            if (flashWritten && bootloaderLeft)
            {
                string text = new string(flash.OrderBy(p => p.Key).Select(p => (char)p.Value).ToArray());
                int i = Math.Max(text.IndexOf("AVT_v"), text.IndexOf("SUB_v"));
                if (i >= 0 && i + 9 <= text.Length) return text.Substring(i, 9);
            }
            return version;
        }

        static void Answer(byte cmd, byte[] data)
        {
            uint addr = data.Length >= 4 ? BitConverter.ToUInt32(data, 0) : 0;
            int ack = cmd | 1;
            switch (cmd)
            {
                case 0xC0: // CMD_VERSION
                    Send(ack, Encoding.ASCII.GetBytes(Version()));
                    break;
                case 0x68: // CMD_FW_MODEL_CONTROL_READ
                    Send(ack, BitConverter.GetBytes(model));
                    break;
                case 0x6A: // CMD_FW_MODEL_CONTROL_WRITE
                    Send(ack);
                    break;
                case 0xC2: // CMD_ENTER_BOOTLOADER
                    bootloaderLeft = false;
                    Send(ack);
                    break;
                case 0xC4: // CMD_EXIT_BOOTLOADER
                    bootloaderLeft = true;
                    Send(ack);
                    break;
                case 0xA0: // CMD_QSPI_PID_READ
                    Send(ack, manufacturer, 0x60, 0x14);
                    break;
                case 0xA2: // CMD_QSPI_SECTOR_ERASE
                    Busy();
                    Fill(qspi, addr, 0x1000);
                    Send(ack, 1);
                    break;
                case 0xA6: // CMD_QSPI_PAGE_WRITE
                    Store(qspi, addr, data.Skip(4).ToArray());
                    Send(ack, 1);
                    break;
                case 0xAA: // CMD_EEPROM_PAGE_WRITE
                    Store(eeprom, addr, data.Skip(4).ToArray());
                    Send(ack, 1);
                    break;
                case 0xA8: // CMD_EEPROM_PAGE_READ
                    byte[] page = Enumerable.Range(0, 32).Select(i => eeprom.TryGetValue(addr + (uint)i, out byte b) ? b : (byte)0xFF).ToArray();
                    Send(ack, BitConverter.GetBytes(addr).Concat(page).ToArray());
                    break;
                case 0xB8: // CMD_UNLOCK_FLASH
                    locked = false;
                    Send(ack, 0);
                    break;
                case 0xB6: // CMD_LOCK_FLASH
                    locked = true;
                    Send(ack, 1);
                    break;
                case 0xB0: // CMD_ERASE_FLASH
                    Busy();
                    if (!locked) Fill(flash, addr, 0x4000);
                    Send(ack, (byte)(locked ? 1 : 0));
                    break;
                case 0xB4: // CMD_WRITE_FLASH
                    byte[] bytes = data.Skip(5).ToArray();
                    Store(flash, addr, bytes);
                    flashWritten = true;
                    Send(ack, BitConverter.GetBytes(addr).Concat(new byte[] { (byte)bytes.Length, 0 }).ToArray());
                    break;
                default:
                    Send(0xFF);
                    break;
            }
        }
    }
}
