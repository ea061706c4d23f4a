/*
 * Turns incoming string calls into typed C# events. Handle parses the text into a Message,
 * PurchaseSuccess and GetServerTime parse numbers, and Claim passes the text through. Instance
 * resolves the component on first use, and Awake keeps the first instance.
 */
using UnityEngine;
using jalriNor;
using System;
using jalriNor.Unity.GameObjects;

public class UnityHandler : MonoBehaviour
{
		public enum Message
		{
				onCreate,
				onStart,
				onResume,
				onPause,
				onStop,
				onDestroy,
				onFullScreenClosed,
				onVideoClosed,
				onVideoStart,
				onVideoReady
		}

		/// <summary>
		/// Decides whether a duplicate removes its whole GameObject or only this component.
		/// </summary>
		public bool IsDestroyGameObject = false;
		public bool IsDontDestroy = false;

		public delegate void OnHandle (Message message);

		public event OnHandle onHandle;

		public delegate void OnPurchaseSuccess (int id);

		public event OnPurchaseSuccess onPurchaseSuccess;

		public delegate void OnGetServerTime (long time);

		public event OnGetServerTime onGetServerTime;

		public delegate void OnClaim (string data);

		public event OnClaim onClaim;

		public delegate void OnPickPhoto (string data);

		public event OnPickPhoto onPickPhoto;

		private static UnityHandler sInstance = null;

		public static UnityHandler Instance{
				get {
						if (sInstance == null) {
								return sInstance = typeof(UnityHandler).Name.FindOrNew ().GetComponentOrNew<UnityHandler> ();
						} else {
								return sInstance;
						}
				}
		}

		public void Awake ()
		{
				// When another instance is already registered, this component or its GameObject is
				// destroyed instead of replacing it.
				if (sInstance == null || sInstance == this) {
						sInstance = this;
				} else if(IsDestroyGameObject) {
						Destroy (gameObject);
				} else {
						Destroy (this);
				}

				if (IsDontDestroy) {
						DontDestroyOnLoad (gameObject);
				}
		}

		void Start ()
		{
	
		}

		public void Handle (string message)
		{
				if (onHandle != null)
						onHandle (GetMessage (message));
		}

		public void PurchaseSuccess (string id)
		{
				if (onPurchaseSuccess != null) {
						// Parsing happens only when someone is subscribed. int.Parse throws on
						// non-numeric text.
						onPurchaseSuccess (int.Parse (id));
				}
		}

		public void GetServerTime (string time)
		{
				if (onGetServerTime != null) {
						onGetServerTime (long.Parse (time));
				}
		}

		public void Claim (string data)
		{
				if (onClaim != null) {
						onClaim (data);
				}
		}

		/// <summary>
		/// Drops every subscriber of all five events at once, including other objects' handlers.
		/// </summary>
		public void Clear ()
		{
				onHandle = null;
				onPurchaseSuccess = null;
				onGetServerTime = null;
				onClaim = null;
				onPickPhoto = null;
		}

		public static Message GetMessage (string message)
		{
				// The text must match a Message member name exactly, otherwise Enum.Parse throws.
				return (Message)Enum.Parse (typeof(Message), message);
		}
}
