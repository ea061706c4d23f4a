/*
 * Applies one animation operation to a whole set of Animation components, such as the parts of one
 * unit. Each method returns early when no array is set. Otherwise it loops over the array and acts
 * only on components that own a clip of the given name, so components without that clip are
 * skipped. The array is set by a constructor or Init and is held by reference.
 */
using UnityEngine;

public class AnimationWrapper {
	
	//store all animations that belong to one unit
	//mainly used for upper body animations
	protected Animation[] _animations;
	
	/// <summary>
	/// Leaves _animations null, so every method does nothing until Init is called.
	/// </summary>
	public AnimationWrapper()
	{
	}
	
	public AnimationWrapper(Animation[] animations)
	{
		_animations = animations;	
	}
	
	public void Init(Animation[] animations)
	{
		_animations = animations;	
	}
	
	#region Manipulating
	public virtual void SetAniLayer(string aniName, int layer)
	{
		if(_animations == null)
		    return;
		  
		for(int i=0; i<_animations.Length; i++)
		{
			Animation animation = _animations[i];
			// GetClip is checked first so the clip indexer is only used on components that own
			// this clip.
			if(animation.GetClip(aniName) != null)
			    animation[aniName].layer = layer;
		}
	}
	
	public virtual void SetAniSpeed(string aniName, float speed)
	{
		if(_animations == null)
		    return;
		  
		for(int i=0; i<_animations.Length; i++)
		{
			Animation animation = _animations[i];
			if(animation.GetClip(aniName) != null)
			    animation[aniName].speed = speed;
		}
	}
	
	public virtual void SetAniWrapMode(string aniName, WrapMode wrapMode)
	{
		if(_animations == null)
		    return;
		  
		for(int i=0; i<_animations.Length; i++)
		{
			Animation animation = _animations[i];
			if(animation.GetClip(aniName) != null)
			    animation[aniName].wrapMode = wrapMode;
		}
	}
	
	public virtual void Play(string aniName, WrapMode wrapMode = WrapMode.Default)
	{
		if(_animations == null)
		    return;
		  
		for(int i=0; i<_animations.Length; i++)
		{
			Animation animation = _animations[i];
			if(animation.GetClip(aniName) != null)
			{
				// The wrap mode is written on every play, so omitting it resets the clip to
				// WrapMode.Default.
				animation[aniName].wrapMode = wrapMode;
				animation.Play(aniName);
			}
		}
	}

		//ignore timeScale
		public virtual void Play(string aniName, bool useTimeScale, WrapMode wrapMode = WrapMode.Default)
		{
			if(_animations == null)
				return;

			for(int i=0; i<_animations.Length; i++)
			{
				Animation animation = _animations[i];
				if(animation.GetClip(aniName) != null)
				{
					animation[aniName].wrapMode = wrapMode;
					// Each matching component gets its own coroutine on Handler.Instance. No
					// completion callback is passed, so nothing is notified when playback ends.
					Handler.Instance.StartCoroutine(animation.Play(aniName, useTimeScale));
				}
			}
		}

	/// <summary>
	/// The defaults fade over 0.1 seconds and use PlayMode.StopAll.
	/// </summary>
	public virtual void CrossFade(string aniName, float fadeLength = 0.1f, PlayMode playMode=PlayMode.StopAll)
	{
		if(_animations == null)
		    return;
		  
		for(int i=0; i<_animations.Length; i++)
		{
			Animation animation = _animations[i];
			if(animation.GetClip(aniName) != null)
			    animation.CrossFade(aniName, fadeLength, playMode);
		}
	}
	
	/// <summary>
	/// By default the cross-fade is queued with QueueMode.CompleteOthers.
	/// </summary>
	public virtual void CrossFadeQueued(string aniName, float fadeLength = 0.1f, QueueMode queueMode=QueueMode.CompleteOthers)
	{
		if(_animations == null)
		    return;
		  
		for(int i=0; i<_animations.Length; i++)
		{
			Animation animation = _animations[i];
			if(animation.GetClip(aniName) != null)
			    animation.CrossFadeQueued(aniName, fadeLength, queueMode);
		}
	}
	
	/// <summary>
	/// Copies an existing clip under a new name on each component that has the source clip.
	/// </summary>
	public virtual void AddClip(string clipName, string newClipName)
	{
		if(_animations == null)
		    return;
		  
		for(int i=0; i<_animations.Length; i++)
		{
			Animation animation = _animations[i];
			AnimationClip aniClip = animation.GetClip(clipName);
			if(aniClip!= null) 
			    animation.AddClip(aniClip, newClipName);
		}
	}
	
	/// <summary>
	/// Like the overload above, but copies only frames firstFrame through lastFrame of the source
	/// clip.
	/// </summary>
	public virtual void AddClip(string clipName, string newClipName, int firstFrame, int lastFrame)
	{
		if(_animations == null)
		    return;
		  
		for(int i=0; i<_animations.Length; i++)
		{
			Animation animation = _animations[i];
			AnimationClip aniClip = animation.GetClip(clipName);
			if(aniClip != null)
				animation.AddClip(aniClip, newClipName, firstFrame, lastFrame);
		}
	}
	
	/// <summary>
	/// A null mix transform makes the call a no-op. Otherwise the same Transform is added to every
	/// matching component.
	/// </summary>
	public virtual void AddMixTransform(string aniName, Transform mix)
	{
		if(_animations == null || mix == null)
		    return;
		  
		for(int i=0; i<_animations.Length; i++)
		{
			Animation animation = _animations[i];
			if(animation.GetClip(aniName) != null)
			    animation[aniName].AddMixingTransform(mix);
		}		
	}
	
	//Only find child transform
	public virtual void AddMixTransformWithPath(string aniName, string path)
	{
		if(_animations == null)
		    return;
		  
		for(int i=0; i<_animations.Length; i++)
		{
			Animation animation = _animations[i];
			// The path is resolved under each component's own transform, so each gets its own
			// mixing transform, and components missing the path are skipped.
			Transform mixer = animation.gameObject.transform.Find(path);
			if(animation.GetClip(aniName) != null && mixer!=null)
			    animation[aniName].AddMixingTransform(mixer);
		}		
	}
	
	public virtual void StopAni(string aniName)
	{
		if(_animations == null)
		    return;
		  
		for(int i=0; i<_animations.Length; i++)
		{
			Animation animation = _animations[i];
			if(animation.GetClip(aniName) != null)
			    animation.Stop(aniName);
		}
	}
	
	public virtual void StopAllAni()
	{
		if(_animations == null)
		    return;
		  
		for(int i=0; i<_animations.Length; i++)
		{
			Animation animation = _animations[i];
			animation.Stop();
		}
	}
	#endregion
	
}
