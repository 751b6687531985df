/*
 * Reads and writes objects as XML with XmlSerializer in three places: Unity Resources text assets
 * for reading, the project's Assets/Ixdalor/Resources folder for writing, and files under
 * Application.persistentDataPath, plus plain in-memory strings. File names get the .xml suffix
 * appended, while Resources loads take the bare name. Asset access and persistent-data access each
 * run under their own static lock, so calls on one store are serialized without blocking the
 * other. Most failures are logged and returned as null or false; the platform check instead throws
 * for the file-based saves and for the persistent-data load.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;
using Ixdalor.Core.Base.Common;

namespace Ixdalor.Core.Base.Util
{
	/// <summary>
	/// XmlSerializer serialization helper.
	/// </summary>
	public class SerializeXmlUtil
	{
		#region Field private property
		/// <summary>
		/// Appended to every file name on disk; LoadFromAssets does not use it because
		/// Resources.Load takes names without an extension.
		/// </summary>
		private const string SUFFIX = ".xml";
		/// <summary>
		/// Relative to the process working directory; GetPath runs once during static
		/// initialization, so on a Windows player the separators become backslashes.
		/// </summary>
		private static string ASSETS_PATH = GetPath("Assets/Ixdalor/Resources/");
		private static string DATA_PATH = Application.persistentDataPath;
		
		private static readonly object assetsSyncLock = new object();
		private static readonly object dataSyncLock = new object();
		
		/// <summary>
		/// false turns off the byte-order mark, so files written by Save and strings from
		/// toXMLString start without one.
		/// </summary>
		private static readonly UTF8Encoding UTF8Enc = new UTF8Encoding(false);

		#endregion

		#region Load From Asset
		/// <summary>
		/// Load the specified name and type.
		/// </summary>
		/// <param name='name'>
		/// Name.
		/// </param>
		/// <param name='type'>
		/// Type.
		/// </param>
		public static object LoadFromAssets(string name, Type type)
		{
			lock (assetsSyncLock)
			{
				try
				{
					// A missing asset and an asset that is not a TextAsset both give null here and
					// are logged as not existing.
					TextAsset text = Resources.Load(name) as TextAsset;
					if (text == null)
					{
						MLog.ifo("{0} dose not exists.", name);
						return null;
					}
					// Dumps the whole raw text only when debug logging is on.
					if (MLog.isDebugLogEnabled()) {
						MLog.d (text.text);
					}
					

					XmlSerializer serializer = new XmlSerializer(type);
					using (var stream = new MemoryStream(text.bytes))
					{
						// Returning inside using still disposes the stream; a deserialization
						// error is caught below and gives null.
						return serializer.Deserialize(stream);
					}
				}
				catch (Exception ex)
				{
					MLog.e("Unable to load from " + name);
					MLog.ex(ex);
					return null;
				}
			}

		}
		#endregion

		#region Save To Asset
		/// <summary>
		/// Save the specified name and obj.
		/// </summary>
		/// <param name='name'>
		/// Name.
		/// </param>
		/// <param name='obj'>
		/// Object.
		/// </param>
		public static void SaveToAssets(string name, object obj) {
			// Throws before taking the lock, so callers on other platforms get an exception
			// instead of the logged failure path below.
			if(!Runtime.IsUnityEditorOrPCPlayer()){
				throw new Exception("illegal state exception!!");
			}

			lock (assetsSyncLock) {
				try {
					// For example, name "Settings/app" gives
					// "Assets/Ixdalor/Resources/Settings/app.xml"; FileStream does not create the
					// subfolder, so it must already exist.
					string path = ASSETS_PATH + name + SUFFIX;

					using(var  stream = new FileStream(path, FileMode.Create))
					{
						// Encoding.UTF8 writes a byte-order mark, unlike UTF8Enc used by Save.
						var encoding = Encoding.UTF8;
						var writer = new StreamWriter(stream, encoding);
						var serializer = new XmlSerializer(obj.GetType());
						serializer.Serialize(writer, obj);
						// Closing the writer flushes its buffered text into the stream; without it
						// the file could end up incomplete.
						writer.Close();
						stream.Close();
					}
				} catch (Exception ex) {
					MLog.e("Unable to write to " + name);
					MLog.ex(ex);
				}
			}
		}
		#endregion

		#region Load From DataPath
		/// <summary>
		/// Load the specified name and type.
		/// </summary>
		/// <param name='name'>
		/// Name.
		/// </param>
		/// <param name='type'>
		/// Type.
		/// </param>
		public static object Load(string name, Type type) {
			if(!Runtime.IsUnityEditorOrPCPlayer()){
				throw new Exception("illegal state exception!!");
			}

			lock (dataSyncLock) {
				// For example, name "Prefs" resolves to "<persistentDataPath>/Prefs.xml".
				string filePath = Path.Combine(DATA_PATH, name + SUFFIX);
				try {
					if (!System.IO.File.Exists(filePath))
					{
						MLog.ifo("{0} dose not exists.  path:{1}", name, filePath);
						return null;
					}

					var serializer = new XmlSerializer(type);
					using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
					{
						var result = serializer.Deserialize(stream);
						stream.Close();
						MLog.df("Load {0}.", filePath);
						return result;
					}
				} catch {
					MLog.w("Unable to read from " + name + " path:" + filePath);
					return null;
				}
			}
		}
		#endregion

		#region Save to DataPath

		/// <summary>
		/// Save the specified obj.
		/// </summary>
		/// <param name='obj'>
		/// Object.
		/// </param>
	    public static void Save(object obj) {
	        // Uses the short type name, so an AppConfig object is stored as "AppConfig.xml"; types
	        // with the same name in different namespaces share one file.
	        Save(obj.GetType().Name, obj);
	    }

		/// <summary>
		/// Save the specified name and obj.
		/// </summary>
		/// <param name='name'>
		/// Name.
		/// </param>
		/// <param name='obj'>
		/// Object.
		/// </param>
		public static bool Save(string name, object obj) {
			if(!Runtime.IsUnityEditorOrPCPlayer()){
				throw new Exception("illegal state exception!!");
			}

            // Runs outside the lock; Directory.CreateDirectory does nothing when the folder
            // already exists.
            if (!Directory.Exists(DATA_PATH)) {
                Directory.CreateDirectory(DATA_PATH);
            }
			lock (dataSyncLock) {
				string path = Path.Combine(DATA_PATH, name + SUFFIX);

			    try {
			        // FileMode.Create replaces the contents of an existing file with the new
			        // serialization.
			        using (var stream = new FileStream(path, FileMode.Create)) {
			            var writer = new StreamWriter(stream, UTF8Enc);
			            var serializer = new XmlSerializer(obj.GetType());
			            serializer.Serialize(writer, obj);
			            writer.Close();
			            stream.Close();
			            MLog.ifo("save {0}.", path);
			            return true;
			        }
			    } catch (Exception ex) {
			        MLog.e("Unable to save to " + name + " \npath:" + path);
			        MLog.ex(ex);
                    return false;
			    }
			}
		}
		#endregion

		#region  Load From XML String
		/// <summary>
		/// Loads from XML.
		/// </summary>
		/// <returns>The object read from the XML.</returns>
		/// <param name="strXml">XML string.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T LoadFromXML<T>(string strXml)
			where T : class
		{
			// as T yields null when the result is not a T, as well as on every failure path of the
			// other overload.
			return LoadFromXML(strXml, typeof(T)) as T;
		}

		/// <summary>
		/// Loads from XML.
		/// </summary>
		/// <returns>The object read from the XML.</returns>
		/// <param name="strXml">XML string.</param>
		/// <param name="type">Type.</param>
		public static object LoadFromXML(string strXml, Type type)
		{
			try
			{
				// Logs before the empty check, so null or empty input is still traced at verbose
				// level.
				if(MLog.isVerboseLogEnabled()) {
					MLog.vf("Type:{0}, strXML:{1}", type.Name, strXml);
				}

				// Null or empty input returns null without any warning.
				if(string.IsNullOrEmpty(strXml))
				{
					return null;
				}

				XmlSerializer serializer = new XmlSerializer(type);
				using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(strXml)))
				{
					return serializer.Deserialize(stream);
				}
			}
			catch (Exception e)
			{
				MLog.w("Unable to load from " + strXml + "\n" + e.ToString());
				return null;
			}
		}

		//个人オブジェクトをXMLStringに変換る
		public static string toXMLString(object obj)
		{
			// Unlike the other methods, nothing here is caught, so serialization exceptions reach
			// the caller.
			using (var stream = new MemoryStream())
			{
				using (var writer = new StreamWriter(stream, UTF8Enc))
				{
					var serializer = new XmlSerializer(obj.GetType());
					serializer.Serialize(writer, obj);
					// Decoding uses the same UTF-8 form as UTF8Enc, and since no byte-order mark
					// is written the string has no leading U+FEFF.
					string strXml = Encoding.UTF8.GetString(stream.ToArray());

					if(MLog.isVerboseLogEnabled()) {
						MLog.vf("Type:{0}, strXML:{1}", obj.GetType().Name, strXml);
					}
					return strXml;
				}
			}
		}

		#endregion

		#region Private Methods
		/// <summary>
		/// Only the Windows player gets backslashes; the editor and every other platform keep
		/// forward slashes.
		/// </summary>
		private static string GetPath(string path)
		{
			if (Application.platform == RuntimePlatform.WindowsPlayer)
			{
				path = path.Replace("/", @"\");
			}
			return path;
		}
		#endregion
	}
}
