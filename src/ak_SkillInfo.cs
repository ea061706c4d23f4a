/// <summary>
/// Stage skill with the uses left. A count of 999 is unlimited and never goes down. A skill in use
/// cannot be used again until SkillEnd.
/// </summary>
public class ak_SkillInfo
{
	public const int UNLIMITED = 999;

	public SkillType type;
	public int leftCount;

	private bool inUse;

	public ak_SkillInfo(SkillType type, int count)
	{
		this.type = type;
		this.leftCount = count;
		this.inUse = false;
	}

	/// <summary>
	/// Consumes one use; false when none is left or the skill is still running.
	/// </summary>
	public bool Use()
	{
		if (inUse || leftCount <= 0)
		{
			return false;
		}
		if (leftCount != UNLIMITED)
		{
			leftCount--;
		}
		inUse = true;
		return true;
	}

	public void SkillEnd()
	{
		inUse = false;
	}
}
