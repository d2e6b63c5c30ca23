/*
 * Runs file downloads as coroutines and tracks JSON and Bundle downloads under a key made of the
 * file name, an underscore and the type name. Download polls the request each frame, broadcasts
 * progress, abandons stalled requests, then broadcasts failure or completion. StopDownload and
 * ProcessNotLoaded dispose requests, stop coroutines and set Globals.DownloadInProgress from what
 * remains tracked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Mivarel
{
	public class FileDownloader : GenericMonoBehaviourSingleton<FileDownloader>
	{
		/// <summary>
		/// Keys look like "menu_JSON"; only JSON and Bundle downloads are entered here.
		/// </summary>
		private Dictionary<string, Coroutine> AllDownloadCoroutinesDict = new Dictionary<string, Coroutine> ();
		/// <summary>
		/// Shares keys with the coroutine map so StopDownload can dispose a request along with its
		/// coroutine.
		/// </summary>
		private Dictionary<string, WWW> AllDownloadWWW = new Dictionary<string, WWW> ();

		protected FileDownloader ()
		{ 
		}

		// Use this for initialization
		void Start ()
		{
			SceneManager.sceneLoaded += OnSceneLoaded;
		}

		void OnDestroy ()
		{				
		}

		public void StopDownload (string uniqueID)
		{					

			foreach (KeyValuePair<string, Coroutine> kvp in AllDownloadCoroutinesDict) {
				if (kvp.Key == uniqueID) {
					WWW www = null;
					AllDownloadWWW.TryGetValue (uniqueID, out www);
					if (www != null) {
						www.Dispose ();
						AllDownloadWWW.Remove (kvp.Key);
					}
					StopCoroutine (kvp.Value);
					AllDownloadCoroutinesDict.Remove (kvp.Key);
					break;
				}
			}

			// True while any tracked download remains, e.g. stopping one of two leaves it true.
			if (AllDownloadCoroutinesDict.Count == 0 || AllDownloadCoroutinesDict == null)
				Globals.DownloadInProgress = false;
			else
				Globals.DownloadInProgress = true;
			
		}

		/// <summary>
		/// Other file types run untracked, so they cannot be stopped and do not set the in-progress
		/// flag.
		/// </summary>
		public void DownloadFile (string fileName, FileType fileType, string path, bool downloadFromLocal, bool DownloadFromCache)
		{
				
			if (fileType == FileType.JSON) {
				Coroutine downloadCoroutine = StartCoroutine (Download (fileName, fileType, path, downloadFromLocal, DownloadFromCache));
				AllDownloadCoroutinesDict.Add (fileName + "_" + fileType.ToString (), downloadCoroutine);
				Globals.DownloadInProgress = true;
			} else if (fileType == FileType.Bundle) {
				Coroutine downloadCoroutine = StartCoroutine (Download (fileName, fileType, path, downloadFromLocal, DownloadFromCache));
				AllDownloadCoroutinesDict.Add (fileName + "_" + fileType.ToString (), downloadCoroutine);
				Globals.DownloadInProgress = true;
			} else
				StartCoroutine (Download (fileName, fileType, path, downloadFromLocal, DownloadFromCache));
		}

		IEnumerator Download (string fileName, FileType fileType, string path, bool DownlaodFromLocal, bool downloadFromCache)
		{
				
			WWW www = null;
			www = new WWW (path);
				
			// An older request under the same key is disposed and its coroutine stopped first, so
			// one download per name and type stays live.
			if (fileType == FileType.Bundle || fileType == FileType.JSON) {

				if (AllDownloadWWW.ContainsKey (fileName + "_" + fileType.ToString ())) {					
					StopDownload (fileName + "_" + fileType.ToString ());						
				}	
				AllDownloadWWW.Add (fileName + "_" + fileType.ToString (), www);

			}	

			float PrevProgress = 0f;	
			float CurrentProgress = 0f;
			float fStartTime = Time.time;
			while (!www.isDone) {
					
				yield return null;

				// Every DownloadTimeOutTime seconds progress is compared with the last check; e.g.
				// 0.3 then still 0.3 disposes and nulls the request, which takes the failure path
				// below.
				if (Time.time - fStartTime > Globals.DownloadTimeOutTime) {
					CurrentProgress = www.progress;

					if (CurrentProgress - PrevProgress == 0f) {
						www.Dispose ();
						www = null;
						break;
					} else {
						PrevProgress = CurrentProgress;
					}
					fStartTime = Time.time;
				}
				if (fileType == FileType.JSON)
					Messenger.Broadcast <string, float, FileType> (Events.DOWNLOAD_PROGRESS, fileName, www.progress, fileType);
				
				if (fileType == FileType.Bundle)
					Messenger.Broadcast <string, float, FileType> (Events.DOWNLOAD_PROGRESS, fileName, www.progress, fileType);
			}
			if (www == null || www.error != null) {
				if (fileType == FileType.Bundle || fileType == FileType.JSON) {
					StopDownload (fileName + "_" + fileType.ToString ());						
				}					
				Messenger.Broadcast <string, FileType> (Events.ON_DOWNLOAD_FAILED, fileName, fileType);
			} else {
				
				// The event goes out before StopDownload disposes the request.
				Messenger.Broadcast <string, WWW, FileType> (Events.DOWNLOAD_COMPLETE, fileName, www, fileType);

				if (fileType == FileType.Bundle || fileType == FileType.JSON) {
					StopDownload (fileName + "_" + fileType.ToString ());						

				}
			}
		}

		public void OnSceneLoaded (Scene scene, LoadSceneMode mode)
		{			
			// Entries are only forgotten: requests are not disposed, coroutines keep running and
			// the flag is unchanged.
			AllDownloadWWW.Clear ();
			AllDownloadCoroutinesDict.Clear ();			
		}

		/// <summary>
		/// Cancels every tracked download and clears the in-progress flag.
		/// </summary>
		public void ProcessNotLoaded ()
		{
			foreach (KeyValuePair<string, Coroutine> kvp in AllDownloadCoroutinesDict) {
				StopCoroutine (kvp.Value);
			}
			foreach (WWW www in AllDownloadWWW.Values) {
				www.Dispose ();
			}
			AllDownloadWWW.Clear ();
			AllDownloadCoroutinesDict.Clear ();
			Globals.DownloadInProgress = false;
		}
	}
}
