using Xunit;

public class StartTests
{
	[Fact]
	public void TheStartReachesTheMenuWithTheSeedMoneyAndGold()
	{
		string output = new Play().Run("show");
		Assert.Contains("screen: ak_DailyState < ak_MenuState", output);
		Assert.Contains("level_money/level_moeynumber: 500", output);
		Assert.Contains("level_gold/level_goldnumber: 100", output);
	}
}
