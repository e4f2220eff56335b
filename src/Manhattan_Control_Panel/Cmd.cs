namespace Manhattan_Control_Panel
{
    /// <summary>
    /// Request codes sent to the rifle. Each is even and is answered by the Ack one above it.
    /// </summary>
    public enum Cmd : int
    {
        CMD_UNKNOWN = 0,

        CMD_FW_MODEL_CONTROL_READ = 0x68,
        CMD_FW_MODEL_CONTROL_WRITE = 0x6A,

        CMD_QSPI_PID_READ = 0xA0,
        CMD_QSPI_SECTOR_ERASE = 0xA2,
        CMD_QSPI_PAGE_WRITE = 0xA6,
        CMD_EEPROM_PAGE_READ = 0xA8,
        CMD_EEPROM_PAGE_WRITE = 0xAA,

        CMD_ERASE_FLASH = 0xB0,
        CMD_WRITE_FLASH = 0xB4,
        CMD_LOCK_FLASH = 0xB6,
        CMD_UNLOCK_FLASH = 0xB8,

        CMD_VERSION = 0xC0,
        CMD_ENTER_BOOTLOADER = 0xC2,
        CMD_EXIT_BOOTLOADER = 0xC4
    }
}
