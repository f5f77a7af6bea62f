namespace Event_File_Reader_8_8
{
    partial class EventsCompressor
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
            this.components = new System.ComponentModel.Container();
            this.btn_CombineFiles = new System.Windows.Forms.Button();
            this.btn_Browse = new System.Windows.Forms.Button();
            this.txt_FileNames = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txt_SaveToFolder = new System.Windows.Forms.TextBox();
            this.btn_BrowseSave = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // btn_CombineFiles
            // 
            this.btn_CombineFiles.Location = new System.Drawing.Point(234, 210);
            this.btn_CombineFiles.Name = "btn_CombineFiles";
            this.btn_CombineFiles.Size = new System.Drawing.Size(158, 38);
            this.btn_CombineFiles.TabIndex = 19;
            this.btn_CombineFiles.Text = "Combine files";
            this.btn_CombineFiles.UseVisualStyleBackColor = true;
            this.btn_CombineFiles.Click += new System.EventHandler(this.btn_CombineFiles_Click);
            // 
            // btn_Browse
            // 
            this.btn_Browse.Location = new System.Drawing.Point(346, 35);
            this.btn_Browse.Name = "btn_Browse";
            this.btn_Browse.Size = new System.Drawing.Size(103, 26);
            this.btn_Browse.TabIndex = 18;
            this.btn_Browse.Text = "Browse";
            this.btn_Browse.UseVisualStyleBackColor = true;
            this.btn_Browse.Click += new System.EventHandler(this.btn_Browse_Click);
            // 
            // txt_FileNames
            // 
            this.txt_FileNames.Location = new System.Drawing.Point(138, 41);
            this.txt_FileNames.Multiline = true;
            this.txt_FileNames.Name = "txt_FileNames";
            this.txt_FileNames.ReadOnly = true;
            this.txt_FileNames.Size = new System.Drawing.Size(192, 20);
            this.txt_FileNames.TabIndex = 17;
            this.txt_FileNames.TextChanged += new System.EventHandler(this.txt_FileName_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(47, 44);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 13);
            this.label1.TabIndex = 13;
            this.label1.Text = "Files to compress";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(57, 152);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(73, 13);
            this.label4.TabIndex = 22;
            this.label4.Text = "Save to folder";
            // 
            // txt_SaveToFolder
            // 
            this.txt_SaveToFolder.Location = new System.Drawing.Point(138, 149);
            this.txt_SaveToFolder.Multiline = true;
            this.txt_SaveToFolder.Name = "txt_SaveToFolder";
            this.txt_SaveToFolder.ReadOnly = true;
            this.txt_SaveToFolder.Size = new System.Drawing.Size(192, 20);
            this.txt_SaveToFolder.TabIndex = 24;
            this.txt_SaveToFolder.TextChanged += new System.EventHandler(this.txt_SaveToFolder_TextChanged);
            // 
            // btn_BrowseSave
            // 
            this.btn_BrowseSave.Location = new System.Drawing.Point(346, 143);
            this.btn_BrowseSave.Name = "btn_BrowseSave";
            this.btn_BrowseSave.Size = new System.Drawing.Size(103, 26);
            this.btn_BrowseSave.TabIndex = 25;
            this.btn_BrowseSave.Text = "Browse";
            this.btn_BrowseSave.UseVisualStyleBackColor = true;
            this.btn_BrowseSave.Click += new System.EventHandler(this.btn_BrowseSave_Click);
            // 
            // EventsCompressor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(675, 275);
            this.Controls.Add(this.btn_BrowseSave);
            this.Controls.Add(this.txt_SaveToFolder);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.btn_CombineFiles);
            this.Controls.Add(this.btn_Browse);
            this.Controls.Add(this.txt_FileNames);
            this.Controls.Add(this.label1);
            this.Name = "EventsCompressor";
            this.Text = "Event file compressor ver 1.1";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button btn_CombineFiles;
        private System.Windows.Forms.Button btn_Browse;
        private System.Windows.Forms.TextBox txt_FileNames;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txt_SaveToFolder;
        private System.Windows.Forms.Button btn_BrowseSave;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
