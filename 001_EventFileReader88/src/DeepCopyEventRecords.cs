using System.Collections.Generic;
using Event_File_Reader_8_8;

namespace Event_File_Reader_8_8
{
    /// <summary>
    /// Class used to make deep copies of event records.
    /// </summary>
    static class DeepCopyEventRecords
    {
        /// <summary>
        /// Deep clones event records.
        /// </summary>
        /// <param name="eventRecords">The event records as a list of events. </param>
        /// <returns>A deep copy of the event records.</returns>
        public static List<EventRecord> CopyEventRecords(List<EventRecord> eventRecords)
        {

            // The capacity is set up front so that adding every record never resizes the list.
            List<EventRecord> clonedEventRecords = new List<EventRecord>(eventRecords.Count);

            for (int i = 0; i < eventRecords.Count; i++)
            {
                EventRecord currentEventRecord = eventRecords[i];
                // Each copy is a new EventRecord, so edits to the copy never touch the list passed
                // in.
                EventRecord clonedEventRecord = new EventRecord();
                clonedEventRecord.UpdateEventRecord(currentEventRecord.EventNumber, currentEventRecord.TimeStamp, currentEventRecord.TimeMsFromMidnight, currentEventRecord.TimeSource, currentEventRecord.FileIndex, currentEventRecord.EventType, currentEventRecord.Details);
                // UpdateEventRecord does not take this field, so it has to be copied separately.
                clonedEventRecord.EventTypeLogRecord = currentEventRecord.EventTypeLogRecord;
                
                clonedEventRecords.Add(clonedEventRecord);
            }
            return clonedEventRecords;
        }
    }
}
