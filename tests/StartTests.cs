/*
 * Boots the default scene and checks that the first logo is fading in after one second and the
 * main menu is enabled by eleven.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void bootSceneShowsTheLogoThenTheMainMenu()
	{
		Game g = new Game().run("wait 1");
		Assert.Equal(FadeState.FadeIn, g.get("Logo0", "CUIImageFader.state"));
		g.run("wait 10");
		Assert.True((bool)g.get("MainMenu", "CUIMainMenu.enabled"));
		g.noErrors();
	}
}
