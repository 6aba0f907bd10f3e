/*
 * Charts a test report as a pie of passed against failed runs. The class constructor checks the
 * licence once for the type, and each instance constructor first makes the licence provider's
 * set-up run. An instance is made either from a data source with a report option and dates, in
 * which case GenerateChart builds the report, or from a report already built, which GenerateChart
 * uses as is. GenerateChart generates the report and fills a one-series pie from its Passed and
 * Failed tables; Save writes that same report through the base class.
 */
using System;
using System.ComponentModel;

using ChartFX.WinForms;
using Automation.Common;
using TAReports;

namespace TAUserChartControl.ChartType
{
    /// <summary>
    /// Pie of the test runs: one slice for the passed runs, one for the failed runs.
    /// </summary>
    [LicenseProvider(typeof(Licensing.DecryptingLicenseProvider))]
    public class TAPieChart : TAChartType
    {
        /// <summary>
        /// Runs once per type, before the first instance; if the licence is refused, the exception
        /// here makes every later use of the type fail.
        /// </summary>
        static TAPieChart()
        {
            LicenseManager.Validate(typeof(TAPieChart));
        }

        public TAPieChart(string dataSource, reportOptionType ReportOption, DateTime startDate, DateTime endDate)
        {
            // Runs the licence provider's class constructor if it has not run yet; later calls do
            // nothing more.
            Bootstrap.Startup.Acknowledge();

            MyDataSource = dataSource;
            ChartStartDate = startDate;
            ChartEndDate = endDate;
            MyError = null;
            MyReportOption = ReportOption;

            // Null files and an empty folder mean no file or folder filter is passed to the
            // report.
            FilePaths = null;
            FolderPath = string.Empty;
        }

        public TAPieChart(TAReport MyReportData)
        {
            Bootstrap.Startup.Acknowledge();

            // The other settings keep their defaults, so GenerateChart skips building a report and
            // only generates this one.
            ReportData = MyReportData;
        }

        /// <summary>
        /// ReportData and ReportFilePath are kept, so Save still works and a later GenerateChart
        /// reuses the same report.
        /// </summary>
        public override void Dispose()
        {
            MyChart = null;
            MyDataSource = null;
            MyError = null;
            FilePaths = null;
            FolderPath = string.Empty;
        }

        //---Properties---
        public string[] FilePaths {
            get { return MyFilesPath; }
            set { MyFilesPath = value; }
        }

        public string FolderPath {
            get { return MyFolderPath; }
            set { MyFolderPath = value; }
        }

        public override Chart GenerateChart()
        {
            try
            {
                // A report passed to the constructor is used as is; otherwise a test report is
                // built from the data source, option and dates, as the bar chart builds one.
                if(ReportData == null) {
                    ReportData = new TATestReport(MyDataSource, MyReportOption, ChartStartDate, ChartEndDate);
                    ReportData.TA_ApplicaitonPath = Automation.Common.Routines.GetApplicationPath();
                    ReportData.ReportFilePath = ReportFilePath;
                    ReportData.DateOptionText = MyDateRange;

                    if(MyReportOption == reportOptionType.SpecificObjects && FilePaths != null) {
                        ReportData.SpecificFilesPath = FilePaths;
                    }
                    if(MyReportOption == reportOptionType.SpecificFolder && !string.IsNullOrEmpty(FolderPath)) {
                        ReportData.SpecificFolderPath = FolderPath;
                    }
                }

                // On a false result the error is plain text rather than an error code, and no
                // chart is made.
                if(!ReportData.Generate()) {
                    MyError = "Report not generated";
                    return null;
                }

                MyChart = new Chart();
                MyChart.Gallery = Gallery.Pie;
                MyChart.ToolBar.Visible = true;
                MyChart.LegendBox.Visible = true;
                MyChart.AllSeries.PointLabels.Visible = true;
                MyChart.Data.Series = 1;
                MyChart.Series[0].Text = "Runs";

                // One slice per outcome table, valued by its number of rows.
                RunStatus[] slices = { RunStatus.Passed, RunStatus.Failed };
                // Example: 7 Passed rows and 3 Failed rows give the points 7 and 3, labelled
                // "Passed" and "Failed".
                MyChart.Data.Points = slices.Length;
                for(var i = 0; i < slices.Length; i++) {
                    MyChart.Data[0, i] = ReportData.ReportOutputData[slices[i]].Rows.Count;
                    MyChart.AxisX.Labels.Add(slices[i].ToString());
                }
                return MyChart;
            }
            catch(Exception ex) {
                // Any exception, including a missing outcome table, gives this code and a null
                // chart.
                MyError = ErrCode.HRA0166.ToString();
                Automation.Common.Log.Write(Log.Modules.Unknown, Log.LogTypes.Exception, string.Empty, string.Empty, ex);
                return null;
            }
        }

        /// <summary>
        /// Saves the report to a specified file location
        /// </summary>
        /// <returns></returns>
        public override bool Save()
        {
            // If no report exists yet, the failure is caught in SaveReport, which then returns
            // false.
            return SaveReport(ReportData);
        }
    }
}
