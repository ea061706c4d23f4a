/*
 * Spawns enemies for one point once StartSpawn activates it. The first enemy appears after
 * StartDelay, then another every SpawnTime seconds while fewer than MaxAliveCount are alive.
 * Default mode activates the preset Enemys in order; Inifity mode clones the first preset until
 * LimitedTime runs out. Enemy death events refresh the alive count and free the target points that
 * GetValidTarget hands out through the link table. ExportEventsAsJsonData writes the setup as
 * LitJson data, and the static Generate rebuilds a point, its target points and its enemies from
 * that data.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using jalriNor.Unity;

public class ak_EnemySpawnPoint : MonoBehaviour {
	/// <summary>
	/// Shared counter that Generate uses to name new points SpawnPoint0, SpawnPoint1 and so on;
	/// ResetSpawnPointId sets it back to zero.
	/// </summary>
	private static int spawnPointId = 0;
	
	public SpawnType SpawnType;
	/// <summary>
	/// The MAX alive count.
	/// </summary>
	public int MaxAliveCount = 2;
	/// <summary>
	/// The spawn time.
	/// </summary>
	public float SpawnTime = 5f;
	/// <summary>
	/// The start delay.
	/// </summary>
	public float StartDelay = .5f;
	/// <summary>
	/// The enemys.
	/// </summary>
	public ak_Enemy[] Enemys;
	/// <summary>
	/// The target points for spawned enemys
	/// </summary>
	public List<Transform> TargetPoints;
	/// <summary>
	/// 刷怪模式 -> 待战胜哪些怪物(Default)
	/// </summary>
	public SpawnMode Mode;
	public float LimitedTime = 30;
	
	/// <summary>
	/// Maps each target point to the enemy holding it, or null when it is free. Init fills it with
	/// null entries, GetValidTarget claims entries, and OnEnemyDeath releases them.
	/// </summary>
	private Dictionary<Transform, ak_Enemy> link = new Dictionary<Transform, ak_Enemy>();
	
	private int spawnedCount;
	private bool isActive;
	private float spawnTimer;
	private float totalTime;
	private bool starting;
	
	public int EnemyCount;
	[HideInInspector]
	public int aliveCount;
	
	private List<ak_Enemy> clonedEnemies = new List<ak_Enemy>();
	
	private bool inited = false;
	
	void Awake(){
	}
	
	
	// Use this for initialization
	void Start () {
		// EnemyCount follows the Enemys array as it stands when Start runs; Default mode stops
		// spawning once spawnedCount reaches it.
		EnemyCount = Enemys.Length;
		spawnedCount = 0;
		
		//注册事件
		ak_EventManager.Instance.Register<ak_EnemyDeath>(OnEnemyDeath);
	}
	
	void OnDestroy(){
		//注销事件
		ak_EventManager.Instance.Unregister<ak_EnemyDeath>(OnEnemyDeath);
	}
	
	public void Init(){
		if(inited)
			return;
		
		if(TargetPoints == null){
			return;
		}
		
		for(int i=0; i<TargetPoints.Count; i++){
			link.Add(TargetPoints[i], null);
		}
		
		inited = true;
	}
	
	public void StartSpawn(){
		isActive = true;
		starting = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(isActive){
			spawnTimer += Time.deltaTime;
			
			// With StartDelay 0.5 and SpawnTime 5, the first spawn comes once the timer passes 0.5
			// s. The timer is then zeroed, so each later spawn needs 5 s of accumulated time.
			if(!starting && spawnTimer >= StartDelay){
				starting = true;
				// Deactivating every preset and zeroing spawnedCount before the first spawn makes
				// Default mode begin from Enemys[0].
				reset();
				Spawn();
				spawnTimer = 0f;
			}
			
			// While the alive cap is reached, the timer is held at zero, so the SpawnTime wait
			// only starts counting once a slot frees up.
			if(aliveCount >= MaxAliveCount){
				spawnTimer = 0;
			}
			
			if(starting && spawnTimer >= SpawnTime && SpawnCondition()){
				Spawn();
				spawnTimer = 0;
			}
			
			// Only while the wave manager reports this point is not the one being faced, the turn
			// button is updated with whether any enemy here is alive.
			if(SingletonScript<ak_InGameManager>.Instance.WaveManager != null && !SingletonScript<ak_InGameManager>.Instance.WaveManager.IsFacingPoint(this)){
				SingletonScript<ak_PlayingUIManager>.Instance.UpdateTurnButton(aliveCount > 0 );
			}
			#region 计算总时长
			// totalTime counts from activation, start delay included, and is what ends Inifity
			// mode once it reaches LimitedTime.
			totalTime += Time.deltaTime;
            #endregion
		}
	}
	
	public virtual bool SpawnCondition(){
		if(aliveCount >= MaxAliveCount)
			return false;
		return true;
	}
	
	bool isFull(){
		return aliveCount >= MaxAliveCount;
	}
	
	void Spawn(){
		ak_Enemy enemy = null;
		switch(Mode){
			case SpawnMode.Default:
				// Default mode uses one preset per call, in array order, and does nothing once all
				// EnemyCount presets have been used.
				if(spawnedCount >= EnemyCount){
					return;
				}
			
				enemy = Enemys[spawnedCount];
				spawnedCount ++;
				break;
			case SpawnMode.Inifity:
				if(totalTime >= LimitedTime){
					return;
				}
				
				// Each clone of Enemys[0] is placed under the same parent and kept in
				// clonedEnemies, so alive counts and IsClear can check it.
				if(Enemys[0] != null){
					GameObject clone = Instantiate(Enemys[0].gameObject, Enemys[0].transform.position, Enemys[0].transform.rotation) as GameObject;
					clone.transform.parent = Enemys[0].transform.parent;
					enemy = clone.GetComponent<ak_Enemy>();
					clonedEnemies.Add(enemy);
				}
				break;
		}
		
		
		if(enemy != null){
			enemy.gameObject.SetActiveRecursively(true);
			enemy.InitProps();
			ak_AutoCharacterAIBase charAI = enemy.GetComponent<ak_AutoCharacterAIBase>();
			ak_TriggeredAI triggerAI = enemy.GetComponent<ak_TriggeredAI>();
			// Only one AI is woken: the auto character AI takes priority over the triggered AI.
			if(charAI != null){
				charAI.WakeUp();
			}else if(triggerAI != null){
				triggerAI.WakeUp();
			}
			
			// If any configured preset has the KillSilently mission, the newly spawned enemy gets
			// sight and warn indicators; the loop stops at the first match.
			for (int i = 0; i < Enemys.Length; i++)
            {
                if(Enemys[i].MissionType == CharacterMissionEnum.KillSilently)
                {
                    enemy.AddSightIndicator();
                    enemy.AddWarnIndicator();
                    enemy.SightIndicator.gameObject.SetActiveRecursively(true);
                    break;
                }
            }
			
                ak_TriggeredAI triggerPlayerAI = enemy.GetComponent<ak_TriggeredAI>();
                if (triggerPlayerAI != null && triggerPlayerAI is ak_SimpleRPGAINew)
                {
                    enemy.AddRpgWarnIndecator();
                }

            if (enemy.SpawnItemConfig.char_tag.Equals("vip"))
            {
                enemy.AddVipIndicator();
            }
            enemy.AddCriticalIndicator();
		}
		
		// Also runs when no enemy was produced, such as a null Enemys[0], but the early returns
		// above skip it.
		updateAliveCount();
	}
	
	void reset(){
		spawnedCount = 0;
		for(int i=0; i<Enemys.Length; i++){
			Enemys[i].gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Every spawn point receives every enemy death event. The alive count is refreshed only while
	/// this point is active, but a target point held by the dead enemy is freed either way.
	/// </summary>
	public void OnEnemyDeath(ak_EnemyDeath death){
		if(isActive)
			updateAliveCount();
		
		Transform releaseTarget = null;
		// The match is found first and cleared after the loop, because assigning into the
		// dictionary while enumerating its Keys would invalidate the enumerator.
		foreach(Transform key in link.Keys){
			if(link[key] == death.enemy){
				releaseTarget = key;
				break;
			}
		}
	
		if(releaseTarget != null){
			link[releaseTarget] = null;
		}
	}
	
	/// <summary>
	/// 计算敌人总数
	/// </summary>
	public void updateAliveCount(){
		aliveCount = 0;
		switch(Mode){
			case SpawnMode.Default:
				// Only the first spawnedCount presets have been activated, so only they count as
				// alive in Default mode.
				for (int i = 0; i < spawnedCount; i++){ 
					if (!Enemys[i].IsDead()){
						aliveCount++;
					}
				}
				break;
			case SpawnMode.Inifity:
				for(int i=0; i<clonedEnemies.Count; i++){
					if(!clonedEnemies[i].IsDead()){
						aliveCount++;
					}
				}
				break;
		}
	}
	
	/// <summary>
	/// Check whether all enemies are dead
	/// </summary>
	/// <returns></returns>
	public bool IsClear(){
		// Default mode checks every preset, spawned or not. Inifity mode also requires LimitedTime
		// to have passed, since more clones could still appear before then.
		switch(Mode){
			case SpawnMode.Default:
				for (int i = 0; i < Enemys.Length; i++){
					if (!Enemys[i].GetComponent<ak_Enemy>().IsDead()){
						return false;
					}				
				}
				break;
			case SpawnMode.Inifity:
				for(int i=0; i<clonedEnemies.Count; i++){
					if(!clonedEnemies[i].GetComponent<ak_Enemy>().IsDead()){
						return false;
					}
				}
				if(totalTime < LimitedTime){
					return false;
				}
				break;
		}
		return true;
	}
	
	/// <summary>
	/// Hands out the first free target point in list order and records the enemy as its holder;
	/// returns null when every point is taken.
	/// </summary>
	public Transform GetValidTarget(ak_Enemy enemy){
		for(int i=0; i<TargetPoints.Count; i++){
			if(link.ContainsKey(TargetPoints[i]) && link[TargetPoints[i]] == null){
				link[TargetPoints[i]] = enemy;
				return TargetPoints[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// 导出敌人刷新点 JsonData
	/// </summary>
	/// <returns></returns>
	public JsonData ExportEventsAsJsonData(){
		JsonData data = new JsonData();
		// Vectors are written as ak_Vector3 strings, and target points as an object keyed "0",
		// "1", and so on, which is the shape Generate reads back.
		data["position"] = new ak_Vector3(transform.position).ToString();
		
		if(TargetPoints.Count > 0){
			data["target_points"] = new JsonData();
			for(int i=0; i<TargetPoints.Count; i++){
				data["target_points"][i.ToString()] = new ak_Vector3(TargetPoints[i].position).ToString();
			}
		}else{
			data["target_points"] = null;
		}
		
		if(Enemys.Length > 0){
			// Enemies are written as a comma-joined list of config ids, so ids 7, 8 and 9 become
			// "7,8,9".
			string ids = string.Empty;
			for(int i=0; i<Enemys.Length; i++){
				ids += string.Format("{0}", Enemys[i].SpawnItemConfig.id);
				if(i < Enemys.Length - 1){
					ids += ",";
				}
			}
			data["enemies"] = string.Format("{0}", ids);
		}else{
			data["enemies"] = null;
		}
		
		data["max_alive_count"] = MaxAliveCount;
		// Floats are written with two decimals in the invariant culture, so 0.5 becomes "0.50" and
		// Generate's invariant parse reads it back on any locale.
		data["start_delay"] = StartDelay.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
		data["spawn_gap"] = SpawnTime.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
		data["limited_time"] = LimitedTime.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
		data["mode"] = (int)Mode;
		
		return data;
	}
	
	public static void ResetSpawnPointId(){
		spawnPointId = 0;
	}
	
	/// <summary>
	/// 通过JsonData配置生成敌人刷新点
	/// </summary>
	/// <param name="data">Data.</param>
	public static GameObject Generate(JsonData data, Transform parent){
		// Waypoint numbering restarts for each generated point, while the spawn point counter
		// keeps increasing until reset.
		ak_AIEventsAgent.ResetWayPointId();
		
		GameObject spawnPoint = new GameObject(string.Format("SpawnPoint{0}", spawnPointId++), typeof(ak_EnemySpawnPoint));
		
		spawnPoint.transform.parent = parent;
		spawnPoint.transform.position = new ak_Vector3(data["position"].ToString()).ToVector3();
		
		ak_EnemySpawnPoint spawnScript = spawnPoint.GetComponent<ak_EnemySpawnPoint>();
		if(data.Keys.Contains("target_points") && data["target_points"] != null){
			spawnScript.TargetPoints = new List<Transform>();
			for(int i=0; i<data["target_points"].Count; i++){
				GameObject p = new GameObject("p" + i);
				p.transform.parent = spawnScript.transform;
				p.transform.position = new ak_Vector3(data["target_points"][i.ToString()].ToString()).ToVector3();
				spawnScript.TargetPoints.Add(p.transform);
			}
			
			// The link table is built only when target points exist in the data.
			spawnScript.Init();
		}
		
		// Three enemy formats are read. Null gives an empty array, and a string is the
		// comma-separated id list that export writes. Any other value is treated as an object
		// keyed by index, with each entry passed to ak_Enemy.Generate.
		if(data["enemies"] == null){
			// Export writes null for a point with no enemies.
			spawnScript.Enemys = new ak_Enemy[0];
		}else if(data["enemies"].IsString){
			string[] ids = data["enemies"].ToString().Split(',');
			spawnScript.Enemys = new ak_Enemy[ids.Length];
			for(int i=0; i<ids.Length; i++){
				jalriNor.Excel.SpawnItemConfig config =  ak_GameData.Instance.GetSpawnItemInfo(ids[i]);
				spawnScript.Enemys[i] = ak_Enemy.Generate(config, i, spawnPoint.transform);
				// The error is logged after ak_Enemy.Generate has already been called with that
				// config.
				if(config == null){
					Debug.LogError("SpawnItemConfig is null, id : "  + ids[i]);
				}
			}
		}else{
			spawnScript.Enemys = new ak_Enemy[data["enemies"].Count];
			for(int i=0; i<spawnScript.Enemys.Length; i++){
				spawnScript.Enemys[i] = ak_Enemy.Generate(data["enemies"][i.ToString()], i, spawnPoint.transform);
			}
		}
		
		// Tuning values are applied only when all five keys are present; otherwise the field
		// defaults stay.
		if(data.Keys.Contains("max_alive_count") && data.Keys.Contains("start_delay") && data.Keys.Contains("spawn_gap") && 
			data.Keys.Contains("limited_time") && data.Keys.Contains("mode")){
			
			spawnScript.MaxAliveCount = int.Parse(data["max_alive_count"].ToString());
			spawnScript.StartDelay = float.Parse(data["start_delay"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
			spawnScript.SpawnTime = float.Parse(data["spawn_gap"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
			spawnScript.LimitedTime = float.Parse(data["limited_time"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
			spawnScript.Mode = (SpawnMode)int.Parse(data["mode"].ToString());
		}
		return spawnPoint;
	}
}
