/*
 * Checks how CInfoWindow turns its outer screen rectangle into the inner rectangle used for
 * editing and back, how it moves, and what its XML layout keeps. It also checks that
 * StProcessEntry yields the executable name from native memory. Each test builds a fresh window
 * from Window().
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;
using WindowPositionRestore;
using Xunit;

public class LayoutTests
{
    static CInfoWindow Window()
    {
        // The outer size is 1014 by 807, and the last constructor argument sets a border of 7.
        var rect = new StRes { left = 100, top = 50, right = 1114, bottom = 857 };
        return new CInfoWindow(rect, 10u, 20u, "Memo", "notepad.exe", (IntPtr)1234, false, "notepad.exe a.txt", false, 7);
    }

    [Fact]
    public void InnerRectangleLeavesOutTheBorderExceptAtTheTop()
    {
        var w = Window();
        // Left is 100+7=107, top stays 50, width is 1014-2*7=1000 and height is 807-7=800, so the
        // top edge is never inset.
        Assert.Equal(new[] { 107, 50, 1000, 800 }, new[] { w.InnerWin_left, w.InnerWin_top, w.InnerWin_width, w.InnerWin_height });

        // The width is written back to the outer right edge as 100+500+2*7=614, and a negative
        // width leaves it unchanged.
        w.InnerWin_width = 500;
        Assert.Equal(614, w.Rect.right);
        w.InnerWin_width = -1;
        Assert.Equal(614, w.Rect.right);
    }

    [Fact]
    public void EditPositionBuildsTheOuterRectangleWithTheNewBorder()
    {
        var w = Window();
        // The arguments are inner left, top, width, height and border, so left is 210-10=200,
        // right is 200+400+2*10=620 and bottom is 20+300+10=330.
        w.SetEditPosition(210, 20, 400, 300, 10);
        Assert.Equal(new StRes { left = 200, top = 20, right = 620, bottom = 330 }, w.Rect);
        Assert.Equal(10, w.BorderSize);
        Assert.Equal(new[] { 210, 20, 400, 300 }, new[] { w.InnerWin_left, w.InnerWin_top, w.InnerWin_width, w.InnerWin_height });
    }

    [Fact]
    public void SetPositionMovesAndKeepsTheOuterSize()
    {
        var w = Window();
        // The x argument is an inner left, so the outer left is -1433-7=-1440, and the outer 1014
        // by 807 size is kept, giving right -426 and bottom 1007.
        w.SetPosition(-1433, 200);
        Assert.Equal(new StRes { left = -1440, top = 200, right = -426, bottom = 1007 }, w.Rect);
    }

    [Fact]
    public void LayoutFileRoundTripKeepsThePlanAndLeavesOutRuntimeFields()
    {
        var list = new ObservableCollection<CInfoWindow> { Window() };
        list[0].ExecOrder = 3;
        list[0].WaitMsec = 500;
        var serializer = new XmlSerializer(typeof(ObservableCollection<CInfoWindow>));
        var xml = new StringWriter();
        serializer.Serialize(xml, list);

        // Handle, process ID and inner values stay out of the XML, so the handle reads back as
        // IntPtr.Zero.
        Assert.DoesNotContain("<Hwnd>", xml.ToString());
        Assert.DoesNotContain("<ProcessID>", xml.ToString());
        Assert.DoesNotContain("<InnerWin_left>", xml.ToString());
        var back = (ObservableCollection<CInfoWindow>)serializer.Deserialize(new StringReader(xml.ToString()));
        var w = back[0];
        Assert.Equal(list[0].Rect, w.Rect);
        Assert.Equal(new object[] { "Memo", "notepad.exe", "notepad.exe a.txt", 3, 500, 7, IntPtr.Zero },
                     new object[] { w.WindowTitle, w.ProgramName, w.CommandLine, w.ExecOrder, w.WaitMsec, w.BorderSize, w.Hwnd });
    }

    [Fact]
    public void ProcessEntryReadsTheExeNameFromItsFixedBuffer()
    {
        int size = Marshal.SizeOf(typeof(StProcessEntry));
        int offset = (int)Marshal.OffsetOf(typeof(StProcessEntry), "szExeFile");
        // The buffer is zeroed and the size of the native struct, so the zero bytes after the name
        // end the string.
        var bytes = new byte[size];
        Encoding.ASCII.GetBytes("notepad.exe").CopyTo(bytes, offset);
        // Pinning keeps the address fixed while PtrToStructure reads it, and the finally block
        // frees the pin even when the assertion fails.
        var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        try
        {
            var entry = (StProcessEntry)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(StProcessEntry));
            Assert.Equal("notepad.exe", entry.GetExeFile());
        }
        finally
        {
            handle.Free();
        }
    }
}
