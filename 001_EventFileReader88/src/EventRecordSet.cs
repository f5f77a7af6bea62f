using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NeuralFileExplorerv2_5;



namespace Event_File_Reader_8_8
{
    /// <summary> 
    /// A singleton class that reads in event files.
    /// </summary>
    internal sealed class EventRecordSet
    {
        private static int counter = 0;

        private static readonly object padlock = new object();
        private static EventRecordSet instance = null;

        #region events
        public event EventHandler<FileLoadedEventArgs> FileLoaded;
        /// <summary>
        /// Set by the old-format parse and by SortEventsByTime.
        /// </summary>
        public bool isFinishedProcessing = false;
        #endregion

        #region variables

        internal DecimalDelimiter DecimalDelimiter;
        private double LastReportedElapsedTime { get; set; } = 0;
        private int EventNumber { get; set; } = 0;
        private EventRecord ParentRecord { get; set; }
        private int LineIndex { get; set; } = 0;
        private byte[] headerBuffer { get; set; } = null;
        internal List<EventRecord> EventRecords { get; private set; }
        #endregion
        internal FileType? FileFormat { get; set; }

        private FileParser FileParser { get; set; }

        private List<string> FileList { get; set; }


        internal static EventRecordSet GetInstance // Get instance used to call from other classes
        {
            get
            {
                lock (padlock)
                {
                    // The lock makes sure only one instance is ever created, even with concurrent
                    // callers.
                    if (instance == null)
                    {
                        instance = new EventRecordSet();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Resets the per-run parser state. EventRecords is replaced by each format branch instead.
        /// </summary>
        private void InitializeValues(List<string> fileList)
        {
            instance.FileFormat = null;
            instance.EventNumber = 0;
            instance.ParentRecord = null;
            instance.LineIndex = 0;
            instance.headerBuffer = null;
            instance.FileList = fileList;

            
        }

        internal ErrorCodeClass ExtractEvents(List<string> fileList, ProgramRunType programRunType, ErrorCodeClass errorCodeClass, CancellationToken token = default(CancellationToken), IProgress<int> progress = null, ProgressBarForm progressForm = null)
        {
            // A null or empty list returns the error object unchanged.
            if (fileList == null || fileList.Count == 0) return errorCodeClass;

            instance.InitializeValues(fileList);
           


            ParentRecord = new EventRecord();

            // The format is decided by the first file's extension alone, and every file in the
            // list is treated as that format.
            instance.FileFormat = FileCollection.GetFileTypeByExtension(Path.GetExtension(fileList[0]));

            if (instance.FileFormat == FileType.Invalid || instance.FileFormat == FileType.WriteToFile)
            {
                errorCodeClass.ErrorStatus = ErrorStatus.InvalidFileCollection;
                return errorCodeClass;
            }

            switch (instance.FileFormat)
            {
                case FileType.OldFileEventLogFile:
                    {
                        //This creates a new list for the EventRecords reserving memory space. 
                        EventRecords = new List<EventRecord>(100000);
                        
                        ParseOldFileFormat(fileList[0], errorCodeClass);
                        break;
                    }
                case FileType.NewFileFormat:
                    {
                        errorCodeClass = ParseNewFileFormat(fileList, errorCodeClass, token, progress, progressForm);
                        break;
                    }
                default:
                    break;
            }

            return errorCodeClass;
        }

        public void SortEventsByTime(FileCollection fileCollection)
        {
            // Element 0 is the header record, so the list must not be empty here. It is taken out
            // so that sorting cannot move it, and put back at the front afterwards.
            EventRecord horisontalConvertDetails = EventRecords[0]; //Store horisontal convert details for later use.
            EventRecords.RemoveAt(0);

            //Sorts events by time if there is content in fileCollection
            if (fileCollection != null && fileCollection.EventLogFiles != null && fileCollection.EventLogFiles.Length != 0)
            {
                SortEvents();
            }
            EventRecords.Insert(0, horisontalConvertDetails);

            // Renumbering after the sort: the header is 0, each "...Continued" record adds 0.1 to
            // the number before it, and any other record takes the next whole number. Example: A,
            // ...Continued, ...Continued, B become 1, 1.1, 1.2, 2.
            EventRecords[0].EventNumber = decimal.Zero;
            decimal tempEventNumber = decimal.Zero;
            for (int i = 1; i < EventRecords.Count; i++)
            {
                if (EventRecords[i].EventType.Equals("...Continued", StringComparison.InvariantCultureIgnoreCase))
                {
                    tempEventNumber += 0.1m;
                    
                }
                else
                {
                    tempEventNumber = decimal.Floor(tempEventNumber + decimal.One);
                }
                EventRecords[i].EventNumber = tempEventNumber;
            }
            isFinishedProcessing = true;
        }

        private void SortEvents()
        {
            if (Enumerable.Range(0, EventRecords.Count).Where(i => EventRecords[i].Details.Equals("started recording", StringComparison.InvariantCultureIgnoreCase)).ToList().Count == 0) return;
            var startRecording = Enumerable.Range(0, EventRecords.Count).Where(i => EventRecords[i].EventType.Equals("Recording parameters")).ToList();
            List<int> fileStart = Enumerable.Range(0, EventRecords.Count).Where(i => EventRecords[i].EventType.Equals("File started", StringComparison.InvariantCultureIgnoreCase)).ToList();

            #region Sort start recordings
            // Each "Recording parameters" block moves to just after the "started recording" record
            // with the same time. If there is no such record, the block goes back where it was.
            for (int i = 0; i < startRecording.Count; i++)
            {
                int thisRecordingParamIndex = startRecording[i];


                // With no later file start the block runs to the end of the list.
                int startRecordingRange = fileStart.Where(x => x > thisRecordingParamIndex).DefaultIfEmpty(EventRecords.Count).First() - thisRecordingParamIndex;
                var tempEventRecords = EventRecords.GetRange(thisRecordingParamIndex, startRecordingRange);

                EventRecords.RemoveRange(thisRecordingParamIndex, startRecordingRange);

                // The search runs on the list with the block already removed. The +1 places the
                // block after the match and turns "not found" (-1) into 0, which is the value
                // tested next.
                int searchIndex = EventRecords.FindIndex(x => x.Details.Equals("started recording", StringComparison.InvariantCultureIgnoreCase) && x.TimeMsFromMidnight == tempEventRecords[0].TimeMsFromMidnight) + 1;

                if (searchIndex == 0)
                {
                    EventRecords.InsertRange(thisRecordingParamIndex, tempEventRecords);
                    continue;
                }

                EventRecords.InsertRange(searchIndex, tempEventRecords);
                startRecording[i] = searchIndex;

            }

            bool containsEventFile = false;

            for (int i = 0; i < FileList.Count; i++)
            {
                if (FileList[i].ToUpper().Contains("EVENT"))
                {
                    containsEventFile = true;
                    break;
                }

            }

            // Duplicate removal and the moves below only run when some file path contains "EVENT",
            // in any case.
            if (!containsEventFile) return;

            var startRecordingEvents = Enumerable.Range(0, EventRecords.Count).Where(i => EventRecords[i].Details.Equals("Started recording")).ToList();

            List<int> duplicateIndexesStart = new List<int>();
            List<int> stopRecordingIndices = new List<int>();

            for (int i = 0; i < startRecordingEvents.Count; i++)
            {
                for (int j = i + 1; j < startRecordingEvents.Count; j++)
                {
                    if (EventRecords[startRecordingEvents[i]].TimeMsFromMidnight == EventRecords[startRecordingEvents[j]].TimeMsFromMidnight)
                    {
                        duplicateIndexesStart.Add(j);
                    }
                }
            }

            // Each duplicate is removed once, from the back, so earlier positions stay valid.
            duplicateIndexesStart = duplicateIndexesStart.Distinct().OrderBy(x => x).ToList();
            for (int i = duplicateIndexesStart.Count - 1; i >= 0; i--)
            {
                EventRecords.RemoveAt(startRecordingEvents[duplicateIndexesStart[i]]);
            }

            // Stop positions are collected after the duplicate starts are removed, so they match
            // the current list.
            var stopRecordingEvents = Enumerable.Range(0, EventRecords.Count).Where(i => EventRecords[i].Details.Equals("stopped recording", StringComparison.InvariantCultureIgnoreCase)).ToList();


            for (int i = 0; i < stopRecordingEvents.Count; i++)
            {
                for (int j = i + 1; j < stopRecordingEvents.Count; j++)
                {
                    if (EventRecords[stopRecordingEvents[i]].TimeMsFromMidnight == EventRecords[stopRecordingEvents[j]].TimeMsFromMidnight)
                    {
                        stopRecordingIndices.Add(j);
                    }
                }
            }

            stopRecordingIndices = stopRecordingIndices.Distinct().OrderBy(x => x).ToList();
            for (int i = stopRecordingIndices.Count - 1; i >= 0; i--)
            {
                EventRecords.RemoveAt(stopRecordingEvents[stopRecordingIndices[i]]);
            }

            #endregion

            #region sort stopRecording

            fileStart = Enumerable.Range(0, EventRecords.Count).Where(i => EventRecords[i].EventType.Equals("File started", StringComparison.InvariantCultureIgnoreCase)).ToList();

            // Each "File started" record, together with the run of records sharing its exact time,
            // moves before the first "stopped recording" that is later in time. If there is none,
            // it goes to the end. The other entries in fileStart are shifted to follow the removal
            // and the insertion.
            for (int i = 0; i < fileStart.Count; i++)
            {
                // The search starts at the file start itself, which always matches its own time,
                // so length is at least 1.
                int searchIndex = EventRecords.FindIndex(fileStart[i], x => x.TimeMsFromMidnight != EventRecords[fileStart[i]].TimeMsFromMidnight);

                if (searchIndex < 0)
                {
                    searchIndex = EventRecords.Count;
                }

                int length = searchIndex - fileStart[i];

                List<EventRecord> tempEventRecords = EventRecords.GetRange(fileStart[i], length);
                EventRecords.RemoveRange(fileStart[i], length);

                for (int j = 0; j < fileStart.Count; j++)
                {
                    if (fileStart[j] > fileStart[i])
                    {
                        fileStart[j] = fileStart[j] - tempEventRecords.Count;
                    }
                }


                searchIndex = EventRecords.FindIndex(x => x.Details.Equals("stopped recording", StringComparison.InvariantCultureIgnoreCase) && x.TimeMsFromMidnight > tempEventRecords[0].TimeMsFromMidnight);

                if (searchIndex >= 0)
                {

                    EventRecords.InsertRange(searchIndex, tempEventRecords);

                    for (int j = 0; j < fileStart.Count; j++)
                    {
                        if (fileStart[j] > searchIndex)
                        {
                            fileStart[j] = fileStart[j] + tempEventRecords.Count;
                        }
                    }


                    fileStart[i] = searchIndex;
                    continue;
                }

                fileStart[i] = EventRecords.Count;
                EventRecords.AddRange(tempEventRecords);

            }

            #endregion

            startRecording = Enumerable.Range(0, EventRecords.Count).Where(i => EventRecords[i].Details.Equals("Started recording")).ToList();
            List<int> stopRecording = Enumerable.Range(0, EventRecords.Count).Where(i => EventRecords[i].Details.Equals("stopped recording", StringComparison.InvariantCultureIgnoreCase)).ToList();

            // Each block from a "Started recording" through the next "stopped recording" after it
            // is moved before the first record later than the block's last time. Without a later
            // stop, the block runs to the end of the list.
            for (int i = 0; i < startRecording.Count; i++)
            {
                List<EventRecord> tempEventRecords = new List<EventRecord>();

                int startRecordingRange = startRecording[i];
                int index = FindStopRecording(startRecordingRange, stopRecording);

                int length = 0;

                if (index < 0)
                {
                    index = EventRecords.Count;
                }
                else
                {
                    index = stopRecording[index] + 1;
                }


                length = index - startRecordingRange;

                tempEventRecords = EventRecords.GetRange(startRecordingRange, length);
                EventRecords.RemoveRange(startRecordingRange, length);

                // The block goes in before the first later record.
                int searchIndex = EventRecords.FindIndex(x => x.TimeMsFromMidnight > tempEventRecords[tempEventRecords.Count - 1].TimeMsFromMidnight);


                if (searchIndex < 0)
                {
                    EventRecords.AddRange(tempEventRecords);
                    continue;
                }

                EventRecords.InsertRange(searchIndex, tempEventRecords);
            }
        }

        /// <summary>
        /// Returns a position within stopRecordingIndex, not a record index, or -1.
        /// </summary>
        private int FindStopRecording(int startRecordingIndex, List<int> stopRecordingIndex)
        {
            return stopRecordingIndex.FindIndex(x => x > startRecordingIndex);
        }

        private void ParseOldFileFormat(string fileName, ErrorCodeClass errorCodeClass)
        {
            // Only the first file in the list is read for this format.
            FileParser = new OldFileParser();

            //Returns an error code if the specified path does not exist
            if (!File.Exists(fileName))
            {
                errorCodeClass.ErrorStatus = ErrorStatus.InputFileNotFound;
                return;
            }

            FileStream stream = null;
            try
            {
                // Open the file for reading and create a new stream
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);

                // Initialize a binary reader which helps in parsing the binary file
                using (var reader = new BinaryReader(stream))
                {

                    //Initialize the string header
                    string header = ((OldFileParser)FileParser).ReadHeader(reader);

                    EventRecord headerRecord = new EventRecord();
                    headerRecord.Header = header;
                    EventRecords.Add(headerRecord);
                    
                    // Skip line buffer - read to event lines.
                    headerBuffer = reader.ReadBytes(8);
                    
                    ((OldFileParser)FileParser).SetFirstHeaderBuffer(headerBuffer);

                    do
                    {
                        // Check if there are any rogue zeros that must be skipped, which
                        // occurs when the endianness of the lines are different.
                        //
                        // In this case we skip until we reach an eventlineFlag (i.e.80)
                        //
                        int lineIndex = LineIndex;
                        bool isValidLine = ((OldFileParser)FileParser).SkipRogueZeros(reader, ref lineIndex);
                        LineIndex = lineIndex;
                        if (!isValidLine) break;

                        // Read the event lines one by one until we reach the first record which is not valid
                        //
                        int eventNumber = EventNumber;
                        EventRecord record = ((OldFileParser)FileParser).ReadEventLines(reader, ref lineIndex, ref eventNumber, ParentRecord);
                        LineIndex = lineIndex;
                        EventNumber = eventNumber;
                        
                        // This is for joining records that are split
                        if (record.EventType.Equals("Continuation record"))
                        {
                            int j = EventRecords.Count - 1;
                            bool b = false;
                            do
                            {
                                if (EventRecords[j].EventType.Equals("Free text") || EventRecords[j].EventType.Equals("PC-generated comment"))
                                {
                                    EventRecords[j].Details += record.Details;
                                    b = true;
                                }
                                else
                                {
                                    j--;
                                }
                            } while (!b && j > 0); // Element 0 is the header, which has no type
                            // With no text record before it, the continuation stands on its own.
                            if (!b) EventRecords.Add(record);


                        }
                        //this part is for splitting records that are too long
                        //So far the program will not split lines at the middle of a word
                        else if (record.EventTypeLogRecord == LogRecordFormats.RecordingParamsRecord)
                        {
                            List<int> semicolumn = record.Details.AllIndexesOf(";");
                            string split = record.Details;

                            // Recording-parameter details are cut every four semicolons. Example
                            // with ten semicolons: the first record runs through the 4th, a
                            // continuation through the 8th, and the last through the 10th. Each
                            // continuation is numbered 0.1 above the one before.
                            int fromIndex = Math.Min(4, semicolumn.Count - 1) - 1;
                            int fromIndexSplit = 0;
                            int toIndex = semicolumn[Math.Min(fromIndex, semicolumn.Count - 1)] + 1;
                            record.Details = record.Details.Substring(0, toIndex);

                            EventRecords.Add(record);

                            decimal eventNumberSplit = record.EventNumber;

                            while (fromIndex < semicolumn.Count - 1)
                            {

                                eventNumberSplit += 0.1m;

                                fromIndex += 4;
                                
                                fromIndexSplit = toIndex;
                                toIndex = semicolumn[Math.Min(fromIndex, semicolumn.Count - 1)] + 1;


                                EventRecord nextRecord = new EventRecord();
                                nextRecord.EventNumber = eventNumberSplit;
                                nextRecord.EventType = "...Continued";
                                // Continuations copy the parent's times so that they stay next to
                                // it when sorted by time.
                                nextRecord.TimeMsFromMidnight = record.TimeMsFromMidnight;
                                nextRecord.TimeSource = record.TimeSource;
                                nextRecord.TimeStamp = record.TimeStamp;
                                nextRecord.EventTypeLogRecord = LogRecordFormats.RecordingParamsRecord;

                                nextRecord.Details = split.Substring(fromIndexSplit, toIndex - fromIndexSplit);

                                EventRecords.Add(nextRecord);
                            }
                        }
                        else // If EventRecord is not split, just add to EventRecordList 
                        {
                            EventRecords.Add(record);
                        }
                    } while (LineIndex < 2097100);
                    
                }
           
                    
                SetFileIndices(EventRecords);
                FileLoaded?.Invoke(this, new FileLoadedEventArgs(1));
                // Old-format events are not sorted, so the load is finished here.
                isFinishedProcessing = true;

                return;

            }
            catch (UnauthorizedAccessException)
            {
                errorCodeClass.ErrorStatus = ErrorStatus.UnauthorizedFileAccess;
                return;

            }
            catch (IOException)
            {
                errorCodeClass.ErrorStatus = ErrorStatus.InputFileNotFound;
                return;
            }
            finally
            {
                if(stream != null)
                    stream.Dispose();
            }

        }

       /// <summary>
       /// progress is used without a null check. Cancellation is checked after every step.
       /// </summary>
       public void SumTest(int value, CancellationToken cts, IProgress<int> progress)
        {
            int sum = 0;
            for (int i = 0; i < value; i++)
            {
                System.Threading.Thread.Sleep(10);
                sum += i;
                if (i % 50 == 0) { progress.Report(i); }
                if (cts.IsCancellationRequested)
                {
                    return;
                }  
            }
        }

        private ErrorCodeClass ParseNewFileFormat(List<string> fileList, ErrorCodeClass errorCodeClass, CancellationToken token, IProgress<int> progress = null, ProgressBarForm progressForm = null)
        {
            List<EventRecord> eventRecordsTemp = new List<EventRecord>(100000);

            FileParser = new NewFileParser(); // Running this program with new file parser

            byte[] search
                = BitConverter.GetBytes(1311862289879044335); // Reverse of: 0xEF CD AB 89 EF CD AB 12. Notice that the search is only for 8 bytes.

            byte[] buffer;

            int eventNumber= 0;

            EventRecord headerRecord = new EventRecord();
            headerRecord.Header = "";
            eventRecordsTemp.Add(headerRecord);

            //Used for calculating the estimated completion time
            DateTime startTime = DateTime.Now;
            LastReportedElapsedTime = 0;

            int previousFileIndex = 0;
            int filenumber = 0;

            double timeMSFileStart = 0;

            for (int i = 0; i < fileList.Count; i++)
            {
                string file = fileList[i];
                // A file that cannot be read adds no events, rather than the previous file's again.
                ((NewFileParser)FileParser).SetEventData(new byte[0]);

                try
                {
                    // Open the file for reading and create a new stream
                    using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read))
                    {
                        // Initialize a binary reader which helps in parsing the binary file
                        using (var reader = new BinaryReader(stream))
                        {

                            //The buffer needs to be 108 bytes to read the full header.
                            byte[] blockHeaderBuffer = reader.ReadBytes(108);

                            //Finds the first header block.
                            //Sometimes the files does not start at index zero. In that case we find the first valid header instead.
                            if (!((NewFileParser)FileParser).ParseBlockHeader(blockHeaderBuffer))
                            {
                                var results = File.ReadAllBytes(file).FindSubarray(search);

                                if (results.Count == 0)
                                {
                                    System.Windows.Forms.MessageBox.Show("Warning: No valid events in the file: " + file, "No events in file",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    // The continue skips the cancellation check, the progress
                                    // report and FileLoaded for this file. The usings still close
                                    // the stream.
                                    continue;
                                }

                                reader.BaseStream.Seek(results[0], SeekOrigin.Begin);
                                blockHeaderBuffer = reader.ReadBytes(108);

                                ((NewFileParser)FileParser).ParseBlockHeader(blockHeaderBuffer);

                            }


                            //Sends the event blocks to the extract method and returns the event data as bytes.
                            buffer = ((NewFileParser)FileParser).ExtractEventBytes(stream, reader).ToArray();

                            //Sets the buffer in the parser.
                            ((NewFileParser)FileParser).SetEventData(buffer);
                        }
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    errorCodeClass.ErrorStatus = ErrorStatus.UnauthorizedFileAccess;

                }
                catch (IOException)
                {
                    errorCodeClass.ErrorStatus = ErrorStatus.InputFileNotFound;
                }
                

                List<int> fileEventIndices = ((NewFileParser)FileParser).GetEventIndices();

                for (int j = 0; j < fileEventIndices.Count; j++)
                {
                    //Parses an event and returns an event-record
                    EventRecord er = ((NewFileParser)FileParser).ParseEventRecord(fileEventIndices[j]);
                    er.EventNumber = eventNumber;

                    int tempFileIndex = GetFileIndex(er.Details);

                    // A record carrying "File index" sets the current file, and the previous file
                    // index is kept. Other records timed before the current file's start are given
                    // to the previous file. Recording-parameter records are assigned after the
                    // loop.
                    if (tempFileIndex >= 0)
                    {
                        previousFileIndex = filenumber;
                        filenumber = tempFileIndex;
                        er.FileIndex = filenumber;
                        timeMSFileStart = er.TimeMsFromMidnight;
                    }
                    
                    else
                    {
                        if ((er.EventTypeLogRecord != LogRecordFormats.RecordingParamsRecord) &&
                            (!(er.EventTypeLogRecord == LogRecordFormats.ModeChangeRecord && er.Details.Contains("File started"))))
                        {
                            if (er.TimeMsFromMidnight < timeMSFileStart)
                                er.FileIndex = previousFileIndex;
                            else
                                er.FileIndex = filenumber;
                        }
                    }



                    // This is for joining records that are split

                    if (er.EventType.Equals("Continuation record"))
                    {
                        int j2 = eventRecordsTemp.Count - 1;
                        bool b = false;
                        do
                        {
                            // A record with no EventType ends the search.
                            if (eventRecordsTemp[j2].EventType == null)
                                break;

                            if (eventRecordsTemp[j2].EventType.Equals("Free text") || eventRecordsTemp[j2].EventType.Equals("PC-generated comment"))
                            {
                                eventRecordsTemp[j2].Details += er.Details;
                                b = true;
                            }
                            else
                            {
                                j2--;
                            }
                        } while (!b && j2 >= 0);

                        // This continue also skips eventNumber++, so the next record takes the
                        // same number.
                        if (j2 < 0 || eventRecordsTemp[j2].Details == null)
                        {
                            eventRecordsTemp.Add(er);
                            continue;
                        }

                        if (eventRecordsTemp[j2].Details.Length > 100)
                        {
                            var temp = eventRecordsTemp[j2];
                            // The joined record is replaced in place by its pieces.
                            eventRecordsTemp.RemoveAt(j2);
                            // Given a fresh list, SplitEventRecord returns only the pieces, which
                            // take the joined record's place.
                            eventRecordsTemp.InsertRange(j2, SplitEventRecord(temp, eventNumber, 100, new List<EventRecord>()));
                        }

                    }
                    else if (er.Details.Length > 100)
                    {
                        // SplitEventRecord appends to the list it is given and returns that same
                        // list.
                        eventRecordsTemp = SplitEventRecord(er, eventNumber, 100, eventRecordsTemp);
                    }
                    else
                    {
                        eventRecordsTemp.Add(er);
                    }
                    eventNumber++;
                }

                // Cancellation is checked once per file, after that file's events have been added.
                if (token.IsCancellationRequested)
                {
                    errorCodeClass.ErrorStatus = ErrorStatus.Canceled;
                    return errorCodeClass;
                }

                // progress gets the zero-based file index, while FileLoaded gets the count of
                // files done.
                progress?.Report(i);
                FileLoaded?.Invoke(this, new FileLoadedEventArgs(i + 1));

                if (progressForm != null)
                    UpdateProgressForm(startTime, i, fileList, progressForm);

            }

            // Check for start/stop recording where the FileIndex should be equal
            for (int i = 0; i < eventRecordsTemp.Count; i++)
            {
                List<EventRecord> tempEventRecords = new List<EventRecord>(100);
                var eventRecord = eventRecordsTemp[i];
                int fileIndex = -1;
                if (eventRecord.EventTypeLogRecord == LogRecordFormats.RecordingParamsRecord) {
                    var temp = eventRecord;
                    int j = i;
                    for (; j < eventRecordsTemp.Count && (temp = eventRecordsTemp[j]).EventTypeLogRecord != LogRecordFormats.NewFileRecord; j++)
                    {
                                tempEventRecords.Add(temp);
                    }
                    fileIndex = temp.FileIndex;
                    for (int k = 0; k < tempEventRecords.Count; k++)
                        tempEventRecords[k].FileIndex = fileIndex;
                    
                    i = j; // Go to next new file index start in-sequence in eventRecordsTemp
                } 

            }

            // Recording-parameter records and everything after them up to the next new-file record
            // take that record's FileIndex. If no new-file record follows, temp is left holding
            // the last record in the list, so they take its index. Setting i = j makes the outer
            // i++ step past the new-file record itself.
            EventRecords = DeepCopyEventRecords.CopyEventRecords(eventRecordsTemp);

            // isFinishedProcessing is set by SortEventsByTime, which both hosts run next.
            return errorCodeClass;
        }

        /// <summary>
        /// Sets the fileindex for each EventRecord to the next corresponding file-start-record.
        /// </summary>
        /// <param name="eventRecords"></param>
        private void SetFileIndices(List<EventRecord> eventRecords)
        {
            // Used for the old format. fileStartTimes keeps list order, and its first and last
            // entries serve as the earliest and latest file starts.
            FileStart[] fileStartTimes = GetFileStartTimes(eventRecords);
            // A log in which no file was started has no file index to give.
            if (fileStartTimes.Length == 0) return;
            RecordingSet[] recordings = GetRecordings(eventRecords);

            int outsideFileIndex = 99999;

            // Initiates to 1 because the first event is a header line.
            for (int i = 1; i < eventRecords.Count; i++)
           {
                EventRecord thisRecord = eventRecords[i];

                // Recording parameters and start recording records take the file index of the closest file start.
                if (thisRecord.EventTypeLogRecord == LogRecordFormats.RecordingParamsRecord || 
                    (thisRecord.EventTypeLogRecord == LogRecordFormats.ModeChangeRecord && thisRecord.Details.Contains("Started recording")))
                {
                    // Use the smallest time delay to find closest file index
                    double minTimeMsFromMidnight = int.MaxValue;
                    int index = -1;
                    for (int j = 0; j < fileStartTimes.Length; j++)
                    {
                        double tempTimeMsFromMidnight = Math.Abs(fileStartTimes[j].FileStartTime - thisRecord.TimeMsFromMidnight);
                        if (tempTimeMsFromMidnight < minTimeMsFromMidnight)
                        {
                            minTimeMsFromMidnight = Math.Min(minTimeMsFromMidnight, tempTimeMsFromMidnight);
                            index = j;
                        }
                    }
                    thisRecord.FileIndex = fileStartTimes[index].FileIndex;
                    continue;
                }



                // Ignores recordings that occurs before first file_started and after last file_started 
                if ( thisRecord.TimeMsFromMidnight < fileStartTimes[0].FileStartTime ||
                     thisRecord.TimeMsFromMidnight > fileStartTimes[fileStartTimes.Length - 1].FileStartTime)
                {
                    thisRecord.FileIndex = outsideFileIndex;
                    continue;
                }




                // Check if eventRecord is within a certain recording interval. If not, set unused file index
                bool isRecording = false;
                for (int j = 0; j < recordings.Length; j++)
                {
                    if (!isRecording && (thisRecord.TimeMsFromMidnight >= recordings[j].StartRecordingTimestamp &&
                        thisRecord.TimeMsFromMidnight <= recordings[j].EndRecordingTimestamp))
                    {
                        isRecording = true;
                    }
                }


                if (isRecording)
                {
                    // Find next fileIndex in list
                    int fileIndex = Array.FindIndex(fileStartTimes, (x => x.FileStartTime > thisRecord.TimeMsFromMidnight)) - 1;
                    if (fileIndex < 0) // If file-index not found in fileStartTimes, select last file-index
                    {
                        fileIndex = fileStartTimes.Length - 1;
                    }
                    thisRecord.FileIndex = fileStartTimes[fileIndex].FileIndex;
                    

                } else
                {
                    thisRecord.FileIndex = outsideFileIndex;
                }
            }

        }

        /// <summary>
        /// Returns an array of structs with integer indexes, representing the start- and end recording intervals.
        /// Used to check if an eventRecord is within a recording interval (used when setting the fileindex of events).
        /// </summary>
        /// <param name="eventRecords"></param>
        /// <returns></returns>
        private RecordingSet[] GetRecordings(List<EventRecord> eventRecords)
        {
            int length = eventRecords.Count;
            int indicesEmptyness = 0;
            // Max possible amount of saved recordings
            List<RecordingSet> recordingArray = new List<RecordingSet>(1000); 

            // Checks all event records for first and last recording entries (structs containing start/stop recording indices).
            for (int i = 0; i < length; i++)
            {
                EventRecord thisRecord = eventRecords[i];
                if (thisRecord.EventTypeLogRecord == LogRecordFormats.ModeChangeRecord)
                {
                    if (thisRecord.Details.Equals(RecordingSet.startRecordingString, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Each stop pairs with the most recent start before it. A stop with no
                        // earlier start pairs with index 0.
                        indicesEmptyness = i;
                    }
                    else if (thisRecord.Details.Equals(RecordingSet.endRecordingString, StringComparison.InvariantCultureIgnoreCase))
                    {
                        recordingArray.Add(
                            new RecordingSet(
                                indicesEmptyness, // startRecordingIndex
                                eventRecords[indicesEmptyness].TimeMsFromMidnight, // startRecordingTimestamp
                                i, // EndRecordingIndex
                                thisRecord.TimeMsFromMidnight) // EndRecordingTimestamp
                            );
                    }
                }
            }

            return recordingArray.ToArray();
        }

        /// <summary>
        /// Returns an array of FileStart structs from the complete eventRecords list.
        /// It contains all file-start timestamps. Only used for part of the SetFileIndex methods.
        /// </summary>
        /// <param name="eventRecords"></param>
        /// <returns></returns>
        private FileStart[] GetFileStartTimes(List<EventRecord> eventRecords)
        {
            List<FileStart> fileStarts = new List<FileStart>(50000);
            for (int i = 0; i < eventRecords.Count; i++)
            {
                EventRecord eventRecord = eventRecords[i];
                int fileIndex = GetFileIndex(eventRecord.Details);
                if (fileIndex >= 0 )
                {
                    fileStarts.Add(new FileStart(fileIndex, eventRecord.TimeMsFromMidnight));
                }
            }

            return fileStarts.ToArray();
        }

        /// <summary>
        /// Extracts and returns the current file index from the EventRecord's Details-string. Is used when setting fileIndex for each eventRecord.
        /// </summary>
        /// <param name="erDetails"></param>
        /// <returns></returns>
        private int GetFileIndex(string erDetails)
        {
            string searchWord = "File index";
            if (erDetails == null || !erDetails.Contains(searchWord))
                return -1;

            string[] detailsSplit = erDetails.Split(';');
            for (int i = 0; i < detailsSplit.Length; i++)
            {
                if (detailsSplit[i].Contains(searchWord))
                {
                    // The separator is ':' in the old format and '=' in the new one, so FileFormat
                    // must be set before this is called. Example: "File index=3" gives 3. A number
                    // that fails to parse gives 0.
                    char eq = FileFormat == FileType.OldFileEventLogFile ? ':' : '=';
                    int.TryParse(detailsSplit[i].Split(eq)[1], out int fileIndex);
                    return fileIndex;
                }
            }
            return -1;
          
        }

        internal void UpdateProgressForm(DateTime startTime, int fileIndex, List<string> fileList, ProgressBarForm progressForm)
        {
            /*
             *  Implementation of progress form, which informs the user of:
             *  - files read
             *  - time remaining
             *  - progress bar indicator
             */
            double elapsedTime = (DateTime.Now - startTime).TotalMilliseconds;

            // The form is updated at most once per 200 ms of elapsed time. LastReportedElapsedTime
            // is reset at the start of each parse.
            if (elapsedTime - LastReportedElapsedTime > 200)
            {
                int numberOfProcessedFiles = fileIndex + 1;
                int numberOfRemainingFiles = fileList.Count - numberOfProcessedFiles;

                // Avg reading-time per file * numberOfRemainingFiles
                int secondsRemaining = (int)((float)elapsedTime / numberOfProcessedFiles * numberOfRemainingFiles / 1000);

                int minutesRemaining = secondsRemaining / 60;
                int secRem = secondsRemaining % 60;

                // Control.Invoke runs the update on the thread that owns the control and waits for
                // it to finish.
                progressForm?.lbl_filesCompleted.Invoke(new Action(() =>
                {
                    progressForm.lbl_filesCompleted.Text = $"Processing file {numberOfProcessedFiles}/{fileList.Count}";
                    progressForm.lbl_filesCompleted.Refresh();
                }));

                progressForm?.lbl_estimatedTimeRemaining.Invoke(new Action(() =>
                {
                    progressForm.lbl_estimatedTimeRemaining.Text = $"Estimated time remaining: {minutesRemaining}m {secRem}s";
                    progressForm.lbl_estimatedTimeRemaining.Refresh();
                }));

                progressForm?.progressBar1.Invoke(new Action(() =>
                {
                    progressForm.progressBar1.Maximum = fileList.Count;
                    progressForm.progressBar1.Value = numberOfProcessedFiles;
                }));

                LastReportedElapsedTime = elapsedTime;

            }

        }
        /// <summary>
        /// Splits Details at semicolons into pieces of about maxCharsInLine characters. The
        /// original record keeps the first piece and is appended to eventRecordsTemp, followed by
        /// "...Continued" records that copy its times, type and FileIndex. With no semicolon the
        /// record is appended whole, whatever its length. Example with max 100, a 200-character
        /// text and semicolons at 40, 90, 150 and 170: the positions become 0, 40, 90, 150, 170,
        /// 199 and the pieces are 0..90, 91..170 and 171..199.
        /// </summary>
        private List<EventRecord> SplitEventRecord(EventRecord er, int count, int maxCharsInLine, List<EventRecord> eventRecordsTemp)
        {
            string v = er.Details;
            string splitOn = ";";
            List<int> semicolonIndexes = v.AllIndexesOf(splitOn);
            if (semicolonIndexes.Count == 0)
            {
                eventRecordsTemp.Add(er); // This index is separated from the rest
                return eventRecordsTemp;
            }
            semicolonIndexes.Insert(0, 0);
            if (!v.EndsWith(splitOn)) semicolonIndexes.Add(v.Length - 1); // The text after the last semicolon ends the last piece


            // Finds first split
            int j = 0;
            int i = 0;
            do
            {
                j++;
            } while (semicolonIndexes[j] - semicolonIndexes[i] < maxCharsInLine && j < semicolonIndexes.Count-1);

            // If it is not in the first line and is over max char, then we travel one record back
            if (j - 1 > i && semicolonIndexes[j] - semicolonIndexes[i] > maxCharsInLine)
            {
                j--;
            }

            int count2 = semicolonIndexes[j] - semicolonIndexes[i];

            //Saves a substring from startindex of first line with semicolon until semicolon before new line    
            er.Details = er.Details.Substring(semicolonIndexes[i], count2+1);
            eventRecordsTemp.Add(er);

            i = j;

            for (; i < semicolonIndexes.Count-1; i = j)
            {


                EventRecord erTemp = new EventRecord();
                do
                {
                    j++;
                } while (
                    semicolonIndexes[j] - semicolonIndexes[i] < maxCharsInLine && // No line to exceed maxChars
                    j < semicolonIndexes.Count - 1// At end of row
                    );

                // If it is not in the first line and is over max char, then we travel one record back
                if (j - 1 > i && semicolonIndexes[j] - semicolonIndexes[i] > maxCharsInLine)
                {
                    j--;
                }

                count2 = semicolonIndexes[j] - semicolonIndexes[i];

                erTemp.EventType = "...Continued";
                erTemp.EventTypeLogRecord = er.EventTypeLogRecord;
                erTemp.TimeMsFromMidnight = er.TimeMsFromMidnight;
                erTemp.TimeStamp = er.TimeStamp;
                erTemp.TimeSource = er.TimeSource;
                erTemp.FileIndex = er.FileIndex;

                //Saves a substring from startindex of first line with semicolon until semicolon before new line    
                erTemp.Details = v.Substring(semicolonIndexes[i] + 1, count2);
                eventRecordsTemp.Add(erTemp);
            }
            return eventRecordsTemp;
        }
    }
}
