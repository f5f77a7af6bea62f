/*
 * Merges the event partitions of several .DF1 files into one or more 16 MB output files.
 * ProcessFiles starts each output buffer with SetHeader, which copies the first input's 108-byte
 * header, rewrites its block size and replaces its partition table with a single EventData entry.
 * It then appends the bytes that ExtractEvents pulls from each input. When the next chunk would
 * not fit, the buffer is saved, a fresh header is laid down, and the output name gets the next
 * four-digit counter. A separate helper reads an enum value's Description attribute.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Event_File_Reader_8_8
{
    class FileCompressor
    {
        /// <summary>
        /// Positions of the three ints that describe one partition in the header table: type, start
        /// offset, size. SetDataTypes and ExtractEvents use this same order.
        /// </summary>
        internal static class DataFeatures
        {
            internal const int DataTypeIndex = 0;
            internal const int PartitionStart = 1;
            internal const int PartitionSize = 2;
        }

        /// <summary>
        /// Marker sequence searched for in each input; its first match is taken as the start of the
        /// 27-int header index.
        /// </summary>
        internal const Int64 ConstId = 1311862289879044335L;
        private const int HeaderSize = 108;//Index and 27 ints
        private const int BlockSizeStartIndex = 12;
        private const int BlockSizeNumBytes = 4;
        /// <summary>
        /// The partition table fills bytes 24 to 107, which is 84 bytes, or 7 entries of 3 ints.
        /// </summary>
        private const int PartitionInformationStartIndex = 24;
        private const int PartitionInformationNumBytes = 84;
        private const int SizeOfDataFeatures = 3;
        private const int SizeOfInt = 4;
        internal enum DataType
        {
            NoData = 0,
            EventData = 1,
            NeuralData = 2,
            MotionSensor = 3,
            Audio = 4,
            NeuralFeatureExtraction = 5,
            LFP = 6,
            GPS = 7,
            MultipleMagnetometer = 8,
        }
        private string[] FileNames { get; set; }
        private string WriteToFile;
        /// <summary>
        /// 2^24 = 16,777,216 bytes, used both as the buffer size and as the block size written into
        /// each output header.
        /// </summary>
        private readonly int NumberOfBytesPerFile = (int)Math.Pow(2, 24);//16MB
        public FileCompressor(string[] fileNames, string writeToFile)
        {
            FileNames = fileNames;
            WriteToFile = writeToFile;
        }
        /// <summary>
        /// Returns 3 for the first name without a .DF1 extension (case-sensitive comparison), 2 for
        /// one that does not exist, and otherwise 0.
        /// </summary>
        private int CheckFiles()
        {
            for(int i = 0; i< FileNames.Length; i++)
            {
                if (!Path.GetExtension(FileNames[i]).Equals(".DF1"))
                    return 3;
                else if(!File.Exists(FileNames[i]))
                    return 2;
            }
            return 0;
        }
        /// <summary>
        /// Returns 0 after saving the last buffer, or -1 on cancellation, in which case the buffer
        /// in progress is not written. FileNames must be non-empty because its first entry supplies
        /// every header.
        /// </summary>
        public int ProcessFiles(IProgress<int> progress, CancellationToken token)
        {
            CheckFiles();
            int value = 0;
            int maxValue = FileNames.Length;
            byte[] combinedEventFile = new byte[NumberOfBytesPerFile]; //New filestream limited to 16MB
            int locationInBuffer = 0;
            int counter = 0;
            SetHeader(combinedEventFile, FileNames[0], ref locationInBuffer);
            for (int i = 0; i < maxValue; i++)
            {
                byte[] extractedFile = ExtractEvents(FileNames[i]);
                if (extractedFile.Length != 0)
                {
                    int lengthOfFile = extractedFile.Length;
                    // The comparison is strict, so a chunk that would exactly fill the buffer also
                    // starts a new file. For example, with the 108 header bytes used, a
                    // 16,777,108-byte chunk rolls over.
                    if (locationInBuffer + lengthOfFile < NumberOfBytesPerFile)
                    {
                        Array.Copy(extractedFile, 0, combinedEventFile, locationInBuffer, lengthOfFile);
                        locationInBuffer += lengthOfFile;
                    }
                    else
                    {
                        //Save file combined and open a new one.
                        SaveFile(combinedEventFile, WriteToFile);
                        combinedEventFile = new byte[NumberOfBytesPerFile];
                        locationInBuffer = 0;

                        SetHeader(combinedEventFile, FileNames[0], ref locationInBuffer);
                        counter++;
                        string filenameWithoutExtension = Path.GetFileNameWithoutExtension(WriteToFile);
                        // Drops the last four characters of the stem and appends the counter
                        // padded to four digits, so out0000.DF1 with counter 1 becomes
                        // out0001.DF1. The stem needs at least four characters.
                        string fixedFilename = filenameWithoutExtension.Substring(0, filenameWithoutExtension.Length - 4) + counter.ToString().PadLeft(4, '0') + ".DF1";
                        WriteToFile = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(WriteToFile)), fixedFilename);

                        Array.Copy(extractedFile, 0, combinedEventFile, locationInBuffer, lengthOfFile);
                        locationInBuffer += lengthOfFile;
                    }
                    // Progress and cancellation are checked only after files that yielded data,
                    // and the reported value is the file index, not a count.
                    progress?.Report(i);
                    if (token.IsCancellationRequested)
                    {
                        return -1;
                    }
                }
            }

            SaveFile(combinedEventFile, WriteToFile);

            return value;
        }
       private void SaveFile(byte[] combinedEventFile, string fileName)
        {
            int value = 0;

            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            using (BinaryWriter writer = new BinaryWriter(fs))
            {
                // value is 0, so this writes the whole buffer, including the zero padding past
                // locationInBuffer.
                writer.Write(combinedEventFile, value, Math.Min(combinedEventFile.Length - value, NumberOfBytesPerFile)); // Write buffer.
            }
        }
        /// <summary>
        /// Copies the first HeaderSize bytes of firstFile into the start of the buffer and advances
        /// locationInBuffer by 108, then patches the copied header in place.
        /// </summary>
        private void SetHeader(byte[] combinedEventFile,string firstFile, ref int locationInBuffer)
        {
            using (FileStream fs = new FileStream(firstFile, FileMode.Open, FileAccess.Read))
            using (BinaryReader Reader = new BinaryReader(fs))
            {
                Reader.Read(combinedEventFile, 0, HeaderSize);
            }
            locationInBuffer += HeaderSize;
            SetBlockSize(ref combinedEventFile);
            SetDataTypes(ref combinedEventFile);
        }
        private void SetBlockSize(ref byte[] combinedEventFile)
        {
            //+12 to +16 defines the block size
            byte[] destNumBytes = BitConverter.GetBytes(NumberOfBytesPerFile);
            Array.Copy(destNumBytes, 0, combinedEventFile, BlockSizeStartIndex, destNumBytes.Length);
        }
        private void SetDataTypes(ref byte[] combinedEventFile)
        {
            //Zero 24 to 108.
            for (int i = PartitionInformationStartIndex; i < HeaderSize; i++)
            {
                combinedEventFile[i] = 0x00;
            }
            //Set the datatype
            byte[] destDataType = BitConverter.GetBytes((int)DataType.EventData);//NoData 0x00, EventData 0x01


            //block 0, Time So: 108.  Size: Event.Count - HeaderSize
            byte[] destSO = BitConverter.GetBytes(HeaderSize);
            // The size is the buffer length minus the header: 16,777,216 - 108 = 16,777,108, which
            // covers the padded region too.
            byte[] destSize = BitConverter.GetBytes(combinedEventFile.Length - HeaderSize);//ready for event file
            // The single EventData entry goes at bytes 24, 28 and 32: type, start 108, size.
            Array.Copy(destDataType, 0, combinedEventFile, PartitionInformationStartIndex, destDataType.Length);
            Array.Copy(destSO, 0, combinedEventFile, PartitionInformationStartIndex + SizeOfInt, destSO.Length);
            Array.Copy(destSize, 0, combinedEventFile, PartitionInformationStartIndex + 2 * SizeOfInt, destSize.Length);            
        }
        /// <summary>
        /// Returns the EventData payload of one input, or an empty array when the marker or an
        /// EventData entry is missing; ProcessFiles skips empty results.
        /// </summary>
        private byte[] ExtractEvents(string fileName)
        {
            int eventSize = 65536;
            int eventLocation = -1;
            int timestampSize = -1;
            List<byte> outputFile = new List<byte>(10000);

            byte[] textIn = File.ReadAllBytes(fileName);
            byte[] textCheck = BitConverter.GetBytes(ConstId);
            List<int> indices = textIn.FindSubarray(textCheck);

            if (indices.Count == 0)
            {
                return new byte[0];
            }

            int dataStart = indices[0];
            // The block size is read from byte 12 of the file start, not relative to dataStart. A
            // value of 0 makes blocks 65536 bytes apart.
            int dataAmountPerBlock = BitConverter.ToInt32(textIn, BlockSizeStartIndex); //byte 12 to byte 15
            int[] tempIDEF1Spec = new int[27];

            //Data Index in file
            Buffer.BlockCopy(textIn, dataStart, tempIDEF1Spec, 0, tempIDEF1Spec.Length * 4); //dataStart is location of index, every 4 bytes is an int. 

            int dataFeatureStart = 6;
            int dataFeatureSize = 3; //Datatype, block start, block length to end of file.
            // Scans the entries at ints 6, 9, ..., 24 (seven triples). If several are EventData,
            // the last one wins.
            for (int i = dataFeatureStart; i < tempIDEF1Spec.Length; i += dataFeatureSize)
            {
                //.DF1 Files will have multiple index 1's, everyone after is padded to account for 16MB
                if (tempIDEF1Spec[i] == (int)DataType.EventData)
                {
                    timestampSize = tempIDEF1Spec[i + 2];
                    eventLocation = tempIDEF1Spec[i + 1];
                }
            }

            if (eventLocation < 0 || timestampSize < 0)
            {
                return new byte[0];
            }
            // Copies timestampSize bytes from each block start, stepping by the block size. With
            // block size 65536 and start 108 it reads at 108, 65644, and so on, until past the
            // end.
            for (int i = eventLocation; i < textIn.Length;)
            {
                // For files whose name contains EVENT in any letter case, an all-zero chunk ends
                // extraction early, such as the zero padding left after the data in a full-buffer
                // save.
                if (((fileName.ToUpper().Contains("EVENT") && textIn.SubArray(i, timestampSize).Max() == 0))) //prevent extracting empty space
                {
                    i += (dataAmountPerBlock == 0 ? eventSize : dataAmountPerBlock);
                    return outputFile.ToArray();
                }
                outputFile.AddRange(textIn.SubArray(i, timestampSize));
                i += (dataAmountPerBlock == 0 ? eventSize : dataAmountPerBlock);
            }
            return outputFile.ToArray();
        }
    }
    internal static class FileParseEnums
    {
        /// <summary>
        /// Uses reflection to find the enum member's field and returns its Description attribute
        /// text, or the member name when it has none.
        /// </summary>
        internal static string GetEnumDescription(Enum value)
        {
            System.ComponentModel.DescriptionAttribute[] attributes =
                (System.ComponentModel.DescriptionAttribute[])value.GetType().
                GetField(value.ToString()).
                GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
            return (attributes != null && attributes.Length > 0) ? attributes[0].Description : value.ToString();
        }
    }
}
