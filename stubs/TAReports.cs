// Stand-in for the TAReports report library of the host tool: it reads the application's data
// files (SystemLog.xml, InputStructure.xml), filters them by scope and date, and saves and opens
// report files.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Automation.Common;

namespace TAReports
{
    public enum ReportType
    {
        TABarChart,
        TAIndividualResultAnalysis,
        TALineChart,
        TAPieChart,
        TATimeLineReport,
        TAWorkFlowTimelineReport,
        N,
        TestReport = TABarChart,
        WorkFlowReport = TAIndividualResultAnalysis,
    }

    public enum reportOptionType { AllObjects, SpecificObjects, SpecificFolder, all, defaultlocation }

    /// <summary>
    /// Custom, the default, is the range from the start to the end date.
    /// </summary>
    public enum DateRange { Custom, Current, NoFilter }

    public enum Status { Pass, Fail, Warn, Done }

    public enum RunStatus { Completed, Passed, Failed, Excecuted }

    /// <summary>
    /// Base of every report: its settings, its output tables and its file.
    /// </summary>
    public class TAReport : IDisposable
    {
        public ReportType ReportType { get; set; }
        public reportOptionType reportOption { get; set; }
        public DateTime ReportStartDate { get; set; }
        public DateTime ReportEndDate { get; set; }
        public DateRange DateOptionText { get; set; }
        public string[] SpecificFilesPath { get; set; }
        public string SpecificFolderPath { get; set; }
        public string TA_ApplicaitonPath { get; set; }
        public string ReportFilePath { get; set; }
        public Dictionary<RunStatus, DataTable> ReportOutputData { get; private set; }
        protected string DataSource;

        protected TAReport(string dataSource, reportOptionType option, DateTime start, DateTime end)
        {
            DataSource = dataSource;
            reportOption = option;
            ReportStartDate = start;
            ReportEndDate = end;
            ReportOutputData = new Dictionary<RunStatus, DataTable>();
        }

        public virtual bool Generate()
        {
            return false;
        }

        public void Dispose()
        {
            ReportOutputData.Clear();
        }

        /// <summary>
        /// Writes the report's settings to filePath; IO errors reach the caller.
        /// </summary>
        public void Save(string filePath, bool showOnDashBoard)
        {
            XElement root = new XElement("Report",
                new XAttribute("Type", (int)ReportType),
                new XAttribute("Option", reportOption),
                new XAttribute("Start", ReportStartDate.ToString("s")),
                new XAttribute("End", ReportEndDate.ToString("s")),
                new XAttribute("DateRange", (int)DateOptionText),
                new XAttribute("Folder", SpecificFolderPath ?? ""),
                new XAttribute("ShowOnDashBoard", showOnDashBoard),
                (SpecificFilesPath ?? new string[0]).Select(f => new XElement("File", f)));
            TATimelineReport timeline = this as TATimelineReport;
            if (timeline != null)
                root.Add(timeline.FilterProperty.Select(f => new XElement("Filter", f)));
            root.Save(filePath);
            ReportFilePath = filePath;
        }

        /// <summary>
        /// The rows of SystemLog.xml of files with the given extension that are in scope and in
        /// the date range; Run rows only when keep accepts them.
        /// </summary>
        protected DataTable ReadLog(string extension, bool runsOnly, Func<DataRow, bool> keep)
        {
            DataTable table = new DataTable("Log");
            foreach (string column in new[] { "Time", "Action", "FileName", "FilePath", "Status", "ResultFile" })
                table.Columns.Add(column);
            foreach (XElement log in XDocument.Load(DataSource).Root.Elements("Log"))
            {
                DataRow row = table.NewRow();
                foreach (DataColumn column in table.Columns)
                    row[column] = (string)log.Attribute(column.ColumnName) ?? "";
                bool isRun = (string)row["Action"] == "Run";
                if (((string)row["FileName"]).EndsWith(extension, StringComparison.OrdinalIgnoreCase)
                    && (isRun || !runsOnly) && (!isRun || keep(row)) && InScope(row) && InRange(DateTime.Parse((string)row["Time"], CultureInfo.InvariantCulture)))
                    table.Rows.Add(row);
            }
            return table;
        }

        protected bool InRange(DateTime time)
        {
            return DateOptionText == DateRange.NoFilter || (time.Date >= ReportStartDate.Date && time.Date <= ReportEndDate.Date);
        }

        private bool InScope(DataRow row)
        {
            string filePath = (string)row["FilePath"];
            switch (reportOption)
            {
                case reportOptionType.SpecificObjects:
                    return SpecificFilesPath != null && SpecificFilesPath.Contains(filePath, StringComparer.OrdinalIgnoreCase);
                case reportOptionType.SpecificFolder:
                    return IsUnder(filePath, SpecificFolderPath) || IsUnder((string)row["ResultFile"], SpecificFolderPath);
                case reportOptionType.defaultlocation:
                    string folder = string.IsNullOrEmpty(SpecificFolderPath) ? TA_ApplicaitonPath + "\\Results" : SpecificFolderPath;
                    return IsUnder(filePath, folder) || IsUnder((string)row["ResultFile"], folder);
                default:
                    return true;
            }
        }

        private static bool IsUnder(string path, string folder)
        {
            if (string.IsNullOrEmpty(folder))
                return false;
            folder = folder.TrimEnd('\\', '/');
            return path.Length > folder.Length && path.StartsWith(folder, StringComparison.OrdinalIgnoreCase)
                && (path[folder.Length] == '\\' || path[folder.Length] == '/');
        }
    }

    /// <summary>
    /// Run rows of files with one extension: Completed all of them, Passed status 1, Failed 2.
    /// </summary>
    public abstract class TAResultReport : TAReport
    {
        private readonly string extension;

        protected TAResultReport(string dataSource, reportOptionType option, DateTime start, DateTime end, string extension)
            : base(dataSource, option, start, end)
        {
            this.extension = extension;
        }

        public override bool Generate()
        {
            try
            {
                DataTable completed = ReadLog(extension, true, row => true);
                ReportOutputData.Clear();
                ReportOutputData[RunStatus.Completed] = completed;
                ReportOutputData[RunStatus.Passed] = Rows(completed, "1");
                ReportOutputData[RunStatus.Failed] = Rows(completed, "2");
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, "TAReports.Generate", DataSource, ex);
                return false;
            }
        }

        private static DataTable Rows(DataTable table, string status)
        {
            DataTable result = table.Clone();
            foreach (DataRow row in table.Select("Status = '" + status + "'"))
                result.ImportRow(row);
            return result;
        }
    }

    public class TATestReport : TAResultReport
    {
        public TATestReport(string dataSource, reportOptionType option, DateTime start, DateTime end)
            : base(dataSource, option, start, end, EnvironmentVariables.EXT_TASKFILE)
        {
            ReportType = ReportType.TestReport;
        }
    }

    public class TAWorkFlowReport : TAResultReport
    {
        public TAWorkFlowReport(string dataSource, reportOptionType option, DateTime start, DateTime end)
            : base(dataSource, option, start, end, EnvironmentVariables.EXT_TACAPTURE)
        {
            ReportType = ReportType.WorkFlowReport;
        }
    }

    /// <summary>
    /// Runs per day from InputStructure.xml: Excecuted has a row per day in range (Day, Runs).
    /// </summary>
    public class TAROIReort : TAReport
    {
        public ErrCode MyException { get; set; }

        public TAROIReort(string dataSource)
            : this(dataSource, DateTime.Now.Date, DateTime.Now.Date)
        {
        }

        public TAROIReort(string dataSource, DateTime start, DateTime end)
            : base(dataSource, reportOptionType.all, start, end)
        {
            ReportType = ReportType.TALineChart;
        }

        public override bool Generate()
        {
            if (ReportStartDate.Date > ReportEndDate.Date)
            {
                MyException = ErrCode.ERR_ROI_DATE_CHECK;
                return false;
            }
            try
            {
                List<DateTime> days = XDocument.Load(DataSource).Root.Elements("Run")
                    .Select(run => DateTime.Parse((string)run.Attribute("Time"), CultureInfo.InvariantCulture).Date)
                    .Where(InRange).ToList();
                DataTable table = new DataTable("Excecuted");
                table.Columns.Add("Day", typeof(DateTime));
                table.Columns.Add("Runs", typeof(int));
                DateTime first = DateOptionText == DateRange.NoFilter ? days.DefaultIfEmpty(DateTime.MaxValue).Min() : ReportStartDate.Date;
                DateTime last = DateOptionText == DateRange.NoFilter ? days.DefaultIfEmpty(DateTime.MinValue).Max() : ReportEndDate.Date;
                for (DateTime day = first; day <= last; day = day.AddDays(1))
                    table.Rows.Add(day, days.Count(d => d == day));
                ReportOutputData.Clear();
                ReportOutputData[RunStatus.Excecuted] = table;
                return true;
            }
            catch (Exception ex)
            {
                MyException = ErrCode.ERR_ROI_GENERATE_CHART;
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, "TAReports.TAROIReort.Generate", DataSource, ex);
                return false;
            }
        }
    }

    /// <summary>
    /// Every log row (Run, Created, Modified, Deleted) of files with one extension; Run rows only
    /// when their status is in FilterProperty (all when it is empty). Completed holds them.
    /// </summary>
    public abstract class TATimelineReport : TAReport
    {
        private readonly string extension;
        private readonly string tableName;

        public List<int> FilterProperty { get; set; }

        protected TATimelineReport(string dataSource, reportOptionType option, DateTime start, DateTime end, string extension, string tableName)
            : base(dataSource, option, start, end)
        {
            this.extension = extension;
            this.tableName = tableName;
            FilterProperty = new List<int>();
        }

        public override bool Generate()
        {
            try
            {
                DataTable table = ReadLog(extension, false,
                    row => FilterProperty.Count == 0 || FilterProperty.Contains(Convert.ToInt32(row["Status"])));
                table.TableName = tableName;
                ReportOutputData.Clear();
                ReportOutputData[RunStatus.Completed] = table;
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, "TAReports.TATimelineReport.Generate", DataSource, ex);
                return false;
            }
        }
    }

    public class TATestTimelineReport : TATimelineReport
    {
        public TATestTimelineReport(string dataSource, reportOptionType option, DateTime start, DateTime end)
            : base(dataSource, option, start, end, EnvironmentVariables.EXT_TASKFILE, "Test")
        {
            ReportType = ReportType.TATimeLineReport;
        }
    }

    public class TAWorkFlowTimelneReport : TATimelineReport
    {
        public TAWorkFlowTimelneReport(string dataSource, reportOptionType option, DateTime start, DateTime end)
            : base(dataSource, option, start, end, EnvironmentVariables.EXT_TACAPTURE, "WorkFlow")
        {
            ReportType = ReportType.TAWorkFlowTimelineReport;
        }
    }

    /// <summary>
    /// Opens a saved report file into the report class of its type.
    /// </summary>
    public class ReportManager : IDisposable
    {
        private readonly string reportFile;

        public string ApplicationPath { get; set; }
        public bool RunMode { get; set; }
        public string Email { get; private set; }
        public string MyError { get; private set; }

        public ReportManager(string reportFile)
        {
            this.reportFile = reportFile;
        }

        /// <summary>
        /// The saved report, its data source being ApplicationPath plus SystemLog.xml
        /// (InputStructure.xml for the line chart); null with MyError when it can't be read.
        /// </summary>
        public TAReport OpenReport()
        {
            try
            {
                XElement root = XElement.Load(reportFile);
                ReportType type = (ReportType)(int)root.Attribute("Type");
                reportOptionType option = (reportOptionType)Enum.Parse(typeof(reportOptionType), (string)root.Attribute("Option"));
                DateTime start = DateTime.Parse((string)root.Attribute("Start"), CultureInfo.InvariantCulture);
                DateTime end = DateTime.Parse((string)root.Attribute("End"), CultureInfo.InvariantCulture);
                string systemLog = ApplicationPath + "\\SystemLog.xml";
                TAReport report;
                switch (type)
                {
                    case ReportType.TestReport:
                    case ReportType.TAPieChart:
                        report = new TATestReport(systemLog, option, start, end);
                        break;
                    case ReportType.WorkFlowReport:
                        report = new TAWorkFlowReport(systemLog, option, start, end);
                        break;
                    case ReportType.TALineChart:
                        report = new TAROIReort(ApplicationPath + "\\InputStructure.xml", start, end);
                        break;
                    case ReportType.TATimeLineReport:
                        report = new TATestTimelineReport(systemLog, option, start, end);
                        break;
                    case ReportType.TAWorkFlowTimelineReport:
                        report = new TAWorkFlowTimelneReport(systemLog, option, start, end);
                        break;
                    default:
                        MyError = "Unknown report type " + type;
                        return null;
                }
                report.ReportType = type;
                report.DateOptionText = (DateRange)(int)root.Attribute("DateRange");
                report.SpecificFolderPath = (string)root.Attribute("Folder");
                report.SpecificFilesPath = root.Elements("File").Select(f => f.Value).ToArray();
                report.TA_ApplicaitonPath = ApplicationPath;
                report.ReportFilePath = reportFile;
                TATimelineReport timeline = report as TATimelineReport;
                if (timeline != null)
                    timeline.FilterProperty = root.Elements("Filter").Select(f => (int)f).ToList();
                Email = (string)root.Attribute("Email");
                return report;
            }
            catch (Exception ex)
            {
                MyError = ex.Message;
                return null;
            }
        }

        public void Dispose()
        {
        }
    }
}
