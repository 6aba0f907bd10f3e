/*
 * Tests timeline charts against one fixed system log spanning four days, which is written before
 * and removed after every test. CreateTimeLine builds a chart over the first three days,
 * FindTimeLine locates the single TimeLineControl in its control tree, and Counts turns that
 * control's day markers into one compact string, so a whole timeline is checked in one assertion.
 * The display-form and save/open tests reuse this same path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Automation.Common;
using TAReports;
using TAUserChartControl.TimeLineCustomControl;
using Xunit;

namespace TAUserChartControl.Tests
{
    /// <summary>
    /// Test and workflow timelines built through TAChartUserControl from a SystemLog.xml.
    /// </summary>
    public class TimeLineTests : IDisposable
    {
        private static readonly DateTime Dec1 = new DateTime(2026, 12, 1);
        private static readonly string ReportFile = Path.Combine(Routines.GetApplicationPath(), "TimeLineTests.rpt");

        /// <summary>
        /// xUnit creates a new instance for each test and disposes it afterwards, so every test
        /// starts from exactly these eleven rows.
        /// </summary>
        public TimeLineTests()
        {
            // A failed test run, a failed workflow run and a row after the 3rd tell the filters
            // apart.
            TestData.WriteSystemLog(
                TestData.Log(1, "Run", "Login.tsk", "1"),
                TestData.Log(1, "Run", "Login.tsk", "2"),
                TestData.Log(1, "Run", "Search.tsk", "1"),
                TestData.Log(1, "Created", "New.tsk", ""),
                TestData.Log(2, "Modified", "New.tsk", ""),
                TestData.Log(2, "Run", "Flow.tac", "1"),
                TestData.Log(2, "Created", "Flow.tac", ""),
                TestData.Log(3, "Deleted", "New.tsk", ""),
                TestData.Log(3, "Run", "Flow.tac", "2"),
                TestData.Log(3, "Deleted", "Flow.tac", ""),
                TestData.Log(4, "Run", "Login.tsk", "1"));
        }

        public void Dispose()
        {
            TestData.Delete();
            // The report file exists only after the save test; File.Delete ignores a missing file.
            File.Delete(ReportFile);
        }

        /// <summary>
        /// A control showing the given timeline of 1-3 December with the given status filter.
        /// </summary>
        private static TAChartUserControl CreateTimeLine(ReportType type, params Status[] filter)
        {
            // The range ends two days after the start, on day 3, so the day 4 row is never
            // counted; an empty filter becomes an empty list, and the workflow test shows that
            // runs of any status then count.
            var chart = new TAChartUserControl
            {
                MyChartType = type,
                ReportOption = reportOptionType.AllObjects,
                MyTextDateRange = DateRange.Custom,
                ChartStartDate = Dec1,
                ChartEndDate = Dec1.AddDays(2),
                TimeLineFilterProperty = filter.ToList(),
            };
            // CreateChart reports failure by returning false, and the text of MyException becomes
            // the assertion message so the cause shows in the test output.
            Assert.True(chart.CreateChart(), chart.MyException);
            return chart;
        }

        private static IEnumerable<Control> AllControls(Control parent)
        {
            // Depth-first, parent before children: each child is yielded, then all of its
            // descendants, so controls nested at any depth are found.
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }

        private static TimeLineControl FindTimeLine(TAChartUserControl chart)
        {
            // Single throws when there is no timeline or more than one, which fails the test.
            return AllControls(chart).OfType<TimeLineControl>().Single();
        }

        /// <summary>
        /// The marker texts a day, Run Created Modified Deleted, e.g. "1:2,1,0,0 2:0,0,1,0".
        /// </summary>
        private static string Counts(TAChartUserControl chart)
        {
            // Markers are grouped and ordered by date, each group must hold exactly one marker of
            // every kind or Single throws, and the texts follow the order of Kinds. E.g. day 1
            // with the Pass filter: the three run rows less the failed Login run give 2 runs, and
            // creating New.tsk gives 1, so "1:2,1,0,0".
            return string.Join(" ", AllControls(FindTimeLine(chart)).OfType<TimeLineControl.DayMarker>()
                .GroupBy(m => m.Day).OrderBy(g => g.Key)
                .Select(g => g.Key.Day + ":" + string.Join(",", TimeLineControl.Kinds.Select(k => g.Single(m => m.Kind == k).Text))));
        }

        [Fact]
        public void TestTimeLineCountsTestFilesOfEachDayWithTheStatusFilter()
        {
            using (TAChartUserControl chart = CreateTimeLine(ReportType.TATimeLineReport, Status.Pass))
            {
                // The failed run of Login.tsk and every workflow row are left out.
                Assert.Equal("1:2,1,0,0 2:0,0,1,0 3:0,0,0,1", Counts(chart));
            }
        }

        [Fact]
        public void WorkFlowTimeLineCountsOnlyWorkFlowFiles()
        {
            using (TAChartUserControl chart = CreateTimeLine(ReportType.TAWorkFlowTimelineReport))
            {
                // With no filter both workflow runs count whatever their status, and day 1, which
                // has no workflow rows, still has one marker of each kind, all zero.
                Assert.Equal("1:0,0,0,0 2:1,1,0,0 3:1,0,0,1", Counts(chart));
            }
        }

        [Fact]
        public void MarkerGivesDisplayFormOfItsDayAndKind()
        {
            using (TAChartUserControl chart = CreateTimeLine(ReportType.TATimeLineReport, Status.Pass))
            {
                TimeLineControl timeLine = FindTimeLine(chart);
                // The Run marker of day 1 is the one the Pass filter left holding Login.tsk and
                // Search.tsk.
                TimeLineControl.DayMarker marker = AllControls(timeLine).OfType<TimeLineControl.DayMarker>()
                    .Single(m => m.Day == Dec1 && m.Kind == FrmDisplayData.SetDataRetriveType.Run);

                using (FrmDisplayData form = timeLine.CreateDisplayForm(marker.Day, marker.Kind))
                {
                    Assert.Equal(Dec1, form.FromDate);
                    Assert.Equal(Dec1, form.ToDate);
                    Assert.Equal(FrmDisplayData.SetDataRetriveType.Run, form.TypeOfData);
                    Assert.Equal("Test", form.DtLogData.TableName);
                    // Only the passing Login.tsk run survives the filter, so each file appears
                    // once, in log order.
                    Assert.Equal(new[] { "Login.tsk", "Search.tsk" },
                        form.DtLogData.Rows.Cast<System.Data.DataRow>().Select(r => (string)r["FileName"]));
                }
            }
        }

        [Fact]
        public void SavedTimeLineOpensWithTheSameCounts()
        {
            string saved;
            using (TAChartUserControl chart = CreateTimeLine(ReportType.TAWorkFlowTimelineReport, Status.Fail))
            {
                // The counts are read before the control is disposed, for comparison with the
                // reopened report.
                saved = Counts(chart);
                chart.ReportFilePath = ReportFile;
                Assert.True(chart.Save(), chart.MyException);
            }

            // The new control gets only the file path, so the type, range and filter that the
            // assertions check can come only from the saved report.
            using (var opened = new TAChartUserControl { ReportFilePath = ReportFile })
            {
                Assert.True(opened.Open(), opened.MyException);
                // Only the failed workflow run of the 3rd is counted, so the filter came back too.
                Assert.Equal("1:0,0,0,0 2:0,1,0,0 3:1,0,0,1", saved);
                Assert.Equal(saved, Counts(opened));
                ReportType type;
                // IsTimeLineReport returns the stored report type through its out parameter.
                Assert.True(opened.IsTimeLineReport(ReportFile, out type));
                Assert.Equal(ReportType.TAWorkFlowTimelineReport, type);
            }
        }
    }
}
