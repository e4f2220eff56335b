/*
 * Lists acknowledgment codes returned for device commands, grouped by area (settings, tables, test
 * values, chronograph memory, model control, QSPI and EEPROM pages, flash, bootloader), plus NAK
 * and two negative values that are produced locally.
 */
namespace Manhattan_Control_Panel
{
    public enum Ack : int
    {
        /// <summary>
        /// Negative values can never equal a code sent by the device; frmUpdate's TrySendAndReceive
        /// returns a response carrying ACK_EMPTY once its retries run out.
        /// </summary>
        ACK_EMPTY = -1,
        ACK_TIMEOUT = -2,
        /// <summary>
        /// Every device code from here down is odd; frmUpdate accepts a reply only when its ack
        /// equals the command value with bit 0 set, so a command value of 0xC0 would expect 0xC1,
        /// ACK_VERSION.
        /// </summary>
        ACK_UNSOLICITED_LOG = 0x21,
        ACK_IN_PROGRESS = 0x23,
        ACK_UNSOLICITED_EVT = 0x25,

        ACK_SYSTEM_SETTING_READ = 0x31,
        ACK_SYSTEM_SETTING_WRITE = 0x33,
        ACK_USER_SETTING_READ = 0x35,
        ACK_USER_SETTING_WRITE = 0x37,

        ACK_USER_TABLE_READ = 0x39,
        ACK_USER_TABLE_WRITE = 0x3B,
        ACK_FAC_TABLE_READ = 0x3D,
        ACK_FAC_TABLE_WRITE = 0x3F,
        ACK_SUB12_TABLE_READ = 0x41,
        ACK_SUB12_TABLE_WRITE = 0x43,
        ACK_LEARNED_TABLE_READ = 0x45,
        ACK_LEARNED_TABLE_WRITE = 0x47,

        ACK_SET_TEST_VALUES = 0x51,
        ACK_GET_TEST_VALUES = 0x53,

        ACK_READ_STATUS = 0x61,

        ACK_POLL_CHRONO_COMP = 0x63,
        ACK_READ_CHRONO_MEM = 0x65,
        ACK_WRITE_CHRONO_MEM = 0x67,

        ACK_FW_MODEL_CONTROL_READ = 0x69,
        ACK_FW_MODEL_CONTROL_WRITE = 0x6B,

        ACK_READ_MOD = 0x6D,

        ACK_HW_MODEL_CONTROL_READ = 0x71,
        ACK_HW_MODEL_CONTROL_WRITE = 0x73,

        ACK_QSPI_PID_READ = 0xA1,
        ACK_QSPI_SECTOR_ERASE = 0xA3,
        ACK_QSPI_PAGE_READ = 0xA5,
        ACK_QSPI_PAGE_WRITE = 0xA7,
        ACK_EEPROM_PAGE_READ = 0xA9,
        ACK_EEPROM_PAGE_WRITE = 0xAB,

        ACK_ERASE_FLASH = 0xB1,
        ACK_READ_FLASH = 0xB3,
        ACK_WRITE_FLASH = 0xB5,
        ACK_LOCK_FLASH = 0xB7,
        ACK_UNLOCK_FLASH = 0xB9,

        ACK_VERSION = 0xC1,
        ACK_ENTER_BOOTLOADER = 0xC3,
        ACK_EXIT_BOOTLOADER = 0xC5,

        ACK_CALIBRATE = 0xCB,

        ACK_UNLOCK_DISPLAY = 0xD1,

        NAK = 0xFF
    }
}
