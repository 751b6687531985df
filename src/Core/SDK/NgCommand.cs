using System;
using System.Collections.Generic;
using Ixdalor.Core.Base.Net;

namespace Ixdalor.Core.SDK
{
	/// <summary>
	/// Ng command.
	/// </summary>
	internal class NgCommand
	{
		/// <summary>
		/// The promotion_did_finish_loading_ngcmd.
		/// </summary>
		public const string promotion_did_finish_loading_ngcmd = "/promotion_did_finish_loading";
		/// <summary>
		/// The dismiss_window_ngcmd.
		/// </summary>
		public const string dismiss_window_ngcmd = "/dismiss_window";
		/// <summary>
		/// The out_ngcmd.
		/// </summary>
		public const string out_ngcmd = "/out";
		/// <summary>
		/// The open_dashboard_ngcmd.
		/// </summary>
		public const string open_dashboard_ngcmd = "/open_dashboard";
		/// <summary>
		/// The ngcore.
		/// </summary>
		public const string ngcore = "ngcore";

		/// <summary>
		/// Determines whether is ng core cmd the specified uri.
		/// </summary>
		/// <returns>
		/// <c>true</c> if is ng core cmd the specified uri; otherwise, <c>false</c>.
		/// </returns>
		/// <param name='uri'>
		/// If set to <c>true</c> URI.
		/// </param>
		public static bool isNgCoreCmd(Uri uri) {
			if (uri == null) {
				return false;
			}

			return ngcore == uri.Scheme;
		}

		/// <summary>
		/// Dispose the specified uri and handleActions.
		/// </summary>
		/// <param name='uri'>
		/// URI.
		/// </param>
		/// <param name='handleActions'>
		/// Handle actions.
		/// </param>
		public static void Dispose(Uri uri, Dictionary<string, Action<Dictionary<string, string>>> handleActions = null) {
			if (uri == null) {
				return;
			}

			var queries = HttpUtils.ParseQuery (uri.Fragment.TrimStart(new char[]{'#'}));
			// LocalPath starts with "/", which matches the constants such as "/dismiss_window".
			var cmd = uri.LocalPath;
			Action<Dictionary<string, string>> action = null;
			// A command without a matching handler, or a call with no handler table, is silently
			// ignored.
			if (handleActions != null && handleActions.TryGetValue (cmd, out action)) {
				action.Invoke(queries);
			}
		}
	}
}
