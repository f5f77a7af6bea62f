/*
 * Tests the ChooseRecordingSet and ProgressBarForm dialogs by driving their controls directly, and
 * EventDisplaySettings as loaded from an INI file written by the test. The settings tests check
 * which digital-input edges survive FilterDinEvent and how SetWarningsInfo relabels warnings by
 * their distance in time from each other. Event files for the filter test are written with
 * EventFileWriter and loaded through DllInterfaceFunctions. The settings are then applied to
 * records from the loaded set or to records built by hand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Event_File_Reader_8_8;
using NeuralFileExplorerv2_5;
using Xunit;
using static EventFileWriter;

/// <summary>
/// The dialogs other code opens, and the display settings read from an INI file.
/// </summary>
public class DialogsAndSettingsTests
{
    [Fact]
    public void ChooseRecordingSetRaisesTheSelectedPrefixOnly()
    {
        using (var dialog = new ChooseRecordingSet(new List<string> { "REC_", "ABCD" }))
        {
            var chosen = new List<string>();
            dialog.ChooseRecording += (s, e) => chosen.Add(e.SelectedPrefix);
            dialog.Show();
            Button select = dialog.Controls.OfType<Button>().Single();
            select.PerformClick();
            // With nothing selected in the combo box, the click raises no event.
            Assert.Empty(chosen);
            // Index 1 selects "ABCD", the second prefix passed in.
            dialog.Controls.OfType<ComboBox>().Single().SelectedIndex = 1;
            select.PerformClick();
            Assert.Equal(new[] { "ABCD" }, chosen);
        }
    }

    [Fact]
    public void ProgressBarShowsFilesTimeLeftAndBarAndRaisesCancel()
    {
        using (var progress = new ProgressBarForm(10, "Combining files"))
        {
            int cancels = 0;
            progress.OnCancelProcess += (s, e) => cancels++;
            progress.Show();
            // 3 of 10 files done in 30000 ms gives 10000 ms per file, and the 7 left make 70000
            // ms, or 1 min 10 sec.
            progress.UpdateProgressBar(3, 30000);
            Assert.Equal("Files completed: 3/10", progress.lbl_filesCompleted.Text);
            Assert.Equal("Estimated time remaining: 1 min 10 sec", progress.lbl_estimatedTimeRemaining.Text);
            Assert.Equal(3, progress.progressBar1.Value);
            Assert.Equal(10, progress.progressBar1.Maximum);
            progress.Controls.OfType<Button>().Single().PerformClick();
            Assert.Equal(1, cancels);
        }
    }

    /// <summary>
    /// Every switchable record shown, pins 1 to 4 named Lever, Door, Light, Tone and set to
    /// Rise, Rise, Fall, Both, and a 50 ms warning window.
    /// </summary>
    static EventDisplaySettings ReadTestSettings()
    {
        var ini = new List<string> { "[Settings]", "InformationRecord=True" };
        // Every record-type name gets a True key except ContinuationRecord, DinStatusRecord and
        // UnknownEventRecord.
        ini.AddRange(Enum.GetNames(typeof(LogRecordFormats)).Except(new[] { "ContinuationRecord", "DinStatusRecord", "UnknownEventRecord" }).Select(n => n + "=True"));
        string[] names = { "Lever", "Door", "Light", "Tone" }, edges = { "Rise", "Rise", "Fall", "Both" };
        // Sections [pin1] to [pin4] each give an event name and the edges to keep.
        for (int pin = 0; pin < 4; pin++) ini.AddRange(new[] { $"[pin{pin + 1}]", "EventName=" + names[pin], "RiseFall=" + edges[pin] });
        ini.AddRange(new[] { "[Admin]", "WarningTimeDifferenceMs=50" });
        string path = Path.Combine(TempDir(), "settings.ini");
        File.WriteAllLines(path, ini);
        var settings = new EventDisplaySettings();
        Assert.True(settings.ReadSettingsFromFile(path));
        return settings;
    }

    [Fact]
    public void FilterDinEventKeepsTheAllowedEdgesAndNamesThePins()
    {
        var settings = ReadTestSettings();
        // Pins 1 and 3 go high, pins 2 and 4 go low, as the logger writes it.
        string f = Path.Combine(TempDir(), "REC_0001.DF1");
        WriteNewFormat(f, 4096, Concat(NewRecord(LogRecordFormats.AliveRecord, 900, new byte[0]),
            NewRecord(LogRecordFormats.DinStatusRecord, 1000, Concat(BitConverter.GetBytes(0b0101u), BitConverter.GetBytes(0b1111u)))));
        Assert.Equal(0, DllInterfaceFunctions.LoadFiles(new[] { f }));
        // The record is longer than 100 characters, so it comes in pieces that are each filtered.
        var din = EventRecordSet.GetInstance.EventRecords.Where(r => r.EventTypeLogRecord == LogRecordFormats.DinStatusRecord).ToList();
        // Pin 1 rises and Lever keeps Rise, so it shows. Pin 2 falls but Door keeps only Rise, so
        // it is dropped. Pin 3 rises but Light keeps only Fall, so it is dropped. Pin 4 falls and
        // Tone keeps Both, so it shows.
        Assert.Equal(" Digital in rising edge on pin number 1. Event name: Lever; Digital in falling edge on pin number 4. Event name: Tone;",
            string.Concat(din.Select(r => settings.FilterDinEvent(r, false))));
        // With true, the first piece is returned as the raw port and event status words in hex.
        Assert.Equal("Digital input port status = 0x00000005; Digital input event status = 0x0000000f;", settings.FilterDinEvent(din[0], true));

        var pulse = new EventRecord { EventTypeLogRecord = LogRecordFormats.PulseIRecord, Details = "Digital in falling edge on pin number 3" };
        // Pin 3 falling matches Light's Fall setting, so the pin's name is appended.
        Assert.Equal("Digital in falling edge on pin number 3; Event name: Light;", settings.FilterDinEvent(pulse, false));
        pulse.Details = "Digital in falling edge on pin number 2";
        // Pin 2 falling is not allowed by Door's Rise setting, so the result is an empty string.
        Assert.Equal("", settings.FilterDinEvent(pulse, false));
    }

    static EventRecord Warning(double ms) =>
        new EventRecord { EventTypeLogRecord = LogRecordFormats.WarningRecord, EventType = "Warning", TimeMsFromMidnight = ms };

    [Fact]
    public void SetWarningsInfoRelabelsOnlyIsolatedWarnings()
    {
        var settings = ReadTestSettings();
        // With the 50 ms window, 1000 and 1030 are 30 ms apart and stay warnings, and 2000 is
        // isolated. 86399990 and 20 are 10 ms before and 20 ms after midnight, 30 ms apart.
        var records = new List<EventRecord> { Warning(1000), Warning(1030), Warning(2000), Warning(86399990), Warning(20) };
        settings.SetWarningsInfo(records);
        Assert.Equal(new[] { "Warning", "Warning", "Information", "Warning", "Warning" }, records.Select(r => r.EventType));
        // The warnings either side of midnight are compared across it, but keep their times.
        Assert.Equal(20, records[4].TimeMsFromMidnight);

        var single = new List<EventRecord> { Warning(5000) };
        // A lone warning has no neighbour within the window, so it becomes Information.
        settings.SetWarningsInfo(single);
        Assert.Equal("Information", single[0].EventType);

        var error = new List<EventRecord> { new EventRecord { EventTypeLogRecord = LogRecordFormats.ErrorRecord, EventType = "Error", Details = "Error type 1" } };
        // Only warning records are relabelled; an error record keeps its type.
        settings.SetWarningsInfo(error);
        Assert.Equal("Error", error[0].EventType);
    }
}
