/*
 * Downloads raw data or images with WWW in coroutines started on GameEngine.Instance and reports
 * the results through callbacks. DownloadImage first looks for a cached copy under the persistent
 * data path, named from the URL's MD5 hash, and calls back at once on a hit. On a miss, FetchImage
 * downloads the image, re-encodes the texture into that cache file and then calls back. Failed
 * downloads and empty URLs call back with null.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class GameEngineDownload : GameEngineSingleton<GameEngineDownload>
{

  public GameEngineDownload() {}

  public IEnumerator FetchImage(string url, Action< Texture2D > onDownloaded, string cachePath) {
		var www = new WWW(url);
			// Wait for download to complete
			yield return www;
			// assign texture
			if(!string.IsNullOrEmpty(www.error)) {
				Debug.LogWarning("GameEngineDownload, failed to download '" + url + "' with " + www.error);
				onDownloaded(null);
			} else {
				Texture2D texture = www.texture;
				// cachePath is null when DownloadImage was called with noCache, so nothing is
				// written.
				if(!string.IsNullOrEmpty(cachePath)) { // write cache
					try {
						byte[] imageBytes;
						// The cached file holds the re-encoded texture, not the downloaded bytes;
						// any URL without ".jpg" is stored as PNG.
						if(url.Contains(".jpg")) {
							imageBytes = texture.EncodeToJPG();
						} else {
							imageBytes = texture.EncodeToPNG();
						}
						File.WriteAllBytes(cachePath, imageBytes);
					} catch {}
				}
				onDownloaded(texture);
			}
	}

	public IEnumerator Fetch(string url, Action<byte[], string> onDownloaded) {
		var www = new WWW(url);
		yield return www;
		if(!string.IsNullOrEmpty(www.error)) {
			Debug.LogWarning("GameEngineDownload, failed to download '" + url + "' with " + www.error);
			onDownloaded(null, null);
		} else {
			onDownloaded(www.bytes, www.text);
		}
	}

	public void DownloadImage(string url, Action< Texture2D > onDownloaded, bool noCache = false) {
		if(!string.IsNullOrEmpty(url)) {
			string cachePath = null;
			if(!noCache) {
				// MD5 of the UTF-8 URL written as 32 hex digits without dashes, so each URL maps
				// to one stable file name.
				string fileName = BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(url))).Replace("-", string.Empty);
				string applicationCache = Path.Combine(Application.persistentDataPath, "GameEngineDownloadCache");
				cachePath = Path.Combine(applicationCache, fileName);
				try {
					Directory.CreateDirectory(applicationCache);
					if(!string.IsNullOrEmpty(cachePath) && File.Exists(cachePath)) {
						byte[] imageBytes = File.ReadAllBytes(cachePath);

						// LoadImage resizes the 4 by 4 placeholder to the image's real size.
						Texture2D texture = new Texture2D(4, 4, TextureFormat.RGBA32, false);
						texture.LoadImage(imageBytes);
						// On a cache hit the callback runs before DownloadImage returns, unlike
						// the download path.
						onDownloaded(texture);
						return;
					}
				} catch(Exception) {}
			}
			GameEngine.Instance.StartCoroutine(FetchImage(url, onDownloaded, cachePath));
		}
		else {
			onDownloaded(null);
		}

	}

	public void Download(string url, Action<byte[], string> onDownloaded) {
		if(!string.IsNullOrEmpty(url)) {
			GameEngine.Instance.StartCoroutine(Fetch(url, onDownloaded));
		}
		else {
			onDownloaded(null, null);
		}
	}
}
