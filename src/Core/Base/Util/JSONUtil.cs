using System.Collections.Generic;
using Ixdalor.Core.Base.Common;
using System;


namespace Ixdalor.Core.Base.Util
{
	public class JSONUtil {

		/// <summary>
		/// Serialize the specified obj.
		/// </summary>
		/// <returns>
		/// The serialize.
		/// </returns>
		/// <param name='obj'>
		/// Object.
		/// </param>
		public static string Serialize( object obj) {
			return Json.Serialize( obj);
		}


		/// <summary>
		/// A newline goes after every comma, including commas inside string values.
		/// </summary>
		public static string SerializeDebug( object obj) {
			string jsonStr = Json.Serialize( obj);
			return jsonStr.Replace(",",",\n");
		}

		/// <summary>
		/// Returns null when the top-level JSON value is not an object, for example an array.
		/// </summary>
		public static Dictionary<string, object> Deserialize( string jsonStr) {

			if(MLog.isTraceLogEnabled()) {
				MLog.v("Deserialize=" + jsonStr);
			}
			return ( Json.Deserialize( jsonStr) as Dictionary<string, object>);
		}
	}
}
