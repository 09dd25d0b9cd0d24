/*
 * These tests check the display geometry helpers against small hand-built monitor layouts.
 * Snapping clips a window only when it overlaps exactly one work area. The DPI of a rectangle
 * comes from the monitor that holds most of its area, and 96 is used when no monitor overlaps it.
 * Border sizes are then taken from that DPI.
 */
using WindowPositionRestore;
using Xunit;

public class DisplayGeometryTests
{
    static StRes Rect(int left, int top, int right, int bottom)
    {
        return new StRes { left = left, top = top, right = right, bottom = bottom };
    }

    static CGetInfoResolution Displays(params StDisplay[] displays)
    {
        var r = new CGetInfoResolution();
        r.ListRes.AddRange(displays);
        return r;
    }

    /// <summary>
    /// The real rectangle and the work rectangle are the same here, and both DPI axes are equal.
    /// </summary>
    static StDisplay Display(StRes work, uint dpi)
    {
        return new StDisplay { realRect = work, workRect = work, dpiX = dpi, dpiY = dpi };
    }

    [Fact]
    public void SnapClipsToTheOneWorkAreaTheWindowOverlaps()
    {
        var r = Displays(Display(Rect(0, 0, 1920, 1040), 96));
        var win = Rect(-10, 100, 2000, 1100);
        Assert.True(r.CalcPositionForSnapWindow(ref win));
        // The left edge is clipped from -10 to 0 and the bottom from 1100 to 1040.
        Assert.Equal(Rect(0, 100, 1920, 1040), win);
    }

    [Fact]
    public void SnapLeavesTheWindowWithTwoOrNoWorkAreas()
    {
        var two = Displays(Display(Rect(0, 0, 1920, 1040), 96), Display(Rect(1920, 0, 3840, 1040), 96));
        var win = Rect(1800, 100, 2100, 500);
        Assert.False(two.CalcPositionForSnapWindow(ref win));
        Assert.Equal(Rect(1800, 100, 2100, 500), win);

        var none = Displays(Display(Rect(0, 0, 1920, 1040), 96));
        win = Rect(5000, 100, 5300, 500);
        Assert.False(none.CalcPositionForSnapWindow(ref win));
        Assert.Equal(Rect(5000, 100, 5300, 500), win);
    }

    [Fact]
    public void BorderComesFromTheDpiOfTheMonitorHoldingMostOfTheRectangle()
    {
        var r = Displays(Display(Rect(0, 0, 1920, 1040), 96), Display(Rect(1920, 0, 3840, 1040), 144));
        // The rectangle from 1800 to 2400 has 120 pixels on the first monitor and 480 on the
        // second, so it gives 144. The one from 1000 to 2000 has 920 against 80, so it gives 96.
        Assert.Equal(144, r.GetDPIFromRect(Rect(1800, 0, 2400, 500)));
        Assert.Equal(96, r.GetDPIFromRect(Rect(1000, 0, 2000, 500)));
        Assert.Equal(CommonCls.CONST_NORMAL_DPI, r.GetDPIFromRect(Rect(9000, 0, 9100, 100)));

        Assert.Equal(7, Utill.GetBorderSizeFromDpi(96));
        Assert.Equal(8, Utill.GetBorderSizeFromDpi(120));
        Assert.Equal(10, Utill.GetBorderSizeFromDpi(144));
    }
}
