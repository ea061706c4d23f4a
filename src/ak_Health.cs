using UnityEngine;

/// <summary>
/// Health of a player or an entity. StartingHealth is the full value, currentHealth what is left;
/// damage is taken only while CanBeHurt() and the owner is alive, and every change refreshes the
/// health bar through UpdateHealthBar().
/// </summary>
public class ak_Health : MonoBehaviour
{
	public float StartingHealth = 100;

	[HideInInspector]
	public float currentHealth = 100;

	public virtual void TakeDamage(float amount)
	{
		if (IsDead() || !CanBeHurt())
			return;
		currentHealth = Mathf.Max(0, currentHealth - amount);
		UpdateHealthBar();
	}

	public bool IsDead()
	{
		return currentHealth <= 0;
	}

	/// <summary>
	/// Overridden where damage must be blocked (the player while not playing or defending).
	/// </summary>
	public virtual bool CanBeHurt()
	{
		return true;
	}

	/// <summary>
	/// Keeps currentHealth within 0..StartingHealth. Subclasses call this first, then show the
	/// value on their bar.
	/// </summary>
	public virtual void UpdateHealthBar()
	{
		currentHealth = Mathf.Clamp(currentHealth, 0, StartingHealth);
	}

	/// <summary>
	/// The remaining share of health, 0..1.
	/// </summary>
	public float GetHpPercentage()
	{
		return Mathf.Clamp01(currentHealth / StartingHealth);
	}

	/// <summary>
	/// Gives back health up to StartingHealth. The dead are not revived.
	/// </summary>
	public void RestoreHealth(float amount)
	{
		if (IsDead())
			return;
		currentHealth = Mathf.Min(StartingHealth, currentHealth + amount);
		UpdateHealthBar();
	}
}
