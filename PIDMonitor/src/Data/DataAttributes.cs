/*
 * Declares the attributes that mark data classes and their properties for plotting. DefineAxis
 * goes on a class or interface and names an axis with its units and its min and max; a property
 * then refers to that axis by name through UseAxis. Plottable and its per-ECU variants (S3000,
 * MEFI5, MEFI6, A36) each hold a single flag. Each of these compares equal to another of its kind
 * by that flag alone and offers shared Default, Yes and No instances. Default and No both hold
 * false, while the parameterless constructor gives true.
 */
using System;
using System.Windows.Forms;

namespace PIDMonitor.Data
{
	/// <summary>
	/// AllowMultiple lets one class or interface declare several axes, one attribute per axis, and
	/// Inherited lets a derived class report its base class's axes when asked with inheritance.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited=true, AllowMultiple=true)]
	sealed class DefineAxisAttribute : Attribute
	{
		private string	_axisName;
		private string	_units;
		private double	_min;
		private double	_max;
		/// <summary>
		/// The values are stored as given, so nothing checks that min is below max or that the name
		/// is non-empty.
		/// </summary>
		public DefineAxisAttribute(string axisName, string units, double min, double max)
		{
			_axisName = axisName;
			_units    = units;
			_min      = min;
			_max      = max;
		}

		public string AxisName
		{
			get { return _axisName; }
		}

		public string Units
		{
			get { return _units; }
		}

		public double Min
		{
			get { return _min; }
		}

		public double Max
		{
			get { return _max; }
		}
	}

	/// <summary>
	/// Only one instance is allowed per property, so a property is either plottable or not and
	/// never both.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited=true, AllowMultiple=false)]
	sealed class PlottableAttribute : Attribute
	{
        /// <summary>
        /// Default carries false, the same value as No, so a lookup that falls back to Default
        /// treats the property as not plottable.
        /// </summary>
        public static readonly PlottableAttribute Default = new PlottableAttribute(false);
		public static readonly PlottableAttribute Yes = new PlottableAttribute(true);
		public static readonly PlottableAttribute No  = new PlottableAttribute(false);

		private bool _plottable;
		
		public bool Plottable
		{
			get { return _plottable; }
		}

		/// <summary>
		/// A bare [Plottable] with no argument therefore means true, which is the opposite of
		/// Default.
		/// </summary>
		public PlottableAttribute() : this(true) { }

		public PlottableAttribute(bool plottable)
		{
			_plottable = plottable;
		}
		/// <summary>
		/// Equality compares only the flag, so Yes equals any instance built with true, and Default
		/// equals No.
		/// </summary>
		public override bool Equals(object obj)
		{
			return (obj != null && _plottable == ((PlottableAttribute)obj)._plottable);
		}
		
		/// <summary>
		/// The hash comes from the same flag as Equals, so two instances that are equal also hash
		/// alike.
		/// </summary>
		public override int GetHashCode()
		{
			return _plottable.GetHashCode();
		}
	}
}
namespace PIDMonitor.Data
{
    /// <summary>
    /// This is the S3000 form of Plottable with the same rules; only the name of the property that
    /// exposes the flag differs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited=true, AllowMultiple=false)]
	sealed class S3000PlottableAttribute : Attribute
	{
        public static readonly S3000PlottableAttribute Default = new S3000PlottableAttribute(false);
		public static readonly S3000PlottableAttribute Yes = new S3000PlottableAttribute(true);
		public static readonly S3000PlottableAttribute No  = new S3000PlottableAttribute(false);
		
		private bool _plottable;
		
		public bool ECUtypeS3000Plottable
		{
			get { return _plottable; }
		}

		public S3000PlottableAttribute() : this(true) { }

		public S3000PlottableAttribute(bool plottable)
		{
			_plottable = plottable;
		}
		public override bool Equals(object obj)
		{
			return (obj != null && _plottable == ((S3000PlottableAttribute)obj)._plottable);
		}
		
		public override int GetHashCode()
		{
			return _plottable.GetHashCode();
		}
	}
}
namespace PIDMonitor.Data
{
    /// <summary>
    /// This is the MEFI5 form of Plottable, with the same defaults and the same flag-only equality.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited=true, AllowMultiple=false)]
    sealed class MEFI5PlottableAttribute : Attribute
	{
        public static readonly MEFI5PlottableAttribute Default = new MEFI5PlottableAttribute(false);
        public static readonly MEFI5PlottableAttribute Yes = new MEFI5PlottableAttribute(true);
        public static readonly MEFI5PlottableAttribute No = new MEFI5PlottableAttribute(false);
		
		private bool _plottable;
		
		public bool MEFI5Plottable
		{
			get { return _plottable; }
		}

        public MEFI5PlottableAttribute()
            : this(true)
        {
        }

        public MEFI5PlottableAttribute(bool plottable)
		{
			_plottable = plottable;
		}
		public override bool Equals(object obj)
		{
            return (obj != null && _plottable == ((MEFI5PlottableAttribute)obj)._plottable);
		}
		
		public override int GetHashCode()
		{
			return _plottable.GetHashCode();
		}
	}
}
namespace PIDMonitor.Data
{
    /// <summary>
    /// This is the MEFI6 form of Plottable, with the same defaults and the same flag-only equality.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited=true, AllowMultiple=false)]
    sealed class MEFI6PlottableAttribute : Attribute
	{
        public static readonly MEFI6PlottableAttribute Default = new MEFI6PlottableAttribute(false);
        public static readonly MEFI6PlottableAttribute Yes = new MEFI6PlottableAttribute(true);
        public static readonly MEFI6PlottableAttribute No = new MEFI6PlottableAttribute(false);
		
		private bool _plottable;
		
		public bool MEFI6Plottable
		{
			get { return _plottable; }
		}

        public MEFI6PlottableAttribute()
            : this(true)
        {
        }

        public MEFI6PlottableAttribute(bool plottable)
		{
			_plottable = plottable;
		}
		public override bool Equals(object obj)
		{
            return (obj != null && _plottable == ((MEFI6PlottableAttribute)obj)._plottable);
        }
		
		public override int GetHashCode()
		{
			return _plottable.GetHashCode();
		}
	}
}
namespace PIDMonitor.Data
{
    /// <summary>
    /// This is the A36 form of Plottable, with the same defaults and the same flag-only equality.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited=true, AllowMultiple=false)]
	sealed class A36PlottableAttribute : Attribute
	{
        public static readonly A36PlottableAttribute Default = new A36PlottableAttribute(false);
		public static readonly A36PlottableAttribute Yes = new A36PlottableAttribute(true);
		public static readonly A36PlottableAttribute No  = new A36PlottableAttribute(false);
		
		private bool _plottable;
		
		public bool A36Plottable
		{
			get { return _plottable; }
		}

		public A36PlottableAttribute() : this(true) { }

		public A36PlottableAttribute(bool plottable)
		{
			_plottable = plottable;
		}
		public override bool Equals(object obj)
		{
			return (obj != null && _plottable == ((A36PlottableAttribute)obj)._plottable);
		}
		
		public override int GetHashCode()
		{
			return _plottable.GetHashCode();
		}
	}
}
namespace PIDMonitor.Data
{
    [AttributeUsage(AttributeTargets.Property, Inherited=true, AllowMultiple=false)]
	sealed class UseAxisAttribute : Attribute
	{
		/// <summary>
		/// Default carries an empty axis name, which matches no axis declared with a real name.
		/// </summary>
		public static readonly UseAxisAttribute Default = new UseAxisAttribute(string.Empty);
		
		private string _axisName;

		public UseAxisAttribute(string axisName)
		{
			_axisName = axisName;
		}
		public string AxisName
		{
			get { return _axisName; }
		}
	}
}
namespace PIDMonitor.Data
{
    /// <summary>
    /// Unlike the other property attributes, Inherited is false, so an overriding property does not
    /// report its base's IsData, and AllowMultiple is true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited=false, AllowMultiple=true)]
	sealed class IsDataAttribute : Attribute
	{
		public static IsDataAttribute Default = new IsDataAttribute(false);
		public static IsDataAttribute Yes = new IsDataAttribute(true);
		public static IsDataAttribute No = new IsDataAttribute(false);
		
		private bool isData;

		public IsDataAttribute(bool isData)
		{
			this.isData = isData;
		}

		public IsDataAttribute() : this(true) {}
	}
}
