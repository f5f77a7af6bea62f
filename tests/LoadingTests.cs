/*
 * Tests load event files written by EventFileWriter through two interfaces: the static
 * DllInterfaceFunctions and an EFRMatlabFunctions object. They then read back the parsed rows,
 * each with six columns: number, type, clock time, milliseconds, source and details. Both
 * interfaces hold the loaded data as shared state. Each test therefore loads before it asks for
 * rows, header text or header values, and a later load replaces what an earlier one left.
 * WriteNewSet and WriteNle build the two file formats that several tests reuse. The Matlab tests
 * call Initialize before each load and poll IsTaskFinished when a load runs in the background.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Event_File_Reader_8_8;
using Xunit;
using static EventFileWriter;

/// <summary>
/// Loading event files through the two host interfaces, on files EventFileWriter makes.
/// </summary>
public class LoadingTests
{
    /// <summary>
    /// Parameter entries shared by both data files of WriteNewSet. The 300 in Param(2, 16, 300) and
    /// the 195 in Param(2, 1, 195) come back among the header values as 300 and 0.195.
    /// </summary>
    static readonly byte[][] NewSettings = { Param(2, 0, 1250000), Param(2, 1, 195), Param(2, 16, 300) };

    static string[] WriteNewSet(string dir)
    {
        // One event log and two data files with the same REC_ prefix and consecutive numbers 0001
        // and 0002. InvalidCollectionsAreRejected shows that a set must have this to be accepted.
        string log = Path.Combine(dir, "REC_Event000.DF1"), f1 = Path.Combine(dir, "REC_0001.DF1"), f2 = Path.Combine(dir, "REC_0002.DF1");
        // The startup record carries a 32-byte zero payload, which comes back as a Startup row
        // followed by one continuation row.
        WriteNewFormat(log, 4096, NewRecord(LogRecordFormats.StartupRecord, 500, new byte[32]));
        WriteNewFormat(f1, 4096, Concat(NewFileRecord(1000, 1, NewSettings), NewRecord(LogRecordFormats.TextRecord, 1500, Text("in file one"))));
        WriteNewFormat(f2, 4096, Concat(NewFileRecord(2000, 2, NewSettings), NewRecord(LogRecordFormats.TextRecord, 2500, Text("in file two"))));
        // The paths are returned out of order, so the loading tests show that the reader itself
        // puts the event log first and the data files after it in number order.
        return new[] { f2, log, f1 };
    }

    /// <summary>
    /// Writes one old-format log whose parameter block yields both the header text and the (code,
    /// value) pairs that the header tests check.
    /// </summary>
    static string WriteNle(string dir)
    {
        string nle = Path.Combine(dir, "LOG.NLE");
        // Logger times are written as 16 times the millisecond value, so 16 * 1000 reads back as
        // 1000 ms and 00:00:01:000.
        WriteOldFormat(nle, new[] { Param(0, 0, (uint)DeviceIdConstant.Bat), Param(0, 1, 1000), Param(2, 0, 1250000), Param(2, 1, 195), Param(8, 0, 50), Param(1, 0, 1000000), Param(1, 1, 1000000) },
            OldRecord(LogRecordFormats.NewFileRecord, 16 * 1000, 7),
            OldRecord(LogRecordFormats.ModeChangeRecord, 16 * 1100, 0x0000, 0x0001),
            OldRecord(LogRecordFormats.ModeChangeRecord, 16 * 1200, 0x0001, 0x0201),
            OldRecord(LogRecordFormats.StimulusRecord, 16 * 1300, 0x0531, 0x0004000300020001UL),
            OldRecord(LogRecordFormats.PulseIRecord, 0xFFFFFFFF, 0x0001, (ulong)(1234.5 * 600000)),
            OldRecord(LogRecordFormats.TextRecord, 0x5265C000 + 16 * 1500, 0, 0x6F6C6C6568UL),
            OldRecord(LogRecordFormats.ModeChangeRecord, 16 * 3661005, 0x0201, 0x0001));
        return nle;
    }

    [Fact]
    public void SingleNewFormatFileLoadsThroughTheDllInterface()
    {
        string f = Path.Combine(TempDir(), "REC_0001.DF1");
        WriteNewFormat(f, 4096, Concat(NewFileRecord(1000, 1, Param(2, 0, 1250000)),
            NewRecord(LogRecordFormats.PulseIRecord, 1600, new byte[] { 1, 0 }), NewRecord(LogRecordFormats.ModeChangeRecord, 1700, new byte[] { 0, 0, 1, 2 })));
        // LoadFiles returns 0 on success. The other codes tested here are 3 for an invalid
        // collection, 7 for a record index out of range, 8 for a rejected delimiter and 9 for a
        // wrong buffer size.
        Assert.Equal(0, DllInterfaceFunctions.LoadFiles(new[] { f }));
        string header = null;
        Assert.Equal(0, DllInterfaceFunctions.GetHeader(ref header));
        Assert.True(string.IsNullOrEmpty(header)); // the new format keeps no header text
        var records = AllRecords();
        Assert.Equal(3, records.Count);
        // New-format rows are numbered from 1, while the old-format log in
        // OldFormatLogLoadsWithItsTimesAndTexts starts at 0.
        Assert.Equal(new[] { "1", "File started", "00:00:01:000", "1000", "Logger" }, records[0].Take(5));
        Assert.StartsWith("Date = 15/03/2021; File index = 001; Number of channels = 16; Sampling Period = 20us;", records[0][5]);
        Assert.Equal(new[] { "2", "Digital in", "00:00:01:600", "1600", "Transceiver", "Digital in rising edge on pin number 2" }, records[1]);
        Assert.Equal("Entered monitor mode and started recording", records[2][5]);
    }

    [Fact]
    public void NewFormatSetLoadsEventLogThenDataFilesAndReportsEachFile()
    {
        var loaded = new List<int>();
        // Collects the file number reported for each loaded file. The handler is removed in the
        // finally block so that a failing load does not leave it attached to the static event for
        // later tests.
        EventHandler<FileLoadedEventArgs> handler = (s, e) => loaded.Add(e.number);
        DllInterfaceFunctions.WriteFileLoaded += handler;
        string[] set = WriteNewSet(TempDir());
        try { Assert.Equal(0, DllInterfaceFunctions.LoadFiles(set)); }
        finally { DllInterfaceFunctions.WriteFileLoaded -= handler; }
        // Files are reported as 1, 2, 3 in loading order, whatever order the paths were passed in.
        Assert.Equal(new[] { 1, 2, 3 }, loaded);
        var records = AllRecords();
        Assert.Equal(new[] { "Startup", "...Continued", "File started", "...Continued", "Free text", "File started", "...Continued", "Free text" }, records.Select(r => r[1]));
        // A continuation row takes its parent's number with a .1 suffix and does not advance the
        // count, so eight rows carry only five whole numbers.
        Assert.Equal(new[] { "1", "1.1", "2", "2.1", "3", "4", "4.1", "5" }, records.Select(r => r[0]));
        Assert.Equal("in file one", records[4][5]);
        Assert.Equal("in file two", records[7][5]);

        // Two event logs alone leave no data files to check against each other.
        string otherLog = Path.Combine(TempDir(), "REC_Event000.DF1");
        // The copy is a second event log with the same file name in another directory.
        File.Copy(set[1], otherLog);
        Assert.Equal(0, DllInterfaceFunctions.LoadFiles(new[] { set[1], otherLog }));
        Assert.Equal("Startup", Record(0)[1]);
    }

    [Fact]
    public void OldFormatLogLoadsWithItsTimesAndTexts()
    {
        Assert.Equal(0, DllInterfaceFunctions.LoadFiles(new[] { WriteNle(TempDir()) }));
        string header = null;
        DllInterfaceFunctions.GetHeader(ref header);
        // The old format's header text is built from the parameter block and is matched exactly,
        // including the trailing "; ".
        Assert.Equal("General information (when this file was initialized): Firmware Version = 1; Sampling Period = 20us; ADC Resolution = 0.195uV; Altimeter frequency = 50; ", header);
        var records = AllRecords();
        // The file start record's argument 7 is shown as the three-digit file index 007.
        Assert.Equal(new[] { "0", "File started", "00:00:01:000", "1000", "Logger", "File index: 007" }, records[0]);
        Assert.Equal("Entered monitor mode", records[1][5]);
        Assert.Equal("Started recording", records[2][5]);
        Assert.Equal("Stimulus:{Electrode1 = 1; Electrode2 = 3; Phase Width = 1us; Pulse Period = 2us; Amplitude1 = 3uA; Amplitude2 = 4uA; Pulse Count = 5}", records[3][5]);
        // The transceiver marks its own time with 0xFFFFFFFF and sends it in the payload.
        Assert.Equal(new[] { "Digital in", "", "1234.5", "Transceiver" }, records[4].Skip(1).Take(4));
        // Logger times count 1/16 ms and wrap at midnight.
        Assert.Equal(new[] { "Free text", "00:00:01:500", "1500", "Logger", "hello" }, records[5].Skip(1));
        // 3661005 ms is 1 h, 1 min, 1 s and 5 ms, which shows as 01:01:01:005.
        Assert.Equal(new[] { "01:01:01:005", "3661005" }, records[6].Skip(2).Take(2));
        Assert.Equal("Stopped recording", records[6][5]);
    }

    [Fact]
    public void OldFormatLogWithoutAFileStartLoads()
    {
        string nle = Path.Combine(TempDir(), "LOG.NLE");
        // The log has a parameter block but no file start record, so the alive record becomes row
        // 0 and the orphan continuation becomes row 1.
        WriteOldFormat(nle, new[] { Param(0, 1, 1000) }, OldRecord(LogRecordFormats.AliveRecord, 16 * 1000, 0),
            OldRecord(LogRecordFormats.ContinuationRecord, 16 * 1100, 0, 0x6F6C6C6568UL));
        Assert.Equal(0, DllInterfaceFunctions.LoadFiles(new[] { nle }));
        Assert.Equal("System running", Record(0)[1]);
        // A continuation with no text record before it is kept as it is.
        Assert.Equal("Continuation record", Record(1)[1]);
        Assert.StartsWith("hello", Record(1)[5]);
    }

    /// <summary>
    /// Reads the header values as a host on a machine with a comma decimal separator does.
    /// </summary>
    static float[] FileEventValuesInGerman()
    {
        // Twenty slots hold all the pairs tested here. Each list ends with a 0 after its last
        // pair.
        var values = new float[20];
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        // Under de-DE the comma is the decimal separator, so 0.195 only comes back right if
        // reading the values does not depend on the thread culture. The finally block restores the
        // culture so that other tests are unaffected.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try { Assert.Equal(0, DllInterfaceFunctions.GetFileEventValues(ref values)); }
        finally { Thread.CurrentThread.CurrentCulture = culture; }
        return values;
    }

    [Fact]
    public void HeaderValuesComeBackAsCodeValuePairsForBothFormats()
    {
        DllInterfaceFunctions.LoadFiles(WriteNewSet(TempDir()));
        Assert.Equal(new float[] { 0, 1, 16, 20, 0.195f, 300, 0 }, FileEventValuesInGerman().Take(7));

        DllInterfaceFunctions.LoadFiles(new[] { WriteNle(TempDir()) });
        // For the old log the pairs are (1, 7), (3, 20) and (4, 0.195), followed by 0. The 7 is
        // the file index of its file start record, and 20 and 0.195 match the sampling period and
        // resolution in its header text.
        Assert.Equal(new float[] { 1, 7, 3, 20, 4, 0.195f, 0 }, FileEventValuesInGerman().Take(7));
    }

    [Fact]
    public void InvalidCollectionsAreRejected()
    {
        string dir = TempDir();
        // Each file holds only a file start record, so any rejection comes from the names alone.
        foreach (string name in new[] { "AAA_0001.DF1", "BBB_0002.DF1", "AAA_0003.DF1" })
            WriteNewFormat(Path.Combine(dir, name), 4096, NewFileRecord(1000, 1));
        // Prefixes differ although the numbers follow on.
        Assert.Equal(3, DllInterfaceFunctions.LoadFiles(new[] { Path.Combine(dir, "AAA_0001.DF1"), Path.Combine(dir, "BBB_0002.DF1") }));
        // Same prefix, but a gap in the numbering.
        Assert.Equal(3, DllInterfaceFunctions.LoadFiles(new[] { Path.Combine(dir, "AAA_0001.DF1"), Path.Combine(dir, "AAA_0003.DF1") }));
        // A name that is not one of the written event files is rejected with the same code 3.
        Assert.Equal(3, DllInterfaceFunctions.LoadFiles(new[] { Path.Combine(dir, "notes.txt") }));
        Assert.StartsWith("Error: The file collection you have requested was invalid.", DllInterfaceFunctions.GetErrorAsString(3));
    }

    [Fact]
    public void RecordRequestsAndDelimiterAreChecked()
    {
        DllInterfaceFunctions.LoadFiles(new[] { WriteNle(TempDir()) });
        int n = 0;
        DllInterfaceFunctions.GetNumberOfRecords(ref n);
        // Valid indexes run from 0 to n - 1, and both -1 and n return 7.
        Assert.Equal(7, DllInterfaceFunctions.GetIndexedRecord(-1, new string[6]));
        Assert.Equal(7, DllInterfaceFunctions.GetIndexedRecord(n, new string[6]));
        // The buffer takes one slot per column, six in all, and a five-slot buffer returns 9.
        Assert.Equal(9, DllInterfaceFunctions.GetIndexedRecord(0, new string[5]));
        Assert.Equal(8, DllInterfaceFunctions.ModifyDecimalDelimiter(2));
        // Code 2 is rejected with 8 and code 0 is accepted.
        Assert.Equal(0, DllInterfaceFunctions.ModifyDecimalDelimiter(0));
        Assert.Equal("Error: The input buffer size was incorrect.", DllInterfaceFunctions.GetErrorAsString(9));
    }

    [Fact]
    public void LongRecordIsSplitIntoNumberedContinuations()
    {
        string f = Path.Combine(TempDir(), "REC_0001.DF1");
        // Each "comment part number i;" is 22 characters, so nine of them give 198, and the
        // closing part adds 17, for 215 in total.
        string text = string.Concat(Enumerable.Range(1, 9).Select(i => $"comment part number {i};")) + " Pulse Count = 5}";
        // The leading alive record makes the text record row 2.
        WriteNewFormat(f, 4096, Concat(NewRecord(LogRecordFormats.AliveRecord, 900, new byte[0]), NewRecord(LogRecordFormats.TextRecord, 1000, Text(text))));
        DllInterfaceFunctions.LoadFiles(new[] { f });
        var records = AllRecords();
        // No row may exceed 101 characters, so the 215 characters need at least three rows: the
        // text record plus continuations 2.1 and 2.2.
        Assert.Equal(new[] { "1", "2", "2.1", "2.2" }, records.Select(r => r[0]));
        Assert.Equal(new[] { "System running", "Free text", "...Continued", "...Continued" }, records.Select(r => r[1]));
        Assert.Equal(text, string.Concat(records.Skip(1).Select(r => r[5])));
        Assert.All(records.Skip(1), r => Assert.True(r[5].Length <= 101));

        // A continuation joins the text record before the one in between, and the joined text,
        // now too long, is split where that text record stood.
        string first = "comment part number 1; comment part number 2; comment part number 3; ", second = "comment part number 4; comment part number 5;";
        WriteNewFormat(f, 4096, Concat(NewRecord(LogRecordFormats.TextRecord, 1000, Text(first)), NewRecord(LogRecordFormats.AliveRecord, 1100, new byte[0]),
            NewRecord(LogRecordFormats.ContinuationRecord, 1000, Text(second))));
        DllInterfaceFunctions.LoadFiles(new[] { f });
        records = AllRecords();
        // first is 69 characters and second is 45, which join to 114, over the 101 limit. They
        // therefore come back as one Free text row and one continuation, both ahead of the alive
        // record that was written between them.
        Assert.Equal(new[] { "Free text", "...Continued", "System running" }, records.Select(r => r[1]));
        Assert.Equal(first + second, records[0][5] + records[1][5]);
    }

    /// <summary>
    /// The two payloads are the ones the tests read back as Started recording and Stopped
    /// recording.
    /// </summary>
    static byte[] Recording(double ms, bool started) =>
        NewRecord(LogRecordFormats.ModeChangeRecord, ms, started ? new byte[] { 1, 0, 1, 2 } : new byte[] { 1, 2, 1, 0 });

    [Fact]
    public void SetWhoseLastFileEndsInRecordingParametersLoads()
    {
        string[] set = WriteNewSet(TempDir());
        // set[0] is the second data file. It is rewritten so that it ends in a recording
        // parameters record right after a recording start with the same time.
        WriteNewFormat(set[0], 4096, Concat(NewFileRecord(2000, 2, NewSettings), Recording(2100, true),
            NewRecord(LogRecordFormats.RecordingParamsRecord, 2100, Concat(Param(2, 0, 1250000), Param(255, 255, uint.MaxValue)))));
        Assert.Equal(0, DllInterfaceFunctions.LoadFiles(set));
        var records = AllRecords();
        int parameters = records.FindIndex(r => r[1] == "Recording parameters");
        // Only the Param(2, 0, ...) entry produces text. The Param(255, 255, uint.MaxValue) entry
        // adds nothing to the details.
        Assert.Equal(new[] { "Started recording", "Sampling Period = 20us; " }, new[] { records[parameters - 1][5], records[parameters][5] });
    }

    [Fact]
    public void RepeatedRecordingStartsAndStopsAreKeptOnceInTimeOrder()
    {
        // The event log and both data files each hold the same start of recording, and the
        // event log and the first data file the same stop.
        string dir = TempDir();
        string log = Path.Combine(dir, "REC_Event000.DF1"), f1 = Path.Combine(dir, "REC_0001.DF1"), f2 = Path.Combine(dir, "REC_0002.DF1");
        // The start at 1200 is written three times across the files and the stop at 1300 twice,
        // but each is expected only once.
        WriteNewFormat(log, 4096, Concat(NewRecord(LogRecordFormats.StartupRecord, 500, new byte[32]), Recording(1200, true), Recording(1300, false)));
        WriteNewFormat(f1, 4096, Concat(NewFileRecord(1000, 1), Recording(1200, true), Recording(1300, false), NewRecord(LogRecordFormats.TextRecord, 1500, Text("in file one"))));
        WriteNewFormat(f2, 4096, Concat(NewFileRecord(2000, 2), Recording(1200, true)));
        Assert.Equal(0, DllInterfaceFunctions.LoadFiles(new[] { log, f1, f2 }));
        // Continuation rows are dropped so that only primary rows are compared. Mode change and
        // free text rows are compared by their details column.
        var records = AllRecords().Where(r => r[1] != "...Continued").ToList();
        Assert.Equal(new[] { "Startup", "Started recording", "File started", "Stopped recording", "in file one", "File started" },
            records.Select(r => r[1] == "Mode change" || r[1] == "Free text" ? r[5] : r[1]));
    }

    [Fact]
    public void FileThatCannotBeReadAddsNoEvents()
    {
        string[] set = WriteNewSet(TempDir());
        // set[0], the second data file, no longer exists when the events are extracted.
        File.Delete(set[0]);
        // Calls the EventRecordSet singleton directly, with the first data file ahead of the
        // missing one.
        var error = EventRecordSet.GetInstance.ExtractEvents(new List<string> { set[2], set[0] }, ProgramRunType.Dll, new ErrorCodeClass());
        Assert.Equal(ErrorStatus.InputFileNotFound, error.ErrorStatus);
        // The first file's text appears exactly once: events read before the failure stay, and the
        // missing file adds none.
        Assert.Single(EventRecordSet.GetInstance.EventRecords, r => r.Details == "in file one");
    }

    [Fact]
    public void MatlabInterfaceLoadsASetInTheBackgroundAndAnOldLog()
    {
        using (var matlab = new EFRMatlabFunctions())
        {
            var loaded = new List<int>();
            matlab.WriteFileLoaded += (s, e) => loaded.Add(e.number);
            matlab.Initialize();
            // A return of 0 means the background load has started. Rows are read only after the
            // wait below.
            Assert.Equal(0, matlab.LoadFiles(WriteNewSet(TempDir())));
            // Waits for both the finished flag and all three file reports, since the reports are
            // counted separately.
            WaitUntil(() => matlab.IsTaskFinished() == 1 && loaded.Count == 3, 500);
            Assert.Equal(new[] { 1, 2, 3 }, loaded);
            // Eight rows, the same count as the DLL load of this set.
            Assert.Equal(8, matlab.GetNumberOfRecords());
            Assert.Equal(new[] { "3", "Free text", "00:00:01:500", "1500", "Logger", "in file one" }, matlab.GetIndexedRecord(4));
            // Pairs use codes 1 to 5 and end with 0.
            Assert.Equal(new float[] { 1, 1, 2, 16, 3, 20, 4, 0.195f, 5, 300, 0 }, matlab.GetFileEventValues().Take(11));
            Assert.True(string.IsNullOrEmpty(matlab.GetHeader()));

            matlab.Initialize();
            Assert.Equal(0, matlab.LoadFiles(new[] { WriteNle(TempDir()) }));
            // The old log is already finished when LoadFiles returns, so no wait is needed.
            Assert.Equal(1, matlab.IsTaskFinished());
            Assert.StartsWith("General information", matlab.GetHeader());
            Assert.Equal(new float[] { 1, 7, 3, 20, 4, 0.195f, 0 }, matlab.GetFileEventValues().Take(7));
            Assert.Equal("Stopped recording", matlab.GetIndexedRecord(6)[5]);
            // An index past the end throws here, whereas the DLL interface returns 7.
            Assert.Throws<ArgumentOutOfRangeException>(() => matlab.GetIndexedRecord(7));
        }
    }

    [Fact]
    public void MatlabBackgroundLoadThatFailsEndsWithoutFinishing()
    {
        using (var matlab = new EFRMatlabFunctions())
        {
            string[] set = WriteNewSet(TempDir());
            // Emptying the second data file makes the background load fail.
            File.WriteAllBytes(set[0], new byte[0]);
            matlab.Initialize();
            // LoadFiles still returns 0, so the failure shows only in the task state.
            Assert.Equal(0, matlab.LoadFiles(set));
            WaitUntil(() => !matlab.isTaskRunning, 500);
            Assert.Equal(0, matlab.IsTaskFinished());
        }
    }

    [Fact]
    public void MatlabInterfaceLoadsASingleFileAndChecksItsArguments()
    {
        using (var matlab = new EFRMatlabFunctions())
        {
            string f = Path.Combine(TempDir(), "REC_0001.DF1");
            // Firmware version 2 and channel 3 enabled are names the (code, value) pairs leave out.
            WriteNewFormat(f, 4096, Concat(NewFileRecord(1000, 4, Param(0, 1, 2000), Param(7, 3, 3), Param(2, 0, 1250000)), NewRecord(LogRecordFormats.AliveRecord, 1500, new byte[0])));
            matlab.Initialize();
            Assert.Equal(0, matlab.LoadFiles(new[] { f }));
            Assert.Equal(1, matlab.IsTaskFinished());
            // The file start details run over its first row and a continuation, so the two are
            // joined before the search.
            Assert.Contains("; Firmware Version = 2; Channel 3 = Enabled; ", string.Concat(matlab.GetIndexedRecord(0)[5], matlab.GetIndexedRecord(1)[5]));
            // The alive record is the third row but is numbered 2, because the continuation does
            // not advance numbering.
            Assert.Equal(new[] { "2", "System running", "00:00:01:500", "1500", "Logger", "" }, matlab.GetIndexedRecord(2));
            Assert.Equal(new float[] { 1, 4, 2, 16, 3, 20, 0 }, matlab.GetFileEventValues().Take(7));
            // Delimiter code 2 throws here instead of returning 8 as in the DLL interface.
            Assert.Throws<Exception>(() => matlab.ModifyDecimalDelimiter(2));
            Assert.Equal("Executed successfully.", matlab.GetErrorAsString(0));
            // A path with a .txt extension is rejected with code 3.
            Assert.Equal(3, matlab.LoadFiles(new[] { Path.ChangeExtension(f, ".txt") }));
        }
    }
}
