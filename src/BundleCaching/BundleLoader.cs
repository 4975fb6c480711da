/*
 * Downloads a bundle's bytes from the root URL plus the bundle's URL and saves them to the
 * bundle's cache file path. The download runs as a coroutine on the shared BundleCache object and
 * starts as soon as the loader is constructed. It tracks progress, retries on an error or a
 * stalled download, and checks free disk space before writing. It then raises Done or Error.
 * Dispose drops both handlers and stops the coroutine, while Stop also deletes the target file.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;
using System.IO;

namespace BundleCaching
{
	/// <summary>
	/// Загружает файл и обновляет прогресс
	/// </summary>
	class BundleLoader
	{
		internal const ulong MIN_DISK_SIZE = 512000;
		
		/// <summary>
		/// Error text raised for out-of-space failures; Bundle compares its Error against it
		/// case-insensitively to report IsFreeSpaceError.
		/// </summary>
		internal const string DISK_SPACE = "diskSpace";
		
		private readonly String _filePath;
		
		private IEnumerator _updateCoroutine;
		
		/// <summary>
		/// Номер текущей попытки
		/// </summary>
		private int _attemptCount;
		
		public event EmptyHandler Done;
		public event ParameterHandler<string> Error;

		public float Progress
		{
			get;
			private set;
		}

		/// <summary>
		/// The coroutine first yields a frame, so the owner can subscribe Done and Error right
		/// after construction and still hear every outcome.
		/// </summary>
		public BundleLoader(Bundle bundle, int attemptCount = 3)
		{
			this._filePath = bundle.FilePath;
			this._attemptCount = attemptCount;
			_updateCoroutine = UpdateCoroutine(BundleCache.RootUrlPath + bundle.Url);
			BundleCache.Instance.StartCoroutine(_updateCoroutine);
		}

		public void Dispose()
		{
			Done = null;
			Error = null;
			if (_updateCoroutine != null)
			{
				BundleCache.Instance.StopCoroutine(_updateCoroutine);
				var disposable = _updateCoroutine as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}
			_updateCoroutine = null;
		}

		/// <summary>
		/// Останавливает загрузку и удаляет файл. Вызывать чтобы сохранялась целостность
		/// </summary>
		public void Stop()
		{
			// Deleting the file keeps a half-written download from later being read as cached by
			// IsFileCached.
			Dispose();
			if (File.Exists(_filePath))
				File.Delete(_filePath);
		}

		private IEnumerator UpdateCoroutine (string url)
		{
			// Ждем окончания кадра на всякий случай - иначе WWW вылетает с ошибкой
			yield return null;
			Uri uri;
			try
			{
				uri = new Uri(url);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				if (Error != null)
					Error(e.ToString());
				yield break;
			}
			yield return null;
			// The decrement happens before the check, so with the default of 3 there are three
			// requests in total: the first two failures retry, and the third raises Error.
			int attempt = _attemptCount;

			
			while (true)
			{
				using (var www = new WWW(uri.AbsoluteUri))
				{
					var time = DateTime.Now;
					Progress = 0;
					bool isTimeout = false;
					while (!www.isDone)
					{
						yield return null;
						// Progress must rise by more than 0.001 to reset the timer. For example,
						// staying at 0.42 for 10 seconds disposes the request and counts it as a
						// timeout.
						if ((www.progress - Progress) > DOWNLOADING_INACCURACY)
						{
							Progress = www.progress;
							time = DateTime.Now;
							continue;
						}
						var span = DateTime.Now - time;
						if(span.TotalSeconds < PROGRESS_CHANGE_TIMEOUT)
							continue;
						www.Dispose();
						isTimeout = true;
						break;
					}

					if (isTimeout || www.error != null)
					{
						if(--attempt > 0)
						{
							// Ждем секунду перед повторной попыткой в надежде, что связь восстановится
							yield return new WaitForSeconds(1f);
							continue;
						}
						if (Error != null)
							Error(isTimeout ? "progressTimeout" : www.error);
						break;
					}
					if (BundleCache.GetDiskFreeSpace() <= (ulong)www.bytes.Length)
					{
						if (Error != null)
							Error(DISK_SPACE);
						break;
					}
					try
					{
						string dir = Path.GetDirectoryName(_filePath);
						if(!Directory.Exists(dir))
							Directory.CreateDirectory(dir);
						File.WriteAllBytes(_filePath, www.bytes);
					}
					catch (Exception e)
					{
						var ioe = e as IOException;
						if (ioe != null)
						{
							// The low 16 bits of the HRESULT carry the platform error code, which
							// is checked against the two disk-full constants.
							int errorCode = Marshal.GetHRForException(ioe) & 0xFFFF;
							if (errorCode == ERROR_DISK_FULL || errorCode == ERROR_HANDLE_DISK_FULL)
							{
								if (Error != null)
									Error(DISK_SPACE);
								break;
							}
						}
						if (Error != null)
							Error(e.ToString());
						break;
					}
					yield return null;

					if (Done != null)
						Done();
					break;
				}
			}
		}
		
		private const int PROGRESS_CHANGE_TIMEOUT = 10;
		private const double DOWNLOADING_INACCURACY = 0.001;
		private const int ERROR_DISK_FULL = 39;
		private const int ERROR_HANDLE_DISK_FULL = 112;
		public static string rootPath;

	}
}
