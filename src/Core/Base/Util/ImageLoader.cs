/*
 * Loads an image into a Texture2D, either from a cache file under the persistent data path or by
 * downloading it, and writes downloaded bytes to that cache file when caching is on. Create builds
 * a host GameObject and fixes the cache path from the SHA-1 hex of the remote path. LoadTexture2D
 * starts a single loading coroutine and returns the texture, which stays null until that coroutine
 * assigns it, so callers poll it. Download errors reach OnLoadError, and OnDestroy frees the
 * texture.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using Ixdalor.Core.Base.Common;

namespace Ixdalor.Core.Base.Util {
	/// <summary>
    /// Load an image from a remote or local URL, caching it locally when enabled.
    /// Return image as a Texture2D object.
	/// </summary>
	public class ImageLoader : MonoBehaviour {
		public delegate void LoadErrorDelegate(string error);
		public event LoadErrorDelegate OnLoadError;


		private Texture2D texture;
		private bool startLoad = false;
		private bool enableCache;
		private string localCachePath;

  		public string RemotePath { get; set; }
  		public int Width { get; set; }
  		public int Height { get; set; }

		public static ImageLoader Create(string remotePath, int width, int height, bool enableCache= true) {

			GameObject go = new GameObject();
			ImageLoader il = go.AddComponent<ImageLoader>();
			il.name = "ImageLoader" + il.GetHashCode();
			il.RemotePath = remotePath;
			il.Width = width;
			il.Height = height;
			il.enableCache = enableCache;
			if( enableCache)
			{
				string sha1Path = SHA1Util.GetSHA1Hex( remotePath);
				// The cache file is named like "<persistentDataPath>/<SDK name>_<sha1 hex>.img",
				// so one remote path always maps to the same file.
				il.localCachePath =  string.Format("{0}/{1}_{2}.img", Application.persistentDataPath, Ixdalor.Core.Base.Common.Const.SDKIxdalorName, sha1Path);
			}
			return il;
		}
		public Texture2D LoadTexture2D() {
			// startLoad keeps the coroutine to one run per instance; the first call returns null,
			// and later calls return whatever the coroutine has assigned by then.
			if(texture == null && !startLoad) {
				startLoad = true;
				StartCoroutine(LoadImage());
			}
			return texture;
		}
		void OnDestroy() {
			if(texture != null) {
				DestroyImmediate(texture);
			}
		}

		private IEnumerator LoadImage() {

			MLog.d("start LoadImage : " + RemotePath);
			// Width and Height only size this working texture; LoadImage and LoadImageIntoTexture
			// replace its size with the decoded image's.
			Texture2D tempTexture = new Texture2D(Width, Height);

			// A cache hit reads and decodes synchronously without yielding; if decoding fails,
			// texture stays null and startLoad stays true, so later calls do not start another
			// load.
			if(enableCache && File.Exists(localCachePath))
			{
			    byte[] imageBytes = File.ReadAllBytes(localCachePath);
				bool isloadSuccess = tempTexture.LoadImage( imageBytes);
				if( isloadSuccess)
				{
				    texture = tempTexture;
					MLog.d( "isloadSuccess=" + isloadSuccess);
				}
			}
			else
			{
			    using(WWW www = new WWW(RemotePath)) {
				    yield return www;

				    if(!string.IsNullOrEmpty(www.error)) {
					    MLog.e( www.error);
					    if(OnLoadError != null) {
						    OnLoadError( www.error);
					    }
				    } else {// use WWW's LoadImageIntoTexture method
					    www.LoadImageIntoTexture( tempTexture);
					    texture = tempTexture;
					    if( enableCache)
					    {
						    StartCoroutine(SaveFile( localCachePath, www.bytes));
					    }
				    }
			    }
			}
			// When neither path assigned the texture, as on a download error or an undecodable
			// cache file, the working texture is destroyed.
			if(texture == null) {
				DestroyImmediate(tempTexture);
			}
		}

		/// <summary>
		/// StartCoroutine runs this body up to its first yield at once, so the file is written
		/// during the call that starts it.
		/// </summary>
		private IEnumerator SaveFile( string savePath, byte[] bytes)
		{
			File.WriteAllBytes( savePath, bytes);

			if( MLog.isDebugLogEnabled()) {
				MLog.df( "Save texture({0},{1}) remote={2}, local={3}, ", texture.width, texture.height, RemotePath, savePath);
			}
			yield return null;
		}
	}
}
