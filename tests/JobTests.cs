/*
 * Plays each job from the start the way a player would: Play.Start boots a scene, then typed taps,
 * drags and waits run. The tests check the printed log lines (sound, anim, scene, analytics,
 * update) for what happened, and read scene objects or MainGame's state through reflection where
 * the log is not enough. Booth and Act from Play supply the fixed command lists for the ticket
 * booth and for picking an act, so later tests build on the booth without repeating it.
 */
using System.Linq;
using pumpkin.display;
using UnityEngine;
using Xunit;

/// <summary>One short test a job, as a player runs it from the start.</summary>
public class JobTests : Play
{
	[Fact]
	public void MenuIntroPlaysMusicGlowsAndSceneryTaps()
	{
		// The 9 s wait covers the intro, so the scenery clips are tapped once the menu takes
		// input.
		string seen = Start("mainmenu", "wait 9", "tap mc_sol_ny", "tap mc_fanedims", "tap mc_vogn", "tap mc_flower_yellow", "tap mc_flower_blue", "tap mc_flower_pink", "tap mc_cloud_02");
		Assert.Contains("sound: music_intro", seen);
		Assert.Contains("anim mc_hintglow:", seen);
		Assert.Contains("anim mc_hintglow_animals:", seen);
		foreach (string clip in new[] { "mc_sol_ny", "mc_fanedims", "mc_vogn", "mc_flower_yellow", "mc_flower_blue", "mc_flower_pink", "mc_cloud_02" })
			Assert.Contains("anim " + clip + ": frame 1", seen);
		// Seven clips are checked against five sound names; the three flowers share the flower
		// name.
		foreach (string sound in new[] { "sun", "banner", "vogn", "flower", "sky" })
			Assert.Contains("sound: fx_menu_" + sound, seen);
	}

	[Fact]
	public void StartButtonLoadsTheCircusAndLogsIt()
	{
		string seen = Start("mainmenu", "wait 2", "tap Billetluge", "wait 2");
		// The newline checks that the analytics line comes directly before the scene load.
		Assert.Contains("analytics: Game Started\nscene: Game", seen);
	}

	[Fact]
	public void AnimalsButtonLoadsTheAnimals()
	{
		string seen = Start("mainmenu", "wait 2", "tap animalsAll", "wait 2");
		Assert.Contains("analytics: Animals Scene Started\nscene: animals", seen);
	}

	[Fact]
	public void TvButtonGoesToTheCinemaAndItsArrowBack()
	{
		string seen = Start("mainmenu", "wait 2", "tap TVButton", "wait 2");
		Assert.Contains("anim TVButton: touch", seen);
		Assert.Contains("scene: CinemaScene", seen);
		seen = Do("wait 4");
		Assert.Contains("anim ArrowButton: appear", seen);
		seen = Do("tap arrowBtn", "wait 1");
		Assert.Contains("anim arrowBtn: press", seen);
		Assert.True(seen.IndexOf("anim arrowBtn: release") < seen.IndexOf("scene: mainmenu"), seen);
	}

	[Fact]
	public void TicketBoothTakesThreeGuestsIn()
	{
		// Tapping the three scenery tickets calls the first guest, whose arrival logs the sky,
		// wagon and banner sounds.
		string seen = Start("Game", "tap mc_cloud_ticket1", "tap mc_vogn_ticket_03", "tap mc_fanedims_03");
		Assert.Contains("sound: sky", seen);
		Assert.Contains("sound: vogn", seen);
		Assert.Contains("sound: banner", seen);
		MainGame game = Object.FindObjectsOfType<MainGame>().Single();
		seen = Do("wait 2");
		// The booth moves from waiting for coins to waiting for the ticket to be taken, each step
		// after its tap.
		Assert.Equal("TicketWaitCoins", State(game));
		seen = Do("tap mc_coin_pile", "wait 2");
		Assert.Equal("TicketWaitTakeTicket", State(game));
		seen = Do("tap mc_ticket", "wait 2");
		Assert.Contains("sound: ticket_give_ticket", seen);
		Assert.Contains("-- update: TicketHanded", seen);
		// Booth has 15 commands, 5 per guest; skipping 5 runs guests two and three, so
		// TicketHanded appears twice more and the actor slide comes in.
		seen = Do(Booth.Skip(5).ToArray());
		Assert.Equal(2, seen.Split("TicketHanded").Length - 1);
		Assert.Contains("anim mcSelectActorSlide: animIn", seen);
	}

	[Fact]
	public void AnActPlaysTheAudienceApplaudsAndTheSlideReturns()
	{
		Start("Game", Booth);
		string seen = Do(Act("mc_btn_Tiger_ACT_05", "mc_btn_tiger_ACT_02"));
		Assert.Contains("sound: peek_click_tiger", seen);
		Assert.Contains("anim mc_act_tiger_02:", seen);
		// The act lasts under 9 s: applause and the slide's return both fall within that wait.
		seen = Do("wait 9");
		Assert.Contains("sound: applause", seen);
		Assert.Contains("anim mcSelectActorSlide: animIn", seen);
	}

	[Fact]
	public void ThreeActsEndWithConfettiThenTheNightOutroThenTheIntro()
	{
		Start("Game", Booth);
		Do(Act("mc_btn_Tiger_ACT_05", "mc_btn_tiger_ACT_02"));
		Do("wait 9");
		Do(Act("mc_btn_Tiger_ACT_05", "mc_btn_tiger_ACT_02"));
		Do("wait 9");
		string seen = Do(Act("mc_btn_Tiger_ACT_05", "mc_btn_tiger_ACT_02"));
		ConfettiShower confetti = null;
		// The shower is caught inside the condition so the test can keep it once Until stops.
		Until(() => (confetti = Object.FindObjectsOfType<ConfettiShower>().FirstOrDefault()) != null);
		Do("wait 1");
		MovieClip piece = (MovieClip)confetti.mc.children.First();
		float y = piece.y;
		Do("wait 0.2");
		// A confetti piece's y grows over 0.2 s, so the pieces move.
		Assert.True(piece.y > y);
		// GameObject converts to true once MainMenu exists, after the outro.
		Until(() => GameObject.Find("MainMenu"));
		seen = Do("wait 0.5");
		Assert.Contains("anim outro_screen", seen);
		// At night the moon and the night wagon still answer taps before the intro returns.
		seen = Do("tap mc_moon", "tap mc_vogn_01_nat", "wait 4");
		Assert.Contains("anim mc_moon: frame 1", seen);
		Assert.Contains("sound: fx_menu_vogn", seen);
		Assert.Contains("anim intro_screen", seen);
		Assert.Contains("anim TVButtonHolder: enter", seen);
	}

	[Fact]
	public void MusicFollowsTheGame()
	{
		Assert.Contains("sound: music_intro", Start("mainmenu", "wait 2", "tap Billetluge", "wait 1"));
		string seen = Do(Booth);
		Assert.Contains("sound: music_peek", seen);
		// seen is overwritten on each pass, so only the third act, its 9 s wait and the 7 s after
		// it are checked below.
		for (int i = 0; i < 3; i++) seen = Do(Act("mc_btn_Tiger_ACT_05", "mc_btn_tiger_ACT_02")) + Do("wait 9");
		seen += Do("wait 7");
		int c = seen.IndexOf("sound: music_c"), d = seen.IndexOf("sound: music_d"), intro = seen.LastIndexOf("sound: music_intro");
		// music_c must start, then music_d, then music_intro again after both.
		Assert.True(c >= 0 && d > c && intro > d, seen);
	}

	[Fact]
	public void AnimalsEatTheFoodTheyLikeUntilAllIsEaten()
	{
		// The first boot checks plain taps; Start then boots the animals again, so the feeding
		// starts with all food.
		string seen = Start("animals", "tap monkey", "tap clownCar", "tap backButton");
		Assert.False(GameObject.Find("mc_mcFieldguide"));
		Assert.Contains("anim monkey: Trick", seen);
		Assert.Contains("sound: fx_animal_monkey", seen);
		Assert.Contains("anim clownCar: from frame 10", seen);
		Assert.Contains("anim backButton: push", seen);
		Start("animals");
		seen = Do("drag banana monkey");
		// Both the monkey and the horse get ready for the banana, but only the monkey, the drop
		// target, receives it.
		Assert.Contains("anim monkey: ReadyToEat", seen);
		Assert.Contains("anim horse: ReadyToEat", seen);
		Assert.Contains("anim monkey: resive", seen);
		Assert.Contains("sound: fx_scene160_eat_bite_", seen);
		// One bite moves the banana to frame 1.
		Assert.Equal(1, Find<FlashMovieClip>("banana").curFrame);
		// Seven bites in all (two bananas, three fish, two carrots) eat everything, and the scene
		// goes back to the menu within a second.
		seen = Do("drag banana horse", "drag fish sealion", "drag fish sealion", "drag fish sealion", "drag carrot horse", "drag carrot horse", "wait 1");
		Assert.Contains("all food is eaten!!!", seen);
		Assert.Contains("scene: mainmenu", seen);
	}

	[Fact]
	public void CrossPromotionOpensBehindTheGate()
	{
		string seen = Start("mainmenu", "wait 5");
		Assert.Contains("anim mc_splashBanner: splash_appear", seen);
		Assert.Equal("icon", GameObject.Find("splashIcon").renderer.material.mainTexture.name);
		// Without a server, the entry comes from the built-in config.
		Assert.Equal("Farm\nFeed the farm animals.", Find<TextMesh>("gob_moreAppsMenu_entry0").text);
		seen = Do("tap mc_btnParents", "wait 1", "hold mc_unlockButton 3", "wait 1");
		// The gate sound, the unlock clip and the TV button's exit are logged on consecutive
		// lines.
		Assert.Contains("sound: cp_button1\nanim mc_unlock: unlock_appear\nanim TVButtonHolder: exit", seen);
		Assert.Equal("About the circus\nSell tickets to the guests, then choose the acts of the show.", Find<TextMesh>("gob_informationMenu_entry0").text);
		Vector3 shown = GameObject.Find("gob_informationMenu").transform.position;
		Assert.Equal(new Vector3(10000, 200, 0), shown);
		Assert.Equal("down", Find<FlashMovieClip>("mc_btnInformation").currentFrameLabel);
		// The products tab sets its own button to up and leaves the information button at down.
		Do("tap mc_btnProductsMenu");
		Assert.Equal("down", Find<FlashMovieClip>("mc_btnInformation").currentFrameLabel);
		Assert.Equal("up", Find<FlashMovieClip>("mc_btnProductsMenu").currentFrameLabel);
		// The products menu takes the spot the information menu held, and the information menu
		// moves away.
		Assert.Equal(shown, GameObject.Find("gob_productsMenu").transform.position);
		Assert.Equal("Circus book\nThe circus animals in a picture book.", Find<TextMesh>("gob_productsMenu_entry0").text);
		Assert.NotEqual(shown, GameObject.Find("gob_informationMenu").transform.position);
		// Dragging the second entry onto the tab scrolls the app list above y 200.
		Do("tap mc_btnMoreAppsMenu", "drag gob_moreAppsMenu_entry1 mc_btnMoreAppsMenu", "wait 1");
		Assert.True(GameObject.Find("appList").transform.position.y > 200);
		seen = Do("tap mc_btnMoreGamesClose", "wait 1");
		Assert.Contains("sound: cp_button2", seen);
		Assert.False(GameObject.Find("mc_moreGames"));
		Assert.Equal("splash_on", Find<FlashMovieClip>("mc_splashBanner").currentFrameLabel);
		Assert.Contains("anim TVButtonHolder: enter", seen);
	}

	[Fact]
	public void KillSwitchFromTheServerPutsTheGameToSleepUntilItsDialogCloses()
	{
		// Kill switch 1 with a 3 s max-age.
		using (ConfigServer server = new ConfigServer(1, 3))
		{
			Host.Boot(server.ConfigUrl);
			string seen = Do("wait 3", "tap Billetluge", "wait 2");
			Assert.Contains("Kill dialog: This version of the circus is closed.", seen);
			Assert.DoesNotContain("scene: Game", seen);
			// The music player's private musicAudio is read by reflection; volume 0 shows the
			// sleep.
			AudioSource music = Field<AudioSource>(Find<musicPlayerScript>("musicPlayer(Clone)"), "musicAudio");
			Assert.Equal(0f, music.volume);
			Assert.True(CrossPromotionController.Instance.IsSleeping);
			// Tapping the dialog closes it and wakes the game, so the start button works again.
			seen = Do("tap gobKillDialog", "tap Billetluge", "wait 2");
			Assert.Contains("analytics: Game Started\nscene: Game", seen);
		}
	}

	[Fact]
	public void CinemaAudienceReplaysItsIdleClips()
	{
		string seen = Start("CinemaScene", "wait 10");
		// At least three audience0 animations within 10 s shows the idles repeat.
		Assert.True(seen.Split("anim audience0").Length > 3, seen);
	}
}
