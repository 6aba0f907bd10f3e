using System;
using ChartFX.WinForms;
using Automation.Common;
using TAReports;

namespace TAUserChartControl.ChartType
{
    /// <summary>
    /// Base of the chart generators: the settings they share, the report they chart and its saving.
    /// </summary>
    public abstract class TAChartType
    {
        protected Chart MyChart;
        protected string MyDataSource;
        protected DateTime ChartStartDate;
        protected DateTime ChartEndDate;
        protected reportOptionType MyReportOption;
        protected string[] MyFilesPath;
        protected string MyFolderPath;

        public string MyError { get; set; }
        public TAReport ReportData { get; set; }
        public string ReportFilePath { get; set; }
        public DateRange MyDateRange { get; set; }
        public bool ShowOnDashBoard { get; set; }

        public abstract Chart GenerateChart();

        public abstract bool Save();

        public abstract void Dispose();

        /// <summary>
        /// Writes the report to ReportFilePath with the dashboard flag.
        /// </summary>
        /// <returns>false with MyError when the report cannot be written.</returns>
        protected bool SaveReport(TAReport report)
        {
            try
            {
                report.Save(ReportFilePath, ShowOnDashBoard);
                return true;
            }
            catch (Exception ex)
            {
                MyError = ErrCode.UnexpectedError.ToString();
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, "TAChartType.SaveReport", ReportFilePath, ex);
                return false;
            }
        }
    }

    /// <summary>
    /// The bars of a bar chart.
    /// </summary>
    public enum BarChartSeries
    {
        Completed,
        Failed,
    }
}
