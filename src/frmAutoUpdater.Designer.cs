namespace AutoUpdater
{
    partial class frmAutoUpdater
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
            this.lblInfo = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.webNotes = new System.Windows.Forms.WebBrowser();
            this.cmdClose = new System.Windows.Forms.Button();
            this.txtProgress = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.AutoEllipsis = true;
            this.lblInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.ForeColor = System.Drawing.Color.White;
            this.lblInfo.Location = new System.Drawing.Point(22, 202);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(579, 66);
            this.lblInfo.TabIndex = 0;
            this.lblInfo.Text = "Downloading update...";
            this.lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(54, 271);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(519, 23);
            this.progressBar.TabIndex = 1;
            // 
            // webNotes
            // 
            this.webNotes.Location = new System.Drawing.Point(16, 12);
            this.webNotes.MinimumSize = new System.Drawing.Size(20, 20);
            this.webNotes.Name = "webNotes";
            this.webNotes.Size = new System.Drawing.Size(594, 187);
            this.webNotes.TabIndex = 2;
            this.webNotes.Url = new System.Uri("http://www.updates.example/chat/botupdaterpage.php", System.UriKind.Absolute);
            // 
            // cmdClose
            // 
            this.cmdClose.Enabled = false;
            this.cmdClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdClose.Location = new System.Drawing.Point(494, 498);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new System.Drawing.Size(79, 28);
            this.cmdClose.TabIndex = 3;
            this.cmdClose.Text = "Close";
            this.cmdClose.UseVisualStyleBackColor = true;
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // txtProgress
            // 
            this.txtProgress.BackColor = System.Drawing.Color.Black;
            this.txtProgress.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtProgress.Location = new System.Drawing.Point(17, 311);
            this.txtProgress.Name = "txtProgress";
            this.txtProgress.ReadOnly = true;
            this.txtProgress.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.txtProgress.Size = new System.Drawing.Size(593, 177);
            this.txtProgress.TabIndex = 5;
            this.txtProgress.Text = "";
            // 
            // frmAutoUpdater
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(44)))), ((int)(((byte)(81)))));
            this.ClientSize = new System.Drawing.Size(626, 534);
            this.Controls.Add(this.txtProgress);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.webNotes);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.lblInfo);
            this.Name = "frmAutoUpdater";
            this.Text = "LanravelChat Auto-Updater";
            this.Load += new System.EventHandler(this.frmAutoUpdater_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.WebBrowser webNotes;
        private System.Windows.Forms.Button cmdClose;
        private System.Windows.Forms.RichTextBox txtProgress;
    }
}
