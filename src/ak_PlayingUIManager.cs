/*
 * Drives the in-game HUD. At wake-up it binds the player's health bar, hides the damage flash and
 * the tips panel, and subscribes to ak_BossHurt so the single elite bar follows boss damage;
 * OnDestroy removes that subscription. Other game code calls its public methods to create
 * screen-space bars that follow enemies, and to show the timer, wave text, tips, turn button, kill
 * skull and red damage flash. The two effect coroutines are started by name, so a repeat call can
 * stop the running copy before starting a fresh one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using jalriNor;
using jalriNor.Cs;

public class ak_PlayingUIManager : jalriNor.Unity.SingletonScript< ak_PlayingUIManager > {

    public GameObject TurnButton;

    public ak_UIHpBar PlayerHpBar;

    public GameObject HpBarPanel;

    public GameObject EliteEnemyHpBar;

    public GameObject DamageEffect;

    public GameObject ItemIcon;

    public GameObject CountDownProgressBarObj;
	
	public ak_UIReticle Reticle;
	
    public GameObject GamingTips;

    [HideInInspector]
    public UILabel LeftTimeLabel;

    [HideInInspector]
    public UILabel WaveDescLabel;

    [HideInInspector]
    public ak_PlayerHealth PlayerHealth;

    /// <summary>
    /// AddHealthBarTo appends every bar it creates here; nothing in this class ever removes one.
    /// </summary>
    private List< GameObject > EnemyHpBarList;

    private Transform player;

    private bool isPaused = false;

    /// <summary>
    /// True while the damage flash is showing; ShowHurtEffect ignores calls until hurtEffectC
    /// clears it again.
    /// </summary>
    private bool hurtEffecting = false;

    public override void Awake() {
        
        base.Awake();

        EnemyHpBarList = new List< GameObject >();
        
        // Without an object tagged Player, no bar is bound and PlayerHealth stays null.
        if( GameObject.FindGameObjectWithTag( "Player" ) != null ) {
            player = GameObject.FindGameObjectWithTag( "Player" ).transform;
            PlayerHealth = player.GetComponent< ak_Player >().playerHealth;
            PlayerHealth.SetHpBar( PlayerHpBar );
            PlayerHealth.InitHp();
        }

        // Both the object and its sprite are switched off; ShowHurtEffect turns both on and
        // hurtEffectC turns both off again.
        DamageEffect.active = false;

        DamageEffect.GetComponent< UISprite >().enabled = false;

        ShowGamingTips( false, string.Empty );

        // Paired with the Unregister in OnDestroy, so the handler is not left registered after
        // this object is gone.
        ak_EventManager.Instance.Register< ak_BossHurt >( onBossHurt );
    }

    void Start() {
    }

    void OnDestroy() {
        ak_EventManager.Instance.Unregister< ak_BossHurt >( onBossHurt );
    }


    /// <summary>
    /// Vehicles get no bar. The spawn config's entity_type picks the friend or enemy prefab, and an
    /// empty type counts as Unkown, which gets the enemy bar. The new bar starts hidden until
    /// ActiveHpBars shows it, tracks enemy.HUDAnchor on screen, and is handed to the enemy through
    /// SetHealthBar.
    /// </summary>
    public void AddHealthBarTo( ak_Enemy enemy ) {

        if( enemy is ak_Vehicle ) {
            return;
        }

        GameObject hpBarPrefab =  null;
        var entityType = EntityType.Unkown;

        if( !string.IsNullOrEmpty( enemy.SpawnItemConfig.entity_type ) ) {
            // Enum.Parse throws an ArgumentException when the text names no EntityType member.
            entityType = (EntityType) System.Enum.Parse( typeof( EntityType ), enemy.SpawnItemConfig.entity_type );
        }

        if( entityType == EntityType.Friend ) {
            hpBarPrefab = Resources.Load( "Prefabs/UI/friendHpBar_small" ) as GameObject;
        } else {
            hpBarPrefab = Resources.Load( "Prefabs/UI/enemyHpBar_small" ) as GameObject;
        }

        GameObject newEnemeyHpBar = Instantiate( hpBarPrefab ) as GameObject;
        newEnemeyHpBar.transform.parent = HpBarPanel.transform;
        newEnemeyHpBar.GetComponent< ak_UIHpBar >().SetActive( false );
        newEnemeyHpBar.GetComponent< UIFollowTarget >().target = enemy.HUDAnchor;

        EnemyHpBarList.Add( newEnemeyHpBar );

        enemy.SetHealthBar( newEnemeyHpBar );
    }


    /// <summary>
    /// Shows the whole panel first, then hides each bar whose follow target is inactive, so only
    /// enemies currently in the scene keep a visible bar. The activation must come first because
    /// GetComponentsInChildren skips inactive objects by default.
    /// </summary>
    public void ActiveHpBars() {

        HpBarPanel.SetActiveRecursively( true );

        UIFollowTarget[] followTargets = GetComponentsInChildren< UIFollowTarget >();
        for( int i = 0; i < followTargets.Length; i++ ) {
            if( !followTargets[ i ].target.gameObject.active && followTargets[ i ].gameObject.active ) {
                followTargets[ i ].gameObject.SetActiveRecursively( false );
            }
        }
    }

    /// <summary>
    /// Boss damage events only refresh the elite bar's fill; showing or hiding it is left to
    /// ShowEliteEnemyHp.
    /// </summary>
    private void onBossHurt( ak_BossHurt hurt ) {
        if( hurt.enemy != null ) {
            EliteEnemyHpBar.GetComponent< ak_UIHpBar >().percent = hurt.enemy.health.GetComponent< ak_EnemyHealth >().GetHpPercentage();
        }
    }

    /// <summary>
    /// A null elite hides the bar; otherwise the bar is shown and filled with the elite's current
    /// percentage. UpdateEliteEnemyHp differs only in that it never makes the bar visible.
    /// </summary>
    public void ShowEliteEnemyHp( ak_Enemy elite ) {
        if( EliteEnemyHpBar == null ) {
            return;
        }
        if( elite == null ) {
            EliteEnemyHpBar.SetActiveRecursively( false );
            return;
        }
        
        EliteEnemyHpBar.SetActiveRecursively( true );
        EliteEnemyHpBar.GetComponent< ak_UIHpBar >().percent = elite.health.GetHpPercentage();
    }

    public void UpdateEliteEnemyHp( ak_Enemy elite ) {
        if( EliteEnemyHpBar == null ) {
            return;
        }

        if( elite == null ) {
            EliteEnemyHpBar.SetActiveRecursively( false );
            return;
        }

        EliteEnemyHpBar.GetComponent< ak_UIHpBar >().percent = elite.health.GetHpPercentage();
    }

    /// <summary>
    /// The bar is parented under the HP-bar panel, so it shares the panel's visibility, and it
    /// starts hidden. The prefab must carry an ak_UIProgressBar.
    /// </summary>
    public GameObject NewProgressBar( GameObject prefab ) {
        GameObject bar = Instantiate( prefab ) as GameObject;
        bar.transform.parent = HpBarPanel.transform;
        bar.GetComponent< ak_UIProgressBar >().SetActive( false );
        return bar;
    }
    
    
    /// <summary>
    /// The label is activated on first use; while the label is null the call does nothing.
    /// </summary>
    public void ShowGameLeftTime(string text)
    {
    	if(LeftTimeLabel == null)
    	{
    		return;
    	}
    	
		if(LeftTimeLabel.gameObject.active == false)
		{
			LeftTimeLabel.gameObject.SetActiveRecursively(true);
		}
		
		LeftTimeLabel.text = text;
    }
    
    
    public void SetWaveDescText( string text )
    {
    	if(WaveDescLabel == null)
    	{
    		return;
    	}
    	
		if(WaveDescLabel.gameObject.active == false)
		{
			WaveDescLabel.gameObject.SetActiveRecursively(true);
		}	
    	
    	WaveDescLabel.text = text;
    }

    /// <summary>
    /// Each call flips isPaused and logs the new state, then leaves the level by moving the UI to
    /// ak_LoadingState and loading Main through LoadingScene.
    /// </summary>
    private void OnPause( GameObject sender, object obj ) {
        isPaused = !isPaused;
        if(isPaused)
        {
        	Debug.Log("Paused");
        }
        else
        {
        	Debug.Log("Playing");
        }

        DoodleLegion.Instance.UINext< ak_LoadingState >();

        DoodleLegion.Instance.SceneLoadAsync( "Main", "LoadingScene" );
    }

    private void OnSetting( GameObject sender, object obj ) {
        Debug.Log( "setting" );
    }

    public void ShowTurnButton( bool isShow ) {
        if( TurnButton == null ) {
            return;
        }

        TurnButton.SetActiveRecursively( isShow );
    }

    public void UpdateTurnButton( bool lighten ) {
        if( TurnButton == null ) {
            return;
        }

        // Red marks the lit state and white the normal one.
        TurnButton.GetComponent< UISprite >().color = lighten ? Color.red : Color.white;
    }

    /// <summary>
    /// The stop by name makes a new kill restart the animation instead of running a second copy; a
    /// string StopCoroutine only stops coroutines that were started by name.
    /// </summary>
    public void KillEffect( UISprite skull ) {
        StopCoroutine( "killEffectC" );
        StartCoroutine( "killEffectC", skull );
    }

    IEnumerator killEffectC( UISprite skull ) {

        // After 0.15 s the skull is shown, and its scale, alpha and position tweens are each
        // rewound and played from the start, so repeated kills replay the full animation.
        yield return new WaitForSeconds(0.15f);
        skull.gameObject.SetActiveRecursively(true);
        TweenScale ts = skull.GetComponent<TweenScale>();
        ts.enabled = true;
        ts.ResetToBeginning();
        ts.PlayForward();
 
        TweenAlpha ta = skull.GetComponent<TweenAlpha>();
        ta.enabled = true;
        ta.ResetToBeginning();
        ta.PlayForward();
 
        TweenPosition tp = skull.GetComponent<TweenPosition>();
        tp.enabled = true;
 
        tp.ResetToBeginning();
        tp.PlayForward();

    }

    /// <summary>
    /// Skipped on low-end systems and while a flash is already running. Otherwise it shows the red
    /// overlay and restarts its alpha tween from the beginning.
    /// </summary>
    public void ShowHurtEffect() {
         if( !jalriNor.Unity.SysInfoManager.IsSysLevelHighOrMid ) {
            return;
        }

        if( hurtEffecting ) {
            return;
        }

        hurtEffecting = true;

        DamageEffect.active = true;

        DamageEffect.GetComponent< UISprite >().enabled = true;

        var ta = DamageEffect.GetComponent< TweenAlpha >();
        ta.ResetToBeginning();
        ta.enabled = true;

        StopCoroutine( "hurtEffectC" );
        StartCoroutine( "hurtEffectC" );
    }

    IEnumerator hurtEffectC() {
        // Waits for the tween duration multiplied by Time.timeScale, for example 0.5 s at a
        // timeScale of 0.5 gives 0.25. It then clears the flag and hides the overlay so the next
        // hit can flash.
        yield return new WaitForSeconds( DamageEffect.GetComponent< TweenAlpha >().duration * Time.timeScale );
        hurtEffecting = false;
        DamageEffect.active = false;
        DamageEffect.GetComponent< UISprite >().enabled = false;
    }


    /// <summary>
    /// Text is written only when showing; hiding leaves the previous text in place.
    /// </summary>
    public void ShowGamingTips( bool active, string text ) {
        if( GamingTips == null ) {
            return;
        }
        GamingTips.SetActiveRecursively( active );
        if( active ) {
            GamingTips.GetComponentInChildren< UILabel >().text = text;
        }
    }

}
