/*
 * Carries one operation's outcome as an ErrorStatus that starts at Ok and is overwritten when a
 * step fails, and turns any status into a message for the user. LoadFiles passes one instance into
 * extraction and returns its status afterwards as an int.
 */
namespace Event_File_Reader_8_8
{
    class ErrorCodeClass
    {
        /// <summary>
        /// Written by extraction and read back by LoadFiles, which casts it to int for the caller.
        /// </summary>
        internal ErrorStatus ErrorStatus { get; set; }

        /// <summary>
        /// Defaults to Ok, so a step that finds no problem need not write anything.
        /// </summary>
        internal ErrorCodeClass()
        {
            ErrorStatus = ErrorStatus.Ok;
        }

        /// <summary>
        /// A pure lookup with no state; any value without its own case, including an integer cast
        /// from outside the enum, falls to the unknown-error text.
        /// </summary>
        internal static string GetErrorMessage(ErrorStatus errorStatus)
        {
            switch (errorStatus)
            {
                case ErrorStatus.Canceled:
                    return "Operation canceled before completeion.";
                case ErrorStatus.Ok:
                    return "Executed successfully.";
                case ErrorStatus.UnauthorizedFileAccess:
                    return "Error: Unauthorized file access.";
                case ErrorStatus.InputFileNotFound:
                    return "Error: The file you have requested could not be found.";
                case ErrorStatus.InvalidFileCollection:
                    return "Error: The file collection you have requested was invalid. Files must have matching prefixes" +
                    " and be continuously numbered and have the correct extensions.";
                case ErrorStatus.FailedToWriteToCSV:
                    return "Error: Failed to write to CSV file.";
                case ErrorStatus.CorruptedSettingsFile:
                    return "Error: The settings file has been corrupted.";
                case ErrorStatus.ReferenceToUnloadedFile:
                    return "Error: No file has been loaded. Please load a file before requesting information about" +
                    " the event log file.";
                case ErrorStatus.InvalidRecordRequest:
                    return "Error: The record you have requested is out of range. Please request a record greater than or" +
                    " equal to zero, and less than the number of records in the file.";
                case ErrorStatus.IncorrectBufferSize:
                    return "Error: The input buffer size was incorrect.";
                case ErrorStatus.InvalidDelimiter:
                    return "Error: The decimal delimiter you have entered is invalid. Please enter 0 to set the decimal" +
                    " delimiter to a period or 1 to set the decimal delimiter to a comma.";
                default:
                    return "Error: An unknown error has occurred.";
            }
        }
    }

}
