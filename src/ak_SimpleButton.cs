/*
 * Turns presses on the shoot button into bow actions on the current shoot strategy: a press draws
 * the bow, every LateUpdate while it is held powers the bow up, and a release fires it and spends
 * one arrow. A press refused because CanShoot was false is remembered and retried each frame until
 * shooting is allowed.
 */
using UnityEngine;

public class ak_SimpleButton : MonoBehaviour {

	private bool isPressing = false;

    private bool buttonDown = false;
	void Start () {
	}

	void LateUpdate () {
		if(isPressing){
            jalriNor.Unity.SingletonScript<ak_InGameManager>.Instance.GetCurrentShootStrategy().PowerUpBow();
		}
        // buttonDown without isPressing means the earlier press was refused, so it is retried.
        if (buttonDown && !isPressing)
        {
            OnPress(buttonDown);
        }
	}

	void OnPress(bool pressed)
    {
        buttonDown = pressed;

        //naturally we shouldn't press the button when a bow is fired

        if (!jalriNor.Unity.SingletonScript<ak_InGameManager>.Instance.CanShoot())
		{
			isPressing = false;
			return ;
		}

		if(pressed) {
			if(!isPressing)
			{
				isPressing = true;
                jalriNor.Unity.SingletonScript<ak_InGameManager>.Instance.GetCurrentShootStrategy().DrawBow();
			}
		}
		else
		{
			isPressing = false;
            jalriNor.Unity.SingletonScript<ak_InGameManager>.Instance.GetCurrentShootStrategy().ReleaseBow();
            // The bow fires and an arrow is spent only if CanShoot still holds when the button is
            // released.
            jalriNor.Unity.SingletonScript<ak_InGameManager>.Instance.DecreaseCurrentArrowNum();
		}

    }

    public void PressButton(bool pressed)
    {
        OnPress(pressed);
    }
}
