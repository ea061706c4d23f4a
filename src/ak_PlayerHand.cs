/*
 * Plays clips on this object's Animation component. At normal time scale it calls Play directly.
 * Otherwise it runs a coroutine that steps the three-argument Play overload, which takes the
 * useTimeScale flag. Each new call stops the last coroutine first, so only one clip runs at a
 * time.
 */
using UnityEngine;
using System.Collections;

public class ak_PlayerHand : MonoBehaviour {

    public Transform ArrowAnchor;

    private Animation _animation;

    void Awake()
    {
        _animation = GetComponent<Animation>();
    }

    public void PlayAnimation(string clipName, bool useTimeScale)
    {
        if (Time.timeScale != 1)
        {
            handAnimaParam param = new handAnimaParam(clipName, useTimeScale);
            // Stopping by name only works on coroutines started by name, which is why the next
            // line starts it by string.
            StopCoroutine("playC");
            StartCoroutine("playC", param);
        }
        else
        { 
            _animation.Play(clipName);
        }
    }

    IEnumerator playC(handAnimaParam param)
    {
        IEnumerator coroutine = _animation.Play(param.clipName, param.useTimeScale, null);
        // Steps the returned enumerator by hand and yields each of its values, so Unity waits on
        // them in order.
        while(coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
    }

    class handAnimaParam
    {
        public string clipName;
        public bool useTimeScale;

        public handAnimaParam(string clipName, bool useTimeScale)
        {
            this.clipName = clipName;
            this.useTimeScale = useTimeScale;
        }
    }
}
