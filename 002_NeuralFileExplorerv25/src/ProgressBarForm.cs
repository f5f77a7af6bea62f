/*
 * Shows progress for a multi-file task. The constructor sizes the bar and label to the file total,
 * the owner reports each update through UpdateProgressBar, and Cancel only forwards its click to
 * OnCancelProcess. A negative count marks a failed checksum, which clears allOkFlag for the final
 * message. Reaching the total closes the form.
 */
using System;
using System.Windows.Forms;
namespace NeuralFileExplorerv2_5
{
    public partial class ProgressBarForm : Form
    {
        internal int totalNumFiles;

        public EventHandler OnCancelProcess;

        private const string filesCompletedPrefix = "Files completed: ";
        private const string timeRemainingPrefix = "Estimated time remaining";
        private bool allOkFlag = false;
        public ProgressBarForm(int totalNumFiles, string taskName)
        {
            this.InitializeComponent();
            this.totalNumFiles = totalNumFiles;
            this.Text = taskName;
            progressBar1.Maximum = totalNumFiles;
            lbl_filesCompleted.Text = ProgressBarForm.filesCompletedPrefix + string.Format("0/{0}", totalNumFiles);
            allOkFlag = true;
        }

        public void UpdateProgressBar(int numFilesCompleted, long msElapsed)
        {
            if (numFilesCompleted < 0)
            {
                // Incorrect ffile;

                MessageBox.Show(String.Format("Checksum is incorrect."), "Incorrect checksum", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                allOkFlag = false;
                return;
            }

            lbl_filesCompleted.Text = ProgressBarForm.filesCompletedPrefix + string.Format("{0}/{1}", numFilesCompleted, this.totalNumFiles);

            // Average milliseconds per finished file times files left; e.g. 4 of 10 done after
            // 8000 ms gives 2000 × 6 = 12000 ms, shown as 0 min 12 sec.
            var msRemaining = msElapsed / (float)numFilesCompleted * (this.totalNumFiles-numFilesCompleted);
            // Convert to minutes and seconds
            var minutetime = (int)msRemaining / 60000;
            // Seconds are what remains after whole minutes, e.g. 75000 ms gives 1 min 15 sec.
            var secondtime = (int)msRemaining % 60000 / 1000;

            this.lbl_estimatedTimeRemaining.Text = ProgressBarForm.timeRemainingPrefix + string.Format(": {0} min {1} sec", minutetime, secondtime);

            this.progressBar1.Minimum = 0;
            this.progressBar1.Maximum = this.totalNumFiles;
            // ProgressBar throws if Value falls outside Minimum..Maximum, so a count above the
            // total fails here.
            this.progressBar1.Value = numFilesCompleted;
            if (this.progressBar1.Value == this.progressBar1.Maximum)
            {
                this.Close();
                this.Dispose();
                // The success message depends on the task name matching this text exactly, and on
                // no file having failed its checksum.
                if (this.Text.Equals("Checking checksums") && allOkFlag)
                {
                    MessageBox.Show("All checksums are good", "Done checksum", MessageBoxButtons.OK);
                }
            }
        }

        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            // With no subscriber, the click does nothing and the form stays open.
            this.OnCancelProcess?.Invoke(sender, e);
        }
    }
}
