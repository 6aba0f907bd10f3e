using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using Automation.Common;
using TAReports;
using TAUserChartControl.TimeLineCustomControl;

namespace TAUserChartControl.ChartType
{
    /// <summary>
    /// Builds the timeline report of test files or of workflow files from the system log and
    /// hands back the TimeLineControl that shows it. The license is checked by the static
    /// constructor below.
    /// </summary>
    [LicenseProvider(typeof(Licensing.DecryptingLicenseProvider))]
    public class TATimeLineReport
    {

        private readonly string myDataSource;
        private readonly MonthCalendar myCalender;

        // The report built by the last GenerateTimeLine, which Save writes; and its control.
        private TATimelineReport myReport;
        private TimeLineControl myTimeLine;

        static TATimeLineReport()
        {
            // Runs once per type, before the first instance is created.
            LicenseManager.Validate(typeof(TATimeLineReport));
        }

        /// <summary>
        /// Timeline of the given system log; by default a test timeline of all files, with no
        /// date or status filter.
        /// </summary>
        public TATimeLineReport(string dataSourceFile)
        {
            // Each constructor makes this call before any field is set.
            Bootstrap.Startup.Acknowledge();

            myDataSource = dataSourceFile;
            MyApplicaitonPath = Routines.GetApplicationPath();
            SetPropertyFilter = new string[0];
            MyDateRange = DateRange.NoFilter;
            ReportOption = reportOptionType.AllObjects;
            StartDate = DateTime.Now.Date;
            EndDate = DateTime.Now.Date;
            TestTimeLine = true;

            // The calendar starts on today, so an unfiltered timeline first shows this month.
            myCalender = new MonthCalendar();
            myCalender.MaxSelectionCount = 1;
            myCalender.DateChanged += new DateRangeEventHandler(MyCalender_DateChanged);
        }

        #region Properties
        public string MyApplicaitonPath { get; set; }

        /// <summary>
        /// Status names (Pass, Fail, Warn, Done) of the runs shown; empty shows every run.
        /// </summary>
        public string[] SetPropertyFilter { get; set; }

        public DateRange MyDateRange { get; set; }

        public reportOptionType ReportOption { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public string[] MultipalFilePath { get; set; }

        public string SingleFolder { get; set; }

        /// <summary>
        /// True for the timeline of test files, false for that of workflow files.
        /// </summary>
        public bool TestTimeLine { get; set; }

        public string MyException { get; set; }

        /// <summary>
        /// Picks the month shown when there is no fixed date range (NoFilter or Current).
        /// </summary>
        public MonthCalendar MyCalender
        {
            get { return myCalender; }
        }

        /// <summary>
        /// Report type written by Save.
        /// </summary>
        public ReportType TimeLineReportType { get; set; }

        /// <summary>
        /// File Save writes the report to.
        /// </summary>
        public string FilePath { get; set; }
        #endregion

        /// <summary>
        /// Generates the report and returns the timeline of its rows; null with MyException set
        /// when it fails.
        /// </summary>
        public TimeLineControl GenerateTimeLine()
        {
            try
            {
                MyException = null;
                myTimeLine = null;
                myReport = CreateReport();
                if (!myReport.Generate())
                {
                    MyException = "Timeline report not generated";
                    return null;
                }
                DataTable logData = myReport.ReportOutputData[RunStatus.Completed];

                DateTime fromDate;
                DateTime toDate;
                if (FollowsCalender)
                {
                    fromDate = FirstOfMonth(myCalender.SelectionStart);
                    toDate = fromDate.AddMonths(1).AddDays(-1);
                }
                else
                {
                    fromDate = StartDate.Date;
                    toDate = EndDate.Date;
                }
                myTimeLine = new TimeLineControl(logData, fromDate, toDate);
                return myTimeLine;
            }
            catch (Exception ex)
            {
                MyException = ErrCode.UnexpectedError.ToString();
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, "TATimeLineReport.GenerateTimeLine", myDataSource, ex);
                return null;
            }
        }

        /// <summary>
        /// Writes the report, with its status filter and TimeLineReportType, to FilePath; false
        /// with MyException set when it fails.
        /// </summary>
        public bool Save()
        {
            try
            {
                MyException = null;
                myReport.ReportType = TimeLineReportType;
                myReport.Save(FilePath, false);
                return true;
            }
            catch (Exception ex)
            {
                MyException = "Timeline report not saved: " + ex.Message;
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, "TATimeLineReport.Save", FilePath, ex);
                return false;
            }
        }

        /// <summary>
        /// True when the period shown is the calendar's month rather than the report's range.
        /// </summary>
        private bool FollowsCalender
        {
            get { return MyDateRange == DateRange.NoFilter || MyDateRange == DateRange.Current; }
        }

        /// <summary>
        /// The test or workflow timeline report with the current settings.
        /// </summary>
        private TATimelineReport CreateReport()
        {
            TATimelineReport report;
            if (TestTimeLine)
            {
                report = new TATestTimelineReport(myDataSource, ReportOption, StartDate, EndDate);
            }
            else
            {
                report = new TAWorkFlowTimelneReport(myDataSource, ReportOption, StartDate, EndDate);
            }
            report.TA_ApplicaitonPath = MyApplicaitonPath;
            report.DateOptionText = MyDateRange;
            report.FilterProperty = StatusCodes(SetPropertyFilter);
            // File and folder filters are set only when present, leaving the report's defaults.
            if (MultipalFilePath != null)
            {
                report.SpecificFilesPath = MultipalFilePath;
            }
            if (!string.IsNullOrEmpty(SingleFolder))
            {
                report.SpecificFolderPath = SingleFolder;
            }
            return report;
        }

        /// <summary>
        /// Status names to the log's status codes: Pass 1, Fail 2, Warn 3, Done 4 (the inverse
        /// of TAChartUserControl.TimeLineStatusType). Unknown names are skipped.
        /// </summary>
        private static List<int> StatusCodes(string[] statusNames)
        {
            List<int> codes = new List<int>();
            foreach (string name in statusNames ?? new string[0])
            {
                Status status;
                if (!Enum.TryParse(name, true, out status))
                {
                    continue;
                }
                switch (status)
                {
                    case Status.Pass: codes.Add(1); break;
                    case Status.Fail: codes.Add(2); break;
                    case Status.Warn: codes.Add(3); break;
                    case Status.Done: codes.Add(4); break;
                }
            }
            return codes;
        }

        /// <summary>
        /// Shows the month picked on the calendar when the period follows it.
        /// </summary>
        private void MyCalender_DateChanged(object sender, DateRangeEventArgs e)
        {
            try
            {
                DateTime fromDate = FirstOfMonth(e.Start);
                if (myTimeLine != null && FollowsCalender && fromDate != myTimeLine.FromDate)
                {
                    myTimeLine.ShowPeriod(fromDate, fromDate.AddMonths(1).AddDays(-1));
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, "TATimeLineReport.MyCalender_DateChanged", string.Empty, ex);
            }
        }

        private static DateTime FirstOfMonth(DateTime day)
        {
            return new DateTime(day.Year, day.Month, 1);
        }
    }
}
