/*
 * A console entry point whose first argument picks one host scenario, with the remaining arguments
 * giving input files, an output path or recording prefixes. The DLL scenarios call static
 * functions and poll DllInterfaceFunctions.IsCompleted. The MATLAB scenarios use a disposable
 * instance, subscribe to WriteFileLoaded before starting work, and poll isTaskRunning. The dialog
 * scenarios run WinForms windows on the STA main thread. Scenarios that call the library return
 * its nonzero error code as the process exit code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Event_File_Reader_8_8;
using NeuralFileExplorerv2_5;

/// <summary>
/// Does what the host programs do with the library: the acquisition program through the static
/// DllInterfaceFunctions, MATLAB through EFRMatlabFunctions, and other code through the dialogs.
/// </summary>
static class HostExample
{
    /// <summary>
    /// WinForms dialogs and Application.Run need a single-threaded apartment on the main thread.
    /// </summary>
    [STAThread]
    static int Main(string[] args)
    {
        // The scenario name is dropped here, so each case receives only its own arguments.
        string[] rest = args.Skip(1).ToArray();
        switch (args.FirstOrDefault())
        {
            case "load": return Load(rest);
            // For both compress cases, rest[0] is the output path and the input files follow it.
            case "compress": return Compress(rest[0], rest.Skip(1).ToArray(), false);
            case "compress-ui": return Compress(rest[0], rest.Skip(1).ToArray(), true);
            case "matlab-load": return MatlabLoad(rest);
            case "matlab-compress": return MatlabCompress(rest[0], rest.Skip(1).ToArray());
            case "choose": return Choose(rest);
            // N is the number of simulated files the progress bar counts through.
            case "progress": return Progress(int.Parse(rest[0]));
            default:
                Console.WriteLine("usage: load FILE... | compress OUT FILE... | compress-ui OUT FILE... | matlab-load FILE... | matlab-compress OUT FILE... | choose PREFIX... | progress N");
                return 1;
        }
    }

    /// <summary>
    /// Waits for a background task; a host with windows keeps pumping their events meanwhile.
    /// </summary>
    static void WaitUntil(Func<bool> done, bool pumpEvents = true)
    {
        // Each 20 ms sleep keeps the loop from spinning the CPU. The final DoEvents handles
        // messages posted just before the task finished, such as a last file report.
        while (!done()) { if (pumpEvents) Application.DoEvents(); Thread.Sleep(20); }
        if (pumpEvents) Application.DoEvents();
    }

    static void PrintPairs(IEnumerable<(int code, float value)> pairs)
    {
        // Pairs whose code or value is zero are dropped. This hides code 0 and the unused tail of
        // the 100-slot buffer, which reads as zero pairs.
        foreach (var pair in pairs.Where(p => p.code != 0 && p.value != 0))
            Console.WriteLine($"Value {pair.code}: {pair.value}");
    }

    /// <summary>
    /// Element 2i is read as the code and 2i+1 as its value, and an odd last element is ignored.
    /// For example, [1, 5, 2, 16] yields (1, 5) and (2, 16).
    /// </summary>
    static IEnumerable<(int code, float value)> PackedPairs(float[] values) =>
        Enumerable.Range(0, values.Length / 2).Select(i => ((int)values[2 * i], values[2 * i + 1]));

    static void ReportOutput(string output)
    {
        Console.WriteLine(File.Exists(output) ? $"Output file {output}: {new FileInfo(output).Length} bytes" : "Nothing written");
    }

    static int Load(string[] files)
    {
        // A nonzero result means nothing usable was loaded, so the header and records are not
        // read.
        int error = DllInterfaceFunctions.LoadFiles(files);
        if (error != 0)
        {
            Console.WriteLine(DllInterfaceFunctions.GetErrorAsString(error));
            return error;
        }
        string header = null;
        DllInterfaceFunctions.GetHeader(ref header);
        Console.WriteLine("Header: " + header);
        int count = 0;
        DllInterfaceFunctions.GetNumberOfRecords(ref count);
        Console.WriteLine("Records: " + count);
        // The same six-slot array is filled in place by every GetIndexedRecord call. Each row must
        // be printed before the next call overwrites it.
        var record = new string[6];
        for (int i = 0; i < count; i++)
        {
            DllInterfaceFunctions.GetIndexedRecord(i, record);
            Console.WriteLine(string.Join(" | ", record));
        }
        // Slots not filled by GetFileEventValues stay 0 and are later skipped by PrintPairs.
        var values = new float[100];
        DllInterfaceFunctions.GetFileEventValues(ref values);
        // The old format packs (code, value) pairs; the new format puts each value at its code.
        bool oldFormat = Path.GetExtension(files[0]).Equals(".NLE", StringComparison.OrdinalIgnoreCase);
        // In the new format the array position is the code, so values[2] = 16 prints "Value 2:
        // 16".
        PrintPairs(oldFormat ? PackedPairs(values) : values.Select((value, code) => (code, value)));
        return 0;
    }

    static int Compress(string output, string[] files, bool showUI)
    {
        // Only failures found before the background work starts come back here. Success means the
        // work has begun, not finished.
        int error = DllInterfaceFunctions.CompressFiles(files, output, null, showUI);
        if (error != 0)
        {
            Console.WriteLine(DllInterfaceFunctions.GetErrorAsString(error));
            return error;
        }
        // Events are pumped only when a window is shown; a console-only run just sleeps between
        // polls.
        WaitUntil(() => DllInterfaceFunctions.IsCompleted, showUI);
        ReportOutput(output);
        return 0;
    }

    static int MatlabLoad(string[] files)
    {
        using (var matlab = new EFRMatlabFunctions())
        {
            // The handler is attached before LoadFiles so that no per-file report is missed.
            matlab.WriteFileLoaded += (sender, e) => Console.WriteLine("File " + e.number + " loaded");
            // Initialize runs before LoadFiles in this scenario; the compress scenario below
            // starts without it.
            matlab.Initialize();
            int error = matlab.LoadFiles(files);
            if (error != 0)
            {
                Console.WriteLine(matlab.GetErrorAsString(error));
                return error;
            }
            // A background load ends with isTaskRunning false; it failed if it did not finish.
            WaitUntil(() => !matlab.isTaskRunning);
            if (matlab.IsTaskFinished() != 1)
            {
                Console.WriteLine("The load did not finish.");
                return 1;
            }
            Console.WriteLine("Header: " + matlab.GetHeader());
            int count = matlab.GetNumberOfRecords();
            Console.WriteLine("Records: " + count);
            for (int i = 0; i < count; i++)
                Console.WriteLine(string.Join(" | ", matlab.GetIndexedRecord(i)));
            float[] values = matlab.GetFileEventValues();
            // Unlike the DLL scenario, MATLAB values are always read as packed pairs, whatever the
            // file extension.
            PrintPairs(PackedPairs(values));
        }
        return 0;
    }

    static int MatlabCompress(string output, string[] files)
    {
        using (var matlab = new EFRMatlabFunctions())
        {
            matlab.WriteFileLoaded += (sender, e) => Console.WriteLine("File " + e.number + " loaded");
            int error = matlab.CompressFiles(files, output);
            if (error != 0)
            {
                Console.WriteLine(matlab.GetErrorAsString(error));
                return error;
            }
            // The wait stays inside the using block, so the instance is not disposed while its
            // background task still runs.
            WaitUntil(() => !matlab.isTaskRunning);
        }
        ReportOutput(output);
        return 0;
    }

    static int Choose(string[] prefixes)
    {
        var dialog = new ChooseRecordingSet(prefixes.ToList());
        dialog.ChooseRecording += (sender, e) =>
        {
            Console.WriteLine("Chosen: " + e.SelectedPrefix);
            // Closing the dialog from the handler ends Application.Run. Without it, the window
            // stays open after a choice.
            dialog.Close();
        };
        Application.Run(dialog);
        return 0;
    }

    static int Progress(int files)
    {
        var progress = new ProgressBarForm(files, "Checking checksums");
        progress.Show();
        var watch = Stopwatch.StartNew();
        for (int done = 1; done <= files; done++)
        {
            Thread.Sleep(300);
            // No message loop runs here, so DoEvents lets the form repaint between updates.
            Application.DoEvents();
            // For example, 3 files done after 30000 ms gives 10000 ms per file, and the 7 files
            // left give 70000 ms, shown as 1 min 10 sec.
            progress.UpdateProgressBar(done, watch.ElapsedMilliseconds);
            Console.WriteLine($"Files completed: {done}/{files}");
        }
        return 0;
    }
}
