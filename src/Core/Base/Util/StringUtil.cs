using System;

namespace Ixdalor.Core.Base.Util
{
	/// <summary>
	/// String util.
	/// </summary>
    public class StringUtil
    {
		/// <summary>
		/// Trues the specified value.
		/// </summary>
		/// <returns>
		/// The specified value.
		/// </returns>
		/// <param name='value'>
		/// If set to <c>true</c> value.
		/// </param>
		public static bool True(string value) {
			// Case-insensitive check. Only "1" and "true" count, so "yes" or " true" give false.
			if(string.IsNullOrEmpty(value)) {
				return false;
			}
			value = value.ToLower();
			return value == "1" || value == "true";
		}
    }
}
