/*
 * Small value carriers for event-log loading: the argument sent with each file-loaded
 * notification, and read-only pairs of event indices, file indices and millisecond-from-midnight
 * times that tie events to recording intervals and file starts.
 */
using System;

namespace Event_File_Reader_8_8
{
    public class FileLoadedEventArgs : EventArgs
    {
        /// <summary>
        /// Count of files loaded so far: the multi-file parser passes its loop position plus one,
        /// the single-file parser passes 1.
        /// </summary>
        public readonly int number;

        public FileLoadedEventArgs(int fileNumber)
        {
            number = fileNumber;
        }
    }

    public struct RecordingSet
    {
        public RecordingSet(
            int startRecordingIndex,
            double startRecordingTimestamp, 
            int stopRecordingIndex, 
            double stopRecordingTimestamp)
        {
            // The stop arguments fill the End properties; an event belongs to the interval when
            // its time lies between both timestamps, ends included.
            StartRecordingIndex = startRecordingIndex;
            StartRecordingTimestamp = startRecordingTimestamp;
            EndRecordingIndex = stopRecordingIndex;
            EndRecordingTimestamp = stopRecordingTimestamp;
        }

        /// <summary>
        /// These markers are compared with record details ignoring case.
        /// </summary>
        public const string startRecordingString = "Started recording";
        public const string endRecordingString = "Stopped recording";

        public int StartRecordingIndex { get; private set; }
        public double StartRecordingTimestamp { get; private set; }

        public int EndRecordingIndex { get; private set; }
        public double EndRecordingTimestamp { get; private set; }
    }

    public struct FileStart
    {
        public FileStart(int fileIndex, double fileStartTime)
        {
            FileIndex = fileIndex;
            FileStartTime = fileStartTime;
        }

        public int FileIndex { get; private set; }
        /// <summary>
        /// Same milliseconds-from-midnight scale as event times, so starts compare directly with
        /// events.
        /// </summary>
        public double FileStartTime { get; private set; }
    }

    public struct EndRecording
    {
        public int EventIndex { get; private set; }
        public double Timestamp { get; private set; }

        public EndRecording(int eventIndex, double timeMsFromMidnight)
        {
            EventIndex = eventIndex;
            Timestamp = timeMsFromMidnight;
        }
    }
}
