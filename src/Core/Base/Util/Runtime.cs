/*
 * Answers platform questions through Unity's Application and SystemInfo, logs graphics, time zone
 * and screen details, makes persistent identifiers for editor and desktop runs, and runs external
 * processes. The identifier getters create a value once, keep it in PlayerPrefs and return the
 * kept value afterwards; on other platforms they throw. ExecCommand starts a hidden process with
 * redirected streams and returns its standard output only when it exits with code zero.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Diagnostics;
using Ixdalor.Core.Base.Common;

namespace Ixdalor.Core.Base.Util{
	public class Runtime{

		/// <summary>
		/// Covers Windows and macOS editors and players; any other platform, Linux included, gives
		/// false.
		/// </summary>
		public static bool IsUnityEditorOrPCPlayer() {
			return Application.platform == RuntimePlatform.WindowsEditor ||
				Application.platform == RuntimePlatform.WindowsPlayer ||
				Application.platform == RuntimePlatform.OSXEditor ||
				Application.platform == RuntimePlatform.OSXPlayer;
		}

		public static bool IsWindowsUnityEditorOrPCPlayer() {
			return Application.platform == RuntimePlatform.WindowsEditor ||Application.platform == RuntimePlatform.WindowsPlayer;
		}

		public static bool IsAndroid() {
			return Application.platform == RuntimePlatform.Android;
		}

		public static bool IsIOS() {
			return Application.platform == RuntimePlatform.IPhonePlayer;
		}

		/// <summary>
		/// Checks only for the text "Simulator" in the device name, case-sensitively, not the
		/// platform.
		/// </summary>
		public static bool IsIOSSimulator(){
			return SystemInfo.deviceName.IndexOf ("Simulator") != -1;
		}

		public static bool IsNetworkAvailable () {
			return Application.internetReachability != NetworkReachability.NotReachable;
		}

		/// <summary>
		/// Gives the same result as IsUnityEditorOrPCPlayer.
		/// </summary>
		public static bool IsRunnableInUnityEditor() {
            if(IsUnityEditorOrPCPlayer()) {
			    return true;
			}
			return false;
		}
		
		public static void DumpEnv() {
			if(MLog.isDebugLogEnabled()) {
                MLog.df("Env graphicsgraphicsDeviceName={0}, graphicsDeviceVendor={1}, graphicsDeviceVendorID={2}, graphicsDeviceVersion={3}", 
					SystemInfo.graphicsDeviceName,
					SystemInfo.graphicsDeviceVendor, 
					SystemInfo.graphicsDeviceVendorID, 
					SystemInfo.graphicsDeviceVersion); 
				MLog.df("TimeZoneStandardName={0}, DaylightName={1}", System.TimeZone.CurrentTimeZone.StandardName, System.TimeZone.CurrentTimeZone.DaylightName); 
				MLog.df("Screen Screen.height={0}, Screen.width={1}, dpi={2}, orientation={3}", Screen.height, Screen.width, Screen.dpi, Screen.orientation); 
			}
		}

		public static string GetDUID() {
			if(Runtime.IsUnityEditorOrPCPlayer()) {
                string DUID;
                // An empty stored string counts as absent, so a fresh GUID is made and kept;
                // PlayerPrefs.Save writes it out at once rather than waiting for the application
                // to quit.
                if(string.IsNullOrEmpty(PlayerPrefs.GetString("EDITOR_DUID_KEY_NAME"))){
                    DUID = Runtime.GetGUID();
                    PlayerPrefs.SetString("EDITOR_DUID_KEY_NAME", DUID);
                    PlayerPrefs.Save();
                }else{
                    DUID = PlayerPrefs.GetString("EDITOR_DUID_KEY_NAME");
                }
                return DUID;
			} else { 
				throw new Exception("Illegal state exception in development.");
			}
		}

		public static string GetHashDeviceId() {
			if(Runtime.IsUnityEditorOrPCPlayer()) {
                string hashDeviceId;
                if(string.IsNullOrEmpty(PlayerPrefs.GetString("EDITOR_DEVICE_ID"))){
                    // The kept value is the SHA-1 hex of a fresh GUID under its own key, so it
                    // bears no relation to the value GetDUID returns.
                    hashDeviceId = SHA1Util.GetSHA1Hex(Runtime.GetGUID());
                    PlayerPrefs.SetString("EDITOR_DEVICE_ID", hashDeviceId);
                    PlayerPrefs.Save();
                }else{
                    hashDeviceId = PlayerPrefs.GetString("EDITOR_DEVICE_ID");
                }
                return hashDeviceId;
			} else { 
				throw new Exception("Illegal state exception in development.");
			}
		}

        public static string GetGUID(){
            return System.Guid.NewGuid().ToString();
        }

		/// <summary>
		/// ExecCommand only works in the Unity editor or a PC player
		/// </summary>
		/// <param name='appPath'>
		/// Application path.
		/// </param>
		/// <param name='args'>
		/// Command arguments.
		/// </param>
		/// <param name='workingDir'>
		/// Working directory.
		/// </param>
		public static string ExecCommand(string appPath, string args, string workingDir) {
			// Null comes back for a wrong platform, an empty app path, a nonzero exit code or any
			// exception, so callers cannot tell these cases apart.
			if(!Runtime.IsUnityEditorOrPCPlayer()) {
				return null;
			}
			ProcessStartInfo startInfo = new ProcessStartInfo();

			// set up command
			if(!string.IsNullOrEmpty(appPath)) {
				startInfo.FileName = appPath;
			} else {
				MLog.e("ExecCommand failed: app is null.");
				return null;
			}

			// set up command arguments
			if(!string.IsNullOrEmpty(args)) {
				startInfo.Arguments = args;
			}

			// set up command working dir
			if(!string.IsNullOrEmpty(workingDir)) {
				startInfo.WorkingDirectory = workingDir;
			}

			startInfo.WindowStyle = ProcessWindowStyle.Hidden;
			startInfo.RedirectStandardOutput = true;
			startInfo.RedirectStandardError = true;
			startInfo.RedirectStandardInput = false;
			// UseShellExecute must be false for the standard streams to be redirected.
			startInfo.UseShellExecute = false;
			startInfo.CreateNoWindow = true;

			string output = null;

			try {
				using Process process = Process.Start(startInfo);
				// Standard error is drained asynchronously while standard output is read to the
				// end, so a full error pipe cannot stall the child while this thread waits on
				// output.
				var error_read = process.StandardError.ReadToEndAsync();
				string output_str = process.StandardOutput.ReadToEnd();
				string error_str = error_read.Result;
				MLog.i("STDOUT : " + output_str);
				MLog.i("STDERR : " + error_str);
				MLog.i("CURRENT DIR" + System.IO.Directory.GetCurrentDirectory());
				process.WaitForExit();
				// A nonzero exit code discards the captured output and returns null, though both
				// streams were already logged above.
				if(process.ExitCode != 0) {
					MLog.e("ExecCommand failed: " + appPath + " " + args);
					return null;
				}
				output = output_str;
				process.Close();
			} catch(Exception e) {
				MLog.ex(e);
				return null;
			}

			return output;
		}
	}
}
