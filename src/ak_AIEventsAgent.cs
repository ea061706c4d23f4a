/*
 * Runs a scripted list of AI events on an enemy and converts that list to and from LitJson data.
 * eventsLoop walks Events and runs each one through handleEvent, which drives the shared
 * ak_TriggeredAI (state changes, move targets). Each event then waits on a duration, on arrival,
 * or on a sub agent's finish. A SubEvents entry nests a child agent that runs its own loop. The
 * static Generate, initEnemyWithEvents and generateEvent methods rebuild agents, waypoint objects
 * and sub agents from data, and MakeEventsJson, ExportEventsAsJsonData and event2JsonData write
 * the same keys back. Waypoint names come from one static counter shared by every agent, which
 * ResetWayPointId restarts.
 */
using UnityEngine;
using jalriNor.Excel;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ai agent with complex event-state mechaine, especially used for complicated squard behavior
/// </summary>
public class ak_AIEventsAgent : MonoBehaviour {
    /// <summary>
    /// an attach ATTACK target
    /// </summary>
    [HideInInspector]
    public GameObject AttackTarget;

    /// <summary>
    /// an attach ATTACK path 
    /// </summary>
    [HideInInspector]
    public ak_PatrolRoute AttackPath;


    /// <summary>
    /// complicated event-queue
    /// </summary>
    public ak_EntityEvent[] Events;

    /// <summary>
    /// whether looping the event queue
    /// </summary>
    public bool IsEventsLoop;

    #region Runtime attributes
    /// <summary>
    /// Set by Awake or assigned by the generator methods; every movement and state change in this
    /// class goes through it.
    /// </summary>
    [HideInInspector]
    public ak_TriggeredAI triggeredAI;
    /// <summary>
    /// Set by StopEventsLoop and at the end of eventsLoop; a parent agent polls it through
    /// Finished() to know when a SubEvents step is done.
    /// </summary>
    bool finished;
    int currentIndex;
    #endregion
    // events time
    float eventStartTime;
    float eventTimer;

    /// <summary>
    /// Every wait loop below also checks IsDead on this entity. On a sub agent it is the parent's
    /// entity.
    /// </summary>
    protected ak_BaseGameEntity entity;
    [HideInInspector]
    public bool ChangeStateDirty = false;
    /// <summary>
    /// Shared by all agents, so waypoint names p0, p1, ... keep counting across enemies until
    /// ResetWayPointId.
    /// </summary>
    static int wayPointId = 0;
    // Counts the side attack loops started; only the latest one keeps running.
    int sideAttackLoop = 0;
    /// get attached AI component
    protected virtual void Awake() {
        // On a sub agent object this returns null, which selects the parent branch below.
        entity = GetComponent<ak_BaseGameEntity>();
        finished = false;
        if (entity != null) {
            triggeredAI = GetComponent<ak_TriggeredAI>();
        }
        else {
            // With no entity on this object (a sub agent), the entity and the TriggeredAI are
            // taken from the parent. generateEvent also assigns triggeredAI directly after it
            // parents a sub agent to its owner.
            entity = transform.parent.GetComponent<ak_BaseGameEntity>();
            triggeredAI = transform.parent.GetComponent<ak_TriggeredAI>();
        }
    }

    /// <summary>
    /// start ai loop
    /// </summary>
    public void StartEventsLoop() {
        // Stop first so a restart never leaves two loops running.
        StopEventsLoop();
        finished = false;
        // Started by name; the StopAllCoroutines call in StopEventsLoop ends it.
        StartCoroutine("eventsLoop");
    }

    /// <summary>
    /// stop ai loop
    /// </summary>
    public void StopEventsLoop() {
        eventTimer = Time.time - eventStartTime;
        // Sub agents run coroutines on their own objects, so each one is stopped explicitly. A sub
        // agent stops its own sub agents in the same way, so the whole tree stops.
        for(int i=0; i<Events.Length; i++) {
            if(Events[i].Type == EntityEventType.SubEvents && Events[i].SubAgent != null) {
                Events[i].SubAgent.StopEventsLoop();
            }
        }
        // All coroutines stop, the side attack loops with the events loop.
        StopAllCoroutines();
        if(triggeredAI != null) {
            // Ends any move that a Move, Walk, random move or attack loop step had started.
            triggeredAI.StopNavigation();
        }
        finished = true;
    }

    /// <summary>
    /// whether is finished
    /// </summary>
    public bool Finished() {
        return finished;
    }

    IEnumerator eventsLoop() {
        // The first event starts on the next frame, not inside the StartEventsLoop call.
        yield return null;
        int i = 0;
        while (true) {
            for (i = 0; i < Events.Length; i++) {
                // Death skips the remaining events of this pass. A looping agent still begins a
                // new pass one frame later.
                if (entity.IsDead()) break;
                IEnumerator eventRoutine = handleEvent(Events[i]);
                // handleEvent is stepped by hand and each yielded value is yielded again. Its
                // waits therefore run inside this one coroutine, and StopAllCoroutines ends both.
                while(eventRoutine.MoveNext()) {
                    yield return eventRoutine.Current;
                }
            }
            if(IsEventsLoop == false) {
                break;
            }
            else {
                // Needed when Events is empty or the entity is dead: a pass then yields nothing,
                // and without this the while(true) would never give control back.
                yield return null;
            }
        }
        // Reached only when IsEventsLoop is false. It disables this component and marks the agent
        // finished for a parent that is waiting on it.
        enabled = false;
        finished = true;
    }

    /// <summary>
    /// the declearation of all atomic actions
    /// </summary>
	protected virtual IEnumerator handleEvent(ak_EntityEvent entityEvent) {
		// Each case sets the TriggeredAI state, then waits in its own way: for Duration seconds,
		// until arrival at a target, or until a sub agent finishes.
		switch (entityEvent.Type) {
			case EntityEventType.Delay:
                changeAIState(CharacterStateEnum.Idle);
                yield return new WaitForSeconds(entityEvent.Duration);
				break;
			case EntityEventType.Move:
            case EntityEventType.Walk:
                // move / walk to a spot
                Vector3 target = entityEvent.MoveTarget.position;
                // true asks SetMoveTarget for walking; a Move event leaves it false.
                bool isWalk = false;
                if (entityEvent.Type == EntityEventType.Move)
                {
                    changeAIState(CharacterStateEnum.Move);
                }
                else {
                    changeAIState(CharacterStateEnum.Walk);
                    isWalk = true;
                }
                triggeredAI.SetMoveTarget(target, isWalk);

                // Two frames pass before ReachedGoal is first read, so it is never read in the
                // frame the target was set.
                yield return null;
				yield return null;
                // A dead entity also ends the wait, so a move never holds up the loop after death.
                while(!entity.IsDead() && !triggeredAI.ReachedGoal()) {
                    yield return null;
                }

                triggeredAI.StopNavigation();
                break;
			case EntityEventType.MoveToRamdomTarget:
				// random moving, get random target from spawn point 
				ak_EnemySpawnPoint spawnPoint = triggeredAI.transform.parent.GetComponent<ak_EnemySpawnPoint>();
				// The spawn point is the parent of the TriggeredAI's object, and entity must be an
				// ak_Enemy for the cast. With no free target the event ends at once after logging
				// an error.
				Transform randomTarget = spawnPoint.GetValidTarget((ak_Enemy)entity);
				if (randomTarget == null) { 
					Debug.LogError("There is no enough target point for RandomMove");
					yield break; 
				}	
                // This reuses the target declared in the Move case, because all switch sections
                // share one scope.
                target = randomTarget.position;

                changeAIState(CharacterStateEnum.Move);
                // Unlike Move and Walk, this waits only one frame before polling ReachedGoal.
                triggeredAI.SetMoveTarget(target);
                
                yield return null;
                while (!triggeredAI.ReachedGoal() && !entity.IsDead()) {
					yield return null;
				}
                triggeredAI.StopNavigation();
				break;
			case EntityEventType.Attack:
				// simply attack for a while
                triggeredAI.ResetState(CharacterStateEnum.Attack);
                yield return new WaitForSeconds(entityEvent.Duration);
				break;
			case EntityEventType.LeftSideAttackLoop:
				// like a AK47 attack mode, attack facing towarding left side for a while, then attack facing towarding right side and repeat
				triggeredAI.LookAtPlayer();
				// p1 is 3 units to the left. The attack loop is not awaited: handleEvent returns
				// at once, and the loop runs until death, StopEventsLoop or the next side attack
				// event. It attacks for 3 s at p0, moves to p1, attacks for 3 s, then returns to p0.
				Vector3 p0 = transform.position;
				Vector3 p1 = p0 - 3 * transform.right;
				StartCoroutine(multiPointLoopAttack(new List<Vector3>{p0, p1}, 3));
				break;
			case EntityEventType.RightSideAttackLoop:
				triggeredAI.LookAtPlayer();
				// Mirror of the left case: p3 lies 3 units to the right of the current position.
				Vector3 p2 = transform.position;
				Vector3 p3 = p2 + 3 * transform.right;
				StartCoroutine(multiPointLoopAttack(new List<Vector3>{p2, p3}, 3));
				break;
			case EntityEventType.Defend:
				// defend(crouch) for a while
                triggeredAI.ChangeState(CharacterStateEnum.Crouch);
                yield return new WaitForSeconds(entityEvent.Duration);
				break;
            case EntityEventType.PlayAnimation:
                string aniName = entityEvent.Param;
                // Param carries the animation name from the event data.
                triggeredAI.ChangeState(CharacterStateEnum.PlayAnimation, aniName);
                yield return new WaitForSeconds(entityEvent.Duration);
                break;
            case EntityEventType.PlayRandomIdle:
                string idleName = entityEvent.Param;
                // Same as PlayAnimation: Param names the clip, and nothing here picks one at
                // random.
                triggeredAI.ChangeState(CharacterStateEnum.PlayAnimation, idleName);
                yield return new WaitForSeconds(entityEvent.Duration);
                break;
			case EntityEventType.SubEvents:
				// a simply group of above events
				if(entityEvent.SubAgent != null) {
                    // The sub agent and its children are activated before its loop starts, since a
                    // coroutine cannot start on an inactive object.
                    entityEvent.SubAgent.gameObject.SetActiveRecursively(true);
					entityEvent.SubAgent.StartEventsLoop();
					yield return null;
                    // Waits until the sub agent's loop sets finished or the entity dies. A sub
                    // agent with IsEventsLoop set finishes only when it is stopped.
                    while (!entityEvent.SubAgent.Finished() && !entity.IsDead()) {
						yield return null;
					}
				}
				break;
		}
        // Each event ends with one more frame, except a random move with no target, so two events
        // never start in the same frame.
        yield return null;
	}

    /// <summary>
    /// attack a lsit of point repeatly
    /// </summary>
    private IEnumerator multiPointLoopAttack(List<Vector3> list, float attackTime) {
        // Ends at once when there is no TriggeredAI (Unity's bool conversion also treats a
        // destroyed one as missing) or when the entity is dead.
        if(!triggeredAI || entity.IsDead()) {
            yield break;
        }

        // Takes a new loop number. A later call increments sideAttackLoop, and this loop then
        // stops at its next check, which may come only after its current wait or move is over.
        int loop = ++sideAttackLoop;
        int pIdx = 0;
        while(!entity.IsDead() && loop == sideAttackLoop) {
            changeAIState(CharacterStateEnum.Attack);
            // attack a while
            yield return new WaitForSeconds(attackTime);

            // move to next point
            pIdx = (pIdx == list.Count - 1 ? 0 : ++pIdx);
            Vector3 target = list[pIdx];

            // Checked again after the wait, since the entity may have died or a newer loop may
            // have started during it.
            if (triggeredAI && !entity.IsDead() && loop == sideAttackLoop) {
                changeAIState(CharacterStateEnum.Move);
                triggeredAI.SetMoveTarget(target);
                yield return null;
                while (!triggeredAI.ReachedGoal() && !entity.IsDead()) {
                    yield return null;
                }
                triggeredAI.StopNavigation();
            }
        }
    }

    /// <summary>
    /// a trick method to manage characterstate properly when occured hit
    /// </summary>
    public void changeAIState(CharacterStateEnum state) {
        // ChangeStateDirty is raised whenever currentEnum reads Hit right after ChangeState,
        // whatever state was requested.
        triggeredAI.ChangeState(state);
        if(triggeredAI.currentEnum == CharacterStateEnum.Hit) {
            ChangeStateDirty = true;
        }
    }


    #region helper method

    public string MakeEventsJson()
    {
        ak_AIEventsAgent aiAgent = GetComponent<ak_AIEventsAgent>();
        if (aiAgent == null) {
            Debug.LogError("Select a ak_AIEventsAgent entity first!");
            return string.Empty;
        }

        var events = aiAgent.Events;
        LitJson.JsonData root = new LitJson.JsonData();
        // With no events, events is written as null and is_loop is left out. initEnemyWithEvents
        // reads a missing is_loop as no loop.
        if (events.Length == 0) {
            root["events"] = null;
        }
        else {
            root["events"] = new LitJson.JsonData();
            for(int i=0; i<events.Length; i++) {
                // Events are keyed by their index as a string ("0", "1", ...). The generator
                // methods read them back the same way and take their number from Count.
                root["events"][i.ToString()] = event2JsonData(events[i]);
            }
            root["is_loop"] = aiAgent.IsEventsLoop ? 1 : 0;
        }
        return root.ToJson();
    }

    public string MakeReservedField()
    {
        ak_AIEventsAgent aiAgent = GetComponent<ak_AIEventsAgent>();
        if (aiAgent == null) {
            Debug.LogError("Select a ak_AIEventsAgent entity first!");
            return string.Empty;
        }

        LitJson.JsonData root = new LitJson.JsonData();

        // The TriggeredAI is found the same way Awake finds it: on this object, or on the parent
        // when this object has no entity.
        ak_BaseGameEntity entity = GetComponent<ak_BaseGameEntity>();
        ak_TriggeredAI triggeredAI = null;
        if (entity != null) {
            triggeredAI = GetComponent<ak_TriggeredAI>();
        }
        else {
            triggeredAI = transform.parent.GetComponent<ak_TriggeredAI>();
        }
        if(triggeredAI != null) {
            // These keys match initEnemyWithMore, which reads fight_back as 0 or 1 and the speeds
            // with float.Parse.
            root["fight_back"] = triggeredAI.ShouldFightBackWhileHit ? 1 : 0;
            root["move_speed"] = triggeredAI.MoveSpeed;
            root["walk_speed"] = triggeredAI.WalkSpeed;
        }

        root["attack_target_id"] = GetComponent<ak_Enemy>().AttackTargetId;

        // parent_entity is written only when the parent object has an entity, using that entity's
        // SpawnItemConfig id.
        ak_BaseGameEntity parentEntity = transform.parent.GetComponent<ak_BaseGameEntity>();
        if (parentEntity != null) {
            root["parent_entity"] = parentEntity.SpawnItemConfig.id;
        }

        if(GetComponent<ak_EnemyHealth>() != null) {
            root["start_health"] = GetComponent<ak_EnemyHealth>().StartingHealth;
        }

        return root.ToJson();
    }

    public LitJson.JsonData ExportEventsAsJsonData()
    {
        ak_AIEventsAgent aiAgent = GetComponent<ak_AIEventsAgent>();
        if (aiAgent == null) {
            Debug.LogError("Select a ak_AIEventsAgent entity first!");
            return null;
        }

        var events = aiAgent.Events;
        LitJson.JsonData root = new LitJson.JsonData();
        // Writes a full record in the shape Generate(JsonData, ...) reads: the prefab path,
        // position and rotation as ak_Vector3 strings, events keyed by index, and is_loop even
        // when the list is empty.
        root["prefab_url"] = GetComponent<ak_Enemy>().SpawnItemConfig.prefab_url;
        root["position"] = new ak_Vector3(transform.position).ToString();
        root["rotation"] = new ak_Vector3(transform.eulerAngles).ToString();
        if (events.Length == 0) {
            root["events"] = null;
        }
        else {
            root["events"] = new LitJson.JsonData();
            for(int i=0; i<events.Length; i++) {
                root["events"][i.ToString()] = event2JsonData(events[i]);
            }
        }
        root["is_loop"] = aiAgent.IsEventsLoop ? 1 : 0;

        // Uses this agent's triggeredAI field, set by Awake or the generators, rather than looking
        // it up as MakeReservedField does.
        if(triggeredAI != null) {
            root["fight_back"] = triggeredAI.ShouldFightBackWhileHit ? 1 : 0;
        }
        return root;
    }

    LitJson.JsonData event2JsonData(ak_EntityEvent e)
    {
        LitJson.JsonData root = new LitJson.JsonData();
        // The enum's integer value, parsed back with int.Parse in generateEvent.
        root["type"] = (int)e.Type;
        root["duration"] = e.Duration;
        root["param"] = e.Param;
        // A missing target is written as an empty string, which generateEvent compares against
        // string.Empty before it makes a waypoint.
        root["move_target"] = e.MoveTarget != null ? new ak_Vector3(e.MoveTarget.position).ToString() : string.Empty;
        // A sub agent's events are written recursively under subevents, with the sub agent's own
        // is_loop stored inside the event.
        if(e.Type == EntityEventType.SubEvents && e.SubAgent != null) {
            root["subevents"] = new LitJson.JsonData();
            for(int i=0; i<e.SubAgent.Events.Length; i++) {
                root["subevents"][i.ToString()] = event2JsonData(e.SubAgent.Events[i]);
            }
            root["is_loop"] = e.SubAgent.IsEventsLoop ? 1 : 0;
        }

        return root;
    }

    public static void ResetWayPointId() {
        // Restarts waypoint numbering at p0.
        wayPointId = 0;
    }

    public static ak_Enemy Generate(LitJson.JsonData data, int index, Transform parent)
    {
        // Without position or rotation keys, the enemy sits at the parent's position with identity
        // rotation.
        Vector3 position = parent.position;
        Quaternion rotation = Quaternion.identity;
        if (data.Keys.Contains("position")) {
            position = new ak_Vector3(data["position"].ToString()).ToVector3();
        }

        if (data.Keys.Contains("rotation")) {
            rotation.eulerAngles = new ak_Vector3(data["rotation"].ToString()).ToVector3();
        }

        // prefab_url is relative to the Prefabs resource folder. The unprefixed value is kept in
        // SpawnItemConfig so that it exports unchanged.
        string url = "Prefabs/" + data["prefab_url"].ToString();
        ak_Enemy enemy = ak_ResourcesProvider.InstantiateComponent<ak_Enemy>(url);
        // The enemy is deactivated right after it is made; activating it is left to the caller.
        enemy.gameObject.SetActiveRecursively(false);
        enemy.transform.parent = parent;
        enemy.transform.position = position;
        enemy.transform.rotation = rotation;
        enemy.SpawnItemConfig.prefab_url = data["prefab_url"].ToString();


        ak_AIEventsAgent agent = enemy.GetComponent<ak_AIEventsAgent>();
        if (agent != null) {
            if(data.Keys.Contains("fight_back")) {
                // Any fight_back value other than "0" turns fighting back on.
                enemy.GetComponent<ak_TriggeredAI>().ShouldFightBackWhileHit = (data["fight_back"].ToString() == "0" ? false : true);
            }

            agent.triggeredAI = enemy.GetComponent<ak_TriggeredAI>();


            if (data.Keys.Contains("events") && data["events"] != null) {
                agent.Events = new ak_EntityEvent[data["events"].Count];
                // One WayPoints container per enemy, named with index and placed under the same
                // parent. The enemy's waypoints, and those of its sub agents, all go into it.
                var wayPoints = new GameObject(string.Format("WayPoints{0}", index));
                wayPoints.transform.parent = parent;
                for (int i = 0; i < agent.Events.Length; i++) {
                    agent.Events[i] = generateEvent(data["events"][i.ToString()], i, enemy.transform, wayPoints.transform);
                }
            }
            // "0" means a single pass; any other value loops.
            agent.IsEventsLoop = data["is_loop"].ToString() == "0" ? false : true; 
        }
        return enemy;
    }

    public static ak_Enemy Generate(SpawnItemConfig itemConfig, int index, Transform parent)
    {
        string prefabUrl = itemConfig.prefab_url;
        // On low system levels every enemy uses the Enemys/EnemyLow prefab, while SpawnItemConfig
        // still holds the configured prefab_url.
        if (!jalriNor.Unity.SysInfoManager.IsSysLevelHighOrMid) {
            prefabUrl = "Enemys/EnemyLow";
        }
        ak_Enemy enemy = ak_ResourcesProvider.InstantiateComponent<ak_Enemy>("Prefabs/" + prefabUrl);

        if (enemy.GetComponent<ak_SimpleSoldierAINew>() != null) {
            enemy.GetComponent<ak_SimpleSoldierAINew>().PlayIdle();
        }

        enemy.gameObject.SetActiveRecursively(false);
        enemy.SpawnItemConfig = itemConfig;

        enemy.transform.parent = parent;
        enemy.transform.position = new ak_Vector3(itemConfig.spawn_position).ToVector3();
        enemy.transform.eulerAngles = new ak_Vector3(itemConfig.spawn_rotation).ToVector3();
        // mission_type must hold integer text; it is parsed and cast to CharacterMissionEnum.
        enemy.MissionType = (CharacterMissionEnum)int.Parse(itemConfig.mission_type.ToString());

        // ai_events and reserved hold the JSON that MakeEventsJson and MakeReservedField write.
        LitJson.JsonData eventsData = LitJson.JsonMapper.ToObject(itemConfig.ai_events);
        initEnemyWithEvents(enemy, eventsData);

        LitJson.JsonData more = LitJson.JsonMapper.ToObject(itemConfig.reserved);
        initEnemyWithMore(enemy, more);
        return enemy;
    }

    public static void initEnemyWithEvents(ak_Enemy enemy, LitJson.JsonData eventsData)
    {
        // An enemy without an agent keeps its prefab setup, and the events data is ignored.
        if (enemy.GetComponent<ak_AIEventsAgent>() == null) {
            return;
        }

        ak_AIEventsAgent agent = enemy.GetComponent<ak_AIEventsAgent>();
        agent.triggeredAI = enemy.GetComponent<ak_TriggeredAI>();

        if (eventsData.Keys.Contains("events") && eventsData["events"] != null) {
            agent.Events = new ak_EntityEvent[eventsData["events"].Count];
            // Unlike the JsonData Generate, this container has no index in its name, so several
            // enemies under one parent get containers with the same name.
            var wayPoints = new GameObject("WayPoints");
            wayPoints.transform.parent = enemy.transform.parent;
            for (int i = 0; i < agent.Events.Length; i++) {
                agent.Events[i] = generateEvent(eventsData["events"][i.ToString()], i, enemy.transform, wayPoints.transform);
            }
        }
        // A missing is_loop key counts as no loop, which is what MakeEventsJson writes for an
        // empty event list.
        bool isLoop = (eventsData.Keys.Contains("is_loop") && eventsData["is_loop"].ToString() != "0");
        agent.IsEventsLoop = isLoop;
    }

    public static ak_EntityEvent generateEvent(LitJson.JsonData data, int index, Transform owner, Transform spawnPoint)
    {
        ak_EntityEvent aiEvent = new ak_EntityEvent();
        // type and duration must be present; param is optional.
        aiEvent.Type = (EntityEventType)int.Parse(data["type"].ToString());
        aiEvent.Duration = float.Parse(data["duration"].ToString());
        if(data.Keys.Contains("param")) {
            aiEvent.Param = data["param"].ToString();
        }

        if(!data["move_target"].Equals(string.Empty)) {
            // Each event with a target gets its own waypoint object at that position, named from
            // the shared counter. For example, the first two targets after a reset become p0 and
            // p1. handleEvent later reads the stored Transform.
            GameObject wayPoint = new GameObject(string.Format("p{0}", wayPointId++));
            wayPoint.transform.parent = spawnPoint;
            wayPoint.transform.position = new ak_Vector3(data["move_target"].ToString()).ToVector3();
            aiEvent.MoveTarget = wayPoint.transform;
        }

        if(aiEvent.Type == EntityEventType.SubEvents) {
			// The sub agent is a child of the owner and shares the owner's TriggeredAI. Its
			// waypoints go into the same container as the parent's. It is parented before the
			// agent is added, so its Awake finds the owner.
			GameObject subAgent = new GameObject("subAgent"+index);
			subAgent.transform.parent = owner;
            aiEvent.SubAgent = subAgent.AddComponent<ak_AIEventsAgent>();
            aiEvent.SubAgent.triggeredAI = owner.GetComponent<ak_TriggeredAI>();
			// subevents must be present for a SubEvents event. Each entry is built with the same
			// owner and container, so nested sub agents also become children of the owner, not of
			// the sub agent.
			aiEvent.SubAgent.Events = new ak_EntityEvent[data["subevents"].Count];
			for(int i=0; i<aiEvent.SubAgent.Events.Length; i++) {
				aiEvent.SubAgent.Events[i] = generateEvent(data["subevents"][i.ToString()], i, owner, spawnPoint);
			}
			aiEvent.SubAgent.IsEventsLoop = data["is_loop"].ToString() == "0" ? false : true;
        }
        return aiEvent;
    }

    public static void initEnemyWithMore(ak_Enemy enemy, LitJson.JsonData more)
    {
        ak_TriggeredAI triggeredAI = enemy.GetComponent<ak_TriggeredAI>();
        if (triggeredAI != null) {
            // An absent fight_back counts as off, so the prefab's setting is overwritten whenever
            // a TriggeredAI exists. The speeds keep their prefab values when their keys are
            // missing.
            bool fightBack = (more.Keys.Contains("fight_back") && more["fight_back"].ToString() != "0");
            triggeredAI.ShouldFightBackWhileHit = fightBack;
            if(more.Keys.Contains("move_speed")) {
                triggeredAI.MoveSpeed = float.Parse(more["move_speed"].ToString());
            }
            if(more.Keys.Contains("walk_speed")) {
                triggeredAI.WalkSpeed = float.Parse(more["walk_speed"].ToString());
            }
        }

        // Missing ids become empty strings, the same as the defaults of AttackTargetId and
        // ParentEntityId.
        string targetId = more.Keys.Contains("attack_target_id") ? more["attack_target_id"].ToString() : string.Empty;
        enemy.AttackTargetId = targetId;

        string parentEntityId = (more.Keys.Contains("parent_entity") ? more["parent_entity"].ToString() : string.Empty);
        enemy.ParentEntityId = parentEntityId;
    }
    #endregion
}
