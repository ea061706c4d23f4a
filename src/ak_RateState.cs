/*
 * Shows the rate dialog. The rate button opens the platform rating page for the app id and returns
 * to the previous UI state, while later or close only return. Every click, even on an unnamed
 * control, plays the button sound after the base dialog handling.
 */
using System;
using UnityEngine.Serialization;
using UnityEngine;
using jalriNor.Cs;
using jalriNor.Unity;
using Object = UnityEngine.Object;

public class ak_RateState:ak_NGUIDialogState{
    
    public override void Init()
    {
        AddHolder(new ak_NGUIPrefabHolder("RatePanel"));
    }

    public override void OnClick (GameObject go, object obj)
    {
        base.OnClick (go, obj);

        switch(go.name)
        {
        case "rate_ratebutton":

            DoodlePlatform.Rate("com.example.app");
            Singleton<DoodleLegion>.Instance.UILast();
            break;
        
        case "rate_laterbutton":
        case "rate_close":
            Singleton<DoodleLegion>.Instance.UILast();
            break;
        }
        SingletonScript<SoundManager>.Instance.PlayEffect("system_button", false);
    }
    
}
