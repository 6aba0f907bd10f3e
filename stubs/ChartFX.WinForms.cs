// Stand-in for the Chart FX for WinForms chart control (ChartFX.WinForms), an outside renderer
// that no package registry serves. It is a plain stand-in written from this project's calls only:
// the Chart keeps what the code sets and paints it plainly (bars, a line or pie slices), exports
// that painting as an image, prints it, and hit-tests a double click to a point index.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ChartFX.WinForms.Adornments;

namespace ChartFX.WinForms.Adornments
{
    public enum GradientType { Linear_TopBottom, VerticalCenter }

    public enum DockBorder { None, External }

    public class GradientBackground
    {
        public GradientBackground(GradientType type) { Type = type; }

        public GradientType Type { get; set; }
        public Color ColorFrom { get; set; } = Color.White;
        public Color ColorTo { get; set; } = Color.LightGray;

        // Linear_TopBottom runs ColorFrom (top) to ColorTo (bottom); VerticalCenter runs ColorFrom
        // at the left and right edges to ColorTo on the vertical center line.
        internal void Fill(Graphics g, Rectangle r)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            bool topBottom = Type == GradientType.Linear_TopBottom;
            using (var brush = new LinearGradientBrush(r, ColorFrom, ColorTo, topBottom ? 90f : 0f))
            {
                if (!topBottom) brush.SetBlendTriangularShape(0.5f);
                g.FillRectangle(brush, r);
            }
        }
    }
}

namespace ChartFX.WinForms
{
    public enum Gallery { Lines, Bar, Pie }
    public enum FileFormat { Bitmap, Png, Jpeg }
    public enum DockArea { Top, Bottom, Left, Right }
    public enum ContentLayout { Near, Center }
    public enum CommandId { EditorDialog, ChartWizard, Export, Print, PrintPreview, ZoomIn, CopyToClipboard, ShowDataGrid }
    public enum BarShape { Rectangle }
    public enum BorderEffect { None, Emboss }
    public enum MarkerShape { Box, Circle }
    public enum Stacked { None }
    public enum TickMark { Outside, Cross }
    public enum AxisFormat { General, Number, Date }
    [Flags] public enum AllowChanges { None = 0 }

    public delegate void HitTestEventHandler(object sender, HitTestEventArgs e);

    public class HitTestEventArgs : EventArgs
    {
        public HitTestEventArgs(int point) { Point = point; }
        /// <summary>Index of the point under the mouse, or -1 when there is none.</summary>
        public int Point { get; }
    }

    public class BorderAttributes { public Color Color { get; set; } = Color.Empty; public BorderEffect Effect { get; set; } }
    public class PointLabelAttributes { public bool Visible { get; set; } public Color TextColor { get; set; } = Color.Black; }
    public class PointAttributes { public object Tag { get; set; } }
    public class Title { public string Text { get; set; } }
    /// <summary>
    /// Visible is only stored, so this stub never shows a data grid. Chart FX shows the chart's
    /// values in a grid under the chart when it is true.
    /// </summary>
    public class ChartDataGrid { public bool Visible { get; set; } }
    /// <summary>
    /// Enabled is stored but never read, so this stub always paints the chart flat. Chart FX draws
    /// it in 3D when Enabled is true.
    /// </summary>
    public class View3D { public bool Enabled { get; set; } }
    public class LegendItemAttributes { public bool Visible { get; set; } = true; }

    public class SeriesAttributes
    {
        public Color Color { get; set; } = Color.Empty;
        public BorderAttributes Border { get; } = new BorderAttributes();
        public string Text { get; set; }
    }

    public class AllSeriesAttributes : SeriesAttributes
    {
        public BarShape BarShape { get; set; }
        public Stacked Stacked { get; set; }
        public PointLabelAttributes PointLabels { get; } = new PointLabelAttributes();
    }

    /// <summary>Attributes of series i, created on first use for any index (also before data is set).</summary>
    public class SeriesAttributesCollection
    {
        private readonly List<SeriesAttributes> items = new List<SeriesAttributes>();

        public SeriesAttributes this[int index]
        {
            get { while (items.Count <= index) items.Add(new SeriesAttributes()); return items[index]; }
        }
    }

    /// <summary>The chart's values: Series x Points cells; writing a cell past the counts grows them.</summary>
    public class DataValues
    {
        private readonly Dictionary<(int, int), double> values = new Dictionary<(int, int), double>();
        private readonly List<PointAttributes> points = new List<PointAttributes>();
        private int series, pointCount;

        internal DataValues() { Y = new YValues(this); }

        public YValues Y { get; }

        public int Series { get { return series; } set { series = NotNegative(value); Trim(); } }
        public int Points { get { return pointCount; } set { pointCount = NotNegative(value); Trim(); } }

        public double this[int series, int point]
        {
            get
            {
                if (series < 0 || series >= this.series) throw new ArgumentOutOfRangeException(nameof(series));
                if (point < 0 || point >= pointCount) throw new ArgumentOutOfRangeException(nameof(point));
                return values.TryGetValue((series, point), out double v) ? v : 0d;
            }
            set
            {
                this.series = Math.Max(this.series, NotNegative(series) + 1);
                pointCount = Math.Max(pointCount, NotNegative(point) + 1);
                values[(series, point)] = value;
            }
        }

        public void Clear() { values.Clear(); points.Clear(); series = pointCount = 0; }

        private static int NotNegative(int value) => value >= 0 ? value : throw new ArgumentOutOfRangeException(nameof(value));

        internal PointAttributes Point(int index)
        {
            if (index < 0 || index >= pointCount) throw new ArgumentOutOfRangeException(nameof(index));
            while (points.Count <= index) points.Add(new PointAttributes());
            return points[index];
        }

        private void Trim()
        {
            foreach (var key in values.Keys.Where(k => k.Item1 >= series || k.Item2 >= pointCount).ToList())
                values.Remove(key);
            if (points.Count > pointCount) points.RemoveRange(pointCount, points.Count - pointCount);
        }
    }

    public class YValues
    {
        private readonly DataValues data;
        internal YValues(DataValues data) { this.data = data; }

        public double this[int series, int point] { get { return data[series, point]; } set { data[series, point] = value; } }
    }

    /// <summary>Per-point attributes; its Count is Data.Points.</summary>
    public class PointAttributesCollection
    {
        private readonly DataValues data;
        internal PointAttributesCollection(DataValues data) { this.data = data; }

        public int Count => data.Points;
        public PointAttributes this[int index] => data.Point(index);
    }

    public class ValueFormat
    {
        public AxisFormat Format { get; set; }
        public string CustomFormat { get; set; }
        public CultureInfo Culture { get; set; }
        /// <summary>Decimals for numbers; -1 leaves the general format.</summary>
        public int Decimals { get; set; } = -1;

        internal string FormatValue(object value)
        {
            if (value == null || value is DBNull) return string.Empty;
            CultureInfo culture = Culture ?? CultureInfo.CurrentCulture;
            if (Format == AxisFormat.Date && value is double d && d > -657435d && d < 2958466d)
                value = DateTime.FromOADate(d);
            if (!(value is IFormattable formattable)) return Convert.ToString(value, culture);
            string format = !string.IsNullOrEmpty(CustomFormat) ? CustomFormat
                : value is DateTime ? "d"
                : Decimals >= 0 ? "N" + Decimals.ToString(CultureInfo.InvariantCulture) : null;
            try { return formattable.ToString(format, culture); }
            catch (FormatException) { return formattable.ToString(null, culture); }
        }
    }

    public class GridLine
    {
        public bool Visible { get; set; }
        public DashStyle Style { get; set; } = DashStyle.Solid;
        public TickMark TickMark { get; set; }

        internal Pen CreatePen()
        {
            var pen = new Pen(Color.LightGray);
            if (Style == DashStyle.Custom) pen.DashPattern = new[] { 1f, 3f };
            else pen.DashStyle = Style;
            return pen;
        }
    }

    public class Grids
    {
        public GridLine Major { get; } = new GridLine { Visible = true };
        public GridLine Minor { get; } = new GridLine(); // hidden by default
    }

    public class Axis
    {
        public List<string> Labels { get; } = new List<string>();
        public List<string> KeyLabels { get; } = new List<string>();
        public Grids Grids { get; } = new Grids();
        public Title Title { get; } = new Title();
        public ValueFormat LabelsFormat { get; } = new ValueFormat();
        public bool AutoScroll { get; set; }
        public bool AutoScale { get; set; } = true;
        public bool Staggered { get; set; }
        public int LabelAngle { get; set; }
        /// <summary>NaN means automatic.</summary>
        public double Min { get; set; } = double.NaN;
        public double Max { get; set; } = double.NaN;
        /// <summary>0 means automatic.</summary>
        public double Step { get; set; }

        // The label of point p: Labels[p], else KeyLabels[p], else the point number.
        internal string LabelAt(int p)
        {
            string label = p < Labels.Count ? Labels[p] : null;
            if (string.IsNullOrEmpty(label) && p < KeyLabels.Count) label = KeyLabels[p];
            return label ?? (p + 1).ToString(CultureInfo.CurrentCulture);
        }
    }

    public class CustomLegendItem
    {
        public string Text { get; set; }
        public Color Color { get; set; } = Color.Gray;
        public MarkerShape MarkerShape { get; set; }
        public BorderAttributes Border { get; } = new BorderAttributes();
    }

    public class LegendBox
    {
        public bool Visible { get; set; } = true;
        public DockArea Dock { get; set; } = DockArea.Right;
        public DockBorder Border { get; set; } = DockBorder.External;
        public ContentLayout ContentLayout { get; set; } = ContentLayout.Center;
        public List<CustomLegendItem> CustomItems { get; } = new List<CustomLegendItem>();
        /// <summary>Attributes keyed by a legend owner (an axis or a series' attributes); Visible=false hides a series entry.</summary>
        public Dictionary<object, LegendItemAttributes> ItemAttributes { get; } = new Dictionary<object, LegendItemAttributes>();
    }

    /// <summary>The chart's tool bar, its first child control (Chart.Controls[0]).</summary>
    public class ChartToolBar : ToolStrip
    {
        public ChartToolBar() { Dock = DockStyle.Top; GripStyle = ToolStripGripStyle.Hidden; }

        // The visibility the code asked for (Control.Visible reads false while the parent is hidden).
        internal bool Shown { get; private set; }

        protected override void SetVisibleCore(bool value) { Shown = value; base.SetVisibleCore(value); }

        public void Clear() => Items.Clear();
        public void Insert(int index, ToolBarItem item) => Items.Insert(index, item);
    }

    public class ToolBarItem : ToolStripButton
    {
        /// <summary>
        /// The button only carries its command id, and clicking it does nothing in this stub. The
        /// Chart FX tool bar runs the item's command.
        /// </summary>
        public ToolBarItem(CommandId commandId) : base(commandId.ToString()) { CommandId = commandId; }
        public CommandId CommandId { get; }
    }

    public class Printer
    {
        private readonly Chart chart;
        internal Printer(Chart chart) { this.chart = chart; }

        /// <summary>A one-page document whose page is the chart painting inside the margins.</summary>
        public PrintDocument CreateDocument()
        {
            var document = new PrintDocument { DocumentName = string.IsNullOrEmpty(chart.Text) ? "Chart" : chart.Text };
            document.PrintPage += (sender, e) => { chart.DrawChart(e.Graphics, e.MarginBounds); e.HasMorePages = false; };
            return document;
        }

        /// <summary>Shows the print dialog; when the user confirms and <paramref name="print"/> is true, prints the chart.</summary>
        public bool PrintDialog(bool print)
        {
            using (PrintDocument document = CreateDocument())
            using (var dialog = new System.Windows.Forms.PrintDialog { Document = document, UseEXDialog = true })
            {
                Form owner = chart.FindForm();
                if ((owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog()) != DialogResult.OK) return false;
                if (print) document.Print();
                return true;
            }
        }
    }

    public class Chart : Control
    {
        private static readonly Color[] Palette = { Color.SteelBlue, Color.Orange, Color.SeaGreen, Color.IndianRed, Color.MediumPurple, Color.Goldenrod };
        private const int LegendStrip = 24, LegendColumn = 130;
        private DataTable dataSource;

        public Chart()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.UserPaint | ControlStyles.StandardDoubleClick, true);
            BackColor = Color.White;
            Data = new DataValues();
            Points = new PointAttributesCollection(Data);
            Printer = new Printer(this);
            ToolBar = new ChartToolBar { Visible = false };
            Controls.Add(ToolBar);
        }

        /// <summary>Raised on a double click over a point; hides Control.MouseDoubleClick.</summary>
        public new event HitTestEventHandler MouseDoubleClick;

        public Gallery Gallery { get; set; }
        /// <summary>
        /// ContextMenus is stored but never read, so a right click shows no menu here. Chart FX
        /// shows its context menus when this is true.
        /// </summary>
        public bool ContextMenus { get; set; } = true;
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        public ChartToolBar ToolBar { get; }
        public Color PlotAreaColor { get; set; } = Color.White;
        public ChartDataGrid DataGrid { get; } = new ChartDataGrid();
        public AllSeriesAttributes AllSeries { get; } = new AllSeriesAttributes();
        public SeriesAttributesCollection Series { get; } = new SeriesAttributesCollection();
        public View3D View3D { get; } = new View3D();
        public AllowChanges AllowChanges { get; set; }
        public LegendBox LegendBox { get; } = new LegendBox();
        public GradientBackground Background { get; set; }
        public DataValues Data { get; }
        public PointAttributesCollection Points { get; }
        public Printer Printer { get; }

        /// <summary>
        /// Binds a table: the first column gives the X labels (AxisX.Labels, formatted by
        /// AxisX.LabelsFormat), each later numeric column a series named after the column.
        /// </summary>
        public DataTable DataSource
        {
            get { return dataSource; }
            set { dataSource = value; if (value != null) Fill(value); Invalidate(); }
        }

        private void Fill(DataTable table)
        {
            List<DataColumn> columns = table.Columns.Cast<DataColumn>().Skip(1).Where(c => IsNumeric(c.DataType)).ToList();
            List<DataRow> rows = table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).ToList();
            Data.Clear();
            AxisX.Labels.Clear();
            Data.Series = columns.Count; Data.Points = rows.Count;
            for (int p = 0; p < rows.Count; p++)
            {
                AxisX.Labels.Add(table.Columns.Count > 0 ? AxisX.LabelsFormat.FormatValue(rows[p][0]) : string.Empty);
                for (int s = 0; s < columns.Count; s++)
                {
                    object v = rows[p][columns[s]];
                    Data[s, p] = v is DBNull ? 0d : Convert.ToDouble(v, CultureInfo.InvariantCulture);
                }
            }
            for (int s = 0; s < columns.Count; s++) Series[s].Text = columns[s].ColumnName;
        }

        private static bool IsNumeric(Type t) => Type.GetTypeCode(t) >= TypeCode.SByte && Type.GetTypeCode(t) <= TypeCode.Decimal;

        /// <summary>Saves the chart painting as an image (the control's size, or 600x400 when it has none).</summary>
        public void Export(FileFormat format, string fileName)
        {
            ImageFormat imageFormat = format == FileFormat.Bitmap ? ImageFormat.Bmp : format == FileFormat.Png ? ImageFormat.Png
                : format == FileFormat.Jpeg ? ImageFormat.Jpeg : throw new ArgumentOutOfRangeException(nameof(format));
            int width = Width > 0 ? Width : 600, height = Height > 0 ? Height : 400;
            using (var bitmap = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bitmap)) DrawChart(g, new Rectangle(0, 0, width, height));
                bitmap.Save(fileName, imageFormat);
            }
        }

        /// <summary>The index of the point under (x, y) in client coordinates, or -1.</summary>
        public HitTestEventArgs HitTest(int x, int y)
        {
            Rectangle plot = LayoutAreas(ChartBounds, out _);
            int n = Data.Points, hit = -1;
            if (n > 0 && Gallery == Gallery.Pie)
            {
                float r = plot.Width / 2f, dx = x - (plot.Left + r), dy = y - (plot.Top + r);
                double total = PieTotal();
                if (total > 0 && dx * dx + dy * dy <= r * r)
                {
                    // Degrees clockwise from the top, where the first slice starts.
                    double angle = (Math.Atan2(dy, dx) * 180 / Math.PI + 450) % 360, end = 0;
                    for (int p = 0; p < n && hit < 0; p++)
                    {
                        end += PieValue(p) / total * 360;
                        if (PieValue(p) > 0 && (angle < end || p == n - 1)) hit = p;
                    }
                }
            }
            else if (n > 0 && plot.Contains(x, y))
            {
                hit = Math.Min(n - 1, (x - plot.Left) * n / plot.Width);
            }
            return new HitTestEventArgs(hit);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            HitTestEventArgs hit = HitTest(e.X, e.Y);
            if (hit.Point >= 0) MouseDoubleClick?.Invoke(this, hit);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawChart(e.Graphics, ChartBounds);
        }

        // The client area below the tool bar, when the tool bar is shown.
        private Rectangle ChartBounds => ToolBar.Shown
            ? Rectangle.FromLTRB(0, Math.Min(ToolBar.Height, ClientSize.Height), ClientSize.Width, ClientSize.Height)
            : ClientRectangle;

        private int XLabelSpace => AxisX.LabelAngle != 0 ? 70 : 30;

        // Splits the bounds into the legend (on its dock side) and the plot area; a pie gets a square.
        private Rectangle LayoutAreas(Rectangle b, out Rectangle legend)
        {
            legend = Rectangle.Empty;
            if (LegendBox.Visible)
            {
                switch (LegendBox.Dock)
                {
                    case DockArea.Top:
                        legend = new Rectangle(b.Left, b.Top, b.Width, LegendStrip);
                        b = Rectangle.FromLTRB(b.Left, b.Top + LegendStrip, b.Right, b.Bottom); break;
                    case DockArea.Bottom:
                        legend = new Rectangle(b.Left, b.Bottom - LegendStrip, b.Width, LegendStrip);
                        b.Height -= LegendStrip; break;
                    case DockArea.Left:
                        legend = new Rectangle(b.Left, b.Top, LegendColumn, b.Height);
                        b = Rectangle.FromLTRB(b.Left + LegendColumn, b.Top, b.Right, b.Bottom); break;
                    default:
                        legend = new Rectangle(b.Right - LegendColumn, b.Top, LegendColumn, b.Height);
                        b.Width -= LegendColumn; break;
                }
            }
            bool pie = Gallery == Gallery.Pie;
            int bottom = pie ? 10 : XLabelSpace + (string.IsNullOrEmpty(AxisX.Title.Text) ? 0 : 18);
            var plot = Rectangle.FromLTRB(b.Left + (pie ? 10 : 55), b.Top + 25, b.Right - 20, b.Bottom - bottom);
            plot.Width = Math.Max(1, plot.Width);
            plot.Height = Math.Max(1, plot.Height);
            if (!pie) return plot;
            int side = Math.Min(plot.Width, plot.Height);
            return new Rectangle(plot.Left + (plot.Width - side) / 2, plot.Top + (plot.Height - side) / 2, side, side);
        }

        /// <summary>Paints the chart (background, plot, labels, titles, legend) into the given rectangle.</summary>
        public void DrawChart(Graphics g, Rectangle bounds)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (var back = new SolidBrush(BackColor)) g.FillRectangle(back, bounds);
            Background?.Fill(g, bounds);
            Rectangle plot = LayoutAreas(bounds, out Rectangle legend);
            if (Gallery == Gallery.Pie) DrawPie(g, plot);
            else DrawXY(g, plot);
            if (!string.IsNullOrEmpty(AxisY.Title.Text))
                g.DrawString(AxisY.Title.Text, Font, Brushes.Black, bounds.Left + 5, bounds.Top + 5);
            if (!string.IsNullOrEmpty(AxisX.Title.Text) && Gallery != Gallery.Pie)
                using (var centered = new StringFormat { Alignment = StringAlignment.Center })
                    g.DrawString(AxisX.Title.Text, Font, Brushes.Black, new RectangleF(plot.Left, plot.Bottom + XLabelSpace, plot.Width, 18), centered);
            if (LegendBox.Visible) DrawLegend(g, legend);
        }

        private void DrawXY(Graphics g, Rectangle plot)
        {
            using (var plotBrush = new SolidBrush(PlotAreaColor)) g.FillRectangle(plotBrush, plot);
            int n = Data.Points, ns = Data.Series;
            YScale(out double min, out double max, out double step);
            Func<double, float> yOf = v => plot.Bottom - (float)((Math.Max(min, Math.Min(max, v)) - min) / (max - min) * plot.Height);

            using (Pen major = AxisY.Grids.Major.CreatePen(), minor = AxisY.Grids.Minor.CreatePen())
                for (int i = 0; min + i * step <= max + step / 1000; i++)
                {
                    double v = min + i * step;
                    if (AxisY.Grids.Minor.Visible && v + step / 2 < max) g.DrawLine(minor, plot.Left, yOf(v + step / 2), plot.Right, yOf(v + step / 2));
                    if (AxisY.Grids.Major.Visible) g.DrawLine(major, plot.Left, yOf(v), plot.Right, yOf(v));
                    string text = AxisY.LabelsFormat.FormatValue(v);
                    SizeF size = g.MeasureString(text, Font);
                    g.DrawString(text, Font, Brushes.Black, plot.Left - size.Width - 4, yOf(v) - size.Height / 2);
                }

            float slot = n > 0 ? plot.Width / (float)n : plot.Width;
            int tickTop = AxisX.Grids.Major.TickMark == TickMark.Cross ? plot.Bottom - 4 : plot.Bottom;
            using (Pen major = AxisX.Grids.Major.CreatePen(), minor = AxisX.Grids.Minor.CreatePen())
                for (int p = 0; p <= n; p++)
                {
                    float left = plot.Left + p * slot, center = left + slot / 2;
                    if (AxisX.Grids.Major.Visible && p > 0 && p < n) g.DrawLine(major, left, plot.Top, left, plot.Bottom);
                    g.DrawLine(Pens.Black, left, tickTop, left, plot.Bottom + 4);
                    if (p == n) break;
                    if (AxisX.Grids.Minor.Visible) g.DrawLine(minor, center, plot.Top, center, plot.Bottom);
                    DrawXLabel(g, AxisX.LabelAt(p), center, plot.Bottom + 6, slot);
                }

            float zero = yOf(0);
            for (int s = 0; s < ns; s++)
            {
                var pts = new PointF[n];
                using (var fill = new SolidBrush(SeriesColor(s)))
                {
                    for (int p = 0; p < n; p++)
                    {
                        float y = yOf(Data[s, p]);
                        if (Gallery == Gallery.Bar)
                        {
                            float group = slot * 0.7f, w = group / ns, x = plot.Left + p * slot + (slot - group) / 2 + s * w;
                            var bar = RectangleF.FromLTRB(x, Math.Min(y, zero), x + w, Math.Max(y, zero));
                            g.FillRectangle(fill, bar);
                            DrawEdge(g, bar, BorderColor(s), AllSeries.Border.Effect);
                            pts[p] = new PointF(x + w / 2, y);
                        }
                        else
                        {
                            pts[p] = new PointF(plot.Left + p * slot + slot / 2, y);
                            g.FillEllipse(fill, pts[p].X - 3, pts[p].Y - 3, 6, 6);
                        }
                    }
                    if (Gallery == Gallery.Lines && n > 1)
                        using (var line = new Pen(SeriesColor(s), 2)) g.DrawLines(line, pts);
                }
                if (AllSeries.PointLabels.Visible)
                    using (var textBrush = new SolidBrush(AllSeries.PointLabels.TextColor))
                    using (var centered = new StringFormat { Alignment = StringAlignment.Center })
                        for (int p = 0; p < n; p++)
                            g.DrawString(AxisY.LabelsFormat.FormatValue(Data[s, p]), Font, textBrush, pts[p].X, pts[p].Y - Font.Height - 3, centered);
            }
            g.DrawLine(Pens.Black, plot.Left, plot.Top, plot.Left, plot.Bottom);
            g.DrawLine(Pens.Black, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
        }

        private void DrawXLabel(Graphics g, string text, float center, float top, float slot)
        {
            if (AxisX.LabelAngle == 0)
            {
                using (var centered = new StringFormat { Alignment = StringAlignment.Center })
                    g.DrawString(text, Font, Brushes.Black, new RectangleF(center - slot / 2, top, slot, XLabelSpace - 6), centered);
                return;
            }
            GraphicsState state = g.Save();
            g.TranslateTransform(center, top);
            g.RotateTransform(AxisX.LabelAngle);
            g.DrawString(text, Font, Brushes.Black, 0, -Font.Height / 2f);
            g.Restore(state);
        }

        // Y range: AxisY.Min/Max when set, else the data range including 0; Step when set, else a 1-2-5 step.
        internal void YScale(out double min, out double max, out double step)
        {
            double lo = 0, hi = 0;
            for (int s = 0; s < Data.Series; s++)
                for (int p = 0; p < Data.Points; p++)
                {
                    double v = Data[s, p];
                    if (double.IsNaN(v) || double.IsInfinity(v)) continue;
                    lo = Math.Min(lo, v);
                    hi = Math.Max(hi, v);
                }
            min = double.IsNaN(AxisY.Min) ? lo : AxisY.Min;
            max = double.IsNaN(AxisY.Max) ? hi : AxisY.Max;
            if (max <= min) max = min + 10;
            step = AxisY.Step > 0 && (max - min) / AxisY.Step <= 100 ? AxisY.Step : NiceStep((max - min) / 5);
            if (double.IsNaN(AxisY.Max)) max = min + Math.Ceiling((max - min) / step) * step;
        }

        private static double NiceStep(double raw)
        {
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw))), f = raw / magnitude;
            return (f <= 1 ? 1 : f <= 2 ? 2 : f <= 5 ? 5 : 10) * magnitude;
        }

        private double PieValue(int p) => Data.Series > 0 ? Math.Abs(Data[0, p]) : 0d;

        private double PieTotal() => Enumerable.Range(0, Data.Points).Sum(p => PieValue(p));

        // Series 0 as slices, clockwise from the top, each labelled with its X label (and value).
        private void DrawPie(Graphics g, Rectangle plot)
        {
            double total = PieTotal();
            if (total <= 0) { g.DrawEllipse(Pens.Gray, plot); return; }
            float start = -90f, radius = plot.Width / 2f;
            using (var textBrush = new SolidBrush(AllSeries.PointLabels.TextColor))
            using (var centered = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                for (int p = 0; p < Data.Points; p++)
                {
                    float sweep = (float)(PieValue(p) / total * 360);
                    if (sweep <= 0) continue;
                    using (var fill = new SolidBrush(PointColor(p))) g.FillPie(fill, plot, start, sweep);
                    g.DrawPie(Pens.White, plot, start, sweep);
                    double mid = (start + sweep / 2) * Math.PI / 180;
                    string text = AxisX.LabelAt(p);
                    if (AllSeries.PointLabels.Visible) text += " (" + AxisY.LabelsFormat.FormatValue(Data[0, p]) + ")";
                    g.DrawString(text, Font, textBrush, plot.Left + radius + (float)(Math.Cos(mid) * radius * 0.65),
                        plot.Top + radius + (float)(Math.Sin(mid) * radius * 0.65), centered);
                    start += sweep;
                }
        }

        private Color SeriesColor(int s) =>
            !Series[s].Color.IsEmpty ? Series[s].Color : !AllSeries.Color.IsEmpty ? AllSeries.Color : Palette[s % Palette.Length];

        private Color BorderColor(int s) =>
            !Series[s].Border.Color.IsEmpty ? Series[s].Border.Color
            : !AllSeries.Border.Color.IsEmpty ? AllSeries.Border.Color : ControlPaint.Dark(SeriesColor(s));

        private static Color PointColor(int p) => Palette[p % Palette.Length];

        private static void DrawEdge(Graphics g, RectangleF r, Color color, BorderEffect effect)
        {
            if (effect == BorderEffect.Emboss)
            {
                using (var light = new Pen(ControlPaint.LightLight(color))) using (var dark = new Pen(ControlPaint.Dark(color)))
                {
                    g.DrawLines(light, new[] { new PointF(r.Left, r.Bottom), new PointF(r.Left, r.Top), new PointF(r.Right, r.Top) });
                    g.DrawLines(dark, new[] { new PointF(r.Right, r.Top), new PointF(r.Right, r.Bottom), new PointF(r.Left, r.Bottom) });
                }
            }
            else using (var pen = new Pen(color)) g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
        }

        // Pie: one entry per point; otherwise one per series (unless hidden through ItemAttributes); then the custom items.
        private List<(string Text, Color Color, MarkerShape Shape, BorderEffect Effect)> LegendEntries()
        {
            var entries = new List<(string, Color, MarkerShape, BorderEffect)>();
            if (Gallery == Gallery.Pie)
                for (int p = 0; p < Data.Points; p++) entries.Add((AxisX.LabelAt(p), PointColor(p), MarkerShape.Box, BorderEffect.None));
            else
                for (int s = 0; s < Data.Series; s++)
                    if (!(LegendBox.ItemAttributes.TryGetValue(Series[s], out LegendItemAttributes a) && !a.Visible))
                        entries.Add((Series[s].Text ?? "Series " + (s + 1), SeriesColor(s), MarkerShape.Box, AllSeries.Border.Effect));
            foreach (CustomLegendItem item in LegendBox.CustomItems)
                entries.Add((item.Text, item.Color, item.MarkerShape, item.Border.Effect));
            return entries;
        }

        private void DrawLegend(Graphics g, Rectangle area)
        {
            var entries = LegendEntries();
            if (LegendBox.Border != DockBorder.None) g.DrawRectangle(Pens.Gray, area.X, area.Y, area.Width - 1, area.Height - 1);
            bool horizontal = LegendBox.Dock == DockArea.Top || LegendBox.Dock == DockArea.Bottom;
            float x = area.Left + 6, y = area.Top + 6;
            if (horizontal && LegendBox.ContentLayout == ContentLayout.Center)
                x = area.Left + Math.Max(6, (area.Width - entries.Sum(e => 26 + g.MeasureString(e.Text ?? "", Font).Width)) / 2);
            foreach (var entry in entries)
            {
                var marker = new RectangleF(x, y + 1, 10, 10);
                using (var fill = new SolidBrush(entry.Color))
                    if (entry.Shape == MarkerShape.Circle) g.FillEllipse(fill, marker);
                    else g.FillRectangle(fill, marker);
                DrawEdge(g, marker, ControlPaint.Dark(entry.Color), entry.Effect);
                g.DrawString(entry.Text ?? "", Font, Brushes.Black, x + 14, y - 1);
                if (horizontal) x += 26 + g.MeasureString(entry.Text ?? "", Font).Width;
                else y += 18;
            }
        }
    }
}
