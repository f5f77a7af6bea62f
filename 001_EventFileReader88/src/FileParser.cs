/*
 * Turns logged device parameters into readable text lines for event-file display and CSV export;
 * each parameter is a zone character, an index character and a raw 32-bit value. GetParamDisplay
 * builds each line: it writes a few fixed cases itself, and otherwise joins the name from
 * GetParamName, the scaled value from GetReadableValue and the unit from GetParamUnit, then
 * appends the caller's delimiter. The three lookups each switch on the same zone and per-zone
 * index enums, so a parameter needs a case in each of them to get its own name, conversion and
 * unit. Unknown codes in most zones fall back to an "Unknown Parameter" name, the plain decimal
 * value and an empty unit. Some conversions read instance state, NumberOfChannels and HwVersion,
 * which must hold the right values before those parameters are formatted.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Timers;

namespace Event_File_Reader_8_8
{
    /// <summary>
    /// File Parser has methods that handle naming and converting parameters during reading 
    /// in/out the data.
    /// </summary>
    public class FileParser 
    {
        /// <summary>
        /// Mask with only bit 1 set (value 2). BitwiseCheck(x, 1) builds the same mask internally,
        /// so both test the same bit of a status word.
        /// </summary>
        public const int StreamingOnMask =	0x00000002;

        protected uint StimPeriod { get; set; }
        protected uint DacResolution { get; set; }
        /// <summary>
        /// Read by GetReadableValue for the sampling period and the reference channel. At its
        /// default of 0, every sampling period formats as 0 and every reference-channel value
        /// formats as GND, so it must be set before those parameters are shown.
        /// </summary>
        protected uint NumberOfChannels { get; set; }	

        #region event data naming and converions
        internal const string placeHolderName = "____";

        internal DeviceIdConstant Device_ID { get; set; }

        /// <summary>
        /// Converts one raw parameter value into display text, choosing the conversion by zone and
        /// then by index within that zone. Most entries print the value in decimal; the rest scale
        /// it into physical units, map small codes to words, or build strings. The result carries
        /// no unit or delimiter; GetParamDisplay adds those. channelList is read only for the
        /// channel-map entry (Channel zone, index 255), where it must be non-null and non-empty.
        /// </summary>
        protected string GetReadableValue(char zone, char index, uint value, int[] channelList = null)
        {
            string readableValue;
            // The zone arrives as a char and is cast to ParamZones by its numeric code. A code
            // with no matching member drops to the outer default, which prints the raw decimal
            // value.
            var zone1 = (ParamZones)zone;
            switch (zone1)
            {
                case ParamZones.System:
                    // Inside each zone the index char is cast to that zone's own enum. The same
                    // index code therefore names different parameters in different zones, and
                    // every zone keeps its own fallback to plain decimal.
                    var indexSys = (SystemZone)index;
                    switch (indexSys)
                    {
                        case SystemZone.SanityCheck:
                            // An empty value still produces a line from GetParamDisplay: the name
                            // and " = " followed only by the delimiter, for example "Logger type =
                            // ".
                            readableValue = ("");
                            break;
                        case SystemZone.SwVersion:
                            // Only a version with a fractional part is padded, so 2500 shows as 2.50 and 2000 as 2.
                            readableValue = (Convert.ToString((Convert.ToDecimal(value) / (1000))).PadRight(value % 1000 == 0 ? 0 : 4, '0'));
                            break;
                        case SystemZone.ModuleId:
                            // Pads the serial number to at least two digits: 7 shows as "07",
                            // while 123 stays "123" because PadLeft never truncates.
                            readableValue = (Convert.ToString(value).PadLeft(2, '0'));
                            break;
                        case SystemZone.MsCount:
                            readableValue = (Convert.ToString(value));
                            break;
                        case SystemZone.StoredTime:
                            // Both time entries (this one and CurentTime) go through
                            // DateTimeConversion.ConvertTime with the same true flag, and Date
                            // uses ConvertDate. Their format lives entirely in that helper.
                            readableValue = DateTimeConversion.ConvertTime(value, true);
                            break;
                        case SystemZone.Date:
                            readableValue = DateTimeConversion.ConvertDate(value);
                            break;
                        case SystemZone.MsReference:
                            readableValue = (Convert.ToString(value));
                            break;
                        case SystemZone.BatResolution:
                            readableValue = (Convert.ToString(value));
                            break;
                        case SystemZone.TempResolution:
                            readableValue = (Convert.ToString(value));
                            break;
                        case SystemZone.ImpResolution:
                            readableValue = (Convert.ToString(value));
                            break;
                        case SystemZone.CurentTime:
                            readableValue = DateTimeConversion.ConvertTime(value, true);
                            break;
                        case SystemZone.HwVersion:
                            readableValue = (Convert.ToString(value));
                            break;
                        case SystemZone.RTKEnabled:
                            // Only exactly 1 reads as Enabled; 2 or any other nonzero value shows
                            // Disabled. This differs from the motion-sensor flag further down,
                            // which treats any nonzero value as enabled.
                            readableValue = value == 1 ? "Enabled" : "Disabled";
                            break;
                        default:
                            readableValue = (Convert.ToString(value));
                            break;
                    }
                    break;
                case ParamZones.Stimulator:
                    var indexStim = (StimZone)index;
                    switch (indexStim)
                    {
                        case StimZone.ClockPeriod:
                            // Decimal division by PicoToMicro (1,000,000) keeps fractions:
                            // 25,000,000 becomes 25 and 1,500,000 becomes 1.5. GetParamUnit then
                            // appends "us".
                            readableValue = (Convert.ToString(Convert.ToDecimal(value) / (PicoToMicro)));
                            break;
                        case StimZone.DacResolution:
                            // Uses the same divide-by-a-million decimal scaling as the clock
                            // period; GetParamUnit labels the result "uV". For example, 2,500,000
                            // becomes 2.5.
                            readableValue = (Convert.ToString(Convert.ToDecimal(value) / (PicoToMicro)));
                            break;
                        case StimZone.AutoPowerDown:
                            readableValue = (Convert.ToString(value));
                            break;
                        case StimZone.ImpedanceResult:
                            readableValue = (Convert.ToString(value));
                            break;
                        case StimZone.SeriesResistance:
                            readableValue = (Convert.ToString(value));
                            break;
                        default:
                            readableValue = (Convert.ToString(value));
                            break;
                    }
                    break;
                case ParamZones.DataStreamer:
                    var indexDStream = (DStreamZone)index;
                    switch (indexDStream)
                    {
                        case DStreamZone.AdcPeriod:
                            // Up to 16 channels, the period is the raw value in millionths
                            // multiplied by the channel count. Above 16 channels, this fixed
                            // factor replaces the count. For a value of 2,000,000: 8 channels
                            // gives 16, 16 channels gives 32, and any count above 16 gives about
                            // 66.67.
                            const double factor = 33.3333333333333333;
                            if (NumberOfChannels <= 16)
                            {
                                // The double literal 1000000d forces floating-point division.
                                // Integer division of the uint would drop the fraction, turning
                                // 1,500,000 into 1 instead of 1.5 before the multiply.
                                readableValue = (Convert.ToString(value / 1000000d * NumberOfChannels));
                            }
                            else
                            {
                                readableValue = (Convert.ToString(value / 1000000d * factor));
                            }
                            break;
                        case DStreamZone.AdcResolution:      // Convert to uV
                            // Divides by NanoToMicro (1,000) in decimal, so 195 becomes 0.195,
                            // shown with "uV".
                            readableValue = (Convert.ToString(Convert.ToDecimal(value) / (NanoToMicro)));
                            break;
                        case DStreamZone.MonitorBufferBase:
                            readableValue = (Convert.ToString(value));
                            break;
                        case DStreamZone.RefChannel:
                            // A uint is never below zero, so only the upper bound matters. With 32
                            // channels, 31 prints "31", while 32 or any larger value prints "GND".
                            if (value < 0 || value >= NumberOfChannels)
                                readableValue = ("GND");
                            else
                                readableValue = (Convert.ToString(value));
                            break;
                        case DStreamZone.MonitorBusy:
                            readableValue = (Convert.ToString(value));
                            break;
                        case DStreamZone.SettleCheck:
                            // Like the other Enabled/Disabled flags here, only exactly 1 counts as
                            // enabled.
                            readableValue = ((value == 1) ? "Enabled" : "Disabled");
                            break;
                        case DStreamZone.LogFastResults:
                            readableValue = ((value == 1) ? "Enabled" : "Disabled");
                            break;
                        case DStreamZone.SettleThresholdLow: // Convert to uV
                            // The value is converted to decimal before 2048 is subtracted.
                            // Subtracting from the uint directly would wrap around below 2048,
                            // whereas here 2148 gives (100 × 3300) / 1000 = 330 and 1948 gives
                            // −330.
                            readableValue = (Convert.ToString(
                                (Convert.ToDecimal(value) - 2048m) * 3300m / (NanoToMicro)));
                            break;
                        case DStreamZone.SettleThresholdHigh: // Convert to uV
                            readableValue = (Convert.ToString(
                                (Convert.ToDecimal(value) - 2048m) * 3300m / (NanoToMicro)));
                            break;
                        case DStreamZone.SettleTimerResolution:
                            readableValue = (Convert.ToString(value));
                            break;
                        case DStreamZone.SettleTime:
                            readableValue = (Convert.ToString(value));
                            break;
                        case DStreamZone.SettleCounter:
                            readableValue = (Convert.ToString(value));
                            break;
                        case DStreamZone.MonitorAdcPeriod:
                            // Same decimal scaling by a million as the stimulator clock period:
                            // 250,000 becomes 0.25.
                            readableValue = (Convert.ToString(Convert.ToDecimal(value) / (PicoToMicro)));
                            break;
                        case DStreamZone.BwSel:
                            // Any value other than 1, including 0 or garbage, shows "1"; only 1
                            // shows "300". GetParamUnit appends "Hz".
                            readableValue = ((value == 1) ? "300" : "1");
                            break;
                        case DStreamZone.AudioLpfFrequency:
                            // Looks up the cutoff by hardware row and setting column. With
                            // HwVersion 1, row {5, 10, 20, 40} applies, so value 2 gives 20 and
                            // then " kHz". HwVersion must be 1 or 2 and the value 0 to 3, or the
                            // array index throws IndexOutOfRangeException.
                            readableValue = Convert.ToString(AudioLpfLookup[HwVersion - 1, (int)value]);
                            break;
                        case DStreamZone.AudioSamplingRateHz:
                            readableValue = (Convert.ToString(value));
                            break;
                        case DStreamZone.AudioPgaEnabled:
                            readableValue = (Convert.ToString(value));
                            break;
                        case DStreamZone.AudioPreampEnabled:
                            readableValue = (Convert.ToString(value));
                            break;
                        case DStreamZone.AudioPaHpf:
                            readableValue = (Convert.ToString(value));
                            break;
                        case DStreamZone.AudioPaGain:
                            readableValue = (Convert.ToString(value));
                            break;
                        case DStreamZone.DcDcSyncOnForRecording:  // Convert to string
                            // These flags print lowercase "true"/"false" rather than
                            // Enabled/Disabled, and only exactly 1 is true.
                            readableValue = ((value == 1) ? "true" : "false");
                            break;
                        case DStreamZone.NeuralDataSigned:  // Convert to string
                            readableValue = ((value == 1) ? "true" : "false");
                            break;
                        case DStreamZone.NeuralDataBits:
                            readableValue = (Convert.ToString(value));
                            break;
                        case DStreamZone.AudioDataSigned:  // Convert to string
                            readableValue = ((value == 1) ? "true" : "false");
                            break;
                        case DStreamZone.AudioDataBits:
                            readableValue = (Convert.ToString(value));
                            break;
                        case DStreamZone.AudioGain:
                            readableValue = (Convert.ToString(value));
                            break;
                        case DStreamZone.MultipleMagnetometerIsLogging:
                            // Only exactly 1 shows Enabled; every other value shows Disabled.
                            readableValue = ((value == 1) ? "Enabled" : "Disabled");
                            break;
                        default:
                            readableValue = (Convert.ToString(value));
                            break;
                    }
                    break;
                case ParamZones.Led:
                    var indexLED = (LEDZone)index;
                    switch (indexLED)
                    {
                        case LEDZone.OnTime:
                            readableValue = (Convert.ToString(value));
                            break;
                        case LEDZone.OffTime:
                            readableValue = (Convert.ToString(value));
                            break;
                        case LEDZone.LogEvents:
                            // Three-way mapping: 0 is no logging, 1 logs manual toggles only, and
                            // every other value, 2 or larger, reads as logging every toggle.
                            readableValue = ((value == 0) ? "No Logging" :
                                ((value == 1) ? ("Log Only Manual Toggles") : ("Log Every Toggle")));
                            break;
                        case LEDZone.Status:
                            // Codes 0 to 3 have names; anything from 4 upward reads "Unknown
                            // status" rather than a number.
                            readableValue = ((value == 0) ? "Off" :
                                ((value == 1) ? ("On") :
                                ((value == 2) ? ("Pulsed") :
                                ((value == 3) ? "Pulse on File Start" :
                                "Unknown status"))));
                            break;
                        case LEDZone.IrOnTime:
                            readableValue = (Convert.ToString(value));
                            break;
                        case LEDZone.IrOffTime:
                            readableValue = (Convert.ToString(value));
                            break;
                        case LEDZone.IrLogEvents:
                            readableValue = ((value == 0) ? "No Logging" :
                                ((value == 1) ? ("Log Only Manual Toggles") : ("Log Every Toggle"))) ;
                            break;
                        case LEDZone.IrStatus:
                            // Unlike the red LED, the green/IR status has no fourth code or
                            // unknown fallback. Every value from 2 upward, including 3, reads
                            // "Pulsed".
                            readableValue = ((value == 0) ? "Off" :
                                ((value == 1) ? ("On") :
                                ("Pulsed")));
                            break;
                        default:
                            readableValue = (Convert.ToString(value));
                            break;
                    }
                    break;
                case ParamZones.Radio:
                    var indexRf = (RFZONE)index;
                    // All radio entries print the raw decimal value, and GetParamUnit gives the
                    // Radio zone no unit, so counts pass through unchanged.
                    switch (indexRf)
                    {
                        case RFZONE.ClockPeriod:
                            readableValue = (Convert.ToString(value));
                            break;
                        case RFZONE.RssiMonitorOn:
                            readableValue = (Convert.ToString(value));
                            break;
                        case RFZONE.PingPeriod:
                            readableValue = (Convert.ToString(value));
                            break;
                        case RFZONE.PingOffset:
                            readableValue = (Convert.ToString(value));
                            break;
                        case RFZONE.RxPeriod:
                            readableValue = (Convert.ToString(value));
                            break;
                        case RFZONE.RxOnTime:
                            readableValue = (Convert.ToString(value));
                            break;
                        case RFZONE.RssiResult:
                            readableValue = (Convert.ToString(value));
                            break;
                        case RFZONE.ResponseDelay:
                            readableValue = (Convert.ToString(value));
                            break;
                        case RFZONE.ResponseSkew:
                            readableValue = (Convert.ToString(value));
                            break;
                        case RFZONE.BaseSerialNumber:
                            readableValue = (Convert.ToString(value));
                            break;
                        default:
                            readableValue = (Convert.ToString(value));
                            break;
                    }
                    break;
                case ParamZones.File:
                    var indexFile = (FileZone)index;
                    switch (indexFile)
                    {
                        case FileZone.FlashFileSize:  // value is fileSize in bytes, display in Mbytes
                            // Bytes are divided by BToMb (1,000,000) in decimal: 64,000,000 shows
                            // as 64 and 1,500,000 as 1.5, followed by "MBytes".
                            readableValue = (Convert.ToString(Convert.ToDecimal(value) / (BToMb)));
                            break;
                        case FileZone.NumberOfFiles:
                            readableValue = (Convert.ToString(value));
                            break;
                        case FileZone.LastFileWritten:
                            readableValue = (Convert.ToString(value));
                            break;
                        case FileZone.FileNameRoot:  //report as string
                            // The four bytes of the value, in BitConverter's memory order, become
                            // four characters. On a little-endian machine, 0x44434241 has bytes 41
                            // 42 43 44 and prints as "ABCD" in quotes. Bytes above 0x7F come out
                            // as '?', and zero bytes become NUL characters inside the quotes.
                            char[] values = ConvertUInt32ToCharArray(value);
                            readableValue = ("\"" + Convert.ToString(values[0]) +
                                                    Convert.ToString(values[1]) +
                                                    Convert.ToString(values[2]) +
                                                    Convert.ToString(values[3]) + "\"");
                            break;
                        case FileZone.Reserved:
                            readableValue = (Convert.ToString(value));
                            break;
                        case FileZone.NumberOfFilesToRecord:
                            readableValue = (Convert.ToString(value));
                            break;
                        case FileZone.AdminFileSize:
                            // Bytes are divided by BToKb (1,000) in decimal, so 512,000 becomes
                            // 512, shown with "KBytes". Free space, by contrast, stays in raw
                            // bytes.
                            readableValue = (Convert.ToString(Convert.ToDecimal(value) / (BToKb)));
                            break;

                        case FileZone.AdminLocation:
                            // The remaining file entries (pointers, sizes, busy flags) print the
                            // raw decimal value with no scaling.
                            readableValue = (Convert.ToString(value));
                            break;

                        case FileZone.AdminFreeSpace:
                            readableValue = (Convert.ToString(value));
                            break;

                        case FileZone.Password:
                            readableValue = (Convert.ToString(value));
                            break;

                        case FileZone.BlocktablePtr:
                            readableValue = (Convert.ToString(value));
                            break;

                        case FileZone.BlocktableSize:
                            readableValue = (Convert.ToString(value));
                            break;

                        case FileZone.FlashDataPtr:
                            readableValue = (Convert.ToString(value));
                            break;

                        case FileZone.NandWritePtr:
                            readableValue = (Convert.ToString(value));
                            break;

                        case FileZone.NandReadPtr:
                            readableValue = (Convert.ToString(value));
                            break;

                        case FileZone.NandWriteBufferSize:
                            readableValue = (Convert.ToString(value));
                            break;

                        case FileZone.NandReadBufferSize:
                            readableValue = (Convert.ToString(value));
                            break;

                        case FileZone.EraseBusy:
                            readableValue = (Convert.ToString(value));
                            break;

                        case FileZone.FormatBusy:
                            readableValue = (Convert.ToString(value));
                            break;

                        default:
                            readableValue = (Convert.ToString(value));
                            break;
                    }
                    break;
                case ParamZones.MotionSensor:
                    var indexMs = (MotionSensorZone)index;
                    switch (indexMs)
                    {
                        case MotionSensorZone.Enabled:
                            // Tests for zero rather than for 1, so any nonzero value, such as 2 or
                            // 255, reads Enabled.
                            readableValue = value == 0 ? "Disabled" : "Enabled";
                            break;
                        case MotionSensorZone.Channel:
                            readableValue = Convert.ToString(value);
                            break;
                        case MotionSensorZone.BufferSize:
                            readableValue = Convert.ToString(value);
                            break;
                        case MotionSensorZone.MonitorAcquisition:
                            readableValue = Convert.ToString(value);
                            break;
                        case MotionSensorZone.GyroscopeRange:
                            // Codes 0 to 3 select 250, 500, 1000 or 2000 (GetParamUnit appends
                            // "deg/s"); any other code falls back to the 250 entry instead of
                            // printing a number.
                            switch (value)
                            {
                                case 0:  readableValue = "250"; break;
                                case 1:  readableValue = "500"; break;
                                case 2:  readableValue = "1000"; break;
                                case 3:  readableValue = "2000"; break;
                                default: readableValue = "250"; break;
                            }

                            break;
                        case MotionSensorZone.AccelerometerRange:
                            // Codes 0 to 3 select 2, 4, 8 or 16 g, with any other code treated as
                            // 2. The chosen text is parsed back just below.
                            switch (value)
                            {
                                case 0:  readableValue = "2"; break;
                                case 1:  readableValue = "4"; break;
                                case 2:  readableValue = "8"; break;
                                case 3:  readableValue = "16"; break;
                                default: readableValue = "2"; break;
                            }
                            // Convert to m/s^2 from g
                            readableValue = ( (int.Parse(readableValue)) * 9.8f ).ToString();
                            break;
                        default:
                            readableValue = (Convert.ToString(value));
                            break;
                    }
                    break;
                case ParamZones.Channel:
                    readableValue = "";
                    // chanSel is counted in both channel branches but never read, so only
                    // readableValue affects the output.
                    int chanSel = 0;
                    // the data is channel map
                    if (index == 255)
                    {
                        // Each entry is appended with a trailing space, so {3, 1, 2} builds "3 1 2
                        // " before trimming. A null list throws here.
                        for (int i = 0; i < channelList.Length; i++)
                        {
                            readableValue = readableValue + Convert.ToString(channelList[i]) + " ";
                            chanSel += 1;
                        }
                        // Drops the final space, leaving "3 1 2". An empty list leaves
                        // readableValue empty, and Remove(-1) then throws
                        // ArgumentOutOfRangeException.
                        readableValue = readableValue.Remove(readableValue.Length - 1);
                    }
                    // the data is channel enable
                    else
                    {
                        // The channel counts as enabled when its own index equals the low 16 bits
                        // of the value. For index 5, both 5 and 0x10005 read Enabled, because the
                        // ushort cast discards the upper bits.
                        if (index == (ushort)value)
                        {
                            readableValue = "Enabled";
                            chanSel += 1;
                        }
                        else
                        {
                            readableValue = "Disabled";
                        }
                    }
                    break;
                case ParamZones.Altimeter:
                    // The index char is compared directly with NextDataSetType constants, not cast
                    // to an enum. Unknown indices print "Index = " with the numeric code instead
                    // of the value.
                    switch (index)
                    {
                        case NextDataSetType.Freq:
                            readableValue = Convert.ToString(value);
                            break;
                        case NextDataSetType.Logging:
                            readableValue = value == 1 ? "Enabled" : "Disabled";
                            break;
                        default:
                            readableValue = "Index = " + (int)index;
                            break;
                    }
                    break;
                case ParamZones.Gps:
                    // Only index 1 is recognized; its value reads Enabled only when exactly 1.
                    // Other indices print their numeric code, not the value.
                    switch (index)
                    {
                        case '\u0001':
                            readableValue = value == 1 ? "Enabled" : "Disabled";
                            break;
                        default:
                            readableValue = "Index = " + (int)index;
                            break;
                    }
                    break;
                default:
                    // Reached for zone codes with no ParamZones case here, such as a zone that has
                    // names but no conversions.
                    readableValue = (Convert.ToString(value));
                    break;
            }
            return readableValue;
        }

        protected static char[] ConvertUInt32ToCharArray(uint val)
        {
            // GetBytes returns the four bytes in the machine's byte order, which decides the order
            // of the characters.
            var bytes = BitConverter.GetBytes(val);
            // ASCII decoding maps each byte to exactly one char, with bytes above 0x7F becoming
            // '?'. The array therefore always has four elements, which is why FileNameRoot can
            // read indexes 0 to 3 without a length check.
            var result = Encoding.ASCII.GetString(bytes);
            return result.ToCharArray();
        }

        internal bool BitwiseCheck(uint uintValue, int pinId)
        {
            // Builds a one-bit mask: pinId 3 gives 8, so a value of 0x0A reports true. C# uses
            // only the low five bits of the shift count, so pinId 32 tests bit 0 again.
            int mask = 0x1 << pinId;

            // is the bit corresponding to this pin high?
            if ((uintValue & mask) != 0)
                return true;

            // Reached when the masked bit is clear, including a value of zero.
            return false;
        }

        /// <summary>
        /// Display function that is common to event files as well as the corresponding CSVs thus simplifying parsing of the event file for exporting
        /// </summary>
        /// <param name="zone"></param>
        /// <param name="index"></param>
        /// <param name="value"></param>
        /// <param name="delimiter">allows outputs to different mediuma to have their required delimiter</param>
        /// <returns>Output string to display or send to output file</returns>
        protected string GetParamDisplay(char zone, char index, uint value, string delimiter, int[] channelList = null)
        {
            // Builds one output line for a parameter. Two fixed-text cases are checked first, then
            // the general name/value/unit form, which is then blanked for certain zero values. An
            // empty string means the caller should emit nothing for this parameter.
            string outputStr;
            // Zone 0 index 4 always prints the fixed text regardless of value, and no delimiter is
            // appended, unlike the general branch.
            if (zone == 0x0 && index == 0x04)
            {
                outputStr = "Clocks synchronized";
            }
            else if (zone == 0x02 && index == ParamIndex.STEREO_AUDIO_SOURCE)
            {
                // Codes 0 to 3 name the audio source, and any other code reads "Unknown value".
                string channels;
                switch (value)
                {
                    case 0: channels = "Neither; "; break;
                    case 1: channels = "Internal; "; break;
                    case 2: channels = "External; "; break;
                    case 3: channels = "Both; "; break;
                    default: channels = "Unknown value; "; break;
                }
                // This branch ends with "; " from the table above instead of the caller's
                // delimiter, so value 3 yields "Audio source = Both; ".
                outputStr = "Audio source" + " = " + channels;
            }
            else
            {
                // The unit follows the value with no space. An LED on-time of 100 with delimiter
                // "," gives "Red-LED On Time = 100ms,". GetReadableValue runs before the zero
                // checks below, so its preconditions (such as a channel list for index 255) still
                // apply to lines that end up blank.
                outputStr = GetParamName(zone, index) + " = " + GetReadableValue(zone, index, value, channelList) + GetParamUnit(zone, index) + delimiter;
                // These three zero-valued parameters are suppressed by returning an empty string:
                // an unset file root name, zone 0x0F index 1, and data-streamer index ':' (code
                // 58).
                if (zone == (char)ParamZones.File && index == (char)FileZone.FileNameRoot && value == 0)
                {
                    outputStr = "";
                }
                else if (zone == 0x0F && index == 0x01 && value == 0)
                {
                    outputStr = "";
                }
                else if (zone == (char)ParamZones.DataStreamer && index == ':' && value == 0)
                {
                    outputStr = "";
                }
            }
            return outputStr;
        }

        /// <summary>
        /// Gets the serialized parameter name to be logged.
        /// </summary>
        /// <param name="zone">System, Stim, DSTREAM, LED, or RF</param>
        /// <param name="index">Parameter name within zone</param>
        /// <returns>Name of parameter.</returns>
        protected static string GetParamName(char zone, char index)
        {
            // Maps zone and index to the label printed before " = ". It is a pure static lookup
            // with the same zone and enum casts as GetReadableValue, so it includes parameters
            // that have no conversion of their own. Unknown codes return text carrying both
            // numeric codes, for example "Unknown Parameter: Zone = 9 Index = 200".
            string name;
            var zones = (ParamZones)zone;
            switch (zones)
            {
                case ParamZones.System:
                    var indexSys = (SystemZone)index;
                    // Several system entries listed here (hard faults, self-timed logging,
                    // calibration values) have no case in GetReadableValue and therefore print as
                    // plain decimals.
                    switch (indexSys)
                    {
                        case SystemZone.SanityCheck:
                            name = "Logger type";
                            break;
                        case SystemZone.SwVersion:
                            name = "Firmware Version";
                            break;
                        case SystemZone.ModuleId:
                            name = "Serial Number";
                            break;
                        case SystemZone.MsCount:
                            name = "16KHz Counter";
                            break;
                        case SystemZone.StoredTime:
                            name = "Clock Synchronization Time";
                            break;
                        case SystemZone.Date:
                            name = "Date";
                            break;
                        case SystemZone.MsReference:
                            name = "16KHz Reference";
                            break;
                        case SystemZone.BatResolution:
                            name = "battery voltage resolution";
                            break;
                        case SystemZone.TempResolution:
                            name = "temperature resolution";
                            break;
                        case SystemZone.ImpResolution:
                            name = "impedance resolution";
                            break;
                        case SystemZone.CurentTime:
                            name = "Time";
                            break;
                        case SystemZone.NumHardFaults:
                            name = "Number of hard faults";
                            break;
                        case SystemZone.SequenceNumber:
                            name = "Sequence number";
                            break;
                        case SystemZone.ShutdownVoltage:
                            name = "Shutdown voltage in uV";
                            break;
                        case SystemZone.RssiCalibrationConstant:
                            name = "Radio strength calibration constant";
                            break;
                        case SystemZone.RadioLoggerSleepTime:
                            name = "Radio logger sleep time";
                            break;
                        case SystemZone.RadioLoggerOnTime:
                            name = "Radio logger on time";
                            break;
                        case SystemZone.LowVdd:
                            name = "Low voltage mode";
                            break;
                        case SystemZone.FineTimingFrequency:
                            name = "Fine timing frequency";
                            break;
                        case SystemZone.ClockDiffConstDelay:
                            name = "Clock difference constant delay";
                            break;
                        case SystemZone.LoggerFrequencyTune:
                            name = "Logger frequency tune";
                            break;
                        case SystemZone.DoubleCoreClock:
                            name = "Double core clock";
                            break;
                        case SystemZone.VbatCalibration:
                            name = "Battery voltage calibration";
                            break;
                        case SystemZone.SelfTimedLoggingDownTime:
                            name = "Self timed logging downtime";
                            break;
                        case SystemZone.SelfTimedLoggingUpTime:
                            name = "Self timed logging uptime";
                            break;
                        case SystemZone.SelfTimedLogEnable:
                            name = "Self timed log enabled";
                            break;
                        case SystemZone.SelfTimedNumberOfCycles:
                            name = "Self timed number of cycles";
                            break;
                        case SystemZone.WriteSelfTimingToFlash:
                            name = "Write self timing to flash";
                            break;
                        case SystemZone.HwVersion:
                            // An empty name makes GetParamDisplay produce a line that starts with
                            // " = " followed by the value.
                            name = "";
                            break;
                        case SystemZone.TransmissionDelay:
                            name = "Transmission delay";
                            break;
                        case SystemZone.RTKEnabled:
                            name = "RTK enabled";
                            break;
                        default:
                            // Each zone's default embeds the numeric zone and index, so
                            // unrecognized parameters stay identifiable in the output.
                            name = ("Unknown Parameter: Zone = " + (int)zone + " Index = " + (int)index);
                            break;
                    }
                    break;
                case ParamZones.Stimulator:
                    var indexStim = (StimZone)index;
                    // The tone-related stimulator entries are named here but have no conversion,
                    // so their values print unscaled.
                    switch (indexStim)
                    {
                        case StimZone.ClockPeriod:
                            name = "Stimulator Clock Period";
                            break;
                        case StimZone.DacResolution:
                            name = "DAC Resolution";
                            break;
                        case StimZone.AutoPowerDown:
                            name = "auto power down period";
                            break;
                        case StimZone.ImpedanceResult:
                            name = "Impedance";
                            break;
                        case StimZone.SeriesResistance:
                            name = "Stimulator series resistance";
                            break;
                        case StimZone.ToneClockFrequency:
                            name = "Tone clock frequency";
                            break;
                        case StimZone.AbortToneSequence:
                            name = "Abort tone sequence";
                            break;
                        case StimZone.TrimStimulusSymmetry:
                            name = "Trim stimulus symmetry";
                            break;
                        case StimZone.ToneJitterMs:
                            name = "Tone jitter ms";
                            break;
                        case StimZone.ToneFrequency:
                            name = "Tone frequency";
                            break;
                        case StimZone.TonePeriod:
                            name = "Tone period";
                            break;
                        case StimZone.ToneOntime:
                            name = "Tone on time";
                            break;
                        case StimZone.ToneEnable:
                            name = "Enable tone";
                            break;
                        case StimZone.ToneLogTones:
                            name = "Log tones";
                            break;
                        default:
                            name = ("Unknown Parameter: Zone = " + (int)zone + " Index = " + (int)index);
                            break;
                    }
                    break;
                case ParamZones.DataStreamer:
                    var indexDStream = (DStreamZone)index;
                    // The data-streamer names cover far more indices than GetReadableValue
                    // converts; the unlisted ones fall to its decimal default.
                    switch (indexDStream)
                    {
                        case DStreamZone.AdcPeriod:
                            name = "Sampling Period";
                            break;
                        case DStreamZone.AdcResolution:
                            name = "ADC Resolution";
                            break;
                        case DStreamZone.MonitorBufferBase:
                            name = "base address of monitor buffer";
                            break;
                        case DStreamZone.RefChannel:
                            name = "Reference Channel";
                            break;
                        case DStreamZone.MonitorBusy:
                            name = "monitor busy flag";
                            break;
                        case DStreamZone.SettleCheck:
                            name = "Fast Reset Checking";
                            break;
                        case DStreamZone.LogFastResults:
                            name = "Fast Reset Logging";
                            break;
                        case DStreamZone.SettleThresholdLow:
                            name = "Low Threshold for Fast Reset";
                            break;
                        case DStreamZone.SettleThresholdHigh:
                            name = "High Threshold for Fast Reset";
                            break;
                        case DStreamZone.SettleTimerResolution:
                            name = "fast reset timer resolution";
                            break;
                        case DStreamZone.SettleTime:
                            name = "Fast Reset Pulse Duration";
                            break;
                        case DStreamZone.SettleCounter:
                            name = "Fast Reset Count";
                            break;
                        case DStreamZone.MonitorAdcPeriod:
                            name = "Monitor ADC Period";
                            break;
                        case DStreamZone.BwSel:
                            name = "Low Cutoff Frequency";
                            break;
                        case DStreamZone.RefToGnd:
                            name = "Reference connection";
                            break;
                        case DStreamZone.TetrodeMonitor:
                            name = "Tetrode monitor";
                            break;
                        case DStreamZone.HighPassFilter:
                            name = "High pass filter";
                            break;
                        case DStreamZone.LowPassFilter:
                            name = "Low pass filter";
                            break;
                        case DStreamZone.ReadDataSampleSize:
                            name = "Sample size";
                            break;
                        case DStreamZone.ReadDataSkipFactor:
                            name = "Skip factor";
                            break;
                        case DStreamZone.HeadstagesMask:
                            name = "Head-stage mask";
                            break;
                        case DStreamZone.ChannelsPerHeadstage:
                            name = "Channels per head-stage";
                            break;
                        case DStreamZone.MaxMonitorSamples:
                            name = "Maximum monitor samples";
                            break;
                        case DStreamZone.HsIndexForRw:
                            name = "Head-stage for reference access";
                            break;
                        case DStreamZone.ReferenceIndex:
                            name = "Reference channel switched to index";
                            break;
                        case DStreamZone.AudioEn:
                            name = "Microphone active";
                            break;
                        case DStreamZone.AudioChannel:
                            name = "Channel Overwritten by Audio";
                            break;
                        case DStreamZone.HeadstageType:
                            name = "Headstage type";
                            break;
                        case DStreamZone.NeuralConnector:
                            name = "Neural connector options";
                            break;
                        case DStreamZone.FlashChannelMap:
                            name = "Channel map write to flash command";
                            break;
                        case DStreamZone.Permission64Channels:
                            name = "License for 32 channels";
                            break;
                        case DStreamZone.DcDcSyncOn:
                            name = "Power supply synchronized to CPU clock";
                            break;
                        case DStreamZone.MaskChannelSubset:
                            name = "Subset of usable channels";
                            break;
                        case DStreamZone.NumDroppedBlocks:
                            name = "Number of dropped blocks";
                            break;
                        case DStreamZone.AudioF:
                            name = "Audio lowpass cutoff in 10kHz multiples";
                            break;
                        case DStreamZone.AudioHpfSel:
                            name = "Audio highpass option";
                            break;
                        case DStreamZone.AudioG:
                            name = "Audio gain";
                            break;
                        case DStreamZone.CmDownloadsReady:
                            // As with the hardware version, an empty name leaves the displayed
                            // line starting with " = ".
                            name = "";
                            break;
                        case DStreamZone.AudioDivAdcClock:
                            name = "Sampling mode";
                            break;
                        case DStreamZone.AudioPgaGain:
                            name = "PGA Gain";
                            break;
                        case DStreamZone.AudioFilterClockEnabled:
                            name = "Active filter enabled";
                            break;
                        case DStreamZone.AudioSamplingRateHz:
                            name = "Audio Sampling rate";
                            break;
                        case DStreamZone.AudioPgaEnabled:
                            name = "PGA enabled";
                            break;
                        case DStreamZone.AudioSource:
                            name = " source";
                            break;
                        case DStreamZone.AudioPreampEnabled:
                            name = "Preamplifier enabled";
                            break;
                        case DStreamZone.AudioLpfFrequency:
                            name = "LPF frequency";
                            break;
                        case DStreamZone.AudioPaHpf:
                            name = "High frequency HPF";
                            break;
                        case DStreamZone.AudioPaGain:
                            name = "Preamplifier high gain";
                            break;
                        case DStreamZone.DcDcSyncOnForRecording:
                            name = "Dc to Dc synchronization while recording";
                            break;
                        case DStreamZone.NeuralDataSigned:
                            name = "Neural data signed";
                            break;
                        case DStreamZone.NeuralDataBits:
                            name = "Number of neural bits";
                            break;
                        case DStreamZone.AudioDataSigned:
                            name = "Audio data signed";
                            break;
                        case DStreamZone.AudioDataBits:
                            name = "Number of audio bits";
                            break;
                        case DStreamZone.AudioGain:
                            name = "Audio gain";
                            break;
                        case DStreamZone.MultipleMagnetometerIsLogging:
                            name = "Multiple magnetometer Logging";
                            break;
                        default:
                            name = ("Unknown Parameter: Zone = " + (int)zone + " Index = " + (int)index);
                            break;
                    }
                    break;
                case ParamZones.Led:
                    var indexLed = (LEDZone)index;
                    // IndicatorStatus, TricolorStatus and the Alt statuses have names but no value
                    // mapping, so their codes print as numbers, unlike the named red and green LED
                    // statuses.
                    switch (indexLed)
                    {
                        case LEDZone.OnTime:
                            name = "Red-LED On Time";
                            break;
                        case LEDZone.OffTime:
                            name = "Red-LED Off Time";
                            break;
                        case LEDZone.LogEvents:
                            name = "Red-LED Event Logging";
                            break;
                        case LEDZone.Status:
                            name = "Red-LED Status";
                            break;
                        case LEDZone.IrOnTime:
                            name = "Green/IR-LED On Time";
                            break;
                        case LEDZone.IrOffTime:
                            name = "Green/IR-LED Off Time";
                            break;
                        case LEDZone.IrLogEvents:
                            name = "Green/IR-LED Event Logging";
                            break;
                        case LEDZone.IrStatus:
                            name = "Green/IR-LED Status";
                            break;
                        case LEDZone.IndicatorStatus:
                            name = "Indicator Status";
                            break;
                        case LEDZone.TricolorStatus:
                            name = "Tricolor status";
                            break;
                        case LEDZone.Alt0Status:
                            name = "Alt0 status";
                            break;
                        case LEDZone.Alt1Status:
                            name = "Alt1 status";
                            break;
                        default:
                            name = ("Unknown Parameter: Zone = " + (int)zone + " Index = " + (int)index);
                            break;
                    }
                    break;
                case ParamZones.Radio:
                    var indexRf = (RFZONE)index;
                    // Names only; the radio zone has neither conversions nor units elsewhere in
                    // this class.
                    switch (indexRf)
                    {
                        case RFZONE.ClockPeriod:
                            name = "timer resolution in ps";
                            break;
                        case RFZONE.RssiMonitorOn:
                            name = "signal strength monitor";
                            break;
                        case RFZONE.PingPeriod:
                            name = "ping period";
                            break;
                        case RFZONE.PingOffset:
                            name = "ping offset";
                            break;
                        case RFZONE.RxPeriod:
                            name = "receiver pulse period";
                            break;
                        case RFZONE.RxOnTime:
                            name = "receiver on time";
                            break;
                        case RFZONE.RssiResult:
                            name = "signal strength result";
                            break;
                        case RFZONE.ResponseDelay:
                            name = "response delay";
                            break;
                        case RFZONE.ResponseSkew:
                            name = "delay increment per serial number";
                            break;
                        case RFZONE.BaseSerialNumber:
                            name = "base serial number";
                            break;
                        case RFZONE.TxPowerByte:
                            name = "Radio transmitter power";
                            break;
                        case RFZONE.RxDesensitize:
                            name = "Low power radio receiver";
                            break;
                        case RFZONE.StartupFrequency:
                            name = "Startup frequency";
                            break;
                        case RFZONE.RssiNow:
                            name = "Current radio signal strength";
                            break;
                        case RFZONE.BeepOnNoCommsEn:
                            name = "Beep if no radio signals received";
                            break;
                        case RFZONE.BeepOnNoCommsMs:
                            name = "Radio signal beep timeout";
                            break;
                        case RFZONE.FrequencyMin:
                            name = "Minimum frequency";
                            break;
                        case RFZONE.FrequencyMax:
                            name = "Maximum frequency";
                            break;
                        case RFZONE.TuneTemp:
                            name = "Frequency adjustment integer";
                            break;
                        case RFZONE.PulseEnable:
                            name = "Enable pulse";
                            break;
                        case RFZONE.FrequencyTuneDither:
                            name = "Frequency adjustment decimal";
                            break;
                        default:
                            name = ("Unknown Parameter: Zone = " + (int)zone + " Index = " + (int)index);
                            break;
                    }
                    break;
                case ParamZones.File:
                    var indexFile = (FileZone)index;
                    // Names for the extra file entries (bad blocks, SD card, download buffer,
                    // maximum files) pair with raw decimal values.
                    switch (indexFile)
                    {
                        case FileZone.FlashFileSize:
                            name = "Neural Data File Size";
                            break;
                        case FileZone.NumberOfFiles:
                            name = "Number of Neural Data Files";
                            break;
                        case FileZone.LastFileWritten:
                            name = "last flash file written";
                            break;
                        case FileZone.FileNameRoot:
                            name = "Flash File Root Name";
                            break;
                        case FileZone.Reserved:
                            name = "Not Used";
                            break;
                        case FileZone.NumberOfFilesToRecord:
                            name = "Number of Files to Record";
                            break;
                        case FileZone.AdminFileSize:
                            name = "Event Log File Size";
                            break;
                        case FileZone.AdminLocation:
                            name = "location in event log file";
                            break;
                        case FileZone.AdminFreeSpace:
                            name = "Event Log Free Space";
                            break;
                        case FileZone.Password:
                            name = "Password";
                            break;
                        case FileZone.BlocktablePtr:
                            name = "bad block table address";
                            break;
                        case FileZone.BlocktableSize:
                            name = "bad block table size";
                            break;
                        case FileZone.FlashDataPtr:
                            name = "on-chip flash data block address";
                            break;
                        case FileZone.NandWritePtr:
                            name = "address of flash write buffer";
                            break;
                        case FileZone.NandReadPtr:
                            name = "address of flash read buffer";
                            break;
                        case FileZone.NandWriteBufferSize:
                            name = "NAND write buffer size";
                            break;
                        case FileZone.NandReadBufferSize:
                            name = "NAND read buffer size";
                            break;
                        case FileZone.EraseBusy:
                            name = "erase busy flag";
                            break;
                        case FileZone.FormatBusy:
                            name = "format busy flag";
                            break;
                        case FileZone.NumberOfBadBlocks:
                            name = "Number of bad blocks";
                            break;
                        case FileZone.SdCardPresent:
                            name = "SD card present";
                            break;
                        case FileZone.SdEventLogFlashPeriod:
                            name = "Event log flash period";
                            break;
                        case FileZone.DownloadBufferBase:
                            name = "Download buffer base";
                            break;
                        case FileZone.DownloadBufferSize:
                            name = "Download buffer size";
                            break;
                        case FileZone.MaximumNumberOfFiles:
                            name = "Maximum number of files";
                            break;
                        default:
                            name = ("Unknown Parameter: Zone = " + (int)zone + " Index = " + (int)index);
                            break;
                    }
                    break;
                case ParamZones.MotionSensor:
                    var indexMs = (MotionSensorZone)index;
                    // Motion-sensor labels; only the two range entries carry units in
                    // GetParamUnit.
                    switch (indexMs)
                    {
                        case MotionSensorZone.Enabled:
                            name = "Motion Sensor Logging";
                            break;
                        case MotionSensorZone.Channel:
                            name = "Channel Overwritten by Motion Sensor";
                            break;
                        case MotionSensorZone.BufferSize:
                            name = "Motion Sensor Buffer Size";
                            break;
                        case MotionSensorZone.MonitorAcquisition:
                            name = "Motion Sensor Monitor Acquisition";
                            break;
                        case MotionSensorZone.GyroscopeRange:
                            name = "Gyroscope Range";
                            break;
                        case MotionSensorZone.AccelerometerRange:
                            name = "Accelerometer Range";
                            break;
                        default:
                            name = ("Unknown Parameter: Zone = " + (int)zone + " Index = " + (int)index);
                            break;
                    }
                    break;
                case ParamZones.Channel:
                    // Index 255 labels the whole channel map; any other index is printed by its
                    // numeric code, so index 5 becomes "Channel 5".
                    if (index == 255)
                    {
                        name = "Channel Map";
                    }
                    else
                    {
                        name = "Channel " + Convert.ToString((int)index);
                    }
                    break;
                case ParamZones.Altimeter:
                    // Altimeter and GPS unknown indices get a short fixed label instead of the
                    // usual numeric "Unknown Parameter" text, because GetReadableValue already
                    // prints the index code as the value.
                    switch (index)
                    {
                        case NextDataSetType.Freq:
                            name = "Altimeter frequency";
                            break;
                        case NextDataSetType.Logging:
                            name = "Altimeter Logging";
                            break;
                        default:
                            name = "Altimeter unknown index";
                            break;
                    }
                    break;
                case ParamZones.Gps:
                    switch (index)
                    {
                        case '\u0001':
                            name = "Gps Logging";
                            break;
                        default:
                            name = "Gps unknown index";
                            break;
                    }
                    break;
                default:
                    // Catches zone codes with no ParamZones case here.
                    name = ("Unknown Parameter: Zone = " + (int)zone + " Index = " + (int)index);
                    break;
            }
            return name;
        }

        /// <summary>
        /// Gets the physical units for a parameter.
        /// </summary>
        /// <param name="zone">(SystemZone, StimZone, DStreamZone, LedZone, DStauRfZone)</param>
        /// <param name="index">Specific parameter enum</param>
        /// <returns>or blank if N/A</returns>
        protected static string GetParamUnit(char zone, char index)
        {
            // Returns the unit text appended right after the value. It is empty for most
            // parameters and for any unknown zone or index, so an unrecognized parameter never
            // gets a misleading unit.
            string unit;
            var zones = (ParamZones)zone;
            switch (zones)
            {
                // Only the two resolution entries carry a system-zone unit; GetReadableValue
                // prints both unscaled, so the "nV" applies to the raw number.
                case ParamZones.System:
                    var indexSys = (SystemZone)index;
                    switch (indexSys)
                    {
                        case SystemZone.SanityCheck:
                        case SystemZone.SwVersion:
                        case SystemZone.ModuleId:
                        case SystemZone.MsCount:
                        case SystemZone.StoredTime:
                        case SystemZone.Date:
                        case SystemZone.MsReference:
                        case SystemZone.TempResolution:
                        case SystemZone.CurentTime:
                            // These system entries are listed explicitly with an empty unit, which
                            // gives the same result as the default below.
                            unit = "";
                            break;
                        case SystemZone.BatResolution:
                        case SystemZone.ImpResolution:
                            unit = "nV";
                            break;
                        default:
                            unit = "";
                            break;
                    }
                    break;
                case ParamZones.Stimulator:
                    var indexStim = (StimZone)index;
                    switch (indexStim)
                    {
                        case StimZone.ClockPeriod:
                            unit = "us";
                            break;
                        case StimZone.DacResolution:
                            unit = "uV";
                            break;
                        case StimZone.ImpedanceResult:
                            unit = "kOhms";
                            break;
                        case StimZone.SeriesResistance:
                            unit = "Ohms";
                            break;
                        default:
                            unit = "";
                            break;
                    }
                    break;
                case ParamZones.DataStreamer:
                    var indexDStream = (DStreamZone)index;
                    switch (indexDStream)
                    {
                        case DStreamZone.AdcPeriod:
                            // "us" matches the microsecond scaling GetReadableValue applies to the
                            // sampling period.
                            unit = "us";
                            break;
                        case DStreamZone.AdcResolution:
                        case DStreamZone.SettleThresholdLow:
                        case DStreamZone.SettleThresholdHigh:
                        case DStreamZone.SettleTime:
                        case DStreamZone.MonitorAdcPeriod:
                            unit = "uV";
                            break;
                        case DStreamZone.SettleTimerResolution:
                            unit = "nV";
                            break;
                        case DStreamZone.BwSel:
                        case DStreamZone.AudioSamplingRateHz:
                            unit = "Hz";
                            break;
                        case DStreamZone.AudioLpfFrequency:
                            // The only unit with a leading space, so the cutoff prints as "20 kHz"
                            // while the others print as "100ms" or "0.195uV".
                            unit = " kHz";
                            break;
                        default:
                            unit = "";
                            break;
                    }
                    break;
                case ParamZones.Led:
                    var indexLed = (LEDZone)index;
                    switch (indexLed)
                    {
                        case LEDZone.OnTime:
                        case LEDZone.OffTime:
                        case LEDZone.IrOnTime:
                        case LEDZone.IrOffTime:
                            // All four LED on/off times are raw values labeled in milliseconds;
                            // GetReadableValue does not scale them.
                            unit = "ms";
                            break;
                        default:
                            unit = "";
                            break;
                    }
                    break;
                case ParamZones.Radio:
                    // The whole radio zone shares one empty unit, with no per-index switch.
                    unit = "";
                    break;
                case ParamZones.File:
                    var indexFile = (FileZone)index;
                    switch (indexFile)
                    {
                        case FileZone.FlashFileSize:
                            // "MBytes" and "KBytes" match the divisions by BToMb and BToKb in
                            // GetReadableValue, while free space stays in plain bytes.
                            unit = "MBytes";
                            break;
                        case FileZone.AdminFileSize:
                            unit = "KBytes";
                            break;
                        case FileZone.AdminFreeSpace:
                            unit = "Bytes";
                            break;
                        default:
                            unit = "";
                            break;
                    }
                    break;
                case ParamZones.MotionSensor:
                    var indexMs = (MotionSensorZone)index;
                    switch (indexMs)
                    {
                        case MotionSensorZone.GyroscopeRange:
                            // Degrees per second matches the 250 to 2000 range table. "m/s^2"
                            // below matches the g values multiplied by 9.8.
                            unit = "deg/s";
                            break;
                        case MotionSensorZone.AccelerometerRange:
                            unit = "m/s^2";
                            break;
                        default:
                            unit = "";
                            break;
                    }
                    break;
                case ParamZones.Channel:
                    unit = "";
                    break;
                default:
                    // Unknown zones get no unit, matching the decimal fallback used for their
                    // values.
                    unit = "";
                    break;
            }
            return unit;
        }
        #endregion

        /// <summary>
        /// Selects the row of AudioLpfLookup through HwVersion - 1, so it must stay 1 or 2. The
        /// default of 1 picks the first row.
        /// </summary>
        protected int HwVersion = 1;

        /// <summary>
        /// Two hardware rows of four cutoff settings each. Row 2 doubles row 1, so setting 3 gives
        /// 40 on hardware 1 and 80 on hardware 2.
        /// </summary>
        readonly int[,] AudioLpfLookup = { { 5, 10, 20, 40 }, { 10, 20, 40, 80 } };
        
        /// <summary>
        /// Decimal divisors for the readable values. BToMb and BToKb use powers of ten rather than
        /// 1,048,576 or 1,024, so 1,000,000 bytes shows as exactly 1 MBytes.
        /// </summary>
        public const int BToMb = 1000000;
        public const int BToKb = 1000;
        /// <summary>
        /// Dividing by 1,000,000 or 1,000 in decimal keeps exact fractional digits, e.g. 195 / 1000
        /// = 0.195, with no binary rounding.
        /// </summary>
        public const int PicoToMicro = 1000000;
        public const int NanoToMicro = 1000;
    }
}
