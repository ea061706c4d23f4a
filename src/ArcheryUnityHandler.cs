/*
 * Connects game reactions to the events on UnityHandler. Awake subscribes three handlers and calls
 * DoodlePlatform.GetTime, and OnDestroy removes the same three. A server time can open the daily
 * screen, platform messages close the exit screen or grant video rewards, and purchase ids select
 * rows of the Golds and Bucks tables.
 */
using UnityEngine;
using jalriNor;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;
using System;
using jalriNor.Cs;
using jalriNor.Excel;
using System.Collections.Generic;

public class ArcheryUnityHandler : MonoBehaviour
{
		/// <summary>
		/// Set when the video-ready message arrives, and refreshed from DoodlePlatform.IsVideoReady
		/// when a video starts.
		/// </summary>
		public static bool videoLoaded = false;

		void Awake()
		{
				UnityHandler.Instance.onHandle += OnHandle;
				UnityHandler.Instance.onPurchaseSuccess += OnPurchaseSuccess;
				UnityHandler.Instance.onGetServerTime += OnGetServerTime;
				DoodlePlatform.GetTime ();
		}

		void Start ()
		{
	
		}

		void OnDestroy ()
		{
				UnityHandler.Instance.onHandle -= OnHandle;
				UnityHandler.Instance.onPurchaseSuccess -= OnPurchaseSuccess;
				UnityHandler.Instance.onGetServerTime -= OnGetServerTime;
		}

		public void OnGetServerTime(long time)
		{
				if (ak_DailyState.ShouldShowDaily (time)) {
						SingletonScript<Handler>.Instance.HandleDelay (delegate(Handler.Message message) {
								SingletonScript<ak_NGUIManager>.Instance.IsLocked = false;
								// UINext runs only if the menu state is current when the callback
								// passed to HandleDelay runs, so other screens are not replaced.
								if (Singleton<DoodleLegion>.Instance.UICurrent ().Key ().Equals (typeof(ak_MenuState).Name)) {
										Singleton<DoodleLegion>.Instance.UINext <ak_DailyState> (true);
								}
						}, 1f, true);
				}
		}

		private void OnHandle (UnityHandler.Message message)
		{
				// Handled before the switch: when the full-screen-closed message arrives while the
				// exit state is showing, UILast is called.
				if (message == UnityHandler.Message.onFullScreenClosed) {
						if (Singleton<DoodleLegion>.Instance.UICurrent ().Key ().Equals (typeof(ak_ExitState).Name))
								Singleton<DoodleLegion>.Instance.UILast ();
				}
				switch (message) {
				case UnityHandler.Message.onVideoClosed:
						Debug.Log ("video closed");
						// Each closed video grants 5 of item02 and plays the crystal sound.
						ak_GameData.Instance.UpdateItemConfig ("item02", 5, true);   
						SingletonScript<SoundManager>.Instance.PlayEffect ("system_butCrystal", true);
						break;
				case UnityHandler.Message.onVideoReady:
						videoLoaded = true;
						break;
				case UnityHandler.Message.onVideoStart:
						videoLoaded = DoodlePlatform.IsVideoReady ();
						break;
				}
		}

		private void OnPurchaseSuccess (int id)
		{
				Debug.Log (id);
				SingletonScript<Handler>.Instance.HandleDelay (delegate (Handler.Message message) {
						// Ids 0-5 index the Golds table directly, id 6 uses the first LTO info,
						// and ids 7-12 index Bucks with an offset of 7, so id 9 reads
						// bucksTable[2]. Other ids do nothing.
						switch (id) {
						case 0:
						case 1:
						case 2:
						case 3:
						case 4:
						case 5:
								List <Golds> goldsTable = ak_GameData.Instance.SelectAll<Golds> ();
								Debug.Log ("Purchase " + goldsTable [id].count + " golds");
								ak_GameData.Instance.UpdateItemConfig ("item02", goldsTable [id].count, true);
								SingletonScript<SoundManager>.Instance.PlayEffect ("system_butCrystal", true);
								break;
						case 6:
								LtoInfo info = ak_GameData.Instance.GetLtoInfos () [0];
								ak_LtoState.OnPurchaseSuccsess (info);
								Debug.Log ("Purchase LTO " + info.key);
								break;
						case 7:
						case 8:
						case 9:
						case 10:
						case 11:
						case 12:
								List <Bucks> bucksTable = ak_GameData.Instance.SelectAll<Bucks> ();
								Debug.Log ("Purchase " + bucksTable [id-7].count + " bucks");
								ak_GameData.Instance.UpdateItemConfig ("item01", bucksTable [id-7].count, true);
								SingletonScript<SoundManager>.Instance.PlayEffect ("system_buyMoney", true);
								break;
						}
				},.3f,true);
		}
}
