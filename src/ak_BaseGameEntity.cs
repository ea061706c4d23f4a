using UnityEngine;
using jalriNor.Excel;

/// <summary>
/// the parent class for all entities 
/// </summary>
public abstract class ak_BaseGameEntity : MonoBehaviour {
    #region configured attributes

    /// <summary>
    /// excel row of item config
    /// </summary>
    public SpawnItemConfig SpawnItemConfig;
    #endregion

    #region runtime attributes
    /// <summary>
    /// active in this frame?
    /// </summary>
	[HideInInspector]
	public bool IsActive;
    #endregion

    #region method
    /// <summary>
    /// get char damage
    /// </summary>
    /// <param name="amount"></param>
    /// <param name="damageType"></param>
    public abstract void TakeDamage(float amount, DamageType damageType = DamageType.Normal);
    
    /// <summary>
    /// dead?
    /// </summary>    
    /// <returns></returns>
    public abstract bool IsDead();

    /// <summary>
    /// get data field for map io ... [ai_events]
    /// </summary>
    /// <returns></returns>
    public abstract string MakeEventsJson();
    /// <summary>
    /// get data field for map io ... [more]
    /// </summary>
    /// <returns></returns>
    public abstract string MakeReservedField();

    public string ParentEntityId = string.Empty;

	// Use this for initialization
	protected virtual void Awake () {
        // Subclasses that override Awake must call base.Awake to get IsActive set.
        IsActive = true;
	}

    /// <summary>
    /// helper method for damage colliders
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
	public static ak_BaseGameEntity GetRealEntity(GameObject obj)
	{
		// A collider object that carries an ak_ColliderObject instead of an entity resolves
		// through its parent. The result is null if neither holds an entity.
		ak_BaseGameEntity entity = obj.GetComponent<ak_BaseGameEntity>();
		ak_ColliderObject damageCol = obj.GetComponent<ak_ColliderObject>();
		if (entity == null && damageCol != null && damageCol.parent != null) {
			entity = damageCol.parent.GetComponent<ak_BaseGameEntity>();
		}
		return entity;
	}
    #endregion
}
