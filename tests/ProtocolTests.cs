/*
 * Checks that Protocol.Decode, fed one byte at a time, drops a frame whose checksum fails and
 * still decodes the good frame that follows it.
 */
using System.Linq;
using Manhattan_Control_Panel;
using Xunit;

namespace Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void Decode_DropsAFrameWithABadChecksum_AndDecodesTheNextGoodOne()
        {
            Protocol protocol = new Protocol();
            byte[] good = protocol.Encode(Cmd.CMD_VERSION, new byte[] { 1, 2, 3 });
            byte[] bad = (byte[])good.Clone();
            // Flipping one bit of byte 4 makes the copied frame's checksum fail.
            bad[4] ^= 0x10;

            // Decode returns null until a frame completes, so only completed frames are kept.
            byte[][] frames = bad.Concat(good).Select(b => protocol.Decode(b)).Where(f => f != null).ToArray();

            // Only the good frame is decoded: 0xC0 followed by the three payload bytes.
            Assert.Equal(new byte[] { 0xC0, 1, 2, 3 }, Assert.Single(frames));
        }
    }
}
