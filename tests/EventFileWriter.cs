using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Event_File_Reader_8_8;
using Xunit;

/// <summary>
/// Writes small event files in the layouts NewFileParser, OldFileParser and FileCompressor read,
/// and waits for and reads back what the hosts load.
/// </summary>
static class EventFileWriter
{
    /// <summary>
    /// Pumps window events (background hosts report through them) until done, 20 ms a try.
    /// </summary>
    public static void WaitUntil(Func<bool> done, int tries)
    {
        for (int i = 0; i < tries && !done(); i++) { Application.DoEvents(); Thread.Sleep(20); }
        Assert.True(done());
    }

    public static string[] Record(int index)
    {
        var record = new string[6];
        Assert.Equal(0, DllInterfaceFunctions.GetIndexedRecord(index, record));
        return record;
    }

    public static List<string[]> AllRecords()
    {
        int n = 0;
        Assert.Equal(0, DllInterfaceFunctions.GetNumberOfRecords(ref n));
        return Enumerable.Range(0, n).Select(Record).ToList();
    }

    public const int HeaderSize = 108;

    public static string TempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "efr_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// One new-format event: "YYYY", size, type, time (ms * 600000) and details.
    /// </summary>
    public static byte[] NewRecord(LogRecordFormats type, double ms, byte[] details)
    {
        var r = new List<byte>(BitConverter.GetBytes(1499027801));
        r.AddRange(BitConverter.GetBytes((ushort)(16 + details.Length)));
        r.Add((byte)type);
        r.Add(0);
        r.AddRange(BitConverter.GetBytes((ulong)(ms * 600000)));
        r.AddRange(details);
        return r.ToArray();
    }

    public static byte[] Param(int zone, int index, uint value) =>
        new[] { (byte)zone, (byte)index }.Concat(BitConverter.GetBytes(value)).ToArray();

    /// <summary>
    /// A file-start record: date, file index, channel count, then (zone, index, value) settings.
    /// </summary>
    public static byte[] NewFileRecord(double ms, ushort fileIndex, params byte[][] settings)
    {
        var d = new List<byte>(BitConverter.GetBytes((uint)((41 << 9) | (3 << 5) | 15)));
        d.AddRange(BitConverter.GetBytes(fileIndex));
        d.AddRange(BitConverter.GetBytes((ushort)16));
        foreach (byte[] s in settings) d.AddRange(s);
        d.AddRange(Param(255, 255, uint.MaxValue));
        return NewRecord(LogRecordFormats.NewFileRecord, ms, d.ToArray());
    }

    public static byte[] Text(string s) => Encoding.UTF8.GetBytes(s);

    /// <summary>
    /// A new-format file of blocks of blockSize bytes; each block is a 108-byte header (id, block
    /// size, one event partition at 108) followed by that block's event data, zero-padded.
    /// </summary>
    public static void WriteNewFormat(string path, int blockSize, params byte[][] blockEvents)
    {
        using (var w = new BinaryWriter(File.Create(path)))
        {
            foreach (byte[] events in blockEvents)
            {
                var block = new byte[blockSize];
                BitConverter.GetBytes(FileCompressor.ConstId).CopyTo(block, 0);
                BitConverter.GetBytes(blockSize).CopyTo(block, 12);
                BitConverter.GetBytes(1).CopyTo(block, 24);
                BitConverter.GetBytes(HeaderSize).CopyTo(block, 28);
                BitConverter.GetBytes(blockSize - HeaderSize).CopyTo(block, 32);
                events.CopyTo(block, HeaderSize);
                w.Write(block);
            }
        }
    }

    public static byte[] Concat(params byte[][] parts) => parts.SelectMany(p => p).ToArray();

    /// <summary>
    /// One old-format event: a header line (time in 1/16 ms, parameters, type, 0x1D) and 8-byte
    /// payload lines.
    /// </summary>
    public static byte[] OldRecord(LogRecordFormats type, uint time16, ushort parameters, params ulong[] payloadLines)
    {
        var r = new List<byte>(BitConverter.GetBytes(time16));
        r.AddRange(BitConverter.GetBytes(parameters));
        r.Add((byte)type);
        r.Add(0x1D);
        foreach (ulong line in payloadLines) r.AddRange(BitConverter.GetBytes(line));
        return r.ToArray();
    }

    /// <summary>
    /// An .NLE log: 6-byte header settings ended by the 0xF5FFFFFF entry, the events, then zero
    /// lines enough for the reader to stop.
    /// </summary>
    public static void WriteOldFormat(string path, byte[][] headerSettings, params byte[][] events)
    {
        var bytes = new List<byte>();
        foreach (byte[] s in headerSettings) bytes.AddRange(s);
        bytes.AddRange(Param(255, 255, 0xF5FFFFFF));
        foreach (byte[] e in events) bytes.AddRange(e);
        bytes.AddRange(new byte[8 * 0x208]);
        File.WriteAllBytes(path, bytes.ToArray());
    }
}
