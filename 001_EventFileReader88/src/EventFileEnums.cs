/*
 * Defines the numeric codes that the reader shares with its files and hosts: the type byte of each
 * event record, the status integers returned by the loading and compressing functions, the codes
 * of the file-header values, and the zone and index numbers named by a file's (zone, index, value)
 * settings. Most members matter by their number rather than their name, because they are matched
 * against raw bytes or returned integers. Inserting, renumbering or reordering members of an enum
 * whose values come from a file changes how existing files decode. For example, the test helper
 * Param(2, 0, value) names ParamZones.DataStreamer with DStreamZone.AdcPeriod.
 */
using System;

namespace Event_File_Reader_8_8
{
    /// <summary>
    /// Record-type bytes of the event files. EventDisplaySettings has one property per member
    /// (found by name), except UnknownEventRecord, which is always shown. No member is 0, so an
    /// EventRecord that was never given a type (the header record) matches none of them.
    /// </summary>
    public enum LogRecordFormats : byte
    {
        /// <summary>
        /// Each value equals the type byte stored in a record, since the test writers cast the
        /// member straight to byte. Changing a number makes existing files read as another type.
        /// </summary>
        ErrorRecord = 1,
        AliveRecord = 2,
        StimulusRecord = 3,
        CommentRecord = 4,
        ContinuationRecord = 5,
        FastResetRecord = 6,
        NewFileRecord = 7,
        LedRecord = 8,
        IrLedRecord = 9,
        TextRecord = 10,
        PulseIRecord = 11,
        PulseORecord = 12,
        IrigRecord = 13,
        ModeChangeRecord = 14,
        SyncRecord = 15,
        RecordingParamsRecord = 16,
        ParamChangeRecord = 17,
        DinStatusRecord = 18,
        ShutdownRecord = 19,
        GpsOnePpsRecordTransceiver = 20,
        GpsOnePpsRecordLogger = 21,
        StartupRecord = 22,
        BeepRecord = 23,
        WarningRecord = 24,
        EventLoggingErrorRecord = 25,
        QuickTestRecord = 26,
        /// <summary>
        /// This is the only member above the consecutive range 1 to 26, and 255 is the largest
        /// value a byte can hold.
        /// </summary>
        UnknownEventRecord = 255,
    }

    /// <summary>
    /// The codes returned by the loading, compressing and DLL functions; ErrorCodeClass gives
    /// their texts.
    /// </summary>
    public enum ErrorStatus
    {
        /// <summary>
        /// The tests expect -1 both from a FileCompressor.ProcessFiles run with an
        /// already-cancelled token and from CompressFiles given an output path of just "EVT". A
        /// caller therefore cannot read -1 as cancellation alone.
        /// </summary>
        Canceled = -1,
        /// <summary>
        /// The example host treats every nonzero code as a failure and passes it to
        /// GetErrorAsString for its text.
        /// </summary>
        Ok = 0,
        UnauthorizedFileAccess = 1,
        InputFileNotFound = 2,
        /// <summary>
        /// In the tests, CompressFiles returns 3 at once when an .NLE file is among its inputs.
        /// </summary>
        InvalidFileCollection = 3,
        FailedToWriteToCSV = 4,
        CorruptedSettingsFile = 5,
        ReferenceToUnloadedFile = 6,
        InvalidRecordRequest = 7,
        InvalidDelimiter = 8,
        IncorrectBufferSize = 9,
    }

    public enum FileType { OldFileEventLogFile, NewFileFormat, WriteToFile, Invalid }

    public enum ProgramRunType { Dll }

    public enum Delimiter { Comma, Tab }

    public enum DecimalDelimiter { Period = 0, SystemDefined = 1 }

    public enum RiseFallStatus { Both, Rise, Fall }

    public enum FileSetType { }

    /// <summary>
    /// Codes of the (code, value) pairs that GetFileEventValues returns.
    /// </summary>
    public enum FileHeaderIndexes
    {
        /// <summary>
        /// Codes start at 1. The example host puts each new-format value at the array slot equal to
        /// its code and skips code 0, so slot 0 carries nothing.
        /// </summary>
        FileIndex = 1,
        NumberOfChannels = 2,
        SamplingPeriod = 3,
        AdcResolution = 4,
        HighPassFilter = 5,
        LowPassFilter = 6,
        NeuralDataSigned = 7,
        NumberOfNeuralBits = 8,
        AudioSignalSamplingRate = 9,
        AudioGain = 10,
        AudioDataSigned = 11,
        NumberOfAudioBits = 12,
        AccelerometerRange = 13,
        GyroscopeRange = 14,
    }

    public enum DeviceIdConstant { Bat, Mouse, Rat, LpMouse, AudioLog, XtrodeLogger, NHStim }

    public enum EdgeTypes { RisingEdge, FallingEdge, TrainFirstEdge }

    public enum Modes { FlightMode, MonitorMode }

    public enum AvailableDataRates { VerySlowRate, SlowRate, MediumRate, FastRate }

    public enum RecordingFaultTypes
    {
        /// <summary>
        /// The fault codes are explicit from 0, so their numbers stay fixed even if the members are
        /// reordered.
        /// </summary>
        FaultDmaStalled = 0,
        FaultSdCardTooSlow = 1,
        FaultDmaMisaligned = 2,
        FaultMotStalled = 3,
    }

    public enum EventFlag { FrontBufferAlmostFull = 0 }

    // Parameter zones and their indexes, as stored in the files' (zone, index, value) settings.
    public enum ParamZones { System, Stimulator, DataStreamer, Led, Radio, File, MotionSensor, Channel, Altimeter, Gps }

    /// <summary>
    /// Members take implicit ordinals 0, 1, 2 and so on, and these are the System zone's index
    /// bytes. Adding a member anywhere but at the end shifts every later index, and the same holds
    /// for each zone enum below.
    /// </summary>
    public enum SystemZone
    {
        SanityCheck, SwVersion, ModuleId, MsCount, StoredTime, Date, MsReference, BatResolution,
        TempResolution, ImpResolution, CurentTime, NumHardFaults, SequenceNumber, ShutdownVoltage,
        RssiCalibrationConstant, RadioLoggerSleepTime, RadioLoggerOnTime, LowVdd, FineTimingFrequency,
        ClockDiffConstDelay, LoggerFrequencyTune, DoubleCoreClock, VbatCalibration, SelfTimedLoggingDownTime,
        SelfTimedLoggingUpTime, SelfTimedLogEnable, SelfTimedNumberOfCycles, WriteSelfTimingToFlash,
        HwVersion, TransmissionDelay, RTKEnabled,
    }

    public enum StimZone
    {
        ClockPeriod, DacResolution, AutoPowerDown, ImpedanceResult, SeriesResistance, ToneClockFrequency,
        AbortToneSequence, TrimStimulusSymmetry, ToneJitterMs, ToneFrequency, TonePeriod, ToneOntime,
        ToneEnable, ToneLogTones,
    }

    /// <summary>
    /// These ordinals are the DataStreamer zone's index bytes. AdcPeriod is 0, and counting through
    /// the list puts AudioSource at 43.
    /// </summary>
    public enum DStreamZone
    {
        AdcPeriod, AdcResolution, MonitorBufferBase, RefChannel, MonitorBusy, SettleCheck, LogFastResults,
        SettleThresholdLow, SettleThresholdHigh, SettleTimerResolution, SettleTime, SettleCounter,
        MonitorAdcPeriod, BwSel, RefToGnd, TetrodeMonitor, HighPassFilter, LowPassFilter, ReadDataSampleSize,
        ReadDataSkipFactor, HeadstagesMask, ChannelsPerHeadstage, MaxMonitorSamples, HsIndexForRw,
        ReferenceIndex, AudioEn, AudioChannel, HeadstageType, NeuralConnector, FlashChannelMap,
        Permission64Channels, DcDcSyncOn, MaskChannelSubset, NumDroppedBlocks, AudioF, AudioHpfSel, AudioG,
        CmDownloadsReady, AudioDivAdcClock, AudioPgaGain, AudioFilterClockEnabled, AudioSamplingRateHz,
        AudioPgaEnabled, AudioSource, AudioPreampEnabled, AudioLpfFrequency, AudioPaHpf, AudioPaGain,
        DcDcSyncOnForRecording, NeuralDataSigned, NeuralDataBits, AudioDataSigned, AudioDataBits, AudioGain,
        MultipleMagnetometerIsLogging,
    }

    public enum LEDZone
    {
        OnTime, OffTime, LogEvents, Status, IrOnTime, IrOffTime, IrLogEvents, IrStatus, IndicatorStatus,
        TricolorStatus, Alt0Status, Alt1Status,
    }

    public enum RFZONE
    {
        ClockPeriod, RssiMonitorOn, PingPeriod, PingOffset, RxPeriod, RxOnTime, RssiResult, ResponseDelay,
        ResponseSkew, BaseSerialNumber, TxPowerByte, RxDesensitize, StartupFrequency, RssiNow, BeepOnNoCommsEn,
        BeepOnNoCommsMs, FrequencyMin, FrequencyMax, TuneTemp, PulseEnable, FrequencyTuneDither,
    }

    public enum FileZone
    {
        FlashFileSize, NumberOfFiles, LastFileWritten, FileNameRoot, Reserved, NumberOfFilesToRecord,
        AdminFileSize, AdminLocation, AdminFreeSpace, Password, BlocktablePtr, BlocktableSize, FlashDataPtr,
        NandWritePtr, NandReadPtr, NandWriteBufferSize, NandReadBufferSize, EraseBusy, FormatBusy,
        NumberOfBadBlocks, SdCardPresent, SdEventLogFlashPeriod, DownloadBufferBase, DownloadBufferSize,
        MaximumNumberOfFiles,
    }

    public enum MotionSensorZone { Enabled, Channel, BufferSize, MonitorAcquisition, GyroscopeRange, AccelerometerRange }

    /// <summary>
    /// Indexes of the Altimeter zone.
    /// </summary>
    public static class NextDataSetType
    {
        /// <summary>
        /// These are char constants rather than enum members, so they compare with a char index by
        /// its code: Freq matches index 0 and Logging matches index 1.
        /// </summary>
        public const char Freq = '\u0000';
        public const char Logging = '\u0001';
    }

    public static class ParamIndex
    {
        /// <summary>
        /// The cast takes AudioSource's ordinal, 43, so the constant follows the enum. A member
        /// inserted before AudioSource silently changes it.
        /// </summary>
        public const char STEREO_AUDIO_SOURCE = (char)DStreamZone.AudioSource;
    }

    public static class NewFileConstants
    {
        /// <summary>
        /// Size of one new-format file, 16 MiB.
        /// </summary>
        public const uint BytesInFile = 16 * 1024 * 1024;

        /// <summary>
        /// rm_flight, rm_monitor and rm_readback take 0, 1 and 2 in declaration order.
        /// </summary>
        public enum OperatingMode { rm_flight, rm_monitor, rm_readback }

        /// <summary>
        /// Because of [Flags], sb_flashstreamer is bit 0 and can be tested inside a combined value
        /// with a bitwise AND.
        /// </summary>
        [Flags]
        public enum Switches { sb_flashstreamer = 1 }
    }
}
