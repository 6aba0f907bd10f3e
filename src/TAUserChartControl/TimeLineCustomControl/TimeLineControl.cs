namespace TAUserChartControl.TimeLineCustomControl
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using Automation.Common;
    using DataKind = FrmDisplayData.SetDataRetriveType;

    /// <summary>
    /// Timeline of the log rows of a timeline report: a column a day of the period shown, each
    /// with a marker per kind of row (Run, Created, Modified, Deleted) showing that day's count.
    /// Clicking a marker lists its rows in FrmDisplayData.
    /// </summary>
    [LicenseProvider(typeof(Licensing.DecryptingLicenseProvider))]
    public class TimeLineControl : UserControl
    {
        private const int ColumnWidth = 24;
        private const int HeaderHeight = 20;
        private const int MarkerHeight = 32;
        private const int TitleHeight = 18;
        private const int VisibleDays = 31;

        /// <summary>
        /// The kinds of rows, in the order of the markers in a column (top to bottom).
        /// </summary>
        internal static readonly DataKind[] Kinds = { DataKind.Run, DataKind.Created, DataKind.Modified, DataKind.Deleted };

        /// <summary>
        /// The icons of the kinds, as the host's legend shows them.
        /// </summary>
        private static readonly Image[] MarkerImages = { Resource.run, Resource.create, Resource.modify, Resource.Delete };

        private readonly DataTable logData;
        private readonly Dictionary<DateTime, List<DataRow>> rowsByDay = new Dictionary<DateTime, List<DataRow>>();
        private readonly Label lblPeriod;
        private readonly Panel pnlDays;
        private readonly Font markerFont;

        static TimeLineControl()
        {
            LicenseManager.Validate(typeof(TimeLineControl));
        }

        /// <summary>
        /// Timeline of the rows of logData (columns Time, Action, ...) from fromDate to toDate.
        /// </summary>
        public TimeLineControl(DataTable logData, DateTime fromDate, DateTime toDate)
        {
            this.logData = logData;
            foreach (DataRow row in logData.Rows)
            {
                DateTime day = DateTime.Parse(Convert.ToString(row["Time"]), CultureInfo.InvariantCulture).Date;
                List<DataRow> dayRows;
                if (!rowsByDay.TryGetValue(day, out dayRows))
                {
                    rowsByDay[day] = dayRows = new List<DataRow>();
                }
                dayRows.Add(row);
            }

            // A month fits without scrolling; room is kept for the scroll bar of longer periods.
            // The host adds the timeline at this location, below its calendar panel, and puts
            // the legend under it. The size is set before the panels are docked, so the day
            // panel has its final size when the columns are added.
            BackColor = Color.FromArgb(238, 238, 230);
            Location = new Point(4, 212);
            Size = new Size(VisibleDays * ColumnWidth + 2,
                TitleHeight + HeaderHeight + Kinds.Length * MarkerHeight + SystemInformation.HorizontalScrollBarHeight + 4);

            markerFont = new Font(Font.FontFamily, 7F);
            lblPeriod = new Label();
            lblPeriod.Dock = DockStyle.Top;
            lblPeriod.Height = TitleHeight;
            lblPeriod.Font = new Font(Font.FontFamily, 8F, FontStyle.Bold);
            pnlDays = new Panel();
            pnlDays.Dock = DockStyle.Fill;
            pnlDays.AutoScroll = true;
            Controls.Add(pnlDays);
            Controls.Add(lblPeriod);
            ShowPeriod(fromDate, toDate);
        }

        internal DateTime FromDate { get; private set; }

        internal DateTime ToDate { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Under Mono the scroll bar of a long period shows only after a layout made once the
            // handle exists.
            pnlDays.PerformLayout();
        }

        /// <summary>
        /// Rebuilds the columns for the days from fromDate to toDate.
        /// </summary>
        internal void ShowPeriod(DateTime fromDate, DateTime toDate)
        {
            FromDate = fromDate.Date;
            ToDate = toDate.Date;
            SuspendLayout();
            pnlDays.SuspendLayout();
            Control[] columns = new Control[pnlDays.Controls.Count];
            pnlDays.Controls.CopyTo(columns, 0);
            pnlDays.Controls.Clear();
            foreach (Control oldColumn in columns)
            {
                oldColumn.Dispose();
            }
            pnlDays.AutoScrollPosition = new Point(0, 0);
            lblPeriod.Text = FromDate.ToString("dd MMM yyyy") + " - " + ToDate.ToString("dd MMM yyyy");
            int column = 0;
            for (DateTime day = FromDate; day <= ToDate; day = day.AddDays(1), column++)
            {
                pnlDays.Controls.Add(CreateColumn(day, column));
            }
            pnlDays.AutoScrollMinSize = new Size(column * ColumnWidth, 0);
            pnlDays.ResumeLayout(true);
            ResumeLayout(true);
        }

        /// <summary>
        /// The rows of the given day and kind, in a table of the log's columns and name (Test or
        /// WorkFlow).
        /// </summary>
        internal DataTable GetRows(DateTime day, DataKind kind)
        {
            DataTable rows = logData.Clone();
            List<DataRow> dayRows;
            if (rowsByDay.TryGetValue(day.Date, out dayRows))
            {
                foreach (DataRow row in dayRows)
                {
                    if (string.Equals(Convert.ToString(row["Action"]), kind.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        rows.ImportRow(row);
                    }
                }
            }
            return rows;
        }

        /// <summary>
        /// The sub-form listing the rows of the given day and kind, as a marker click shows it.
        /// </summary>
        internal FrmDisplayData CreateDisplayForm(DateTime day, DataKind kind)
        {
            FrmDisplayData form = new FrmDisplayData();
            form.FromDate = day.Date;
            form.ToDate = day.Date;
            form.TypeOfData = kind;
            form.DtLogData = GetRows(day, kind);
            return form;
        }

        private Panel CreateColumn(DateTime day, int column)
        {
            Panel pnlDay = new Panel();
            pnlDay.Location = new Point(column * ColumnWidth, 0);
            pnlDay.Size = new Size(ColumnWidth, HeaderHeight + Kinds.Length * MarkerHeight);
            pnlDay.BackColor = day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday
                ? Color.FromArgb(226, 226, 214) : Color.White;
            pnlDay.Tag = day;

            Label lblDay = new Label();
            lblDay.Text = day.Day.ToString(CultureInfo.InvariantCulture);
            lblDay.TextAlign = ContentAlignment.MiddleCenter;
            lblDay.Bounds = new Rectangle(0, 0, ColumnWidth, HeaderHeight);
            pnlDay.Controls.Add(lblDay);

            for (int i = 0; i < Kinds.Length; i++)
            {
                DayMarker marker = new DayMarker();
                marker.Day = day;
                marker.Kind = Kinds[i];
                marker.Count = GetRows(day, Kinds[i]).Rows.Count;
                marker.Text = marker.Count.ToString(CultureInfo.InvariantCulture);
                marker.Image = MarkerImages[i];
                marker.ImageAlign = ContentAlignment.TopCenter;
                marker.TextAlign = ContentAlignment.BottomCenter;
                marker.Font = markerFont;
                marker.Bounds = new Rectangle(1, HeaderHeight + i * MarkerHeight, ColumnWidth - 2, MarkerHeight - 2);
                // A day without such rows has nothing to list.
                marker.Enabled = marker.Count > 0;
                marker.Cursor = marker.Enabled ? Cursors.Hand : Cursors.Default;
                marker.Click += new EventHandler(Marker_Click);
                pnlDay.Controls.Add(marker);
            }
            return pnlDay;
        }

        private void Marker_Click(object sender, EventArgs e)
        {
            try
            {
                DayMarker marker = (DayMarker)sender;
                using (FrmDisplayData form = CreateDisplayForm(marker.Day, marker.Kind))
                {
                    form.ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, "TimeLineControl.Marker_Click", string.Empty, ex);
            }
        }

        /// <summary>
        /// Marker of a day and kind of rows, showing their count.
        /// </summary>
        internal sealed class DayMarker : Label
        {
            internal DateTime Day { get; set; }

            internal DataKind Kind { get; set; }

            internal int Count { get; set; }
        }
    }
}
