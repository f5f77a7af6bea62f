/*
 * Tests the settings file round trip of EventDisplaySettings, DeepCloneClass.DeepClone, the byte
 * search FindSubarray and the simple DLL functions. The settings tests work on temporary .ini
 * files with Guid names and delete them at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Event_File_Reader_8_8;
using Xunit;

public class SettingsAndHelpersTests
{
    [Fact]
    public void DefaultSettingsFileIsReadBackAndAChangedSettingSurvivesAWrite()
    {
        // A Guid name keeps runs from reading each other's files.
        string ini = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
        var settings = new EventDisplaySettings();
        settings.CreateDefaultSettingsFile(ini);
        Assert.True(settings.ReadSettingsFromFile(ini));
        Assert.True(settings.RetrieveStatusFromRecordType(LogRecordFormats.AliveRecord));
        Assert.Equal("Pin3Event", settings.PinNames[2]);

        settings.SetPropertyFromEnum(LogRecordFormats.AliveRecord, false);
        settings.SetPinStatus(1, RiseFallStatus.Fall);
        settings.WriteSettingsToIniFile(ini);

        // A fresh instance shows that the written file alone carries the changes.
        var reread = new EventDisplaySettings();
        Assert.True(reread.ReadSettingsFromFile(ini));
        Assert.False(reread.RetrieveStatusFromRecordType(LogRecordFormats.AliveRecord));
        // Entries that were not changed keep their default value through the write.
        Assert.True(reread.RetrieveStatusFromRecordType(LogRecordFormats.ErrorRecord));
        Assert.Equal(RiseFallStatus.Fall, reread.RiseFallPinStatus[1]);
        File.Delete(ini);
    }

    [Fact]
    public void SettingsFileWithAMissingKeyIsRejected()
    {
        string ini = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
        // A file with only one key is rejected, and so is a path that does not exist.
        File.WriteAllText(ini, "[Settings]\nErrorRecord=True\n");
        Assert.False(new EventDisplaySettings().ReadSettingsFromFile(ini));
        Assert.False(new EventDisplaySettings().ReadSettingsFromFile(ini + ".missing"));
        File.Delete(ini);
    }

    [Fact]
    public void DeepCloneGivesAnEqualCopyThatChangesApart()
    {
        var original = new Dictionary<string, List<int>> { ["a"] = new List<int> { 1, 2 } };
        var copy = DeepCloneClass.DeepClone(original);
        Assert.Equal(original["a"], copy["a"]);
        // The original list still has two items after the copy gains one, so the inner lists are
        // not shared.
        copy["a"].Add(3);
        Assert.Equal(2, original["a"].Count);
    }

    [Fact]
    public void FileIdIsFoundRightAfterAPartialMatchOfIt()
    {
        byte[] id = BitConverter.GetBytes(FileCompressor.ConstId);
        // The id's first half, then the whole id, which starts inside what looked like a match.
        byte[] bytes = id.Take(4).Concat(id).Concat(new byte[] { 0 }).ToArray();
        // Only index 4 is reported. A search that resumed after the failed partial match at 0
        // would pass over it.
        Assert.Equal(new List<int> { 4 }, bytes.FindSubarray(id));
    }

    [Fact]
    public void DllInterfaceSimpleFunctionsAnswerAsWritten()
    {
        Assert.Equal(1000000, DllInterfaceFunctions.OneMillion());
        Assert.Equal(-42, DllInterfaceFunctions.Multiply(6, -7));
        Assert.Equal("yes", DllInterfaceFunctions.AreYouPositive("Positive"));
        // The match is case-sensitive.
        Assert.Equal("no", DllInterfaceFunctions.AreYouPositive("positive"));
    }
}
