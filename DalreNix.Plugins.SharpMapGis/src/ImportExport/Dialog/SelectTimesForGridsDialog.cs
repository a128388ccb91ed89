/*
 * Two-step dialog that assigns a time to each file in Files. The first panel takes a start date
 * and time, a step count and a unit. Next fills a table with one row per file at successive times,
 * then swaps to an editable grid bound to that table. Finish generates the rows itself if Next was
 * never pressed, then closes with OK; callers then read TimeStepFiles using ColumnNameTimeStep and
 * ColumnNameFile.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ObraZo.Utils.Globalization;

namespace DalreNix.Plugins.SharpMapGis.ImportExport.Dialog
{
    public class SelectTimesForGridsDialog : Form
    {

        /// <summary>
        /// Used both for the start picker's custom format and for the grid's date cells, so the two
        /// show times the same way.
        /// </summary>
        private static readonly string DateFormat = RegionalSettingsManager.DateTimeFormat + ", " + RegionalSettingsManager.DateTimeFormat;

        private IContainer components;
        private GroupBox grpTimesteps;
        private Label lblEvery;
        private TextBox txtNumber;
        private RadioButton rYear;
        private RadioButton rMonth;
        private RadioButton rWeek;
        private RadioButton rDay;
        private RadioButton rHour;
        private Button btnFinish;
        private Button btnNext;
        private Button btnCancel;
        private GroupBox grpPerFile;
        private DateTimePicker dateTimePickerStart;
        private Label lblDate;
        private DataGridView dataGridViewFiles;
        
        private DataTable dataTableFiles = new DataTable("files");
        /// <summary>
        /// Must be filled by the caller before Next or Finish is pressed; rows are generated in
        /// this list's order.
        /// </summary>
        private List<string> lstFiles = new List<string>();

        private string columnNameFile = "file";
        private string columnNameTimeStep = "timestep";

        public SelectTimesForGridsDialog()
        {
            InitializeComponent();
            grpPerFile.Visible = false;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            btnNext.Click += new EventHandler(btnNext_Click);
            btnFinish.Click += new EventHandler(btnFinish_Click);
            dateTimePickerStart.Format = DateTimePickerFormat.Custom;
            dateTimePickerStart.CustomFormat = DateFormat;
            dataGridViewFiles.DataError+=new DataGridViewDataErrorEventHandler(dataGridViewFiles_DataError);
            
            //DataGridView
            DataColumn colTime = new DataColumn(columnNameTimeStep, typeof(DateTime));
            dataTableFiles.Columns.Add(colTime);
            colTime = new DataColumn(columnNameFile, typeof(string));
            dataTableFiles.Columns.Add(colTime);
            // With automatic generation off, only the two columns added below appear, each bound
            // to a table column through DataPropertyName.
            dataGridViewFiles.AutoGenerateColumns = false;
            dataGridViewFiles.DataSource = dataTableFiles;
            CalendarCell c = new CalendarCell();
            c.Style.Format = DateFormat;
            CalendarColumn col = new CalendarColumn();
            col.DataPropertyName = columnNameTimeStep;
            col.Width = 175;
            col.CellTemplate = c;
            dataGridViewFiles.Columns.Add(col);
            DataGridViewColumn file = new DataGridViewColumn();
            file.DataPropertyName = columnNameFile;
            file.Width = 175;
            file.CellTemplate = new DataGridViewTextBoxCell();
            file.ReadOnly = true;
            dataGridViewFiles.Columns.Add(file);
        }

        public DataTable TimeStepFiles
        {
            get
            {
                dataTableFiles.Select("", columnNameTimeStep);
                return dataTableFiles;
            }
        }

        public string ColumnNameFile
        {
            get { return columnNameFile; }
        }

        public string ColumnNameTimeStep
        {
            get { return columnNameTimeStep; }
        }

        public List<string> Files
        {
            get { return lstFiles; }
        }

        /// <summary>
        /// Create timesteps based on the settings and set these to the grids
        /// </summary>
        private void SetTimeStepsToFiles()
        {
            DataRow drow;
            DateTime d = dateTimePickerStart.Value;
            // Rows are appended and the table is never cleared first, so a second call would
            // duplicate every file. Next disables itself and Finish checks the row count to keep
            // generation to one call.
            foreach (string file in lstFiles)
            {
                drow = dataTableFiles.NewRow();
                drow[columnNameTimeStep] = d;
                drow[columnNameFile] = file;
                dataTableFiles.Rows.Add(drow);
                // Each time is stepped from the previous one, not from the start. Starting on 31
                // January with 1 month gives 31 Jan, then 28 or 29 Feb, then 28 or 29 Mar, because
                // AddMonths clamps to the month's last day.
                d = AddStep(d);
            }               
        }

        /// <summary>
        /// Add one timestep to a datetime
        /// </summary>
        private DateTime AddStep(DateTime time)
        {
            int step = 0;
            // An empty or unparsable count leaves step at 0, so every file gets the start time;
            // MaxLength 2 keeps a typed count at most 99.
            int.TryParse(txtNumber.Text, out step);
            if (rHour.Checked)
                return time.AddHours(step);
            if (rDay.Checked)
                return time.AddDays(step);
            if (rWeek.Checked)
                return time.AddDays(step*7);
            if (rMonth.Checked)
                return time.AddMonths(step);
            if (rYear.Checked)
                return time.AddYears(step);
            // Reached only if no unit is checked; Month is checked by default.
            return time;
        }

        void btnFinish_Click(object sender, EventArgs e)
        {
            // Equal counts mean Next already built the rows, so the user's grid edits are kept;
            // otherwise the rows are generated from the first panel's settings.
            if (dataTableFiles.Rows.Count != lstFiles.Count)
            {
                SetTimeStepsToFiles();
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        void btnNext_Click(object sender, EventArgs e)
        {
            btnNext.Enabled = false;
            grpTimesteps.Visible = false;
            SetTimeStepsToFiles();
            grpPerFile.Visible = true;
        }

        void btnCancel_Click(object sender, EventArgs e)
        {
            // DialogResult is left unset here; for a modal form, closing this way yields Cancel.
            this.Close();
        }

        /// <summary>
        /// Swallows grid conversion errors, such as an unparsable edited time, so no default error
        /// dialog appears.
        /// </summary>
        private void dataGridViewFiles_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            //empty: don't show the error message
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.grpTimesteps = new GroupBox();
            this.dateTimePickerStart = new DateTimePicker();
            this.lblDate = new Label();
            this.rYear = new RadioButton();
            this.rMonth = new RadioButton();
            this.rWeek = new RadioButton();
            this.rDay = new RadioButton();
            this.rHour = new RadioButton();
            this.txtNumber = new TextBox();
            this.lblEvery = new Label();
            this.btnFinish = new Button();
            this.btnNext = new Button();
            this.btnCancel = new Button();
            this.grpPerFile = new GroupBox();
            this.dataGridViewFiles = new DataGridView();
            this.grpTimesteps.SuspendLayout();
            this.grpPerFile.SuspendLayout();
            ((ISupportInitialize)(this.dataGridViewFiles)).BeginInit();
            this.SuspendLayout();
            // 
            // grpTimesteps
            // 
            this.grpTimesteps.Controls.Add(this.dateTimePickerStart);
            this.grpTimesteps.Controls.Add(this.lblDate);
            this.grpTimesteps.Controls.Add(this.rYear);
            this.grpTimesteps.Controls.Add(this.rMonth);
            this.grpTimesteps.Controls.Add(this.rWeek);
            this.grpTimesteps.Controls.Add(this.rDay);
            this.grpTimesteps.Controls.Add(this.rHour);
            this.grpTimesteps.Controls.Add(this.txtNumber);
            this.grpTimesteps.Controls.Add(this.lblEvery);
            this.grpTimesteps.Location = new Point(13, 12);
            this.grpTimesteps.Name = "grpTimesteps";
            this.grpTimesteps.Size = new Size(406, 182);
            this.grpTimesteps.TabIndex = 1;
            this.grpTimesteps.TabStop = false;
            this.grpTimesteps.Text = "Time serie settings";
            // 
            // dateTimePickerStart
            // 
            this.dateTimePickerStart.Cursor = Cursors.Hand;
            this.dateTimePickerStart.CustomFormat = "";
            this.dateTimePickerStart.Location = new Point(233, 13);
            this.dateTimePickerStart.Name = "dateTimePickerStart";
            this.dateTimePickerStart.Size = new Size(167, 20);
            this.dateTimePickerStart.TabIndex = 8;
            // 
            // lblDate
            // 
            this.lblDate.AutoSize = true;
            this.lblDate.Location = new Point(7, 20);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new Size(96, 13);
            this.lblDate.TabIndex = 7;
            this.lblDate.Text = "Start date and time";
            // 
            // rYear
            // 
            this.rYear.AutoSize = true;
            this.rYear.Location = new Point(283, 147);
            this.rYear.Name = "rYear";
            this.rYear.Size = new Size(58, 17);
            this.rYear.TabIndex = 6;
            this.rYear.Text = "Year(s)";
            this.rYear.UseVisualStyleBackColor = true;
            // 
            // rMonth
            // 
            this.rMonth.AutoSize = true;
            this.rMonth.Checked = true;
            this.rMonth.Location = new Point(283, 124);
            this.rMonth.Name = "rMonth";
            this.rMonth.Size = new Size(55, 17);
            this.rMonth.TabIndex = 5;
            this.rMonth.TabStop = true;
            this.rMonth.Text = "Month";
            this.rMonth.UseVisualStyleBackColor = true;
            // 
            // rWeek
            // 
            this.rWeek.AutoSize = true;
            this.rWeek.Location = new Point(283, 101);
            this.rWeek.Name = "rWeek";
            this.rWeek.Size = new Size(65, 17);
            this.rWeek.TabIndex = 4;
            this.rWeek.Text = "Week(s)";
            this.rWeek.UseVisualStyleBackColor = true;
            // 
            // rDay
            // 
            this.rDay.AutoSize = true;
            this.rDay.Location = new Point(283, 78);
            this.rDay.Name = "rDay";
            this.rDay.Size = new Size(55, 17);
            this.rDay.TabIndex = 3;
            this.rDay.Text = "Day(s)";
            this.rDay.UseVisualStyleBackColor = true;
            // 
            // rHour
            // 
            this.rHour.AutoSize = true;
            this.rHour.Location = new Point(283, 55);
            this.rHour.Name = "rHour";
            this.rHour.Size = new Size(59, 17);
            this.rHour.TabIndex = 2;
            this.rHour.Text = "Hour(s)";
            this.rHour.UseVisualStyleBackColor = true;
            // 
            // txtNumber
            // 
            this.txtNumber.Location = new Point(233, 55);
            this.txtNumber.MaxLength = 2;
            this.txtNumber.Name = "txtNumber";
            this.txtNumber.Size = new Size(44, 20);
            this.txtNumber.TabIndex = 1;
            this.txtNumber.Text = "1";
            // 
            // lblEvery
            // 
            this.lblEvery.AutoSize = true;
            this.lblEvery.Location = new Point(8, 58);
            this.lblEvery.Name = "lblEvery";
            this.lblEvery.Size = new Size(82, 13);
            this.lblEvery.TabIndex = 0;
            this.lblEvery.Text = "Time step every";
            // 
            // btnFinish
            // 
            this.btnFinish.Location = new Point(345, 200);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.Size = new Size(75, 23);
            this.btnFinish.TabIndex = 2;
            this.btnFinish.Text = "&Finish";
            this.btnFinish.UseVisualStyleBackColor = true;
            // 
            // btnNext
            // 
            this.btnNext.Location = new Point(264, 200);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new Size(75, 23);
            this.btnNext.TabIndex = 3;
            this.btnNext.Text = "&Next";
            this.btnNext.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(183, 200);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // grpPerFile
            // 
            this.grpPerFile.Controls.Add(this.dataGridViewFiles);
            this.grpPerFile.Location = new Point(12, 12);
            this.grpPerFile.Name = "grpPerFile";
            this.grpPerFile.Size = new Size(407, 182);
            this.grpPerFile.TabIndex = 6;
            this.grpPerFile.TabStop = false;
            this.grpPerFile.Text = "Time step per file";
            // 
            // dataGridViewFiles
            // 
            this.dataGridViewFiles.AllowUserToAddRows = false;
            this.dataGridViewFiles.AllowUserToDeleteRows = false;
            this.dataGridViewFiles.AllowUserToResizeRows = false;
            this.dataGridViewFiles.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewFiles.Location = new Point(7, 16);
            this.dataGridViewFiles.Name = "dataGridViewFiles";
            this.dataGridViewFiles.Size = new Size(394, 160);
            this.dataGridViewFiles.TabIndex = 0;
            // 
            // SelectTimesForGridsDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(431, 243);
            this.Controls.Add(this.grpPerFile);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnFinish);
            this.Controls.Add(this.grpTimesteps);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectTimesForGridsDialog";
            this.Text = "Import Grid Dialog";
            this.grpTimesteps.ResumeLayout(false);
            this.grpTimesteps.PerformLayout();
            this.grpPerFile.ResumeLayout(false);
            ((ISupportInitialize)(this.dataGridViewFiles)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
