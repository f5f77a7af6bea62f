/*
 * Reads a binary event log that is split into fixed-size blocks and turns its event records into
 * EventRecord objects with readable detail text. ParseBlockHeader must run first: it checks the
 * header's fixed id and sets the block size, the block count and the offset and length of the
 * event-data partition. ExtractEventBytes uses those values to walk the file and join the event
 * region of each block into one byte list. A caller passes that list to SetEventData, gets record
 * start positions from GetEventIndices, and decodes each record with ParseEventRecord.
 * ParseEventRecord sends the record's payload to GetDetails, which reads fixed offsets for most
 * record types and zone/index/value entries for parameter records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Event_File_Reader_8_8
{
    public class NewFileParser : FileParser
    {
        /// <summary>
        /// Read from header bytes 8–11 and stored as is.
        /// </summary>
        uint FileFormatId { get; set; }
        /// <summary>
        /// Length of one block in bytes; ParseBlockHeader rejects zero, so after a successful parse
        /// it is safe to divide by it and to use it as the seek stride.
        /// </summary>
        uint SizeOfBlock { get; set; }
        /// <summary>
        /// Integer quotient of NewFileConstants.BytesInFile and SizeOfBlock, so a partial last
        /// block is not counted; for example, 1,000,000 / 65,536 gives 15.
        /// </summary>
        uint NumberOfBlocksInFile { get; set; }
        /// <summary>
        /// Read from header bytes 16–19; ParseEventRecord takes its times from the records
        /// themselves and does not use this value.
        /// </summary>
        UInt32 TimeStampMsFromMidnight { get; set; }
        /// <summary>
        /// Absolute file position of the first block's event region, taken from the partition entry
        /// whose id is 1; it stays 0 if no such entry is found.
        /// </summary>
        int OffsetOfEventData { get; set; }
        /// <summary>
        /// Length of the event region in each block, taken from the same partition entry;
        /// ExtractEventBytes reads at most this many bytes per block.
        /// </summary>
        int EventDataSizeInBytes { get; set; }
        /// <summary>
        /// All event regions joined end to end; GetEventIndices and ParseEventRecord index into it,
        /// so SetEventData must be called before either.
        /// </summary>
        byte[] EventData { get; set; }

        public NewFileParser() : base()
        {
        }

        /// <summary>
        /// Needs at least 108 header bytes, because the partition table ends at byte 24 + 84. The
        /// id check comes first so that a foreign file is rejected before its size field is used.
        /// Returns false on a wrong id or a zero block size, and in those cases the partition
        /// fields are left untouched. Bytes 20–23 are not read.
        /// </summary>
        internal bool ParseBlockHeader(Byte[] headerBytes)
		{
            // Compares the first 8 bytes, read as one 64-bit integer, with a fixed constant.
            if (!CheckBlockConstId(headerBytes.SubArray(0, 8)))
                return false;

            FileFormatId = BitConverter.ToUInt32(headerBytes, 8);

            SizeOfBlock = BitConverter.ToUInt32(headerBytes, 12);
            // This guard keeps the division below from throwing DivideByZeroException.
            if (SizeOfBlock == 0)
                return false;

            NumberOfBlocksInFile = NewFileConstants.BytesInFile / SizeOfBlock;

            TimeStampMsFromMidnight = BitConverter.ToUInt32(headerBytes, 16);

            // The 84 bytes become 21 unsigned 32-bit values, which ParsePartitionInformation reads
            // as 7 triplets of id, offset and length.
            ParsePartitionInformation(headerBytes.SubArray(24, 84));

            return true;
        }

        /// <summary>
        /// Stores the array reference itself; ParseEventRecord reads positions that GetEventIndices
        /// computed from this same array.
        /// </summary>
        internal void SetEventData(Byte[] eventData)
        {
            EventData = eventData;
        }

        /// <summary>
        /// Looks for the 4-byte pattern of a fixed integer, in BitConverter's byte order. The
        /// positions FindSubarray returns are used as record start offsets for ParseEventRecord.
        /// </summary>
        internal List<Int32> GetEventIndices()
        {
            return EventData.ToArray().FindSubarray(BitConverter.GetBytes(1499027801));
        }

        /// <summary>
        /// Record layout: a 4-byte marker, a 16-bit total size at offset 4, a type byte at offset
        /// 6, a 64-bit time count at offset 8, and the payload from offset 16 onward.
        /// </summary>
        internal EventRecord ParseEventRecord(int startIndex)
		{
            var newRecord = new EventRecord();

            // The size covers the whole record, header included, so the payload is size − 16
            // bytes; a size of 40, for example, leaves 24 payload bytes.
            UInt16 size = BitConverter.ToUInt16(EventData, startIndex + 4);
            var eventBytes = EventData.SubArray(startIndex, size);
			
			// The single type byte picks both the LogRecordFormats value and the branch taken in
			// GetDetails.
			char eventType = (char)eventBytes[6];
            var enumType = (LogRecordFormats)eventType;
            // With a count of 1,200,000, eventDoubleTime = 1,200,000 × 16 / 600,000 = 32, and
            // TimeMsFromMidnight later becomes 32 / 16 = 2.
            Double eventDoubleTime = BitConverter.ToUInt64(eventBytes, 8) * 16 / 6e5;
            // The cast truncates toward zero, and this whole number, not the fractional double, is
            // what ConvertTime formats.
            uint eventMillisecond = (uint)eventDoubleTime;
            string eventTimeString = DateTimeConversion.ConvertTime(eventMillisecond, true);
            int details_start_index = 16;
            // The payload is everything after the 16-byte header and is decoded according to the
            // type byte.
            newRecord.Details = GetDetails(eventType, eventBytes.SubArray(details_start_index, eventBytes.Length - details_start_index));

            // Continuation records get a fixed label; every other type is named by
            // EventParser.DecodeEventType.
            if (enumType == LogRecordFormats.ContinuationRecord)
            {
                newRecord.EventType = "Continuation record";
            }
            else
            {
                newRecord.EventType = EventParser.DecodeEventType(eventType);
            }

            // The time source follows from the record type: these five types count as
            // transceiver-timed, the startup record has none, and every other type is
            // logger-timed.
            if (enumType == LogRecordFormats.PulseIRecord
                || enumType == LogRecordFormats.PulseORecord
                || enumType == LogRecordFormats.IrigRecord
                || enumType == LogRecordFormats.GpsOnePpsRecordTransceiver
                || enumType == LogRecordFormats.DinStatusRecord)
            {
                newRecord.TimeSource = "Transceiver";
            }
            else if (enumType == LogRecordFormats.StartupRecord)
            {
                newRecord.TimeSource = "None";
            }
            else
            {
                newRecord.TimeSource = "Logger";
            }
            newRecord.TimeStamp = eventTimeString;
            newRecord.TimeMsFromMidnight = eventDoubleTime / 16; // /16 converts to milliseconds
            newRecord.EventTypeLogRecord = enumType;

            return newRecord;
        }

        /// <summary>
        /// fs must already be positioned by a successful ParseBlockHeader, and br must read from
        /// fs, because all seeking is done on fs. For a 4096-byte block whose event region starts
        /// at 96 and runs 4000 bytes, the first read covers bytes 96–4095. The skip of 96 bytes
        /// then lands at 4192, which is offset 96 of the second block.
        /// </summary>
        internal List<byte> ExtractEventBytes(FileStream fs, BinaryReader br)
        {
            fs.Seek(OffsetOfEventData, SeekOrigin.Begin);
            // Reserves 16 MiB up front so that typical files do not make the list regrow; larger
            // data still grows it.
            var eventData = new List<byte>(16 * 1024 * 1024);
            eventData.AddRange(br.ReadBytes(GetReadableCount(fs)));
            // Starts at 1 because the first block's region was read above. The loop stops at the
            // computed block count or at end of file, whichever comes first.
            for (int i = 1; i < NumberOfBlocksInFile && fs.Position < fs.Length; i++)
            {
                // The skip is relative and assumes the previous read took exactly
                // EventDataSizeInBytes bytes, so that each seek lands on the same offset in the
                // next block.
                fs.Seek(SizeOfBlock - EventDataSizeInBytes, SeekOrigin.Current);
                eventData.AddRange(br.ReadBytes(GetReadableCount(fs)));
            }
            return eventData;
        }

        /// <summary>
        /// Returns the smaller of the region size and the bytes left in the file, and never less
        /// than zero; with 1500 bytes left and a 4000-byte region it returns 1500.
        /// </summary>
        private int GetReadableCount(FileStream fs)
        {
            long remaining = Math.Max(0L, fs.Length - fs.Position);
            return (int)Math.Min((long)EventDataSizeInBytes, remaining);
        }

        /// <summary>
        /// Copies the bytes into unsigned 32-bit values in machine byte order, then scans triplets
        /// of id, offset and length. Every triplet whose id is 1 overwrites both fields, so when
        /// several match, the last one wins.
        /// </summary>
        private void ParsePartitionInformation(Byte[] partitionInformation)
        {
            //pi fields are unsigned 32-bit ints (4-bytes)
            UInt32[] pi = new UInt32[partitionInformation.Length / 4];
            Buffer.BlockCopy(partitionInformation, 0, pi, 0, partitionInformation.Length);

            // The partition information header contains space for three partitions, which is all that are
            //  currently used. We only care about the User Data partition so it is three sets of three
            //  32-bit values, starting with the partition id, then partition start offset and partition length.
            for (int i = 0; i < pi.Length; i += 3)
			{
                if (pi[i] == 1)
				{
                    OffsetOfEventData = (int)(pi[i + 1]);
				}

                if (pi[i] ==1)
				{
                    EventDataSizeInBytes = (int)(pi[i + 2]);
				}
			}
        }

        /// <summary>
        /// Reads the 8 bytes in machine byte order and compares them with one fixed 64-bit id.
        /// </summary>
        private bool CheckBlockConstId(byte[] constIdInBytes)
		{
            Int64 constId = BitConverter.ToInt64(constIdInBytes, 0);
            return (constId == 1311862289879044335L);
        }

        /// <summary>
        /// Turns a record payload into display text. Each type reads its own fixed offsets, and
        /// BitConverter throws if the payload is too short for them. Types with no payload text,
        /// and types not listed, return an empty string.
        /// </summary>
        private string GetDetails(char type, byte[] details)
        {
            string display;

            int offset;

            LogRecordFormats enumType = (LogRecordFormats)type;

            switch (enumType)
            {
                case LogRecordFormats.ErrorRecord:
                    // The first two payload bytes hold the cause. Known causes map to fixed text,
                    // and any other number is shown as is; for example, 7 gives "Error number: 7".
                    UInt16 error_cause_id = BitConverter.ToUInt16(details, 0);
                    switch ((RecordingFaultTypes)error_cause_id)
                    {
                        case RecordingFaultTypes.FaultDmaStalled:
                            {
                                return "Dropped block (type 0)";
                            }

                        case RecordingFaultTypes.FaultSdCardTooSlow:
                            {
                                return "Dropped block (type 1)";
                            }

                        case RecordingFaultTypes.FaultDmaMisaligned:
                            {
                                return "Dropped block (type 2)";
                            }

                        case RecordingFaultTypes.FaultMotStalled:
                            {
                                return "Motion sensor restart";
                            }

                        default:
                            {
                                return "Error number: " + Convert.ToString(error_cause_id);
                            }
                    }

                case LogRecordFormats.AliveRecord:
                    {
                        return "";
                    }

                case LogRecordFormats.StimulusRecord:
                    {
                        UInt16 phaseWidth = BitConverter.ToUInt16(details, 0);
                        UInt16 pulsePeriod = BitConverter.ToUInt16(details, 2);
                        UInt16 amplitude1 = BitConverter.ToUInt16(details, 4); // raw values from logger
                        UInt16 amplitude2 = BitConverter.ToUInt16(details, 6); // raw values from logger
                        
                        Byte stim_ch_mask = details[8];
                        // The low nibble gives the first electrode and the high nibble the second;
                        // a mask of 0x32 gives Electrode1 = 2 and Electrode2 = 3.
                        int stimChannelSelect = stim_ch_mask & 0B00001111;
                        int stimChannelSelect2 = (stim_ch_mask & 0B11110000) >> 4;
                        Byte stimSetCount = details[9];

                        return "Stimulus:{Electrode1 = " + stimChannelSelect.ToString() + "; Electrode2 = " + stimChannelSelect2.ToString() +
                            ", Phase Width = " + phaseWidth.ToString() + "us; Pulse Period = " + pulsePeriod.ToString() +
                            "us; Amplitude1 = " + amplitude1.ToString() + "uA; Amplitude2 = " + amplitude2.ToString() + "uA; Pulse Count = " + stimSetCount.ToString() + "}";
                    }

                case LogRecordFormats.CommentRecord:
                    {
                        // The whole payload is decoded as UTF-8, so any trailing padding bytes in
                        // it also end up in the text.
                        string test = Encoding.UTF8.GetString(details, 0, details.Length);
                        return test;
                    }

                case LogRecordFormats.ContinuationRecord:
                    {
                        string test = Encoding.UTF8.GetString(details, 0, details.Length);
                        return test;
                    }

                case LogRecordFormats.FastResetRecord:
                    {
                        return "";
                    }

                case LogRecordFormats.NewFileRecord:
                    {
                        display = "";
                        // The user id is shown through GetParamDisplay as zone 0, index 5.
                        uint user_id = BitConverter.ToUInt32(details, 0);
                        display += GetParamDisplay('\0', '\u0005', user_id, "; ");
                        // The file index is padded to three digits, so 7 becomes "007".
                        string file_index = BitConverter.ToUInt16(details, 4).ToString().PadLeft(3, '0');
                        display = display + "File index = " + file_index + "; ";
                        // Besides building text, this sets NumberOfChannels as a side effect.
                        NumberOfChannels = BitConverter.ToUInt16(details, 6);
                        display = display + "Number of channels = " + NumberOfChannels + "; ";
                        // Everything from payload byte 8 onward is a list of zone/index/value
                        // entries.
                        offset = 8;

                        display += GetAdditionalParameters(offset, details);

                        return display;
                    }

                case LogRecordFormats.LedRecord:
                    {
                        UInt16 ledstate = BitConverter.ToUInt16(details, 0);
                        // Any nonzero state counts as on.
                        if (ledstate != 0)
                        {
                            return "First LED on";
                        }
                        else
                        {
                            return "First LED off";
                        }
                    }

                case LogRecordFormats.IrLedRecord:
                    {
                        UInt16 ledstate = BitConverter.ToUInt16(details, 0);
                        if (ledstate != 0)
                        {
                            return "Second LED on";
                        }
                        else
                        {
                            return "Second LED off";
                        }
                    }

                case LogRecordFormats.TextRecord:
                    {
                        string test = Encoding.UTF8.GetString(details, 0, details.Length);
                        return test;
                    }

                case LogRecordFormats.PulseIRecord:
                    {
                        // The byte is shown plus one, so a stored 0 prints as pin number 1.
                        int bit_number_from_1 = details[0];
                        EdgeTypes edge_type = (EdgeTypes)details[1];
                        // An edge type that is neither rising nor falling leaves this empty, which
                        // yields text such as "Digital in  edge on pin number 1".
                        string sedge_type = "";
                        if (edge_type == EdgeTypes.RisingEdge)
                        {
                            sedge_type = "rising";
                        }
                        else if (edge_type == EdgeTypes.FallingEdge)
                        {
                            sedge_type = "falling";
                        }
                        return "Digital in " + Convert.ToString(sedge_type) + " edge on pin number " + Convert.ToString(bit_number_from_1 + 1);

                    }

                case LogRecordFormats.PulseORecord:
                    {
                        // Unlike the input case, this pin number is printed exactly as stored,
                        // without adding one.
                        int bit_number_from_1 = details[0];
                        EdgeTypes edge_type = (EdgeTypes)details[1];
                        string sedge_type = "";
                        if (edge_type == EdgeTypes.RisingEdge)
                        {
                            sedge_type = "rising";
                        }
                        else if (edge_type == EdgeTypes.FallingEdge)
                        {
                            sedge_type = "falling";
                        }
                        else if (edge_type == EdgeTypes.TrainFirstEdge)
                        {
                            // A train's first edge returns at once, without the pin number.
                            return "Digital out pulse train start";  // GUI places this on a separate row
                        }

                        return "Digital out " + Convert.ToString(sedge_type) + " edge on pin " + bit_number_from_1.ToString();
                    }

                case LogRecordFormats.IrigRecord:
                    {
                        return "IRIG-J2 timecode start.";
                    }

                case LogRecordFormats.ModeChangeRecord:
                    {
                        // The payload holds the previous mode, the previous recording state, the
                        // new mode and the new recording state, one byte each.
                        char prevMode = (char)details[0];
                        char prevRecordingState = (char)details[1];
                        char mode = (char)details[2];
                        char recordingState = (char)details[3];
                        string newMode = "";

                        // When the mode changes, the text names the new mode and adds the
                        // recording change only if the recording byte also differs.
                        if (mode != prevMode)
                        {
                            switch ((Modes)mode)
                            {
                                case Modes.FlightMode:
                                    {
                                        newMode = "baseline";
                                        break;
                                    }

                                case Modes.MonitorMode:
                                    {
                                        newMode = "monitor";
                                        break;
                                    }


                                default:
                                    {
                                        newMode = "unkown";
                                        break;
                                    }
                            }

                            string newDetails = "Entered " + newMode + " mode";

                            // check if recording status also changed
                            if (recordingState != prevRecordingState)
                            {
                                // Bit 1 of the recording state decides the wording: 0x02 gives
                                // "started recording" and 0x01 gives "stopped recording".
                                newDetails += " and " + ((recordingState & 0x02) >> 1 != 0 ? "started recording" : "stopped recording");
                            }

                            return newDetails;
                        }
                        else // mode did not change
                        {
                            if (recordingState != prevRecordingState)
                            {
                                if ((recordingState & 0x02) >> 1 != 0)
                                {
                                    return "Started recording";
                                }
                                else
                                {
                                    return "Stopped recording";
                                }
                            }
                            // If neither the mode nor the recording state changed, no detail text
                            // is produced.
                            return "";
                        }
                    }

                case LogRecordFormats.SyncRecord:
                    {
                        return "";
                    }

                case LogRecordFormats.RecordingParamsRecord:
                    {
                        // For this type the whole payload is the zone/index/value list that
                        // GetAdditionalParameters walks.
                        offset = 0;

                        display = GetAdditionalParameters(offset, details);


                        return display;
                    }

                case LogRecordFormats.ParamChangeRecord:
                    {
                        // Bytes 0–3 hold the new value and bytes 8–9 its zone and index; only
                        // those three feed the display.
                        UInt32 newValue = BitConverter.ToUInt32(details, 0);
                        UInt32 idOfChangedFile = BitConverter.ToUInt32(details, 4);
                        char zone = (char)details[8];
                        char index = (char)details[9];
                        return GetParamDisplay(zone, index, newValue, "");
                    }

                case LogRecordFormats.DinStatusRecord:
                    {
                        // Two 32-bit masks: the current port levels and the pins that saw an edge.
                        UInt32 status = BitConverter.ToUInt32(details, 0);
                        UInt32 edge = BitConverter.ToUInt32(details, 4);
                        // Casting to int before formatting still yields eight hex digits for high
                        // bits; for example, 0x80000000 prints as "80000000".
                        string detailsDisplay = "Digital input port status = 0x" + Convert.ToString((int)status, 16).PadLeft(8, '0') + "; Digital input event status = 0x" + Convert.ToString((int)edge, 16).PadLeft(8, '0') + ";";
                        int bitsInInt = 32;
                        // Each set edge bit adds one entry, and the matching status bit gives its
                        // direction. With edge = 0x5 and status = 0x4, pin 1 reports a falling
                        // edge and pin 3 a rising edge.
                        for (int i = 0; i < bitsInInt; i++)
                        {
                            if (BitwiseCheck(edge, i))
                            {
                                if (BitwiseCheck(status, i)) // status bit set -> rising edge
                                {
                                    detailsDisplay += " Digital in rising edge on pin number " + Convert.ToString(i + 1) + String.Format(". Event name: {0};", placeHolderName);
                                }
                                else
                                {
                                    detailsDisplay += " Digital in falling edge on pin number " + Convert.ToString(i + 1) + String.Format(". Event name: {0};", placeHolderName);
                                }
                            }
                        }
                        return detailsDisplay;
                    }


                case LogRecordFormats.ShutdownRecord:
                    {
                        return "Logger was automatically shut down.";
                    }

                case LogRecordFormats.GpsOnePpsRecordTransceiver:
                    {
                        // The raw payload is shown as hyphen-separated hex pairs, such as
                        // "01-02-A0".
                        display = BitConverter.ToString(details);
                        return display;
                    }

                case LogRecordFormats.GpsOnePpsRecordLogger:
                    {
                        return "GPS logger pulse";
                    }

                case LogRecordFormats.StartupRecord:
                    {
                        // The payload needs 32 bytes: frequency, rate set, device type, hardware
                        // version, headstage, software version, module id and last file, each a
                        // 32-bit value in that order.
                        UInt32 commFrequencyHz = BitConverter.ToUInt32(details, 0);

                        UInt32 availableDataRates = BitConverter.ToUInt32(details, 4);
                        var deviceType = (DeviceIdConstant)BitConverter.ToUInt32(details, 8);
                        UInt32 hwVersion = BitConverter.ToUInt32(details, 12);
                        UInt32 headStageType = BitConverter.ToUInt32(details, 16);

                        // GenerateLoggerTypeString also stores the hardware version in HwVersion.
                        string loggerTypeString = GenerateLoggerTypeString(deviceType, hwVersion, headStageType);

                        UInt32 swVersion = BitConverter.ToUInt32(details, 20);
                        UInt32 loggerUid = BitConverter.ToUInt32(details, 24);
                        UInt32 lastWrittenFile = BitConverter.ToUInt32(details, 28);

                        string availableDataRatesString;
                        // The rate value maps to a range label, and any value not listed gives
                        // "Unknown Range".
                        switch ((AvailableDataRates)availableDataRates)
                        {
                            case AvailableDataRates.VerySlowRate:
                                {
                                    availableDataRatesString = "Long Range";
                                    break;
                                }

                            case AvailableDataRates.SlowRate:
                                {
                                    availableDataRatesString = "Medium Range";
                                    break;
                                }
                            case AvailableDataRates.MediumRate:
                                {
                                    availableDataRatesString = "Standard Range";
                                    break;
                                }
                            case AvailableDataRates.FastRate:
                                {
                                    availableDataRatesString = "FCC Compliant Range";
                                    break;
                                }
                            default:
                                {
                                    availableDataRatesString = "Unknown Range";
                                    break;
                                }
                        }

                        return "Communication Frequency = " + commFrequencyHz.ToString() + " Hz; Communication Range = " + availableDataRatesString +
                            "; Logger Type = " + loggerTypeString + "; SW version = " + swVersion.ToString() + "; Module ID = " + loggerUid.ToString() +
                            "; Last file written = " + lastWrittenFile.ToString();
                    }

                case LogRecordFormats.BeepRecord:
                    {
                        return "";
                    }

                case LogRecordFormats.WarningRecord:
                    {
                        UInt16 warning_cause_id = BitConverter.ToUInt16(details, 0);
                        // Only cause 0 has a text; every other cause returns an empty string.
                        if (warning_cause_id == 0)
                            return "Data buffer is nearly full";
                        else
                            return "";
                    }

                case LogRecordFormats.QuickTestRecord:
                    {
                        // The voltage is a raw value divided by 10,000, so 37,000 gives 3.7. The
                        // RSSI is 0.5 × raw − 122, so 100 gives −72.
                        float fBV = BitConverter.ToSingle(details, 0);
                        float fVoltage = BitConverter.ToUInt16(details, 4) / 10000.0f;
                        float fRssi = 0.5f * BitConverter.ToUInt16(details, 6) - 122.0f;
                        UInt16 usUsage = BitConverter.ToUInt16(details, 8);
                        UInt16 usEd0 = BitConverter.ToUInt16(details, 12);
                        UInt16 usEd1 = BitConverter.ToUInt16(details, 14);
                        UInt16 usEd2 = BitConverter.ToUInt16(details, 16);

                        string sDebugBytes = "";
                        // The three debug words starting at byte 12 collapse to "0" when all of
                        // them are zero.
                        if (usEd0 == 0 && usEd1 == 0 && usEd2 == 0)
                            sDebugBytes = "0";
                        else
                            sDebugBytes = string.Format("{0}, {1}, {2}", usEd0, usEd1, usEd2);

                        string sMode = "";
                        var eMode = (NewFileConstants.OperatingMode)details[10];
                        var eSwitches = (NewFileConstants.Switches)details[11];

                        // In flight mode, the flashstreamer bit in the switches byte decides
                        // between baseline and recording.
                        if (eMode == NewFileConstants.OperatingMode.rm_flight)
                        {
                            if ((eSwitches & NewFileConstants.Switches.sb_flashstreamer) == 0)
                                sMode = "Baseline";
                            else
                                sMode = "Recording";
                        }
                        else if (eMode == NewFileConstants.OperatingMode.rm_monitor)
                            sMode = "Monitor";
                        else if (eMode == NewFileConstants.OperatingMode.rm_readback)
                            sMode = "USB";
                        else
                            sMode = "Unknown";

                        return string.Format($":BV={fVoltage}V RSSI={fRssi} Mode={sMode} CD={fBV} FU={usUsage} DB={sDebugBytes}");
                    }

                default:
                    {
                        return "";
                    }
            }
        }

        /// <summary>
        /// Called on a zone 0, index 0 entry, whose value is the device type. The next entry must
        /// be zone 0, index 28, which carries the hardware version. If it is not, the method
        /// returns "" having advanced byteIndex by only 6, so the caller goes on with that entry.
        /// On a match, byteIndex is left on the third entry, the headstage. The caller then reads
        /// that entry again and shows it as an ordinary parameter.
        /// </summary>
        private string GetLoggerType(byte[] details, ref int byteIndex, char zone, char index, UInt32 value)
        {
            // The label has to be built here, before the out arguments below overwrite zone and
            // index.
            string display = GetParamName(zone, index) + " = ";

            var deviceType = (DeviceIdConstant)value;

            byteIndex += 6; // we just parsed the first UInt32
            GetZoneIndexValue(details, byteIndex, out zone, out index, out value);

            if (zone != 0 || index != 28)
                return "";

            UInt32 hwVersion = value; // we assume this is the next one

            byteIndex += 6; // we just parsed the second UInt32
            GetZoneIndexValue(details, byteIndex, out zone, out index, out value);

            var headstageType = value;

            string loggerType = GenerateLoggerTypeString(deviceType, hwVersion, headstageType);

            return display + loggerType + "; ";
        }

        /// <summary>
        /// Also stores the hardware version in HwVersion. Device type and version combinations that
        /// are not listed give an empty string. The one exception is an unlisted headstage on the
        /// Rat device with version 1, which gives a fixed unknown label.
        /// </summary>
        private string GenerateLoggerTypeString(DeviceIdConstant deviceType, UInt32 hwVersion, UInt32 headstageValue)
        {
            HwVersion = (int)hwVersion;
            string loggerTypeString = "";

            switch (deviceType)
            {
                case DeviceIdConstant.Bat:
                    {
                        loggerTypeString += "SpikeLog-16";
                        break;
                    }

                case DeviceIdConstant.Rat:
                    {
                        if (HwVersion == 0)
                        {
                            // With hardware version 0, headstage 13 selects one name and any other
                            // headstage the other.
                            if (headstageValue == 13)
                                loggerTypeString += "SpikeLog64";
                            else
                                loggerTypeString += "RatLog-64";
                        }
                        else if (HwVersion == 1)
                        {
                            loggerTypeString = "";
                            switch(headstageValue)
                            {
                                case 14:
                                    loggerTypeString = "SpikeLog128";
                                    break;
                                case 16:
                                    loggerTypeString = "SpikeLog64C";
                                    break;
                                case 17:
                                    loggerTypeString = "SpikeLog64D";
                                    break;
                                case 18:
                                    loggerTypeString = "SpikeLog64E";
                                    break;
                                case 15:
                                    loggerTypeString = "Cereport";
                                    break;
                                case 19:
                                    loggerTypeString = "Cereport2";
                                    break;
                                default:
                                    loggerTypeString = "Unknown logger type";
                                    break;
                            }
                        }

                        break;
                    }
                case DeviceIdConstant.LpMouse:
                    {
                        loggerTypeString += "Low power MouseLog-8";
                        break;
                    }
                case DeviceIdConstant.Mouse:
                    {
                        if (HwVersion == 0 || HwVersion == 1 || HwVersion == 2)
                        {
                            loggerTypeString += "MouseLog-16";
                        }
                        else if (HwVersion == 3)
                        {
                            loggerTypeString += "MouseLog-16V";
                        }
                        else if (HwVersion == 4)
                        {
                            loggerTypeString += "MouseLog-16B";
                        }
                        else if (HwVersion == 5)
                        {
                            loggerTypeString += "MouseLog-16C";
                        }

                        break;
                    }
                case DeviceIdConstant.AudioLog:
                    {
                        if (HwVersion == 1)
                        {
                            loggerTypeString += "AudioLog1";
                        }
                        else if (HwVersion == 2)
                        {
                            loggerTypeString += "AudioLog2";
                        }

                        break;
                    }
                case DeviceIdConstant.XtrodeLogger:
                    {
                        loggerTypeString += "XtrodeLogger";
                        break;
                    }
                case DeviceIdConstant.NHStim:
                    break;
            }
            return loggerTypeString;
        }

        /// <summary>
        /// Walks 6-byte entries, each a zone byte, an index byte and a 32-bit value. The walk ends
        /// at an entry with zone 255, index 255 and value 0xFFFFFFFF. If bytes remain after that,
        /// it reads one more zone/index pair followed by 16-bit channel numbers that end at 0xFFFF.
        /// </summary>
        private string GetAdditionalParameters(int byteIndex, byte[] details)
        {
            UInt16 startMarker = 0xFFFF;

            string output = "";

            // For example, bytes 03 04 0A 00 00 00 read as zone 3, index 4, value 10.
            GetZoneIndexValue(details, byteIndex, out char currentZone, out char currentIndex, out uint value);
            while (currentZone != 255 || currentIndex != 255 || value != uint.MaxValue)
            {
                if (currentZone == 0 && currentIndex == 0)
                {
                    // The logger-type group spans several entries, so GetLoggerType advances
                    // byteIndex itself instead of adding a fixed 6 here.
                    output += GetLoggerType(details, ref byteIndex, currentZone, currentIndex, value);
                }
                else
                {
                    output += GetParamDisplay(currentZone, currentIndex, value, "; ");
                    byteIndex += 6;
                }

                GetZoneIndexValue(details, byteIndex, out currentZone, out currentIndex, out value);
            }

            // Steps past the 6-byte terminator entry.
            byteIndex += 6;

            // get list of enabled channels
            if (byteIndex >= details.Length)
                return output;

            currentZone = (char)details[byteIndex];
            currentIndex = (char)details[byteIndex + 1];
            byteIndex += 2;

            List<int> analogChannels = new List<int>(256);

            // The bytes 01 00 02 00 FF FF give the channel list [1, 2].
            for (UInt16 adc = BitConverter.ToUInt16(details, byteIndex); adc != startMarker; adc = BitConverter.ToUInt16(details, byteIndex))
            {
                analogChannels.Add(adc);
                byteIndex += 2;
            }
            // An empty channel list adds nothing to the output.
            if (analogChannels.Count > 0)
                output += GetParamDisplay(currentZone, currentIndex, value, "; ", analogChannels.ToArray());

            return output;
        }

        /// <summary>
        /// Reads one entry at byteIndex without moving it. The caller must make sure byteIndex + 6
        /// does not exceed details.Length, and must advance byteIndex itself.
        /// </summary>
        private void GetZoneIndexValue(byte[] details, int byteIndex, out char zone, out char index, out uint value)
        {
            // assume next code is zone
            zone = (char)details[byteIndex];
            // assume following code is index
            index = (char)details[byteIndex + 1];

            // assume next 4 bytes are the value for the zone and index
            value = BitConverter.ToUInt32(details, byteIndex + 2);
        }
    }
}
