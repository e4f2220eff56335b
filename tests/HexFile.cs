/*
 * Builds Intel HEX record lines and writes them to a temp file whose path the tests pass to
 * HEX.Load.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Tests
{
    /// <summary>
    /// Writes Intel HEX files for the tests.
    /// </summary>
    static class HexFile
    {
        /// <summary>
        /// Bytes are the data length, the address's high and then low byte, the type, the data and
        /// a checksum that makes all bytes sum to zero mod 256. For example, Record(0, 1) gives 00
        /// 00 00 01, which sums to 1, so the checksum is FF and the line is ":00000001FF".
        /// </summary>
        public static string Record(int address, int type, params byte[] data)
        {
            List<byte> bytes = new List<byte> { (byte)data.Length, (byte)(address >> 8), (byte)address, (byte)type };
            bytes.AddRange(data);
            bytes.Add((byte)-bytes.Sum(b => b));
            return ":" + string.Concat(bytes.Select(b => b.ToString("X2")));
        }

        public static string Write(params string[] lines)
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>
        /// The type 1 end-of-file record, which HEX.Load needs in order to treat a file as
        /// complete.
        /// </summary>
        public static string End = Record(0, 1);
    }
}
