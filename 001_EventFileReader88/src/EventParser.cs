/*
 * Translates between log record type codes and their display names in both directions.
 * DecodeEventType casts a character straight to LogRecordFormats, so each enum value is compared
 * with the character's numeric code. GetEventFromString maps a display name back to a type, the
 * form in which names are turned into types again. The two tables are not exact inverses:
 * DinStatusRecord and PulseIRecord both decode to "Digital in", which maps back to PulseIRecord,
 * and "Event logging error" has no reverse case, so it comes back as UnknownEventRecord.
 */
using System;

namespace Event_File_Reader_8_8
{
    internal static class EventParser
    {
        /// <summary>
        /// Only the character's numeric code matters; a code with no case here, whether or not it
        /// matches an enum member, returns "Unknown event type".
        /// </summary>
        internal static string DecodeEventType(char type)
        {
            switch ((LogRecordFormats)type)
            {
                case LogRecordFormats.ErrorRecord:
                    return "Error";
                case LogRecordFormats.AliveRecord:
                    return "System running";
                case LogRecordFormats.StimulusRecord:
                    return "Stimulus";
                case LogRecordFormats.CommentRecord:
                    return "PC-generated comment";
                case LogRecordFormats.ContinuationRecord:
                    return "Continuation string";
                case LogRecordFormats.FastResetRecord:
                    return "Fast reset";
                // EFRMatlabFunctions looks for records of this type to find the header values of a
                // file.
                case LogRecordFormats.NewFileRecord:
                    return "File started";
                case LogRecordFormats.LedRecord:
                    return "Red-LED event";
                case LogRecordFormats.IrLedRecord:
                    return "Green/IR-LED event";
                case LogRecordFormats.TextRecord:
                    return "Free text";
                case LogRecordFormats.PulseIRecord:
                    return "Digital in";
                case LogRecordFormats.PulseORecord:
                    return "Digital out";
                case LogRecordFormats.IrigRecord:
                    return "IRIG-J2 sequence";
                case LogRecordFormats.ModeChangeRecord:
                    return "Mode change";
                case LogRecordFormats.SyncRecord:
                    return "Clocks synchronized";
                case LogRecordFormats.RecordingParamsRecord:
                    return "Recording parameters";
                case LogRecordFormats.ParamChangeRecord:
                    return "Parameter change";
                // Shares its text with PulseIRecord, so the decoded name alone cannot tell the two
                // apart.
                case LogRecordFormats.DinStatusRecord:
                    return "Digital in";
                case LogRecordFormats.ShutdownRecord:
                    return "Automatic shutdown";
                case LogRecordFormats.GpsOnePpsRecordTransceiver:
                    return "GPS Timing Pulse";
                case LogRecordFormats.GpsOnePpsRecordLogger:
                    return "GPS Time String";
                case LogRecordFormats.StartupRecord:
                    return "Startup";
                case LogRecordFormats.BeepRecord:
                    return "Tone generated";
                case LogRecordFormats.WarningRecord:
                    return "Warning";
                // GetEventFromString has no case for this text, so it maps back to
                // UnknownEventRecord.
                case LogRecordFormats.EventLoggingErrorRecord:
                    return "Event logging error";
                case LogRecordFormats.QuickTestRecord:
                    return "General check";
                // Also reached by UnknownEventRecord itself, which has no case of its own.
                default:
                    return "Unknown event type";
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on the whole text. Anything else, including "Unknown event
        /// type", "Event logging error", different capitalisation and a null string, gives
        /// UnknownEventRecord.
        /// </summary>
        internal static LogRecordFormats GetEventFromString(string eventString)
        {
            switch (eventString)
            {
                case "Error": 
                    return LogRecordFormats.ErrorRecord;
                case "System running": 
                    return LogRecordFormats.AliveRecord;
                case "Stimulus":
                    return LogRecordFormats.StimulusRecord;
                case "PC-generated comment":
                    return LogRecordFormats.CommentRecord;
                case "Continuation string":
                    return LogRecordFormats.ContinuationRecord;
                case "Fast reset":
                    return LogRecordFormats.FastResetRecord;
                case "File started":
                    return LogRecordFormats.NewFileRecord;
                case "Red-LED event":
                    return LogRecordFormats.LedRecord;
                case "Green/IR-LED event":
                    return LogRecordFormats.IrLedRecord;
                case "Free text":
                    return LogRecordFormats.TextRecord;
                // Always PulseIRecord, even for a record that was decoded from DinStatusRecord.
                case "Digital in":
                    return LogRecordFormats.PulseIRecord;
                case "Digital out":
                    return LogRecordFormats.PulseORecord;
                case "IRIG-J2 sequence":
                    return LogRecordFormats.IrigRecord;
                case "Mode change":
                    return LogRecordFormats.ModeChangeRecord;
                case "Clocks synchronized":
                    return LogRecordFormats.SyncRecord;
                case "Recording parameters":
                    return LogRecordFormats.RecordingParamsRecord;
                case "Parameter change":
                    return LogRecordFormats.ParamChangeRecord;
                case "Automatic shutdown":
                    return LogRecordFormats.ShutdownRecord;
                case "GPS Timing Pulse":
                    return LogRecordFormats.GpsOnePpsRecordTransceiver;
                case "GPS Time String":
                    return LogRecordFormats.GpsOnePpsRecordLogger;
                case "Startup":
                    return LogRecordFormats.StartupRecord;
                case "Tone generated":
                    return LogRecordFormats.BeepRecord;
                case "Warning":
                    return LogRecordFormats.WarningRecord;
                case "General check":
                    return LogRecordFormats.QuickTestRecord;
                default:
                    return LogRecordFormats.UnknownEventRecord;
            }
        }
    }
}
