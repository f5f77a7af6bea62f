namespace NeuralFileExplorerv2_5
{
    partial class ProgressBarForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lbl_filesCompleted = new System.Windows.Forms.Label();
            this.lbl_estimatedTimeRemaining = new System.Windows.Forms.Label();
            this.btn_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(103, 89);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(329, 20);
            this.progressBar1.TabIndex = 0;
            // 
            // lbl_filesCompleted
            // 
            this.lbl_filesCompleted.AutoSize = true;
            this.lbl_filesCompleted.Location = new System.Drawing.Point(106, 29);
            this.lbl_filesCompleted.Name = "lbl_filesCompleted";
            this.lbl_filesCompleted.Size = new System.Drawing.Size(83, 13);
            this.lbl_filesCompleted.TabIndex = 1;
            this.lbl_filesCompleted.Text = "Files completed:";
            // 
            // lbl_estimatedTimeRemaining
            // 
            this.lbl_estimatedTimeRemaining.AutoSize = true;
            this.lbl_estimatedTimeRemaining.Location = new System.Drawing.Point(106, 59);
            this.lbl_estimatedTimeRemaining.Name = "lbl_estimatedTimeRemaining";
            this.lbl_estimatedTimeRemaining.Size = new System.Drawing.Size(126, 13);
            this.lbl_estimatedTimeRemaining.TabIndex = 2;
            this.lbl_estimatedTimeRemaining.Text = "Estimated time remaining:";
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.Location = new System.Drawing.Point(187, 145);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new System.Drawing.Size(168, 37);
            this.btn_Cancel.TabIndex = 3;
            this.btn_Cancel.Text = "Cancel";
            this.btn_Cancel.UseVisualStyleBackColor = true;
            this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
            // 
            // ProgressBarForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(569, 208);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.lbl_estimatedTimeRemaining);
            this.Controls.Add(this.lbl_filesCompleted);
            this.Controls.Add(this.progressBar1);
            this.Name = "ProgressBarForm";
            this.Text = "Progress bar";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        internal System.Windows.Forms.ProgressBar progressBar1;
        internal System.Windows.Forms.Label lbl_filesCompleted;
        internal System.Windows.Forms.Label lbl_estimatedTimeRemaining;
        private System.Windows.Forms.Button btn_Cancel;
    }
}
