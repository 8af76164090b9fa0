// Stand-in for Iocomp's plotting WinForms control: a plot with X and Y axes, a legend and trace
// channels, drawn as plain lines against the axes' ranges.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Iocomp.Classes;
using Iocomp.Types;

namespace Iocomp.Instrumentation.Plotting
{
	/// <summary>What every part of a plot has: a name others refer to it by, a title, a dock order.</summary>
	public abstract class PlotObject : Part
	{
		private string name = "";
		private string titleText = "";
		private bool userCanEdit = true;
		private int dockOrder;

		public string Name { get { return name; } set { Set(ref name, value); } }

		public virtual string TitleText { get { return titleText; } set { Set(ref titleText, value); } }

		public bool UserCanEdit { get { return userCanEdit; } set { Set(ref userCanEdit, value); } }

		public int DockOrder { get { return dockOrder; } set { Set(ref dockOrder, value); } }

		internal Plot Plot { get { return Up as Plot; } }
	}

	public class PlotDataView : PlotObject
	{
	}

	public class PlotLabelBasic : PlotObject
	{
	}

	public class PlotLegendBasic : PlotObject
	{
		private string dockDataViewName = "";
		private AlignmentQuadSide dockSide = AlignmentQuadSide.Bottom;

		public string DockDataViewName { get { return dockDataViewName; } set { Set(ref dockDataViewName, value); } }

		public AlignmentQuadSide DockSide { get { return dockSide; } set { Set(ref dockSide, value); } }
	}

	public class PlotTitle : Part
	{
		private string text = "";

		public string Text { get { return text; } set { Set(ref text, value); } }
	}

	public abstract class PlotAxis : PlotObject
	{
		private Color color = Color.Silver;

		protected PlotAxis()
		{
			Title = new PlotTitle { Up = this };
			ScaleRange = new ScaleRange { Up = this };
			ScaleDisplay = new ScaleDisplay { Up = this };
		}

		public Color Color { get { return color; } set { Set(ref color, value); } }

		public PlotTitle Title { get; private set; }

		public override string TitleText { get { return Title.Text; } set { Title.Text = value; } }

		public ScaleRange ScaleRange { get; private set; }

		public double Min { get { return ScaleRange.Min; } set { ScaleRange.Min = value; } }

		public double Span { get { return ScaleRange.Span; } set { ScaleRange.Span = value; } }

		public ScaleDisplay ScaleDisplay { get; private set; }

		public TextFormatting TextFormatting { get { return ScaleDisplay.TextFormatting; } }
	}

	public class PlotXAxis : PlotAxis
	{
	}

	public class PlotYAxis : PlotAxis
	{
	}

	public abstract class PlotChannelBase : PlotObject
	{
		private string xAxisName = "";
		private string yAxisName = "";
		private string legendName = "";

		public string XAxisName { get { return xAxisName; } set { Set(ref xAxisName, value); } }

		public string YAxisName { get { return yAxisName; } set { Set(ref yAxisName, value); } }

		public string LegendName { get { return legendName; } set { Set(ref legendName, value); } }
	}

	/// <summary>
	/// A line through points added in rising X. When a point lies past the end of its X axis, the
	/// axis moves on so that the point is at its right edge.
	/// </summary>
	public class PlotChannelTrace : PlotChannelBase
	{
		internal readonly List<double> X = new List<double>();
		internal readonly List<double> Y = new List<double>();

		/// <summary>True when x may follow the points already added (not below the last X).</summary>
		public bool ValidNextX(double x)
		{
			return X.Count == 0 || x >= X[X.Count - 1];
		}

		public void AddXY(double x, double y)
		{
			X.Add(x);
			Y.Add(y);
			PlotAxis axis = Plot == null ? null : Plot.Find(Plot.XAxes, XAxisName);
			if(axis != null && x > axis.Min + axis.Span)
				axis.Min = x - axis.Span;
			Changed();
		}

		internal void Clear()
		{
			X.Clear();
			Y.Clear();
			Changed();
		}
	}

	/// <summary>
	/// The plot: Y axes stand left of the data area, the X axis below it, the legend at the bottom.
	/// Each trace is drawn against the axes it names (the first of each kind if a name is unknown).
	/// </summary>
	public class Plot : ControlBase
	{
		private static readonly Color[] palette = { Color.Yellow, Color.Lime, Color.Cyan, Color.Magenta,
			Color.Orange, Color.Red, Color.DeepSkyBlue, Color.White };

		public Plot()
		{
			BackColor = Color.Black;
			ForeColor = Color.White;
			DataViews = new PartCollection<PlotDataView>(this);
			Legends = new PartCollection<PlotLegendBasic>(this);
			XAxes = new PartCollection<PlotXAxis>(this);
			YAxes = new PartCollection<PlotYAxis>(this);
			Channels = new PartCollection<PlotChannelBase>(this);
		}

		public PartCollection<PlotDataView> DataViews { get; private set; }

		public PartCollection<PlotLegendBasic> Legends { get; private set; }

		public PartCollection<PlotXAxis> XAxes { get; private set; }

		public PartCollection<PlotYAxis> YAxes { get; private set; }

		public PartCollection<PlotChannelBase> Channels { get; private set; }

		public void ClearAllData()
		{
			foreach(PlotChannelBase c in Channels)
				if(c is PlotChannelTrace)
					((PlotChannelTrace)c).Clear();
		}

		internal T Find<T>(IList<T> list, string name) where T : PlotObject
		{
			foreach(T o in list)
				if(o.Name == name)
					return o;
			return list.Count > 0 ? list[0] : null;
		}

		private static List<T> ByDockOrder<T>(IList<T> list) where T : PlotObject
		{
			List<T> sorted = new List<T>(list);
			// Stable: equal dock orders keep the order they were added in.
			sorted.Sort((a, b) => a.DockOrder != b.DockOrder ? a.DockOrder.CompareTo(b.DockOrder) : list.IndexOf(a).CompareTo(list.IndexOf(b)));
			return sorted;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			int fh = Font.Height;

			// Legend rows at the bottom: one entry per channel that names a legend.
			List<PlotChannelBase> legendItems = new List<PlotChannelBase>();
			foreach(PlotChannelBase c in Channels)
				if(Legends.Count > 0 && Find(Legends, c.LegendName) != null)
					legendItems.Add(c);
			List<Rectangle> legendRects = new List<Rectangle>();
			int lx = 4, ly = 0;
			foreach(PlotChannelBase c in legendItems)
			{
				int w = 20 + (int)g.MeasureString(c.TitleText, Font).Width + 12;
				if(lx + w > Width && lx > 4)
				{
					lx = 4;
					ly += fh + 4;
				}
				legendRects.Add(new Rectangle(lx, ly, w, fh + 4));
				lx += w;
			}
			int legendHeight = legendItems.Count > 0 ? ly + fh + 8 : 0;

			// Y axis columns, nearest to the data area first.
			List<PlotYAxis> yAxes = ByDockOrder(YAxes);
			List<int> yWidths = new List<int>();
			int left = 4;
			foreach(PlotYAxis a in yAxes)
			{
				float w = g.MeasureString(a.TitleText, Font).Width / 2;
				foreach(double v in a.ScaleDisplay.Majors(a.Min, a.Span))
					w = Math.Max(w, g.MeasureString(a.TextFormatting.Format(v), Font).Width);
				yWidths.Add((int)w + 12);
				left += (int)w + 12;
			}
			Rectangle data = Rectangle.FromLTRB(left, fh + 8, Width - 12,
				Height - legendHeight - (XAxes.Count > 0 ? 2 * fh + 10 : 4));
			if(data.Width <= 0 || data.Height <= 0)
				return;

			using(Pen frame = new Pen(Color.DimGray))
				g.DrawRectangle(frame, data);

			int x = data.Left;
			for(int i = 0; i < yAxes.Count; i++)
			{
				PlotYAxis a = yAxes[i];
				using(Pen p = new Pen(a.Color))
				using(Brush b = new SolidBrush(a.Color))
				{
					g.DrawLine(p, x, data.Top, x, data.Bottom);
					foreach(double v in a.ScaleDisplay.Majors(a.Min, a.Span))
					{
						float y = (float)(data.Bottom - a.ScaleRange.Fraction(v) * data.Height);
						string text = a.TextFormatting.Format(v);
						SizeF size = g.MeasureString(text, Font);
						g.DrawLine(p, x - 4, y, x, y);
						g.DrawString(text, Font, b, x - 5 - size.Width, y - size.Height / 2);
					}
					SizeF ts = g.MeasureString(a.TitleText, Font);
					g.DrawString(a.TitleText, Font, b, x - ts.Width / 2, 2);
				}
				x -= yWidths[i];
			}

			if(XAxes.Count > 0)
			{
				PlotXAxis a = ByDockOrder(XAxes)[0];
				using(Pen p = new Pen(a.Color))
				using(Brush b = new SolidBrush(a.Color))
				{
					g.DrawLine(p, data.Left, data.Bottom, data.Right, data.Bottom);
					foreach(double v in a.ScaleDisplay.Majors(a.Min, a.Span))
					{
						float px = (float)(data.Left + a.ScaleRange.Fraction(v) * data.Width);
						string text = a.TextFormatting.Format(v);
						SizeF size = g.MeasureString(text, Font);
						g.DrawLine(p, px, data.Bottom, px, data.Bottom + 4);
						g.DrawString(text, Font, b, px - size.Width / 2, data.Bottom + 5);
					}
					SizeF ts = g.MeasureString(a.TitleText, Font);
					g.DrawString(a.TitleText, Font, b, data.Left + (data.Width - ts.Width) / 2, data.Bottom + 5 + fh);
				}
			}

			// Traces, clipped to the data area.
			g.SetClip(data);
			for(int i = 0; i < Channels.Count; i++)
			{
				PlotChannelTrace t = Channels[i] as PlotChannelTrace;
				PlotAxis ax = Find(XAxes, Channels[i].XAxisName);
				PlotAxis ay = Find(YAxes, Channels[i].YAxisName);
				if(t == null || ax == null || ay == null || t.X.Count == 0)
					continue;
				// From the last point before the axis start to the first point after its end.
				int first = t.X.BinarySearch(ax.Min);
				first = Math.Max(0, (first < 0 ? ~first : first) - 1);
				List<PointF> points = new List<PointF>();
				for(int k = first; k < t.X.Count; k++)
				{
					double fy = Math.Max(-10, Math.Min(10, ay.ScaleRange.Fraction(t.Y[k])));
					points.Add(new PointF((float)(data.Left + ax.ScaleRange.Fraction(t.X[k]) * data.Width),
						(float)(data.Bottom - fy * data.Height)));
					if(t.X[k] > ax.Min + ax.Span)
						break;
				}
				using(Pen p = new Pen(palette[i % palette.Length]))
					if(points.Count > 1)
						g.DrawLines(p, points.ToArray());
					else
						g.DrawRectangle(p, points[0].X - 1, points[0].Y - 1, 2, 2);
			}
			g.ResetClip();

			for(int i = 0; i < legendItems.Count; i++)
			{
				Rectangle r = legendRects[i];
				r.Offset(0, Height - legendHeight + 4);
				using(Pen p = new Pen(palette[Channels.IndexOf(legendItems[i]) % palette.Length], 2))
					g.DrawLine(p, r.Left, r.Top + r.Height / 2, r.Left + 16, r.Top + r.Height / 2);
				using(Brush b = new SolidBrush(ForeColor))
					g.DrawString(legendItems[i].TitleText, Font, b, r.Left + 20, r.Top + 2);
			}
		}
	}
}
