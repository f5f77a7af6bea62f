/*
 * Decodes an older binary event-file layout into readable text and EventRecord objects. ReadHeader
 * parses the 6-byte header entries. It stores the stimulus period, DAC resolution and device ID,
 * and the device ID picks the channel count used later. SetFirstHeaderBuffer must seed
 * headerBuffer with the first 8-byte line before SkipRogueZeros or ReadEventLines run, because
 * both read it first. ReadEventLines consumes one event: the header line in headerBuffer plus the
 * payload lines after it. It leaves the next event's header line in headerBuffer and sends the
 * collected payload to GetDetails for formatting.
 */
using System;
using System.Text;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;




namespace Event_File_Reader_8_8
{
    /// <summary>
    /// Parser state lives in headerBuffer and in fields such as StimPeriod, DacResolution and
    /// NumberOfChannels. ReadHeader writes these fields and GetDetails reads them, so the header
    /// must be read before any events.
    /// </summary>
    public class OldFileParser: FileParser
    {
        /// <summary>
        /// Set per device ID in ReadHeader, next to NumberOfChannels.
        /// </summary>
        private uint RecordingParamsRecordPayloadLines { get; set; }
        /// <summary>
        /// Holds the 8-byte line under inspection, which is normally the first line of the next
        /// event. ReadEventLines and SkipRogueZeros both replace it as they advance through the
        /// stream.
        /// </summary>
        private byte[] headerBuffer { get; set; }

        /// <summary>
        /// Reads 6-byte header entries: a type byte, a sub-type byte and a 32-bit little-endian
        /// value. It stops at the 0xF5FFFFFF terminator value, or after 500 entries; if no
        /// terminator was read by then, the whole text is replaced by an error message.
        /// </summary>
        internal string ReadHeader(BinaryReader br)
        {
            // Readable entries are appended after this prefix, each followed by "; ".
            string str = "General information (when this file was initialized): ";
            int i = 0;
            uint CombinedParamValue;

            do
            {
                var UL8ConvertBuf = br.ReadBytes((int)(0x6));

                char type = (char)UL8ConvertBuf[0];
                char parameters_upper = (char)UL8ConvertBuf[1];

                // Bytes 2 to 5 of the entry form the value. For the device-ID, stimulus-period and
                // DAC-resolution entries it is stored; for all other entries it is only displayed.
                CombinedParamValue = BitConverter.ToUInt32(UL8ConvertBuf.SubArray(2, 4), 0);

                // An entry with 0xff in either type byte is neither stored nor displayed, but its
                // value still reaches the loop's terminator test.
                if (type == 0xff || parameters_upper == 0xff)
                {
                    ;
                }
                else if (type == 0x01 && parameters_upper == 0x00)
                {
                    // Kept for GetDetails, which scales the stimulus phase width and pulse period
                    // by StimPeriod / 1,000,000.
                    StimPeriod = CombinedParamValue;
                }
                else if (type == 0x01 && parameters_upper == 0x01)
                {
                    // Kept for GetDetails, which scales both stimulus amplitudes by DacResolution
                    // / 1,000,000.
                    DacResolution = CombinedParamValue;
                }
                else if (type == 0x00 && parameters_upper == 0x00)
                {
                    // The device ID picks NumberOfChannels, which sets the width of the
                    // per-channel block decoded in RecordingParamsRecord payloads.
                    Device_ID = (DeviceIdConstant)(int)CombinedParamValue;

                    switch (Device_ID)
                    {
                        case DeviceIdConstant.Bat:
                            NumberOfChannels = 16;
                            RecordingParamsRecordPayloadLines = 21;
                            break;

                        case DeviceIdConstant.Mouse:
                            NumberOfChannels = 16;
                            RecordingParamsRecordPayloadLines = 21;
                            break;

                        case DeviceIdConstant.Rat:

                            NumberOfChannels = 32;
                            RecordingParamsRecordPayloadLines = 24;
                            break;

                        case DeviceIdConstant.LpMouse:
                            NumberOfChannels = 8;
                            RecordingParamsRecordPayloadLines = 20;
                            break;

                        // Unknown device IDs get the same 16 channels and 21 lines as Bat and
                        // Mouse.
                        default:
                            NumberOfChannels = 16;
                            RecordingParamsRecordPayloadLines = 21;
                            break;
                    }

                }
                else
                {
                    // Every other type/sub-type pair is formatted by GetParamDisplay, with no
                    // per-channel array.
                    str += GetParamDisplay(type, parameters_upper, CombinedParamValue, "; ", null);
                }

                i++;

            } while (CombinedParamValue != 0xF5FFFFFF && i < 500);
            if (CombinedParamValue != 0xF5FFFFFF)
            {
                str = "Error in event file header";
            }
            return str;
        }

        /// <summary>
        /// Returns true when headerBuffer was not all zeros, or after it steps to the first
        /// non-zero line. Returns false when the scan stopped at 512 consecutive reads or at the
        /// line-index limit, so the caller can tell a stalled scan apart.
        /// </summary>
        internal bool SkipRogueZeros(BinaryReader br, ref int lineIndex)
        {
            // The current line is peeked as one 64-bit value, so the test passes only when all
            // eight bytes are zero.
            UInt64 EighthBytePeek = BitConverter.ToUInt64(headerBuffer, 0);

            int numConsecutiveZeroEntries = 0;


            // If lineIndex has already reached 0x1FFFCC, nothing is read and true is returned,
            // even when the line is zero.
            if ((EighthBytePeek == 0x00000000) && (lineIndex < 0x1FFFCC))
            {
                do
                {

                    // Each read replaces headerBuffer, so on exit it holds the last line read.
                    // When that line is non-zero, it becomes the next event's header for
                    // ReadEventLines.
                    headerBuffer = br.ReadBytes((int)(0x8));
                    EighthBytePeek = BitConverter.ToUInt64(headerBuffer, 0);
                    numConsecutiveZeroEntries++;
                    lineIndex++;
                    
                } while ((EighthBytePeek == 0x0000000000000000) && (numConsecutiveZeroEntries < 0x200 && (lineIndex < 0x1FFFCC)));

                // The counter, not the last value read, decides the result. If the 512th read is
                // the first non-zero line, false is still returned.
                if((numConsecutiveZeroEntries >= 0x200) || (lineIndex >= 0x1FFFCC))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Must be called before SkipRogueZeros or ReadEventLines, because both read headerBuffer
        /// before they read the stream.
        /// </summary>
        internal void SetFirstHeaderBuffer(byte[] headerBuffer)
        {
            this.headerBuffer = headerBuffer;
        }

        /// <summary>
        /// Formats one record's details. The arguments are the type byte and the 16-bit parameters
        /// field from the header line, plus the payload as ASCII text and as raw bytes.
        /// numPayloadLines is the count of 8-byte payload lines. Unlisted types return the payload
        /// text.
        /// </summary>
        private string GetDetails(Char type, string payload, byte[] payloadByteArray, ushort parameters, int numPayloadLines)
        {
            decimal StimPhase1_uS, StimCmd, Ampl1;
            UInt32 Electrode1, Electrode2;
            UInt32 NumOfPulses;

            switch ((LogRecordFormats)(type))
            {
                case LogRecordFormats.ErrorRecord:                          // ERROR_RECORD

                    switch ((RecordingFaultTypes)parameters)
                    {
                        case RecordingFaultTypes.FaultDmaStalled:
                            return "Dropped block (type 0)";
                        case RecordingFaultTypes.FaultSdCardTooSlow:
                            return "Dropped block (type 1)";
                        case RecordingFaultTypes.FaultDmaMisaligned:
                            return "Dropped block (type 2)";
                        case RecordingFaultTypes.FaultMotStalled:
                            return "Motion sensor restart";
                        default:
                            return "Error number: " + Convert.ToString(parameters);
                    }

                case LogRecordFormats.AliveRecord:                          // ALIVE_RECORD
                    return "";

                case LogRecordFormats.StimulusRecord:                       // STIMULUS_RECORD
                    // Electrode 1 is the low nibble of parameters. For example, parameters 0x0521
                    // gives Electrode1 = 1, Electrode2 = 2 and NumOfPulses = 5.
                    Electrode1 = (uint)(parameters & 15);
                    // Electrode 2 is the high nibble of the low byte.
                    Electrode2 = (uint)((parameters & 240) >> 4);

                    // The four 16-bit payload words are scaled by the header values. For example,
                    // StimPeriod 50000 and a raw word of 4 give 50000 / 1000000 * 4 = 0.2.
                    StimPhase1_uS = (decimal)StimPeriod / 1000000 * BitConverter.ToUInt16(payloadByteArray, 0);
                    StimCmd = (decimal)StimPeriod / 1000000 * BitConverter.ToUInt16(payloadByteArray, 2);
                    Ampl1 = (decimal)DacResolution / 1000000 * BitConverter.ToUInt16(payloadByteArray, 4);
                    decimal Ampl2 = (decimal)DacResolution / 1000000 * BitConverter.ToUInt16(payloadByteArray, 6);

                    // The pulse count is the high byte of parameters.
                    NumOfPulses = (((UInt32)((uint)(parameters & 0xFF00))) >> 8);

                    return "Stimulus:{" +
                            "Electrode1 = " + Convert.ToString(Electrode1) + "; " +
                            "Electrode2 = " + Convert.ToString(Electrode2) + "; " +
                            "Phase Width = " + Convert.ToString(StimPhase1_uS) + "us; " +
                            "Pulse Period = " + Convert.ToString(StimCmd) + "us; " +
                            "Amplitude1 = " + Convert.ToString(Ampl1) + "uA; " +
                            "Amplitude2 = " + Convert.ToString(Ampl2) + "uA; " +
                            "Pulse Count = " + Convert.ToString(NumOfPulses) + "}";

                case LogRecordFormats.CommentRecord:                        // COMMENT_RECORD
                    return payload;

                case LogRecordFormats.ContinuationRecord:                   // CONINUATION_RECORD
                    return payload;

                case LogRecordFormats.FastResetRecord:                      // FAST_RESET_RECORD
                    return "";

                case LogRecordFormats.NewFileRecord:                        // NEW_FILE_RECORD
                    // The index is zero-padded to three digits, so 7 becomes "File index: 007".
                    return "File index: " + Convert.ToString(parameters).PadLeft(3, '0');

                case LogRecordFormats.LedRecord:                            // LED_RECORD
                    if (parameters == 0x00)
                        return "Red-LED off";
                    else
                        return "Red-LED on";

                case LogRecordFormats.IrLedRecord:                          // IR_LED_RECORD
                    if (parameters == 0x00)
                        return "Green/IR-LED off";
                    else
                        return "Green/IR-LED on";

                case LogRecordFormats.TextRecord:                           // TEXT_RECORD
                    return payload;

                case LogRecordFormats.PulseIRecord:                     // PULSE_I_RECORD
                    // The pin is clamped to 3 before the +1 used for display, so only pins 1 to 4
                    // can appear. A low byte of 9 prints pin 4.
                    int DinPin = Math.Min(parameters & 0xFF, 3);

                    // An edge type other than rising or falling leaves TypeValue empty, and the
                    // message is built around a blank word.
                    EdgeTypes DinType = (EdgeTypes)((parameters & 0xFF00) >> 8);
                    string TypeValue = "";

                    if (DinType == EdgeTypes.RisingEdge)
                        TypeValue = "rising";
                    else if (DinType == EdgeTypes.FallingEdge)
                        TypeValue = "falling";

                    return "Digital in " + Convert.ToString(TypeValue) + " edge on pin number " + Convert.ToString(DinPin + 1);

                case LogRecordFormats.PulseORecord:                     // PULSE_O_RECORD
                    EdgeTypes DoutType = (EdgeTypes)((parameters & 0xFF00) >> 8);
                    string DoutTypeValue = "";

                    // Only a train-first-edge type returns early with its own text. Other unknown
                    // edge types fall through with an empty edge word.
                    if (DoutType == EdgeTypes.RisingEdge)
                        DoutTypeValue = "rising";
                    else if (DoutType == EdgeTypes.FallingEdge)
                        DoutTypeValue = "falling";
                    else if (DoutType == EdgeTypes.TrainFirstEdge)
                        return "Digital out" + " pulse train start";

                    return "Digital out " + Convert.ToString(DoutTypeValue) + " edge.";

                case LogRecordFormats.IrigRecord:                       // IRIG_RECORD
                    return "IRIG-J2" + " timecode start.";

                case LogRecordFormats.ModeChangeRecord:                 // MODE_CHANGE_RECORD
                    // The previous mode and recording state sit in the low and high bytes of
                    // parameters. The new ones are the first two payload bytes.
                    Char PreMode = (Char)((parameters & 0xFF));
                    Char PreRecordingState = (Char)((parameters & 0xFF00) >> 8);

                    char[] payloadBytes = Encoding.ASCII.GetString(payloadByteArray).ToCharArray();
                    Char NewMode = payloadBytes[0];
                    Char NewRecordingState = payloadBytes[1];

                    string Mode = "";
                    // The mode name is produced only when the mode changed. The recording change
                    // is then appended with " and ".
                    if (PreMode != NewMode)
                    {
                        switch (NewMode)
                        {
                            case (char)Modes.FlightMode:
                                Mode = "baseline";
                                break;

                            case (char)Modes.MonitorMode:
                                Mode = "monitor";
                                break;

                            default:
                                Mode = "unknown";
                                break;
                        }

                        string modeChangeReturnStr = "Entered " + Mode + " mode";
                        if (PreRecordingState != NewRecordingState)
                        {
                            // Bit 1 of the new recording state decides between started and
                            // stopped. For example, 0x02 gives "started recording".
                            modeChangeReturnStr += " and " + (((NewRecordingState & 0x02) >> 1) != 0 ? "started recording" : "stopped recording");
                        }

                        return modeChangeReturnStr;
                    }
                    else if (PreRecordingState != NewRecordingState)
                    {
                        // Bit 1 of the new recording state decides the message.
                        if (((NewRecordingState & 0x02) >> 1) != 0)
                        {
                            return "Started recording";
                        }
                        else
                        {
                            return "Stopped recording";
                        }
                        
                    }
                    // Returns an empty string when neither the mode nor the recording state
                    // changed.
                    return "";

                case LogRecordFormats.SyncRecord:                       // SYNC_RECORD
                    return "";

                case LogRecordFormats.RecordingParamsRecord:            // RECORDING_PARAMS_RECORD
                    // Each payload line is 8 bytes, or four 16-bit words. For example, 21 lines
                    // give quadByteCounter = 84 words to scan.
                    int numEventFileHexvals = numPayloadLines * 8;
                    int quadByteCounter = numEventFileHexvals / 2;
                    string FormattedParameterOutput = "";

                    ushort[] TwoByteHolder = new ushort[payloadByteArray.Length / 2];
                    // Views the payload as 16-bit words. Each word is a type/sub-type pair whose
                    // value starts at the next word, at byte offset 2 * (index + 1).
                    Buffer.BlockCopy(payloadByteArray, 0, TwoByteHolder, 0, payloadByteArray.Length);

                    for (int RecordingParamIndx = 0; RecordingParamIndx < quadByteCounter; RecordingParamIndx++)
                    {
                        char type_lower = (char)((TwoByteHolder[RecordingParamIndx]) & 0x00FF);
                        char type_upper = (char)(((TwoByteHolder[RecordingParamIndx]) & 0xFF00) >> 8);

                        if ((type_lower == 0x07) && (type_upper == 0xFF))
                        {
                            // A 0x07/0xFF word is followed by one byte per channel. The index then
                            // skips NumberOfChannels / 2 words; for 16 channels that is 8 words,
                            // and the loop's ++ also steps over the type word.
                            byte[] OutputBytes = payloadByteArray.SubArray(2 * (RecordingParamIndx + 1), (int)NumberOfChannels);

                            int[] TempValue = new int[OutputBytes.Length];
                            // Fills TempValue up to NumberOfChannels, which matches the length of
                            // OutputBytes from SubArray.
                            for (int i = 0; i < NumberOfChannels; ++i)
                                TempValue[i] = OutputBytes[i];

                            FormattedParameterOutput += GetParamDisplay(type_lower, type_upper, 0, "; ", TempValue);
                            RecordingParamIndx += (int)(NumberOfChannels / 2);
                        }
                        else if ((type_lower != 0xFF) && (type_upper != 0xFF))
                        {
                            // Other pairs carry a 4-byte value. Skipping 2 words plus the loop's
                            // ++ moves to the word after the value, 6 bytes past the type word.
                            uint TempValue = BitConverter.ToUInt32(payloadByteArray, 2 * (RecordingParamIndx + 1));

                            FormattedParameterOutput += GetParamDisplay(type_lower, type_upper, TempValue, "; ", null);
                            RecordingParamIndx += 2;

                            // Besides being displayed, the 0x00/0x1C parameter is stored as
                            // HwVersion.
                            if ((type_lower == 0x00) && (type_upper == 0x1C))
                            {
                                HwVersion = (int)TempValue;
                            }
                        }
                    }
                    // A word with 0xFF in only one byte, or 0xFF in both, matches neither branch
                    // and advances the scan by one word.
                    return FormattedParameterOutput;

                case LogRecordFormats.ParamChangeRecord:                // PARAM_CHANGE_RECORD
                    // Uses the same type/sub-type split as the recording parameters, taken from
                    // parameters. The value is the first 4 payload bytes, and there is no trailing
                    // separator.
                    return GetParamDisplay((char)(parameters & 0xFF), (char)((parameters & 0xFF00) >> 8), BitConverter.ToUInt32(payloadByteArray, 0), "", null);

                case LogRecordFormats.DinStatusRecord:                  // DIN_STATUS_RECORD
                    // Port status is read from payload bytes 8 to 11 and event status from bytes
                    // 12 to 15. Both are printed as 8-digit hex.
                    UInt32 DinPortStatus = BitConverter.ToUInt32(payloadByteArray, 0x8);
                    UInt32 DinEventStatus = BitConverter.ToUInt32(payloadByteArray, 0xC);

                    string DinStatusReturnString = "Digital input port status = 0x" + Convert.ToString((int)DinPortStatus, 16).PadLeft(8, '0') + "; Digital input event status = 0x" + Convert.ToString((int)DinEventStatus, 16).PadLeft(8, '0') + ";";

                    // For each of the 32 bit indexes, BitwiseCheck on the event status decides
                    // whether a pin is reported. BitwiseCheck on the port status then picks rising
                    // or falling. Pins are numbered from 1.
                    for (int i = 0; i < 32; i++)
                    {
                        if (BitwiseCheck(DinEventStatus, i))
                        {
                            if (BitwiseCheck(DinPortStatus, i))
                            {
                                DinStatusReturnString += " Digital in rising edge on pin number " + Convert.ToString(i + 1) + string.Format(". Event name: {0};", placeHolderName);
                            }
                            else
                            {
                                DinStatusReturnString += " Digital in falling edge on pin number " + Convert.ToString(i + 1) + string.Format(". Event name: {0};", placeHolderName);
                            }
                        }
                            
                    }
                    return DinStatusReturnString;

                case LogRecordFormats.ShutdownRecord:
                    return "Logger was automatically shut down.";

                case LogRecordFormats.GpsOnePpsRecordTransceiver:       // GPS_ONE_PPS_RECORD_TRANSMITTER
                    return "";

                case LogRecordFormats.GpsOnePpsRecordLogger:            // GPS_ONE_PPS_RECORD_LOGGER
                    // Shows 10 characters of the payload text starting at character 4.
                    return "GPS time = " + payload.Substring(4, 10);

                case LogRecordFormats.StartupRecord:
                    // The first payload word is shown as the frequency. The second payload word is
                    // mapped to a range label.
                    uint Trans_comm_mhz = BitConverter.ToUInt32(payloadByteArray, 0);
                    switch (BitConverter.ToUInt32(payloadByteArray, 4))
                    {
                        case (uint)AvailableDataRates.VerySlowRate:
                            // This reuses the FormattedParameterOutput variable declared in the
                            // RecordingParamsRecord case, which is legal because the switch
                            // sections share one scope.
                            FormattedParameterOutput = "Long Range";
                            break;

                        case (uint)AvailableDataRates.SlowRate:
                            FormattedParameterOutput = "Medium Range";
                            break;

                        case (uint)AvailableDataRates.MediumRate:
                            FormattedParameterOutput = "Standard Range";
                            break;

                        case (uint)AvailableDataRates.FastRate:
                            FormattedParameterOutput = "FCC Compliant Range";
                            break;

                        default:
                            FormattedParameterOutput = "Unknown Range";
                            break;
                    }


                    return "Communication Frequency = " + Convert.ToString(Trans_comm_mhz) + "Hz; Communication Range = " + FormattedParameterOutput;

                case LogRecordFormats.BeepRecord:                       // BEEP_RECORD
                    return "";

                case LogRecordFormats.WarningRecord:                    // WARNING_RECORD
                    // Only the FrontBufferAlmostFull flag in the first two payload bytes produces
                    // text. Any other value returns an empty string.
                    if (BitConverter.ToUInt16(payloadByteArray, 0) == (int)(EventFlag.FrontBufferAlmostFull))
                        return "Data buffer is nearly full";
                    return "";

                default:
                    return payload;
            }
        }

        /// <summary>
        /// Builds the record for the event whose first line is in headerBuffer. That line holds a
        /// 32-bit timestamp in bytes 0 to 3, parameters in bytes 4 to 5 and the type in byte 6.
        /// Payload lines are read until a line with byte 7 equal to 0x1D, or an all-zero line. That
        /// stopping line is left in headerBuffer as the next header. Non-continuation events
        /// advance EventNumber.
        /// </summary>
        internal EventRecord ReadEventLines(BinaryReader br, ref int lineIndex, ref int EventNumber, EventRecord parentRecord)
        {
            ulong EighthByteMark = BitConverter.ToUInt64(headerBuffer, 0);

            EventRecord returnEventRecord = new EventRecord();
            string Details = "";

            byte[] eighthByteHolder = new byte[headerBuffer.Length];
            headerBuffer.CopyTo(eighthByteHolder, 0);

            // An all-zero header line yields an empty EventRecord. Nothing is read, and
            // headerBuffer stays zero for SkipRogueZeros to handle.
            if (EighthByteMark != 0)
            {
                string payloadHexString = "";
                int numEventBytes = 0;

                // Payload lines are packed back to back here, at offset 8 * line count.
                byte[] payloadBytes = new byte[1000];

                double TempTimestamp = BitConverter.ToUInt32(headerBuffer, 0);
                Char EventType = (Char)((headerBuffer[6]));
                UInt16 Parameters = BitConverter.ToUInt16(headerBuffer, 4);
                returnEventRecord.EventType = EventParser.DecodeEventType(EventType);

                do
                {
                    eighthByteHolder = br.ReadBytes((int)(0x8));
                    EighthByteMark = BitConverter.ToUInt64(eighthByteHolder, 0);

                    char[] ConvertLineToEvent = Encoding.ASCII.GetString(eighthByteHolder).ToCharArray();

                    // The stopping line is not payload and does not advance lineIndex. Only
                    // payload lines are counted.
                    if ((eighthByteHolder[7] == 0x1D) || (EighthByteMark == 0))
                    {
                        break;
                    }
                    else
                    {
                        Buffer.BlockCopy(eighthByteHolder, 0, payloadBytes, (numEventBytes * 8), eighthByteHolder.Length);
                        payloadHexString += new string(ConvertLineToEvent);
                        numEventBytes++;
                    }
                    lineIndex++;

                } while (eighthByteHolder[7] != 0x1D);

                // The stopping line becomes the header of the next call. If it is all zeros, that
                // next call returns an empty record.
                headerBuffer = eighthByteHolder;

                // numEventBytes counts payload lines, which GetDetails uses to size the
                // RecordingParamsRecord scan.
                Details = GetDetails((char)(EventType), payloadHexString, payloadBytes, Parameters, numEventBytes);
                returnEventRecord.Details = Details;
                LogRecordFormats rawEventType = (LogRecordFormats)(char)EventType;
                returnEventRecord.EventTypeLogRecord = rawEventType;

                // Continuation records take the parent's number. They skip all of the timing and
                // numbering below, so they get no timestamp and EventNumber is not advanced.
                if (rawEventType == LogRecordFormats.ContinuationRecord)
                {
                    returnEventRecord.EventType = "Continuation record";
                    returnEventRecord.EventNumber = parentRecord.EventNumber;
                }
                else
                {
                    // These record types take their time from the transceiver.
                    if ((rawEventType == LogRecordFormats.PulseIRecord) || (rawEventType == LogRecordFormats.PulseORecord) || (rawEventType == LogRecordFormats.IrigRecord) || (rawEventType == LogRecordFormats.GpsOnePpsRecordTransceiver) || (rawEventType == LogRecordFormats.DinStatusRecord))
                    {
                        if (TempTimestamp == 0xFFFFFFFF)//this value identifies that transceiver is the time source
                        {

                            returnEventRecord.TimeSource = "Transceiver";

                        }
                        else
                        {
                            if (rawEventType == LogRecordFormats.PulseIRecord)
                            {
                                // The values set here are overwritten by the common timestamp
                                // block below, which also divides by 16.
                                UInt32 RealRecordTime = (UInt32)TempTimestamp;

                                while (RealRecordTime >= 0x5265C000)//1/16 ms in a day
                                {
                                    RealRecordTime -= 0x5265C000;
                                }

                                returnEventRecord.TimeMsFromMidnight = RealRecordTime;
                                returnEventRecord.TimeStamp = DateTimeConversion.ConvertTime(RealRecordTime, includeMs: true);
                            }
                            else
                            {

                                // For the other transceiver types, the first 8 payload bytes
                                // replace the header timestamp before the common block runs.
                                TempTimestamp = BitConverter.ToUInt64(payloadBytes, 0);

                            }
                            returnEventRecord.TimeSource = "Transceiver";

                        }
                    }
                    else
                    {
                        if (rawEventType == LogRecordFormats.StartupRecord)
                        {
                            returnEventRecord.TimeSource = "None";
                        }
                        else if (TempTimestamp == 0xFFFFFFFF)
                        {
                            returnEventRecord.TimeSource = "Logger";
                        }
                        else
                        {
                            returnEventRecord.TimeSource = "Logger";
                        }
                    }


                    // A header timestamp of 0xFFFFFFFF means the time comes from the first 8
                    // payload bytes as a signed 64-bit value, divided by 600000. That value is
                    // wrapped into one day of 86,400,000 and gets no formatted timestamp.
                    if (TempTimestamp == 0xFFFFFFFF)
                    {
                        TempTimestamp = BitConverter.ToInt64(payloadBytes, 0) / 600000d;
                        while (TempTimestamp >= 86400000)
                        {
                            TempTimestamp -= 86400000;
                        }
                        returnEventRecord.TimeStamp = "";
                        returnEventRecord.TimeMsFromMidnight = TempTimestamp;
                    }
                    else
                    {
                        // Header timestamps count 1/16 ms and wrap at one day, which is 86,400,000
                        // * 16 = 0x5265C000. For example, 0x5265C000 + 160 reduces to 160, which
                        // gives TimeMsFromMidnight = 10 by integer division.
                        UInt32 RealRecordTime = (UInt32)TempTimestamp;

                        while (RealRecordTime >= 0x5265C000)//1/16 ms in a day
                            RealRecordTime -= 0x5265C000;

                        returnEventRecord.TimeStamp = DateTimeConversion.ConvertTime(RealRecordTime, includeMs: true);
                        returnEventRecord.TimeMsFromMidnight = RealRecordTime / 16;
                    }

                    if (rawEventType == LogRecordFormats.RecordingParamsRecord)
                    {
                        returnEventRecord.Details = Details;
                    }

                    // The record takes the current counter value, and the counter then moves on.
                    // As a result, consecutive non-continuation events get consecutive numbers.
                    returnEventRecord.EventNumber = EventNumber;
                    if (rawEventType != LogRecordFormats.ContinuationRecord)
                    {
                        EventNumber++;
                    }

                    // Text-type records are copied into parentRecord, so the caller's parent
                    // becomes this record. Continuation records read later take its EventNumber.
                    if (returnEventRecord.EventType.Equals("Free text") || returnEventRecord.EventType.Equals("PC-generated comment"))
                    {
                        parentRecord.UpdateEventRecord(returnEventRecord.EventNumber,
                            returnEventRecord.TimeStamp,
                            returnEventRecord.TimeMsFromMidnight,
                            returnEventRecord.TimeSource,
                            returnEventRecord.FileIndex,
                            returnEventRecord.EventType,
                            returnEventRecord.Details);
                        parentRecord.EventTypeLogRecord = returnEventRecord.EventTypeLogRecord;
                    }
                }

            }
            return returnEventRecord;
        }

    }

}
