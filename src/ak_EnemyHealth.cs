/*
 * Drives an enemy's health bar object from its health. Init sets the starting hit points once and
 * hides the bar. Positive damage shows the bar for two seconds. Each health-bar refresh pushes the
 * current percentage to the bar. For enemies whose spawn config entity type is "Friend", the timed
 * pop-up is skipped. Update instead keeps their bar visible while the owner is enabled, in view
 * and alive.
 */
using UnityEngine;
using System.Collections;
using jalriNor.Unity;

public class ak_EnemyHealth : ak_Health
{
	public GameObject HealthBar;
	
	private ak_Enemy owner;
	private bool inited = false;
	private bool isFriend = false;
	
	void Awake(){
		owner = GetComponent<ak_Enemy>();
	}
	
	// Use this for initialization
	void Start () {
		isFriend = owner.SpawnItemConfig.entity_type.Equals("Friend");
	}

	void Update(){
		if(owner == null || HealthBar == null){
			return;
		}
		
		if(isFriend){
			bool active = owner.enabled && owner.IsInView() && !IsDead();
			HealthBar.GetComponent<ak_UIHpBar>().SetActive(active);
		}
	}
	
	public void Init(int hp){
		// The inited flag turns repeat calls into no-ops, so the hit points from the first call
		// stay in effect.
		if(inited)
			return;	
		
		InitHp(hp);
		SetHealthUI();
		UpdateHealthBar();
		inited = true;
	}
	
	public void InitHp(int hp){
		currentHealth = StartingHealth = hp;
	}

	void OnEnable(){
		currentHealth = StartingHealth;
		SetHealthUI();
	}
	
	void OnDisable(){
		if(HealthBar == null)
			return;
		Hide();
	}
	
	public override void TakeDamage(float amount){
		base.TakeDamage(amount);
		if(amount > 0){
			ShowHpBar();
		}
	}
	
	public void ShowHpBar(){
		if(gameObject.active && !isFriend){
			// Stopping the coroutine by name before starting it again restarts the window, so
			// repeated hits keep the bar up until two seconds after the last one.
			StopCoroutine("showHpBarC");
			StartCoroutine("showHpBarC");
		}
	}

	IEnumerator showHpBarC(){
		Show();
		yield return new WaitForSeconds(2.0f);
		Hide();
		yield return null;
	}
	
	public override void UpdateHealthBar ()
	{
		base.UpdateHealthBar ();
		if(HealthBar != null){
			HealthBar.GetComponent<ak_UIHpBar>().percent = GetHpPercentage();
		}
	}
	
	void SetHealthUI(){
		if(HealthBar == null){
			return;
		}
		Hide();
	}
	
	public void Show(){
		if(HealthBar == null){
			return;
		}
		HealthBar.GetComponent<ak_UIHpBar>().SetActive(true);
	}
	
	public void Hide(){
		if(HealthBar == null){
			return;
		}
		HealthBar.GetComponent<ak_UIHpBar>().SetActive(false);
	}
	
}
