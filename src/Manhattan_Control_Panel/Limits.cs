namespace Manhattan_Control_Panel
{
    public class Limits
    {
        public static readonly int NUMBER_OF_CALIBERS = 4;
        public static readonly int NUMBER_OF_BARREL_LENGTHS = 2;

        public static readonly int MAXIMUM_CAPACITOR_VOLTAGE = 88;
        public static readonly int MINIMUM_CAPACITOR_VOLTAGE = 50;

        public static readonly int MINIMUM_PULSE_LENGTH = 1500;
        public static readonly int MAXIMUM_PULSE_LENGTH = 3900;

        public static readonly int MINIMUM_PRESSURE = 30;
        public static readonly int MAXIMUM_PRESSURE = 285;

        public static readonly int MINIMUM_POWER = 10;
        public static readonly int MAXIMUM_POWER = 100;

        public static readonly int MINIMUM_FPS = 400;
        public static readonly int MAXIMUM_FPS = 1400;

        public static readonly int FAC_TABLE_MAX_ROWS = 64;
        public static readonly int SUB12_TABLE_MAX_ROWS = 91;
        public static readonly int TABLE_MAX_COMBINATIONS = 12;

        /// <summary>
        /// Size of a single user table entry
        /// </summary>
        public static readonly int USER_TABLE_ENTRY_SIZE = 10;

        /// <summary>
        /// Number of bytes the micro pages the entries into
        /// </summary>
        public static readonly int USER_TABLE_PAGE_SIZE = USER_TABLE_ENTRY_SIZE * 3;

        /// <summary>
        /// Number of pages within the flash
        /// </summary>
        public static readonly int USER_TABLE_PAGES = 22;

        /// <summary>
        /// Maximum number of entries in the user table
        /// </summary>
        public static readonly int USER_TABLE_MAX_ENTRIES = USER_TABLE_PAGES * USER_TABLE_PAGE_SIZE / USER_TABLE_ENTRY_SIZE;

        /// <summary>
        /// Maximum number of entries in the autolearning table
        /// </summary>
        public static readonly int AUTOLEARNING_TABLE_MAX_ENTRIES = 1170;

        /// <summary>
        /// Display strings; the selected index, not the text, identifies the option.
        /// </summary>
        public static readonly string[] BACKLIGHT_TIMEOUT_OPTIONS = new string[] { "Off", "2 s", "5 s", "10 s", "15 s", "20 s", "25 s", "30 s", "45 s", "60 s", "90 s", "120 s", "180 s", "240 s", "300 s", "360 s", "420 s", "480 s", "540 s", "600 s" };
        /// <summary>
        /// Index 7 in BACKLIGHT_TIMEOUT_OPTIONS is "30 s"; keep in step if the list changes.
        /// </summary>
        public static readonly int BACKLIGHT_TIMEOUT_OPTIONS_DEFAULT_INDEX = 7; //30s

        /// <summary>
        /// Values in seconds from 30 s up to 5400 s.
        /// </summary>
        public static readonly ushort[] PowerOffTimeout = new ushort[] { 30, 60, 90, 120, 300, 600, 1800, 3600, 5400 };
    }
}
