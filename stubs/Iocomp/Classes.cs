// Stand-in for Iocomp's instrumentation and plotting WinForms controls: the types, delegates and
// setting classes the program uses. Plain code, no look-alike of the real library.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Iocomp.Types;

namespace Iocomp.Types
{
	public enum PrecisionStyle { FixedDecimalPoints }

	public enum PointerStyleGaugeAngular { Line, Arrow }

	public enum ScaleGeneratorStyle { Auto, Fixed }

	public enum AlignmentQuadSide { Bottom }
}

namespace Iocomp.Delegates
{
	public delegate void ValueBooleanEventHandler(object sender, Iocomp.Classes.ValueBooleanEventArgs e);

	public delegate void ValueDoubleEventHandler(object sender, Iocomp.Classes.ValueDoubleEventArgs e);
}

namespace Iocomp.Classes
{
	public class ValueBooleanEventArgs : EventArgs
	{
		public readonly bool Value;

		public ValueBooleanEventArgs(bool value) { Value = value; }
	}

	public class ValueDoubleEventArgs : EventArgs
	{
		public readonly double Value;

		public ValueDoubleEventArgs(double value) { Value = value; }
	}

	/// <summary>Implemented by the controls that own settings parts; told when a part changes.</summary>
	internal interface IPartOwner
	{
		void PartChanged();
	}

	/// <summary>
	/// A group of settings of a control. A change walks up to the owning control, which repaints.
	/// </summary>
	public abstract class Part
	{
		// The Part or IPartOwner control this part belongs to.
		internal object Up;

		internal void Changed()
		{
			Part p = Up as Part;
			if(p != null)
				p.Changed();
			else if(Up is IPartOwner)
				((IPartOwner)Up).PartChanged();
		}

		protected void Set<T>(ref T field, T value)
		{
			if(EqualityComparer<T>.Default.Equals(field, value))
				return;
			field = value;
			Changed();
		}
	}

	/// <summary>A list of parts that belong to one control; adding or removing repaints it.</summary>
	public class PartCollection<T> : Collection<T> where T : Part
	{
		private readonly object owner;

		internal PartCollection(object owner) { this.owner = owner; }

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			item.Up = owner;
			item.Changed();
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			((IPartOwner)owner).PartChanged();
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			((IPartOwner)owner).PartChanged();
		}
	}

	public class ValueBoolean : Part
	{
		private bool value;

		public bool AsBoolean { get { return value; } set { Set(ref this.value, value); } }
	}

	public class ValueString : Part
	{
		private string value = "";

		public string AsString { get { return value; } set { Set(ref this.value, value); } }
	}

	/// <summary>
	/// A number with the range an edit box accepts. Converts to and from double, so code can use
	/// it as a plain number.
	/// </summary>
	public class ValueDouble : Part
	{
		private double value;
		private double min = 0;
		private double max = 100;

		public double AsDouble { get { return value; } set { Set(ref this.value, value); } }

		public int AsInteger { get { return (int)Math.Round(value); } set { AsDouble = value; } }

		public double Min { get { return min; } set { Set(ref min, value); } }

		public double Max { get { return max; } set { Set(ref max, value); } }

		public static implicit operator double(ValueDouble v) { return v.AsDouble; }

		public static implicit operator ValueDouble(double d) { return new ValueDouble { AsDouble = d }; }
	}

	public class TextFormatting : Part
	{
		private string unitsText = "";
		private int precision = 2;
		private PrecisionStyle precisionStyle = PrecisionStyle.FixedDecimalPoints;

		public string UnitsText { get { return unitsText; } set { Set(ref unitsText, value); } }

		public int Precision { get { return precision; } set { Set(ref precision, value); } }

		public PrecisionStyle PrecisionStyle { get { return precisionStyle; } set { Set(ref precisionStyle, value); } }

		public string Format(double v)
		{
			return v.ToString("F" + precision) + unitsText;
		}
	}

	public class Alignment : Part
	{
		private StringAlignment style = StringAlignment.Near;

		public StringAlignment Style { get { return style; } set { Set(ref style, value); } }
	}

	public class TextLayout : Part
	{
		public TextLayout() { AlignmentHorizontal = new Alignment { Up = this }; }

		public Alignment AlignmentHorizontal { get; private set; }
	}

	public class Bezel : Part
	{
		private int thickness = 1;

		public int Thickness { get { return thickness; } set { Set(ref thickness, value); } }
	}

	public class Indicator : Part
	{
		private Color colorActive = Color.Lime;
		private Color colorInactive = Color.Green;
		private bool colorInactiveAuto = true;
		private string text = "";

		public Indicator() { Bezel = new Bezel { Up = this }; }

		public Bezel Bezel { get; private set; }

		public Color ColorActive { get { return colorActive; } set { Set(ref colorActive, value); } }

		public Color ColorInactive { get { return colorInactive; } set { Set(ref colorInactive, value); } }

		/// <summary>When set, the inactive colour is a dark shade of ColorActive.</summary>
		public bool ColorInactiveAuto { get { return colorInactiveAuto; } set { Set(ref colorInactiveAuto, value); } }

		public string Text { get { return text; } set { Set(ref text, value); } }
	}

	public class ColorSection : Part
	{
		private Color color = Color.Red;
		private double start;
		private double stop;

		public Color Color { get { return color; } set { Set(ref color, value); } }

		public double Start { get { return start; } set { Set(ref start, value); } }

		public double Stop { get { return stop; } set { Set(ref stop, value); } }
	}

	public class Pointer : Part
	{
		private Color color = Color.Black;

		public Pointer() { Value = new ValueDouble { Up = this }; }

		public Color Color { get { return color; } set { Set(ref color, value); } }

		public ValueDouble Value { get; private set; }
	}

	public class PointerGaugeAngular : Pointer
	{
		private int margin;
		private int size = 1;
		private PointerStyleGaugeAngular style = PointerStyleGaugeAngular.Line;

		public int Margin { get { return margin; } set { Set(ref margin, value); } }

		public int Size { get { return size; } set { Set(ref size, value); } }

		public PointerStyleGaugeAngular Style { get { return style; } set { Set(ref style, value); } }
	}

	public class PointerGaugeLinear : Pointer
	{
	}

	public class Hub : Part
	{
		private int size = 2;

		public int Size { get { return size; } set { Set(ref size, value); } }
	}

	/// <summary>The value range of a scale and, for an angular gauge, the angles it is drawn over
	/// (degrees counter-clockwise from three o'clock; values grow clockwise).</summary>
	public class ScaleRange : Part
	{
		private double min = 0;
		private double span = 100;
		private double angleMin = 225;
		private double angleSpan = 270;

		public double Min { get { return min; } set { Set(ref min, value); } }

		public double Span { get { return span; } set { Set(ref span, value); } }

		public double AngleMin { get { return angleMin; } set { Set(ref angleMin, value); } }

		public double AngleSpan { get { return angleSpan; } set { Set(ref angleSpan, value); } }

		/// <summary>Where v lies in the range, 0 at Min and 1 at Min + Span.</summary>
		internal double Fraction(double v)
		{
			return span == 0 ? 0 : (v - min) / span;
		}
	}

	public class ScaleGeneratorAuto : Part
	{
		private int minorCount = 1;

		public int MinorCount { get { return minorCount; } set { Set(ref minorCount, value); } }
	}

	public class ScaleGeneratorFixed : Part
	{
		private int majorCount = 5;

		public int MajorCount { get { return majorCount; } set { Set(ref majorCount, value); } }
	}

	public class ScaleTick : Part
	{
		private int length = 4;

		public int Length { get { return length; } set { Set(ref length, value); } }
	}

	/// <summary>How a scale places and labels its ticks.</summary>
	public class ScaleDisplay : Part
	{
		private ScaleGeneratorStyle generatorStyle = ScaleGeneratorStyle.Auto;

		public ScaleDisplay()
		{
			GeneratorAuto = new ScaleGeneratorAuto { Up = this };
			GeneratorFixed = new ScaleGeneratorFixed { Up = this };
			TextFormatting = new TextFormatting { Up = this };
			TickMid = new ScaleTick { Up = this };
		}

		public ScaleGeneratorAuto GeneratorAuto { get; private set; }

		public ScaleGeneratorFixed GeneratorFixed { get; private set; }

		public ScaleGeneratorStyle GeneratorStyle { get { return generatorStyle; } set { Set(ref generatorStyle, value); } }

		public TextFormatting TextFormatting { get; private set; }

		public ScaleTick TickMid { get; private set; }

		/// <summary>
		/// Major tick values: Fixed spreads MajorCount ticks from min to min + span; Auto takes a
		/// round step of about a fifth of the span.
		/// </summary>
		internal List<double> Majors(double min, double span)
		{
			List<double> list = new List<double>();
			if(span <= 0)
				return list;
			if(generatorStyle == ScaleGeneratorStyle.Fixed)
			{
				for(int i = 0; i < GeneratorFixed.MajorCount; i++)
					list.Add(min + span * i / Math.Max(1, GeneratorFixed.MajorCount - 1));
				return list;
			}
			double raw = span / 5;
			double mag = Math.Pow(10, Math.Floor(Math.Log10(raw)));
			double n = raw / mag;
			double step = (n < 1.5 ? 1 : n < 3 ? 2 : n < 7 ? 5 : 10) * mag;
			for(double v = Math.Ceiling(min / step - 1e-9) * step; v <= min + span + step * 1e-9; v += step)
				list.Add(Math.Abs(v) < step * 1e-9 ? 0 : v);
			return list;
		}
	}

	/// <summary>
	/// Base of the stand-in controls: double-buffered, may be transparent, and repaints when a
	/// setting changes unless between LoadingBegin and LoadingEnd.
	/// </summary>
	public abstract class ControlBase : Control, IPartOwner
	{
		private bool loading;

		protected ControlBase()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw
				| ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
		}

		public void LoadingBegin() { loading = true; }

		public void LoadingEnd()
		{
			loading = false;
			PartChanged();
		}

		void IPartOwner.PartChanged() { PartChanged(); }

		protected virtual void PartChanged()
		{
			if(!loading)
				Invalidate();
		}

		/// <summary>Text in a colour that reads on the given background.</summary>
		internal static Color Contrast(Color back)
		{
			return back.GetBrightness() > 0.5f ? Color.Black : Color.White;
		}
	}
}
