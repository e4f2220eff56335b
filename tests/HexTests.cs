/*
 * Tests HEX.Load on files built with HexFile. Type 4 records choose the upper address, which
 * decides whether data lands in FLASH, QSPI or EEPROM pages, and a record under upper address
 * 0x0100 supplies the version text. Errors in the input must raise exceptions with specific
 * messages. HEX keeps its results in static members, so each test reads them right after its own
 * Load.
 */
using System;
using System.Text;
using Manhattan_Control_Panel;
using Xunit;
using static Tests.HexFile;

namespace Tests
{
    public class HexTests
    {
        [Fact]
        public void Load_PlacesDataInPagesFilledWith0xFF_AndReadsTheVersionRecord()
        {
            // Type 4 sets the upper 16 address bits: 0x0800 with 0x4010 gives 0x08004010, offset
            // 0x10 in the page at 0x08004000.
            HEX.Load(Write(
                Record(0, 4, 0x08, 0x00), Record(0x4010, 0, 1, 2),
                Record(0, 4, 0x90, 0x00), Record(0x0100, 0, 0xAA),
                Record(0, 4, 0x00, 0x00), Record(0x0021, 0, 0xBB),
                Record(0, 4, 0x01, 0x00), Record(0x0000, 0, Encoding.ASCII.GetBytes("AVT_v2.01\0")),
                End));

            FLASH_PAGE flash = Assert.Single(HEX.FLASH);
            Assert.Equal(0x08004000u, flash.addr);
            Assert.Equal(0x4000, flash.data.Length);
            // Only the written bytes change; neighbouring bytes keep the 0xFF fill.
            Assert.Equal(new byte[] { 0xFF, 1, 2, 0xFF }, new[] { flash.data[0x0F], flash.data[0x10], flash.data[0x11], flash.data[0x12] });
            FLASH_PAGE qspi = Assert.Single(HEX.QSPI);
            Assert.Equal(0x90000000u, qspi.addr);
            Assert.Equal(0xAA, qspi.data[0x100]);
            FLASH_PAGE eeprom = Assert.Single(HEX.EEPROM);
            // Address 0x0021 under upper 0 falls in an EEPROM page that starts at 0x20, so 0xBB
            // sits at offset 1.
            Assert.Equal(0x20u, eeprom.addr);
            Assert.Equal(new byte[] { 0xFF, 0xBB, 0xFF }, new[] { eeprom.data[0], eeprom.data[1], eeprom.data[2] });
            Assert.Equal("AVT_v2.01", HEX.VersionInfo);
        }

        [Theory]
        [InlineData("AVT_v2.01\0\0\0")]
        [InlineData("AVT_v2.01 build 0001\0")]
        public void Load_EndsTheVersionRecordAtItsFirstZero(string record)
        {
            // In both inputs only the text before the first zero counts; trailing zeros and text
            // after the zero are dropped.
            HEX.Load(Write(Record(0, 4, 0x01, 0x00), Record(0x0000, 0, Encoding.ASCII.GetBytes(record)), End));

            Assert.Equal(record.Substring(0, record.IndexOf('\0')), HEX.VersionInfo);
        }

        [Fact]
        public void Load_ThrowsOnABadChecksum_ALineWithoutColon_AndAMissingEndRecord()
        {
            string data = Record(0x4000, 0, 1, 2);
            // The last two hex digits are the checksum, so swapping them for "00" breaks it.
            // Substring(1) removes the leading colon. Leaving out End truncates the file.
            Exception checksum = Assert.Throws<Exception>(() => HEX.Load(Write(data.Substring(0, data.Length - 2) + "00", End)));
            Assert.Contains("Checksum error", checksum.Message);
            Exception format = Assert.Throws<Exception>(() => HEX.Load(Write(data.Substring(1), End)));
            Assert.Contains("unknown format", format.Message);
            Exception truncated = Assert.Throws<Exception>(() => HEX.Load(Write(data)));
            Assert.Contains("truncated", truncated.Message);
        }

        [Fact]
        public void Load_EndsInRankException_WhenAnAddressIsOutsideEveryRange()
        {
            // Upper 0x2000 with 0x0010 gives 0x20000010, which fits no memory range. The
            // RankException message names the address.
            RankException warning = Assert.Throws<RankException>(() => HEX.Load(Write(Record(0, 4, 0x20, 0x00), Record(0x0010, 0, 1), End)));
            Assert.Contains("0x20000010", warning.Message);
        }
    }
}
