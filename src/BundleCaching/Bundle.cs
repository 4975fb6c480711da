using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using SimpleJson;

namespace BundleCaching
{
	public class Bundle
	{
		/// <summary>
		/// Получает путь к файлу
		/// </summary>
		private string LocalUrl
		{
			get
			{
				string result = "file://" + FilePath;
				if (Application.isEditor)
					result = "file:///" + FilePath;
				return result;
			}
		}

		/// <summary>
		/// Является ли бандлом
		/// </summary>
		public bool IsUnityBundle { get; private set; }

		/// <summary>
		/// Тэг ресурса. По тэгу пилим ShortTag, который можно кастить как два символа, в которые собираем имена папок в кеше
		/// </summary>
		public string Tag { get; private set; }
		public string ShortTag { get { return Tag != null && Tag.Length > 2 ? Tag.Substring(0, 2) : "__"; } }
		
		/// <summary>
		/// Получает адрес файла
		/// </summary>
		public string Url { get; private set; }
		
		/// <summary>
		/// Текущее состояние
		/// </summary>
		public BundleState State { get; private set; }

		/// <summary>
		/// Последняя ошибка
		/// </summary>
		public string Error { get; private set; }

		/// <summary>
		/// Уже загружен
		/// </summary>
		public bool IsLoaded { get { return State >= BundleState.Loaded; } }

		/// <summary>
		/// Получает признак создания бандла
		/// </summary>
		public bool IsCreated { get { return State >= BundleState.Created; } }

		/// <summary>
		/// Получает признак ошибки
		/// </summary>
		public bool IsError { get { return State == BundleState.Error; } }

		public bool IsFreeSpaceError { get { return State == BundleState.Error && string.Compare(Error, BundleLoader.DISK_SPACE, StringComparison.InvariantCultureIgnoreCase) == 0; } }
		
		/// <summary>
		/// Ассет бандла
		/// </summary>
		public AssetBundle Asset { get; private set; }

		/// <summary>
		/// Проверка бандла из зашитых в apk\ipa
		/// </summary>
		public bool IsNativeResource
		{
			get { return BundleCache.Instance.IsNativeCached(Url); }
		}

		/// <summary>
		/// Возвращает путь до файла на диске
		/// </summary>
		public string FilePath
		{
			get
			{
				string path = Path.Combine(Path.Combine(BundleCache.CacheDir, ShortTag), Tag).Replace('\\', '/');
				if (IsUnityBundle)
					path += ".unity3d";
				return path;
			}
		}

		/// <summary>
		/// Проверяет, есть-ли файл на диске
		/// </summary>
		public bool IsFileCached { get { return File.Exists(FilePath); } }

		/// <summary>
		/// Проверяет наличие версии в кеше Юнити
		/// </summary>
		public bool IsUnityCached { get { return Caching.IsVersionCached(LocalUrl, 1); } }

		/// <summary>
		/// Выдает прогресс загрузки
		/// В не загружается - 0
		/// </summary>
		public float LoadingProgress { get { return _loader != null ? _loader.Progress : 0; } }


		/// <summary>
		/// Запись о загрузке бандла из файла
		/// </summary>
		private class LoadCallback
		{
			public Action<Bundle> Callback;
			public bool IsPreload;	// Только подгрузка
		}

		private IEnumerator _loadWebNoCacheCoroutine;
		private IEnumerator _loadLocalCoroutine;

		private BundleLoader _loader;
		private readonly List<LoadCallback> _loadCallbacks = new List<LoadCallback>();
		private bool _preload;

		public Bundle()
		{

		}
		
		/// <summary>
		/// Создает бандл из json
		/// </summary>
		internal static Bundle FromJson(JSONNode node)
		{
			Bundle bundle = new Bundle();
			bundle.Tag = (string)node["tag"];
			bundle.Url = (string)node["url"];
			bundle.IsUnityBundle = bundle.Url.EndsWith(".unity3d");

			if (bundle.IsFileCached)
				bundle.State = BundleState.Loaded;

			return bundle;
		}

		/// <summary>
		/// Создает бандл по url
		/// </summary>
		internal static Bundle FromUrl(string url)
		{
			Bundle bundle = new Bundle();
			bundle.Tag = Guid.NewGuid().ToString();
			bundle.Url = url;
			bundle.IsUnityBundle = bundle.Url.EndsWith(".unity3d");

			if (bundle.IsFileCached)
				bundle.State = BundleState.Loaded;

			return bundle;
		}

		/// <summary>
		/// Загружает бандл
		/// </summary>
		public void Load (Action<Bundle> callback = null, bool preload = false)
		{
			if (State == BundleState.Error)
			{
				State = BundleState.Empty;
			}
			else if (State == BundleState.Loading)
			{
				_loadCallbacks.Add(new LoadCallback {Callback = callback, IsPreload = preload});
				return;
			}
			else if (State == BundleState.Created || (State == BundleState.Loaded && preload))
			{
				if (callback != null)
					callback(this);
				return;
			}
			Error = String.Empty;
			State = BundleState.Loading;
			_loadCallbacks.Add(new LoadCallback {Callback = callback, IsPreload = preload});

			if (TryLoadFromResources())
				return;
			if (TryLoadLocal())
				return;
			TryLoadWeb();
		}

		/// <summary>
		/// Выгружает бандл
		/// </summary>
		public void Unload()
		{
			State = Asset != null ? BundleState.Loaded : BundleState.Empty;
			Error = String.Empty;
			
			if (Asset != null)
			{
				Asset.Unload(false);
			}
			
			Asset = null;
			
			if (_loadWebNoCacheCoroutine != null)
			{
				BundleCache.Instance.StopCoroutine(_loadWebNoCacheCoroutine);
			}

			_loadWebNoCacheCoroutine = null;
			
			if (_loadLocalCoroutine != null) {
				BundleCache.Instance.StopCoroutine(_loadLocalCoroutine);
			}

			_loadLocalCoroutine = null;

			if (_loader != null)
			{
				_loader.Stop();
			}

			_loader = null;
		}

		/// <summary>
		/// Удаляет бандл
		/// Если он загружен в данный момент, то скоро создатся снова (из файла или с интернета)
		/// </summary>
		public void Remove()
		{
			State = BundleState.Empty;
			if (File.Exists(FilePath))
				File.Delete(FilePath);
		}
		
		public override string ToString()
		{
			return string.Format("Url:'{0}', Tag:'{1}', State:'{2}'", Url, Tag, State);
		}
		
		private void FireLoadCallbacks()
		{
			for (int i = 0; i < _loadCallbacks.Count; ++i)
			{
				var callback = _loadCallbacks[i].Callback;
				if (callback != null)
					callback(this);
			}
			_loadCallbacks.Clear();
		}

		private bool IsOnlyPrealod()
		{
			for (int i = 0; i < _loadCallbacks.Count; ++i)
			{
				if (!_loadCallbacks[i].IsPreload)
					return false;
			}
			return true;
		}

		private bool TryLoadLocal ()
		{
			if (!IsFileCached)
				return false;
			if (IsOnlyPrealod())
			{
				State = BundleState.Loaded;
				FireLoadCallbacks();
				return true;
			}
			if (_loadLocalCoroutine == null)
			{
				_loadLocalCoroutine = LoadLocalCoroutine();
				BundleCache.Instance.StartCoroutine(_loadLocalCoroutine);
			}
			return true;
		}

		private void TryLoadWeb()
		{
			if (_loader != null)
				return;
			_loader = new BundleLoader(this);
			_loader.Error += LoadErrorHandler;
			_loader.Done += LoadDoneHandler;
		}

		private bool TryLoadWebNoCache()
		{
			if (IsOnlyPrealod())
			{
				State = BundleState.Loaded;
				FireLoadCallbacks();
				return true;
			}
			
			if (_loadWebNoCacheCoroutine == null)
			{
				_loadWebNoCacheCoroutine = LoadWebNoCacheCoroutine();
				BundleCache.Instance.StartCoroutine(_loadWebNoCacheCoroutine);
			}
			return true;
		}

		private IEnumerator LoadWebNoCacheCoroutine ()
		{
			yield return null;
			if (!IsUnityBundle)
			{
				State = BundleState.Created;

				_loadWebNoCacheCoroutine = null;
				FireLoadCallbacks ();
				yield break;
			}

			Uri uri;

			try
			{
				// Since version 4.0 on iOS Unity encodes symbols from 127 to 255 incorrectly
				// That's why we have to encode it manually and then create URI forcing it to keep path as it is
				uri = new Uri(BundleCache.RootUrlPath + Url);
			}
			catch (Exception e)
			{
				State = BundleState.Error;
				Error = e.ToString();
				Debug.LogException(e);
				yield break;
			}

			using (WWW www = new WWW(uri.AbsoluteUri))
			{
				yield return www;

				if (www.error != null)
				{
					Error = www.error;
				}
				else
				{
					Asset = www.assetBundle;
				}
				State = !string.IsNullOrEmpty(www.error) || Asset == null ? BundleState.Error : BundleState.Created;
			}

			yield return null;
			_loadWebNoCacheCoroutine = null;
			FireLoadCallbacks ();
		}

		private IEnumerator LoadLocalCoroutine ()
		{
			yield return null;

			if (!IsUnityBundle)
			{
				State = BundleState.Created;
				
				_loadLocalCoroutine = null;
				FireLoadCallbacks();
				yield break;
			}


			bool wasCached = Caching.IsVersionCached(LocalUrl, 1);
			// Версия должна быть всегда одна в любом случае. Иначе кеш сам удалит предыдущую версию и скачает нужную
			using (WWW www = WWW.LoadFromCacheOrDownload(LocalUrl, 1))
			{
				yield return www;

				if (www.error != null)
				{
					if (!wasCached && BundleCache.GetDiskFreeSpace() < BundleLoader.MIN_DISK_SIZE)
					{
						Error = BundleLoader.DISK_SPACE;
					}
					else
					{
						Error = www.error;
					}
				}
				else
				{
					Asset = www.assetBundle;
				}
				State = www.error != null ? BundleState.Error : BundleState.Created;
			}
			
			yield return null;
			_loadLocalCoroutine = null;
			FireLoadCallbacks();
		}

		#region Events Handler

		private void LoadErrorHandler(string e)
		{
			Debug.LogError(string.Format("Failed to load resource:{0}\n{1}", Url, e));
			_loader.Stop();
			_loader = null;

			Error = e;
			State = BundleState.Error;
			FireLoadCallbacks();
		}

		private void LoadDoneHandler()
		{
			_loader.Dispose();
			_loader = null;
			State = BundleState.Loaded;
			TryLoadLocal();
		}

		#endregion
		
		private bool TryLoadFromResources()
		{
			var resourcePath = GetInternalResourcePath();
			bool result = false;
			TextAsset asset = Resources.Load(resourcePath) as TextAsset;
			result = asset != null;
			if (result)
			{
				Asset = AssetBundle.CreateFromMemoryImmediate(asset.bytes);
				asset = null;
				State = Asset == null ? BundleState.Error : BundleState.Created;
				FireLoadCallbacks();
			}
			
			return result;
		}

		/// <summary>
		/// Пример - http%3a_/.../resources/unity_test3_pc.unity3d
		/// Выдает -
		/// android/unity_test3_pc
		/// </summary>
		public string GetNaticeResourcePath()
		{
			string result = Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android" ;
			var res_index = Url.IndexOf("/resources/");
			if (res_index == -1)
				return null;

			result += Url.Substring(res_index + "/resources".Length);
			var l = result.LastIndexOf('.');
			if(l != -1)
				result = result.Substring(0, l);
			return result;
		}

		/// <summary>
		/// Пример - http%3a_/.../resources/unity_test3_pc.unity3d
		/// Выдает -
		/// http%3a_/.../resources/unity_test3_pc
		/// </summary>
		public string GetInternalResourcePath()
		{
			string result = Url;
			var l = result.LastIndexOf('.');
			if(l != -1)
				result = result.Substring(0, l);
			return result;
		}
	}
}
