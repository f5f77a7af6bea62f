/*
 * Maps file extensions to file types and checks input names for the file-collection classes.
 * Subclasses fill the protected-set properties from command-line style arguments in
 * SetUpFileCollection and use these static helpers to classify each argument.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Event_File_Reader_8_8
{
    internal abstract class FileCollection
    {
        public string WriteToFile { get; protected set; }
        public FileSetType FileSetType { get; protected set; }
        public Delimiter Delimiter { get; protected set; }            // .CSV delimiter
        public string[] EventLogFiles { get; protected set; }

        public FileCollection()
        {
        }

        /// <summary>
        /// Expects the extension with its leading dot, as Path.GetExtension returns it, and
        /// compares ignoring case. .NLE, .DF1/.XF1 and .CSV each map to a type; anything else maps
        /// to Invalid.
        /// </summary>
        internal static FileType GetFileTypeByExtension(string extension)
        {
            if (extension.Equals(".NLE", StringComparison.InvariantCultureIgnoreCase))
            {
                return FileType.OldFileEventLogFile;
            }
            else if (extension.Equals(".DF1", StringComparison.InvariantCultureIgnoreCase) | extension.Equals(".XF1", StringComparison.InvariantCultureIgnoreCase))
            {
                return FileType.NewFileFormat;
            }
            else if (extension.Equals(".CSV", StringComparison.InvariantCultureIgnoreCase))
            {
                return FileType.WriteToFile;
            }
            else
            {
                return FileType.Invalid;
            }
        }

        protected static bool DoesFileContainExtension(string fileName)
        {
            string[] fileNameExtStrParts = fileName.Split('.');

            // Path.GetExtension gives an empty string for names like "data" or "data.". The
            // message box runs on a pool task, so this returns false at once without waiting for
            // the user.
            if (string.IsNullOrEmpty(Path.GetExtension(fileName)))
            {
                Task.Factory.StartNew(() =>
                       MessageBox.Show(String.Format("File {0} does not contain a proper extension", fileName))
                );
                return false;
            }
            return true;
        }
        internal abstract int SetUpFileCollection(string[] args, ProgramRunType programRunType);
        internal static ErrorStatus CheckValidReadFile(string fullFileName)
        {
            string fileName = Path.GetFileName(fullFileName);
            if (!DoesFileContainExtension(fileName))
            {
                return ErrorStatus.InvalidFileCollection;
            }

            FileType fileType = GetFileTypeByExtension(Path.GetExtension(fileName));
            // Only readable formats pass, so a .CSV name is rejected as a read file even though
            // its extension is known.
            if (fileType == FileType.OldFileEventLogFile | fileType == FileType.NewFileFormat)
            {
                return ErrorStatus.Ok;
            }
            else
            {
                return ErrorStatus.InvalidFileCollection;
            }
        }

        protected static Delimiter SetDelimiter(string delimString)
        {
            // Any text other than "tab" in any case, including an unknown word, yields Comma.
            Delimiter delim = Delimiter.Comma;
            if (delimString.Equals("tab", StringComparison.InvariantCultureIgnoreCase))
            {
                delim = Delimiter.Tab;
            }
            return delim;
        }
    }
}
