/*
 * Exposes the event-file reader to an outside caller through public methods that return integer
 * codes, strings and float arrays instead of exceptions or bools where it can. A caller runs
 * Initialize first to bind the shared EventRecordSet and clear its finished flag, then LoadFiles
 * or CompressFiles, which choose a path from the first file's extension. Multi-file new-format
 * loads and every compression run on the thread pool while the call returns 0 at once. Progress
 * arrives through WriteFileLoaded as a one-based file index, isTaskRunning tracks the run, and
 * Cancel cancels the most recently created token source. Afterwards the getters read records and
 * header values from the same singleton.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;

namespace Event_File_Reader_8_8
{
    public class EFRMatlabFunctions : Form
    {
        private System.Timers.Timer Timer;
        private DateTime StartTime;
        /// <summary>
        /// Last one-based file index set by a progress handler; WriteFileIndex raises
        /// WriteFileLoaded again with it.
        /// </summary>
        private int FileIndex;
        internal EventRecordSet eventRecordSet;
        /// <summary>
        /// Replaced on every CompressFiles and background load, so Cancel reaches only the most
        /// recent run; each run copies Token into a local before it starts.
        /// </summary>
        private CancellationTokenSource Source;
        private CancellationToken Token;

        /// <summary>
        /// Public flags that callers poll. isTaskRunning is set while a background compress or
        /// load runs and cleared when it ends, also when it fails; a background load that failed
        /// leaves IsTaskFinished at 0.
        /// </summary>
        public bool isTaskFinished;
        public bool isTaskRunning;

        /// <summary>
        /// Raised by the progress handlers with the one-based index of the file just handled, and
        /// by WriteFileIndex.
        /// </summary>
        public event EventHandler<FileLoadedEventArgs> WriteFileLoaded;
        /// <summary>
        /// Raised only by WriteTest, carrying the loop index.
        /// </summary>
        public event EventHandler<FileLoadedEventArgs> tempSum;

        public int OneMillion()
        {
            return 1000000;
        }

        public int Multiply(int a, int b)
        {
            return a * b;
        }

        /// <summary>
        /// Exact, case-sensitive match: only "Positive" gives "yes", "positive" gives "no", and a
        /// null argument throws NullReferenceException.
        /// </summary>
        public string AreYouPositive(string pos)
        {
            if (pos.Equals("Positive"))
                return "yes";
            else
                return "no";
        }

        public delegate void InvokeDelegate();

        /// <summary>
        /// Adds 1 through 9,999,999 and raises tempSum at each multiple of 1,000,000, so nine
        /// events carrying 1,000,000 up to 9,000,000.
        /// </summary>
        public void WriteTest()
        {
            int sum = 0;
            for(int index = 1; index < 10000000; index++)
            {
                sum += index;
                if(index % 1000000 == 0)
                {
                    tempSum?.Invoke(this, new FileLoadedEventArgs(index));
                }
            }
        }

    /// <summary>
    /// Must run before LoadFiles and IsTaskFinished, which use the eventRecordSet field without
    /// fetching it, unless GetNumberOfRecords has already set it. Clearing the flag makes
    /// IsTaskFinished report 0 until a new sort completes.
    /// </summary>
    public void Initialize()
        {
            eventRecordSet = EventRecordSet.GetInstance;
            eventRecordSet.isFinishedProcessing = false;

        }

        /// <summary>
        /// Does nothing before the first CompressFiles or background load, because Source is still
        /// null then.
        /// </summary>
        public void Cancel()
        {
            Source?.Cancel();
        }

        /// <summary>
        /// Reports the shared flag as 1 or 0 instead of a bool; throws NullReferenceException if
        /// neither Initialize nor GetNumberOfRecords has set eventRecordSet.
        /// </summary>
        public int IsTaskFinished()
        {
            if (eventRecordSet.isFinishedProcessing) return 1;
            else return 0;
        }

        /// <summary>
        /// Returns 3 without starting anything when the first file is not new-format, otherwise 0
        /// once the compression has been started; the compression's own result is not passed back
        /// here. An empty array throws IndexOutOfRangeException at fileNames[0].
        /// </summary>
        public int CompressFiles(string[] fileNames, string writeToFile)
        {
            // A fresh source per call; an earlier run keeps the token it copied and can no longer
            // be canceled through Cancel.
            Source = new CancellationTokenSource();
            Token = Source.Token;
            ErrorCodeClass error = new ErrorCodeClass();

            FileType type1 = FileCollection.GetFileTypeByExtension(Path.GetExtension(fileNames[0]));
            if (type1 != FileType.NewFileFormat)
            {
                return 3;
            }
            isTaskRunning = true;

            // Progress<T> posts the handler to the synchronization context current when it is
            // constructed, or to the thread pool if there is none, so it need not run on the
            // worker. The +1 turns a reported 0 into FileIndex 1.
            Progress<int> progress1 = new Progress<int>(var =>
            {
                FileIndex = var + 1;
                WriteFileLoaded?.Invoke(this, new FileLoadedEventArgs(FileIndex));
            });

            // CompressFilesAsync runs synchronously up to its await, then this call returns 0
            // while the compression continues in the background.
            CompressFilesAsync(fileNames, writeToFile, progress1);
            return 0;
        }

        /// <summary>
        /// Runs ProcessFiles on the thread pool with the Token of this call and clears
        /// isTaskRunning when it ends, also when it fails.
        /// </summary>
        internal async Task<int> CompressFilesAsync(string[] fileNames, string writeToFile, Progress<int> progress)
        {
            FileCompressor fc = new FileCompressor(fileNames, writeToFile);
            CancellationToken token = Token;
            Task<int> result = Task.Run(() => fc.ProcessFiles(progress, token));
            try { await result; }
            finally { isTaskRunning = false; }
            // The task has already completed here, so Result does not block.
            return result.Result;

        }

        /// <summary>
        /// Picks the collection type from the first file's extension and returns 3 for an unknown
        /// one. Other nonzero returns are ErrorStatus values from setting up the collection or,
        /// for a load that does not run in the background, from extraction.
        /// </summary>
        public int LoadFiles(string[] fileNames)
        {
            ErrorCodeClass error = new ErrorCodeClass();
            FileCollection fileCollection;

            FileType type = FileCollection.GetFileTypeByExtension(Path.GetExtension(fileNames[0]));
            if (type == FileType.OldFileEventLogFile)
            {
                fileCollection = new OldFileCollection();
            }
            else if (type == FileType.NewFileFormat)
            {
                fileCollection = new NewFileCollection();
            }
            else
            {
                return 3;
            }
            // SetUpFileCollection returns an int that is cast to ErrorStatus; any non-Ok value is
            // returned before extraction starts.
            error.ErrorStatus = (ErrorStatus) fileCollection.SetUpFileCollection(fileNames, ProgramRunType.Dll);
            if (error.ErrorStatus != ErrorStatus.Ok)
            {
                return (int) error.ErrorStatus;
            }

            // Old-format collections are extracted on the calling thread and are not sorted.
            if (fileCollection as OldFileCollection != null)
            {
                eventRecordSet.ExtractEvents(fileCollection.EventLogFiles.ToList(),
                    ProgramRunType.Dll, error);
            }
            else if (fileCollection as NewFileCollection != null)
            {
                // More than one new-format file goes to the background; a single file is extracted
                // and then sorted on the calling thread, so the return value carries the
                // extraction status.
                if (fileNames.Length > 1)
                {
                    isTaskRunning = true;
                    Progress<int> progress = new Progress<int>(var =>
                    {
                        FileIndex = var + 1;
                        WriteFileLoaded?.Invoke(this, new FileLoadedEventArgs(FileIndex));
                    });

                    // Not awaited. A failed extraction clears isTaskRunning and leaves
                    // IsTaskFinished at 0.
                    ExtractEventsAsync(fileCollection, error, progress);
                    // The background task writes error, so only the start is reported here.
                    return 0;
                }
                else
                {
                    eventRecordSet.ExtractEvents(((NewFileCollection)fileCollection).FilesToRead, ProgramRunType.Dll, error);
                    eventRecordSet.SortEventsByTime(fileCollection);
                }
            }
            return (int) error.ErrorStatus;
        }

        internal async Task<int> ExtractEventsAsync(FileCollection fc, ErrorCodeClass error, Progress<int> progress)
        {
            // This replaces any source CompressFiles created, so Cancel then reaches this load
            // only.
            Source = new CancellationTokenSource();
            Token = Source.Token;
            CancellationToken token = Token;
            ErrorCodeClass result;
            try { result = await Task.Run(() => DoBackgroundEventWork(Source, token, error, fc, progress)); }
            finally { isTaskRunning = false; }
            return (int)result.ErrorStatus;
        }

        /// <summary>
        /// Extraction must finish before sorting, because SortEventsByTime orders the full merged
        /// list. The token parameter is passed to the extraction, so a later call that replaces the
        /// Token field does not reach this run. Only a successful extraction is sorted, which sets
        /// the finished flag.
        /// </summary>
        private ErrorCodeClass DoBackgroundEventWork(CancellationTokenSource source, CancellationToken token, ErrorCodeClass error, FileCollection fc, Progress<int> progress)
        {
            ErrorCodeClass temp = eventRecordSet.ExtractEvents(((NewFileCollection)fc).FilesToRead, ProgramRunType.Dll, error, token, progress);
            if (temp.ErrorStatus == ErrorStatus.Ok) eventRecordSet.SortEventsByTime(fc);
            return temp;
        }

        private void Timer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            var timeElapsed = DateTime.Now - StartTime;
            WriteFileIndex();
            
        }


        /// <summary>
        /// Raises WriteFileLoaded with the stored FileIndex; Timer_Elapsed calls it on each tick.
        /// </summary>
        private void WriteFileIndex()
        {
            WriteFileLoaded?.Invoke(this, new FileLoadedEventArgs(FileIndex));
        }

        /// <summary>
        /// Caller indexes are shifted by one: index 0 reads EventRecords[1], so valid indexes run
        /// from 0 to Count - 2, matching GetNumberOfRecords, which returns Count - 1. With 5 stored
        /// records, indexes 0 to 3 map to entries 1 to 4, and 4 throws ArgumentOutOfRangeException.
        /// </summary>
        public string[] GetIndexedRecord(int index)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("Invalid request. The index of the requested record must be " +
                    "greater than or equal to 0.");
            }
            else if (index >= eventRecordSet.EventRecords.Count - 1)
            {
                throw new ArgumentOutOfRangeException("Invalid request. The index of the requested record exceeds the" +
                    " size of the event file.");
            }

            EventRecord oneRecord;
            try
            {
                oneRecord = eventRecordSet.EventRecords[index + 1];
            }
            catch (NullReferenceException)
            {
                throw new NullReferenceException("Invalid request. You must load in a file before requesting a record.");
            }

            // Six fields in fixed order: event number, type, timestamp, milliseconds from
            // midnight, time source, details.
            string[] record = new string[6];
            record[0] = oneRecord.EventNumber.ToString();
            record[1] = oneRecord.EventType;
            record[2] = oneRecord.TimeStamp;
            record[3] = oneRecord.TimeMsFromMidnight.ToString();
            record[4] = oneRecord.TimeSource;
            record[5] = oneRecord.Details;
            // The two numeric fields are formatted with the current culture; in Period mode any
            // comma becomes a period, e.g. "1234,5" turns into "1234.5". The text fields are left
            // as they are.
            if (eventRecordSet.DecimalDelimiter == DecimalDelimiter.Period)
            {
                record[0] = record[0].Replace(',', '.');
                record[3] = record[3].Replace(',', '.');
            }

            return record;
        }

        /// <summary>
        /// Returns 100 floats read as code/value pairs from index 0: the code names a header field
        /// (1 file index, 2 channel count, 3 sampling period, 4 ADC resolution, up to 14 gyroscope
        /// range) and the next slot holds its value. Codes are never 0, so the first 0 code marks
        /// the end; 50 pairs fit.
        /// </summary>
        public float[] GetFileEventValues()
        {
            float[] fileValues = new float[100];
            int index = 0;
            int numRecords = GetNumberOfRecords();
            // Shadows the eventRecordSet field; both point to the same singleton here, because
            // GetNumberOfRecords has just set the field.
            EventRecordSet eventRecordSet = EventRecordSet.GetInstance;
            if (FileType.OldFileEventLogFile.Equals(eventRecordSet.FileFormat))
            {
                // numRecords is Count - 1, so this covers every stored record; only the first
                // file-started record is used, and its details give the file index.
                for(int i = 0; i <= numRecords; i++)
                {
                    EventRecord oneRecord = eventRecordSet.EventRecords[i];
                    if(oneRecord.EventTypeLogRecord == LogRecordFormats.NewFileRecord)
                    {
                        fileValues[index] = 1;
                        float value = DllInterfaceFunctions.GetValueFromString(oneRecord.Details);
                        fileValues[index + 1] = value;
                        index += 2;
                        break;
                    }
                }

                // The old-format header is one string of "name = value" parts separated by ';'.
                // Only Sampling Period and ADC Resolution are kept, matched case-insensitively:
                // "Sampling Period = 20" writes 3, then GetValueFromString of "20".
                string header = eventRecordSet.EventRecords[0].Header;
                string[] headerInfoLine = header.Split(';');
                foreach(string oneHeaderInfoLine in headerInfoLine)
                {
                    string adjustedSectionOfHeader = oneHeaderInfoLine;
                    // Parts of one character or less, such as the empty part after a trailing ';',
                    // are skipped.
                    if (adjustedSectionOfHeader.Length > 1)
                    {
                        if (adjustedSectionOfHeader[0].Equals(' '))
                        {
                            adjustedSectionOfHeader = adjustedSectionOfHeader.TrimStart();
                        }
                        string name = adjustedSectionOfHeader.Split('=')[0].TrimEnd();
                        string value = adjustedSectionOfHeader.Split('=')[1].TrimStart();

                        if (name.Equals("Sampling Period", StringComparison.InvariantCultureIgnoreCase))
                        {
                            fileValues[index] = 3;
                        }

                        else if (name.Equals("ADC Resolution", StringComparison.InvariantCultureIgnoreCase))
                        {
                            fileValues[index] = 4;
                        }
                        else
                        {
                            continue;
                        }

                        float numericalValue = DllInterfaceFunctions.GetValueFromString(value);
                        fileValues[index+1] = numericalValue;
                        index += 2;

                    }
                }
            }
            else if(FileType.NewFileFormat.Equals(eventRecordSet.FileFormat))
            {
                // If no file-started record exists, oneRecord ends on the last record, whose type
                // fails the while test, so nothing is collected and every header slot stays 0.
                EventRecord oneRecord = eventRecordSet.EventRecords[0];
                int recordIndex = 0;
                for (int i = 0; i <= numRecords; i++)
                {
                    oneRecord = eventRecordSet.EventRecords[i];
                    if (oneRecord.EventTypeLogRecord == LogRecordFormats.NewFileRecord)
                    {
                        recordIndex = i;
                        break;
                    }
                }
                string allNewFileEvents = "";
                // Consecutive file-started records are joined in order, so a header split over
                // several records is parsed as one string; the Count check stops at the end of the
                // list.
                while (oneRecord.EventTypeLogRecord == LogRecordFormats.NewFileRecord)
                {
                    allNewFileEvents += oneRecord.Details;
                    recordIndex += 1;
                    if (recordIndex >= eventRecordSet.EventRecords.Count) break;
                    oneRecord = eventRecordSet.EventRecords[recordIndex];
                }
                string[] eachHeaderInfoLine = allNewFileEvents.Split(';');

                foreach (string oneHeaderInfoLine in eachHeaderInfoLine)
                {
                    var adjustedEventString = oneHeaderInfoLine;
                    // Blank parts are skipped; leading spaces are trimmed, the name is the text
                    // before the first '=', and the value is the text between the first and second
                    // '='.
                    if (adjustedEventString.Trim().Length >= 1)
                    {
                        if(adjustedEventString[0].Equals(' '))
                        {
                            adjustedEventString = adjustedEventString.TrimStart();
                        }
                        string eventType = adjustedEventString.Split('=')[0].TrimEnd();
                        string eventValue = adjustedEventString.Split('=')[1].TrimStart();
                        // Date and Logger type are matched case-sensitively and skipped; the other
                        // names are compared case-insensitively, and any name not listed is
                        // skipped too.
                        if (eventType.Equals("Date") || eventType.Equals("Logger type"))
                        {
                            continue;
                        }

                        else if (eventType.Equals("File index", StringComparison.InvariantCultureIgnoreCase))
                        {
                            fileValues[index] = 1;
                        }

                        else if (eventType.Equals("Number of channels", 
                            StringComparison.InvariantCultureIgnoreCase))
                        {
                            fileValues[index] = 2;
                        }

                        else if (eventType.Equals("Sampling Period", StringComparison.InvariantCultureIgnoreCase))
                        {
                            fileValues[index] = 3;
                        }

                        else if (eventType.Equals("ADC Resolution", StringComparison.InvariantCultureIgnoreCase))
                        {
                            fileValues[index] = 4;
                        }

                        else if (eventType.Equals("High pass filter", StringComparison.InvariantCultureIgnoreCase))
                        {
                            fileValues[index] = 5;
                        }

                        else if (eventType.Equals("Low pass filter", StringComparison.InvariantCultureIgnoreCase))
                        {
                            fileValues[index] = 6;
                        }

                        else if (eventType.Equals("Neural data signed", StringComparison.InvariantCultureIgnoreCase))
                        {
                            fileValues[index] = 7;
                        }

                        else if (eventType.Equals("Number of neural bits", StringComparison.InvariantCultureIgnoreCase))
                        {
                            fileValues[index] = 8;
                        }

                        else if (eventType.Equals("Audio Sampling rate", StringComparison.InvariantCultureIgnoreCase))
                        {
                            fileValues[index] = 9;
                        }

                        else if (eventType.Equals("Audio gain", StringComparison.InvariantCultureIgnoreCase))
                        {
                            fileValues[index] = 10;
                        }

                        else if (eventType.Equals("Audio data signed", StringComparison.InvariantCultureIgnoreCase))
                        {
                            fileValues[index] = 11;
                        }

                        else if (eventType.Equals("Number of audio bits", StringComparison.InvariantCultureIgnoreCase))
                        {
                            fileValues[index] = 12;
                        }

                        else if (eventType.Equals("Accelerometer Range", StringComparison.InvariantCultureIgnoreCase))
                        {
                            fileValues[index] = 13;
                        }

                        else if (eventType.Equals("Gyroscope Range", StringComparison.InvariantCultureIgnoreCase))
                        {
                            fileValues[index] = 14;
                        }
                        else
                        {
                            continue;
                        }

                        // Reached only for a listed name, so each code is followed by its value
                        // and index advances by two.
                        float numericalValue = DllInterfaceFunctions.GetValueFromString(eventValue);
                        fileValues[index + 1] = numericalValue;
                        index += 2;
                    }
                }
            }

            return fileValues;
        }


        /// <summary>
        /// Returns the header kept on the first stored record; a null record list is rethrown as
        /// NullReferenceException with a load-first message.
        /// </summary>
        public string GetHeader()
        {
            EventRecordSet localEventRecordSet = EventRecordSet.GetInstance;
            try
            {
                return localEventRecordSet.EventRecords[0].Header;
            }
            catch (NullReferenceException)
            {
                throw new NullReferenceException("Invalid request. You must load in a file before requesting a record.");
            }
        }

        /// <summary>
        /// 0 selects Period and 1 SystemDefined; any other value throws before the setting is
        /// touched, so the previous delimiter stays.
        /// </summary>
        public void ModifyDecimalDelimiter(int decimalDelimiter)
        {
            EventRecordSet localEventRecordSet = EventRecordSet.GetInstance;
            switch (decimalDelimiter)
            {
                case 0:
                    localEventRecordSet.DecimalDelimiter = DecimalDelimiter.Period;
                    break;
                case 1:
                    localEventRecordSet.DecimalDelimiter = DecimalDelimiter.SystemDefined;
                    break;
                default:
                    throw new Exception("You have entered an invalid delimiter. The delimiter has not been changed");
            }
        }

        /// <summary>
        /// Any int is cast to ErrorStatus; a value with no message of its own gets the
        /// unknown-error text.
        /// </summary>
        public string GetErrorAsString(int error)
        {
            return ErrorCodeClass.GetErrorMessage((ErrorStatus)error);
        }

        /// <summary>
        /// Also refreshes the eventRecordSet field from the singleton. The count leaves out the
        /// first stored record, which GetIndexedRecord never returns because of its index shift.
        /// </summary>
        public int GetNumberOfRecords()
        {
            eventRecordSet = EventRecordSet.GetInstance;
            try
            {
                return eventRecordSet.EventRecords.Count - 1;
            }
            catch (NullReferenceException)
            {
                throw new NullReferenceException("Invalid request. You must load in a file before requesting the" +
                                                 " number of records.");
            }
        }


    }
}
