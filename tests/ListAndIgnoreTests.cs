/*
 * Tests how ListViewModel sets and checks run order and the store-app mark, and how
 * CManageIgnoreWindow skips duplicate pairs, saves and loads. The last two tests use the program's
 * real Ignore.xml path, and one test sets a static program name that stays set afterwards.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using WindowPositionRestore;
using Xunit;

public class ListAndIgnoreTests
{
    static CInfoWindow Row(int hwnd, int execOrder)
    {
        return new CInfoWindow { Hwnd = (IntPtr)hwnd, ExecOrder = execOrder };
    }

    [Fact]
    public void ExecOrderTogglesBetweenNextHighestAndNone()
    {
        var vm = new ListViewModel();
        vm.SetListInformation(new ObservableCollection<CInfoWindow> { Row(1, 2), Row(2, 5), Row(3, 0) });
        // The orders are 2, 5 and 0: ordering the unordered row picks 5+1=6, and a second call
        // clears it to 0.
        var cur = vm.ListWin[2];

        vm.ChangeExecOrder(cur);
        Assert.Equal(6, cur.ExecOrder);
        vm.ChangeExecOrder(cur);
        Assert.Equal(0, cur.ExecOrder);
    }

    [Fact]
    public void ExecOrderClashDoesNotCountTheRowItself()
    {
        var vm = new ListViewModel();
        vm.SetListInformation(new ObservableCollection<CInfoWindow> { Row(1, 2), Row(2, 5) });

        // A clash means another handle holds the order: handle 1 holding 2 itself is none, handle
        // 2 asking for 2 meets handle 1, and 3 is free.
        Assert.False(vm.IsExecOrderAlive((IntPtr)1, 2));
        Assert.True(vm.IsExecOrderAlive((IntPtr)2, 2));
        Assert.False(vm.IsExecOrderAlive((IntPtr)2, 3));
    }

    [Fact]
    public void StoreMarkTogglesBetweenStoreHostAndPlaceholder()
    {
        CommonCls.CUR_UWP_PROGRAM_NAME = CommonCls.CONST_UWP_PROGRAM_NAME_WIN10;
        var vm = new ListViewModel();
        var cur = new CInfoWindow { ProgramName = "notepad.exe" };

        // The first call sets the store host name, and the second sets the placeholder rather than
        // restoring notepad.exe.
        vm.ChangeStore(cur);
        Assert.Equal(CommonCls.CONST_UWP_PROGRAM_NAME_WIN10, cur.ProgramName);
        vm.ChangeStore(cur);
        Assert.Equal(CommonCls.CONST_DUMMY_PROGRAM_NAME, cur.ProgramName);
    }

    [Fact]
    public void IgnoreAddSkipsAPairAlreadyListed()
    {
        var ignore = new CManageIgnoreWindow();
        ignore.Add(new CInfoWindow { WindowTitle = "Memo", ProgramName = "notepad.exe" });
        ignore.Add(new CInfoWindow { WindowTitle = "Memo", ProgramName = "notepad.exe" });
        ignore.Add(new CInfoWindow { WindowTitle = "Memo", ProgramName = "write.exe" });

        // Pairs are compared on title and program together: the repeated Memo/notepad.exe is
        // skipped and Memo/write.exe kept, leaving 2.
        Assert.Equal(2, ignore.IgnoreWin.Count);
    }

    static string IgnoreFile()
    {
        // The path the program itself uses for Ignore.xml; its folder exists once settings are saved.
        string path = (string)typeof(CManageIgnoreWindow).GetMethod("GetFileFullPath", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(new CManageIgnoreWindow(), null);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        return path;
    }

    [Fact]
    public void IgnoreListSurvivesSaveAndLoadWithoutTheDeleteTicks()
    {
        IgnoreFile();
        var saved = new CManageIgnoreWindow();
        // The Delete tick is not kept, and the non-ASCII title checks that the text survives the
        // round trip in saved order.
        saved.IgnoreWin.Add(new CIgnoreWindow("Memo", "notepad.exe") { Delete = true });
        saved.IgnoreWin.Add(new CIgnoreWindow("電卓", "calc.exe"));
        saved.SaveIgnoreWin();

        var loaded = new CManageIgnoreWindow();
        Assert.True(loaded.LoadIgnoreWin());
        Assert.Equal(new[] { "Memo|notepad.exe|False", "電卓|calc.exe|False" },
            loaded.IgnoreWin.Select(c => c.WindowTitle + "|" + c.ProgramName + "|" + c.Delete));
    }

    [Fact]
    public void UnreadableIgnoreFileFallsBackToTheDefaults()
    {
        // Text that is not XML makes the load return false and leaves the default entries in the
        // list.
        File.WriteAllText(IgnoreFile(), "not xml");

        var loaded = new CManageIgnoreWindow();
        Assert.False(loaded.LoadIgnoreWin());
        Assert.Contains(loaded.IgnoreWin, c => c.WindowTitle == "Program Manager" && c.ProgramName == "explorer.exe");
    }
}
