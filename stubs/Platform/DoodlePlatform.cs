// Stand-in for the native platform bridge (ads, billing, rate, more games, network, server time): shows nothing, answers through UnityHandler like the native side.
using System;
using System.Collections;
using UnityEngine;

public static class DoodlePlatform
{
	public const int LAND_BOTTOM = 0;
	public const int LAND_BOTTOM_LEFT = 0;

	public static int adShowCount = 0;

	/// <summary>Tests only: when true a purchase succeeds, otherwise billing answers unpaid.</summary>
	public static bool Paid = false;

	static bool fullScreenShowing;
	static bool exitAdsShowing;

	public static bool IsFullScreenShowing() { return fullScreenShowing; }
	public static bool IsFullScreenSmallIsShowing() { return exitAdsShowing; }
	// No ad is ever loaded, so the small full-screen ad is never ready.
	public static bool IsFullScreenSmallIsReady() { return false; }
	public static bool IsNetworkOk() { return true; }
	public static bool IsVideoReady() { return true; }

	public static void ShowAds() { fullScreenShowing = true; Log("ShowAds"); }
	public static void HideAds() { fullScreenShowing = false; Log("HideAds"); }
	public static void ShowExitAds() { exitAdsShowing = true; Log("ShowExitAds"); }
	public static void HideExitAds() { exitAdsShowing = false; Log("HideExitAds"); }
	public static void ShowFeatureviewRect(int rect) { Log("ShowFeatureviewRect " + rect); }
	public static void HideFeatureview() { Log("HideFeatureview"); }

	/// <summary>The video "plays" and reports it closed, as the native side does when it ends.</summary>
	public static void ShowVideoAd()
	{
		Log("ShowVideoAd");
		SendToHandler("Handle", UnityHandler.Message.onVideoClosed.ToString());
	}

	public static void MoreGames() { Log("MoreGames"); }
	public static void Rate(string appId) { Log("Rate " + appId); }

	/// <summary>Billing: success (the product index) only when Paid is set; the handler has no failure message.</summary>
	public static void Purchase(int productIndex)
	{
		if (Paid)
		{
			Log("Purchase " + productIndex + " paid");
			SendToHandler("PurchaseSuccess", productIndex.ToString());
		}
		else
		{
			Log("Purchase " + productIndex + " not paid");
		}
	}

	/// <summary>Server time: this machine's clock in seconds since 1970-01-01 UTC.</summary>
	public static void GetTime()
	{
		Log("GetTime");
		SendToHandler("GetServerTime", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
	}

	static void Log(string what)
	{
		Debug.Log("DoodlePlatform: " + what);
	}

	// The native side answers later, not inside the call: the message goes out on the next frame.
	static void SendToHandler(string method, string arg)
	{
		GameObject go = GameObject.Find("UnityHandler");
		go.GetComponent<UnityHandler>().StartCoroutine(SendLater(go, method, arg));
	}

	static IEnumerator SendLater(GameObject go, string method, string arg)
	{
		yield return null;
		go.SendMessage(method, arg);
	}
}
