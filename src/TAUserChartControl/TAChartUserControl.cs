/*
 * Builds ChartFX bar, pie and line charts and a timeline view from log files under the application
 * path, hosts them in a panel, and saves and reopens them as report files. CreateChart starts from
 * the control's own properties and dispatches on MyChartType to a private builder. Open reads a
 * report file through ReportManager, copies its settings into those same properties and calls the
 * matching builder. Builders leave the shown chart in defaultChartType and its generator in
 * Generatechart, or the timeline generator in chartTypeControl; Save, ExportChart and Print work
 * on these, so a create or open call has to run first. Errors are caught, logged and returned as
 * false, with text left in MyException.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Automation.Common;
using TA.CustomControls;
using System.Security.Permissions;
using ChartFX.WinForms;
using TAUserChartControl.ChartType;
using TAReports;
using TAUserChartControl.TimeLineCustomControl;
using System.Collections.Generic;

namespace TAUserChartControl
{
    /// <summary>
    /// This dll is used to generate different type of charts/reports in TestAutomation.
    /// </summary>
    [LicenseProvider(typeof(Licensing.DecryptingLicenseProvider))]
    public class TAChartUserControl : UserControl
    {
        #region Delegates
        /// <summary>
        /// Raised by chart_MouseClick. The sender is the ReportFilePath string, not this control.
        /// </summary>
        public event System.EventHandler ChartDB_Click;
        /// <summary>
        /// Raised by chart_MouseDoubleClick. The sender is the clicked point's Tag text, or null
        /// when the point has no tag.
        /// </summary>
        public event HitTestEventHandler PointPath;
        #endregion

        #region constant
        private const String SYSTEMLOG = @"\SystemLog.xml";
        private const String RRMSLOG = @"\ROIReportLog.xml";
        #endregion

        #region Variables

        #region privateVariables
        /// <summary>
        /// Chooses the builder in CreateChart and the branch in Save. The report-based builders
        /// overwrite it from an opened report.
        /// </summary>
        TAReports.ReportType myChartType;
        /// <summary>
        /// Passed to every generator. TALineChart's report builder forces it to all.
        /// </summary>
        TAReports.reportOptionType reportOption;
        DateTime chartEndDate;
        DateTime chartStartDate;
        private String dataSourceFile;
        private String reportFilePath;
        private String folderPath;
        private String applicaitonPath;
        /// <summary>
        /// Cleared at the start of CreateChart and Open. Holds the last error text, either a fixed
        /// message, a generator's MyError or the UnexpectedError code name.
        /// </summary>
        private String myException;
        private String toMailId;
        /// <summary>
        /// Read only by CreatePieChart(Report), which docks the legend at the bottom when this is
        /// true.
        /// </summary>
        private bool IsLegendBox;
        /// <summary>
        /// Copied into the generator's ShowOnDashBoard by Save, for the four non-timeline types
        /// only.
        /// </summary>
        private bool _IshowOnDashBoard;
        /// <summary>
        /// Set by CreateTimeLine. Open reads it as its result for the two timeline types, because
        /// TimeLineReport returns nothing.
        /// </summary>
        private bool IsTimeLineLoaded;
        /// <summary>
        /// Once set to true it stays true. ChartRegisterEvent uses it to attach the single-click
        /// handler only once.
        /// </summary>
        private bool isSingleClickLoaded;
        /// <summary>
        /// Handed to ReportManager.RunMode before Open reads the report.
        /// </summary>
        private bool _IsRunMode;
        String[] filePaths;
        /// <summary>
        /// Generator behind the last bar, line or pie chart. Every builder assigns it, even when
        /// generation fails, and Save calls its Save.
        /// </summary>
        TAChartType Generatechart;
        /// <summary>
        /// Status list that TimeLineSelectedFilter turns into strings for the timeline generator.
        /// It starts empty, and TimeLineReport replaces it from an opened report.
        /// </summary>
        List<TAReports.Status> TimeLineFilter;
        /// <summary>
        /// Variable to store user control's default chart type.
        /// </summary>
        private Chart defaultChartType;

        /// <summary>
        /// Variable to store the time line report generator.
        /// </summary>        
        private TAUserChartControl.ChartType.TATimeLineReport chartTypeControl;

        /// <summary>
        /// Starts as the raw value -1, set in the constructor. Builders hand it to generators as it
        /// is, and CreateTimeLine compares it with NoFilter and Current.
        /// </summary>
        TAReports.DateRange myTextDateRange;
        #endregion

        #region generatedCode
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Sole child of this control. The create builders put it back as the only child when the
        /// chart panel has a parent.
        /// </summary>
        private System.Windows.Forms.Panel tapMainLayout;
        /// <summary>
        /// Hosts the calendar for timelines. Bar and line paths in CreateChart hide it, and
        /// AddMyCalender shows it again.
        /// </summary>
        private System.Windows.Forms.Panel tapCalenderPanel;
        private TA.CustomControls.AALabel aaLabel1;
        private TA.CustomControls.AALabel aaLabel2;
        private TA.CustomControls.AALabel aaLabel3;
        private TA.CustomControls.AALabel aaLabel4;
        private System.Windows.Forms.PictureBox pbClose;
        private System.Windows.Forms.PictureBox pbDelete;
        private System.Windows.Forms.PictureBox pbCreate;
        private System.Windows.Forms.PictureBox pbRun;
        /// <summary>
        /// Run/Create/Modify/Delete legend strip. AddMyCalender places it under each timeline, and
        /// ClearRunTimeControls never disposes it.
        /// </summary>
        private System.Windows.Forms.Panel pnlMonth;
        /// <summary>
        /// Holds whatever is shown at run time. ClearRunTimeControls empties it before each new
        /// chart or timeline.
        /// </summary>
        private System.Windows.Forms.Panel tapChartPanel;
        /// <summary>
        /// Kept by ClearRunTimeControls. At run time the timeline generator's own MonthCalendar
        /// takes its place in tapCalenderPanel.
        /// </summary>
        private System.Windows.Forms.MonthCalendar taCalendar;
        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Validates the control's license.
        /// </summary>
        static TAChartUserControl()
        {
            // If no valid license is found, LicenseManager.Validate throws. Inside a static
            // constructor that surfaces as a TypeInitializationException, so no instance can be
            // created.
            LicenseManager.Validate(typeof(TAChartUserControl));
        }

        /// <summary>
        /// Constructor to initialize user controls for chart and time line.
        /// </summary>
        public TAChartUserControl()
        {
            // Set before InitializeComponent so the range holds a defined value from the start,
            // before any caller or report sets one.
            this.myTextDateRange = ((TAReports.DateRange)(-1));
            InitializeComponent();
            // Default data source. CreateChart overwrites it on every call according to the chart
            // type.
            this.dataSourceFile = Automation.Common.Routines.GetApplicationPath() + "\\SystemLog.xml";
            this.applicaitonPath = Automation.Common.Routines.GetApplicationPath();
            // Detaches the designer's pnlMonth and tapCalenderPanel from the chart panel without
            // disposing them. CreateTimeLine and AddMyCalender add them back when a timeline is
            // shown.
            this.tapChartPanel.Controls.Clear();
            // Empty filter, so TimeLineSelectedFilter yields an empty array until a report or
            // caller supplies statuses.
            this.TimeLineFilter = new List<TAReports.Status>();
        }

        #endregion

        #region Public Method

        #region public DataStorage
        /// <summary>
        /// Property to get/set chart's data source file(Excel/Access).
        /// </summary>
        public string DataSourceFile
        {
            // CreateChart replaces this value with InputStructure.xml or SystemLog.xml before use,
            // so a value set here only reaches the timeline builder through TimeLineReport or a
            // direct private call.
            get
            {
                return this.dataSourceFile;
            }
            set
            {
                this.dataSourceFile = value;
            }
        }

        /// <summary>
        /// Property to get/set report option type based on this generation data fetching will be different from other data source.
        /// </summary>
        public TAReports.reportOptionType ReportOption
        {
            // Tells the generators which data source selection to use. It is copied from an opened
            // report, and TALineChart's report builder forces it to all.
            get
            {
                return reportOption;
            }
            set
            {
                reportOption = value;
            }
        }

        /// <summary>
        /// Property to get/set To date for Date range o which report will be generated on.
        /// </summary>
        public DateTime ChartEndDate
        {
            // End of the date range handed to every generator's constructor or EndDate.
            get
            {
                return chartEndDate;
            }
            set
            {
                chartEndDate = value;
            }
        }

        /// <summary>
        /// Property to get/set From date for Date range o which report will be generated on.
        /// </summary>
        public DateTime ChartStartDate
        {
            // Start of the date range handed to every generator's constructor or StartDate.
            get
            {
                return chartStartDate;
            }
            set
            {
                chartStartDate = value;
            }
        }

        /// <summary>
        /// CreateChart and Save both branch on this value. Save also writes it into the generator's
        /// ReportData before saving.
        /// </summary>
        public TAReports.ReportType MyChartType
        {
            get
            {
                return myChartType;
            }
            set
            {
                myChartType = value;
            }
        }

        /// <summary>
        /// CreateTimeLine passes it on only when it is not empty. The bar and pie builders pass it
        /// on as it is.
        /// </summary>
        public String FolderPath
        {
            get
            {
                return folderPath;
            }
            set
            {
                folderPath = value;
            }
        }

        /// <summary>
        /// CreateTimeLine passes it on only when it is not null. The line-chart report builder sets
        /// it to null.
        /// </summary>
        public string[] FilePaths
        {
            get
            {
                return filePaths;
            }
            set
            {
                filePaths = value;
            }
        }

        /// <summary>
        /// The getter returns the live list, and the setter replaces the reference. A list changed
        /// after CreateTimeLine has no effect until the next timeline is built.
        /// </summary>
        public List<TAReports.Status> TimeLineFilterProperty
        {
            get
            {
                return TimeLineFilter;
            }
            set
            {
                TimeLineFilter = value;
            }
        }

        /// <summary>
        /// Peoperty to get the exception occured while generating Chart.
        /// </summary>
        public String MyException
        {
            // Callers read this after a false result. No method clears it on success except
            // CreateChart and Open, which clear it at the start.
            get
            {
                return myException;
            }
            set
            {
                myException = value;
            }
        }

        /// <summary>
        /// Property to get/set the report path 
        /// </summary>
        public String ReportFilePath
        {
            // Save refuses an empty value. Open passes it to ReportManager, and chart_MouseClick
            // sends it as the event sender.
            get
            {
                return reportFilePath;
            }
            set
            {
                reportFilePath = value;
            }
        }

        /// <summary>
        /// Property to get/set date filter range text
        /// </summary>
        /// <remarks>if it is no filter then send no filter else enum text</remarks>
        public TAReports.DateRange MyTextDateRange
        {
            // Also passed to chart generators as MyDateRange. Timelines enable their calendar only
            // for NoFilter or Current.
            get
            {
                return myTextDateRange;
            }
            set
            {
                myTextDateRange = value;
            }
        }

        /// <summary>
        /// Property to get/set toMailId Id .
        /// </summary>        
        public String ToMailId
        {
            // Filled from the report's Email when Open succeeds in reading a report.
            get
            {
                return toMailId;
            }
            set
            {
                toMailId = value;
            }
        }

        /// <summary>
        /// Peoperty to get/set show on dash board report flag
        /// </summary>
        public Boolean IshowOnDashBoard
        {
            // Applied only when Save runs for a bar, individual-result, line or pie chart.
            get
            {
                return _IshowOnDashBoard;
            }
            set
            {
                _IshowOnDashBoard = value;
            }
        }

        /// <summary>
        /// Property to set react legend box visibility
        /// </summary>
        public Boolean SetChartLegendBox
        {
            // Only CreatePieChart(Report), reached through Open, reads this flag.
            get
            {
                return IsLegendBox;
            }
            set
            {
                IsLegendBox = value;
            }
        }

        /// <summary>
        /// Property to get/set run mode
        /// </summary>
        public Boolean IsRunMode
        {
            // Sent to ReportManager.RunMode during Open.
            get
            {
                return _IsRunMode;
            }
            set
            {
                _IsRunMode = value;
            }
        }

        #endregion
        /// <summary>
        /// Method to generate chart.
        /// </summary>
        /// <returns>on success return true else return false.</returns>
        public Boolean CreateChart()
        {
            try
            {
                Boolean bFlag = false;
                // The data file is picked from the chart type on every call. For example,
                // TALineChart reads <app>\InputStructure.xml and every other type reads
                // <app>\SystemLog.xml. Any earlier DataSourceFile value is discarded.
                if (MyChartType == ReportType.TALineChart)
                    DataSourceFile = applicaitonPath + "\\InputStructure.xml";
                else
                    DataSourceFile = applicaitonPath + "\\SystemLog.xml";

                MyException = null;
                // A missing data file stops here with a type-specific message, before any builder
                // or panel change runs.
                if (File.Exists(DataSourceFile))
                {
                    // A ReportType not listed here leaves bFlag false and MyException null.
                    switch (MyChartType)
                    {
                        case TAReports.ReportType.TABarChart:
                            // Bar and individual-result analysis share one builder. The flag picks
                            // which ReportType the generator is constructed with.
                            bFlag = CreateBarChart(true);
                            // Bar and line charts hide the calendar panel. The pie branch leaves
                            // its visibility as it was, and timelines show it through
                            // AddMyCalender.
                            tapCalenderPanel.Visible = false;
                            break;
                        case TAReports.ReportType.TAIndividualResultAnalysis:
                            bFlag = CreateBarChart(false);
                            tapCalenderPanel.Visible = false;
                            break;
                        case TAReports.ReportType.TALineChart:
                            bFlag = CreateLineChart();
                            tapCalenderPanel.Visible = false;
                            break;
                        case TAReports.ReportType.TATimeLineReport:
                            // true builds the test timeline and false builds the workflow
                            // timeline, through TestTimeLine on the generator.
                            bFlag = CreateTimeLine(true);
                            break;
                        case TAReports.ReportType.TAWorkFlowTimelineReport:
                            bFlag = CreateTimeLine(false);
                            break;
                        case TAReports.ReportType.TAPieChart:
                            bFlag = CreatePieChart();
                            break;
                    }
                    return bFlag;
                }
                else
                {
                    if (MyChartType == ReportType.TALineChart)
                        MyException = "Input structure data file does not exist.";
                    else
                        MyException = "System log file does not exist.";
                    return false;
                }
            }
            catch (Exception ex)
            {
                // MyException receives the enum member name of UnexpectedError, not the exception
                // text. The details go only to the log.
                MyException = ErrCode.UnexpectedError.ToString();
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, Resource.TAChartUser107, string.Empty, ex);
                return false;
            }
        }

        /// <summary>
        /// Export Chart to nominated format
        /// </summary>
        /// <param name="SupportedFileFormat"></param>
        /// <param name="ImagePath"></param>
        /// <returns></returns>
        public Boolean ExportChart(ChartFX.WinForms.FileFormat SupportedFileFormat, string ImagePath)
        {
            try
            {
                // Only the bar, line and pie builders assign defaultChartType. Open sets it to
                // null for timelines, so exporting after opening a timeline gives this message.
                if (defaultChartType == null)
                {
                    MyException = "Exception: Cannot export without report generated.";
                    return false;
                }
                else
                {
                    // ChartFX writes the chart to ImagePath in the requested format. An I/O
                    // failure lands in the catch and returns false.
                    defaultChartType.Export(SupportedFileFormat, ImagePath);
                    return true;
                }
            }
            catch (Exception ex)
            {
                MyException = ErrCode.UnexpectedError.ToString();
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, Resource.TAChartUser134, string.Empty, ex);
                return false;
            }
        }

        /// <summary>
        /// Print Chart
        /// </summary>
        public void Print()
        {
            try
            {
                // With no chart shown, the call does nothing and sets no error.
                if (this.defaultChartType != null)
                {
                    defaultChartType.Printer.PrintDialog(true);
                }
            }
            catch (Exception ex)
            {
                MyException = ErrCode.UnexpectedError.ToString();
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, Resource.TAChartUser160, string.Empty, ex);
            }
        }

        /// <summary>
        /// Method to save the report.
        /// </summary>
        /// <returns>return the true on success ,else false.</returns>
        public Boolean Save()
        {
            try
            {
                Boolean bFlag = false;
                // An empty path returns false with a message, and no generator is touched.
                if (!string.IsNullOrEmpty(ReportFilePath))
                {
                    // Stamps the current type into the generator's report data before any branch
                    // runs, so the saved file carries MyChartType.
                    if (Generatechart != null)
                        Generatechart.ReportData.ReportType = MyChartType;
                    // The four chart types repeat the same three steps on Generatechart. The
                    // timeline types use chartTypeControl and its FilePath instead. A null
                    // generator, or any other type, leaves bFlag false with no message.
                    switch (MyChartType)
                    {
                        case TAReports.ReportType.TABarChart:
                            if (Generatechart != null)
                            {
                                Generatechart.ShowOnDashBoard = IshowOnDashBoard;
                                Generatechart.ReportFilePath = ReportFilePath;
                                bFlag = Generatechart.Save();
                            }
                            break;
                        case TAReports.ReportType.TAIndividualResultAnalysis:
                            if (Generatechart != null)
                            {
                                Generatechart.ShowOnDashBoard = IshowOnDashBoard;
                                Generatechart.ReportFilePath = ReportFilePath;
                                bFlag = Generatechart.Save();
                            }
                            break;
                        case TAReports.ReportType.TALineChart:
                            if (Generatechart != null)
                            {
                                Generatechart.ShowOnDashBoard = IshowOnDashBoard;
                                Generatechart.ReportFilePath = ReportFilePath;
                                bFlag = Generatechart.Save();
                            }
                            break;
                        case TAReports.ReportType.TAPieChart:
                            if (Generatechart != null)
                            {
                                Generatechart.ShowOnDashBoard = IshowOnDashBoard;
                                Generatechart.ReportFilePath = ReportFilePath;
                                bFlag = Generatechart.Save();
                            }
                            break;
                        case TAReports.ReportType.TATimeLineReport:
                            if (chartTypeControl != null)
                            {
                                // The timeline generator is told the current timeline kind before
                                // saving, so one generator instance can write either kind.
                                chartTypeControl.TimeLineReportType = MyChartType;
                                chartTypeControl.FilePath = ReportFilePath;
                                bFlag = chartTypeControl.Save();
                            }
                            break;
                        case TAReports.ReportType.TAWorkFlowTimelineReport:
                            if (chartTypeControl != null)
                            {
                                chartTypeControl.TimeLineReportType = MyChartType;
                                chartTypeControl.FilePath = ReportFilePath;
                                bFlag = chartTypeControl.Save();
                            }
                            break;
                    }
                }
                else
                {
                    MyException = "Report file path is empty";
                }
                return bFlag;
            }
            catch (Exception ex)
            {
                MyException = ErrCode.UnexpectedError.ToString();
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, "Save exception", string.Empty, ex);
                return false;
            }
        }

        /// <summary>
        /// Method to open the report.
        /// </summary>
        /// <returns>on success return true else false</returns>
        public Boolean Open()
        {
            try
            {
                MyException = null;
                Boolean bFlag = false;
                // ReportManager reads the file at ReportFilePath. ApplicationPath and RunMode are
                // set before OpenReport, which reads them.
                TAReports.ReportManager report = new TAReports.ReportManager(ReportFilePath);
                report.ApplicationPath = applicaitonPath;
                report.RunMode = _IsRunMode;
                TAReports.TAReport myReport = report.OpenReport();
                // Clears the tint that CreateTimeLine puts on the main panel, so an opened chart
                // shows on the default background.
                tapMainLayout.BackColor = Color.Empty;
                if (myReport != null)
                {
                    ToMailId = report.Email;
                    // The chart builders copy the report's settings into this control's properties
                    // and return a chart or null. The timeline path builds straight into the panel
                    // and reports its result through IsTimeLineLoaded.
                    switch (myReport.ReportType)
                    {
                        case TAReports.ReportType.TABarChart:
                            defaultChartType = CreateBarChart(myReport);
                            break;
                        case TAReports.ReportType.TAIndividualResultAnalysis:
                            defaultChartType = CreateBarChart(myReport);
                            break;
                        case TAReports.ReportType.TATimeLineReport:

                            // Clearing the chart keeps ExportChart, Print and the block below from
                            // acting on a chart that no longer matches the opened report.
                            defaultChartType = null;
                            TimeLineReport(myReport);
                            bFlag = IsTimeLineLoaded;
                            break;
                        case TAReports.ReportType.TAWorkFlowTimelineReport:
                            defaultChartType = null;
                            TimeLineReport(myReport);
                            bFlag = IsTimeLineLoaded;
                            break;
                        case TAReports.ReportType.TALineChart:
                            defaultChartType = CreateLineChart(myReport);
                            break;
                        case TAReports.ReportType.TAPieChart:
                            defaultChartType = CreatePieChart(myReport);
                            break;
                    }
                    // Only a built chart is wired up, docked and swapped into the panel. A null
                    // from a builder leaves bFlag false, with the builder's error in MyException.
                    if (defaultChartType != null)
                    {
                        ChartRegisterEvent();
                        defaultChartType.Dock = DockStyle.Fill;
                        // Disposes the previous run-time contents of the panel before the new
                        // chart is added.
                        ClearRunTimeControls(tapChartPanel);
                        tapChartPanel.Controls.Add(defaultChartType);
                        bFlag = true;
                    }
                }
                else
                {
                    // OpenReport gave no report. The manager's own error text is passed on, and
                    // the manager is disposed before returning.
                    MyException = report.MyError;
                    report.Dispose();
                    return bFlag;
                }
                report.Dispose();
                return bFlag;
            }
            catch (Exception ex)
            {
                MyException = ErrCode.UnexpectedError.ToString();
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, "Open function", string.Empty, ex);
                return false;
            }
        }

        /// <summary>
        /// check report type for time line
        /// </summary>
        /// <param name="OpenReportFilePath">Report File path</param>
        /// <param name="rpttype">Report Type</param>
        /// <returns>Type</returns>
        public Boolean IsTimeLineReport(string OpenReportFilePath, out TAReports.ReportType rpttype)
        {
            // ReportType.N is the out value for every false result.
            rpttype = ReportType.N;
            try
            {
                // An empty path returns false without creating a ReportManager.
                if (!string.IsNullOrEmpty(OpenReportFilePath))
                {
                    TAReports.ReportManager report = new TAReports.ReportManager(OpenReportFilePath);
                    report.ApplicationPath = applicaitonPath;
                    TAReports.TAReport myReport = report.OpenReport();

                    // A null report, from a file that cannot be opened, gives false.
                    if (myReport?.ReportType == ReportType.TATimeLineReport || myReport?.ReportType == ReportType.TAWorkFlowTimelineReport)
                    {
                        // The out value carries which of the two timeline kinds was found. Both
                        // the manager and the report are disposed before returning.
                        rpttype = myReport.ReportType;
                        report.Dispose();
                        myReport.Dispose();
                        return true;
                    }
                    else
                    {
                        report.Dispose();
                        myReport?.Dispose();
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex1)
            {
                // Any failure while opening the file is logged and returns false. rpttype stays N.
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, "", string.Empty, ex1);
                return false;
            }
        }
        #endregion

        #region Private Methods


        /// <summary>
        /// Open Bar chart
        /// </summary>
        /// <param name="Report"></param>
        /// <returns></returns>
        private Chart CreateBarChart(TAReports.TAReport Report)
        {
            try
            {
                // Stored as Generatechart before generation, so Save can use this generator right
                // after Open.
                TAUserChartControl.ChartType.TABarChart barChart = new TAUserChartControl.ChartType.TABarChart(Report);
                Generatechart = barChart;
                barChart.PointUniqueColum = Resource.UNIQUEROWNAME;
                barChart.PointColumName = Resource.COLUMNAME;
                // Copies the report's settings into the control's properties, so that later Save
                // and property reads match the opened report.
                ChartStartDate = Report.ReportStartDate;
                ChartEndDate = Report.ReportEndDate;
                FilePaths = Report.SpecificFilesPath;
                FolderPath = Report.SpecificFolderPath;
                MyTextDateRange = Report.DateOptionText;
                DataSourceFile = applicaitonPath + Resource.SYSTEMLOG;
                ReportOption = Report.reportOption;
                MyChartType = Report.ReportType;
                // Bug In release mode folder path does not call in c#.So assigning again in TAReports.
                Report.TA_ApplicaitonPath = applicaitonPath;
                // A null chart means the generator failed. Its MyError becomes the control's
                // error, and Open then shows nothing new.
                Chart chart = barChart.GenerateChart();
                if (chart == null)
                {
                    MyException = barChart.MyError;
                }
                return chart;
            }
            catch (Exception ex)
            {
                MyException = ErrCode.UnexpectedError.ToString();
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, Resource.TAChartUser313, string.Empty, ex);
                return null;
            }
        }
        /// <summary>
        /// Open line chart
        /// </summary>
        /// <param name="Report"></param>
        /// <returns></returns>
        private Chart CreateLineChart(TAReports.TAReport Report)
        {
            try
            {
                TAUserChartControl.ChartType.TALineChart lineChart = new TAUserChartControl.ChartType.TALineChart(Report);
                Generatechart = lineChart;
                ChartStartDate = Report.ReportStartDate;
                ChartEndDate = Report.ReportEndDate;
                // Line charts read only the input-structure file, so the specific file and folder
                // selections are cleared.
                FilePaths = null;
                FolderPath = null;
                MyTextDateRange = Report.DateOptionText;
                DataSourceFile = applicaitonPath + Resource.INPUTSTRUCTURE;
                // The option is forced to all whatever the report stored, and the type is fixed to
                // TALineChart.
                ReportOption = TAReports.reportOptionType.all;

                MyChartType = TAReports.ReportType.TALineChart;
                // Bug In release mode folder path does not call in c#.So assigning again in TAReports.
                Report.TA_ApplicaitonPath = applicaitonPath;
                // A null chart passes the generator's MyError up to MyException, and the null is
                // returned to Open.
                Chart chart = lineChart.GenerateChart();
                if (chart == null)
                {
                    MyException = lineChart.MyError;
                }
                return chart;
            }
            catch (Exception ex)
            {
                MyException = ErrCode.UnexpectedError.ToString();
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, Resource.TAChartUser365, string.Empty, ex);
                return null;
            }
        }


        /// <summary>
        /// Create Pie Chart
        /// </summary>
        /// <param name="Report"></param>
        Chart CreatePieChart(TAReports.TAReport Report)
        {
            try
            {
                TAUserChartControl.ChartType.TAPieChart Pie = new TAUserChartControl.ChartType.TAPieChart(Report);
                Generatechart = Pie;
                ChartStartDate = Report.ReportStartDate;
                ChartEndDate = Report.ReportEndDate;
                FilePaths = Report.SpecificFilesPath;
                // For defaultlocation, the report itself is pointed at the Results folder and
                // FolderPath keeps its old value. For example, an application path of C:\App gives
                // C:\App\Results. Other options copy the report's folder into FolderPath.
                if (Report.reportOption == TAReports.reportOptionType.defaultlocation)
                    Report.SpecificFolderPath = applicaitonPath + @"\Results";
                else
                    FolderPath = Report.SpecificFolderPath;

                MyTextDateRange = Report.DateOptionText;
                DataSourceFile = applicaitonPath + "\\SystemLog.xml";
                ReportOption = Report.reportOption;
                MyChartType = TAReports.ReportType.TAPieChart;
                // Bug In release mode folder path does not call in c#.So assigning again in TAReports.
                Report.TA_ApplicaitonPath = applicaitonPath;
                Chart chart = Pie.GenerateChart();
                if (chart == null)
                {
                    MyException = Pie.MyError;
                }
                // The legend is docked at the bottom only when the caller asked for it and a chart
                // was built.
                if (SetChartLegendBox == true && chart != null)
                    chart.LegendBox.Dock = DockArea.Bottom;

                return chart;
            }
            catch (Exception ex)
            {
                MyException = ErrCode.UnexpectedError.ToString();
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, Resource.TAChartUser473, string.Empty, ex);
                return null;
            }
        }

        /// <summary>
        /// Open timeline function.
        /// </summary>
        /// <param name="Report"></param>
        private void TimeLineReport(TAReports.TAReport Report)
        {
            // Cleared first, so a failure below does not leave an earlier timeline's true value.
            IsTimeLineLoaded = false;
            try
            {
                // Copies the report's settings into the properties that CreateTimeLine reads, so
                // these must be set before it runs.
                ChartStartDate = Report.ReportStartDate;
                ChartEndDate = Report.ReportEndDate;
                FilePaths = Report.SpecificFilesPath;
                FolderPath = Report.SpecificFolderPath;
                MyTextDateRange = Report.DateOptionText;

                DataSourceFile = applicaitonPath + Resource.SYSTEMLOG;

                ReportOption = Report.reportOption;
                MyChartType = Report.ReportType;

                // The cast matches the report type. Open calls this only for the two timeline
                // types, and any other report would throw InvalidCastException into the catch.
                if (Report.ReportType == TAReports.ReportType.TATimeLineReport)
                {
                    // The report's integer filter becomes the status list before CreateTimeLine
                    // runs, because CreateTimeLine reads it through TimeLineSelectedFilter. The
                    // bool result is not used here; IsTimeLineLoaded carries the outcome.
                    TimeLineFilterProperty = TimeLineStatusType(((TATestTimelineReport)Report).FilterProperty);
                    CreateTimeLine(true);
                }
                else
                {
                    TimeLineFilterProperty = TimeLineStatusType(((TAWorkFlowTimelneReport)Report).FilterProperty);
                    CreateTimeLine(false);
                }
            }
            catch (Exception ex)
            {
                MyException = ErrCode.UnexpectedError.ToString();
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, Resource.TAChartUser539, string.Empty, ex);
            }
        }

        /// <summary>
        /// Method to get timeline property on the basis of integer
        /// </summary>
        /// <param name="PropertyFilter"></param>
        /// <returns></returns>
        private List<TAReports.Status> TimeLineStatusType(List<int> PropertyFilter)
        {
            try
            {
                // This local list shadows the field of the same name. The field changes only when
                // the caller assigns the result.
                List<TAReports.Status> TimeLineFilter = new List<TAReports.Status>();
                // Codes map as 1 Pass, 2 Fail, 3 Warn and 4 Done. Other values are dropped and
                // duplicates are kept; for example, [2, 4, 9, 2] gives [Fail, Done, Fail]. A null
                // list throws in the loop, and the catch returns null.
                foreach (int val in PropertyFilter)
                {
                    if (val == 1)
                    {
                        TimeLineFilter.Add(TAReports.Status.Pass);
                    }
                    else if (val == 2)
                    {
                        TimeLineFilter.Add(TAReports.Status.Fail);
                    }
                    else if (val == 3)
                    {
                        TimeLineFilter.Add(TAReports.Status.Warn);
                    }
                    else if (val == 4)
                    {
                        TimeLineFilter.Add(TAReports.Status.Done);
                    }
                }
                return TimeLineFilter;
            }
            catch (Exception ex)
            {
                MyException = ErrCode.UnexpectedError.ToString();
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, Resource.TAChartUser576, string.Empty, ex);
                return null;
            }
        }

        /// <summary>
        /// Method to register events onchart
        /// </summary>
        private void ChartRegisterEvent()
        {
            try
            {
                // The isSingleClickLoaded flag is set once and never cleared, so chart_MouseClick
                // is attached, to the Click of its first child control where UnregisterChartEvent
                // takes it off, only on the first chart this control ever shows.
                // chart_MouseDoubleClick is attached to every chart passed through here.
                if (this.isSingleClickLoaded == false)
                {
                    // Controls[0] assumes the chart has at least one child control. An empty
                    // collection throws here, and the catch records the error.
                    defaultChartType.Controls[0].Click += new System.EventHandler(chart_MouseClick);
                    this.isSingleClickLoaded = true;
                }
                // Each new chart gets exactly one double-click handler. CreateLineChart() does not
                // call this method, so a line chart built through CreateChart has no click
                // handlers.
                defaultChartType.MouseDoubleClick += new HitTestEventHandler(chart_MouseDoubleClick);
            }
            catch (Exception ex)
            {
                MyException = ErrCode.UnexpectedError.ToString();
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, Resource.TAChartUser282, string.Empty, ex);
            }
        }

        /// <summary>
        /// Removes both handlers from the chart currently shown. Removing a delegate that was never
        /// added, or was already removed, leaves the invocation list unchanged.
        /// </summary>
        public void UnregisterChartEvent()
        {
            try
            {
                if (this.defaultChartType != null)
                {
                    // A new delegate for the same method and target compares equal to the one
                    // added, so -= removes the attached handler.
                    this.defaultChartType.Controls[0].Click -= new System.EventHandler(chart_MouseClick);
                    this.defaultChartType.MouseDoubleClick -= new HitTestEventHandler(chart_MouseDoubleClick);
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, Resource.TAChartUser301, string.Empty, ex);
            }
        }
        private void chart_MouseClick(object sender, EventArgs e)
        {
            // Without subscribers, nothing happens. Subscribers receive the report path as sender
            // and no event data.
            if (this.ChartDB_Click != null)
            {
                this.ChartDB_Click(this.ReportFilePath, EventArgs.Empty);
            }
        }

        private void chart_MouseDoubleClick(object sender, HitTestEventArgs e)
        {
            // Without PointPath subscribers, a double-click is ignored, including the RTF check.
            if (this.PointPath != null)
            {
                // e.Point indexes the chart's points, and the point's Tag text is treated as a
                // file path.
                if (defaultChartType.Points[e.Point].Tag != null && !string.IsNullOrEmpty(defaultChartType.Points[e.Point].Tag.ToString()))
                {
                    // The extension is lowercased before the comparison. For example, C:\r\a.RTF
                    // passes as .rtf, while a.txt shows the message box and the event is not
                    // raised.
                    if (!Path.GetExtension(defaultChartType.Points[e.Point].Tag.ToString()).ToLower().Equals(".rtf"))
                    {
                        MessageBox.Show("Selected file is not valid for using \"" + Automation.Common.EnvironmentVariables.EXT_TASKFILE + "\" extension\r\nDownLoaded file is not in RTF format", Routines.GetProductTitle(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        this.PointPath(defaultChartType.Points[e.Point].Tag.ToString(), null);
                    }
                }
                else
                {
                    // A point without a tag still raises the event, with a null path, so
                    // subscribers can tell that nothing is attached to it.
                    this.PointPath(null, null);
                }
            }
        }

        /// <summary>
        /// Function to open Bar chart(System log,result).
        /// </summary>
        /// <param name="barChart"></param>
        /// <returns></returns>
        private Boolean CreateBarChart(Boolean IsbarChart)
        {
            try
            {
                // Clears the timeline tint before the chart is shown.
                tapMainLayout.BackColor = Color.Empty;

                TAUserChartControl.ChartType.TABarChart barChart = null;
                // IsbarChart picks the ReportType given to the generator. Everything else about
                // the two bar variants is shared.
                if (IsbarChart)
                {
                    barChart = new TAUserChartControl.ChartType.TABarChart(DataSourceFile, ReportOption, ChartStartDate, ChartEndDate, ReportType.TABarChart);
                }
                else
                {
                    barChart = new TAUserChartControl.ChartType.TABarChart(DataSourceFile, ReportOption, ChartStartDate, ChartEndDate, ReportType.TAIndividualResultAnalysis);
                }
                // The generator reads point values and unique row keys from these resource-named
                // columns.
                barChart.PointColumName = Resource.COLUMNAME;
                barChart.PointUniqueColum = Resource.UNIQUEROWNAME;
                barChart.MyDateRange = MyTextDateRange;
                barChart.FolderPath = FolderPath;
                barChart.FilePaths = FilePaths;
                defaultChartType = barChart.GenerateChart();
                if (defaultChartType != null)
                {
                    ChartRegisterEvent();
                    defaultChartType.Dock = DockStyle.Fill;
                    // tapChartPanel keeps tapMainLayout as its parent from the designer. Clearing
                    // and re-adding leaves tapMainLayout as this control's only child, which drops
                    // anything else placed directly on the control.
                    if (tapChartPanel.Parent != null)
                    {
                        this.Controls.Clear();
                        this.Controls.Add(tapMainLayout);
                    }
                    // The previous chart, timeline or calendar in the panel is disposed before the
                    // new chart is added. The designer panels are only detached.
                    ClearRunTimeControls(tapChartPanel);
                    tapChartPanel.Controls.Add(defaultChartType);
                    // Generatechart is assigned on both outcomes, so after a failure Save works on
                    // the generator that failed.
                    Generatechart = barChart;
                    return true;
                }
                else
                {
                    MyException = barChart.MyError;
                    // On failure the old chart is still cleared, which leaves the panel empty with
                    // defaultChartType null.
                    ClearRunTimeControls(tapChartPanel);
                    Generatechart = barChart;
                    return false;
                }
            }
            catch (Exception ex)
            {
                MyException = ErrCode.UnexpectedError.ToString();
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, Resource.TAChartUser622, string.Empty, ex);
                return false;
            }
        }

        /// <summary>
        /// Function to open line chart(Endurance).
        /// </summary>
        /// <returns></returns>
        private Boolean CreateLineChart()
        {
            try
            {
                // This repeats CreateChart's file check with its own message, which keeps the
                // method sound if it is called directly.
                if (!File.Exists(DataSourceFile))
                {
                    MyException = "Input Structure file not exist";
                    return false;
                }
                tapMainLayout.BackColor = Color.Empty;

                // Line charts take no report option, folder or file list; only the data file, the
                // dates and the date range reach the generator.
                TAUserChartControl.ChartType.TALineChart lineChart = new TAUserChartControl.ChartType.TALineChart(DataSourceFile, ChartStartDate, ChartEndDate);
                lineChart.MyDateRange = MyTextDateRange;
                defaultChartType = lineChart.GenerateChart();
                if (defaultChartType != null)
                {
                    if (tapChartPanel.Parent != null)
                    {
                        this.Controls.Clear();
                        this.Controls.Add(tapMainLayout);
                    }
                    // Docking and panel replacement happen only on success. The failure branch
                    // still empties the panel.
                    defaultChartType.Dock = DockStyle.Fill;
                    ClearRunTimeControls(tapChartPanel);
                    tapChartPanel.Controls.Add(defaultChartType);
                }
                else
                {
                    MyException = lineChart.MyError;
                    ClearRunTimeControls(tapChartPanel);
                    Generatechart = lineChart;
                    return false;
                }
                Generatechart = lineChart;
                return true;
            }
            catch (Exception ex)
            {
                MyException = ErrCode.UnexpectedError.ToString();
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, Resource.TAChartUser695, string.Empty, ex);
                return false;
            }
        }


        /// <summary>
        /// Fucnion to create timeline report
        /// </summary>
        /// <param name="Test"></param>
        /// <returns></returns>
        private Boolean CreateTimeLine(Boolean Test)
        {
            try
            {
                // Each call creates a new generator and replaces chartTypeControl, so Save always
                // uses the most recent timeline.
                chartTypeControl = new TAUserChartControl.ChartType.TATimeLineReport(DataSourceFile);
                chartTypeControl.MyApplicaitonPath = applicaitonPath;
                // The strings come from TimeLineFilter, which must be set before this call. An
                // empty list gives an empty array.
                chartTypeControl.SetPropertyFilter = TimeLineSelectedFilter();
                chartTypeControl.MyDateRange = MyTextDateRange;
                chartTypeControl.ReportOption = ReportOption;
                chartTypeControl.StartDate = ChartStartDate;
                chartTypeControl.EndDate = ChartEndDate;
                // File paths and folder are passed on only when present, so the generator keeps
                // its own defaults for missing ones.
                if (FilePaths != null)
                {
                    chartTypeControl.MultipalFilePath = FilePaths;
                }
                if (!string.IsNullOrEmpty(FolderPath))
                {
                    chartTypeControl.SingleFolder = FolderPath;
                }
                if (Test)
                {
                    chartTypeControl.TestTimeLine = true;
                }
                else
                {
                    chartTypeControl.TestTimeLine = false;
                }
                TimeLineControl MyTimeLine = chartTypeControl.GenerateTimeLine();
                // The tint is applied before the result is checked, so it stays on even when
                // generation fails.
                tapMainLayout.BackColor = Color.FromArgb(234, 208, 152);
                if (MyTimeLine == null)
                {
                    MyException = chartTypeControl.MyException;
                    ClearRunTimeControls(tapChartPanel);
                    IsTimeLineLoaded = false;
                    return false;
                }
                else
                {
                    // The generator's calendar is usable only when there is no date filter or the
                    // filter is Current. Any other range disables it.
                    if (chartTypeControl.MyDateRange == DateRange.NoFilter || chartTypeControl.MyDateRange == (DateRange.Current))
                    {
                        chartTypeControl.MyCalender.Enabled = true;
                    }
                    else
                    {
                        chartTypeControl.MyCalender.Enabled = false;
                    }
                    // Earlier run-time contents are disposed while the designer's calendar panel
                    // and legend are kept. They are then re-added, with the calendar panel before
                    // the timeline, so it has the lower index and is drawn in front of it.
                    ClearRunTimeControls(tapChartPanel);
                    tapChartPanel.Controls.Add(tapCalenderPanel);
                    tapChartPanel.Controls.Add(MyTimeLine);
                    // Places the generator's calendar and the legend strip for the timeline just
                    // added. This must run after the timeline is in the panel, because it uses the
                    // timeline's size.
                    AddMyCalender(MyTimeLine, chartTypeControl.MyCalender);
                    IsTimeLineLoaded = true;
                }
                return true;
            }
            catch (Exception ex)
            {
                MyException = ErrCode.UnexpectedError.ToString();
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, Resource.TAChartUser892, string.Empty, ex);
                return false;
            }
        }

        /// <summary>
        /// It will fetch me all filter property selected by user in halywork dll variables.
        /// </summary>
        /// <returns></returns>
        private String[] TimeLineSelectedFilter()
        {
            try
            {
                // The array is sized from the list. For example, [Pass, Warn] gives ["Pass",
                // "Warn"], built from the enum member names. A null list throws on Count, and the
                // catch returns null.
                String[] TimeLineFilterProperties = new String[TimeLineFilter.Count];
                int iCounter = 0;
                foreach (TAReports.Status filter in TimeLineFilter)
                {
                    TimeLineFilterProperties[iCounter] = filter.ToString();
                    iCounter = iCounter + 1;
                }
                return TimeLineFilterProperties;
            }
            catch (Exception ex)
            {
                MyException = ErrCode.UnexpectedError.ToString();
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, Resource.TAChartUser939, string.Empty, ex);
                return null;
            }
        }

        /// <summary>
        /// This function add a calender button on time line reort.
        /// </summary>
        private void AddMyCalender(TimeLineControl MyTimeLine, System.Windows.Forms.MonthCalendar CalType)
        {
            try
            {
                // Bar and line charts built through CreateChart hide this panel, so every timeline
                // has to show it again.
                tapCalenderPanel.Visible = true;

                // Empties the calendar panel, disposing any calendar from an earlier timeline
                // while keeping taCalendar. The generator's calendar is then docked to fill the
                // panel.
                ClearRunTimeControls(tapCalenderPanel);
                tapCalenderPanel.Controls.Add(CalType);
                CalType.Dock = DockStyle.Fill;
                // The legend icons are assigned at run time; the designer leaves these picture
                // boxes without images.
                pbRun.Image = Resource.run;
                pbCreate.Image = Resource.create;
                pbDelete.Image = Resource.modify;
                pbClose.Image = Resource.Delete;
                // Right-aligns the legend with the timeline and sets it 10 pixels below. For
                // example, a timeline 766 wide with bottom 500 and a legend 373 wide gives the
                // location (393, 510).
                int iX = MyTimeLine.Width - pnlMonth.Width;
                pnlMonth.Location = new Point(iX, MyTimeLine.Bottom + 10);
                // The legend is added after the timeline, so it sits behind controls with lower
                // indexes where they overlap.
                tapChartPanel.Controls.Add(pnlMonth);
            }
            catch (Exception ex)
            {
                MyException = ErrCode.UnexpectedError.ToString();
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, Resource.TAChartUser976, string.Empty, ex);
            }
        }

        /// <summary>
        /// Function to create pie chart from system log.
        /// </summary>
        /// <returns></returns>
        private Boolean CreatePieChart()
        {
            try
            {
                tapMainLayout.BackColor = Color.Empty;
                // The pie generator receives data file, option and dates through its constructor,
                // and folder, files and range through properties before GenerateChart.
                TAUserChartControl.ChartType.TAPieChart Pie = new TAUserChartControl.ChartType.TAPieChart(DataSourceFile, ReportOption, ChartStartDate, ChartEndDate);
                Pie.FolderPath = FolderPath;
                Pie.FilePaths = FilePaths;
                Pie.MyDateRange = MyTextDateRange;
                defaultChartType = Pie.GenerateChart();
                if (defaultChartType != null)
                {
                    // Same restore of tapMainLayout as the bar builder, done before the chart is
                    // wired up and added.
                    if (tapChartPanel.Parent != null)
                    {
                        this.Controls.Clear();
                        this.Controls.Add(tapMainLayout);
                    }
                    ChartRegisterEvent();
                    defaultChartType.Dock = DockStyle.Fill;
                    ClearRunTimeControls(tapChartPanel);
                    tapChartPanel.Controls.Add(defaultChartType);
                    Generatechart = Pie;
                    return true;
                }
                else
                {
                    // On failure the generator is kept for Save and the panel is emptied, with
                    // defaultChartType left null.
                    MyException = Pie.MyError;
                    ClearRunTimeControls(tapChartPanel);
                    Generatechart = Pie;
                    return false;
                }
            }
            catch (Exception ex)
            {
                MyException = ErrCode.UnexpectedError.ToString();
                Log.Write(Log.Modules.Libraries, Log.LogTypes.error, Resource.TAChartUser1022, string.Empty, ex);
                return false;
            }
        }

        /// <summary>
        /// Empties the panel, disposing the charts, timelines and calendars that were added to it
        /// at run time; the designer's calendar panel, calendar and month legend are kept.
        /// </summary>
        private void ClearRunTimeControls(Control panel)
        {
            // The loop walks backwards because RemoveAt shifts later controls down. A forward
            // index would skip every other control.
            for (int i = panel.Controls.Count - 1; i >= 0; i--)
            {
                Control old = panel.Controls[i];
                panel.Controls.RemoveAt(i);
                // The designer's calendar panel, legend and calendar are only detached, because
                // later timelines re-add them. Anything else is disposed here.
                if (old != tapCalenderPanel && old != pnlMonth && old != taCalendar)
                {
                    old.Dispose();
                }
            }
        }
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            // Only components is disposed here. base.Dispose then disposes the child controls
            // still attached, while charts removed earlier were already disposed by
            // ClearRunTimeControls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Generated Code

        /// <summary>
        /// Builds the fixed layout: tapMainLayout fills the control with 2-pixel padding and holds
        /// tapChartPanel, which holds the pnlMonth legend strip (four picture boxes with Run,
        /// Create, Modify and Delete labels) and tapCalenderPanel with taCalendar docked inside.
        /// Layout is suspended during setup and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.tapMainLayout = new System.Windows.Forms.Panel();
            this.tapChartPanel = new System.Windows.Forms.Panel();
            this.pnlMonth = new System.Windows.Forms.Panel();
            this.aaLabel1 = new TA.CustomControls.AALabel();
            this.aaLabel2 = new TA.CustomControls.AALabel();
            this.aaLabel3 = new TA.CustomControls.AALabel();
            this.aaLabel4 = new TA.CustomControls.AALabel();
            this.pbClose = new System.Windows.Forms.PictureBox();
            this.pbDelete = new System.Windows.Forms.PictureBox();
            this.pbCreate = new System.Windows.Forms.PictureBox();
            this.pbRun = new System.Windows.Forms.PictureBox();
            this.tapCalenderPanel = new System.Windows.Forms.Panel();
            this.taCalendar = new System.Windows.Forms.MonthCalendar();

            this.tapMainLayout.SuspendLayout();
            this.tapChartPanel.SuspendLayout();
            this.pnlMonth.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDelete)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbCreate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRun)).BeginInit();
            this.tapCalenderPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tapMainLayout
            // 
            this.tapMainLayout.Controls.Add(this.tapChartPanel);
            this.tapMainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tapMainLayout.Location = new System.Drawing.Point(0, 0);
            this.tapMainLayout.Name = "tapMainLayout";
            this.tapMainLayout.Padding = new System.Windows.Forms.Padding(2);
            this.tapMainLayout.Size = new System.Drawing.Size(770, 589);
            this.tapMainLayout.TabIndex = 0;
            // 
            // tapChartPanel
            // 
            this.tapChartPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(230)))));
            this.tapChartPanel.Controls.Add(this.pnlMonth);
            this.tapChartPanel.Controls.Add(this.tapCalenderPanel);
            this.tapChartPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tapChartPanel.Location = new System.Drawing.Point(2, 2);
            this.tapChartPanel.Name = "tapChartPanel";
            this.tapChartPanel.Size = new System.Drawing.Size(766, 585);
            this.tapChartPanel.TabIndex = 2;
            // 
            // pnlMonth
            // 
            this.pnlMonth.Controls.Add(this.aaLabel1);
            this.pnlMonth.Controls.Add(this.aaLabel2);
            this.pnlMonth.Controls.Add(this.aaLabel3);
            this.pnlMonth.Controls.Add(this.aaLabel4);
            this.pnlMonth.Controls.Add(this.pbClose);
            this.pnlMonth.Controls.Add(this.pbDelete);
            this.pnlMonth.Controls.Add(this.pbCreate);
            this.pnlMonth.Controls.Add(this.pbRun);
            this.pnlMonth.Location = new System.Drawing.Point(199, 284);
            this.pnlMonth.Name = "pnlMonth";
            this.pnlMonth.Size = new System.Drawing.Size(373, 23);
            this.pnlMonth.TabIndex = 42;
            // 
            // aaLabel1
            // 
            this.aaLabel1.AutoSize = true;
            this.aaLabel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(230)))));
            this.aaLabel1.DoNotChangeFont = false;
            this.aaLabel1.Font = new System.Drawing.Font("Verdana", 8F);
            this.aaLabel1.ForeColor = System.Drawing.Color.Black;
            this.aaLabel1.Location = new System.Drawing.Point(325, 5);
            this.aaLabel1.Name = "aaLabel1";
            this.aaLabel1.Size = new System.Drawing.Size(43, 14);
            this.aaLabel1.TabIndex = 46;
            this.aaLabel1.Text = "Delete";
            // 
            // aaLabel2
            // 
            this.aaLabel2.AutoSize = true;
            this.aaLabel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(230)))));
            this.aaLabel2.DoNotChangeFont = false;
            this.aaLabel2.Font = new System.Drawing.Font("Verdana", 8F);
            this.aaLabel2.ForeColor = System.Drawing.Color.Black;
            this.aaLabel2.Location = new System.Drawing.Point(254, 5);
            this.aaLabel2.Name = "aaLabel2";
            this.aaLabel2.Size = new System.Drawing.Size(47, 14);
            this.aaLabel2.TabIndex = 45;
            this.aaLabel2.Text = "Modify";
            // 
            // aaLabel3
            // 
            this.aaLabel3.AutoSize = true;
            this.aaLabel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(230)))));
            this.aaLabel3.DoNotChangeFont = false;
            this.aaLabel3.Font = new System.Drawing.Font("Verdana", 8F);
            this.aaLabel3.ForeColor = System.Drawing.Color.Black;
            this.aaLabel3.Location = new System.Drawing.Point(182, 5);
            this.aaLabel3.Name = "aaLabel3";
            this.aaLabel3.Size = new System.Drawing.Size(45, 14);
            this.aaLabel3.TabIndex = 44;
            this.aaLabel3.Text = "Create";
            // 
            // aaLabel4
            // 
            this.aaLabel4.AutoSize = true;
            this.aaLabel4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(230)))));
            this.aaLabel4.DoNotChangeFont = false;
            this.aaLabel4.Font = new System.Drawing.Font("Verdana", 8F);
            this.aaLabel4.ForeColor = System.Drawing.Color.Black;
            this.aaLabel4.Location = new System.Drawing.Point(127, 5);
            this.aaLabel4.Name = "aaLabel4";
            this.aaLabel4.Size = new System.Drawing.Size(26, 14);
            this.aaLabel4.TabIndex = 43;
            this.aaLabel4.Text = "Run";
            // 
            // pbClose
            // 
            this.pbClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbClose.Location = new System.Drawing.Point(307, 4);
            this.pbClose.Name = "pbClose";
            this.pbClose.Size = new System.Drawing.Size(15, 15);
            this.pbClose.TabIndex = 3;
            this.pbClose.TabStop = false;
            // 
            // pbDelete
            // 
            this.pbDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbDelete.Location = new System.Drawing.Point(233, 4);
            this.pbDelete.Name = "pbDelete";
            this.pbDelete.Size = new System.Drawing.Size(15, 15);
            this.pbDelete.TabIndex = 2;
            this.pbDelete.TabStop = false;
            // 
            // pbCreate
            // 
            this.pbCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbCreate.Location = new System.Drawing.Point(163, 4);
            this.pbCreate.Name = "pbCreate";
            this.pbCreate.Size = new System.Drawing.Size(15, 15);
            this.pbCreate.TabIndex = 1;
            this.pbCreate.TabStop = false;
            // 
            // pbRun
            // 
            this.pbRun.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbRun.Location = new System.Drawing.Point(107, 4);
            this.pbRun.Name = "pbRun";
            this.pbRun.Size = new System.Drawing.Size(15, 15);
            this.pbRun.TabIndex = 0;
            this.pbRun.TabStop = false;
            // 
            // tapCalenderPanel
            // 
            this.tapCalenderPanel.Controls.Add(this.taCalendar);
            this.tapCalenderPanel.Location = new System.Drawing.Point(506, 40);
            this.tapCalenderPanel.Name = "tapCalenderPanel";
            this.tapCalenderPanel.Size = new System.Drawing.Size(231, 166);
            this.tapCalenderPanel.TabIndex = 1;
            // 
            // taCalendar
            // 
            this.taCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.taCalendar.Location = new System.Drawing.Point(0, 0);
            this.taCalendar.Name = "taCalendar";
            this.taCalendar.TabIndex = 0;
            // 
            // TAChartUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tapMainLayout);
            this.Name = "TAChartUserControl";
            this.Size = new System.Drawing.Size(770, 589);

            this.tapMainLayout.ResumeLayout(false);
            this.tapChartPanel.ResumeLayout(false);
            this.pnlMonth.ResumeLayout(false);
            this.pnlMonth.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDelete)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbCreate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRun)).EndInit();
            this.tapCalenderPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

    }
}
