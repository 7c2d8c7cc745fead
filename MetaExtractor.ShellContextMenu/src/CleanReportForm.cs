/*
 * Shows a window that lists the outcome of a clean operation, one row per file. Each
 * AddFileToReport call appends a row holding the file name, a localized status and a message, and
 * the row's text is coloured by the result. GetResultString and GetColor both switch on the same
 * ResultType value, but separately, so a value can have a status text without a colour of its own.
 * The constructor replaces the designer's header, label and button texts with resource strings.
 * The OK button closes the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MetaExtractor.ShellContextMenu
{
    /// <summary>
    /// Displays the outcome of a clean operation for each processed file.
    /// </summary>
    public class CleanReportForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Resource strings are applied after InitializeComponent, because the controls do not
        /// exist before it runs and the designer would otherwise overwrite these texts with its
        /// own.
        /// </summary>
        public CleanReportForm()
        {
            InitializeComponent();
            // The designer's "&OK" text is replaced here, so the button shows whatever the
            // resource string holds.
            buttonOK.Text = Resources.Accept;
            labelCleanSummary.Text = Resources.CleanSummary;
            columnHeaderFile.Text = Resources.File;
            columnHeaderResult.Text = Resources.Status;
        }

        /// <summary>
        /// Each call appends one new row without checking for duplicates, so reporting the same
        /// file twice gives two rows.
        /// </summary>
        public void AddFileToReport(string fileName, RequestResponseModels.RequestResponseModels.ResultType result, string message)
        {
            // Subitems must be added in column order (File, Result, Message) or the values land
            // under the wrong headers.
            ListViewItem item = new ListViewItem(fileName);
            // For example, Warning gives the Resources.Warning text here and a blue row below,
            // while Exception gives Resources.Exception text in a black row.
            item.SubItems.Add(GetResultString(result));

            // ForeColor colours the whole row, including the message, not only the status cell.
            item.ForeColor = GetColor(result);
            item.SubItems.Add(message);
            // No sort order is set on the list, so rows appear in the order AddFileToReport is
            // called.
            listViewCleanReport.Items.Add(item);
        }

        /// <summary>
        /// ResultType.Exception has no case here, so those rows and any unlisted value are drawn in
        /// black.
        /// </summary>
        private Color GetColor(RequestResponseModels.RequestResponseModels.ResultType result)
        {
            // Each listed result returns its colour at once, and any other value falls to the
            // default.
            switch (result)
            {
                case RequestResponseModels.RequestResponseModels.ResultType.Success:
                    return Color.Green;
                case RequestResponseModels.RequestResponseModels.ResultType.Warning:
                    return Color.Blue;
                case RequestResponseModels.RequestResponseModels.ResultType.Error:
                    return Color.Red;
                case RequestResponseModels.RequestResponseModels.ResultType.Unsupported:
                    return Color.Orange;
                case RequestResponseModels.RequestResponseModels.ResultType.Empty:
                    return Color.Gray;
                default:
                    return Color.Black;
            }
        }

        /// <summary>
        /// Unlisted values give an empty status cell rather than throwing.
        /// </summary>
        private string GetResultString(RequestResponseModels.RequestResponseModels.ResultType result)
        {
            // The cases are in a different order from GetColor, but each one maps a single value,
            // so the order does not change any result.
            switch (result)
            {
                case RequestResponseModels.RequestResponseModels.ResultType.Error:
                    return Resources.Error;
                case RequestResponseModels.RequestResponseModels.ResultType.Success:
                    return Resources.Success;
                case RequestResponseModels.RequestResponseModels.ResultType.Warning:
                    return Resources.Warning;
                case RequestResponseModels.RequestResponseModels.ResultType.Unsupported:
                    return Resources.Unsupported;
                case RequestResponseModels.RequestResponseModels.ResultType.Empty:
                    return Resources.Empty;
                case RequestResponseModels.RequestResponseModels.ResultType.Exception:
                    return Resources.Exception;
                default:
                    return "";
            }
        }

        /// <summary>
        /// buttonOK also sets DialogResult.OK, which closes a modal dialog by itself; Close is
        /// still needed when the form is shown modelessly.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in InitializeComponent, so it stays null and this check
            // keeps Dispose from throwing.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base class disposes the child controls, so they need no separate Dispose calls
            // here.
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CleanReportForm));
            this.listViewCleanReport = new System.Windows.Forms.ListView();
            this.columnHeaderFile = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderResult = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderMessage = new System.Windows.Forms.ColumnHeader();
            this.buttonOK = new System.Windows.Forms.Button();
            this.labelCleanSummary = new System.Windows.Forms.Label();
            this.p_logo_icon = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.p_logo_icon)).BeginInit();
            this.SuspendLayout();
            // 
            // listViewCleanReport
            // 
            this.listViewCleanReport.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewCleanReport.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFile,
            this.columnHeaderResult,
            this.columnHeaderMessage});
            this.listViewCleanReport.GridLines = true;
            this.listViewCleanReport.Location = new System.Drawing.Point(9, 80);
            this.listViewCleanReport.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.listViewCleanReport.Name = "listViewCleanReport";
            this.listViewCleanReport.Size = new System.Drawing.Size(587, 224);
            this.listViewCleanReport.TabIndex = 1;
            this.listViewCleanReport.UseCompatibleStateImageBehavior = false;
            this.listViewCleanReport.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderFile
            // 
            this.columnHeaderFile.Text = "";
            this.columnHeaderFile.Width = 193;
            // 
            // columnHeaderResult
            // 
            this.columnHeaderResult.Text = "";
            this.columnHeaderResult.Width = 139;
            // 
            // columnHeaderMessage
            // 
            this.columnHeaderMessage.Text = "";
            this.columnHeaderMessage.Width = 158;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonOK.Location = new System.Drawing.Point(249, 322);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 28);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // labelCleanSummary
            // 
            this.labelCleanSummary.AutoSize = true;
            this.labelCleanSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCleanSummary.Location = new System.Drawing.Point(228, 29);
            this.labelCleanSummary.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelCleanSummary.Name = "labelCleanSummary";
            this.labelCleanSummary.Size = new System.Drawing.Size(120, 24);
            this.labelCleanSummary.TabIndex = 4;
            this.labelCleanSummary.Text = "Clean summary:";
            // 
            // p_logo_icon
            // 
            this.p_logo_icon.Image = global::MetaExtractor.ShellContextMenu.MetaExtractor.Metashield_Logo;
            this.p_logo_icon.Location = new System.Drawing.Point(12, 10);
            this.p_logo_icon.Name = "p_logo_icon";
            this.p_logo_icon.Size = new System.Drawing.Size(66, 65);
            this.p_logo_icon.TabIndex = 5;
            this.p_logo_icon.TabStop = false;
            // 
            // CleanReportForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(603, 362);
            this.Controls.Add(this.p_logo_icon);
            this.Controls.Add(this.labelCleanSummary);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.listViewCleanReport);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(619, 401);
            this.Name = "CleanReportForm";
            this.Text = "Metashield Clean Report";
            this.StartPosition = FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.p_logo_icon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The list uses Details view with three columns, and their order must match the subitems
        /// added in AddFileToReport.
        /// </summary>
        private ListView listViewCleanReport;
        private ColumnHeader columnHeaderFile;
        private ColumnHeader columnHeaderResult;
        /// <summary>
        /// The constructor never sets this header's text, so it keeps the empty text given by the
        /// designer.
        /// </summary>
        private ColumnHeader columnHeaderMessage;
        /// <summary>
        /// This is also the form's AcceptButton, so pressing Enter triggers it the same way as a
        /// click.
        /// </summary>
        private Button buttonOK;
        private Label labelCleanSummary;
        private PictureBox p_logo_icon;

    }
}
