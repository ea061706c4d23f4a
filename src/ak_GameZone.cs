/*
 * Exports a zone's waves and start transform to level text files under Resources/Levels and
 * rebuilds them from such data. ExportAsJson writes the whole zone, while SeprateStages splits the
 * waves into ranges and writes one file per range with its own start transform. Generate loads a
 * level by resource name and creates a WaveManager, a PlayerRoute container and a startPos object
 * under the zone. It then points WaveManager at the new manager.
 */
using UnityEngine;
using jalriNor.Unity;
using LitJson;

public class ak_GameZone : MonoBehaviour {
	public string StageId;     //1_18
    public string StageBlocks;
	
	public ak_WaveManager WaveManager;
    public string SeperatintIndexesStr = string.Empty;
    // Use this for initialization
	void Awake () {
	}
	
	public void SeprateStages()
    {
        if (string.IsNullOrEmpty(SeperatintIndexesStr))
        {
            Debug.LogError("SeperatintIndexes is not assigned");
            return;
        }
        // SeperatintIndexesStr lists each stage's first wave. Over ten waves, "0,3,7" gives ranges
        // 0–2, 3–6 and 7–7; the last range holds only its own start index.
        string[] indexes = SeperatintIndexesStr.Split(',');
        for (int i = 0; i < indexes.Length; i++)
        {
            int form = int.Parse(indexes[i]);
            int to = (i < indexes.Length - 1) ? int.Parse(indexes[i + 1]) - 1 : int.Parse(indexes[i]);
            Debug.Log(form + "   " + to);
            Transform startPostion = WaveManager.StageStartPosition;
            // A later range starts at the previous wave's action position. That shared Transform
            // is rotated in the scene to face this range's first action position.
            if (form > 0)
            {
                int index = form - 1;
                Wave wave = WaveManager.Waves[index];
                startPostion = wave.ActionPosition;
                if (startPostion != null && WaveManager.Waves[form].ActionPosition)
                {
                    Vector3 dir = WaveManager.Waves[form].ActionPosition.position - startPostion.position;
                    Quaternion q = Quaternion.LookRotation(dir);
                    startPostion.rotation = q;
                }
            }

            // Files are named from StageId and the range number, so StageId "1_18" gives 1_18_0,
            // 1_18_1 and so on.
            ExportAsJson(startPostion, form, to, StageId + "_" + i);
        }
    }
	
	/// <summary>
	/// 将此GameObject中所有敌人生成点配置导出为Json
	/// </summary>
	public string ExportAsJson(){
		Debug.Log("Export data");
		string json = string.Empty;
		ak_WaveManager manager = WaveManager;
		JsonData data = new JsonData();
        data["stage_blocks"] = StageBlocks;
		data["max_zoom_level"] = (double)manager.MaxZoomLevel;
		data["waves"] = new JsonData();
		
		for(int i=0; i<manager.Waves.Length; i++){
			data["waves"][i.ToString()] = ak_WaveManager.Wave2JsonData(manager.Waves[i]);
		}
		
		if(WaveManager.StageStartPosition != null){
			data["start_position"] = new ak_Vector3(WaveManager.StageStartPosition.position).ToString();
			data["start_rotation"] = new ak_Vector3(WaveManager.StageStartPosition.rotation.eulerAngles).ToString();
		}
		
		json = data.ToJson();
		
		//写入文件
		string name = string.IsNullOrEmpty(StageId) ? gameObject.name : StageId;
		ak_FileUtils.WriteToFile(Application.dataPath + "/Resources/Levels/" + name + ".txt", json);
		return json;
	}

    public string ExportAsJson(Transform startPosition, int form, int to, string filename)
    {
        Debug.Log("Seperate Export data");
        string json = string.Empty;
        ak_WaveManager manager = WaveManager;
        JsonData data = new JsonData();
        data["stage_blocks"] = StageBlocks;
        data["max_zoom_level"] = (double)manager.MaxZoomLevel;
        data["waves"] = new JsonData();

        int index = 0;
        // Waves form through to inclusive are renumbered from "0", so each file reads as a
        // standalone list.
        for (int i = form; i <= to; i++)
        {
            data["waves"][index.ToString()] = ak_WaveManager.Wave2JsonData(manager.Waves[i]);
            index++;
        }

        if (startPosition != null)
        {
            data["start_position"] = new ak_Vector3(startPosition.position).ToString();
            data["start_rotation"] = new ak_Vector3(startPosition.rotation.eulerAngles).ToString();
        }

        json = data.ToJson();

        //写入文件
        ak_FileUtils.WriteToFile(Application.dataPath + "/Resources/Levels/" + filename + ".txt", json);
        return json;
    }
	
	/// <summary>
	/// 通过传入的Json数据重新创建游戏区域及其波次
	/// </summary>
	/// <param name="filename"></param>
	public void Generate(string filename){
		// Spawn point naming restarts from zero for each generated zone.
		ak_EnemySpawnPoint.ResetSpawnPointId();
		TextAsset textAsset = (TextAsset)Resources.Load(filename);
		JsonData data = JsonMapper.ToObject(textAsset.text);
        if (data.Keys.Contains("stage_blocks"))
        {
            StageBlocks = data["stage_blocks"].ToString();
        }
		GameObject obj = new GameObject("WaveManager", typeof(ak_WaveManager));
		obj.transform.parent = transform;
		
		GameObject routes = new GameObject("PlayerRoute");
		routes.transform.parent = transform;
		
		ak_WaveManager manager = obj.GetComponent<ak_WaveManager>();
		manager.Waves = new Wave[data["waves"].Count];
		// Each wave entry keyed "0" to n-1 is built by the manager, which receives the route
		// container and its own transform as parents.
		for(int i=0; i <data["waves"].Count; i++){
			manager.Waves[i] = manager.Generate(data["waves"][i.ToString()], routes, obj.transform);
		}
		
		// The start transform is created only when both position and rotation were saved.
		if(data.Keys.Contains("start_position") && data.Keys.Contains("start_rotation")){
			obj = new GameObject("startPos");
			obj.transform.parent = transform;
			obj.transform.position = new ak_Vector3(data["start_position"].ToString()).ToVector3();
			obj.transform.eulerAngles = new ak_Vector3(data["start_rotation"].ToString()).ToVector3();
			manager.StageStartPosition = obj.transform;
		}
		
		if(data.Keys.Contains("max_zoom_level")){
			manager.MaxZoomLevel = float.Parse(data["max_zoom_level"].ToString());
		}
		
		WaveManager = manager;
	}
}
