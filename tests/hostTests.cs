/*
 * Checks level zero's music button and greeting, and that an unknown script command is reported.
 */
using Xunit;

public class hostTests
{
	[Fact]
	public void startShowsLevelZero()
	{
		play.start(0);
		string shown = play.run("show;nonsense");
		Assert.Contains("button music at 80,80", shown);
		Assert.Contains("text \"^1Welcome back,\\n^0", shown);
		Assert.Contains("cannot read: nonsense", shown);
	}
}
