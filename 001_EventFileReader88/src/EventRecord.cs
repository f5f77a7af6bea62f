/*
 * Holds one decoded event as display strings, plus the numeric time and record type that the
 * settings code filters and compares on.
 */
namespace Event_File_Reader_8_8
{
    /// <summary>
    /// One event read from an event file. Element 0 of EventRecordSet.EventRecords holds only the
    /// file header.
    /// </summary>
    public class EventRecord
    {
        public decimal EventNumber { get; set; }
        public string TimeStamp { get; set; }
        public double TimeMsFromMidnight { get; set; }
        public string TimeSource { get; set; }
        public int FileIndex { get; set; }
        public string EventType { get; set; }
        public string Details { get; set; }
        public LogRecordFormats EventTypeLogRecord { get; set; }
        public string Header { get; set; }

        /// <summary>
        /// This sets every field except EventTypeLogRecord and Header. A reused record keeps its
        /// earlier type and header unless the caller sets them separately.
        /// </summary>
        public void UpdateEventRecord(decimal eventNumber, string timeStamp, double timeMsFromMidnight, string timeSource, int fileIndex, string eventType, string details)
        {
            EventNumber = eventNumber;
            TimeStamp = timeStamp;
            TimeMsFromMidnight = timeMsFromMidnight;
            TimeSource = timeSource;
            FileIndex = fileIndex;
            EventType = eventType;
            Details = details;
        }
    }
}
