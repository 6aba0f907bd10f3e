using System;
using TAReports;
using Automation.Common;

namespace TAUserChartControl.ChartType
{
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using ChartFX.WinForms;    
    
    /// <summary>
    /// Class TALineChart : Inherits (TAChartType), generates ROI chart
    /// </summary>
    [LicenseProvider(typeof(Licensing.DecryptingLicenseProvider))]
    public class TALineChart : TAChartType
    {
        /// <summary>
        /// Flag to check user has oped the report or its a regular chart
        /// </summary>
        private bool myNotInUsersFolderFlag;

        #region Constructor

        /// <summary>
        /// Set the TADataSourceFile path and Chart instance
        /// </summary>
        /// <param name="DataSourceFilePath"></param>
        public TALineChart(string DataSourceFilePath)
        {
            // Each constructor validates the licence per instance. A validation failure throws
            // before any report object is created.
            LicenseManager.Validate(typeof(Licensing.DecryptingLicenseProvider));
            ReportData = new TAROIReort(DataSourceFilePath);
            
            // Start and end both default to today, so a chart built with only a path covers a
            // single day until the date option is applied.
            ReportData.ReportStartDate = DateTime.Now.Date;
            ReportData.ReportEndDate = DateTime.Now.Date;
            ReportData.ReportFilePath = ReportFilePath;
            ReportData.DateOptionText = MyDateRange;

            MyError = string.Empty;
            ReportData.TA_ApplicaitonPath = Routines.GetApplicationPath();
            // False makes GenerateChart check the data source and re-apply MyDateRange on every
            // call.
            myNotInUsersFolderFlag = false;
        }

        /// <summary>
        /// Set the TADataSourceFile path and start date, end date for ROI report
        /// </summary>
        /// <param name="dataSourceFilePath">Test Automation Data Source File path</param>
        /// <param name="startDate">Report Start date</param>
        /// <param name="endDate">Report End date</param>
        public TALineChart(string dataSourceFilePath, DateTime startDate, DateTime endDate)
        {
            LicenseManager.Validate(typeof(Licensing.DecryptingLicenseProvider));
            this.MyDataSource = dataSourceFilePath;     
            MyError = string.Empty;
            ReportData = new TAROIReort(dataSourceFilePath, startDate, endDate);
            ReportData.TA_ApplicaitonPath = Routines.GetApplicationPath();
            // True makes GenerateChart skip the data-source check and keep the dates passed in
            // here.
            myNotInUsersFolderFlag = true;
        }

        /// <summary>
        /// Defines the Object
        /// </summary>
        /// <param name="MyReportData">Type of object is TAReports.TAROIReport, this is generally used to open a pre-made ROI report</param>
        public TALineChart(TAReport MyReportData)
        {
            LicenseManager.Validate(typeof(Licensing.DecryptingLicenseProvider));
            // The cast throws InvalidCastException if the report is not a TAROIReort, so only ROI
            // reports can be opened this way.
            ReportData = (TAROIReort)MyReportData;
            ReportData.TA_ApplicaitonPath = Routines.GetApplicationPath();
            // A pre-made report keeps its own date option, so GenerateChart does not overwrite it
            // with MyDateRange.
            myNotInUsersFolderFlag = true;
        }

        /// <summary>
        /// Destructor - used to cleanup the object if it is about to be deleted
        /// </summary>
        ~TALineChart()
        {
            this.ReportData?.Dispose();
            this.MyChart = null;
            this.MyDataSource = string.Empty;   
        }
        #endregion    

        #region Dispose()
        /// <summary>
        /// Cleans up the object
        /// </summary>
        public override void Dispose()
        {
            // The chart is only dereferenced, not disposed, so a chart already returned by
            // GenerateChart stays usable.
            this.ReportData.Dispose();
            this.MyChart = null;
            this.MyDataSource = string.Empty;   
        }
        #endregion

        #region GenerateChart()
        /// <summary>
        /// Generates the ROI chart based on the MyDateRange (date option). All the properties are
        /// set at runtime
        /// </summary>
        /// <returns></returns>
        public override Chart GenerateChart()
        {
            try
            {
                // Only charts from the path-only constructor validate the data source and take the
                // current date option.
                if (!myNotInUsersFolderFlag)
                {
                    if (!CheckDataSource())
                    {
                        return null;
                    }
                    ReportData.DateOptionText = MyDateRange;                
                }
                // SetUpProperties must run before FillDataInChart, because it clears the data and
                // shows the grid, and FillDataInChart then overrides the axis and grid for
                // single-row data.
                MyChart = new Chart();
                SetUpProperties();
                if (!FillDataInChart())
                {
                    // A failed fill disposes the new chart, so callers get null and never a partly
                    // built chart.
                    this.MyChart.Dispose();
                    return null;
                }
                return this.MyChart;
            }
            catch (Exception _Ex)
            {
                MyError = ErrCode.ERR_ROI_GENERATE_CHART.ToString();
                Log.Write(Log.Modules.KAEvents, Log.LogTypes.Error, "10721 ~ TAUserChartControl.ChartType.TALineChart", string.Empty, _Ex);
                return null;
            }
        }
        #endregion

        #region Save()
        /// <summary>
        /// Saves the current chart along with its data
        /// </summary>
        /// <returns></returns>
        public override bool Save()
        {
            return SaveReport(ReportData);
        }
        #endregion

        #region FillDataInChart()
        /// <summary>
        /// Fills data in the Chart
        /// </summary>
        /// <returns></returns>
        private bool FillDataInChart()
        {
            try
            {
                DataTable _DataTable = null;
                // MyError gets a message only for the date-check failure. Other Generate failures
                // leave MyError unchanged.
                if (!ReportData.Generate())
                {
                    if (((TAROIReort)ReportData).MyException == ErrCode.ERR_ROI_DATE_CHECK)
                    {
                        MyError = "17342 ~ TA_Chart_Control ~ TYTimeLine ~Please Close the ROI report and open it again to get new data";
                    }
                    return false;
                }

                // Only the executed-runs table is plotted.
                _DataTable = ReportData.ReportOutputData[RunStatus.Excecuted];

                // A null or empty table counts as failure, so no empty chart is returned.
                if (_DataTable == null || _DataTable.Rows.Count == 0)
                {
                    return false;
                }

                MyChart.Data.Y[0, 0] = 0d;

                // With one row the Y axis is fixed from 0 to 10, so a single day with, say, 3 runs
                // still gets a readable scale. The grid is hidden for that single row.
                if (_DataTable.Rows.Count == 1)
                {
                    MyChart.AxisY.Min = 0d;
                    MyChart.AxisY.Max = 10d;
                    MyChart.DataGrid.Visible = false;
                }
                MyChart.DataSource = _DataTable;
                return true;
            }
            catch (Exception _Ex)
            {
                MyError = "18388 ~ TAUserChartControl ~ TYTimeLine ~ Error in Generating Chart";
                Log.Write(Log.Modules.KAEvents, Log.LogTypes.Error, "18994 ~ TAUserChartControl ~ TYTimeLine:", string.Empty, _Ex);
                return false;
            }
        }
        #endregion

        #region CheckDataSource()
        /// <summary>
        /// Checks whether to use existing datasource availlable in the Chart object or to use the alternative which can be defined by user.
        /// </summary>
        /// <returns></returns>
        private bool CheckDataSource()
        {
            // Null and empty both count as a missing data source.
            if (string.IsNullOrEmpty(MyDataSource))
            {
                MyError = ErrCode.ERR_DATA_SOURCE_NOT_PROVIDED.ToString();
                return false;
            }
            return true;
        }
        #endregion

        #region SetUpProperties()
        /// <summary>
        /// Sets up the initial properties of the chart object - like the default values
        /// </summary>
        private void SetUpProperties()
        {
            // Chart settings are applied when message 88 is enabled, as the other gates are.
            // Otherwise the new chart keeps its Chart FX defaults.
            if (Localization.Messages.IsEnabled(88))
            {
                if (this.MyChart != null)
	            {
                    this.MyChart.AxisX.Labels.Clear();
		            this.MyChart.Data.Clear();

                    this.MyChart.AxisX.AutoScale = true;
                    this.MyChart.Gallery = Gallery.Lines;
                    this.MyChart.AxisY.LabelsFormat.Culture = new System.Globalization.CultureInfo(Localization.Messages.GetString(8034));
                    this.MyChart.AxisX.LabelsFormat.Format =AxisFormat.Date;
                    this.MyChart.AxisX.LabelsFormat.CustomFormat = Localization.Messages.GetString(8048);
                    this.MyChart.AxisY.LabelsFormat.Format = AxisFormat.Number;
                    this.MyChart.AllSeries.Border.Effect = BorderEffect.None;
                    this.MyChart.AllSeries.Border.Color = Color.DarkGray;
                    this.MyChart.DataGrid.Visible = true;
                    this.MyChart.AxisX.AutoScroll = true;
                    this.MyChart.AxisX.Staggered = false;
                    // Vertical labels with auto-scroll keep long date ranges legible instead of
                    // overlapping.
                    this.MyChart.AxisX.LabelAngle = 90;
                    this.MyChart.AxisY.Title.Text = Localization.Messages.GetString(8080);
                    this.MyChart.AxisX.Title.Text = Localization.Messages.GetString(8110);
                    // Zero decimals give whole-number labels for run counts.
                    this.MyChart.AxisY.LabelsFormat.Decimals = 0;
                    this.MyChart.LegendBox.Visible = false;
                    this.MyChart.View3D.Enabled = false;
                    this.MyChart.AllSeries.Stacked = Stacked.None;
                    this.MyChart.AllSeries.PointLabels.Visible = true;
                    this.MyChart.AllSeries.PointLabels.TextColor = Color.Blue;
                    this.MyChart.AllSeries.Color =Color.FromArgb(201,250,4);
                    this.MyChart.AxisY.LabelsFormat.Format = AxisFormat.Number;
                    this.MyChart.AxisY.LabelsFormat.Decimals = 0;
                    this.MyChart.AxisX.Grids.Major.TickMark = TickMark.Cross;
                    this.MyChart.AxisX.Grids.Major.Style = System.Drawing.Drawing2D.DashStyle.Solid;
                    this.MyChart.AxisX.Grids.Minor.Visible = false;
                    this.MyChart.AxisX.Grids.Major.Visible = false;
                    this.MyChart.PlotAreaColor= Color.White;

                    // Clearing first makes the inserts below yield exactly zoom, copy, data grid
                    // and export at positions 0 to 3.
                    this.MyChart.ToolBar.Clear();

                    // Insert tool bar items into the chart
                    ToolBarItem _ToolBarZoomIn = new ToolBarItem(CommandId.ZoomIn);
                    ToolBarItem _ToolBarCopyToClipboard = new ToolBarItem(CommandId.CopyToClipboard);
                    ToolBarItem _ToolBarShowDataGrid = new ToolBarItem(CommandId.ShowDataGrid);
                    ToolBarItem _ToolBarExport = new ToolBarItem(CommandId.Export);

                    this.MyChart.ToolBar.Insert(0, _ToolBarZoomIn);
                    this.MyChart.ToolBar.Insert(1, _ToolBarCopyToClipboard);
                    this.MyChart.ToolBar.Insert(2, _ToolBarShowDataGrid);
                    this.MyChart.ToolBar.Insert(3, _ToolBarExport);

                    // Set the visibility of the Toolbar 
                    this.MyChart.ToolBar.Visible = true;
                    ChartFX.WinForms.Adornments.GradientBackground _GrdFlow = new ChartFX.WinForms.Adornments.GradientBackground(ChartFX.WinForms.Adornments.GradientType.Linear_TopBottom);

                    // Sets up the starting color for the chart
                    _GrdFlow.ColorFrom = Color.FromArgb(238, 238, 230);
                    // the ending color of the chart
                    _GrdFlow.ColorTo = Color.FromArgb(238, 238, 230); 
                    // Set the background color
                    this.MyChart.Background = _GrdFlow; 
	            }
            }
        }
        #endregion
		
		static TALineChart()
		{
    		// Runs once before the type is first used, in addition to the per-instance checks in
    		// each constructor.
    		LicenseManager.Validate(typeof(Licensing.DecryptingLicenseProvider));
		}

 
    }

}
