/*
 * Shows a loading panel whose fill bar starts empty each time the state is pushed or popped in,
 * and simply deactivates it on the way out with no tween. LastState always returns null.
 */
using System.Collections.Generic;
using jalriNor.UI;
using System.Collections;
using jalriNor.Unity;
using jalriNor.Unity.NGUI;
using jalriNor.Cs;
using jalriNor.Unity.Scenes;

public class ak_LoadingState : ak_NGUIPanelState
{
    public override void Init()
    {
        AddHolder(new ak_NGUIPrefabHolder("LoadingPanel"));
    }

    public override void OnClick(UnityEngine.GameObject go, object obj)
    {
        
    }

    public override System.Collections.IEnumerator PopIn(IUIState state, params object[] messages)
    {
        Active(true);

        // Reset runs after activation, so the bar is zeroed every time the state appears.
        Reset(messages);

        yield return null;
    }

    public override System.Collections.IEnumerator PopOut(IUIState state, params object[] messages)
    {
        Active(false);

        yield return null;
    }

    public override void Prepare()
    {
    }

    public override System.Collections.IEnumerator PushIn(IUIState state, params object[] messages)
    {
        Active(true);

        Reset(messages);

        yield return null;
    }

    public override System.Collections.IEnumerator PushOut(IUIState state, params object[] messages)
    {
        Active(false);

        yield return null;
    }

    public override void Reset(params object[] messages)
    {
        // Only the foreground sprite's fill amount is reset, to 0.
        GetHolderByName("LoadingPanel").GetComponent<UISprite>("loadingbar/fore").fillAmount = 0;
    }

    public override IUIState LastState
    {
        get
        {
            return null;
        }
        set
        {
            base.LastState = value;
        }
    }
}
