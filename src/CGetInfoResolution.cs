/*
 * Keeps a list of the connected monitors and answers geometry questions about window rectangles
 * against it. getResolution refills the list through an EnumDisplayMonitors callback that records
 * each monitor's full rectangle, work area and DPI; the three query methods then read that list.
 * Only GetDPIFromRect fills the list itself when it is empty, so the other two return false on an
 * empty list unless getResolution ran first. The queries share one clipping step: the window
 * rectangle is cut to each work area, and the clipped area picks the best monitor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace WindowPositionRestore
{
    internal class CGetInfoResolution
    {
        /// <summary>
        /// This one instance is refilled in place by every getResolution call, and the property
        /// exposes it, so callers holding it see the refill.
        /// </summary>
        private List<StDisplay> _listRes;


        public List<StDisplay> ListRes
        {
            get { return _listRes; }
        }

        [DllImport("User32.dll")]
        private static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr lprcClip, _FnEnum lpfnEnum, IntPtr dwData);
        private delegate bool _FnEnum(IntPtr moni, IntPtr hdc, ref StRes res, IntPtr lparam);
        public CGetInfoResolution()
        {
            _listRes = new List<StDisplay>();
        }

        public bool getResolution()
        {
            // Clearing first stops repeated calls from appending duplicate monitors.
            // EnumDisplayMonitors runs the callback for each monitor before it returns, so the
            // list is complete on return. The method returns true whatever the native call
            // reports.
            _listRes.Clear();

            //モニターの情報取得
            EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, Monitorenumproc, IntPtr.Zero);
            return true;
        }

        private bool Monitorenumproc(IntPtr moni, IntPtr hdc, ref StRes res, IntPtr lparam)
        {
            StDisplay curDisplay = new StDisplay();
            // res is the monitor's full rectangle, so the sizes are plain differences; e.g. left
            // 1920 and right 3840 give a width of 1920.
            curDisplay.realWidth = res.right - res.left;
            curDisplay.realHeight = res.bottom - res.top;
            curDisplay.realRect = res;

            // cbSize must hold the structure size before the call so the native side knows which
            // layout it is filling.
            StMONITORINFO monitorInfo = new StMONITORINFO { cbSize = Marshal.SizeOf(typeof(StMONITORINFO)) };

            DllIM.GetMonitorInfo(moni, ref monitorInfo);
            curDisplay.workRect = monitorInfo.rcWork;

            // The DPI values are written straight into the new object's fields through ref.
            DllIM.GetDpiForMonitor(moni, 0, ref curDisplay.dpiX, ref curDisplay.dpiY);

            _listRes.Add(curDisplay);
            // Returning true lets the enumeration continue to the next monitor.
            return true;
        }

        public bool CalcPositionForSnapWindow(ref StRes curWin)
        {
            int maxArea = 0;
            int countMatchDisplay = 0;
            StRes maxRect = new StRes();

            foreach (var display in this.ListRes)
            {
                // The bounds are inclusive: a work area that only touches a window edge still
                // counts as a match, even though its clipped area is zero.
                if (display.workRect.left > curWin.right ||     // 仕事域が、ウィンドウの右端より先方にある
                    display.workRect.right < curWin.left ||     // 仕事域の右端が、ウィンドウの左端より手前にある
                    display.workRect.top > curWin.bottom ||     // 仕事域の上端が、ウィンドウの下端より下にある
                    display.workRect.bottom < curWin.top)       // 仕事域の下端が、ウィンドウの上端より上にある
                {
                    continue;
                }
                countMatchDisplay++;

                StRes hopeRect = new StRes();
                // 仕事域の一部が、ウィンドウに被っている
                hopeRect = curWin;

                // ウィンドウの左端は、仕事域の左端より左にある
                if (display.workRect.left > curWin.left)
                {
                    hopeRect.left = display.workRect.left;
                }
                // ウィンドウの右端は、仕事域の右端より左にある
                if (display.workRect.right < curWin.right)
                {
                    hopeRect.right = display.workRect.right;
                }
                // ウィンドウの上枠は、仕事域の上枠より下にある
                if (display.workRect.top > curWin.top)
                {
                    hopeRect.top = display.workRect.top;
                }
                // ウィンドウの下枠は、仕事域の下枠より上にある
                if (display.workRect.bottom < curWin.bottom)
                {
                    hopeRect.bottom = display.workRect.bottom;
                }
                // 面積を計算し、最大値ならMAX値にする
                int ar = (hopeRect.right - hopeRect.left) * (hopeRect.bottom - hopeRect.top);
                // Strictly greater keeps the first of two equal areas.
                if (ar > maxArea)
                {
                    maxRect = hopeRect;
                    maxArea = ar;
                }
            }

            // The window is replaced only when exactly one work area matched. E.g. window
            // (-10,0,500,400) against a single work area (0,0,1920,1040) clips to (0,0,500,400),
            // area 200000, and curWin is overwritten. A window spanning or touching two work areas
            // is left unchanged, and the method returns false.
            if (maxArea != 0 && countMatchDisplay == 1)
            {
                curWin = maxRect;
                return true;
            }

            return false;
        }
        public int GetDPIFromRect(StRes rect)
        {
            int maxArea = 0;
            StDisplay maxDisp = null;

            // Enumerates the monitors lazily, so this method works even if getResolution was never
            // called.
            if (ListRes.Count == 0)
            {
                getResolution();
            }

            foreach (var display in this.ListRes)
            {
                if (display.workRect.left > rect.right ||     // 仕事域が、ウィンドウの右端より先方にある
                    display.workRect.right < rect.left ||     // 仕事域の右端が、ウィンドウの左端より手前にある
                    display.workRect.top > rect.bottom ||     // 仕事域の上端が、ウィンドウの下端より下にある
                    display.workRect.bottom < rect.top)       // 仕事域の下端が、ウィンドウの上端より上にある
                {
                    continue;
                }

                StRes hopeRect = new StRes();

                // 仕事域の一部が、ウィンドウに被っている
                hopeRect = rect;

                // ウィンドウの左端は、仕事域の左端より左にある
                if (display.workRect.left > rect.left)
                {
                    hopeRect.left = display.workRect.left;
                }
                // ウィンドウの右端は、仕事域の右端より左にある
                if (display.workRect.right < rect.right)
                {
                    hopeRect.right = display.workRect.right;
                }
                // ウィンドウの上枠は、仕事域の上枠より下にある
                if (display.workRect.top > rect.top)
                {
                    hopeRect.top = display.workRect.top;
                }
                // ウィンドウの下枠は、仕事域の下枠より上にある
                if (display.workRect.bottom < rect.bottom)
                {
                    hopeRect.bottom = display.workRect.bottom;
                }
                // 面積を計算し、最大値ならMAX値にする
                int ar = (hopeRect.right - hopeRect.left) * (hopeRect.bottom - hopeRect.top);
                if (ar > maxArea)
                {
                    maxDisp = display;
                    maxArea = ar;
                }
            }

            if (maxDisp != null)
            {
                // E.g. a rectangle overlapping 300×400 of a 96 DPI monitor and 200×400 of a 144
                // DPI one returns 96. With no positive overlap, CONST_NORMAL_DPI is returned.
                return (int)maxDisp.dpiX;
            }

            return CommonCls.CONST_NORMAL_DPI;
        }

        /// <summary>
        /// Fills three DPIs and reports whether hopeWin straddles monitors of differing DPI.
        /// fromDPI and moveDPI come from the work area containing the top-left corner of curWin and
        /// of hopeWin; each keeps its incoming value when no work area contains that point. maxDPI
        /// comes from the monitor with the largest overlap.
        /// </summary>
        public bool CheckWindowStraddlingDisplay(StRes hopeWin, StRes curWin, ref uint fromDPI, ref uint moveDPI, ref uint maxDPI)
        {
            int countMatchDisplay = 0;
            uint curDPI = 0;
            int maxArea = 0;

            foreach (var display in this.ListRes)
            {
                if (display.workRect.left <= curWin.left && display.workRect.right >= curWin.left && display.workRect.top <= curWin.top && display.workRect.bottom >= curWin.top)
                {
                    fromDPI = display.dpiX;
                }
                if (display.workRect.left <= hopeWin.left && display.workRect.right >= hopeWin.left && display.workRect.top <= hopeWin.top && display.workRect.bottom >= hopeWin.top)
                {
                    moveDPI = display.dpiX;
                }
                if (display.workRect.left <= hopeWin.right && display.workRect.right >= hopeWin.left && display.workRect.top <= hopeWin.bottom && display.workRect.bottom >= hopeWin.top)
                {
                    // A work area whose edge coincides exactly with the opposite window edge, e.g.
                    // workRect.left equal to hopeWin.right, is excluded, so mere adjacency does
                    // not count as overlap.
                    if (display.workRect.left != hopeWin.right &&
                        display.workRect.right != hopeWin.left &&
                        display.workRect.top != hopeWin.bottom &&
                        display.workRect.bottom != hopeWin.top)
                    {
                        // countMatchDisplay is 1 for the first overlapping monitor, plus 1 for
                        // each later one whose DPI differs from that first one. DPIs 96, 144, 144
                        // give 3, while 144, 144 give 1.
                        if (curDPI == 0)
                        {
                            curDPI = display.dpiX;
                            countMatchDisplay++;
                        }
                        else
                        {
                            if (curDPI != display.dpiX)
                            {
                                countMatchDisplay++;
                            }
                        }


                        StRes overlapRect = new StRes();

                        // 仕事域の一部が、ウィンドウに被っている
                        overlapRect = hopeWin;

                        // ウィンドウの左端は、仕事域の左端より左にある
                        if (display.workRect.left > hopeWin.left)
                        {
                            overlapRect.left = display.workRect.left;
                        }
                        // ウィンドウの右端は、仕事域の右端より左にある
                        if (display.workRect.right < hopeWin.right)
                        {
                            overlapRect.right = display.workRect.right;
                        }
                        // ウィンドウの上枠は、仕事域の上枠より下にある
                        if (display.workRect.top > hopeWin.top)
                        {
                            overlapRect.top = display.workRect.top;
                        }
                        // ウィンドウの下枠は、仕事域の下枠より上にある
                        if (display.workRect.bottom < hopeWin.bottom)
                        {
                            overlapRect.bottom = display.workRect.bottom;
                        }
                        // 面積を計算し、最大値ならMAX値にする
                        int ar = (overlapRect.right - overlapRect.left) * (overlapRect.bottom - overlapRect.top);
                        if (ar > maxArea)
                        {
                            maxDPI = display.dpiX;
                            maxArea = ar;
                        }
                    }
                }
            }
            // True only when at least two monitors were counted, i.e. hopeWin overlaps monitors
            // whose DPI differs from the first one found.
            if (countMatchDisplay > 1)
            {
                return true;
            }
            return false;
        }
    }


}
