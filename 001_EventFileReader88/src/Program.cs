/*
 * Runs a Windows Forms tool that lets the user pick matching .DF1 or .XF1 files and an output
 * folder, then combines them into a new numbered .DF1 file. btn_Browse_Click fills FilesToProcess
 * and btn_BrowseSave_Click fills the folder text box and WriteFolderName. btn_CombineFiles_Click
 * needs both before it picks a free EVNT name and awaits CombineFiles. CombineFiles runs
 * FileCompressor.ProcessFiles on a pool thread while a ProgressBarForm shows rate-limited
 * progress, and the form's cancel event trips the shared CancellationTokenSource. The two
 * TextChanged handlers resize each path box to its text and move its Browse button along.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using NeuralFileExplorerv2_5;

namespace Event_File_Reader_8_8
{
    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread for the file and folder
        /// dialogs used here.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Application.Run pumps messages until this form closes, which CombineFiles does at
            // the end of a run.
            Application.Run(new EventsCompressor());
        }
    }

    public partial class EventsCompressor : Form
    {
        const int NamePrefixLength = 4;
        const int IndexLength = 4;
        const int EventIndexLength1 = 3;
        private string ReadFolderName { get; set; }
        private string WriteFolderName { get; set; }
        private string WriteFileName { get; set; }
        private string FileExtension { get; set; }
        private int FirstFileIndex { get; set; }
        private int NumberOfDataFiles { get; set; }
        private ChooseRecordingSet crs { get; set; }
        private CancellationTokenSource source { get; set; }
        private CancellationToken token { get; set; }
        private List<int> FileListInts { get; set; }
        private List<int> EventFileInts { get; set; }
        private List<string> FilesToProcess { get; set; }

        public EventsCompressor()
        {
            InitializeComponent();
        }

        private void btn_Browse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Multiselect = true;
                openFileDialog.DefaultExt = ".DF1";
                openFileDialog.Filter = @"DF1 files (*.DF1)|*.DF1|Lorrevia files (*.XF1)|*.XF1";
                // A cancelled dialog leaves FileNames empty, which the count test below turns into
                // a return.
                openFileDialog.ShowDialog();

                string[] FileNames = openFileDialog.FileNames;
                int numFiles = FileNames.Length;
                if (numFiles == 0) { return; }
                string extension = System.IO.Path.GetExtension(FileNames[0]);

                // The comparison is ordinal and case-sensitive, so a file named x.df1 gets the
                // invalid-selection message.
                if (extension == ".DF1" || extension == ".XF1")
                {
                    FileExtension = extension;
                }
                else
                {
                    MessageBox.Show("Invalid file selection. File extensions must be .DF1 or .XF1", "File selection", MessageBoxButtons.OK);
                    return;
                }

                //Check they all have the same extension
                for (int i = 0; i < numFiles; i++)
                {
                    string ext = System.IO.Path.GetExtension(FileNames[i]);
                    // Every file must carry the first file's extension exactly, so .DF1 and .XF1
                    // cannot be mixed in one run.
                    if (FileExtension != ext)
                    {
                        MessageBox.Show("Invalid file selection. File extensions must match", "File selection", MessageBoxButtons.OK);
                        return;
                    }
                }

                // FilesToProcess is replaced only after all checks pass, so a rejected selection
                // keeps the previous one.
                FilesToProcess = openFileDialog.FileNames.ToList();

                //Update textbox
                string fileNames = "";
                for (int i = 0; i < FileNames.Length; i++)
                {
                    fileNames += System.IO.Path.GetFileName(FileNames[i]) + " ";
                }
                txt_FileNames.Text = fileNames;
            }
        }

        private bool IsEventFile(string fileName)
        {
            // Upper-casing makes the test case-insensitive, so "Event0001.DF1" and "my_event.DF1"
            // both count.
            if (fileName.ToUpper().Contains("EVENT")) { return true; }
            else { return false; }
        }

        private int GetIndexFromFileName(string fileName)
        {
            int indexLength = 4;
            string fileNameWithoutExtension = fileName.Split('.')[0];
            // Takes the last four characters before the first dot: "ABCD0012.DF1" gives "0012", so
            // 12. int.Parse throws on non-digits, and Substring throws on a name shorter than four
            // characters.
            int index = int.Parse(fileNameWithoutExtension.Substring(fileNameWithoutExtension.Length - indexLength));
            return index;
        }

        private async void btn_CombineFiles_Click(object sender, EventArgs e)
        {
            // With no files, or no existing folder to save to, there is nothing to combine.
            if (FilesToProcess == null || !Directory.Exists(txt_SaveToFolder.Text)) { return; }

            // The generated full path is passed as WriteToFolderName with fileName null, so
            // Path.Combine(path, "") in CombineFiles yields that path unchanged.
            SetSaveFileName(txt_SaveToFolder.Text, out string fileNameToWrite);
            await CombineFiles(FilesToProcess.ToArray(), null, fileNameToWrite, null);
        }

        private bool SetSaveFileName(string writeToFolder, out string writeToFile)
        {
            int FileIdx = 0;
            int FileIdxLength = 3;
            int MaxFileIdx = 1000;
            string FileNamePrefix = "EVNT";
            string FileExtension = ".DF1";
            List<string> alreadyFiles;
            writeToFile = "";
            bool success = false;
            alreadyFiles = Directory.GetFiles(writeToFolder).ToList();

            // Tries EVNT000.DF1, EVNT001.DF1 and so on in the folder; if EVNT000 and EVNT001
            // exist, the result is EVNT002.DF1. The match against Directory.GetFiles is exact and
            // case-sensitive. With all 1000 names taken, success stays false and writeToFile holds
            // the EVNT999 path.
            while (FileIdx < MaxFileIdx)
            {
                writeToFile = System.IO.Path.Combine(writeToFolder, FileNamePrefix + FileIdx.ToString().PadLeft(FileIdxLength, '0') + FileExtension);

                if (alreadyFiles.Contains(writeToFile))
                {
                    FileIdx++;
                }
                else
                {
                    success = true;
                    break;
                    //break when fileIdx is suitable
                }
            }
            return success;
        }

        /// <summary>
        /// Parses single indices, ranges such as "12-14" and event names into FileListInts and
        /// EventFileInts, both recreated on each call. The first bad token shows InvalidInputError
        /// and returns false, which leaves both lists partly filled.
        /// </summary>
        private bool CheckFileList(List<string> fileList)
        {
            FileListInts = new List<int>(5000);
            EventFileInts = new List<int>(999);

            foreach (string file in fileList)
            {
                int parsedInt;
                //Event file?
                if (IsEventFile(file))
                {
                    // Takes the first run of digits anywhere in the token, so "Event012" gives 12.
                    // A token with no digits gives an empty match and fails.
                    if (!int.TryParse(Regex.Match(file, @"\d+").Value, out parsedInt))
                    {
                        InvalidInputError();

                        return false;
                    }
                    EventFileInts.Add(parsedInt);
                    continue;
                }

                if (!file.Any(c => char.IsDigit(c)))
                {
                    InvalidInputError();
                    return false;
                }

                // "12-14" splits into "12" and "14". More than one dash, a reversed range like
                // "5-3" or a side that is not a number is rejected.
                string[] range = file.Split('-');

                if (range.Length > 2)
                {
                    InvalidInputError();
                    return false;
                }
                else if (range.Length == 1)
                {
                    if (!int.TryParse(range[0], out parsedInt))
                    {
                        InvalidInputError();
                        return false;
                    }
                    FileListInts.Add(int.Parse(range[0]));
                    continue;
                }
                else if (int.TryParse(range[0], out int start) && int.TryParse(range[1], out int end))
                {
                    if (end < start)
                    {
                        InvalidInputError();
                        return false;
                    }
                    //Add indices from start to end inclusive
                    for (int i = start; i <= end; i++)
                    {
                        // Both ends are included, so "12-14" adds 12, 13 and 14. Ranges may
                        // overlap, so an index can be added twice.
                        FileListInts.Add(i);
                    }
                }

                else
                {
                    InvalidInputError();

                    return false;
                }
            }

            // Only the data indices are sorted; EventFileInts stays in input order.
            FileListInts.Sort();
            return true;
        }

        private void InvalidInputError()
        {
            MessageBox.Show("Invalid file list. Ensure that individual file indices are separated by a space and ranges of files are separated by a dash (-). e.g. 1-5 7 12-14", "Invalid file set", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public async Task<int> CombineFiles(string[] filesToProcess, string fileName = null, string WriteToFolderName = null, string prefix=null)
        {
            string writeToFile = "";
            // An explicit WriteToFolderName wins over the WriteFolderName property. A null
            // fileName combines with "" and leaves the folder path as it is.
            if (WriteToFolderName == null) { writeToFile = System.IO.Path.Combine(WriteFolderName, fileName ?? ""); }
            else { writeToFile = System.IO.Path.Combine(WriteToFolderName, fileName ?? ""); }
            
            if (File.Exists(writeToFile))
            {
                // Answering No returns 0 before any compressor, token or progress form is created.
                DialogResult overwrite = MessageBox.Show("This file already exists. Do you wish to overwrite it?", "Overwrite file", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (overwrite.Equals(DialogResult.No))
                {
                    return 0;
                }
            }

            //Make the compressor
            FileCompressor fileCompressor = new FileCompressor(filesToProcess.ToArray(), writeToFile);

            //Make the cancellation token
            source = new CancellationTokenSource();
            // Each run gets a new source. ProgressForm_OnCancel cancels whichever source is
            // current, so it must be set before the form can raise its event.
            token = source.Token;

            //Start the progress form
            ProgressBarForm progressForm = new ProgressBarForm(filesToProcess.Length, "Combining files");
            progressForm.OnCancelProcess += ProgressForm_OnCancel;
            progressForm.Show();

            //Prepare progress callback function
            DateTime startTime = DateTime.Now;
            double lastReportedElapsedTime = 0;

            // Progress<int> is created on the UI thread, so this callback is posted back there and
            // can touch the progress form's controls.
            Progress<int> progress = new Progress<int>(fileIdx =>
            {
                var elapsedTime = (DateTime.Now - startTime).TotalMilliseconds;

                //Rate limit the GUI updates
                if (elapsedTime - lastReportedElapsedTime > 200)
                {
                    int currFileIndex = fileIdx + 1;
                    int lastFileIndex = filesToProcess.Length;
                    int numRemainingFiles = lastFileIndex - currFileIndex;

                    // Multiplies the average time per finished file by the files left. At 10,000
                    // ms with fileIdx 4 of 20 files, 10000 / 5 * 15 / 1000 = 30 s, shown as 0m
                    // 30s. Updates come at most once per 200 ms, so the first one waits 200 ms and
                    // the last file may go unshown.
                    int estimatedRemainingTimeSec = (int)((float)elapsedTime / currFileIndex * numRemainingFiles / 1000f);
                    int minRemaining = estimatedRemainingTimeSec / 60;
                    int secRemaining = estimatedRemainingTimeSec % 60;

                    progressForm.lbl_filesCompleted.Text = String.Format("Processing file {0}/{1}", fileIdx + 1, filesToProcess.Length);
                    progressForm.lbl_filesCompleted.Refresh();
                    progressForm.lbl_estimatedTimeRemaining.Text = String.Format("Estimated time remaining: {0}m {1}s", minRemaining, secRemaining);
                    progressForm.lbl_estimatedTimeRemaining.Refresh();
                    // fileIdx + 1 must not exceed the bar maximum, which is taken to be the file
                    // count passed to ProgressBarForm.
                    progressForm.progressBar1.Value = fileIdx + 1;

                    // Only a shown update restarts the 200 ms gap.
                    lastReportedElapsedTime = elapsedTime;
                }
            });

            //Kickoff task
            Task<int> t = Task.Run(() => fileCompressor.ProcessFiles(progress, token));

            //Await task completion
            await t;

            //Dispose of progress form
            progressForm.Close();

            //Show status message
            if (token.IsCancellationRequested)
            {
                // The outcome is read from the token after the task has ended, so any cancel
                // request during the run reports as canceled.
                MessageBox.Show("Process canceled", "Event compressor", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("File saved successfully as " + writeToFile, "Files saved", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // Closing this form ends Application.Run and the program. t has finished by now, so
            // Result does not block.
            this.Close();
            return t.Result;
        }

        private void ProgressForm_OnCancel(object sender, EventArgs e)
        {
            // source is set in CombineFiles before the progress form that raises this event is
            // shown.
            source.Cancel();
        }

        private void txt_FileName_TextChanged(object sender, EventArgs e)
        {
            Size text = TextRenderer.MeasureText(txt_FileNames.Text, txt_FileNames.Font);
            // Widens the box to the measured text and puts Browse 3 pixels past its right edge, so
            // a long file list pushes the button right.
            txt_FileNames.Width = text.Width;

            //Move browse button
            btn_Browse.Location = new Point(txt_FileNames.Location.X + txt_FileNames.Width + 3, btn_Browse.Location.Y);
        }

        private void btn_BrowseSave_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog folderDialog = new FolderBrowserDialog())
            {
                // A cancelled dialog keeps the folder already chosen.
                if (folderDialog.ShowDialog() == DialogResult.OK && !string.IsNullOrWhiteSpace(folderDialog.SelectedPath))
                {
                    // Sets both the text box, whose TextChanged handler resizes it, and
                    // WriteFolderName, which CombineFiles falls back on when no folder is passed.
                    txt_SaveToFolder.Text = WriteFolderName = folderDialog.SelectedPath;
                }
            }
        }

        private void txt_SaveToFolder_TextChanged(object sender, EventArgs e)
        {
            Size text = TextRenderer.MeasureText(txt_SaveToFolder.Text, txt_SaveToFolder.Font);
            txt_SaveToFolder.Width = text.Width;

            //Move browse button
            btn_BrowseSave.Location = new Point(txt_SaveToFolder.Location.X + txt_SaveToFolder.Width + 3, btn_BrowseSave.Location.Y);
        }
    }
}
