/*
 * Adds an Animation.Play coroutine. When useTimeScale is false, it advances the clip by real time
 * each frame and samples it by hand, then loops or finishes according to the clip's wrap mode.
 */
using UnityEngine;
using System.Collections;

public static class AnimationEx {
	
	public static System.Collections.IEnumerator Play(this Animation animation, string clipName, bool useTimeScale, System.Action onComplete = null){
		if(!useTimeScale) {
			AnimationState _currState = animation[clipName];
			
			
			bool isPlaying = true;
			float _startTime = 0;
			float _progressTime = 0;
			float _timeAtLastFrame = 0;
			float _timeAtCurrentFrame = 0;
			float deltaTime = 0;
			animation.Play (clipName);
			_timeAtLastFrame = Time.realtimeSinceStartup;
			while(isPlaying)
			{
				_timeAtCurrentFrame = Time.realtimeSinceStartup;
				deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
				_timeAtLastFrame = _timeAtCurrentFrame;
				// Progress grows by clip speed times wall-clock delta, so at speed 2 a 1-second
				// clip finishes after 0.5 real seconds.
				_progressTime += animation[clipName].speed * deltaTime;
				_currState.normalizedTime = _progressTime / _currState.length;
				animation.Sample();
				if(_progressTime>= _currState.length)
				{
					if (_currState.wrapMode != WrapMode.Loop)
					{
						isPlaying = false;
					}
					else 
					{
						_progressTime = 0;
					}
				}
				
				yield return new WaitForEndOfFrame();
			} 
			
			yield return null;
			if (onComplete != null) {
				Debug.Log(" Start onComplete");
				onComplete ();
			}
		} else {
			// With useTimeScale true the clip plays normally and onComplete is not invoked.
			animation.Play (clipName);
		}

	}
}
