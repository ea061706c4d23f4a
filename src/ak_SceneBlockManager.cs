/*
 * Builds the stage's scenery at load time. Init reads comma-separated block names from the current
 * stage config and instantiates each matching prefab under this object. On high or mid devices it
 * batches each block statically and adds a skybox to blocks named as scenes, while low-end devices
 * load "_low" variants instead. OnLoaded is called synchronously at the end of Init, whether or
 * not any block loaded.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using jalriNor.Unity;

/// <summary>
/// Load scene blocks
/// </summary>
public class ak_SceneBlockManager : SingletonScript<ak_SceneBlockManager> 
{
    /// <summary>
    /// Block names
    /// </summary>
    public string StageBlocks;
    
    /// <summary>
    /// Callback delegate when all is load completed
    /// </summary>
    public Action OnLoaded;

    /// <summary>
    ///  List of scene blocks
    /// </summary>
    [HideInInspector]
    public List<ak_SceneBlock> sceneBlocks;

    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Load scene block by names
    /// </summary>
    public void Init()
    {
        var chapterId = SingletonScript<ak_Global>.Instance.CurrentChapterId;
        var stageId = SingletonScript<ak_Global>.Instance.CurrentStageId;

        var stageConfig = ak_GameData.Instance.GetStageConfig(chapterId, stageId);

        // Without a stage config, the value set in the inspector is kept.
        StageBlocks = stageConfig != null ? stageConfig.stage_blocks : StageBlocks;

        if (!string.IsNullOrEmpty(StageBlocks))
        {
            string[] blocks = StageBlocks.Split(',');
            for (int i = 0; i < blocks.Length; i++)
            {
                GameObject block = null;
                if (SysInfoManager.IsSysLevelHighOrMid)
                {
                    block = Resources.Load("SceneBlocks/" + blocks[i]) as GameObject;
                }
                else
                {
                    block = Resources.Load("SceneBlocks/" + blocks[i]+ "_low") as GameObject;
                }
                // Names with no matching prefab are skipped without notice.
                if (block != null)
                {
                    var go = Instantiate(block) as GameObject;
                    go.name = go.name.Replace("(Clone)", string.Empty);
                    go.transform.parent = transform;

                    // combine the meshs to gain performance in render phase
                    if (SysInfoManager.IsSysLevelHighOrMid)
                    {
                        // Static batching runs only on high or mid devices, and skybox loading is
                        // further limited to blocks whose name contains "scene".
                        StaticBatchingUtility.Combine(go);

                        // low block not need load sky and hero node
                        if (blocks[i].Contains("scene"))
                        {
                            loadSkybox(go.transform);
                        }
                    }
                }
            }
        }

        if (OnLoaded != null)
        {
            OnLoaded();
        }
    }

    private void loadSkybox(Transform root)
    {
        var parentTrans = root.Find("sky");

        string skybox = "SceneBlocks/sky1";
        // The first matching group tag wins, in the order g1, g4, g5, g2, and with none, sky1 is
        // used. Without a child named sky, the skybox is left at the scene root.
        if (StageBlocks.Contains("g1"))
        {
            skybox = "SceneBlocks/sky1";
        }
        else if (StageBlocks.Contains("g4"))
        {
            skybox = "SceneBlocks/sky2";
        }
        else if (StageBlocks.Contains("g5"))
        {
            skybox = "SceneBlocks/sky3";
        }
        else if (StageBlocks.Contains("g2"))
        {
            skybox = "SceneBlocks/sky4";
        }

        var go = ak_ResourcesProvider.Instantiate<GameObject>(skybox);

        go.name = go.name.Replace("(Clone)", string.Empty);
        go.transform.parent = parentTrans;
        go.transform.localPosition = Vector3.zero;
    }
}
