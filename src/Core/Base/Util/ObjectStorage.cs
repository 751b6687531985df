/*
 * Keeps objects in a named SharedPreferences store as XML strings, each wrapped in a
 * SerializableContainer that records the object's type so it can be rebuilt on load. GetInstance
 * hands out one shared instance per store name while any caller still holds it, tracked through
 * weak references in a static map. Store, Remove and Truncate change the preferences, and Commit
 * calls their Save and logs the result. Each member locks the preferences object, and after
 * Release the instance members throw because that field is null.
 */
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using Ixdalor.Core.Base.Common;


namespace Ixdalor.Core.Base.Util {
	public class ObjectStorage {
		/// <summary>
		/// Weak references let an instance be collected once no caller holds it; the next
		/// GetInstance for that name then builds a new one.
		/// </summary>
		private static readonly Dictionary<string, System.WeakReference> storageMap = new Dictionary<string, WeakReference>();

		private string	mPrefName;
		private SharedPreferences mPreferences;

		public static ObjectStorage GetInstance( string prefName) {
			if( string.IsNullOrEmpty( prefName)) {
				throw new ArgumentException( "prefName is empty.");
			}
			lock( storageMap) {

				System.WeakReference weakRef = null;
				if( storageMap.ContainsKey( prefName)) {
					weakRef = storageMap[ prefName];
				}
				ObjectStorage obj = weakRef == null ? null : (ObjectStorage)weakRef.Target;
				if(obj == null) {
					obj = new ObjectStorage();
					DicUtil.AddObj( storageMap, prefName, new WeakReference(obj));
				}
				// Even a reused instance gets a new SharedPreferences object here, so each
				// GetInstance call replaces the preferences object the shared instance works on.
				obj.mPrefName = prefName;
				obj.mPreferences = new SharedPreferences( prefName);
				return obj;
			}
		}

		private ObjectStorage() {
		}

		public T Load<T>( string objKey) where T : class {

			if( mPreferences == null) {
				throw new Exception( mPrefName + " is already release.");
			}
			lock( mPreferences) {
				string xmlString = mPreferences.GetString( objKey);
				// If the stored object is not a T, the as cast gives null rather than throwing.
				SerializableContainer obj = SerializeXmlUtil.LoadFromXML<SerializableContainer>( xmlString);
				if( obj == null) {
					return null;
				}
				return obj.Deserialize() as T;
			}
		}

		public List<T> LoadAll<T>() where T : class {

			if( mPreferences == null) {
				throw new Exception( mPrefName + " is already release.");
			}
			lock( mPreferences) {
				Dictionary<string, System.Object> dicPreferences = mPreferences.GetPreferences();
				List<T> lstResult = new List<T>();
				foreach (KeyValuePair<string, System.Object> element in dicPreferences) {
					// Every stored value is parsed, so an entry whose object is not a T adds a
					// null to the list instead of being skipped.
					SerializableContainer obj = SerializeXmlUtil.LoadFromXML<SerializableContainer>(element.Value.ToString());
					if( obj != null) {
						lstResult.Add( obj.Deserialize() as T);
					}
				}
				return lstResult;
			}
		}


		public void Store( string objKey, object obj) {

			if( string.IsNullOrEmpty( objKey)) {
				throw new ArgumentException( "objKey is empty.");
			}
			if( obj == null) {
				throw new ArgumentException( "obj is empty.");
			}

			if( mPreferences == null) {
				throw new Exception( mPrefName + " is already release.");
			}
			lock( mPreferences) {
				// The container stores the object's full type name next to its XML, which is how
				// Load and LoadAll find the type to rebuild.
				SerializableContainer sc = new SerializableContainer( obj);
				string xmlString = SerializeXmlUtil.toXMLString( sc);
				mPreferences.SetString( objKey, xmlString);
			}
		}

		public void Remove( string objKey) {
			if( string.IsNullOrEmpty( objKey)) {
				throw new ArgumentException( "objKey is empty.");
			}

			if( mPreferences == null) {
				throw new Exception( mPrefName + " is already release.");
			}
			lock( mPreferences) {
				mPreferences.Remove( objKey);
			}
		}

		public bool Commit() {

			if( mPreferences == null) {
				throw new Exception( mPrefName + " is already release.");
			}
			lock( mPreferences) {
				bool isSuccess = mPreferences.Save();
				MLog.df( "SaveToStorage success:{0} prefName:{1}", isSuccess, mPrefName);
				return isSuccess;
			}
		}

		public bool Truncate() {
			if( mPreferences == null) {
				throw new Exception( mPrefName + " is already release.");
			}
			lock( mPreferences) {
				bool ret = mPreferences.RemoveAll();
				MLog.df( "DeletePreference ret:{0} prefName:{1}", ret, mPrefName);
				return ret;
			}
		}

		public int CountAll() {
			if( mPreferences == null) {
				throw new Exception( mPrefName + " is already release.");
			}
			lock( mPreferences) {
				return mPreferences.GetPreferences().Count;
			}
		}


		/// <summary>
		/// The preferences lock is taken before the map lock, and the entry is removed from the map
		/// so GetInstance builds a new instance for this name.
		/// </summary>
		public void Release() {
			lock( mPreferences) {
				lock( storageMap) {
					storageMap.Remove( mPrefName);
				}
				mPrefName = null;
				mPreferences = null;
			}
		}
	}
}
