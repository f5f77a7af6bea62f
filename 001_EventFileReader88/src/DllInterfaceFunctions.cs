using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using System.Data.Common;


namespace Event_File_Reader_8_8
{
    /// <summary>
    /// DLL write and standard functions for the add-on.
    /// </summary>
    public static class DllInterfaceFunctions
    {
        /// <summary>
        /// Slot layout of the array passed to GetIndexedRecord: 0 event number, 1 type, 2
        /// timestamp, 3 ms from midnight, 4 time source, 5 details.
        /// </summary>
        private const int numberOfFields = 6;

        public static event EventHandler<FileLoadedEventArgs> WriteFileLoaded;

        /// <summary>
        /// One shared source serves both loading and compressing, so Cancel always targets the most
        /// recently started operation.
        /// </summary>
        private static CancellationTokenSource Source;
        private static CancellationToken Token;

        public static bool IsCanceled = false;
        /// <summary>
        /// Set back to false when CompressFiles starts, and set to true only when a compressor
        /// returns without being canceled.
        /// </summary>
        public static bool IsCompleted = false;

        /// <summary>
        /// Simple example of calling a DLL function to return a value.
        /// </summary>
        /// <returns></returns>
        public static int OneMillion()
        {
            return 1000000;
        }

        /// <summary>
        /// Multiplies two integers together.
        /// </summary>
        /// <param name="a">int a.</param>
        /// <param name="b">int b.</param>
        /// <returns>an int, the result of a * b.</returns>
        public static int Multiply(int a, int b)
        {
            // Runs unchecked by default, so an overflowing product wraps around instead of
            // throwing.
            return a * b;
        }

        /// <summary>
        /// Accepts a string input and return a differing string as output.
        /// </summary>
        /// <param name="pos">A string.</param>
        /// <returns>A string with either "yes" or "no".</returns>
        public static string AreYouPositive(string pos)
        {
            // Exact, case-sensitive match. A null argument throws.
            if (pos.Equals("Positive")) return "yes";
            else return "no";
        }
        
        /// <summary>
        /// Compresses event data from the source files. Event records are collected from the source files and isolated. These are then rewritten without certain details.
        /// </summary>
        /// <param name="fileNames">Source files to collect event data from.</param>
        /// <param name="writeToFile">Compressed event data file to be written to.</param>
        /// <param name="showUI">Selects the compressor used to write the file.</param>
        /// <returns>Error as an integer, default is zero.</returns>
        public static int CompressFiles(string[] fileNames, string writeToFile, int? cancelAfter = null, bool showUI = false)
        {
            IsCompleted = false;
            int result = 0;
            // The task is not awaited, so this method returns 0 while compression is still
            // running. Callers watch IsCompleted to know when it has finished. A failure found
            // before the work starts comes back here: its code, or -1 for an exception.
            Task<int> compress = CompressFilesAsync(fileNames, writeToFile, cancelAfter, showUI);
            if (compress.IsCompleted) result = compress.Status == TaskStatus.RanToCompletion ? compress.Result : -1;

            return result;
        }

        /// <summary>
        /// Asynchronous method to compress files. Checks that the files are in the new file format and runs either the FileCompressor class or the EventsCompressor class.
        /// </summary>
        /// <param name="fileNames">Source files to collect event data from.</param>
        /// <param name="writeToFile">Compressed event data file to be written to.</param>
        /// <param name="showUI">Selects the compressor used to write the file.</param>
        private static async Task<int> CompressFilesAsync(string[] fileNames, string writeToFile, int? cancelAfter, bool showUI = false)
        {

            // The previous source is disposed before it is replaced, as in LoadFilesAsync.
            Source?.Dispose();
            Source = new CancellationTokenSource();
            Token = Source.Token;

            if (cancelAfter != null && cancelAfter > 0)
            {
                // cancelAfter is in seconds, so 5 gives 5000 ms. A null, zero or negative value
                // means no timeout.
                Source.CancelAfter((int)cancelAfter * 1000);
            }

            ErrorCodeClass errorStatus = new ErrorCodeClass();

            // Only the first file's extension is checked, so the array must not be empty. Return
            // code 3 means the format is not supported.
            if (FileCollection.GetFileTypeByExtension(Path.GetExtension(fileNames[0])) != FileType.NewFileFormat) return 3;

            // Assume Default settings
            int wrapCharLocation = 4;
            string directory = Path.GetDirectoryName(writeToFile);
            string outputFile = Path.GetFileName(writeToFile);
            // The recording name is the first four characters of the output file name, so a
            // shorter name throws.
            string recordingName = outputFile.Substring(0, wrapCharLocation);

            if (showUI == false)
            {
	                       
                // A negative progress value reports cancellation. Any other value is a zero-based
                // file index, printed one-based.
                IProgress<int> progress = new Progress<int>(value =>
	            {
		            if (value >= 0)
			            Console.WriteLine("File " + (value + 1) + " loaded");
		            else
			            Console.WriteLine("Canceled");
	            });

	            try
	            {
		            FileCompressor fileCompressor = new FileCompressor(fileNames, writeToFile);
		            // Runs on the thread pool and observes Token, so Cancel or the timeout
		            // surfaces here as OperationCanceledException and returns -1.
		            errorStatus.ErrorStatus = (ErrorStatus) await Task.Run(() => fileCompressor.ProcessFiles(progress, Token));
	            }
	            catch (OperationCanceledException)
	            {
		            return -1;
	            }
                IsCompleted = true;
	            return (int) errorStatus.ErrorStatus;
            }
            else
            {
                try
                {
                    // This branch is not given Token.
                    var compressor = new EventsCompressor();
                    errorStatus.ErrorStatus = (ErrorStatus)await compressor.CombineFiles(fileNames, outputFile, directory, recordingName);
                    IsCompleted = true;
                }
                catch (OperationCanceledException e)
                {
                    return -1;
                }

                return (int)errorStatus.ErrorStatus;
            }
            

        }

        /// <summary>
        /// Load the data from the supplied files.
        /// </summary>
        /// <param name="fileNames">A string array with all the file names, must include directories where they are located.</param>
        /// <returns>an integer with the error code if there is one, a number greater than 0 means there is an error.</returns>
        public static int LoadFiles(string[] fileNames, int? cancelAfter = null)
        {
            // Assume default of error.
            int errorStatus = -1;
            // Call our LoadFilesAsync that loads our files asynchronously.
            Task<int> loadFile = LoadFilesAsync(fileNames, cancelAfter);

            // Wait until the Task has completed.
            while (loadFile.Status == TaskStatus.WaitingForActivation || loadFile.Status == TaskStatus.WaitingToRun || loadFile.Status == TaskStatus.Running || loadFile.Status == TaskStatus.WaitingForChildrenToComplete)
            {
                // Blocks the calling thread, checking every 50 ms until the task is no longer
                // pending or running.
                System.Threading.Thread.Sleep(50);
            }

            // When retrieving the result of the task.
            if (loadFile.Status == TaskStatus.RanToCompletion)
            {
                // The result is read only on RanToCompletion. A faulted or canceled task leaves
                // the default of -1.
                errorStatus = loadFile.Result;
            }

            return errorStatus;
        }

        internal static async Task<int> LoadFilesAsync(string[] fileNames, int? cancelAfter = null)
        {

            // The previous source is disposed before it is replaced, so a Cancel call after this
            // point reaches only this load.
            Source?.Dispose();
            Source = new CancellationTokenSource();

            Token = Source.Token;

            if (cancelAfter != null && cancelAfter > 0)
            {
                Source.CancelAfter((int)cancelAfter * 1000);
            }

            EventRecordSet eventRecordSet = EventRecordSet.GetInstance;

            // Unsubscribing first keeps repeated loads from attaching the handler twice to the
            // shared singleton, which would print each file twice.
            eventRecordSet.FileLoaded -= EventRecordSet_FileLoaded;
            eventRecordSet.FileLoaded += EventRecordSet_FileLoaded;
            // ErrorCodeClass is used in the ExtractEvents methods to collect the error status if there is one.
            ErrorCodeClass errorStatus = new ErrorCodeClass();


            // The first file's extension picks the reader for every file in the array.
            FileType extension = FileCollection.GetFileTypeByExtension(Path.GetExtension(fileNames[0]));
            FileCollection fileCollection;

            // Check for the currect extention.
            if (extension == FileType.OldFileEventLogFile) fileCollection = new OldFileCollection();
            else if (extension == FileType.NewFileFormat) fileCollection = new NewFileCollection();
            else return 3;

            // Setup errors return before any events are read.
            errorStatus.ErrorStatus = (ErrorStatus)fileCollection.SetUpFileCollection(fileNames, ProgramRunType.Dll);
            if (errorStatus.ErrorStatus != ErrorStatus.Ok)
            {
                return (int)errorStatus.ErrorStatus;
            }

            // Old-format errors come back through errorStatus, so they are checked right after
            // extraction.
            if (fileCollection is OldFileCollection)
            {
                eventRecordSet.ExtractEvents(((OldFileCollection)fileCollection).EventLogFiles.ToList(), ProgramRunType.Dll, errorStatus, token: Token);
            }
            if (errorStatus.ErrorStatus != ErrorStatus.Ok)
            {
                return (int)errorStatus.ErrorStatus;
            }

            // For rec files.
            if (fileCollection is NewFileCollection)
            {
                IProgress<int> progress = new Progress<int>(value =>
                {
                    if (value >= 0)
                        Console.WriteLine("File " + (value + 1) + " loaded");
                    else
                        Console.WriteLine("Canceled");
                });
                
                try
                {
                    // Cancellation of new-format files returns -1. After extraction, the events
                    // are sorted by time across files. Old-format events are never sorted here.
                    errorStatus = eventRecordSet.ExtractEvents(((NewFileCollection)fileCollection).FilesToRead, ProgramRunType.Dll, errorStatus, progress: null, token: Token);
                }
                catch (OperationCanceledException e)
                {
                    return -1;
                }
                // Sort events from .rec files.
                eventRecordSet.SortEventsByTime(fileCollection);
            }

            return (int)errorStatus.ErrorStatus;
        }

        /// <summary>
        /// Button used to cancel loading/compressing files.
        /// </summary>
        private static void Btn_Cancel_Click(object sender, EventArgs e)
        {
            Cancel();
        }

        /// <summary>
        /// Cancel loading/compressing files.
        /// </summary>
        public static void Cancel()
        {
            // Does nothing if no load or compress has created a source yet.
            Source?.Cancel();
        }

        /// <summary>
        /// Event occurs when file is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">The index of the file in the list of files supplied.</param>
        private static void EventRecordSet_FileLoaded(object sender, FileLoadedEventArgs e)
        {
            WriteFileIndex(sender, e);
            WriteFileLoaded?.Invoke(sender, e);
        }

        /// <summary>
        /// Writes the index to the console of the file loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">The index of the file in the list of files supplied.</param>
        private static void WriteFileIndex(object sender, FileLoadedEventArgs e)
        {
            Console.WriteLine("File " + e.number + " loaded");
        }

        /// <summary>
        /// Retrieves a the value of an event record in the list of event records as an array of strings.
        /// </summary>
        /// <param name="index">The index of the event record to retrieve</param>
        /// <param name="record">The string array to be written to.</param>
        /// <returns></returns>
        public static int GetIndexedRecord(int index, string[] record)
        {
            // The array must have exactly six slots, and this method fills it in place.
            if (record.Length != numberOfFields) return 9; // Error ArrayLengthErr = 9

            if (index < 0) return 7; // Error IndexOutOfRangeErr = 7;

            EventRecordSet eventRecordSet = EventRecordSet.GetInstance;

            // Element 0 holds the header, so caller index i maps to element i + 1. The valid range
            // is 0 to Count - 2, for example 0 to 99 when Count is 101.
            if (index >= eventRecordSet.EventRecords.Count - 1) return 7;

            EventRecord eventRecord;

            try
            {
                eventRecord = eventRecordSet.EventRecords[index + 1];
            }
            catch (NullReferenceException)
            {
                return 6; // Error BadIdentifier = 6
            }

            record[1] = eventRecord.EventType;
            record[2] = eventRecord.TimeStamp;

            // With Period selected, commas become periods, so output from a comma-decimal culture
            // still reads "12.5". Otherwise the current culture's format is kept.
            if (eventRecordSet.DecimalDelimiter == DecimalDelimiter.Period)
            {
                record[0] = eventRecord.EventNumber.ToString().Replace(',', '.');
                record[3] = eventRecord.TimeMsFromMidnight.ToString().Replace(',', '.');
            }
            else
            {
                record[0] = eventRecord.EventNumber.ToString();
                record[3] = eventRecord.TimeMsFromMidnight.ToString();
            }
            record[4] = eventRecord.TimeSource;
            record[5] = eventRecord.Details;
            
            return 0;
        }

        /// <summary>
        /// Gets the values from a new or old .res file and returns them associated with their category. Uses Regex to get the needed values.
        /// </summary>
        /// <param name="values">Array of the values to be returned to write app.</param>
        /// <returns>An error code, 0 or no error if no errors.</returns>
        public static int GetFileEventValues(ref float[] values)
        {
            int numRecords = 0;
            // The count leaves out header element 0, so the loops below scan elements 0 to Count -
            // 1.
            int errorStatusCode = GetNumberOfRecords(ref numRecords);
            EventRecordSet eventRecordSet = EventRecordSet.GetInstance;
            if (Equals(FileType.OldFileEventLogFile, eventRecordSet.FileFormat))
            {
                int valuesIndex = 0;
                for (int i = 0; i <= numRecords; i++)
                {
                    //If it's a log record, then log new file.
                    EventRecord tempRecord = eventRecordSet.EventRecords[i];
                    // The old format writes (id, value) pairs in order. Only the first new-file
                    // record is used.
                    if (tempRecord.EventTypeLogRecord == LogRecordFormats.NewFileRecord)
                    {
                        values[valuesIndex] = (float)FileHeaderIndexes.FileIndex;
                        float Index;
                        Index = GetValueFromString(tempRecord.Details);
                        values[valuesIndex+1] = Index;
                        valuesIndex = valuesIndex + 2;
                        break;
                    }
                }

                // The header is split on ';' into "name = value" entries. Example: "Sampling
                // Period = 20; ADC Resolution = 12" gives the pairs (SamplingPeriod, 20) and
                // (AdcResolution, 12) after the file-index pair.
                string[] valsSplitted = eventRecordSet.EventRecords[0].Header.Split(';');

                foreach (string val in valsSplitted)
                {
                    string valit = val;
                    // Every entry longer than one character must contain '=', or indexing [1]
                    // throws.
                    if (valit.Length > 1)
                    {
                        if (valit[0].Equals(' '))
                        {
                            // An empty trim-character array makes TrimStart and TrimEnd remove
                            // whitespace.
                            valit = valit.TrimStart(new char[] { });
                        }

                        string varName = valit.Split('=')[0].TrimEnd(new char[] { });
                        string varValue = valit.Split('=')[1].TrimStart(new char[] { });

                        if (varName.Equals("Sampling Period", StringComparison.InvariantCultureIgnoreCase))
                        {
                            values[valuesIndex] = (int)FileHeaderIndexes.SamplingPeriod;
                        }
                        else if (varName.Equals("ADC Resolution", StringComparison.InvariantCultureIgnoreCase))
                        {
                            values[valuesIndex] = (int)FileHeaderIndexes.AdcResolution;
                        }
                        else
                        {
                            // Unknown names write nothing and do not advance valuesIndex, so the
                            // pairs stay packed together.
                            continue;
                        }

                        float val1;
                        val1 = GetValueFromString(varValue);
                        values[valuesIndex+1] = val1;
                        valuesIndex = valuesIndex + 2;
                    }
                }
            }
            else if (Equals(FileType.NewFileFormat, eventRecordSet.FileFormat))
            {
                // The new format writes to fixed slots indexed by FileHeaderIndexes, so values
                // must be long enough for the largest index.
                EventRecord tempRecord = eventRecordSet.EventRecords[0];
                int newFileIndex = 0;
                for (int i = 0; i <= numRecords; i++)
                {
                    tempRecord = eventRecordSet.EventRecords[i];
                    //If it's a log record, then log new file.
                    if (tempRecord.EventTypeLogRecord == LogRecordFormats.NewFileRecord)
                    {
                        newFileIndex = i;
                        break;
                    }
                }
                string logrecord = "";
                // Settings can span several consecutive new-file records, so their details are
                // joined before splitting. If no new-file record is found, the string stays empty
                // and nothing is written.
                while(tempRecord.EventTypeLogRecord == LogRecordFormats.NewFileRecord)
                {
                    logrecord += tempRecord.Details;
                    newFileIndex++;
                    if (newFileIndex >= eventRecordSet.EventRecords.Count)
                        break;
                    tempRecord = eventRecordSet.EventRecords[newFileIndex];
                }

                string[] valsSplitted = logrecord.Split(';');
                
                foreach (string val in valsSplitted)
                {
                    string valit = val;
                    // A trailing "; " produces a blank entry, which is skipped here.
                    if(valit.Trim().Length >= 1)
                    {
                        valit = valit.Trim();

                        string varName = valit.Split('=')[0].TrimEnd(new char[] { });
                        string varValue = valit.Split('=')[1].TrimStart(new char[] { });

                        // These two names are skipped by exact, case-sensitive comparison.
                        if (varName.Equals("Date") || varName.Equals("Logger type"))
                        {
                            continue;
                        }
                        else if (varName.Equals("File index", StringComparison.InvariantCultureIgnoreCase))
                        {
                            ParseValue((int)FileHeaderIndexes.FileIndex, varValue, ref values);
                        }
                        else if (varName.Equals("Number of channels", StringComparison.InvariantCultureIgnoreCase))
                        {
                            ParseValue((int)FileHeaderIndexes.NumberOfChannels, varValue, ref values);
                        }
                        else if (varName.Equals("Sampling Period", StringComparison.InvariantCultureIgnoreCase))
                        {
                            ParseValue((int)FileHeaderIndexes.SamplingPeriod, varValue, ref values);
                        }
                        else if (varName.Equals("ADC Resolution", StringComparison.InvariantCultureIgnoreCase))
                        {
                            ParseValue((int)FileHeaderIndexes.AdcResolution, varValue, ref values);
                        }
                        else if (varName.Equals("High pass filter", StringComparison.InvariantCultureIgnoreCase))
                        {
                            ParseValue((int)FileHeaderIndexes.HighPassFilter, varValue, ref values);
                        }
                        else if (varName.Equals("Low pass filter", StringComparison.InvariantCultureIgnoreCase))
                        {
                            ParseValue((int)FileHeaderIndexes.LowPassFilter, varValue, ref values);
                        }
                        else if (varName.Equals("Neural data signed", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Case-sensitive: only a lowercase "true" anywhere in the entry gives
                            // 1. Anything else gives 0.
                            if(valit.Contains("true"))
                                values[(int)FileHeaderIndexes.NeuralDataSigned] = 1;
                            else
                                values[(int)FileHeaderIndexes.NeuralDataSigned] = 0;
                        }
                        else if (varName.Equals("Number of neural bits", StringComparison.InvariantCultureIgnoreCase))
                        {
                            ParseValue((int)FileHeaderIndexes.NumberOfNeuralBits, varValue, ref values);
                        }
                        else if (varName.Equals("Audio Sampling rate", StringComparison.InvariantCultureIgnoreCase))
                        {
                            ParseValue((int)FileHeaderIndexes.AudioSignalSamplingRate, varValue, ref values);
                        }
                        else if (varName.Equals("Audio gain", StringComparison.InvariantCultureIgnoreCase))
                        {
                            ParseValue((int)FileHeaderIndexes.AudioGain, varValue, ref values);
                        }
                        else if (varName.Equals("Audio data signed", StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (valit.Contains("true"))
                                values[(int)FileHeaderIndexes.AudioDataSigned] = 1;
                            else
                                values[(int)FileHeaderIndexes.AudioDataSigned] = 0;
                        }
                        else if (varName.Equals("Number of audio bits", StringComparison.InvariantCultureIgnoreCase))
                        {
                            ParseValue((int)FileHeaderIndexes.NumberOfAudioBits, varValue, ref values);
                        }
                        else if (varName.Equals("Accelerometer Range", StringComparison.InvariantCultureIgnoreCase))
                        {
                            ParseValue((int)FileHeaderIndexes.AccelerometerRange, varValue, ref values);
                        }
                        else if (varName.Equals("Gyroscope Range", StringComparison.InvariantCultureIgnoreCase))
                        {
                            ParseValue((int)FileHeaderIndexes.GyroscopeRange, varValue, ref values);
                        }
                    }
                }
            }

            return errorStatusCode;

        }

        /// <summary>
        /// Gets the values from a value string into a float, using Regex. And copies float it into an array.
        /// </summary>
        /// <param name="index">Index of float array.</param>
        /// <param name="val">String containing a double value.</param>
        /// <param name="values">Float values.</param>
        private static void ParseValue(int index, string val, ref float[] values)
        {
            // The match takes the first unsigned number, so a sign is dropped. Example: "-3.5 dB"
            // gives 3.5.
            Match m = Regex.Match(val, @"\d+(\.\d+)?");
            float sub = 0;
            if (float.TryParse(m.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out sub))
            {
                values[index] = float.Parse(m.ToString(), CultureInfo.InvariantCulture);
            }
            else
            {
                // If no number is found, the slot gets this fixed sentinel instead of being left
                // unchanged.
                values[index] = (float)-123456789.12345679;
            }
        }

        /// <summary>
        /// Gets the value of the string using regex.
        /// </summary>
        /// <param name="val">String with value.</param>
        /// <returns></returns>
        internal static float GetValueFromString(string val)
        {
            float returnVal = 0;
            // Unlike ParseValue, this keeps a leading sign, and it returns 0 when nothing matches.
            // Example: "12.5kHz" gives 12.5.
            Match match = Regex.Match(val, "([-+]?[0-9]*\\.?[0-9]+)");
            if (match.Success)
            {
                // The match holds a dot, so it is parsed with the invariant culture.
                returnVal = Convert.ToSingle(match.Groups[1].Value, CultureInfo.InvariantCulture);
            }
            return returnVal;
        }

        /// <summary>
        /// Gets the header of the .res file (first object in the list of event records).
        /// </summary>
        /// <param name="header">String header, to be written to.</param>
        /// <returns>Integer representing error. 0 if no error. </returns>
        public static int GetHeader(ref string header)
        {
            EventRecordSet eventRecordSet = EventRecordSet.GetInstance;
            header = null;
            try
            {
                // The header is stored on element 0 of the record list. A null list returns 6.
                header = eventRecordSet.EventRecords[0].Header;
                return 0;
            }
            catch (NullReferenceException)
            {
                return 6; // Error BadIdentifier = 6
            }
        }

        /// <summary>
        /// Modifies the decimal delimiter. Either periods (.) or the system default.
        /// </summary>
        /// <param name="decimalDelimiter">Integer representing the desired decimal delimiter.</param>
        /// <returns>An integer representing an error it there is one. Zero means no error or would show no error.</returns>
        public static int ModifyDecimalDelimiter(int decimalDelimiter)
        {
            EventRecordSet eventRecordSet = EventRecordSet.GetInstance;
            // 0 selects periods and 1 the system format. Any other value leaves the setting
            // unchanged and returns 8.
            switch (decimalDelimiter)
            {
                case 0:
                    eventRecordSet.DecimalDelimiter = DecimalDelimiter.Period;
                    return 0;
                case 1:
                    eventRecordSet.DecimalDelimiter = DecimalDelimiter.SystemDefined;
                    return 0;
                default:
                    return 8; // Error NoDllEntryPoint = 8
            }
        }

        /// <summary>
        /// Gets the error as a string rather than an integer.
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        public static string GetErrorAsString(int error)
        {
            // The int is cast without a range check.
            return ErrorCodeClass.GetErrorMessage((ErrorStatus)error);
        }

        /// <summary>
        /// Gets the number of Records in our list of event records.
        /// </summary>
        /// <param name="numRecords">Integer representing the number of records.</param>
        /// <returns>Integer representing an error if theres one.</returns>
        public static int GetNumberOfRecords(ref int numRecords)
        {
            EventRecordSet eventRecordSet = EventRecordSet.GetInstance;
            try
            {
                // Leaves out header element 0, so this count matches the range GetIndexedRecord
                // accepts.
                numRecords = eventRecordSet.EventRecords.Count - 1;
                return 0;
            }
            catch (NullReferenceException)
            {
                return 6; // Error BadIdentifier = 6
            }
        }
    }
}
