/*
 * Tests that FileCompressor, DllInterfaceFunctions.CompressFiles, the MATLAB wrapper and the
 * EventsCompressor window combine the event blocks of .DF1 files into 16 MiB outputs with a
 * rebuilt header. Each test writes its inputs with EventFileWriter into its own temporary folder.
 * Each output's header bytes are checked, then the file is loaded back through
 * DllInterfaceFunctions and its records are compared by their detail text. Private window members
 * are reached by reflection, and a custom SynchronizationContext catches exceptions from an async
 * click handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Event_File_Reader_8_8;
using Xunit;
using static EventFileWriter;

/// <summary>
/// Combining the event data of .DF1 files into one EVNTnnn.DF1, without a person at the window.
/// </summary>
public class CompressingTests
{
    /// <summary>
    /// This matches NewFileConstants.BytesInFile, the size every output file is expected to have.
    /// </summary>
    const int SixteenMiB = 16 * 1024 * 1024;

    static string[] WriteInputs(string dir)
    {
        string f1 = Path.Combine(dir, "REC_0001.DF1"), f2 = Path.Combine(dir, "REC_0002.DF1");
        // f1 has two blocks. The first holds a new-file record (file index 1, one DataStreamer
        // AdcPeriod setting) followed by "first"; the second holds only "first, second block".
        WriteNewFormat(f1, 4096, Concat(NewFileRecord(1000, 1, Param(2, 0, 1250000)), NewRecord(LogRecordFormats.TextRecord, 1500, Text("first"))),
            NewRecord(LogRecordFormats.TextRecord, 1600, Text("first, second block")));
        WriteNewFormat(f2, 4096, Concat(NewFileRecord(2000, 2, Param(2, 0, 1250000)), NewRecord(LogRecordFormats.TextRecord, 2500, Text("second"))));
        return new[] { f1, f2 };
    }

    /// <summary>
    /// Checks the output's rebuilt header and loads it back; returns the details of its events.
    /// </summary>
    static List<string> CheckOutputAndLoad(string output)
    {
        byte[] bytes = File.ReadAllBytes(output);
        // The output is always a full 16 MiB, even though the inputs hold only a few short events.
        Assert.Equal(SixteenMiB, bytes.Length);
        Assert.Equal(FileCompressor.ConstId, BitConverter.ToInt64(bytes, 0));
        Assert.Equal(SixteenMiB, BitConverter.ToInt32(bytes, 12));
        // Offsets 24, 28 and 32 hold one partition starting at 108 and spanning the rest of the
        // file, the layout WriteNewFormat gives each block.
        Assert.Equal(new[] { 1, HeaderSize, SixteenMiB - HeaderSize }, new[] { 24, 28, 32 }.Select(i => BitConverter.ToInt32(bytes, i)));
        // The header bytes from 36 up to 108 must all be zero.
        Assert.All(bytes.Skip(36).Take(HeaderSize - 36), b => Assert.Equal(0, b));

        Assert.Equal(0, DllInterfaceFunctions.LoadFiles(new[] { output }));
        // The records are read after the file is deleted, so they come from the already loaded
        // set.
        File.Delete(output);
        // Index 5 is the last of the six record strings, the detail text.
        return AllRecords().Select(r => r[5]).ToList();
    }

    [Fact]
    public void CompressFilesWithoutUIWritesOneFileWithTheEventsOfAllInputs()
    {
        string dir = TempDir();
        string output = Path.Combine(dir, "EVNT000.DF1");
        // CompressFiles returns 0 as soon as the work starts. The wait that follows allows up to
        // 1000 polls of 20 ms.
        Assert.Equal(0, DllInterfaceFunctions.CompressFiles(WriteInputs(dir), output));
        WaitUntil(() => DllInterfaceFunctions.IsCompleted, 1000);
        var details = CheckOutputAndLoad(output);
        // The events come in input order: both blocks of f1, then f2.
        Assert.Equal(new[] { "first", "first, second block", "second" }, details.Where(d => !d.StartsWith("Date")));
        // The two Date entries match the two new-file records, one from each input.
        Assert.Equal(2, details.Count(d => d.StartsWith("Date")));

        // What fails before the work starts is returned at once.
        Assert.Equal(3, DllInterfaceFunctions.CompressFiles(new[] { Path.Combine(dir, "LOG.NLE") }, output));
        // An output named just "EVT" is refused with -1, the same code a cancelled run gives.
        Assert.Equal(-1, DllInterfaceFunctions.CompressFiles(WriteInputs(dir), Path.Combine(dir, "EVT")));
    }

    [Fact]
    public void MatlabCompressFilesRunsInTheBackgroundAndReportsEachFile()
    {
        string dir = TempDir();
        string output = Path.Combine(dir, "EVNT000.DF1");
        using (var matlab = new EFRMatlabFunctions())
        {
            var loaded = new List<int>();
            matlab.WriteFileLoaded += (s, e) => loaded.Add(e.number);
            Assert.Equal(0, matlab.CompressFiles(WriteInputs(dir), output));
            // File reports arrive through pumped window events, so the wait checks both the count
            // and the running flag.
            WaitUntil(() => !matlab.isTaskRunning && loaded.Count == 2, 1000);
            Assert.Equal(new[] { 1, 2 }, loaded);
            // This refused call must leave the finished output intact for the check that follows.
            Assert.Equal(3, matlab.CompressFiles(new[] { Path.Combine(dir, "LOG.NLE") }, output));
            Assert.Contains("second", CheckOutputAndLoad(output));

            // A compression that fails in the background still ends.
            Assert.Equal(0, matlab.CompressFiles(new[] { Path.Combine(dir, "REC_0009.DF1") }, output));
            // The call returned 0 even though the input does not exist, so the failure happens in
            // the background. The test only checks that isTaskRunning drops.
            WaitUntil(() => !matlab.isTaskRunning, 500);
        }
    }

    [Fact]
    public void FileWithoutIdAddsNothingAndEventLogStopsAtItsFirstEmptyBlock()
    {
        string dir = TempDir();
        string[] inputs = WriteInputs(dir);
        string noId = Path.Combine(dir, "REC_0003.DF1");
        // An all-zero file has no id at offset 0, so it contributes no events.
        File.WriteAllBytes(noId, new byte[8192]);
        byte[] before = NewRecord(LogRecordFormats.TextRecord, 500, Text("logged before"));
        byte[] after = NewRecord(LogRecordFormats.TextRecord, 3000, Text("after the gap"));
        string eventLog = Path.Combine(dir, "REC_Event000.DF1"), sameAsData = Path.Combine(dir, "REC_0004.DF1");
        WriteNewFormat(eventLog, 4096, before, new byte[0], after);
        // The same bytes under an _Event name and under a data name are treated differently. The
        // event log yields only "logged before", while REC_0004 yields all three events.
        WriteNewFormat(sameAsData, 4096, before, new byte[0], after);

        string output = Path.Combine(dir, "OUT_0000.DF1");
        // Called directly, ProcessFiles runs synchronously, and a null first argument works
        // without a progress window.
        Assert.Equal(0, new FileCompressor(new[] { inputs[0], noId, eventLog, sameAsData }, output).ProcessFiles(null, CancellationToken.None));
        var details = CheckOutputAndLoad(output);
        Assert.Equal(new[] { "first", "first, second block", "logged before", "logged before", "after the gap" }, details.Where(d => !d.StartsWith("Date")));
    }

    [Fact]
    public void DataPastOneOutputFileGoesOnInTheNextFileBesideIt()
    {
        // The current directory is saved because the output path below is relative to it.
        string dir = TempDir(), current = Directory.GetCurrentDirectory();
        Directory.CreateDirectory(Path.Combine(dir, "out"));
        // Each input holds one block of 9 MiB, so the second does not fit in the first output.
        string f1 = Path.Combine(dir, "REC_0001.DF1"), f2 = Path.Combine(dir, "REC_0002.DF1");
        WriteNewFormat(f1, 9 << 20, NewRecord(LogRecordFormats.TextRecord, 1000, Text("first")));
        WriteNewFormat(f2, 9 << 20, NewRecord(LogRecordFormats.TextRecord, 2000, Text("second")));
        // The relative output "out/OUT_0000.DF1" resolves inside dir. The finally block restores
        // the directory so that later tests are unaffected.
        Directory.SetCurrentDirectory(dir);
        try { Assert.Equal(0, new FileCompressor(new[] { f1, f2 }, Path.Combine("out", "OUT_0000.DF1")).ProcessFiles(null, CancellationToken.None)); }
        finally { Directory.SetCurrentDirectory(current); }
        Assert.Equal(SixteenMiB, new FileInfo(Path.Combine(dir, "out", "OUT_0000.DF1")).Length);
        // The overflow file takes the next number, 0000 to 0001, in the same folder.
        Assert.Equal(SixteenMiB, new FileInfo(Path.Combine(dir, "out", "OUT_0001.DF1")).Length);
    }

    /// <summary>
    /// Runs what a window's async handler posts back at once, keeping an exception it throws.
    /// </summary>
    class CatchingContext : SynchronizationContext
    {
        public Exception Caught;
        /// <summary>
        /// Post runs the callback at once on the calling thread. An exception from the handler's
        /// continuation is therefore stored instead of being lost or crashing the run.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state) { try { d(state); } catch (Exception e) { Caught = e; } }
    }

    [Fact]
    public void CombineWithFilesButNoSaveFolderDoesNothing()
    {
        using (var compressor = new EventsCompressor())
        {
            // Input files are set but no save folder is chosen, the state the test name describes.
            typeof(EventsCompressor).GetProperty("FilesToProcess", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(compressor, WriteInputs(TempDir()).ToList());
            var context = new CatchingContext();
            SynchronizationContext previous = SynchronizationContext.Current;
            // The context must be current during the click so that the async handler posts through
            // it. It is restored in finally to keep it from leaking into other tests.
            SynchronizationContext.SetSynchronizationContext(context);
            try { typeof(EventsCompressor).GetMethod("btn_CombineFiles_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(compressor, new object[] { null, EventArgs.Empty }); }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
            // No exception means the click ended without writing or failing.
            Assert.Null(context.Caught);
        }
    }

    [Fact]
    public void CancellingStopsWithMinusOneAndWritesNothing()
    {
        string dir = TempDir();
        string output = Path.Combine(dir, "EVNT000.DF1");
        // A token created already cancelled makes ProcessFiles return -1 before any output file is
        // created.
        Assert.Equal(-1, new FileCompressor(WriteInputs(dir), output).ProcessFiles(null, new CancellationToken(true)));
        Assert.False(File.Exists(output));
    }

    [Fact]
    public void SaveFileNameIsTheFirstFreeEvntNumberInTheFolder()
    {
        string dir = TempDir();
        File.WriteAllText(Path.Combine(dir, "EVNT000.DF1"), "");
        File.WriteAllText(Path.Combine(dir, "EVNT001.DF1"), "");
        // Names 000, 001 and 003 are taken, so the first free number is 002, not 004.
        File.WriteAllText(Path.Combine(dir, "EVNT003.DF1"), "");
        using (var compressor = new EventsCompressor())
        {
            // Slot 1 receives the method's out parameter once Invoke returns.
            var args = new object[] { dir, null };
            bool found = (bool)typeof(EventsCompressor).GetMethod("SetSaveFileName", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(compressor, args);
            Assert.True(found);
            Assert.Equal(Path.Combine(dir, "EVNT002.DF1"), args[1]);
        }
    }
}
