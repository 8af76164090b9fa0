// Stand-in for Iocomp's standard instrumentation WinForms controls (lamps, readouts, edit box,
// switch, gauges). Plain controls that keep what is set on them and draw it simply.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using Iocomp.Classes;
using Iocomp.Delegates;
using Iocomp.Types;

namespace Iocomp.Instrumentation.Standard
{
	/// <summary>A round lamp: ColorActive while Value is true, else the inactive colour.</summary>
	public class Led : ControlBase
	{
		public Led()
		{
			Value = new ValueBoolean { Up = this };
			Indicator = new Indicator { Up = this };
		}

		public ValueBoolean Value { get; private set; }

		public Indicator Indicator { get; private set; }

		protected override void OnPaint(PaintEventArgs e)
		{
			Color lamp = Value.AsBoolean ? Indicator.ColorActive
				: Indicator.ColorInactiveAuto ? ControlPaint.Dark(Indicator.ColorActive) : Indicator.ColorInactive;
			int t = Indicator.Bezel.Thickness;
			Rectangle r = new Rectangle(1, 1, Math.Min(Width, Height) - 3, Math.Min(Width, Height) - 3);
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			using(Brush b = new SolidBrush(lamp))
				e.Graphics.FillEllipse(b, r);
			if(t > 0)
				using(Pen p = new Pen(Color.DimGray, t))
					e.Graphics.DrawEllipse(p, r);
			TextRenderer.DrawText(e.Graphics, Indicator.Text, Font, r, ControlBase.Contrast(lamp),
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}
	}

	/// <summary>A push switch: a click toggles Value; ValueChanged is raised whenever Value changes.</summary>
	public class SwitchLed : ControlBase
	{
		private int borderThickness = 1;
		private bool last;

		public event ValueBooleanEventHandler ValueChanged;

		public SwitchLed() { Value = new ValueBoolean { Up = this }; }

		public ValueBoolean Value { get; private set; }

		public int BorderThickness { get { return borderThickness; } set { borderThickness = value; Invalidate(); } }

		protected override void PartChanged()
		{
			base.PartChanged();
			if(Value.AsBoolean != last)
			{
				last = Value.AsBoolean;
				if(ValueChanged != null)
					ValueChanged(this, new ValueBooleanEventArgs(last));
			}
		}

		protected override void OnClick(EventArgs e)
		{
			Value.AsBoolean = !Value.AsBoolean;
			base.OnClick(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
			using(Pen p = new Pen(ForeColor, borderThickness))
				e.Graphics.DrawRectangle(p, r);
			Rectangle lamp = new Rectangle(Width / 4, Height / 4, Width / 2, Height / 2);
			using(Brush b = new SolidBrush(Value.AsBoolean ? Color.Lime : Color.DarkGreen))
				e.Graphics.FillRectangle(b, lamp);
			if(Value.AsBoolean)
				ControlPaint.DrawMenuGlyph(e.Graphics, lamp, MenuGlyph.Checkmark);
		}
	}

	/// <summary>Base of the readouts: draws DisplayText in ForeColor, aligned by TextLayout.</summary>
	public abstract class DisplayBase : ControlBase
	{
		protected DisplayBase() { TextLayout = new TextLayout { Up = this }; }

		public TextLayout TextLayout { get; private set; }

		protected abstract string DisplayText { get; }

		protected override void OnPaint(PaintEventArgs e)
		{
			ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.SunkenOuter);
			using(StringFormat f = new StringFormat { Alignment = TextLayout.AlignmentHorizontal.Style, LineAlignment = StringAlignment.Center })
			using(Brush b = new SolidBrush(ForeColor))
				e.Graphics.DrawString(DisplayText, Font, b, new RectangleF(2, 0, Width - 4, Height), f);
		}
	}

	public class DisplayDouble : DisplayBase
	{
		public DisplayDouble()
		{
			Value = new ValueDouble { Up = this };
			TextFormatting = new TextFormatting { Up = this };
		}

		public ValueDouble Value { get; private set; }

		public TextFormatting TextFormatting { get; private set; }

		protected override string DisplayText { get { return TextFormatting.Format(Value.AsDouble); } }
	}

	public class DisplayString : DisplayBase
	{
		public DisplayString() { Value = new ValueString { Up = this }; }

		public ValueString Value { get; private set; }

		protected override string DisplayText { get { return Value.AsString; } }
	}

	/// <summary>
	/// A number edit box showing Value with TextFormatting. Enter or leaving the box takes the typed
	/// number, held to Value.Min..Value.Max. ValueChanged is raised whenever the number changes.
	/// Value also reads and takes a plain number; taking one keeps Min and Max.
	/// </summary>
	public class EditDouble : TextBox, IPartOwner
	{
		private readonly ValueDouble value;
		private double last;

		public event ValueDoubleEventHandler ValueChanged;

		public EditDouble()
		{
			value = new ValueDouble { Up = this };
			TextFormatting = new TextFormatting { Up = this };
			Text = TextFormatting.Format(0);
		}

		public ValueDouble Value { get { return value; } set { this.value.AsDouble = value.AsDouble; } }

		public TextFormatting TextFormatting { get; private set; }

		public void LoadingBegin() { }

		public void LoadingEnd() { }

		void IPartOwner.PartChanged()
		{
			Text = TextFormatting.Format(value.AsDouble);
			if(value.AsDouble != last)
			{
				last = value.AsDouble;
				if(ValueChanged != null)
					ValueChanged(this, new ValueDoubleEventArgs(last));
			}
		}

		private void TakeText()
		{
			string s = Text.Trim();
			string units = TextFormatting.UnitsText.Trim();
			if(units.Length > 0 && s.EndsWith(units))
				s = s.Substring(0, s.Length - units.Length);
			double d;
			if(double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d))
				value.AsDouble = Math.Max(value.Min, Math.Min(value.Max, d));
			Text = TextFormatting.Format(value.AsDouble);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if(e.KeyChar == '\r')
			{
				e.Handled = true;
				TakeText();
			}
			base.OnKeyPress(e);
		}

		protected override void OnLeave(EventArgs e)
		{
			TakeText();
			base.OnLeave(e);
		}
	}

	/// <summary>A round gauge: colour sections, ticks and labels along an arc, and a needle per pointer.</summary>
	public class GaugeAngular : ControlBase
	{
		private int innerRadius;

		public GaugeAngular()
		{
			Pointers = new PartCollection<PointerGaugeAngular>(this);
			ColorSections = new PartCollection<ColorSection>(this);
			Hub = new Hub { Up = this };
			ScaleDisplay = new ScaleDisplay { Up = this };
			ScaleRange = new ScaleRange { Up = this };
		}

		public PartCollection<PointerGaugeAngular> Pointers { get; private set; }

		public PartCollection<ColorSection> ColorSections { get; private set; }

		public Hub Hub { get; private set; }

		public int InnerRadius { get { return innerRadius; } set { innerRadius = value; Invalidate(); } }

		public ScaleDisplay ScaleDisplay { get; private set; }

		public ScaleRange ScaleRange { get; private set; }

		// Angle in degrees, counter-clockwise from three o'clock, of value v.
		private double Angle(double v)
		{
			double f = Math.Max(0, Math.Min(1, ScaleRange.Fraction(v)));
			return ScaleRange.AngleMin - f * ScaleRange.AngleSpan;
		}

		private static PointF At(PointF c, double radius, double angle)
		{
			double a = angle * Math.PI / 180;
			return new PointF((float)(c.X + radius * Math.Cos(a)), (float)(c.Y - radius * Math.Sin(a)));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;

			// Fit the arc and the centre into the control.
			double x0 = 0, x1 = 0, y0 = 0, y1 = 0;
			for(int i = 0; i <= 36; i++)
			{
				PointF p = At(PointF.Empty, 1, ScaleRange.AngleMin - ScaleRange.AngleSpan * i / 36);
				x0 = Math.Min(x0, p.X); x1 = Math.Max(x1, p.X);
				y0 = Math.Min(y0, p.Y); y1 = Math.Max(y1, p.Y);
			}
			float r = (float)Math.Min((Width - 8) / (x1 - x0), (Height - 8) / (y1 - y0));
			if(r <= 10)
				return;
			PointF c = new PointF((float)(Width / 2 - r * (x0 + x1) / 2), (float)(Height / 2 - r * (y0 + y1) / 2));
			RectangleF band = new RectangleF(c.X - r + 2, c.Y - r + 2, 2 * r - 4, 2 * r - 4);

			foreach(ColorSection s in ColorSections)
			{
				double a0 = Angle(s.Start), a1 = Angle(s.Stop);
				using(Pen p = new Pen(s.Color, 4))
					g.DrawArc(p, band, (float)-a0, (float)(a0 - a1));
			}

			using(Pen p = new Pen(ForeColor))
			using(Brush b = new SolidBrush(ForeColor))
			{
				g.DrawArc(p, band, (float)-Angle(ScaleRange.Min), (float)ScaleRange.AngleSpan);
				System.Collections.Generic.List<double> majors = ScaleDisplay.Majors(ScaleRange.Min, ScaleRange.Span);
				int minor = ScaleDisplay.GeneratorAuto.MinorCount;
				for(int i = 0; i < majors.Count; i++)
				{
					double a = Angle(majors[i]);
					g.DrawLine(p, At(c, r, a), At(c, r - 8, a));
					string text = ScaleDisplay.TextFormatting.Format(majors[i]);
					SizeF size = g.MeasureString(text, Font);
					PointF t = At(c, r - 10 - Math.Max(size.Width, size.Height) / 2, a);
					g.DrawString(text, Font, b, t.X - size.Width / 2, t.Y - size.Height / 2);
					if(i + 1 < majors.Count)
						for(int k = 1; k <= minor; k++)
						{
							double am = Angle(majors[i] + (majors[i + 1] - majors[i]) * k / (minor + 1));
							int len = 2 * k == minor + 1 ? ScaleDisplay.TickMid.Length : 3;
							g.DrawLine(p, At(c, r, am), At(c, r - len, am));
						}
				}
			}

			foreach(PointerGaugeAngular ptr in Pointers)
			{
				double a = Angle(ptr.Value.AsDouble);
				using(Brush b = new SolidBrush(ptr.Color))
					if(ptr.Style == PointerStyleGaugeAngular.Arrow)
					{
						float w = ptr.Size * 1.5f + 1;
						g.FillPolygon(b, new PointF[] { At(c, r - ptr.Margin, a), At(c, w, a + 90), At(c, w, a - 90) });
					}
					else
						using(Pen p = new Pen(ptr.Color, ptr.Size))
							g.DrawLine(p, c, At(c, r - ptr.Margin, a));
			}
			float h = Hub.Size * 2 + 2;
			using(Brush b = new SolidBrush(ForeColor))
				g.FillEllipse(b, c.X - h, c.Y - h, 2 * h, 2 * h);
		}
	}

	/// <summary>A bar gauge: each pointer fills the bar from ScaleRange.Min up to its value,
	/// upwards when the control is taller than wide, else rightwards.</summary>
	public class GaugeLinear : ControlBase
	{
		public GaugeLinear()
		{
			Pointers = new PartCollection<PointerGaugeLinear>(this);
			ScaleRange = new ScaleRange { Up = this };
		}

		public PartCollection<PointerGaugeLinear> Pointers { get; private set; }

		public ScaleRange ScaleRange { get; private set; }

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle r = new Rectangle(2, 2, Width - 5, Height - 5);
			foreach(PointerGaugeLinear ptr in Pointers)
			{
				float f = (float)Math.Max(0, Math.Min(1, ScaleRange.Fraction(ptr.Value.AsDouble)));
				RectangleF bar = Height > Width
					? new RectangleF(r.X, r.Bottom - r.Height * f, r.Width, r.Height * f)
					: new RectangleF(r.X, r.Y, r.Width * f, r.Height);
				using(Brush b = new SolidBrush(ptr.Color))
					e.Graphics.FillRectangle(b, bar);
			}
			using(Pen p = new Pen(ForeColor))
				e.Graphics.DrawRectangle(p, r);
		}
	}
}
