/*
 * Drives the circus scene through the ticket booth and an actor/act pick, then checks each act's
 * behaviour under taps. StartAct boots the scene, runs the three booth guests from Booth, and
 * picks the actor and act with Act. It then reads MainGame's private mcCurrentAct field by
 * reflection. Each test then taps and waits and compares the act clip's frame labels, the printed
 * sound lines or MainGame fields. StartAct must run before `game` is read, and each call replaces
 * it.
 */
using System.Linq;
using pumpkin.display;
using UnityEngine;
using Xunit;

/// <summary>The acts' own taps: waiting acts, the sea lion, alternative ends, steeps and versions.</summary>
public class ActTests : Play
{
	/// <summary>
	/// Set by StartAct; a second StartAct call replaces it, as in the elephant swing test.
	/// </summary>
	MainGame game;

	/// <summary>
	/// Single throws unless exactly one MainGame exists after the boot, so a leftover game object
	/// from an earlier boot would fail here.
	/// </summary>
	MovieClip StartAct(string actorButton, string actButton)
	{
		Start("Game", Booth);
		game = Object.FindObjectsOfType<MainGame>().Single();
		Do(Act(actorButton, actButton));
		// Read right after the act tap, so the clip is this act's; a later act replaces the field,
		// which is why it is read again after the second pick.
		return Field<MovieClip>(game, "mcCurrentAct");
	}

	[Fact]
	public void AnAlternativeEndPlaysItsEventWhenTappedAndItsEndOtherwise()
	{
		MovieClip act = StartAct("mc_btn_Tiger_ACT_05", "mc_btn_tiger_ACT_03");
		// Until allows 6 × 60 = 360 steps for the untapped act to reach act_end; the state check
		// then waits for the slide before the next pick.
		Until(() => act.currentLabel == "act_end", 6);
		Until(() => State(game) == "ActorSelection");
		Do(Act("mc_btn_Klovn_ACT_04", "mc_btn_klovn_ACT_02"));
		act = Field<MovieClip>(game, "mcCurrentAct");
		// The second act is tapped within 0.1 s of starting and shows act_event, where the first,
		// left untapped, ran to act_end.
		Do("tap " + act.name, "wait 0.1");
		Assert.Equal("act_event", act.currentLabel);
	}

	[Fact]
	public void TheSeaLionDoesItsTricksAndEndsFromItsSecondIdle()
	{
		MovieClip act = StartAct("mc_btn_SeaLion_ACT_06", "mc_btn_solove_ACT_01");
		// The two catchers step the sea lion: B starts trickA, A leads to idleA_loop, and a
		// further A moves it to idleB_loop.
		Do("tap ClickCatcherB", "wait 0.1");
		Assert.Equal("trickA", act.currentLabel);
		Do("tap ClickCatcherA", "wait 0.6");
		Assert.Equal("idleA_loop", act.currentLabel);
		Do("tap ClickCatcherA", "wait 1");
		Assert.Equal("idleB_loop", act.currentLabel);
		// Another A tap while in idleB_loop leaves the label unchanged.
		Do("tap ClickCatcherA", "wait 0.5");
		Assert.Equal("idleB_loop", act.currentLabel);
		// B from the second idle starts BtoA, which ends the act: applause follows within a
		// second.
		Do("tap ClickCatcherB", "wait 0.1");
		Assert.Equal("BtoA", act.currentLabel);
		Assert.Contains("sound: applause", Do("wait 1"));
	}

	[Fact]
	public void TheTigerHospitalNeedsATapForEachPart()
	{
		MovieClip act = StartAct("mc_btn_Tiger_ACT_05", "mc_btn_tiger_ACT_01");
		// The hospital holds in idle_loop until tapped; a first tap runs to endLoop, a second to
		// Stand and the applause.
		Do("wait 2");
		Assert.Equal("idle_loop", act.currentLabel);
		Do("tap " + act.name, "wait 3");
		Assert.Equal("endLoop", act.currentLabel);
		Do("tap " + act.name, "wait 0.1");
		Assert.Equal("Stand", act.currentLabel);
		Assert.Contains("sound: applause", Do("wait 1"));
	}

	[Fact]
	public void TheElephantSwitchesVersionUntilItsPoseCountRunsOutThenSteeps()
	{
		// The elephant's act buttons sit under mc_enter_elefant, so the path names the parent
		// clip.
		MovieClip act = StartAct("mc_btn_elefant_ACT_01", "mc_enter_elefant/mc_btn_elefant_ACT_01");
		Do("wait 0.1");
		int poses = Field<int>(game, "actorPoseVer");
		// More than two poses makes the loop below switch versions at least twice before the
		// steep; for example with 3 poses, taps 1 and 2 click and switch, and tap 3 starts
		// mc_elefant_stejl_klovn.
		Assert.True(poses > 2);
		MovieClip version = (MovieClip)act.getChildByName("mc_version");
		for (int i = 1; i < poses; i++)
		{
			string shown = version.currentLabel;
			string seen = Do("tap " + act.name);
			Assert.Contains("sound: click", seen);
			Assert.DoesNotContain("anim mc_elefant_stejl_klovn", seen);
			Assert.NotEqual(shown, version.currentLabel);
		}
		Assert.Contains("anim mc_elefant_stejl_klovn", Do("tap " + act.name));
	}

	[Fact]
	public void AVersionActSwitchesItsVersionOnEachTap()
	{
		MovieClip act = StartAct("mc_btn_elefant_ACT_01", "mc_enter_elefant/mc_btn_elefant_ACT_02");
		MovieClip version = (MovieClip)act.getChildByName("mc_version");
		// Act 2 alternates between two versions: the first tap shows ver02, the next goes back to
		// ver01.
		Do("wait 0.1", "tap " + act.name);
		Assert.Equal("ver02", version.currentLabel);
		Do("tap " + act.name);
		Assert.Equal("ver01", version.currentLabel);
	}

	[Fact]
	public void TheElephantSwingsWiderWithEachTapUntilItsTimeIsUp()
	{
		StartAct("mc_btn_elefant_ACT_01", "mc_enter_elefant/mc_btn_elefant_ACT_03");
		// The untapped run waits the extra 0.034 s that the second run spends on its tap, so both
		// angles are read at the same point.
		Do("wait 0.1", "wait 0.034");
		float untapped = Field<float>(game, "currentAngleElephantAct3");
		// Booting again resets Random.seed to 1 through Start, so the second run starts from the
		// same angle as the first.
		MovieClip act = StartAct("mc_btn_elefant_ACT_01", "mc_enter_elefant/mc_btn_elefant_ACT_03");
		Do("wait 0.1", "tap " + act.name);
		// One tap adds 2.5 in the angle's own direction; for example an untapped -4 should read
		// -6.5, compared to three decimals.
		Assert.Equal(untapped + System.Math.Sign(untapped) * 2.5f, Field<float>(game, "currentAngleElephantAct3"), 3);
		// The act lasts between 11 and 12 seconds after the tap: no applause within 11 s, applause
		// in the next one.
		Assert.DoesNotContain("sound: applause", Do("wait 11"));
		Assert.Contains("sound: applause", Do("wait 1"));
	}

	[Fact]
	public void TheLinedancerJumpsBetweenTheCopiesOfItsIdle()
	{
		MovieClip act = StartAct("mc_btn_LineDanser_ACT_02", "mc_btn_linedanser_ACT_01");
		Do("tap " + act.name, "wait 1");
		int frame = act.currentFrame;
		Do("tap " + act.name);
		// A second tap jumps more than 150 frames ahead, to a later copy of the idle; the message
		// shows both frames when it fails.
		Assert.True(act.currentFrame > frame + 150, act.currentFrame + " after " + frame);
	}
}
