/*
 * Base for guide steps that chain together and remember completion across sessions. TutorialStart
 * either runs the step and makes it the manager's current tutorial, or skips straight to
 * TutorialEnd when the step is done or its Condition fails. TutorialEnd marks the step done, runs
 * onEnd once and then starts NextTutorial, so a run of skipped steps passes through in one call.
 * At the end of the chain the current tutorial is cleared.
 */
using System;
using UnityEngine;
using jalriNor.Unity;

/// <summary>
///     新手指引教程基类
/// </summary>
[Serializable]
public abstract class TutorialBase : ITutorial
{
    public const int ONE_LINE_LABEL_HEIGHT = 26;
    public const int TWO_LINE_LABEL_HEIGHT = 32;

    protected ITutorial nextTutorial;

    public string Key
    {
        // There is one PlayerPrefs key per concrete type; for example, StageMap1 uses T_StageMap1.
        get { return "T_" + GetType().Name; }
    }

    public bool Done
    {
        // A missing key reads as 0, so for a new player no step is done.
        get { return PlayerPrefs.GetInt(Key, 0) == 1; }
        set { PlayerPrefs.SetInt(Key, value ? 1 : 0); }
    }

    public virtual ITutorial NextTutorial
    {
        get { return nextTutorial; }
        set { nextTutorial= value; }
    }

    public void TutorialStart()
    {
        if (Done || !Condition())
        {
            // A step whose Condition fails is still marked done here and its onEnd runs, even
            // though onStart never did.
            TutorialEnd();

            return;
        }

        SingletonScript<AkTutorialManager>.Instance.CurrentTutorial = this;
        onStart();
    }

    public void TutorialEnd()
    {
        if (!Done)
        {
            Done = true;
            onEnd();
        }

        // This runs whether or not this call marked the step done.
        if (NextTutorial != null)
        {
            NextTutorial.TutorialStart();
        }
        else
        {
            SingletonScript<AkTutorialManager>.Instance.CurrentTutorial = null;
        }
    }

    protected abstract void onStart();
    protected abstract void onEnd();

    public virtual bool Condition()
    {
        return true;
    }
}
