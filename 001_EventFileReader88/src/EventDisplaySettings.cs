/*
 * Holds which event types are shown, the per-pin names and rise/fall filters, and the time window
 * that keeps warnings as warnings, and stores all of them in an INI file. Each boolean property is
 * named exactly after a LogRecordFormats member, and SetPropertyFromEnum and
 * RetrieveStatusFromRecordType reach it by reflection from the enum name, so the two names must
 * stay identical. ReadSettingsFromFile must run before WriteSettingsToIniFile, FilterDinEvent and
 * the pin setters, because only it allocates the pin arrays. FilterDinEvent rewrites digital-input
 * details using the pin settings, and SetWarningsInfo relabels warnings that have no close
 * neighbour in time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Event_File_Reader_8_8
{
    class EventDisplaySettings
    {
        internal bool ErrorRecord { get; private set; }
        internal bool AliveRecord { get; private set; }
        internal bool StimulusRecord { get; private set; }
        internal bool CommentRecord { get; private set; }
        internal bool ContinuationRecord { get; private set; }
        internal bool GpsOnePpsRecordLogger { get; private set; }
        internal bool GpsOnePpsRecordTransceiver { get; private set; }
        internal bool FastResetRecord { get; private set; }
        internal bool NewFileRecord { get; private set; }
        internal bool IrLedRecord { get; private set; }
        internal bool LedRecord { get; private set; }
        internal bool TextRecord { get; private set; }

        /// <summary>
        /// Setting this also sets DinStatusRecord, so both digital-input record types follow one
        /// switch; DinStatusRecord has no INI key of its own.
        /// </summary>
        internal bool PulseIRecord
        {
            get => pulseIRecord;
            set
            {
                pulseIRecord = value;
                DinStatusRecord = value;
            }
        }

        internal bool PulseORecord { get; private set; }
        internal bool IrigRecord { get; private set; }
        internal bool ModeChangeRecord { get; private set; }
        internal bool SyncRecord { get; private set; }
        internal bool RecordingParamsRecord { get; private set; }
        internal bool ParamChangeRecord { get; private set; }
        internal bool DinStatusRecord { get; private set; }
        internal bool ShutdownRecord { get; private set; }
        internal bool StartupRecord { get; private set; }
        internal bool BeepRecord { get; private set; }
        internal bool WarningRecord { get; private set; }
        internal bool InformationRecord { get; set; }
        internal bool EventLoggingErrorRecord { get; set; }
        internal bool QuickTestRecord { get; set; }
        /// <summary>
        /// Always true, so unknown record types are always shown; it has no setter and no INI key.
        /// </summary>
        internal bool UnknownEventRecord => true;

        internal string[] PinNames { get; private set; }
        internal RiseFallStatus[] RiseFallPinStatus { get; private set; }
        /// <summary>
        /// Pins are numbered 1 to 4 in the INI sections pin1 to pin4, and 0 to 3 in the arrays.
        /// </summary>
        internal const int maxNumberOfPins = 4;

        private bool pulseIRecord;
        internal const string InfoString = "Information";

        /// <summary>
        /// Stays 0 until ReadSettingsFromFile parses it from the Admin section.
        /// </summary>
        private int WarningTimeDifferenceMs { get; set; }
        private const int defaultWarningTimeDiffMs = 50;

        private const string adminString = "Admin";

        /// <summary>
        /// Returns false at the first value that is not exactly "True" or "False" (case-sensitive),
        /// or at a RiseFall or time value that does not parse; properties set before that point
        /// keep their new values. The pin arrays are replaced first, so even a failed read leaves
        /// them allocated.
        /// </summary>
        internal bool ReadSettingsFromFile(string fullFilename)
        {
            PinNames = new string[maxNumberOfPins];
            RiseFallPinStatus = new RiseFallStatus[maxNumberOfPins];

            IniFile iniFile = new IniFile(fullFilename);

            LogRecordFormats[] serializedSettingsList = (LogRecordFormats[])Enum.GetValues(typeof(LogRecordFormats));

            for (int column = 0; column < serializedSettingsList.Length; column++)
            {
                // These three types have no INI entry; this list must match the one in
                // GetListOfSettingsForIniFile.
                if (serializedSettingsList[column] == LogRecordFormats.ContinuationRecord ||
                    serializedSettingsList[column] == LogRecordFormats.DinStatusRecord ||
                    serializedSettingsList[column] == LogRecordFormats.UnknownEventRecord) continue;

                string status = iniFile.Read(serializedSettingsList[column].ToString());
                bool result = false;
                if (status.Equals("True"))
                {
                    result = true;
                }
                else if (status.Equals("False"))
                {
                    result = false;
                }
                else
                {
                    return false;
                }
                // Goes through the property setter, so reading PulseIRecord also sets
                // DinStatusRecord.
                SetPropertyFromEnum(serializedSettingsList[column], result);
            }

            string status2 = iniFile.Read("InformationRecord");
            if (status2.Equals("True"))
            {
                InformationRecord = true;
            }
            else if (status2.Equals("False"))
            {
                InformationRecord = false;
            }
            else
            {
                return false;
            }

            for (int pin = 0; pin < maxNumberOfPins; pin++)
            {
                PinNames[pin] = iniFile.Read("EventName", $"pin{pin + 1}");
                // Enum.TryParse without ignoreCase is case-sensitive, so the value must match a
                // RiseFallStatus name such as Both exactly.
                if (!Enum.TryParse(iniFile.Read("RiseFall", $"pin{pin + 1}"), out RiseFallStatus riseFall)) return false;
                RiseFallPinStatus[pin] = riseFall;
            }

            if (!int.TryParse(iniFile.Read("WarningTimeDifferenceMs", adminString), out int timeDiff)) return false;
            WarningTimeDifferenceMs = timeDiff;

            return true;
        }

        /// <summary>
        /// Writes a file that shows every listed type and Information, lets both edges through on
        /// every pin, names pin n "Pin{n}Event" and sets a 50 ms warning window; no property of
        /// this object changes.
        /// </summary>
        internal void CreateDefaultSettingsFile(string fullFileName)
        {
            IniFile iniFile = new IniFile(fullFileName);
            LogRecordFormats[] listOfSettings = GetListOfSettingsForIniFile();

            for (int column = 0; column < listOfSettings.Length; column++)
            {
                iniFile.Write(listOfSettings[column].ToString(), "True");
            }

            iniFile.Write("InformationRecord", "True");

            for (int pin = 0; pin < maxNumberOfPins; pin++)
            {
                iniFile.Write("RiseFall", RiseFallStatus.Both.ToString(), $"pin{pin + 1}");
                iniFile.Write("EventName", $"Pin{pin + 1}Event", $"pin{pin + 1}");
            }

            iniFile.Write("WarningTimeDifferenceMs", defaultWarningTimeDiffMs.ToString(), adminString);
        }

        /// <summary>
        /// All enum values except the three types that have no INI key; both writers use this list.
        /// </summary>
        private LogRecordFormats[] GetListOfSettingsForIniFile()
        {
            LogRecordFormats[] allSettings = (LogRecordFormats[])Enum.GetValues(typeof(LogRecordFormats));

            List<LogRecordFormats> listOfSettings = new List<LogRecordFormats>(allSettings.Length);

            for (int index = 0; index < allSettings.Length; index++)
            {
                if (allSettings[index] == LogRecordFormats.ContinuationRecord ||
                    allSettings[index] == LogRecordFormats.DinStatusRecord ||
                    allSettings[index] == LogRecordFormats.UnknownEventRecord) continue;

                listOfSettings.Add(allSettings[index]);
            }

            return listOfSettings.ToArray();
        }

        /// <summary>
        /// Mirrors ReadSettingsFromFile key for key from the current property values; PinNames and
        /// RiseFallPinStatus must already exist from a read.
        /// </summary>
        internal void WriteSettingsToIniFile(string fullFileName)
        {
            IniFile iniFile = new IniFile(fullFileName);
            LogRecordFormats[] lrfEnum = GetListOfSettingsForIniFile();

            for (int column = 0; column < lrfEnum.Length; column++)
            {
                bool setting = RetrieveStatusFromRecordType(lrfEnum[column]);
                iniFile.Write(lrfEnum[column].ToString(), setting.ToString());
            }

            iniFile.Write("InformationRecord", InformationRecord.ToString());

            for (int pin = 0; pin < maxNumberOfPins; pin++)
            {
                string status = Enum.GetName(typeof(RiseFallStatus), RiseFallPinStatus[pin]);
                iniFile.Write("RiseFall", status, $"pin{pin + 1}");
                iniFile.Write("EventName", $"{PinNames[pin]}", $"pin{pin + 1}");
            }

            iniFile.Write("WarningTimeDifferenceMs", WarningTimeDifferenceMs.ToString(), adminString);
        }

        /// <summary>
        /// The enum name must match a non-public instance property, and reflection can call the
        /// private setters. A member with no such property makes GetProperty return null and
        /// SetValue throw.
        /// </summary>
        internal void SetPropertyFromEnum(LogRecordFormats value, bool setting)
        {
            string enumName = Enum.GetName(typeof(LogRecordFormats), value);
            if (value == LogRecordFormats.UnknownEventRecord) return;
            PropertyInfo pInfo = this.GetType().GetProperty(enumName,
                  BindingFlags.NonPublic |
                  BindingFlags.Instance);
            pInfo.SetValue(this, setting, null);
        }

        /// <summary>
        /// pinNumber is zero-based, from 0 to 3.
        /// </summary>
        internal void SetPinStatus(int pinNumber, RiseFallStatus riseFallStatus)
        {
            RiseFallPinStatus[pinNumber] = riseFallStatus;
        }

        internal void SetPinName(int pinNumber, string eventName)
        {
            PinNames[pinNumber] = eventName;
        }

        /// <summary>
        /// Enum.GetName returns null for a value with no member, such as a character code the enum
        /// does not define, so such a record is reported as shown through UnknownEventRecord.
        /// </summary>
        internal bool RetrieveStatusFromRecordType(LogRecordFormats RecordType)
        {
            string enumName = Enum.GetName(typeof(LogRecordFormats), RecordType);

            if(enumName == null)
            {
                return UnknownEventRecord;
            }

            PropertyInfo pInfo = GetType().GetProperty(Enum.GetName(typeof(LogRecordFormats), RecordType),
                BindingFlags.NonPublic | BindingFlags.Instance);
            return (Boolean) pInfo.GetValue(this, null);
        }

        /// <summary>
        /// Returns the kept parts, each followed by ';', or an empty string when nothing is kept or
        /// the record is neither DinStatusRecord nor PulseIRecord. When display is false, only
        /// Event name parts can be kept.
        /// </summary>
        internal string FilterDinEvent(EventRecord thisRecord, bool display)
        {
            string[] splitEvent = thisRecord.Details.Split(';');
            List<string> tempDinRecordList = new List<string>(splitEvent.Length);
            string returnEvent = "";
            
            if (thisRecord.EventTypeLogRecord == LogRecordFormats.DinStatusRecord)
            {
                for (int line = 0; line < splitEvent.Length; line++)
                {   
                    if (display)
                    {
                        if (splitEvent[line].Contains("Digital input port status") ||
                            splitEvent[line].Contains("Digital input event status"))
                        {
                            tempDinRecordList.Add(splitEvent[line]);
                        }
                    }

                    if (splitEvent[line].Contains("Event name:"))
                    {
                        // The pin is every digit in the part read as one number: "Event name: pin
                        // 2 rising" gives 2, so index 1. Values above 4 are clamped to the last
                        // pin, and a part with no digits shows a warning box and is dropped.
                        if (!int.TryParse(new string(splitEvent[line].Where(v => char.IsDigit(v)).ToArray()), out int pin))
                        {
                            MessageBox.Show("Warning: Unknown pin number. This message will be skipped.", "Unknown pin",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            continue;
                        }

                        pin -= 1;
                        pin = Math.Min(pin, maxNumberOfPins - 1);
                        // A part containing neither "rising" nor "falling" is dropped.
                        if (splitEvent[line].Contains("rising"))
                        {
                            if (RiseFallPinStatus[pin] == RiseFallStatus.Both || RiseFallPinStatus[pin] == RiseFallStatus.Rise)
                            {
                                // The "____" placeholder in the logged text is replaced with the
                                // configured name of that pin.
                                string addString = splitEvent[line].Replace("____", PinNames[pin]);
                                tempDinRecordList.Add(addString);
                            }
                        }
                        else if (splitEvent[line].Contains("falling"))
                        {
                            if (RiseFallPinStatus[pin] == RiseFallStatus.Both || RiseFallPinStatus[pin] == RiseFallStatus.Fall)
                            {
                                string replaceString = splitEvent[line].Replace("____", PinNames[pin]);
                                tempDinRecordList.Add(replaceString);
                            }
                        }
                    }
                }
            }
            else if(thisRecord.EventTypeLogRecord == LogRecordFormats.PulseIRecord)
            {        
                // Here the digits of the whole details string form the pin, so "pin 1 rising 5"
                // gives 15, which is clamped to index 3.
                if (!int.TryParse(new string(thisRecord.Details.Where(v => char.IsDigit(v)).ToArray()), out int pin))
                {
                    MessageBox.Show("Warning: Unknown pin number. This message will be skipped.", "Unknown pin", 
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return returnEvent;
                }

                pin -= 1;
                pin = Math.Min(pin, maxNumberOfPins - 1);
                if (thisRecord.Details.Contains("rising"))
                {
                    if (RiseFallPinStatus[pin] == RiseFallStatus.Both || RiseFallPinStatus[pin] == RiseFallStatus.Rise)
                    {
                        tempDinRecordList.Add(thisRecord.Details);
                    }
                }
                else if (thisRecord.Details.Contains("falling"))
                {
                    if (RiseFallPinStatus[pin] == RiseFallStatus.Both || RiseFallPinStatus[pin] == RiseFallStatus.Fall)
                    {
                        tempDinRecordList.Add(thisRecord.Details);
                    }
                }
                // The pin name is added only when the edge passed the filter, so a filtered-out
                // pulse yields an empty string.
                if (tempDinRecordList.Count > 0)
                {
                    tempDinRecordList.Add($" Event name: {PinNames[pin]}");
                }
            }

            for (int index = 0; index < tempDinRecordList.Count; index++)
            {
                returnEvent += tempDinRecordList[index];
                returnEvent += ";";
            }

            return returnEvent;
        }

        /// <summary>
        /// Collects warnings, plus error records whose details contain "type 1", in list order, and
        /// relabels a warning as Information when neither of its neighbours in that list lies
        /// within WarningTimeDifferenceMs. Error records count as neighbours but keep their type.
        /// With a 50 ms window and warnings at 1000, 1030 and 2000 ms, the first two are 30 apart
        /// and stay, while the third is 970 from its only neighbour and becomes Information. The
        /// record objects are changed in place.
        /// </summary>
        internal void SetWarningsInfo(List<EventRecord> eventRecords)
        {
            List<EventRecord> warningRecords = new List<EventRecord>(eventRecords.Count);

            for (int i = 0; i < eventRecords.Count; i++)
            {
                if(eventRecords[i].EventTypeLogRecord == LogRecordFormats.WarningRecord)
                {
                    warningRecords.Add(eventRecords[i]);
                }
                else if (eventRecords[i].EventTypeLogRecord == LogRecordFormats.ErrorRecord &&
                    eventRecords[i].Details.Contains("type 1"))
                {
                    warningRecords.Add(eventRecords[i]);
                }
            }

            // A single warning has no neighbour and is always relabelled, unless it is an error
            // record. An empty list changes nothing.
            if(warningRecords.Count == 1)
            {
                if (warningRecords[0].EventTypeLogRecord != LogRecordFormats.ErrorRecord) warningRecords[0].EventType = InfoString;
                return;
            }

            // The first and last entries have one neighbour each; a middle entry stays a warning
            // if either side is close.
            for (int i = 0; i < warningRecords.Count; i++)
            {
                EventRecord currentRecord = warningRecords[i];
                if (currentRecord.EventTypeLogRecord == LogRecordFormats.ErrorRecord) continue;

                if(i == 0)
                {
                    if(!CompareWarningTimestamps(warningRecords[i + 1], currentRecord))
                    {
                        currentRecord.EventType = InfoString;
                    }
                }
                else if (i == warningRecords.Count - 1)
                {
                    if(!CompareWarningTimestamps(currentRecord, warningRecords[i-1]))
                    {
                        currentRecord.EventType = InfoString;
                    }
                }
                else
                {
                    bool before = CompareWarningTimestamps(currentRecord, warningRecords[i - 1]);
                    bool after = CompareWarningTimestamps(warningRecords[i + 1], currentRecord);
                    if(!before && !after)
                    {
                        currentRecord.EventType = InfoString;
                    }
                }
            }
        }

        /// <summary>
        /// True when the gap is within the window, so a gap exactly equal to it still counts as
        /// close. When the later time is smaller, the records are taken to span midnight and a day
        /// is added to the later time for the comparison; the records keep their times. For
        /// example, 100 against 86,399,950 gives a gap of 150.
        /// </summary>
        private bool CompareWarningTimestamps(EventRecord laterEventRecord, EventRecord earlierEventRecord)
        {
            double millisecondsInDay = 24 * 60 * 60 * 1000;
            double laterTimeMs = laterEventRecord.TimeMsFromMidnight;
            if (laterTimeMs < earlierEventRecord.TimeMsFromMidnight)
            {
                laterTimeMs += millisecondsInDay;
            }
            double timeDifferenceMs = laterTimeMs - earlierEventRecord.TimeMsFromMidnight;
            if (timeDifferenceMs > WarningTimeDifferenceMs) { return false; }
            return true;
        }
    }
}
