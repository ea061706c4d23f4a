/*
 * Resolves NGUI atlases and sprite names from "Atlas.Sprite" path strings, and places particle
 * objects over UI anchors.
 */
using UnityEngine;
using System;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;

public class ak_NGUIResHelper
{
	public static UIAtlas GetAtlas(string path)
	{
		if(!string.IsNullOrEmpty(path))
		{
			// For "Icons.sword", the prefab Icons is loaded from Resources and its UIAtlas
			// returned. Null or empty paths give null.
			string atlasName = path.Split('.')[0];
			GameObject go = (GameObject)Resources.Load(atlasName);
			return go.GetComponent<UIAtlas>();
		}
		
		return null;
	}

	public static string GetSpriteName(string path)
	{
		if(!string.IsNullOrEmpty(path))
		{
			// Takes the text after the first dot, so "Icons.sword" gives "sword".
			string spriteName = path.Split('.')[1];
			return spriteName;
		}
		
		return null;
	}
	
	public static void SetIcon(string goName, string path)
	{
		UISprite us = GameObject.Find(goName).GetComponent<UISprite>();
		
		if(us != null)
		{
			us.atlas = GetAtlas(path);
			us.spriteName = GetSpriteName(path);;
		}
	}
	
	public static void SetIcon(UISprite us, string path)
	{
		if(us != null)
		{
			us.atlas = GetAtlas(path);
			us.spriteName = GetSpriteName(path);
		}
	}

	public static void SetText(UILabel ul, string text)
	{
		if(ul != null)
		{
			ul.text = text;
		}
	}
	
	public static void PlayParticleAt(GameObject anchor, GameObject particle, Action<GameObject> callback)
	{
		//Add UIEffect layer
		particle.layer = LayerMask.NameToLayer("UIEffect");
		// The particle and all its child systems move to the UIEffect layer so that the camera for
		// that layer renders them.
		ParticleSystem[] systems = particle.GetComponentsInChildren<ParticleSystem>();

		for(int i=0; i<systems.Length; i++)
			systems[i].gameObject.layer = LayerMask.NameToLayer("UIEffect");

		//Find Camera View
		Camera particleCamera = NGUITools.FindCameraForLayer(particle.layer);
		Camera anchorCamera = NGUITools.FindCameraForLayer(anchor.layer);
		if (anchorCamera == null || particleCamera == null) return;
		
		Vector3 screenPos = anchorCamera.WorldToScreenPoint(anchor.transform.position);
		// Depth is fixed at 1 unit in front of the particle camera, at the anchor's screen
		// position.
		screenPos.z = 1.0f;
		
		//transform the position
		screenPos = particleCamera.ScreenToWorldPoint(screenPos);
		particle.transform.position = new Vector3(screenPos.x, screenPos.y, screenPos.z);
		
		// The particle is handed to Handler.HandleDelay with 1f for destruction before the
		// callback receives it.
		SingletonScript<Handler>.Instance.HandleDelay(delegate (Handler.Message message) {
			GameObject.Destroy(particle);
		},1f, false);
		
		if(callback!=null)
			callback(particle);
	}
}
