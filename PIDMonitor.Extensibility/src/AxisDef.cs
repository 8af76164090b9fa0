/*
 * Holds the name, units and numeric range of one plot axis in mutable fields, set together by the
 * constructor and read or changed through matching properties.
 */
using System;

namespace PIDMonitor.Extensibility
{
	/// <summary>
	/// Plot axis definition.
	/// </summary>
	public class AxisDef : System.ICloneable
	{
		private string  _axisName;
		private string _units;
		private double _min;
		private double _max;
		
		public AxisDef( string name, string units, double min, double max)
		{
			_axisName = name;
			_units    = units;
			_min      = min;
			_max      = max;
		}

		public string AxisName
		{
			get {return _axisName;} 
			set {_axisName = value;}
		}
		
		public string Units
		{
			get {return _units;} 
			set {_units = value;}
		}

		public double Min
		{
			get {return _min;} 
			set {_min = value;}
		}

		public double Max
		{
			get {return _max;} 
			set {_max = value;}
		}

		#region ICloneable Members

		/// <summary>
		/// Builds a new AxisDef from the current field values; strings and doubles can't be changed
		/// in place, so later edits to either object leave the other alone.
		/// </summary>
		public object Clone()
		{
			return new AxisDef(_axisName,_units,_min,_max);
		}

		#endregion
	}
}
