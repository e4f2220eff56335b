using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Manhattan_Control_Panel
{
    public class HEX
    {
        /*
         *  It is assumed that at start:
         *  >> The IntelHEX file is split into 3 generic memory types
         *  >> A Cortex M4 MCU flash memory space: Starting address 0x08004000
         *  >> A Cypress CY25337 QSPI memory space: Starting address 0x90000000
         *  >> An optional EEPROM 1 KByte block that can store manufacture data: Starting address 0x00000000
         *  >> A version info data region
         *  Those memory spaces are completely disjointed. For simplicity, convention here will be:
         *  > All HEX file data will be mapped to a memory start at 0, the data read or written from that address
         *  > Data can be written repeatedly to the same address with the latest one overwriting the oldest
         *  > When the whole file is parsed, the memory address are mapped to the appropriate physical memory
         *  The structure (FLASH_PAGE) contains a start address, a size and a byte array, in one list per memory type
         *  The structure is defined with the physical address for simplicity of assignement, i.e.:
         *  Flash Physical Address    0x08004000 -> 0x0800FFFF
         *  QSPI  Physical Address    0x90000000 -> 0x900FFFFF
         *  EEPROM Physical Address   0x00000000 -> 0x000003FF
         */
        public const uint FLASH_SECTOR_SIZE = 0x4000;
        public const uint FLASH_SECTOR_COUNT = 3;
        /// <summary>
        /// Flash pages cover 0x08004000 up to 0x08010000 exclusive, i.e. 3 sectors of 0x4000 bytes.
        /// </summary>
        public const uint FLASH_ADDR_START = 0x08004000;
        public const uint QSPI_SECTOR_SIZE = 0x1000;
        /// <summary>
        /// 256 sectors of 0x1000 bytes give 1 MByte, 0x90000000 up to 0x90100000 exclusive.
        /// </summary>
        public const uint QSPI_SECTOR_COUNT = (1024 / 4);
        public const uint QSPI_ADDR_START = 0x90000000;
        public const uint EEPROM_PAGE_SIZE = 32;
        /// <summary>
        /// 1024 / 32 gives 32 pages, so EEPROM addresses run 0x000 to 0x3FF.
        /// </summary>
        public const uint EEPROM_PAGE_COUNT = (1024 / EEPROM_PAGE_SIZE);
        public const uint EEPROM_ADDR_START = 0x00000000;
        public const uint VERSION_INFO_ADDR_START = 0x01000000;
        public const uint VERSION_INFO_ADDR_END = 0x010003FF;
        /// <summary>
        /// These lists are static, so only one file's contents exist at a time; Load clears them
        /// before parsing.
        /// </summary>
        public static List<FLASH_PAGE> FLASH = new List<FLASH_PAGE>();
        public static List<FLASH_PAGE> QSPI = new List<FLASH_PAGE>();
        public static List<FLASH_PAGE> EEPROM = new List<FLASH_PAGE>();

        private static string end_message = "";
        /// <summary>
        /// Holds the version text written to the version region, one char for each of its
        /// addresses.
        /// </summary>
        private static char[] versionBuffer = new char[VERSION_INFO_ADDR_END - VERSION_INFO_ADDR_START + 1];
        private static string versionString = "";

        private HEX()
        {
        }

        public static string VersionInfo
        {
            // When the file gave no version record, this scans flash bytes across pages for a 9
            // character window starting with "AVT_v" or "SUB_v", and caches the first hit.
            get
            {
                if (versionString == "")
                {
                    string str = "";
                    foreach (FLASH_PAGE seq in FLASH)
                        foreach (byte ch in seq.data)
                        {
                            str += (char)ch;
                            // Keeps a sliding window of the last 9 characters, e.g. "xAVT_v1.23"
                            // becomes "AVT_v1.23".
                            if (str.Length > 9) str = str.Substring(1, 9);
                            if (versionString == "" && (str.StartsWith("AVT_v") || str.StartsWith("SUB_v")))
                            {
                                versionString = str;
                                // This break leaves only the inner loop; the check above keeps a
                                // later page's match from replacing the first hit.
                                break;
                            }
                        }
                }
                return versionString;
            }
        }

        /// <summary>
        /// Places one byte at an absolute address, with a later write to the same address replacing
        /// the earlier one.
        /// </summary>
        private static void AddRecord(uint addr, byte b)
        {
            FLASH_PAGE pm;
            /* Find and replace if the page already exist */
            foreach (FLASH_PAGE p in FLASH) if (addr >= p.addr && addr < p.addr + p.size) { p.data[addr - p.addr] = b; return; }
            foreach (FLASH_PAGE p in QSPI) if (addr >= p.addr && addr < p.addr + p.size) { p.data[addr - p.addr] = b; return; }
            foreach (FLASH_PAGE p in EEPROM) if (addr >= p.addr && addr < p.addr + p.size) { p.data[addr - p.addr] = b; return; }

            /* Create page if address is in range */
            pm = new FLASH_PAGE();
            if (addr >= FLASH_ADDR_START && addr < (FLASH_ADDR_START + FLASH_SECTOR_COUNT * FLASH_SECTOR_SIZE))
            {
                pm.size = FLASH_SECTOR_SIZE;
                // Aligns down to the page start, e.g. 0x08005123 & ~0x3FFF = 0x08004000.
                pm.addr = addr & ~(FLASH_SECTOR_SIZE - 1);
                // Unwritten bytes stay 0xFF, the value of erased flash.
                pm.data = Enumerable.Repeat<byte>(0xFF, (int)FLASH_SECTOR_SIZE).ToArray();
                pm.data[addr - pm.addr] = b;
                FLASH.Add(pm);
            }
            else if (addr >= QSPI_ADDR_START && addr < (QSPI_ADDR_START + QSPI_SECTOR_COUNT * QSPI_SECTOR_SIZE))
            {
                pm.size = QSPI_SECTOR_SIZE;
                pm.addr = addr & ~(QSPI_SECTOR_SIZE - 1);
                pm.data = Enumerable.Repeat<byte>(0xFF, (int)QSPI_SECTOR_SIZE).ToArray();
                pm.data[addr - pm.addr] = b;
                QSPI.Add(pm);
            }
            else if (addr < (EEPROM_ADDR_START + EEPROM_PAGE_COUNT * EEPROM_PAGE_SIZE))
            {
                pm.size = EEPROM_PAGE_SIZE;
                pm.addr = addr & ~(EEPROM_PAGE_SIZE - 1);
                pm.data = Enumerable.Repeat<byte>(0xFF, (int)EEPROM_PAGE_SIZE).ToArray();
                pm.data[addr - pm.addr] = b;
                EEPROM.Add(pm);
            }
            else if (addr >= VERSION_INFO_ADDR_START && addr <= VERSION_INFO_ADDR_END)
            {
                int index = (int)addr - (int)VERSION_INFO_ADDR_START;
                // The first zero byte ends the string, and the version is cut to the bytes before
                // it; later zeros, such as padding, leave it as it is.
                if (b > 0)
                    versionBuffer[index] = (char)b;
                else if (versionString == "")
                    versionString = new string(versionBuffer).Substring(0, index);
            }
            else 
            {
                // Only the first out-of-range address is reported; parsing goes on and the message
                // is raised at the end-of-file record.
                if (end_message == "") end_message = "Warning! HEX file address out of range starting at: 0x" + addr.ToString("X8") + ". This abnormal file may lead in damaging your air rifle. Do you want to continue anyway ?";
            }
        }

        /// <summary>
        /// Parses an Intel HEX file into FLASH, QSPI, EEPROM and the version string, throwing on a
        /// missing file, a bad line, a checksum error, an unsupported record or a missing end
        /// record.
        /// </summary>
        public static void Load(string fname)
        {
            /*
             * Loading a HEX file
             * All memory types from HEX files are either copied into the internal_memory list or copied to program memory
             */
            UInt32 addrh = 0; // Extended segment address register used to calculate the 2^16 address upper bits
            FLASH.Clear();
            QSPI.Clear();
            EEPROM.Clear();
            end_message = "";
            versionString = "";

            if (!File.Exists(fname))
            {
                throw new Exception("Cannot open file \"" + fname + "\"");
            }

            string[] lines = File.ReadAllLines(fname);
            foreach (string l in lines)
            {
                string line = l.Trim().ToUpper();
                
                if (!line.StartsWith(":"))
                    throw new Exception("The file \"" + Path.GetFileName(fname) + "\" is an unknown format and cannot be opened (" + l + ").");

                // Integer division drops the leading ':', e.g. ":10..." with 43 chars gives 21
                // bytes.
                byte[] bufHexFile = new byte[line.Length / 2];
                for (int i = 0; i < bufHexFile.Length; i++)
                    bufHexFile[i] = Convert.ToByte(line.Substring(1 + i * 2, 2), 16);

                int bytes_count = bufHexFile[0]; /* record data length */
                UInt32 addrl = bufHexFile[1] * (UInt32)256 + bufHexFile[2]; /* 16 bits address within the extended segment */
                int recordType = bufHexFile[3]; /* Record type according to intel format */

                /* Obtain checksum of a whole line and verify */
                byte checksum = 0;
                // In Intel HEX all bytes, checksum included, add up to 0 modulo 256.
                for (int i = 0; i < bufHexFile.Length; i++) checksum += bufHexFile[i];
                if (checksum != 0)
                {
                    throw new Exception("Checksum error in file \"" + Path.GetFileName(fname) + "\" (" + l + ").");
                }

                switch (recordType)
                {
                    case 0x00: // Data record
                        // Data starts after the count, two address bytes and type.
                        byte[] bufRecord = bufHexFile.Skip(4).Take(bytes_count).ToArray();
                        foreach (byte b in bufRecord)
                            AddRecord(addrh + (addrl++), b);
                        System.Console.WriteLine("0x" + addrh.ToString("X8") + " 0x" + addrl.ToString("X8"));
                        break;
                    case 0x01: // End of file record
                        // Files with an out-of-range address end in a RankException, so callers
                        // can tell this warning apart from hard errors and ask the user.
                        if (end_message != "")
                            throw new RankException(end_message);
                        return;
                    case 0x02: // Extended segment address record
                        throw new Exception("Extended Segment Address field (" + l + ") not supported in file \"" + Path.GetFileName(fname) + "\"");
                    case 0x03: // Start segment address record
                        throw new Exception("Start Segment Address field (" + l + ") not supported in file \"" + Path.GetFileName(fname) + "\"");
                    case 0x04: // Extended linear address record (Used)
                        // Upper 16 address bits, e.g. bytes 08 00 give 0x08000000.
                        addrh = (((UInt32)bufHexFile[4] << 8) + bufHexFile[5]) << 16;
                        break;
                    case 0x05: // Start linear address record
                        break;
                }
            }
            // The loop only finishes here when no end-of-file record was found.
            throw new Exception("The file \"" + Path.GetFileName(fname) + "\" cannot be opened as it may be truncated or incomplete");
        }
    }
}
