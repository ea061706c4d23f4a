/*
 * Teaches aiming and shooting in stages, driven by an aim event and a per-frame check. The first
 * aim at an enemy pauses the game and points at the gaming_act button. Once the shoot strategy
 * reports aiming, the mask and dialog go away. Once any shot is counted, the game unpauses and the
 * step ends. Each of the three flags makes its stage fire only once, and onStart and onEnd pair up
 * the update action and the event listener.
 */
using UnityEngine;
using jalriNor.Unity;

/// <summary>
///     拉弓，射击
/// </summary>
public class GameplayShoot : AkTutorial
{
    private bool aimedFlag;
    private bool buttonPressed;
    private bool shootFlag;

    protected override void onStart()
    {
        base.onStart();

        // The flags are reset on every start, so a restarted step runs its stages again.
        aimedFlag = false;
        buttonPressed = false;
        shootFlag = false;

        SingletonScript<Handler>.Instance.AddUpdateAction(update);
        ak_EventManager.Instance.Register<ak_AimAtEntityEvent>(onAimAtEnemy);
    }

    protected override void onEnd()
    {
        base.onEnd();
        SingletonScript<AkTutorialManager>.Instance.Hide();
        // Both removals are needed, or update and onAimAtEnemy would keep running after the step
        // ends.
        SingletonScript<Handler>.Instance.RemoveUpdateAction(update);
        ak_EventManager.Instance.Unregister<ak_AimAtEntityEvent>(onAimAtEnemy);
    }

    public override void OnClick(GameObject go, object obj)
    {
        
    }

    private void onAimAtEnemy(ak_AimAtEntityEvent _event)
    {
        if (_event == null) return;
        // Only the first enemy aim triggers the guide, and aims at non-enemy entities are ignored.
        if (aimedFlag) return;
        if (_event.entity is ak_Enemy)
        {
            aimedFlag = true;
            guideShoot();
        }
    }

    private void guideShoot()
    {
        SingletonScript<ak_InGameManager>.Instance.OnPause(true);
        SingletonScript<AkTutorialManager>.Instance.Show();

        GameObject shootButton = GetState<ak_PlayingState>().GetHolderByName("PlayingPanel").GetGameObject("gaming_act");
        copy(shootButton);
        SingletonScript<AkTutorialManager>.Instance.ShowGuideArrow(shootButton, ArrowDirection.TopLeft);

        SingletonScript<AkTutorialManager>.Instance.ShowDialog(
            "[ff0000]Hold[-] to aim",
            new Vector2(0, 0.32f), 
            new Vector2(90, ONE_LINE_LABEL_HEIGHT));
    }

    private void update()
    {
        // Nothing happens here until an enemy has been aimed at.
        if (!aimedFlag) return;
        if (!buttonPressed && SingletonScript<ak_InGameManager>.Instance.GetCurrentShootStrategy().IsAiming)
        {
            buttonPressed = true;
            SingletonScript<AkTutorialManager>.Instance.HideMask();
            SingletonScript<AkTutorialManager>.Instance.HideGuideDialog();
            // Returning here puts the shot check off until a later frame.
            return;
        }

        // The check uses the running total of shots, so any count above zero ends the step.
        if (!shootFlag && SingletonScript<ak_InGameManager>.Instance.GetTotalShootCount() > 0)
        {
            shootFlag = true;
            
            SingletonScript<ak_InGameManager>.Instance.OnPause(false);
            TutorialEnd();
        }
    }

    public override ITutorial NextTutorial
    {
        // The chain is fixed: the getter always asks the manager for GameplayKillOthers, whatever
        // was assigned.
        get { return SingletonScript<AkTutorialManager>.Instance.GetOrNew<GameplayKillOthers>(); }
        set { nextTutorial = value; }
    }
}
