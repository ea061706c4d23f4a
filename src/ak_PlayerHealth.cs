/*
 * Player health that is bound to a UI HP bar. It resets to StartingHealth and copies the current
 * health into the bar on each update. The player cannot be hurt unless the game is playing, the
 * Locked flag is off and the tagged player is not defending.
 */
using UnityEngine;

public class ak_PlayerHealth : ak_Health {

    [SerializeField]
    bool Locked;

    private GameObject player;
    private ak_UIHpBar uiHpBar;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        // Takes a bar from this same object if there is one. SetHpBar keeps whichever bar was set
        // first.
        uiHpBar = GetComponent<ak_UIHpBar>();
    }

    public void Init(ak_UIHpBar bar)
    {
        SetHpBar(bar);
        InitHp();
    }

    public void InitHp()
    {
        // Without a bar, health is not reset either.
        if (uiHpBar == null)
        {
            return;
        }

        currentHealth = StartingHealth;
        
        uiHpBar.MaxHP = StartingHealth;
    }

    public void SetHpBar(ak_UIHpBar bar)
    {
        if (uiHpBar != null)
        {
            return;
        }

        uiHpBar = bar;
    }

    public override bool CanBeHurt()
    {
        if (!ak_InGameManager.Instance.IsPlaying()) return false;
        if (Locked) return false;
        // The player is looked up by tag in Start, and the ak_Player component is fetched on every
        // check.
        if (player.GetComponent<ak_Player>().IsDefending()) return false;
        return true;
    }

    public override void UpdateHealthBar()
    {
        base.UpdateHealthBar();

        if (uiHpBar != null)
        {
            uiHpBar.hp = currentHealth;
        }
    }
}
