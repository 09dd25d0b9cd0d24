/*
 * Checks resources and settings the program reads by name: no string resource is empty, the listed
 * format strings use every argument, and each history and pin key exists.
 */
using System;
using System.Linq;
using System.Reflection;
using WindowPositionRestore;
using WindowPositionRestore.Properties;
using Xunit;

public class ResourcesAndSettingsTests
{
    [Fact]
    public void EveryResourcePropertyHasAText()
    {
        var empty = typeof(Resources).GetProperties(BindingFlags.Public | BindingFlags.Static)
            .Where(p => p.PropertyType == typeof(string))
            .Where(p => string.IsNullOrEmpty((string)p.GetValue(null)))
            .Select(p => p.Name).ToList();
        Assert.Empty(empty);
    }

    [Theory]
    [InlineData("InformationWindow_Detail_01_01", 3)]
    [InlineData("InformationWindow_Detail_02_02", 2)]
    [InlineData("Error_01_Message_Contents_01", 2)]
    [InlineData("Error_01_Message_Contents_02", 1)]
    [InlineData("Error_01_Message_Contents_04", 1)]
    [InlineData("Error_01_Message_Contents_05", 1)]
    [InlineData("Error_03_Message_Contents", 1)]
    [InlineData("Error_04_Message_Contents", 1)]
    public void FormatStringsTakeEveryArgumentTheirCallerPasses(string name, int count)
    {
        // Each argument is a distinct marker, so a placeholder missing from the text shows as a
        // missing marker, and extra placeholders make string.Format throw.
        var args = Enumerable.Range(0, count).Select(i => (object)("<arg" + i + ">")).ToArray();
        string text = string.Format(Resources.ResourceManager.GetString(name), args);
        Assert.All(args, a => Assert.Contains((string)a, text));
    }

    [Fact]
    public void HistoryAndPinKeysResolveAsTheTrayBuildsThem()
    {
        for (int i = 0; i < CommonCls.CONST_XML_HISTORY_MAX; i++)
        {
            // Keys are the prefix plus a two-digit index from 00 to one below the maximum, and
            // each default is empty.
            Assert.Equal("", Settings.Default[string.Format(CommonCls.CONST_PRE_XML_HISTORY + "{0:00}", i)].ToString());
        }
        for (int i = 0; i < CommonCls.CONST_XML_PIN_MAX; i++)
        {
            string name = string.Format(CommonCls.CONST_PRE_XML_PIN + "{0:00}", i);
            Assert.Equal("", Settings.Default[name].ToString());
            // The written value reads back, then the empty default is restored for later reads.
            Settings.Default[name] = @"C:\layout.xml";
            Assert.Equal(@"C:\layout.xml", Settings.Default[name].ToString());
            Settings.Default[name] = "";
        }
    }
}
