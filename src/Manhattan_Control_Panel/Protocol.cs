using System.Collections.Generic;
using System.Linq;

namespace Manhattan_Control_Panel
{
    /// <summary>
    /// Frame: 0x02, the count of code and data bytes (2 bytes, little-endian), the code, the data
    /// and a checksum that makes the count, code, data and checksum bytes add up to 0 modulo 256.
    /// </summary>
    public class Protocol
    {
        private List<byte> rxFrame = new List<byte>();

        public byte[] Encode(Cmd cmd, byte[] data)
        {
            int count = data.Length + 1;
            List<byte> frame = new List<byte> { 0x02, (byte)count, (byte)(count >> 8), (byte)cmd };
            frame.AddRange(data);
            frame.Add((byte)-frame.Skip(1).Sum(b => b));
            return frame.ToArray();
        }

        /// <summary>
        /// Takes one received byte. Returns null until a frame is complete, then its code followed
        /// by its data. Bytes before a 0x02 and frames with a bad checksum are dropped.
        /// </summary>
        public byte[] Decode(int b)
        {
            if (rxFrame.Count == 0 && b != 0x02) return null;
            rxFrame.Add((byte)b);
            if (rxFrame.Count < 3 || rxFrame.Count < rxFrame[1] + (rxFrame[2] << 8) + 4) return null;

            byte[] frame = rxFrame.ToArray();
            rxFrame.Clear();
            if ((byte)frame.Skip(1).Sum(x => x) != 0) return null;
            return frame.Skip(3).Take(frame.Length - 4).ToArray();
        }
    }
}
