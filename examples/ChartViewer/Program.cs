using System;
using System.Globalization;
using System.Windows.Forms;
using TAReports;
using TAUserChartControl;

namespace ChartViewer
{
    /// <summary>
    /// Shows one chart or timeline of the logs in this program's folder:
    /// ChartViewer CHARTTYPE [FROM TO] [REPORTFILE]. Without dates there is no date filter; with a
    /// report file the saved report is opened instead.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            TAChartUserControl chart = new TAChartUserControl { Dock = DockStyle.Fill };
            chart.MyChartType = (ReportType)Enum.Parse(typeof(ReportType), args.Length > 0 ? args[0] : "TABarChart");
            chart.ReportOption = reportOptionType.AllObjects;
            chart.MyTextDateRange = DateRange.NoFilter;
            int next = 1;
            DateTime from, to;
            if (args.Length > 2 && DateTime.TryParse(args[1], CultureInfo.InvariantCulture, DateTimeStyles.None, out from)
                && DateTime.TryParse(args[2], CultureInfo.InvariantCulture, DateTimeStyles.None, out to))
            {
                chart.ChartStartDate = from;
                chart.ChartEndDate = to;
                chart.MyTextDateRange = DateRange.Custom;
                next = 3;
            }
            chart.ReportFilePath = args.Length > next ? args[next] : null;
            if (!(chart.ReportFilePath == null ? chart.CreateChart() : chart.Open()))
                Console.WriteLine(chart.MyException);

            Form form = new Form { Text = "ChartViewer - " + chart.MyChartType, Width = 800, Height = 620 };
            form.Controls.Add(chart);
            Application.Run(form);
            return 0;
        }
    }
}
