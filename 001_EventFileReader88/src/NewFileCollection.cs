/*
 * Turns an argument list of new-format data files, an optional .CSV output and an optional
 * delimiter into an ordered read list. SetUpFileCollection resets the state and classifies the
 * arguments by position. It then moves every name containing "Event000" into EventLogFiles, checks
 * that the remaining data files share a four-character prefix and carry consecutive four-digit
 * indices, sorts them and puts the event logs back in front. ParseSecondLastArgument must run
 * before ParseFinalArgument, because the final argument is read as a delimiter only when the
 * second-last one already set WriteToFile. Results come back as an ErrorStatus cast to int.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Event_File_Reader_8_8
{
    internal class NewFileCollection : FileCollection
    {
        #region Properties
        public List<string> FilesToRead
        {
            get;
            protected set;
        }
        #endregion
        #region Constructors
        public NewFileCollection() : base()
        {
        }
        #endregion
        #region Methods
        /// <summary>
        /// Resets Delimiter, the read list and WriteToFile first, so a second call on the same
        /// object starts over. Example: A0001.DF1 A0002.DF1 out.csv tab gives reads A0001 and
        /// A0002, WriteToFile out.csv and a Tab delimiter.
        /// </summary>
        internal override int SetUpFileCollection(string[] args, ProgramRunType programRunType)
        {
            Delimiter = Delimiter.Comma;
            FilesToRead = new List<string>((int)args.Length);
            WriteToFile = null;

            ErrorStatus programError = ErrorStatus.Ok;

            // In Dll mode every argument must be a .DF1 or .XF1 file, so neither a .CSV output nor
            // a delimiter word can be passed there.
            if (programRunType == ProgramRunType.Dll)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    if (GetFileTypeByExtension(Path.GetExtension(args[i])) != FileType.NewFileFormat)
                    {
                        return (int)ErrorStatus.InvalidFileCollection;
                    }
                }
            }

            // With one or two arguments the first must be a data file. A second may be another
            // data file or the .CSV output, and no delimiter is possible.
            if (args.Length < 3)
            {
                //Parse first two input(s)
                string serialFile_1 = args[0];

                FileType fileType = GetFileTypeByExtension(Path.GetExtension(serialFile_1));
                if (fileType == FileType.NewFileFormat)
                {
                    FilesToRead.Add(serialFile_1);
                }
                else
                {
                    programError = ErrorStatus.InvalidFileCollection;
                    Task.Factory.StartNew(() =>
                            MessageBox.Show(String.Format("Error status: {0} not new file format", programError)));
                    return (int)programError;
                }

                if (args.Length == 1)
                {
                    return (int)programError;
                }

                string serialFile_2 = args[1];

                fileType = GetFileTypeByExtension(Path.GetExtension(serialFile_2));
                if (fileType == FileType.NewFileFormat)
                {
                    FilesToRead.Add(serialFile_2);
                }
                else if (fileType == FileType.WriteToFile)
                {
                    WriteToFile = serialFile_2;
                }
                else
                {
                    Task.Factory.StartNew(() =>
                         MessageBox.Show(String.Format("Error status: Invalid File Collection", programError)));
                    return (int)ErrorStatus.InvalidFileCollection;
                }
            }
            else
            {   //args.Length >= 3
                //Second last input is either a file to be read or the write file

                programError = ParseSecondLastArgument(args);
                if (programError != ErrorStatus.Ok)
                {
                    MessageBox.Show(String.Format("Error status: {0} Failed to parse second last arg\nFilename: {1}",
                            programError, args[args.Length - 2]));
                    return (int)programError;
                }
                //Final input is either a file to be read, the write file or the delimiter
                programError = ParseFinalArgument(args);
                if (programError != ErrorStatus.Ok)
                {
                    Task.Factory.StartNew(() =>
                       MessageBox.Show(String.Format("Error status: {0} failed to parse final arg\nFilename: {1}",
                            programError, args[args.Length - 1])));
                    return (int)programError;
                }

                //Seperate the read file(s) from the other file(s) and add to a List
                for (int i = 0; i < args.Length - 2; i++)
                {
                    // Everything before the last two arguments must be a data file, because the
                    // last two were already taken by the two Parse methods.
                    if (GetFileTypeByExtension(Path.GetExtension(args[i])) == FileType.NewFileFormat)
                    {
                        FilesToRead.Add(args[i]);
                    }
                    else
                    {
                        Task.Factory.StartNew(() =>
                            MessageBox.Show(String.Format("Error status: Input file not found", programError)));
                        return (int)ErrorStatus.InputFileNotFound;
                    }
                }
            }

            // Event logs are picked by a case-insensitive "Event000" anywhere in the path, so they
            // skip the prefix and numbering checks below.
            EventLogFiles = FilesToRead.FindAll
                    (x => x.IndexOf("Event000", StringComparison.InvariantCultureIgnoreCase) >= 0).ToArray();
            
            for (int eventLogIdx = 0; eventLogIdx < EventLogFiles.Length; eventLogIdx++)
            {
                // Each entry removes one case-insensitive match. FindAll lists a duplicated name
                // once per occurrence, so every copy leaves the data list.
                FilesToRead.RemoveAt(FilesToRead.FindIndex(x => x.Equals(EventLogFiles[eventLogIdx], StringComparison.InvariantCultureIgnoreCase)));
            }

            // Event logs alone leave no data files to check.
            if (FilesToRead.Count > 0) programError = CheckFilesPrefix();
            // The numbering is checked only when the prefixes match, so the first failure is kept.
            if (programError == ErrorStatus.Ok && FilesToRead.Count > 0) programError = CheckFileNumbering();

            // Sorting puts data files with one folder, one prefix and padded four-digit indices in
            // index order, and the event logs are then inserted ahead of them in the order given.
            FilesToRead.Sort();
            FilesToRead.InsertRange(0, EventLogFiles);

            // Existence is checked only after the name checks, so a missing file replaces an
            // earlier prefix or numbering error in the result.
            for (int i = 0; i < FilesToRead.Count; i++)
            {
                if (!File.Exists(FilesToRead[i]))
                {
                    Task.Factory.StartNew(() =>
                        MessageBox.Show(String.Format("Error status: Input File Not Found - file does not exist", programError)));
                    return (int)ErrorStatus.InputFileNotFound;
                }
            }
            // A prefix or numbering failure still leaves FilesToRead and EventLogFiles fully
            // built; only the returned status reports it.
            return (int)programError;
        }
        protected ErrorStatus ParseSecondLastArgument(string[] args)
        {
            // Cleared here so ParseFinalArgument can tell from null that no output file has been
            // named yet.
            WriteToFile = null;

            string secondLastArg = args[args.Length - 2];
            if (!DoesFileContainExtension(secondLastArg))
            {
                return ErrorStatus.InvalidFileCollection;
            }

            FileType fileType = GetFileTypeByExtension(Path.GetExtension(secondLastArg));

            // The second-last argument is either a data file or the .CSV output; .NLE files and
            // unknown extensions fail.
            switch (fileType)
            {
                case FileType.NewFileFormat:
                    FilesToRead.Add(secondLastArg);
                    break;
                case FileType.WriteToFile:
                    WriteToFile = secondLastArg;
                    break;
                case FileType.Invalid:
                default:
                    return ErrorStatus.InvalidFileCollection;
            }
            return ErrorStatus.Ok;
        }
        private ErrorStatus CheckFilesPrefix()
        {
            // Requires file names of at least four characters, since Substring throws otherwise.
            // The comparison is ordinal and case-sensitive, so ABCD0001 and abcd0002 fail.
            string filePrefix = Path.GetFileName(FilesToRead[0]).Substring(0, 4);

            for (int i = 0; i < FilesToRead.Count; i++)
            {
                if (!Path.GetFileName(FilesToRead[i]).Substring(0, 4).Equals(filePrefix))
                {
                    return ErrorStatus.InvalidFileCollection;
                }
            }
            return ErrorStatus.Ok;
        }
        private ErrorStatus CheckFileNumbering()
        {
            // Sorts in place, so FilesToRead is already ordered when this returns, whatever the
            // result.
            FilesToRead.Sort();
            string firstFileName = Path.GetFileName(FilesToRead[0]);
            // nameLength is the index of the last character before the first dot, so nameLength -
            // 4 + 1 starts the last four characters. Example: ABCD0007.DF1 gives base ABCD0007,
            // nameLength 7, Substring(4, 4) = "0007" and index 7.
            int nameLength = firstFileName.Split('.')[0].Length - 1;

            int currFileIndex;
            if (!int.TryParse(firstFileName.Substring(nameLength - 4 + 1, 4), out currFileIndex))
            {
                return ErrorStatus.InvalidFileCollection;
            }

            for (int i = 1; i < FilesToRead.Count; i++)
            {
                string currFileName = Path.GetFileName(FilesToRead[i]);
                nameLength = currFileName.Split('.')[0].Length - 1;
                int nextFileIndex;

                if (!int.TryParse(currFileName.Substring(nameLength - 4 + 1, 4), out nextFileIndex))
                {
                    return ErrorStatus.InvalidFileCollection;
                }

                // Indices must rise by exactly one. 0007 then 0008 passes, while a gap (0007,
                // 0009) or a repeated index fails.
                if (nextFileIndex != currFileIndex + 1)
                {
                    return ErrorStatus.InvalidFileCollection;
                }
                currFileIndex = nextFileIndex;
            }
            return ErrorStatus.Ok;
        }

        protected ErrorStatus ParseFinalArgument(string[] args)
        {
            string finalArg = args[args.Length - 1];
            // With no output file yet, the final argument is a data file or the .CSV output. Once
            // the second-last argument has set WriteToFile, it must be an extensionless delimiter
            // word.
            if (WriteToFile == null)
            {
                if (!DoesFileContainExtension(finalArg))
                {
                    return ErrorStatus.InvalidFileCollection;
                }
                FileType fileType = GetFileTypeByExtension(Path.GetExtension(finalArg));
                switch (fileType)
                {
                    case FileType.NewFileFormat:
                        FilesToRead.Add(finalArg);
                        break;
                    case FileType.WriteToFile:
                        WriteToFile = finalArg;
                        break;
                    case FileType.Invalid:
                    default:
                        return ErrorStatus.InvalidFileCollection;
                }
            }
            else
            {   // Finale arg is the delimiter. delimiter set to comma, else if "tab" set to tab
                if (DoesFileContainExtension(finalArg))
                {
                    return ErrorStatus.InvalidFileCollection;
                }
                // Only "tab" in any case selects Tab; any other word, such as "x", leaves Comma.
                Delimiter = SetDelimiter(finalArg);
            }
            return ErrorStatus.Ok;
        }

        private void ExtractEventLogFromFiles()
        {
            // Keeps the non-event files in their order. Each file containing "Event" is written
            // into the single slot, so only the last one found stays in EventLogFiles.
            List<string> filesToReadTemp = new List<string>(FilesToRead.Count);
            int numEventLogFiles = 1;
            EventLogFiles = new string[numEventLogFiles];
            for (int i = 0; i < FilesToRead.Count; i++)
            {
                if (FilesToRead[i].IndexOf("Event", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    EventLogFiles[0] = FilesToRead[i];
                }
                else
                {
                    filesToReadTemp.Add(FilesToRead[i]);
                }
            }
            FilesToRead = filesToReadTemp;
        }
        #endregion
    }
}
