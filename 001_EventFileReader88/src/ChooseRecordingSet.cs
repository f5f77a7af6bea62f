/*
 * A dialog that lists the recording prefixes passed to its constructor in a drop-down. When Select
 * is clicked with an item chosen, it raises ChooseRecording carrying that item's text in a
 * RecordingSelectedEventArgs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Event_File_Reader_8_8
{
    public class ChooseRecordingSet : Form
    {
        private System.ComponentModel.IContainer components = null;

        public event EventHandler<RecordingSelectedEventArgs> ChooseRecording;

        /// <summary>
        /// Prefixes are added in list order after the controls exist, and duplicates become
        /// separate entries. A null list throws once the controls are built.
        /// </summary>
        public ChooseRecordingSet(List<string> prefixes)
        {
            InitializeComponent();
            for(int i = 0; i < prefixes.Count; i++)
            {
                cBox_RecordingPrefixes.Items.Add(prefixes[i]);
            }
        }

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
            this.label1 = new System.Windows.Forms.Label();
            this.cBox_RecordingPrefixes = new System.Windows.Forms.ComboBox();
            this.btn_Select = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(68, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(170, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Please choose a set of recordings:";
            // 
            // cBox_RecordingPrefixes
            // 
            this.cBox_RecordingPrefixes.FormattingEnabled = true;
            this.cBox_RecordingPrefixes.Location = new System.Drawing.Point(244, 24);
            this.cBox_RecordingPrefixes.Name = "cBox_RecordingPrefixes";
            this.cBox_RecordingPrefixes.Size = new System.Drawing.Size(86, 21);
            this.cBox_RecordingPrefixes.TabIndex = 1;
            // 
            // btn_Select
            // 
            this.btn_Select.Location = new System.Drawing.Point(179, 64);
            this.btn_Select.Name = "btn_Select";
            this.btn_Select.Size = new System.Drawing.Size(121, 35);
            this.btn_Select.TabIndex = 2;
            this.btn_Select.Text = "Select";
            this.btn_Select.UseVisualStyleBackColor = true;
            this.btn_Select.Click += new System.EventHandler(this.btn_Select_Click);
            // 
            // ChooseRecordingSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(485, 130);
            this.Controls.Add(this.btn_Select);
            this.Controls.Add(this.cBox_RecordingPrefixes);
            this.Controls.Add(this.label1);
            this.Name = "ChooseRecordingSet";
            this.Text = "ChooseRecordingSet";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cBox_RecordingPrefixes;
        private System.Windows.Forms.Button btn_Select;

        private void btn_Select_Click(object sender, EventArgs e)
        {
            // Clicking with nothing chosen does nothing, so subscribers never receive a null
            // prefix.
            if (cBox_RecordingPrefixes.SelectedItem == null) return;
            // With no subscribers, the click has no effect.
            ChooseRecording?.Invoke(this, new RecordingSelectedEventArgs(cBox_RecordingPrefixes.SelectedItem.ToString()));
        }
    }

    public class RecordingSelectedEventArgs : EventArgs
    {
        public RecordingSelectedEventArgs(string prefix)
        {
            SelectedPrefix = prefix;
        }

        public string SelectedPrefix { get; private set; }
    }
}
