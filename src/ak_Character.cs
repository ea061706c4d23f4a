using UnityEngine;
using jalriNor.Excel;

/// <summary>
/// base class of all AI entities
/// </summary>
public class ak_Character : ak_BaseGameEntity {
    #region configured attributes
    /// <summary>
    /// the enum of AI mission, CharacterMissionEnum.None by default
    /// </summary>
    public CharacterMissionEnum MissionType;

    /// <summary>
    /// indicator of AI visual range
    /// </summary>
    public Transform SightIndicator;

    /// <summary>
    /// indicator of enemy threatening the player
    /// </summary>
    [HideInInspector]
    public Transform WarnIndicator;

    /// <summary>
    /// indicator of enemy threatening the player with rpg rush weapon
    /// </summary>
    public Transform rpgWarnIndicator;

    /// <summary>
    /// headshot pattern
    /// </summary>
    protected Transform criticalHeadshotTex;

    /// <summary>
    /// attack target Id
    /// </summary>
    public string AttackTargetId = string.Empty;
    #endregion

    #region runtime attributes
    private float sight = 5;
	protected int sightAngle = 100;
    protected float sqrSight;
    #endregion
    protected override void Awake() {
        base.Awake();
        // float.Parse throws on a non-numeric sight value.
        if(!string.IsNullOrEmpty(SpawnItemConfig.sight)) {
            sight = float.Parse(SpawnItemConfig.sight);
        }
        else {
            sight = 8f;
        }
        // The squared range lets distance checks compare squared magnitudes. A sight of 8 gives
        // 64.
        sqrSight = sight * sight;
    }

    /// <summary>
    /// add color to indicator of AI visual range ...[no use currently]
    /// </summary>
    public void AddSightIndicator() {
        // On low-end devices no indicator is created. The Show and Hide methods null-check for
        // that case.
        if (!jalriNor.Unity.SysInfoManager.IsSysLevelHighOrMid) {
            return;
        }
		string path = "Prefabs/FanSightIndicator";
		GameObject prefab = Resources.Load(path) as GameObject;
		GameObject indicator = Instantiate(prefab) as GameObject;
		indicator.transform.parent = transform;
        indicator.transform.localPosition = new Vector3(0, 0.02f, 0);
        indicator.transform.localEulerAngles = Vector3.zero;
        SightIndicator = indicator.transform;
        // For example, a sight of 8 gives a scale of 1.6.
        float scale = 2f * sight / 10f;       // 调整为视野范围的直径
        SightIndicator.localScale = new Vector3(scale, 1, scale);
        // sharedMaterial is shared by every renderer using this material, so the angle set here
        // applies to all of them.
        SightIndicator.GetComponent<Renderer>().sharedMaterial.SetFloat("_Angle", this.sightAngle);
		SightIndicator.gameObject.SetActiveRecursively(false);
	}

    /// <summary>
    /// instantiate indicator of enemy threatening the player
    /// </summary>
    public void AddWarnIndicator() {
        if (!jalriNor.Unity.SysInfoManager.IsSysLevelHighOrMid) {
            return;
        }
        string path = "Prefabs/WarnIndicator";
        GameObject prefab = Resources.Load(path) as GameObject;
        GameObject indicator = Instantiate(prefab) as GameObject;
        indicator.transform.parent = transform;
        indicator.transform.localPosition = new Vector3(0, 2.4f, 0);

        indicator.SetActiveRecursively(false);
        WarnIndicator = indicator.transform;
    }

    /// <summary>
    /// instantiate indicator of enemy threatening the player with rpg rush weapon
    /// </summary>
    public void AddRpgWarnIndecator() {
        if (!jalriNor.Unity.SysInfoManager.IsSysLevelHighOrMid) {
            return;
        }
        string path = "Prefabs/RedWarnIndicator";
        GameObject prefab = Resources.Load(path) as GameObject;
        GameObject indicator = Instantiate(prefab) as GameObject;
        indicator.transform.parent = transform;
        indicator.transform.localPosition = new Vector3(0, 2.2f, 0);
        indicator.SetActiveRecursively(false);
        rpgWarnIndicator = indicator.transform;
    }

    /// <summary>
    /// instantiate headshot texture pattern
    /// </summary>
    public void AddCriticalIndicator() {
        if (!jalriNor.Unity.SysInfoManager.IsSysLevelHighOrMid) {
            return;
        }
        string path = "Prefabs/criticalIndicator";
        GameObject prefab = Resources.Load(path) as GameObject;
        GameObject indicator = Instantiate(prefab) as GameObject;
        indicator.transform.parent = transform;
        indicator.transform.localPosition = new Vector3(0, 2.2f, 0);
        indicator.SetActiveRecursively(false);
        criticalHeadshotTex = indicator.transform;
    }

    public void AddVipIndicator() {
        GameObject prefab = Resources.Load("Prefabs/vipIndicator") as GameObject;
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(0, 2.2f, 0);
        go.SetActiveRecursively(true);
    }

    /// <summary>
    /// instantiate shadow/navpoint prefab
    /// </summary>
    public void AddShadow() {
        // Vehicles get the car shadow, and every other character gets the plain one.
        string url = (this is ak_Vehicle) ? "Prefabs/enemyCarShadow" : "Prefabs/enemyShadow";
        GameObject prefab = Resources.Load(url) as GameObject;
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = this.transform;
        go.transform.localPosition = new Vector3(0, 0, 0.1f);
        go.transform.rotation = Quaternion.identity;
        go.SetActiveRecursively(true);
    }

    /// <summary>
    /// show attached warn indicator and switch between its two textures
    /// </summary>
    /// <param name="show"></param>
	public void ShowWarn(bool show)
	{
        if (WarnIndicator == null) {
            return;
        }

        // The indicator stays visible either way: show selects warnTex1 and false selects
        // warnTex2. Only HideWarn hides it.
        WarnIndicator.gameObject.active = true;
        Transform warnTex1 = WarnIndicator.Find("warnTex1");
        Transform warnTex2 = WarnIndicator.Find("warnTex2");
        warnTex1.gameObject.active = show;
        warnTex2.gameObject.active = !show;
	}

    /// <summary>
    /// hide attached warn indicator
    /// </summary>
    public void HideWarn()
    {
        if (WarnIndicator == null) {
            return;
        }
        WarnIndicator.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// show or hide attached rpg warn indicator
    /// </summary>
    /// <param name="show"></param>
    public void ShorRpgWarn(bool show) {
        if (rpgWarnIndicator == null) {
            return;
        }
        // Nothing is done when the indicator is already in the requested state.
        if (rpgWarnIndicator.gameObject.active == show) {
            return;
        }
        rpgWarnIndicator.gameObject.SetActiveRecursively(show);
    }

    /// <summary>
    /// show or hide attached headshot texture pattern
    /// </summary>
    /// <param name="show"></param>
    public void ShowCritical(bool show, bool isHeadshot = false)
    {
        if (criticalHeadshotTex == null) {
            return;
        }

        criticalHeadshotTex.GetComponent<ak_CriticalEffect>().Show(show, isHeadshot);
    }

    public virtual bool IsArmoured() {
        // Only the exact string "armoured" counts as armoured.
        return (this.SpawnItemConfig.armoured_level == "armoured");
    }
    #region ak_BaseGameEntity member
    /// <summary>
    /// The base character ignores damage, never dies and exports empty JSON. Subclasses override
    /// these.
    /// </summary>
    public override void TakeDamage(float amount, DamageType damageType = DamageType.Normal)
    {
    }

    public override bool IsDead()
    {
        return false;
    }

    public override string MakeEventsJson()
    {
        return string.Empty;
    }

    public override string MakeReservedField()
    {
        return string.Empty;
    }
    #endregion
}
