/*
 * Holds shared constants and the two run-time values that App.Main writes at start-up:
 * CUR_WIN_VERSION, the WMI version string, and CUR_UWP_PROGRAM_NAME, chosen from the two host
 * names below. Later readers such as Utill.GetBorderSizeFromDWM rely on Main having run first.
 */
using System.Windows;

namespace WindowPositionRestore
{
    public static class CommonCls
    {
        public static string CUR_WIN_VERSION;
        public static string CUR_UWP_PROGRAM_NAME;


        /// <summary>
        /// Compared as a prefix of the WMI version, so any version starting with these characters
        /// selects the _WIN81 host name.
        /// </summary>
        public static readonly string WIN_VERSION_81 = "6.3.9600";
        public static readonly string WIN_VERSION_10 = "10.0.";

        public static readonly string CONST_UWP_PROGRAM_NAME_WIN81 = "WWAHost.exe";
        public static readonly string CONST_UWP_PROGRAM_NAME_WIN10 = "ApplicationFrameHost.exe";
        public static readonly string CONST_DUMMY_PROGRAM_NAME = "ZZZZZZZZ.ZZZ";

        public static readonly string CONST_DES_EXPLORE_NAME = @"C:\WINDOWS\explorer.exe";
        public static readonly int RETRY_MAX = 5;

        public const int CONST_INFORMATION_WINDOW_EXEC_COMMAND = 1;
        public const int CONST_INFORMATION_WINDOW_LAYOUT_WINDOW = 2;

        public static readonly int WM_SYSCOMMAND = 0x0112;
        public static readonly int MF_SEPARATOR = 0x0800;
        public static readonly int ABOUT_MENU = 100;

        public static readonly int CONST_WINDOW_MAIN_LEFT = 120;
        public static readonly int CONST_WINDOW_MAIN_TOP = 120;
        public static readonly int CONST_WINDOW_MAIN_WIDTH = 889;
        public static readonly int CONST_WINDOW_MAIN_HEIGHT = 400;

        public static readonly int CONST_WINDOW_LIST_WIDTH = 930;
        public static readonly int CONST_WINDOW_LIST_HEIGHT = 200;
        public static readonly int CONST_PIN_SIZE = 20;

        public static readonly int CONST_XML_HISTORY_MAX = 10;
        public static readonly string CONST_PRE_XML_HISTORY = "XML_History_";

        public static readonly int CONST_XML_PIN_MAX = 10;
        public static readonly string CONST_PRE_XML_PIN = "XML_Pin_";

        public static readonly int CONST_ONLY_CURRENT_DESKTOP = 1;

        /// <summary>
        /// Returned by CGetInfoResolution.GetDPIFromRect when no monitor overlaps; it is also the
        /// first key of the border table in Utill.
        /// </summary>
        public const int CONST_NORMAL_DPI = 96;

        public const int CONST_RTN_FALSE = 1;
    }
}
