/*
 * Base behaviour for dialog states. Push and pop transitions are forwarded to the tween base, and
 * Init, OnClick, Prepare and Reset are left empty for subclasses to override.
 */
using System.Collections.Generic;
using jalriNor.UI;
using System.Collections;
using UnityEngine;

/// <summary>
/// NGUI Dialog的行为
/// </summary>
public class ak_NGUIDialogState : AbsNGUITweenState
{
    public override void Init()
    {

    }

    public override void OnClick(GameObject go, object obj)
    {
    }

    public override IEnumerator PopIn(IUIState state, params object[] messages)
    {
        return base.PopIn(state, messages);
    }

    public override IEnumerator PopOut(IUIState state, params object[] messages)
    {
        // PopOut and PushOut step the base coroutine inside their own iterator and pass on each
        // value it yields. PopIn and PushIn return the base enumerator directly.
        IEnumerator coroutine = base.PopOut(state, messages);

        while (coroutine.MoveNext())
            yield return coroutine.Current;
    }

    public override void Prepare()
    {

    }

    public override IEnumerator PushIn(IUIState state, params object[] messages)
    {
        return base.PushIn(state, messages);
    }

    public override IEnumerator PushOut(IUIState state, params object[] messages)
    {
        IEnumerator coroutine = base.PushOut(state, messages);

        while (coroutine.MoveNext())
            yield return coroutine.Current;
    }

    public override void Reset(params object[] messages)
    {
    }
}
