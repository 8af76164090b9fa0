namespace SelleZo.J1939.Data
{
    using System;
    using System.Xml.Schema;
    using System.Xml.Serialization;
	using SelleZo.CAN;

    #region Public Classes
    #region PidDisplayConverter class
    /// <summary>
    /// Base class for formatting Pids.
    /// </summary>
    public class PidDisplayConverter
    {
        /// <summary>
        /// Converts the Pid value to a display string using default parameters.
        /// </summary>
        /// <param name="pid">The pid that is to displayed.</param>
        /// <param name="value">The value of the pid.</param>
        /// <returns></returns>
        public virtual string GetDisplayString(Pid pid, object value)
        {
            // The defaults are lookup on, units on, 2 decimals, and "-" for a null value.
            return GetDisplayString(pid, value, true, true, 2, "-", "-");
        }

        /// <summary>
        /// Converts the Pid value to a display string.
        /// </summary>
        /// <param name="pid">The pid that is to displayed.</param>
        /// <param name="value">The value of the pid.</param>
        /// <param name="doLookup">Indicates that the lookup enumeration should be used for numeric pid types.</param>
        /// <param name="appendUnits">Indicates that the measurement units should be appended to the display output.</param>
        /// <param name="significantDigits">The number of significant digits to display for numeric non-integer numbers.</param>
        /// <returns></returns>
        public virtual string GetDisplayString(Pid pid, object value, bool doLookup, bool appendUnits, int significantDigits, string nullDefault, string nullOtherDefault)
        {
            if (pid.IsNumeric)
            {
                System.Globalization.NumberFormatInfo numNumberFormat = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.CurrentCulture.NumberFormat.Clone();
                // Group separators are removed, so 12345 is shown as "12345" and not "12,345".
                numNumberFormat.NumberGroupSeparator = "";
                numNumberFormat.NumberGroupSizes = new int[] { };

                if (value == null)
                {
                    // A null value normally returns the placeholder text; only the text "0" makes
                    // it format as zero.
                    if (nullDefault != "0") return nullDefault;
                    value = (decimal)0;
                }

                System.Diagnostics.Debug.Assert(typeof(decimal) == value.GetType());

                decimal val = Convert.ToDecimal(value);

                if (doLookup)
                {
                    // try to find a lookup for the given value
					if (pid.Gain != (decimal)0){
						try
						{
							// Turns the engineering value back into the raw value for the lookup.
							// For example, value 10 with offset 0 and gain 0.5 gives raw 20.
							long hexValue = Convert.ToInt64(Math.Round((val - pid.Offset) / pid.Gain));
							if (pid.Lookup.ContainsKey(hexValue))
							{
								string display = pid.Lookup[hexValue].Display;
								if (display != null) return display;
							}
						}
						catch{}
					}
                }

                // no lookup avalable, default output

                if (Math.Truncate(pid.Gain) == pid.Gain && Math.Truncate(pid.Offset) == pid.Offset)
                    numNumberFormat.NumberDecimalDigits = 0;
                else
                    numNumberFormat.NumberDecimalDigits = significantDigits;

                string s = val.ToString("N", numNumberFormat);

                if (appendUnits && pid.Unit != null && pid.Unit != string.Empty)
                    s += " " + pid.Unit;

                return s;
            }
            else
            {
                if (value == null)
                    return nullOtherDefault;
                else if (pid.IsString)
                {
                    // concatenate string values by stripping out whitespace
                    string[] strValue = new string[((string[])value).Length];
                    for(int i = 0; i < strValue.Length; i++)
                    {
						strValue[i] = ((string[])value)[i].Trim();
                    }
					return String.Join(" ", strValue);
                }
                else
                    return value.ToString();
            }
        }
    }
    #endregion

    #region ArrayElementDisplayConverter class
    /// <summary>
    /// Class that formats array elements into a comma delimited display string
    /// </summary>
    public sealed class ArrayElementDisplayConverter : PidDisplayConverter
    {
        /// <summary>
        /// Ignores lookup, units, digits and nullDefault; formats only the array elements separated
        /// by commas.
        /// </summary>
        public override string GetDisplayString(Pid pid, object value, bool doLookup, bool appendUnits, int significantDigits, string nullDefault, string nullOtherDefault)
        {
            if (value == null) return nullOtherDefault;
            else if (value.GetType().IsArray)
            {
                Array dataArray = (Array)value;
                string[] strValues = new string[dataArray.Length];

                for (int i = 0; i < dataArray.Length; i++)
                {
                    strValues[i] = dataArray.GetValue(i).ToString();
                }

                return String.Join(", ", strValues);
            }
            else
                return value.ToString();
        }
    }
    #endregion
    #endregion
}
