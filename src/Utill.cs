/*
 * Works out a window's border width in pixels, either from a fixed DPI table or from the gap
 * between a window rectangle and the one DWM reports.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace WindowPositionRestore
{
    public static class Utill
    {
        public static int GetBorderSizeFromDpi(int dpi)
        {
            var dic = new SortedDictionary<int, int>();
            dic[96 ] = 7;
            dic[120] = 8;
            dic[168] = 11;
            dic[192] = 13;
            dic[216] = 14;
            dic[240] = 16;
            dic[288] = 19;
            dic[336] = 24;

            if(dic.ContainsKey(dpi))
            {
                return dic[dpi];
            }
            // DPIs missing from the table scale linearly and truncate: 144 gives (7 × 144) / 96 =
            // 10.5, returned as 10.
            return (int)((7.0 * dpi) / 96.0);
        }
        public static int GetBorderSizeFromDWM(IntPtr hwnd, StRes rect)
        {
            if (CommonCls.CUR_UWP_PROGRAM_NAME == CommonCls.CONST_UWP_PROGRAM_NAME_WIN81)
            {
                return 0;
            }

            var curRect = new StRes();
            DllIM.DwmGetWindowAttribute(hwnd, 9, ref curRect, Marshal.SizeOf(typeof(StRes)));
            // E.g. rect.left 100 and a DWM left of 107 give 7. A zero or negative gap gives 0, as
            // does the _WIN81 host name.
            var width = curRect.left - rect.left;
            if (width <= 0)
            {
                return 0;
            }
            return width;
        }
    }
}
