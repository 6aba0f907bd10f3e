/*
 * Builds a ChartFX bar chart that counts, for each report item, the rows in a Completed series and
 * a Failed series. GenerateChart drives every step. If no TAReport was supplied,
 * ConfigureReportAttributes builds a test or workflow report from the data source, dates and
 * report option. A new Chart is then styled, and InitializeChartData runs the report and maps each
 * series to a DataTable. AddPoints makes one X-axis point per distinct PointUniqueColum value, and
 * PopulateChartData counts matching rows per series and point. PointKeys links the last two steps,
 * and both column-name properties must be set before GenerateChart runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Linq;
using ChartFX.WinForms.Adornments;
using System.Drawing.Drawing2D;
using System.Drawing;

using ChartFX.WinForms;
using Automation.Common;
using TAReports;

namespace TAUserChartControl.ChartType
{
    [LicenseProvider(typeof(Licensing.DecryptingLicenseProvider))]
    public class TABarChart : TAChartType
    {
        /// <summary>
        /// Its rows define the X-axis points. InitializeChartData replaces it on each run, and the
        /// TAReport constructor leaves it null until then.
        /// </summary>
        private DataTable ChartDataTable;

        /// <summary>
        /// Maps each series to the table whose rows are counted for it. Its Count sets the chart's
        /// series count, and PopulateChartData assigns series indices in the order the keys are
        /// enumerated.
        /// </summary>
        private Dictionary<BarChartSeries, DataTable> m_ChartSeries;

        /// <summary>
        /// Holds the unique-column values in point order, so entry j is the key of chart point j.
        /// AddPoints fills it and PopulateChartData reads it.
        /// </summary>
        private List<string> PointKeys;

        private ReportType myChartType;
        //---Bar Chart Attributes--
        private string m_PointColumName;
        /// <summary>
        /// This column is used both to de-duplicate points and, inside a DataTable.Select filter,
        /// to match rows. It is inserted into the expression unquoted, so it must be a name the
        /// expression syntax accepts.
        /// </summary>
        private string m_PointUniqueColum;

        /// <summary>
        /// Holds the largest single count written by PopulateChartData and sets the Y-axis maximum.
        /// Only Dispose and the finalizer set it back (to -1); InitializeChartData does not clear
        /// it.
        /// </summary>
        private int _maxValue;

        /// <summary>
        /// Runs once per type before first use. If LicenseManager.Validate throws, the type fails
        /// to initialize and no instance can be created.
        /// </summary>
        static TABarChart()
        {
            LicenseManager.Validate(Type.GetTypeFromHandle(ChartTypeHandles.LicenseTypeHolder.ResolveTypeHandle(33554448)));
        }

        /// <summary>
        /// This constructor leaves ReportData unset, so GenerateChart builds the report itself from
        /// these values through ConfigureReportAttributes.
        /// </summary>
        public TABarChart(string dataSource, reportOptionType ReportOption, DateTime startDate, DateTime endDate,
            ReportType chartType)
        {
            Bootstrap.Startup.Acknowledge();

            MyDataSource = dataSource;
            ChartStartDate = startDate;
            ChartEndDate = endDate;
            MyError = null;
            MyReportOption = ReportOption;

            myChartType = chartType;

            //---Initializing the report attributes---.
            FilePaths = null;
            FolderPath = string.Empty;

            PointKeys = new List<string>();

            m_ChartSeries = new Dictionary<BarChartSeries, DataTable>();

            ChartDataTable = new DataTable();
        }

        /// <summary>
        /// This constructor uses a report that already exists, so GenerateChart skips
        /// ConfigureReportAttributes. ChartDataTable stays null here until InitializeChartData
        /// assigns it.
        /// </summary>
        public TABarChart(TAReport MyReportData)
        {
            Bootstrap.Startup.Acknowledge();

            ReportData = MyReportData;

            PointKeys = new List<string>();

            m_ChartSeries = new Dictionary<BarChartSeries, DataTable>();
        }

        /// <summary>
        /// Only drops references, with the same assignments as Dispose.
        /// </summary>
        ~TABarChart()
        {
            MyChart = null;
            MyDataSource = null;
            MyError = null;
            _maxValue = -1;
            FilePaths = null;
            FolderPath = string.Empty;

            PointKeys = null;

            m_ChartSeries = null;

            ChartDataTable = null;
        }

        /// <summary>
        /// After this, PointKeys and m_ChartSeries are null. A later GenerateChart then fails
        /// inside InitializeChartData's catch and returns null.
        /// </summary>
        public override void Dispose()
        {
            MyChart = null;
            MyDataSource = null;
            MyError = null;
            _maxValue = -1;
            FilePaths = null;
            FolderPath = string.Empty;

            PointKeys = null;

            m_ChartSeries = null;

            ChartDataTable = null;
        }

        //---Properties---
        public ReportType ChartType {
            get { return myChartType; }
            set { myChartType = value; }
        }

        public reportOptionType ReportOption {
            get { return MyReportOption; }
            set { MyReportOption = value; }
        }

        public string[] FilePaths {
            get { return MyFilesPath; }
            set { MyFilesPath = value; }
        }

        public string FolderPath {
            get { return MyFolderPath; }
            set { MyFolderPath = value; }
        }

        public string PointColumName {
            get { return m_PointColumName; }
            set { m_PointColumName = value; }
        }

        public string PointUniqueColum {
            get { return m_PointUniqueColum; }
            set { m_PointUniqueColum = value; }
        }

        public Dictionary<BarChartSeries, DataTable> ChartSeries {
            get { return m_ChartSeries; }
            set { m_ChartSeries = value; }
        }

        public override Chart GenerateChart()
        {
            try
            {
                // A report built here can still leave ReportData null. That happens when ChartType
                // matches no case, when the ShouldRunCode gate is false, or when construction
                // throws.
                if(ReportData == null) {
                    //---Initialize the report attributes---
                    ConfigureReportAttributes();
                }

                // When ReportData is still null, the method falls through to set the error code
                // and return null.
                if(ReportData != null) {
                    //---Initializes the chart attributes.---
                    MyChart = new Chart();

                    //---Initialize the chart attributes.---
                    ConfigureChartAttributes();

                    //---Retreives the chart data---
                    if(InitializeChartData(ReportData)) {
                        // After a successful InitializeChartData this is 2, one series each for
                        // Completed and Failed.
                        MyChart.Data.Series = m_ChartSeries.Count;

                        AddPoints();

                        // Without a point column AddPoints also returns false, so the chart is
                        // returned with no points and no values.
                        if(!string.IsNullOrEmpty(m_PointColumName)) {
                            PopulateChartData();
                        }

                        return MyChart;
                    }
                    // Initialization failed, so the new chart is disposed and null is returned.
                    // MyChart still refers to the disposed chart.
                    MyChart.Dispose();
                    return null;
                }
                MyError = ErrCode.HRA0166.ToString();
                return null;
            }
            catch(Exception ex) {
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
            // Delegates to the base class with the current report, which is null if GenerateChart
            // never built one.
            return SaveReport(ReportData);
        }

        /// <summary>
        /// Retreives the report data
        /// </summary>
        /// <param name="report"></param>
        /// <returns></returns>
        private bool InitializeChartData(TAReport report)
        {
            // Exceptions, including a missing RunStatus entry in ReportOutputData, are logged and
            // turn into false with the error code set.
            try {
                if (report != null) {
                    // A second GenerateChart starts from no series and no point keys.
                    m_ChartSeries.Clear();
                    PointKeys.Clear();

                    // Runs the report. On false only the message is set, and control reaches the
                    // final return false.
                    bool reportGenerated = report.Generate();

                    if(!reportGenerated) {
                        MyError = "Report not generated";
                    }
                    else if(report.ReportOutputData.Count != 0) {
                        // The X-axis points come from the Completed output table. The Completed
                        // series counts rows of the Passed table and the Failed series counts rows
                        // of the Failed table.
                        ChartDataTable = report.ReportOutputData[RunStatus.Completed];

                        m_ChartSeries.Add(BarChartSeries.Completed, report.ReportOutputData[RunStatus.Passed]);
                        m_ChartSeries.Add(BarChartSeries.Failed, report.ReportOutputData[RunStatus.Failed]);

                        return true;
                    }
                    else {
                        // With no output at all, both series share one empty table. AddPoints then
                        // adds a single blank point and PopulateChartData writes 0 for it.
                        ChartDataTable = new DataTable();
                        m_ChartSeries.Add(BarChartSeries.Completed, ChartDataTable);
                        m_ChartSeries.Add(BarChartSeries.Failed, ChartDataTable);

                        return true;
                    }
                }
                return false;
            }
            catch(Exception ex) {
                MyError = ErrCode.HRA0166.ToString();
                Automation.Common.Log.Write(Log.Modules.Unknown, Log.LogTypes.Exception, string.Empty, string.Empty, ex);
                return false;
            }
        }

        /// <summary>
        /// Retreives the report data
        /// </summary>
        private void ConfigureReportAttributes()
        {
            try {
                // Report types other than these two leave ReportData null, and GenerateChart then
                // sets the error code.
                switch(ChartType) {
                    case ReportType.TestReport:
                            PopulateAttributes(ReportOption, true);
                        break;
                    case ReportType.WorkFlowReport:
                            PopulateAttributes(ReportOption, false);
                        break;
                }
            }
            catch(Exception ex) {
                MyError = ErrCode.HRA0166.ToString();
                Automation.Common.Log.Write(Log.Modules.Unknown, Log.LogTypes.Exception, string.Empty, string.Empty, ex);
            }
        }

        /// <summary>
        /// Initializes the report attributes
        /// </summary>
        /// <param name="ReportOption"></param>
        /// <param name="testGroup"></param>
        private void PopulateAttributes(reportOptionType ReportOption, bool testGroup)
        {
            // When this gate returns false nothing is built and ReportData stays null.
            if (Localization.Messages.ShouldRunCode(60))
            {
                try {

                    if(testGroup) {
                        ReportData = new TATestReport(MyDataSource, ReportOption, ChartStartDate, ChartEndDate);
                    }
                    else {
                        ReportData = new TAWorkFlowReport(MyDataSource, ReportOption, ChartStartDate, ChartEndDate);
                    }

                    ReportData.TA_ApplicaitonPath = Automation.Common.Routines.GetApplicationPath();
                    // ReportFilePath and MyDateRange come from the base class and are copied
                    // unchanged.
                    ReportData.ReportFilePath = ReportFilePath;
                    ReportData.DateOptionText = MyDateRange;

                    switch (ReportOption)
                    {
                        // Only the selection that matches the option is passed on. FilePaths is
                        // used only for SpecificObjects, and FolderPath only for SpecificFolder
                        // when it is not empty.
                        case reportOptionType.SpecificObjects:
                            if (FilePaths != null) {
                                ReportData.SpecificFilesPath = FilePaths;
                            }
                            break;
                        case reportOptionType.SpecificFolder:

                            if (!string.IsNullOrEmpty(FolderPath))
                            {
                                ReportData.SpecificFolderPath = FolderPath;
                            }
                            break;
                        case reportOptionType.AllObjects:
                            break;
                    }
                }
                catch(Exception ex) {
                    MyError = ErrCode.HRA0166.ToString();
                    Automation.Common.Log.Write(Log.Modules.Unknown, Log.LogTypes.Exception, string.Empty, string.Empty, ex);
                }
            }
        }

        /// <summary>
        /// Checks if any values were passed for subject values.
        /// </summary>
        /// <returns></returns>
        private bool AreCriteriasProvided()
        {
            // Returns true only when a data source string is present; it does not check dates or
            // paths.
            if(string.IsNullOrEmpty(MyDataSource)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Initializes chart attributes
        /// </summary>
        private void ConfigureChartAttributes()
        {
            // Styling runs only when the gate passes and a chart exists. Otherwise the chart keeps
            // the library defaults.
            if (Localization.Messages.ShouldRunCode(64) && MyChart != null)
            {
                MyChart.Gallery = Gallery.Bar;

                //Hide context menu
                MyChart.ContextMenus = false;

                MyChart.AxisX.KeyLabels.Clear();
                MyChart.AxisX.Labels.Clear();

                // The toolbar is emptied and then rebuilt with exactly five commands in slots 0 to
                // 4, in the order inserted below.
                MyChart.ToolBar.Clear();

                //Plot area color
                MyChart.PlotAreaColor = Color.White;

                //Remove all major grid lines on X-Axis
                MyChart.AxisX.Grids.Major.Visible = false;
                //Remove minor grid lines on Y-Axis
                MyChart.AxisY.Grids.Minor.Visible = false;

                MyChart.AxisX.Grids.Minor.Style = DashStyle.Custom;

                ToolBarItem tbItemDesignChart = new ToolBarItem(CommandId.EditorDialog);
                ToolBarItem tbItemCon = new ToolBarItem(CommandId.ChartWizard);
                ToolBarItem tbItemExport = new ToolBarItem(CommandId.Export);
                ToolBarItem tbItemPrint = new ToolBarItem(CommandId.Print);
                ToolBarItem tbItemPrintPreview = new ToolBarItem(CommandId.PrintPreview);

                MyChart.ToolBar.Insert(0, tbItemDesignChart);
                MyChart.ToolBar.Insert(1, tbItemCon);
                MyChart.ToolBar.Insert(2, tbItemExport);
                MyChart.ToolBar.Insert(3, tbItemPrint);
                MyChart.ToolBar.Insert(4, tbItemPrintPreview);
                MyChart.ToolBar.Visible = true;
                MyChart.AxisX.AutoScroll = true;
                MyChart.DataGrid.Visible = false;
                MyChart.AxisX.Grids.Major.Style = DashStyle.DashDot;
                MyChart.AllSeries.BarShape = BarShape.Rectangle;

                //Disable 3D.
                MyChart.View3D.Enabled = false;
                MyChart.AllowChanges = (AllowChanges)4094;
                //Fore color of the serie1
                MyChart.Series[0].Color = Color.FromArgb(204, 255, 0);
                MyChart.Series[1].Color = Color.FromArgb(255, 220, 100);
                MyChart.Series[0].Border.Color = Color.FromArgb(102, 153, 0);
                MyChart.Series[1].Border.Color = Color.FromArgb(102, 153, 0);
                MyChart.AllSeries.Border.Effect = BorderEffect.None;

                MyChart.LegendBox.Visible = true;
                MyChart.LegendBox.Dock = DockArea.Bottom;
                MyChart.LegendBox.Border = DockBorder.None;
                MyChart.LegendBox.CustomItems.Clear();

                // These two items are added and styled, but the Clear call at the end of the block
                // removes both again.
                var item1 = new CustomLegendItem();
                item1.Text = "Completed";
                var item2 = new CustomLegendItem();
                item2.Text = "Failed";

                MyChart.LegendBox.CustomItems.Add(item1);
                MyChart.LegendBox.CustomItems.Add(item2);

                MyChart.LegendBox.CustomItems[0].Color = Color.FromArgb(204, 255, 0);
                MyChart.LegendBox.CustomItems[1].Color = Color.FromArgb(255, 220, 100);

                MyChart.LegendBox.CustomItems[0].MarkerShape = MarkerShape.Box;
                MyChart.LegendBox.CustomItems[1].MarkerShape = MarkerShape.Box;

                MyChart.LegendBox.CustomItems[0].Border.Effect = BorderEffect.Emboss;
                MyChart.LegendBox.CustomItems[1].Border.Effect = BorderEffect.Emboss;

                MyChart.LegendBox.ContentLayout = ContentLayout.Near;

                var item = new LegendItemAttributes();
                // Hides the X axis's items in the legend.
                MyChart.LegendBox.ItemAttributes[MyChart.AxisX] = item;
                item.Visible = false;

                // Removes the two custom items added above.
                MyChart.LegendBox.CustomItems.Clear();

                //Set the background color for the chart.
                var bgColor = new GradientBackground(GradientType.VerticalCenter);
                bgColor.ColorFrom = Color.White;
                bgColor.ColorTo = Color.White;

                MyChart.Background = bgColor;
            }
        }

        /// <summary>
        /// Adds points to the chart.
        /// </summary>
        private bool AddPoints()
        {
            // Returns true whenever both column names are set, even if no rows were added. Any
            // exception is logged and returns false.
            try {
                bool hasRows = false;

                if(!string.IsNullOrEmpty(m_PointColumName) && !string.IsNullOrEmpty(m_PointUniqueColum)) {
                    // Counts only newly added points, so it always equals PointKeys.Count and is
                    // the index of the point being created.
                    var i = 0;

                    foreach(DataRow row in ChartDataTable.Rows) {
                        hasRows = true;

                        // Points are de-duplicated on the unique column. PointKeys keeps the
                        // key of each point in its chart index, and PopulateChartData matches rows
                        // against those keys.
                        if(!PointKeys.Contains(row[m_PointUniqueColum].ToString())) {
                            // Grows the chart by one point per new key. With 3 points already
                            // present, this makes 4 and index 3 is then tagged.
                            MyChart.Data.Points = MyChart.Points.Count + 1;

                            //---Set a tag with the id of the report row---
                            MyChart.Points[i].Tag = row[m_PointUniqueColum].ToString();

                            var pointText = row[m_PointColumName].ToString();

                            //---Remove the file extension---
                            pointText = pointText.Replace(EnvironmentVariables.EXT_TASKFILE, "");
                            pointText = pointText.Replace(EnvironmentVariables.EXT_TACAPTURE, "");

                            // Long names are shortened only on the key label; the full text goes
                            // to Labels. For example, "LongTaskName" (12 chars) becomes
                            // "LongT...", while an 8-char name is kept whole.
                            if(pointText.Length > 8) {
                                MyChart.AxisX.KeyLabels.Add(pointText.Substring(0,5)+"...");
                            }
                            else {

                                MyChart.AxisX.KeyLabels.Add(pointText);
                            }

                            //---Add a point to the chart axis---
                            MyChart.AxisX.Labels.Add(pointText);
                            PointKeys.Add(row[m_PointUniqueColum].ToString());
                            i++;
                        }
                    }

                    // With an empty point table the chart still gets one point. Its key is the
                    // empty string, so PopulateChartData counts rows whose unique column is empty.
                    if (!hasRows)
                    {
                        MyChart.Data.Points = 1;

                        MyChart.AxisX.KeyLabels.Add(string.Empty);
                        //---Add a point to the chart axis---
                        MyChart.AxisX.Labels.Add(string.Empty);
                        PointKeys.Add(string.Empty);
                    }
                    return true;
                }
                return false;
            }
            catch(Exception ex) {
                MyError = ErrCode.HRA0166.ToString();
                Automation.Common.Log.Write(Log.Modules.Unknown, Log.LogTypes.Exception, string.Empty, string.Empty, ex);
                return false;
            }
        }

        /// <summary>
        /// Populates the chart attributes
        /// </summary>
        private void PopulateChartData()
        {
            // When this gate is false, no values or axis limits are set.
            if (Localization.Messages.ShouldRunCode(68))
            {
                try {
                    var i = 0;

                    DataTable dataTable;

                    //---Add series to the chart---
                    foreach(BarChartSeries key in ChartSeries.Keys) {
                        // For series index i and point j, the cell gets the number of rows in that
                        // series' table whose unique column equals PointKeys[j].
                        for(var j = 0; j < PointKeys.Count; j++) {
                            dataTable = ChartSeries[key];

                            // A null table leaves that series' cells unwritten.
                            if(dataTable != null) {
                                if(dataTable.Rows.Count!=0) {
                                    // Single quotes are doubled for DataTable expression syntax.
                                    // For example, the key a'b becomes the filter Col = 'a''b'.
                                    var reportRecord = dataTable.Select(m_PointUniqueColum
                                    + " = '" + PointKeys[j].Replace("'", "''") + "'");

                                    MyChart.Data[i, j] = reportRecord.Count();

                                    if(_maxValue < reportRecord.Count()) {
                                        _maxValue = reportRecord.Count();
                                    }
                                }
                                else {
                                    MyChart.Data[i, j] = 0;
                                }
                            }
                        }
                        MyChart.Series[i].Text = key.ToString();
                        // Series indices go 0 for the first key and 1 for every later key. A third
                        // series would therefore overwrite index 1.
                        i = 1;
                    }

                    // Keeps at least 10 units above the largest count and rounds up to an even
                    // number. A count of 7 gives 17, so the axis max is 18; a count of 8 also
                    // gives 18.
                    var maxValue = _maxValue + 10;

                    if(maxValue % 2==0) {
                        MyChart.AxisY.Max = maxValue;
                    }
                    else {
                        MyChart.AxisY.Max = maxValue + 1;
                    }

                    MyChart.AxisY.Min = 0;
                    MyChart.AxisY.Step = 0;
                }
                catch(Exception ex) {
                    MyError = ErrCode.HRA0166.ToString();
                    Automation.Common.Log.Write(Log.Modules.Unknown, Log.LogTypes.Exception, string.Empty, string.Empty, ex);
                }
            }
        }
    }
}
