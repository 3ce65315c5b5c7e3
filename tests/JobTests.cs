using Xunit;

public class JobTests : Play
{
	[Fact]
	public void MenuIntroPlaysMusicGlowsAndSceneryTaps()
	{
		string seen = Start("mainmenu", "wait 9", "tap mc_sol_ny", "tap mc_cloud_02");
		Assert.Contains("sound: music_intro", seen);
		Assert.Contains("anim mc_hintglow:", seen);
		Assert.Contains("anim mc_hintglow_animals", seen);
		Assert.Contains("anim mc_sol_ny", seen);
		Assert.Contains("sound: fx_menu_sun", seen);
		Assert.Contains("sound: fx_menu_sky", seen);
	}
}
