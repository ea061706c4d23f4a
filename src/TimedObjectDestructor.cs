/*
 * Counts timeOut seconds down each frame, unscaled through RealTime when IngnoreTimeScale is set,
 * then stores the object in ak_ObjectPool. The timer is rewound first, so a reused object waits a
 * full timeOut again.
 */
using UnityEngine;

/// <summary>
/// Destroy object after a time.
/// </summary>
public class TimedObjectDestructor : MonoBehaviour {
    public float	timeOut;
    public bool IngnoreTimeScale;

    private float _countDown;

    void Awake() {
		_countDown = timeOut;
	}
	
	private void DestroyNow() {
        //recycle game object
        _countDown = timeOut;
        ak_ObjectPool.GetInstance().Store(gameObject);
    }

	void Update() {
        float deltaTime = IngnoreTimeScale ? RealTime.deltaTime : Time.deltaTime;

        _countDown -= deltaTime;
        if (_countDown <= 0.0f) {
			DestroyNow();
		}
	}
}
