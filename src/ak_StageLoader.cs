/*
 * Loads a stage from a JSON text asset under Resources and builds its scene objects from it: scene
 * blocks, a wave manager holding the waves, an optional start transform and the maximum zoom
 * level. Init loads "Levels/" plus StageId through Generate, which creates the EnemySpawnPoints
 * and PlayerRoute children, fills the new ak_WaveManager and stores it in WaveManager.
 * ExportAsJson walks that WaveManager back into the same JSON layout and writes it to a file, so
 * Generate has to have run first.
 */
using System;

using UnityEngine;

using jalriNor.Excel;
using jalriNor.Cs;
using jalriNor.Unity;

using LitJson; 

public class ak_StageLoader : SingletonScript<ak_StageLoader> {

    /// <summary>
    /// Name of the level asset under Resources/Levels; ak_WaveManager also compares it to pick
    /// tutorials.
    /// </summary>
    public string StageId;

   public string StageBlocks;

    [HideInInspector]
    public ak_WaveManager WaveManager;

    [HideInInspector]
    public Action OnLoaded;

    public override void Awake()
    {
        base.Awake();
    }

    public void Init() {
        // For example, StageId "RC0_shoot_01" loads the asset at "Levels/RC0_shoot_01".
        this.Generate("Levels/" + StageId);
    }

    public string ExportAsJson()
    {
        Debug.Log("Export data");
        string result = string.Empty;

        JsonData stageData = new JsonData();

        // stage_blocks
        stageData["stage_blocks"] = StageBlocks;

        // max_zoom_level
        stageData["max_zoom_level"] = WaveManager.MaxZoomLevel;

        // waves
        stageData["waves"] = new JsonData();
        // Waves are written as an object keyed "0", "1" and so on, which is the layout Generate
        // reads back with k.ToString().
        for (int waveIdx = 0; waveIdx < WaveManager.Waves.Length; ++waveIdx)
        {
            stageData["waves"][waveIdx.ToString()] = ak_WaveManager.Wave2JsonData(WaveManager.Waves[waveIdx]);
        }

        // start_position, start_rotation
        if (WaveManager.StageStartPosition != null)
        {
            // Position and rotation are written together, matching Generate, which rebuilds the
            // start transform only when both keys exist.
            stageData["start_position"] = new ak_Vector3(WaveManager.StageStartPosition.position).ToString();
            stageData["start_rotation"] = new ak_Vector3(WaveManager.StageStartPosition.rotation.eulerAngles).ToString();
        }

        result = stageData.ToJson();

        // The file name comes from this game object's name, not from StageId, so Generate finds it
        // again only if the two match.
        ak_FileUtils.WriteToFile( Application.dataPath + "/Resources/Levels/" + gameObject.name + ".txt" , result );

        return result;
    }

    public void Generate(String filename)
    {
        // Runs before any spawn point is generated by the wave loop below.
        ak_EnemySpawnPoint.ResetSpawnPointId();
        TextAsset levelFile = Resources.Load(filename) as TextAsset;

        // A missing file makes levelFile null and this line throws, so filename must name an
        // existing TextAsset.
        JsonData data = JsonMapper.ToObject(levelFile.text);

        // stage_blocks
        if (data.Keys.Contains("stage_blocks"))
        {
            StageBlocks = data["stage_blocks"].ToString();
            // The block string has to be assigned before Init, which runs right after on the same
            // instance.
            ak_SceneBlockManager.Instance.StageBlocks = StageBlocks;    
            ak_SceneBlockManager.Instance.Init(); 
        }

        // Adding ak_WaveManager at construction runs its Awake immediately, which looks up the
        // Player-tagged object and the "WaveTimer" timer, so both must already exist when a stage
        // loads.
        GameObject enemySpawnPoints = new GameObject("EnemySpawnPoints", typeof(ak_WaveManager));
        enemySpawnPoints.transform.parent = transform;
        GameObject playerRoute = new GameObject("PlayerRoute");
        playerRoute.transform.parent = transform;

        ak_WaveManager wavemanager = enemySpawnPoints.GetComponent<ak_WaveManager>();
        // Waves are read by string keys "0" to Count-1, so the keys in the file must be contiguous
        // from zero.
        wavemanager.Waves = new Wave[data["waves"].Count];
        for (int k = 0; k < data["waves"].Count; k++)
        {
            // Each wave's action and facing points go under PlayerRoute, while its spawn points
            // and item manager go under EnemySpawnPoints.
            wavemanager.Waves[k] = wavemanager.Generate(data["waves"][k.ToString()], playerRoute, enemySpawnPoints.transform);
        }

        // start_position, start_rotation
        if (data.Keys.Contains("start_position") && data.Keys.Contains("start_rotation"))
        {
            GameObject startPos = new GameObject("startPos");
            startPos.transform.parent = transform;
            startPos.transform.position = new ak_Vector3(data["start_position"].ToString()).ToVector3();
            startPos.transform.eulerAngles = new ak_Vector3(data["start_rotation"].ToString()).ToVector3();
            // Without both keys StageStartPosition keeps whatever the wave manager already holds.
            wavemanager.StageStartPosition = startPos.transform;
        }

        // max_zoom_level
        if (data.Keys.Contains("max_zoom_level"))
        {
            // When the key is absent, the wave manager keeps its default of 2.5.
            wavemanager.MaxZoomLevel = float.Parse(data["max_zoom_level"].ToString());
        }

        // Assigned last; ExportAsJson reads the waves through this field.
        this.WaveManager = wavemanager;
    } 
}
