/*
 * Reads the argument list of the older format: an .NLE event log, then an optional .CSV output,
 * then an optional delimiter word.
 */
using System;
using System.IO;

namespace Event_File_Reader_8_8
{
    internal class OldFileCollection : FileCollection
    {
        #region Constructor

        public OldFileCollection() : base()
        {
            // One slot is allocated here because SetUpFileCollection stores the event log at index
            // 0 without allocating.
            int numEventLogFiles = 1;
            EventLogFiles = new string[numEventLogFiles];
        }

        #endregion
        #region Method
        internal override int SetUpFileCollection(string[] args, ProgramRunType programRunType)
        {
            int argsLength = args.Length;
            int arg_start = 0;
            // No arguments return 0 at once. More than three arguments, or a first argument that
            // is not .NLE, return 3.
            if (argsLength == 0)
            {
                return 0;
            }
            else if (argsLength > 3)
            {
                return 3;
            }
            else
            {
                string eventLogFile = args[0];

                if (GetFileTypeByExtension(Path.GetExtension(eventLogFile)) != FileType.OldFileEventLogFile)
                {
                    return 3;
                }
                else
                {
                    EventLogFiles[0] = eventLogFile;
                }

                if (argsLength > 1)
                {
                    // In Dll mode only the event log may be passed, so a second argument returns
                    // 3.
                    if (programRunType == ProgramRunType.Dll)
                    {
                        return 3;
                    }

                    string writeFile = args[1];
                    if (GetFileTypeByExtension(Path.GetExtension(writeFile)) != FileType.WriteToFile)
                    {
                        return 3;
                    }
                    else
                    {
                        WriteToFile = writeFile;
                    }
                }

                if (argsLength > 2)
                {
                    // Only "tab" in any case changes Delimiter; otherwise it keeps its existing
                    // value.
                    if (args[2].Equals("tab", StringComparison.InvariantCultureIgnoreCase))
                    {
                        Delimiter = Delimiter.Tab;
                    }
                }
            }
            // arg_start is not changed anywhere, so a completed setup returns 0.
            return arg_start;
        }
        #endregion
    }
}
