/*
 * Each test builds a TAChartUserControl over data files that the constructor writes into the
 * application folder. It calls CreateChart, Save, Open or ExportChart, then finds the Chart the
 * control hosts and compares its axis labels, point values and tags with counts worked out from
 * those files. xUnit makes a new instance for each test, so each test runs with the files the
 * constructor writes, and tests that need other data overwrite or delete them first. Helpers walk
 * the control tree to the Chart, read its data as a series-by-point matrix, and raise protected
 * click and mouse handlers by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Linq;
using ChartFX.WinForms;
using TAReports;
using TAUserChartControl;
using Xunit;

namespace TAUserChartControl.Tests
{
    /// <summary>
    /// The chart jobs of TAChartUserControl on data files written into the application folder.
    /// </summary>
    public class ChartJobTests : IDisposable
    {
        /// <summary>
        /// Every date in these tests is built from Day1, and the log days written below count from
        /// it, so day 1 is Day1 itself.
        /// </summary>
        static readonly DateTime Day1 = new DateTime(2026, 12, 1);

        public ChartJobTests()
        {
            // Login passes twice and fails once, Search fails once, the workflow Order passes once.
            TestData.WriteSystemLog(
                TestData.Log(1, "Created", "Login.tsk", ""),
                TestData.Log(1, "Run", "Login.tsk", "1"),
                TestData.Log(2, "Run", "Login.tsk", "2"),
                TestData.Log(2, "Run", "Search.tsk", "2"),
                TestData.Log(3, "Run", "Login.tsk", "1"),
                TestData.Log(1, "Run", "Order.tac", "1"));
            TestData.WriteInputStructure(1, 1, 3);
        }

        /// <summary>
        /// Runs after each test and deletes the data files, so no test sees files left by another.
        /// </summary>
        public void Dispose()
        {
            TestData.Delete();
        }

        /// <summary>
        /// lastDay counts days from Day1 inclusive: the default 3 ends the range on Day1 plus two
        /// days, and 1 leaves Day1 alone. With AllObjects and DateRange.Custom only the date filter
        /// narrows the rows.
        /// </summary>
        static TAChartUserControl NewControl(ReportType type, int lastDay = 3)
        {
            return new TAChartUserControl
            {
                MyChartType = type,
                ReportOption = reportOptionType.AllObjects,
                ChartStartDate = Day1,
                ChartEndDate = Day1.AddDays(lastDay - 1),
                MyTextDateRange = DateRange.Custom,
            };
        }

        /// <summary>
        /// Searches the child controls depth first and returns the first Chart it finds, or null
        /// when there is none anywhere below.
        /// </summary>
        static Chart ChartOf(Control control)
        {
            foreach (Control child in control.Controls)
            {
                Chart chart = child as Chart ?? ChartOf(child);
                if (chart != null)
                    return chart;
            }
            return null;
        }

        /// <summary>
        /// Rows are series and columns are points, so for the bar chart row 0 holds the passed
        /// count of each test and row 1 the failed count.
        /// </summary>
        static double[][] Values(Chart chart)
        {
            return Enumerable.Range(0, chart.Data.Series)
                .Select(s => Enumerable.Range(0, chart.Data.Points).Select(p => chart.Data[s, p]).ToArray()).ToArray();
        }

        [Fact]
        public void BarChart_ShowsPassedAndFailedRunsPerTest()
        {
            TAChartUserControl control = NewControl(ReportType.TABarChart);

            Assert.True(control.CreateChart(), control.MyException);

            // Only .tsk runs count, so Order.tac and the Created row drop out. Login passed on
            // days 1 and 3 and failed on day 2, and Search failed once, which gives passed {2, 0}
            // and failed {1, 1}.
            Chart chart = ChartOf(control);
            Assert.Equal(new[] { "Login", "Search" }, chart.AxisX.Labels);
            Assert.Equal(new[] { new[] { 2d, 0d }, new[] { 1d, 1d } }, Values(chart));
            // The first point's Tag is Login's result file, the same path the event test expects
            // as the PointPath sender.
            Assert.Equal(@"C:\TA\Results\Login.rtf", chart.Points[0].Tag);
        }

        [Fact]
        public void IndividualResultAnalysis_ChartsWorkflowsOnly()
        {
            TAChartUserControl control = NewControl(ReportType.TAIndividualResultAnalysis);

            Assert.True(control.CreateChart(), control.MyException);

            Chart chart = ChartOf(control);
            // Only Order's .tac run is charted, giving one passed run and no failed ones.
            Assert.Equal(new[] { "Order" }, chart.AxisX.Labels);
            Assert.Equal(new[] { new[] { 1d }, new[] { 0d } }, Values(chart));
        }

        [Fact]
        public void LineChart_ShowsRunsPerDayOfTheRange()
        {
            TAChartUserControl control = NewControl(ReportType.TALineChart);

            Assert.True(control.CreateChart(), control.MyException);

            // There is one series with a point per day from Day1 to Day1 plus two days, so the
            // input structure must hold two runs on the first day, none on the second and one on
            // the third; the empty day still gets a zero point.
            Assert.Equal(new[] { new[] { 2d, 0d, 1d } }, Values(ChartOf(control)));
        }

        [Fact]
        public void LineChart_OfAReportThatIsNotROI_IsRefusedAndItsFinalizerRuns()
        {
            // The finalizer of the half-made chart must not throw on the finalizer thread, which
            // would end the test run.
            RefuseTestReport();
            // RefuseTestReport has returned, so nothing reachable refers to the half-made chart,
            // and waiting for pending finalizers runs its finalizer before the test ends.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// NoInlining keeps the construction in its own frame, so the test method does not hold the
        /// object alive while the collection runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void RefuseTestReport()
        {
            // The line chart accepts only a TAROIReort, so a test report makes its constructor
            // throw after the object has been allocated.
            Assert.Throws<InvalidCastException>(() => new ChartType.TALineChart(new TATestReport("SystemLog.xml", reportOptionType.AllObjects, Day1, Day1)));
        }

        [Fact]
        public void PieChart_HasASliceForPassedAndOneForFailedTestRuns()
        {
            TAChartUserControl control = NewControl(ReportType.TAPieChart);

            Assert.True(control.CreateChart(), control.MyException);

            Chart chart = ChartOf(control);
            Assert.Equal(Gallery.Pie, chart.Gallery);
            Assert.Equal(new[] { "Passed", "Failed" }, chart.AxisX.Labels);
            // The Passed slice counts Login's two passed runs, and the Failed slice counts one
            // failed Login run plus one failed Search run, so both slices are 2.
            Assert.Equal(new[] { new[] { 2d, 2d } }, Values(chart));
        }

        [Theory]
        [InlineData(reportOptionType.SpecificObjects, 3, "Search")]
        [InlineData(reportOptionType.SpecificFolder, 3, "Login")]
        [InlineData(reportOptionType.AllObjects, 1, "Login")]
        public void BarChart_HonoursScopeAndDates(reportOptionType option, int lastDay, string only)
        {
            TAChartUserControl control = NewControl(ReportType.TABarChart, lastDay);
            control.ReportOption = option;
            // Both scopes are filled in every case, but only the one that ReportOption selects is
            // applied.
            control.FilePaths = new[] { @"C:\TA\Tests\Search.tsk" };
            control.FolderPath = @"C:\TA\Results\Login";
            // The log is replaced with two runs. SpecificObjects keeps only Search, by its file
            // path. SpecificFolder keeps only Login, whose result file lies under the Login
            // folder. AllObjects with lastDay 1 keeps only the day-1 Login run.
            TestData.WriteSystemLog(
                TestData.Log(1, "Run", "Login.tsk", "1", @"C:\TA\Results\Login\Login.rtf"),
                TestData.Log(2, "Run", "Search.tsk", "2"));

            Assert.True(control.CreateChart(), control.MyException);

            Assert.Equal(new[] { only }, ChartOf(control).AxisX.Labels);
        }

        [Theory]
        [InlineData(ReportType.TABarChart)]
        [InlineData(ReportType.TALineChart)]
        public void CreateChart_WithoutItsDataFile_FailsWithMyException(ReportType type)
        {
            // This removes the files the constructor wrote, so either chart type has nothing to
            // load and CreateChart must return false with a message.
            TestData.Delete();
            TAChartUserControl control = NewControl(type);

            Assert.False(control.CreateChart());
            Assert.False(string.IsNullOrEmpty(control.MyException));
        }

        [Theory]
        [InlineData(ReportType.TABarChart)]
        [InlineData(ReportType.TAIndividualResultAnalysis)]
        [InlineData(ReportType.TALineChart)]
        [InlineData(ReportType.TAPieChart)]
        public void SaveThenOpen_RebuildsTheSameChartAndSettings(ReportType type)
        {
            // Each chart type gets its own file in the temp folder, so the theory cases never read
            // each other's report.
            string file = Path.Combine(Path.GetTempPath(), "chart-" + type + ".xml");
            TAChartUserControl control = NewControl(type);
            control.IshowOnDashBoard = true;
            control.ReportFilePath = file;
            Assert.True(control.CreateChart(), control.MyException);

            Assert.True(control.Save(), control.MyException);
            // Save must carry IshowOnDashBoard into the ShowOnDashBoard attribute of the report
            // file.
            Assert.True((bool)XElement.Load(file).Attribute("ShowOnDashBoard"));

            // A fresh control given only the file path must restore the type, dates and data from
            // it and draw the same chart.
            TAChartUserControl opened = new TAChartUserControl { ReportFilePath = file };
            Assert.True(opened.Open(), opened.MyException);
            Assert.Equal(type, opened.MyChartType);
            Assert.Equal(Day1.AddDays(2), opened.ChartEndDate);
            Assert.Equal(Values(ChartOf(control)), Values(ChartOf(opened)));
            Assert.Equal(ChartOf(control).AxisX.Labels, ChartOf(opened).AxisX.Labels);

            ReportType kind;
            // None of these four types is a timeline report, so the check answers false and sets
            // kind to ReportType.N.
            Assert.False(opened.IsTimeLineReport(file, out kind));
            Assert.Equal(ReportType.N, kind);
        }

        [Fact]
        public void Open_OfAMissingFile_FailsWithMyException()
        {
            TAChartUserControl control = new TAChartUserControl { ReportFilePath = Path.Combine(Path.GetTempPath(), "no-such-report.xml") };

            Assert.False(control.Open());
            Assert.False(string.IsNullOrEmpty(control.MyException));
        }

        [Fact]
        public void ExportChart_WritesAnImage_OnlyOnceAChartIsMade()
        {
            string file = Path.Combine(Path.GetTempPath(), "chart-export.png");
            // File.Delete does nothing when the file is absent, and clearing the file keeps an
            // image from an earlier run from satisfying the final check.
            File.Delete(file);
            TAChartUserControl control = NewControl(ReportType.TABarChart);

            // Before CreateChart there is no chart to export, so the call must fail and set
            // MyException.
            Assert.False(control.ExportChart(FileFormat.Png, file));
            Assert.False(string.IsNullOrEmpty(control.MyException));

            Assert.True(control.CreateChart(), control.MyException);
            Assert.True(control.ExportChart(FileFormat.Png, file), control.MyException);
            // These are the first four bytes of the PNG file signature.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(file).Take(4));
        }

        [Fact]
        public void ChartEvents_RaiseClickAndPointPath_UntilUnregistered()
        {
            TAChartUserControl control = NewControl(ReportType.TABarChart);
            // ChartDB_Click is expected to pass ReportFilePath as its sender, so this string is
            // what the click assertion looks for.
            control.ReportFilePath = "saved.xml";
            Assert.True(control.CreateChart(), control.MyException);
            Chart chart = ChartOf(control);
            // A fixed size gives the pixel scan in DoubleClickPoint a known plot area to search.
            chart.Size = new System.Drawing.Size(600, 400);
            object clicked = null, path = null;
            control.ChartDB_Click += (sender, e) => clicked = sender;
            control.PointPath += (sender, e) => path = sender;

            // A double-click on a point raises PointPath with the point's Tag as sender, and it
            // must not raise ChartDB_Click.
            DoubleClickPoint(chart, 0);
            Assert.Equal(@"C:\TA\Results\Login.rtf", path);
            Assert.Null(clicked);
            // ChartDB_Click comes from a click on the chart's first child control.
            Click(chart.Controls[0]);
            Assert.Equal("saved.xml", clicked);

            // After unregistering, the same double-click and click must raise neither event, so
            // both captured senders stay null.
            control.UnregisterChartEvent();
            clicked = path = null;
            DoubleClickPoint(chart, 0);
            Click(chart.Controls[0]);
            Assert.Null(path);
            Assert.Null(clicked);
        }

        /// <summary>
        /// OnClick is protected, so it is called by reflection to raise Click as a real click
        /// would.
        /// </summary>
        static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Scans the middle row from the left edge for the first pixel where HitTest reports the
        /// wanted point index. It then raises the protected OnMouseDoubleClick there with a
        /// left-button, two-click event. First throws if no pixel on that row hits the point.
        /// </summary>
        static void DoubleClickPoint(Chart chart, int point)
        {
            int y = chart.Height / 2;
            int x = Enumerable.Range(0, chart.Width).First(i => chart.HitTest(i, y).Point == point);
            typeof(Chart).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(chart, new object[] { new MouseEventArgs(MouseButtons.Left, 2, x, y, 0) });
        }
    }
}
