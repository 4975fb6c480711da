using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using SimpleJson;

using UnityEngine;

namespace BundleCaching
{
	/// <summary>
	/// Кешиует бандлы для ресурсов
	/// </summary>
	public class BundleCache : MonoBehaviour
	{
		static BundleCache _instance;
		
		public const uint MegaByte = 0x100000;
		public static string RootUrlPath;

		public static string CacheDir { get; private set; }
		private volatile bool _isReady;

		private readonly Dictionary<string, Bundle> _bundleTags = new Dictionary<string, Bundle>();
		private readonly Dictionary<string, Bundle> _bundleUrls = new Dictionary<string, Bundle>();
		private volatile Dictionary<string, bool> _nativeCache = new Dictionary<string, bool>();

		public static bool HasInstance
		{
			get
			{
				return _instance != null;
			}
		}

		public static BundleCache Instance
		{
			get
			{
				if (_instance == null) {
					Create();
				}
				return _instance;
			}
		}

		public static bool Create()
		{
			if (_instance != null)
				return true;

			var go = new GameObject("BundleCache");
			_instance = go.AddComponent<BundleCache>();
			return _instance.InitInternal();
		}

		public bool IsReady
		{
			get { return _isReady; }
		}

		public string InfoFile
		{
			get { return Path.Combine(CacheDir, "info.json"); }
		}

		public IDictionary<string, Bundle> Bundles
		{
			get { return _bundleUrls; }
		}

		/// <summary>
		/// Выдает бандл по Url
		/// </summary>
		public Bundle Get(string url)
		{
			if (!IsReady)	return null;
			Bundle bundle;
			if (_bundleUrls.TryGetValue(url, out bundle))
			{
				return bundle;
			}
			bundle = Bundle.FromUrl(url);

			Instance._bundleTags[bundle.Tag] = bundle;
			Instance._bundleUrls[bundle.Url] = bundle;

			if (Application.isEditor)
				Flush();
			return bundle;
		}

		/// <summary>
		/// Удаляет из кеша и с диска
		/// </summary>
		public void Remove(Bundle bundle)
		{
			if (_bundleTags.ContainsKey(bundle.Tag))
				_bundleTags.Remove(bundle.Tag);
			if (_bundleUrls.ContainsKey(bundle.Url))
				_bundleUrls.Remove(bundle.Url);

			bundle.Remove();
		}

		/// <summary>
		/// Сохраняет список бандлов в файл
		/// </summary>
		public bool Flush()
		{
			if (!IsReady)	return true;
			var json = new StringBuilder();
			json.Append("{'bundles':[");
			foreach (var bundle in _bundleTags)
			{
				json.Append("{'tag':'");
				json.Append(bundle.Key);
				json.Append("', 'url':'");
				json.Append(bundle.Value.Url);
				json.Append("'},\n");
			}
			json.Append("]}");

			try
			{
				if (!Directory.Exists(CacheDir))
				{
					Directory.CreateDirectory(CacheDir);
				}
				File.WriteAllText(InfoFile, json.ToString());
			}
			catch (System.Exception e)
			{
				Debug.LogWarning(e);
				return false;
			}
			return true;
		}

		public bool IsNativeCached(string url)
		{
			var filename = Path.GetFileNameWithoutExtension(url);
			if (filename != null) url = filename.ToLowerInvariant();
			return _nativeCache.ContainsKey(url);
		}

		/// <summary>
		/// Проверяет наличие бандла в кеше
		/// </summary>
		public bool IsCached(string url)
		{
			return _bundleUrls.ContainsKey(url);
		}

		/// <summary>
		/// Выдает количество свободного места на диске, где хранится кеш
		/// </summary>
		public static ulong GetDiskFreeSpace()
		{
			#if UNITY_EDITOR
				return 0;
			#elif UNITY_ANDROID
				var stat = new AndroidJavaObject("android.os.StatFs", CoreBase.PersistentDataPath);
				ulong space = (ulong)stat.Call<int>("getBlockSize") * (ulong)stat.Call<int>("getAvailableBlocks");
				stat.Dispose();
				return space;
			#elif UNITY_IPHONE
				return (ulong)iPhoneUtils.getFreeDiskspace();
			#else
				return 100 * MegaByte;
			#endif
		}

		/// <summary>
		/// Нужно вызывать, если склеились версии библиотек, чтобы не выползала ошибка на клинетах
		/// </summary>
		public void ClearCacheFolder ()
		{
			Debug.LogWarning ("Deleting old resources and cache cleaning!");

			if (!string.IsNullOrEmpty (CacheDir))
			{
				try
				{
					if (Directory.Exists(CacheDir))
						Directory.Delete(CacheDir,true);
				}
				catch (System.Exception e)
				{
					Debug.LogWarning("Exception in BundleCache.ClearCacheFolder (folder deletion): "+e);
				}
				try
				{
					if (!Directory.Exists(CacheDir))
					{
						Directory.CreateDirectory(CacheDir);
					}
				}
				catch (System.Exception e)
				{
					Debug.LogWarning("Exception in BundleCache.ClearCacheFolder (folder creation) : "+e);
				}
			}
			Caching.CleanCache();
			_bundleTags.Clear();
			_bundleUrls.Clear ();
			Flush();
		}

		bool InitInternal()
		{
			// Подумать над тем, чтобы выбрать самый осовободившийся раздел для сохранения кеша
			if (!string.IsNullOrEmpty(CoreBase.PersistentDataPath))
			{
				CacheDir = Path.Combine(CoreBase.PersistentDataPath, "bundleCache");
				try
				{
					if (!Directory.Exists(CacheDir))
					{
						Directory.CreateDirectory(CacheDir);
					}
				}
				catch
				{
					CacheDir = null;
				}
			}
			if (string.IsNullOrEmpty(CacheDir))
			{
				CacheDir = Path.Combine(Application.temporaryCachePath, "bundleCache");
				try
				{
					if (!Directory.Exists(CacheDir))
					{
						Directory.CreateDirectory(CacheDir);
					}
				}
				catch
				{
					CacheDir = null;
				}
			}

			if (string.IsNullOrEmpty(CacheDir))
			{
				return false;
			}
			ThreadHelper.WaitJob(
				() =>
				{
					if (File.Exists(InfoFile))
					{
						var json = JSON.Parse(File.ReadAllBytes(InfoFile));
						var bundles = json["bundles"].AsArray;

						foreach (JSONNode b in bundles)
						{
							var bundle = Bundle.FromJson(b);
							_bundleTags[bundle.Tag] = bundle;
							_bundleUrls[bundle.Url] = bundle;
						}
					}
					else
					{
						_isReady = true;
						
					}
				},
				() =>
				{
					_isReady = true;
					
				});

			// Бандлы вшитые в нативку
			var assetName = Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android";
			assetName += "/cacheList";
			TextAsset loadedAsset = Resources.Load<TextAsset> (assetName);
			if(!loadedAsset)
				return true;

			var bytes = loadedAsset.bytes;
			JSONNode node = JSON.Parse(bytes);
			JSONNode list = node["list"];
			
			foreach (JSONNode e in list.AsArray)
			{
				_nativeCache[e.Value] = true;
			}
			return true;
		}
	}
}
