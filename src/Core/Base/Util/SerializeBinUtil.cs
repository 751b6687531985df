/*
 * Saves and loads objects with BinaryFormatter as files named "<name>.bin" in the persistent data
 * path. One static lock orders every load and save, and both methods log and swallow exceptions,
 * returning null or false instead.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Ixdalor.Core.Base.Common;
using UnityEngine;

using Ixdalor.Core.Base.Util;

namespace Ixdalor.Core.Base.Util{
	public class SerializeBinUtil {
		private const string SUFFIX = ".bin";
		/// <summary>
		/// Read once when the class initializes; a name such as "Player" becomes
		/// "&lt;persistentDataPath&gt;/Player.bin".
		/// </summary>
		private static string BASE_PATH = Application.persistentDataPath;

		// use to synchronize
		private static readonly object syncLock = new object();

		public static object Load(string name) {
			lock(syncLock) {
				try {
					string filePath = Path.Combine( BASE_PATH, name + SUFFIX);


					// A missing file gives null, just like a read or deserialize failure, so
					// callers cannot tell the two apart.
					if(!File.Exists(filePath)) {
						MLog.ifo( "{0} dose not exists.", new object[] {name});
						return null;
					}

					using ( FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read) ){
						BinaryFormatter formatter = new BinaryFormatter();
						object obj = formatter.Deserialize(stream);
						stream.Close();
						return obj;
					}
				} catch(Exception e) {
					MLog.e("Unable to read from " + name);
					MLog.ex(e);
					return null;
				}
			}
		}

        public static bool Save(object obj){
            // Uses the type's short name, so two types with the same name in different namespaces
            // share one file.
            return Save(obj.GetType().Name, obj);
        }

        /// <summary>
        /// Save the object to a binary file under the persistent data path.
		/// </summary>
		/// <param name='name'>
		/// Name.
		/// </param>
		/// <param name='obj'>
		/// Object.
		/// </param>
		public static bool Save(string name, object obj) {
			lock(syncLock) {
				try {
					string filePath = Path.Combine( BASE_PATH, name + SUFFIX);
					MLog.ifo("save {0}", filePath);

					// FileMode.Create replaces any existing file of that name.
					using (FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write)
					               ) {
						BinaryFormatter formatter = new BinaryFormatter();
						formatter.Serialize(stream, obj);
						stream.Close();
						return true;
					}
				} catch(Exception e) {
					MLog.e("Unable to write to " + name);
					MLog.ex (e);
					return false;
				}
			}
		}

	}

}
