/*
 * Central UI state manager. It creates the root holder and the loading state once, and registers
 * states by their type name. When a state is asked for but does not exist, it creates that state
 * by reflection. It also listens to scene loading: the loading scene clears every state except
 * loading, and at the end of loading it picks the first UI state for Main or PlayingScene. Escape
 * either hides full-screen ads or steps back through the states.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using jalriNor.UI;
using jalriNor.Excel;
using jalriNor.Unity;
using jalriNor.Unity.Scenes;
using System.Linq;
using jalriNor.Cs;

public class ak_NGUIManager : AbsUIManager<ak_NGUIManager>
{
    public List<GameObject> UIPrefabs;
    public ak_NGUIRootHolder UIRoot;

    public UISprite LoadingSp;

    private bool inited;
    public bool lockBack = false;

    void Start()
	{
        Singleton<DoodleLegion>.Instance.SceneRegister(OnLoadingStart, OnProgress, OnLoadingFinish);
	}

    public override void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape closes a full-screen ad first, and only steps back a state when no ad is
            // showing and lockBack is false.
            if (DoodlePlatform.IsFullScreenShowing() || DoodlePlatform.IsFullScreenSmallIsShowing())
            {
                DoodlePlatform.HideAds();
                DoodlePlatform.HideExitAds();
            }
            else if (!lockBack)
            {
                Last();
            }
        }
    }

    public override void Init()
    {
        // The guard keeps repeated Init calls from building a second root and losing the
        // registered states.
        if (inited)
        {
            return;
        }
        this.UIRoot = new ak_NGUIRootHolder("UIRoot");
        this.UIRoot.go.transform.parent = base.transform;
        uiStates = new Dictionary<string, IUIState>();

        var loadingState = new ak_LoadingState();
        AddState(loadingState);

        inited = true;

        // The loading bar sprite is taken from the loading state, so the loading state must be
        // added before this lookup.
        LoadingSp = loadingState.go.transform.Find("LoadingPanel/loadingbar/fore").GetComponent<UISprite>();
    }

    public T GetState<T>() where T : IUIState
    {
        return (T)GetState(typeof(T).Name);
    }

    public override IUIState GetState(string key)
    {
        // When a key is missing, Type.GetType(key) must resolve it to a type derived from
        // ak_NGUIState. AddState then stores the new state under its class name.
        var state = base.GetState(key);
        if (state == null)
        {
            state = Activator.CreateInstance(Type.GetType(key)) as ak_NGUIState;
            AddState(state as ak_NGUIState);
        }
        return state;
    }

    public void Next<T>(params object[] messages)
    {
        Next(typeof(T).Name, messages);
    }

    public override void Next(string key, params object[] messages)
    {
        var state = GetState(key);
        if (state == null)
        {
            Debug.Log(key);
            AddState(Activator.CreateInstance(Type.GetType(key)) as ak_NGUIState);
        }
        base.Next(key, messages);
    }

    public void Next(string key, bool isParallel, params object[] messages)
    {
        var state = GetState(key);
        if (state == null)
        {
            AddState(Activator.CreateInstance(Type.GetType(key)) as ak_NGUIState);
        }
        // The four nulls fill base parameters that this overload does not set. Only isParallel and
        // the messages are passed through.
        base.Next(key, null, null, null, null, isParallel, messages);
    }

    public void OnLoadingStart()
    {
        switch (Application.loadedLevelName)
        {
            case "LoadingScene":
                // States are cleared only when the loading scene starts, and the loading state
                // itself is kept.
                ClearState();
                SingletonScript<SoundManager>.Instance.StopAllEffect();

                break;
        }
    }

    public void OnProgress(float amount)
    {
        setLoadingProgress(amount);
    }

    public void OnLoadingFinish()
    {
        switch (Application.loadedLevelName)
        {
            case "Main":
                // The menu music is not restarted if it is already playing when Main loads again.
                if (!SingletonScript<SoundManager>.Instance.IsPlaying("main_menu"))
                {
                    SingletonScript<SoundManager>.Instance.PlayMusic("main_menu");
                }
                setLoadingProgress(1);

                if (SysInfoManager.IsSysLevelHighOrMid)
                {
                    // On high- and mid-level devices these calls only create and register the two
                    // heavy states in advance, so they open faster later.
                    GetState<ak_StageMapState>();
                    GetState<ak_WeaponUpgradeState>();
                }

                var sceneParam = Singleton<jalriNor.Unity.Scenes.SceneManager>.Instance.GetSceneParam(Singleton<jalriNor.Unity.Scenes.SceneManager>.Instance.GetCurrentSceneName()) as MainSceneParam;
                if (sceneParam != null)
                {
                    // NextState "stagemap" or "upgrade" picks that screen, and any other value
                    // opens the menu.
                    switch (sceneParam.NextState)
                    {
                        case "stagemap":
                            Singleton<DoodleLegion>.Instance.UINext<ak_StageMapState>();
                            break;
                        case "upgrade":
                            Singleton<DoodleLegion>.Instance.UINext<ak_WeaponUpgradeState>();
                            break;
                        default:
                            Singleton<DoodleLegion>.Instance.UINext<ak_MenuState>();
                            break;
                    }

                    if (!string.IsNullOrEmpty(sceneParam.DialogState))
                    {
                        // The UI stays locked for 0.3 s until the delayed handler unlocks it. Only
                        // DialogState "energy" then opens a dialog.
                        IsLocked = true;
                        SingletonScript<Handler>.Instance.HandleDelay((message) =>
                        {
                            IsLocked = false;
                            switch (sceneParam.DialogState)
                            {
                                case "energy":
                                    Singleton<DoodleLegion>.Instance.UINext<ak_EnergyDialog>();
                                    break;
                            }
                        }, 0.3f, true);
                    }
                }
                else
                {
                    Singleton<DoodleLegion>.Instance.UINext<ak_MenuState>();
                }
                break;
            case "PlayingScene":
                transform.Find("UIRoot/Camera/BlurPanel/blurTex").GetComponent<UITexture>().enabled = false;
                SingletonScript<SoundManager>.Instance.StopMusic("main_menu");

                setLoadingProgress(1);

                object[] messages = new object[] { ak_Singleton<ak_GlobalConfig>.Instance().ArrowList };

                // The callback is set before Init, so it is in place even if Init completes at
                // once. The arrow list is captured now and passed to the playing state.
                SingletonScript<ak_InGameManager>.Instance.DidInitDoneCallback = () => {
                    Singleton<DoodleLegion>.Instance.UINext<ak_PlayingState>(messages);
                };

                SingletonScript<ak_InGameManager>.Instance.Init();
                break;
        }
    }

    private void setLoadingProgress(float amount)
    {
        if (LoadingSp == null)
        {
            return;
        }

        // Max keeps the bar from moving back, so 0.7 followed by 0.5 stays at 0.7.
        LoadingSp.fillAmount = Mathf.Max(LoadingSp.fillAmount, amount);
    }

    public GameObject GetPrefabWithName(string name)
    {
        // Linear search by exact name that returns the first match, or null.
        for (var i = 0; i < UIPrefabs.Count; i++)
        {
            var current = UIPrefabs[i];
            if (current.name.Equals(name))
            {
                return current;
            }
        }
        return null;
    }

    public void AddState(ak_NGUIState nguiState)
    {
        // A state with the same type name replaces the earlier entry. Every state is placed under
        // the UI camera with a unit transform and starts inactive.
        uiStates[nguiState.GetType().Name] = nguiState;
        nguiState.go.transform.parent = UIRoot.GetRootTransform();
        nguiState.go.transform.localScale = Vector3.one;
        nguiState.go.transform.localPosition = Vector3.zero;
        nguiState.Active(false);
    }

    public void ClearState()
    {
        // Keys are copied to an array first, because RemoveState changes the dictionary during the
        // loop.
        var keys = uiStates.Keys.ToArray();
        foreach (var key in keys) {
            var state = GetState(key) as ak_NGUIState;

            if (state is ak_LoadingState)
            { 
                continue;
            }

            RemoveState(state);
        }

    }

    public void RemoveState(ak_NGUIState nguiState)
    {
        nguiState.Destroy();
        uiStates.Remove(nguiState.GetType().Name);
    }
}
