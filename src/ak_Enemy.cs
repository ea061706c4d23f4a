/*
 * Base component for enemies. It sets up health, anchors and health bars and turns arrow hits into
 * damage. On death it updates kill counters, achievements and events, then hands the body to
 * whichever AI the object carries. OnHit records the arrow and the headshot flag; TakeDamage may
 * then call OnDeath, which reads them to pick a death animation and to report an arrow kill, and
 * both are cleared once OnHit ends. For silent-kill missions it checks every frame whether an
 * alive enemy of the same entity type has it in its sight cone. It also exports and rebuilds
 * enemies as JSON, choosing between an event-driven AI and an automatic AI by an ai_type code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using jalriNor.Excel;
using jalriNor.Cs;
using jalriNor;
using jalriNor.Unity;

public class ak_Enemy : ak_Character
{
	public EnemyType EnemyType;
	public Transform HUDAnchor, AimPoint, HeadTrans;

	private SkinnedMeshRenderer meshRenderer;

	public ak_EnemyHealth health;

	ak_Arrow hitArrow = null;
	
	static string deadSounds = "fx_dead3,fx_dead4,fx_dead7";
	
	/// <summary>
	/// Set only by OnDeath; once it is true, TakeDamage and OnDeath return at once and the warning
	/// stops updating.
	/// </summary>
	bool isDead = false;
	bool isHeadShot = false;
	
	protected override void Awake()
	{
		base.Awake();
		health = GetComponent<ak_EnemyHealth>();
		
		// Missing anchors fall back to the enemy's root transform.
		HUDAnchor = HUDAnchor == null ? transform : HUDAnchor;
		AimPoint = AimPoint == null ? transform : AimPoint;

		hitArrow = null;
		isDead = false;
		isHeadShot = false;
		
		meshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
		if (meshRenderer != null)
		{
			ak_RenderedObject renderedObject = meshRenderer.gameObject.AddComponent<ak_RenderedObject>();
			renderedObject.Parent = transform;
		}

		if(SysInfoManager.IsSysLevelHighOrMid)
			AddShadow();
	}

	private void Start()
	{
		if(SysInfoManager.IsSysLevelHighOrMid)
			StartCoroutine(addHealthBarC());
		// An enemy that starts out of view reports itself invisible at once when it carries a VIP
		// tag.
		if(!IsInView())
		{
			BecameInvisible();
		}
	}

	private void Update()
	{
		// Only silent-kill targets run this each frame; the warning shows while another alive
		// enemy of the same entity type sees this one.
		if(MissionType != CharacterMissionEnum.KillSilently)
			return;
		bool show = !isDead && FoundByOthers();
		if(!isDead)
			ShowWarn(show);
	}

	private void BecameVisible()
	{
		if(SpawnItemConfig.char_tag.Equals("vip") || SpawnItemConfig.char_tag.Equals("tmp_vip") || SpawnItemConfig.char_tag.Equals("TMP_TAG"))
		{
			ak_TargetVisibleEvent aEvent = new ak_TargetVisibleEvent(this, true);
			ak_EventManager.Instance.Post<ak_TargetVisibleEvent>(aEvent);
		}
	}

	private void BecameInvisible()
	{
		if(SpawnItemConfig.char_tag.Equals("vip") || SpawnItemConfig.char_tag.Equals("tmp_vip") || SpawnItemConfig.char_tag.Equals("TMP_TAG"))
		{
			ak_TargetVisibleEvent aEvent = new ak_TargetVisibleEvent(this, false);
			ak_EventManager.Instance.Post<ak_TargetVisibleEvent>(aEvent);
		}
	}
	
	public virtual void InitProps()
	{
		ak_InGameManager manager = SingletonScript<ak_InGameManager>.Instance;
		// Checked in this order: a shielder AI takes the shield values whatever its type, then
		// Friend, then Elite, and otherwise the normal value.
		if(GetComponent<ak_TriggeredAI>() as ak_SimpleShielderAI != null) // shielder ai
		{
			health.InitHp(manager.EnemyPropertys.shield);
			GetComponent<ak_SimpleShielderAI>().shield.Health.InitHp(manager.EnemyPropertys.shieldHP);
		} 
		else if(SpawnItemConfig.entity_type == "Friend")
		{
			health.InitHp(manager.EnemyPropertys.friendHP);
		}
		else if(EnemyType == EnemyType.Elite)
		{
			health.InitHp(manager.EnemyPropertys.elite);
		}
		else
		{
			health.InitHp(manager.EnemyPropertys.normal);
		}
	}
	
	IEnumerator addHealthBarC()
	{
		// Waits half a second before asking the UI manager for a health bar.
		yield return new WaitForSeconds(0.5f);
		SingletonScript<ak_PlayingUIManager>.Instance.AddHealthBarTo(this);
	}
	
	public ak_Health GetHealth()
	{
		if(health != null)
			return health;
		return GetComponent<ak_EnemyHealth>();
	}
	
	public virtual void OnHit(ak_Arrow arrow, bool criticalHit, DamageType damageType = DamageType.Normal)
	{
		if (arrow == null)
			return;
		
		hitArrow = arrow;
		// Stored before TakeDamage so that OnDeath, reached from it on a lethal hit, can read the
		// arrow and the headshot flag.
		isHeadShot = criticalHit;
		SingletonScript<ak_InGameManager>.Instance.AddHitShootCount();
		// show critical
		if (criticalHit)
		{
			SingletonScript<ak_InGameManager>.Instance.AddHeadShootCount();
			ShowCritical(true, true);
		}

		if(SpawnItemConfig.armoured_level != "armoured")
		{
			GameObject hitEffect = ak_ObjectPool.GetInstance().GetEffectPrefab(0);
			ak_ObjectPool.GetInstance().New(hitEffect.name, hitEffect, arrow.transform.position, Quaternion.identity);
		}
		TakeDamage(arrow.CalcDamage(this, criticalHit));
	   
		// Only survivors play a hit reaction: an auto AI enters Hit, and a triggered AI plays its
		// hit effect.
		if (!GetHealth().IsDead())
		{
			if(GetComponent<ak_AutoCharacterAIBase>() != null)
			{
				GetComponent<ak_AutoCharacterAIBase>().ResetState(CharacterStateEnum.Hit);
			}
			else if(GetComponent<ak_TriggeredAI>() != null)
			{
				GetComponent<ak_TriggeredAI>().HittedEffect();
			}
		}
		((ak_PlayerArrow)arrow).isHeadshot = criticalHit;
		arrow.OnHit(this);
		// Cleared so that a later death from non-arrow damage is not put down to this arrow, nor
		// counted as a headshot.
		hitArrow = null;
		isHeadShot = false;
	}
	
	public bool CanKill(ak_Arrow arrow, Collider collider)
	{
		// Predicts, without applying damage, whether this hit kills; equal damage counts, e.g. 50
		// damage against 50 health returns true.
		bool isHeadshoot = IsHeadShoot(collider);
		float hitDamage = arrow.CalcDamage(this, isHeadshoot);
		return hitDamage >= health.currentHealth;
	}
	
	public bool CanKill(float damage, DamageType type)
	{
		return damage >= health.currentHealth;
	}
	
	public bool IsHeadShoot(Collider collider)
	{
		// Head hits are told apart only by these two collider names.
		return collider.name.Equals("Bip001 Head") || collider.name.Equals("Bip002 Head");
	}
	
	public void SetHealthBar(GameObject bar)
	{
		GetComponent<ak_EnemyHealth>().HealthBar = bar;
		bar.GetComponent<ak_UIHpBar>().SetActive(false);
	}
	
	public void RestoreHealth(float amount)
	{
		GetHealth().RestoreHealth(amount);
	}
	
	public override void TakeDamage(float amount, DamageType damageType = DamageType.Normal)
	{
		// No damage is taken after death.
		if(IsDead())
			return;
		GetHealth().TakeDamage(amount);
		
		//check by isDead, not death, so that i can make sure the enemy will be dead if health <= 0

		if (GetHealth().IsDead())
			OnDeath(isHeadShot);

		// Because OnDeath runs first, a boss still posts its hurt event on the hit that kills it.
		if (EnemyType == EnemyType.Boss)
		{
			ak_EventManager.Instance.Post(new ak_BossHurt(this));
		}
	}
	
	public void OnDeath(bool headShootKill = false)
	{
		// Guards against a second call, so counters and achievements are updated once per enemy.
		if(isDead)
			return;
		if(!string.IsNullOrEmpty(SpawnItemConfig.char_tag))
		{
			GameContext.Instance.SetKv("TMP_TAG", SpawnItemConfig.char_tag);
		}
		
		// The group counter uses group_id up to its first dot, e.g. "3.2" counts into
		// "group_3_killed"; an id without a dot is used whole.
		string groupId = SpawnItemConfig.group_id.Split('.')[0];
		string groupKey = string.Format("group_{0}_killed", groupId);
		int killedCount = GameContext.Instance.GetKv<int>(groupKey);
		GameContext.Instance.SetKv<int>(groupKey, killedCount + 1);
		
		//===========achievement=========
		Achievements.UpdateAchievementData(AchievementType.Kill);
		if(EnemyType == EnemyType.Elite)
			Achievements.UpdateAchievementData(AchievementType.KillElite);
		if(MissionType == CharacterMissionEnum.KillSilently)
		{
			// Being seen by an alive ally at death counts as a found silent kill; otherwise the
			// assassin achievement is updated.
			if(FoundByOthers())
			{
				Debug.Log("please kill him silently");
				string key = "silent_kill_found";
				killedCount = GameContext.Instance.GetKv<int>(key);
				GameContext.Instance.SetKv<int>(key, killedCount + 1);
			}
			else
			{
				Achievements.UpdateAchievementData(AchievementType.Assasin);
			}
		}
		// Each death adds one to exactly one of head_shoot_kill or not_head_shoot_kill.
		if(headShootKill)
		{
			string key = "head_shoot_kill";
			killedCount = GameContext.Instance.GetKv<int>(key);
			GameContext.Instance.SetKv<int>(key, killedCount + 1);
			Achievements.UpdateAchievementData(AchievementType.Headshot);
		}
		else
		{
			string key = "not_head_shoot_kill";
			killedCount = GameContext.Instance.GetKv<int>(key);
			GameContext.Instance.SetKv<int>(key, killedCount + 1);
		}
		//===========achievement=========
		
		isDead = true;
		health.Hide();
		HideWarn();
		// The body goes to an auto AI's Dead state. Failing that, it goes to a triggered AI with a
		// direction-based death animation and its nav agent disabled; otherwise the object is
		// deactivated.
		if(GetComponent<ak_AutoCharacterAIBase>() != null)
		{
			GetComponent<ak_AutoCharacterAIBase>().ResetState(CharacterStateEnum.Dead);
		}
		else if(GetComponent<ak_TriggeredAI>() != null)
		{
			string animName = string.Empty;
			if(hitArrow != null)
			{
				// 接受攻击后的合理方向
				float angle = MathfHelper.AlignedAngle(transform.forward, hitArrow.transform.forward, transform.up);
				if(angle < -135 || angle > 135)
				{
					animName = ak_SimpleSoldierAINew.deadAnims[1];
				}
				else if(angle >= -45 && angle < 45)
				{
					animName = ak_SimpleSoldierAINew.deadAnims[2];
				}
				else if(angle >= -135 && angle < -45)
				{
					animName = ak_SimpleSoldierAINew.deadAnims[3];
				}
				else if(angle >= 45 && angle <= 135)
				{
					animName = ak_SimpleSoldierAINew.deadAnims[4];
				}
				else
				{
					animName = ak_SimpleSoldierAINew.deadAnims[0];
				}
				// Systems that are not high or mid level always use deadAnims[0] for arrow kills.
				if(!SysInfoManager.IsSysLevelHighOrMid)
				{
					animName = ak_SimpleSoldierAINew.deadAnims[0];
				}
			}
			GetComponent<NavMeshAgent>().enabled = false;
			GetComponent<ak_TriggeredAI>().ResetState(CharacterStateEnum.Dead, animName);
		}
		else
		{
			gameObject.SetActiveRecursively(false);
		}

		// The flag is true only for a death reached through OnHit, since hitArrow is cleared when
		// OnHit ends.
		ak_EventManager.Instance.Post(new ak_EnemyDeath(this, hitArrow != null));
		// dead sound
		string[] allDeadSounds = deadSounds.Split(',');
		// Random.Range with int bounds excludes the upper one, so each of the three sounds is
		// equally likely.
		string soundName = allDeadSounds[UnityEngine.Random.Range(0, allDeadSounds.Length)];
		SoundManager.Instance.PlayEffect(soundName);
	}

	/// <summary>
	/// True if any other alive enemy of the same entity type has this one in its sight cone;
	/// FoundAnyOthers asks the reverse, whether this enemy sees one of them.
	/// </summary>
	public bool FoundByOthers()
	{
		List<ak_Enemy> enemies = SingletonScript<ak_InGameManager>.Instance.enemies;
		for(int i = enemies.Count-1; i >= 0; i--)
		{
			ak_Enemy enemy = enemies[i];
			if(enemy != this && !enemy.IsDead() 
				&& enemy.SpawnItemConfig.entity_type == this.SpawnItemConfig.entity_type
				&& enemy.OthersInView(this))
			{
				return true;
			}
		}
		return false;
	}
	public bool FoundAnyOthers()
	{
		List<ak_Enemy> enemies = SingletonScript<ak_InGameManager>.Instance.enemies;
		for(int i = enemies.Count-1; i >= 0; i--)
		{
			ak_Enemy enemy = enemies[i];
			if(enemy != this && !enemy.IsDead() 
				&& enemy.SpawnItemConfig.entity_type == this.SpawnItemConfig.entity_type
				&& OthersInView(enemy))
			{
				return true;
			}
		}
		return false;
	}
	
	public bool OthersInView(ak_Character other)
	{
		Vector3 toOther = other.transform.position - transform.position;
		float angle = Mathf.Abs(Vector3.Angle(transform.forward, toOther));
		// Inside the cone means a squared distance within sqrSight and at most half of sightAngle
		// off forward; e.g. a sightAngle of 90 allows 45 degrees either side.
		return Vector3.SqrMagnitude(toOther) <= sqrSight && angle <= (sightAngle/2) ;
	}
	
	public bool IsInView()
	{
		// Needs both the renderer visible to some camera and the position inside the main camera's
		// viewport.
		return rendererIsVisible() && IsInView(transform.position);
	}

	public bool IsInView(Vector3 worldPos)
	{
		Camera camera = SingletonScript<ak_InGameManager>.Instance.GetMainCamera();
		Transform camTrans = camera.transform;
		Vector2 viewPos = camera.WorldToViewportPoint(worldPos);
		Vector3 dir = (worldPos - camTrans.position).normalized;
		float dot = Vector3.Dot(camTrans.forward, dir);
		// The dot test drops points behind the camera, whose viewport coordinates can still fall
		// within 0 to 1.
		bool isInView = (dot > 0 && viewPos.x >= 0 && viewPos.x <=1 && viewPos.y >= 0 && viewPos.y <= 1);
		return isInView;
	}

	private bool rendererIsVisible()
	{
		// With no skinned mesh the enemy counts as visible.
		if(meshRenderer == null)
			return true;
		return meshRenderer.isVisible;
	}
	
	public override bool IsDead ()
	{
		return isDead;
	}
	
	public JsonData ExportAsJson()
	{
		JsonData ret = null;
		// ai_type "0" marks an events agent and "1" an auto AI, the codes Generate switches on;
		// with neither AI the result is null.
		if(GetComponent<ak_AIEventsAgent>() != null)
		{
			ret = GetComponent<ak_AIEventsAgent>().ExportEventsAsJsonData();
			ret["ai_type"] = "0";
		}
		else if(GetComponent<ak_AutoCharacterAIBase>() != null)
		{
			ret = GetComponent<ak_AutoCharacterAIBase>().ExportAsJson();
			ret["ai_type"] = "1";
		}
		return ret;
	}
	
	public static ak_Enemy Generate(JsonData data, int index, Transform parent)
	{
		ak_Enemy ret = null;
		// A missing or unknown ai_type gives null.
		if(data .Keys.Contains("ai_type"))
		{
			switch(data["ai_type"].ToString())
			{
			case "0":
				ret = ak_AIEventsAgent.Generate(data, index, parent);
				break;
			case "1":
				ret = ak_AutoCharacterAIBase.Generate(data, parent);
				break;
			}
		}
		return ret;
	}

	public static ak_Enemy Generate(SpawnItemConfig itemConfig, int index, Transform parent)
	{
		if(itemConfig == null)
		{
			Debug.LogError("SpawnItemConfig is null, update database and try again.");
			return null;
		}
		ak_Enemy ret = null;
		// Only a config with no ai_events but a reserved field builds an auto AI; all others,
		// including one where both are empty, build an events agent.
		if(string.IsNullOrEmpty(itemConfig.ai_events) && !string.IsNullOrEmpty(itemConfig.reserved))
		{
			ret = ak_AutoCharacterAIBase.Generate(itemConfig, parent);

		}
		else
		{
			ret = ak_AIEventsAgent.Generate(itemConfig, index, parent);
		}
		return ret;
	}

	public override string MakeEventsJson()
	{
		string ret = null;
		if(GetComponent<ak_AIEventsAgent>() != null)
		{
			ret = GetComponent<ak_AIEventsAgent>().MakeEventsJson();
		}
		else if(GetComponent<ak_AutoCharacterAIBase>() != null)
		{
			// An auto AI has no events, so it returns an empty string; null is kept for objects
			// with neither AI.
			ret = string.Empty;
		}
		return ret;
	}

	public override string MakeReservedField ()
	{
		string ret = null;
		if(GetComponent<ak_AIEventsAgent>() != null)
		{
			ret = GetComponent<ak_AIEventsAgent>().MakeReservedField();
		}
		else if(GetComponent<ak_AutoCharacterAIBase>() != null)
		{
			ret = GetComponent<ak_AutoCharacterAIBase>().MakeReservedField();
		}
		return ret;
	}
}
