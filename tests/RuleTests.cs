/*
 * Checks single units (touch routing, feeding, sound sources, helpers and SpringValue) rather than
 * whole jobs. Most tests boot a scene and then change it directly: they move transforms, set a
 * private TouchManager field through Scenes.Set, add a collider, or feed touches through
 * Input.SetTouch with single PlayerLoop.Step calls. SpringValueTests does not derive from Play, so
 * it skips Play's reset of PlayerPrefs and the random seed and boots nothing.
 */
using System.Linq;
using pumpkin.display;
using UnityEngine;
using utils.extensionmethods;
using Xunit;

/// <summary>Touch tracking: TouchManager, Utils and the hit ordering they rest on.</summary>
public class TouchTests : Play
{
	[Fact]
	public void OnlyTheNearestTouchableGetsThePressWhenObjectsBehindAreIgnored()
	{
		Start("animals");
		// The sea lion is put at the monkey's x and y but z 5, so a tap on the monkey hits both.
		GameObject.Find("sealion").transform.position = new Vector3(-350, 150, 5);
		Assert.Contains("anim sealion: Trick", Do("tap monkey"));
		// With ignoreObjectsBehind set, only the nearest hit receives the press.
		Scenes.Set(Find<TouchManager>("TouchManager"), "ignoreObjectsBehind", true);
		string seen = Do("wait 1", "tap monkey");
		Assert.Contains("anim monkey: Trick", seen);
		Assert.DoesNotContain("anim sealion: Trick", seen);
	}

	[Fact]
	public void ATouchableHitThroughTwoOfItsCollidersIsReleasedOnce()
	{
		Start("CinemaScene", "wait 5");
		// A second 50 × 50 × 10 collider means one ray hits arrowBtn twice.
		GameObject.Find("arrowBtn").AddComponent<BoxCollider>().size = new Vector3(50, 50, 10);
		string seen = Do("tap arrowBtn", "wait 2");
		Assert.Equal(1, seen.Split("anim arrowBtn: release").Length - 1);
	}

	[Fact]
	public void HitsAreOrderedNearestFirst()
	{
		RaycastHit[] hits = { new RaycastHit { distance = 3 }, new RaycastHit { distance = 1 }, new RaycastHit { distance = 2 } };
		// Distances 3, 1, 2 come back as 1, 2, 3.
		Assert.Equal(new float[] { 1, 2, 3 }, hits.OrderByDistance().Select(h => h.distance));
	}

	[Fact]
	public void ADraggedBiteFollowsTheFingerOnTheScreenPlane()
	{
		Start("animals");
		Vector3 monkey = Camera.main.WorldToScreenPoint(new Vector3(-350, 150, 0));
		// A touch begins on the fish and moves to the monkey's screen point, each phase taking one
		// step.
		Input.SetTouch(Camera.main.WorldToScreenPoint(GameObject.Find("fish").transform.position), TouchPhase.Began);
		PlayerLoop.Step();
		Input.SetTouch(monkey, TouchPhase.Moved);
		PlayerLoop.Step();
		FoodBite bite = Object.FindObjectsOfType<FoodBite>().Single();
		// The bite lands on the world point under the finger at z 0.
		Assert.Equal(new Vector3(-350, 150, 0), bite.transform.position);
		// Ending the touch releases the bite.
		Input.SetTouch(monkey, TouchPhase.Ended);
		PlayerLoop.Step();
	}
}

/// <summary>Feeding: FoodBite's recipient and tween, PartyFood's frames.</summary>
public class FeedingTests : Play
{
	[Fact]
	public void TheNearestInterestedAnimalGetsTheBite()
	{
		string seen = Start("animals", "drag banana horse");
		Assert.Contains("anim horse: resive", seen);
		// The monkey likes bananas too, but the horse is the drop target and the monkey only
		// returns to idle.
		Assert.Contains("anim monkey: EatToIdle", seen);
		Assert.DoesNotContain("anim monkey: resive", seen);
	}

	[Fact]
	public void ABiteReleasedOutOfReachFliesToTheMouthBeforeItIsEaten()
	{
		// Dropped on the carrot, away from any mouth, the bite is not received at once.
		string seen = Start("animals", "drag fish carrot");
		Assert.DoesNotContain("resive", seen);
		FoodBite bite = Object.FindObjectsOfType<FoodBite>().Single();
		Do("wait 0.15");
		// Partway through, the bite lies between x 0 and 300 on its way to the sea lion.
		Assert.True(bite.transform.position.x > 0 && bite.transform.position.x < 300);
		Assert.Contains("anim sealion: resive", Do("wait 0.3"));
	}

	[Fact]
	public void AFoodIsEatenOnItsLastFrameAndTakesNoMoreTouches()
	{
		Start("animals", "tap banana");
		PartyFood banana = Find<PartyFood>("banana");
		Assert.False(banana.IsEaten);
		// The second tap brings the banana to its eaten state.
		Do("wait 1", "tap banana", "wait 1");
		Assert.True(banana.IsEaten);
		Assert.False(banana.collider.enabled);
		// With the collider off, a tap no longer reaches the food's press handler.
		Assert.DoesNotContain("OnFoodPressed", Do("tap banana"));
	}
}

/// <summary>SearchForSound: its three sources and its random pick.</summary>
public class SoundTests : Play
{
	[Fact]
	public void SoundsOverlapOnTheSecondAndTheThirdSource()
	{
		Start("animals");
		AnimalsScene scene = Find<AnimalsScene>("AnimalsScene");
		AudioSource one = Field<AudioSource>(scene, "sfxAudio"), two = Field<AudioSource>(scene, "sfxAudioTwo"), three = Field<AudioSource>(scene, "sfxAudioThree");
		// A second sound while the first plays goes to the second source; the extra true argument
		// sends the bite sound to the third.
		scene.SearchForSound("fx_animal_monkey", false, 0, false, false);
		scene.SearchForSound("fx_animal_horse", false, 0, false, false);
		Assert.Equal("fx_animal_horse", two.clip.name);
		scene.SearchForSound("fx_scene160_eat_bite_01", false, 0, false, false, true);
		Assert.Equal("fx_scene160_eat_bite_01", three.clip.name);
		Assert.True(one.isPlaying);
		// With the first source still playing, the next plain call puts its clip there.
		scene.SearchForSound("fx_animal_sealion", false, 0, false, false);
		Assert.Equal("fx_animal_sealion", one.clip.name);
	}

	[Fact]
	public void ARandomPickCanBeAnyMatchingClip()
	{
		Start("animals");
		AnimalsScene scene = Find<AnimalsScene>("AnimalsScene");
		AudioSource one = Field<AudioSource>(scene, "sfxAudio");
		// A random pick by a full name still returns that one clip.
		scene.SearchForSound("fx_animal_monkey", false, 0, true, false);
		Assert.Equal("fx_animal_monkey", one.clip.name);
		var picked = Enumerable.Range(0, 20).Select(i =>
		{
			// Stopping the source frees it, so each of the 20 draws lands on the first source.
			one.Stop();
			scene.SearchForSound("fx_scene160_eat_bite_", false, 0, true, false);
			return one.clip.name;
		}).Distinct();
		// Two clips match the prefix, and 20 draws under seed 1 hit both.
		Assert.Equal(2, picked.Count());
	}
}

/// <summary>Helpers: aspect offsets, the unique random draw and playFrameLabel on the actor buttons.</summary>
public class HelpersTests : Play
{
	[Fact]
	public void WideScreensShiftTheStageAndTheContent()
	{
		Start("mainmenu");
		try
		{
			Screen.width = 1920;
			Screen.height = 1080;
			PlayerLoop.Step();
			// A 1920 × 1080 screen gives a content offset of 148.5 and an app offset of about 1.5.
			Assert.Equal(148.5f, Helpers.Instance.contentOffSet, 2);
			Assert.Equal(1.5f, Helpers.Instance.appOffset, 0);
			Screen.width = 1024;
			Screen.height = 768;
			PlayerLoop.Step();
			// At 1024 × 768 both offsets are 0.
			Assert.Equal(0f, Helpers.Instance.contentOffSet, 3);
			Assert.Equal(0f, Helpers.Instance.appOffset, 3);
		}
		finally
		{
			// Screen size is static and shared by later tests, so it is restored even when an
			// assert fails.
			Screen.width = 1024;
			Screen.height = 768;
		}
	}

	[Fact]
	public void UniqueRandomDrawsEachValueOnce()
	{
		// For each of 20 seeds, four draws from 4 must be 0 to 3 in some order, each once.
		for (int seed = 0; seed < 20; seed++)
		{
			Random.seed = seed;
			int[] draw = new int[4];
			Helpers.uniqueRandom(ref draw, 4);
			Assert.Equal(new[] { 0, 1, 2, 3 }, draw.OrderBy(x => x));
		}
	}

	[Fact]
	public void ActorButtonsShowDownThenUp()
	{
		Start("Game", Booth);
		MovieClip button = null;
		Do("tap selectGui/mc_btn_Hest_ACT_03", "wait 0.05");
		// The loop keeps the button found on the last overlay camera.
		foreach (var c in Object.FindObjectsOfType<pumpkin.swf.MovieClipOverlayCameraBehaviour>()) button = c.stage.Find("selectGui/mc_btn_Hest_ACT_03");
		// 0.05 s after the tap the button shows down, and by 0.7 s it is back to up.
		Assert.Equal("down", button.currentLabel);
		Do("wait 0.7");
		Assert.Equal("up", button.currentLabel);
	}
}

public class SpringValueTests
{
	[Fact]
	public void TheSpringSettlesOnItsRestingValue()
	{
		SpringValue spring = new SpringValue(10, 0, 0, 0.95f, 0.009f);
		float v = 0;
		// After 2000 updates the value rounds to 0 at two decimals.
		for (int i = 0; i < 2000; i++) v = spring.updateIt();
		Assert.Equal(0f, v, 2);
	}

	[Fact]
	public void LimitsClampTheValue()
	{
		SpringValue spring = new SpringValue(0, 0, 0, 0.95f, 0.009f);
		spring.setLimits(-1, 1);
		// Limits of -1 and 1 clamp an update of 5 to 1, and after a -20 force the next update
		// gives -1.
		Assert.Equal(1f, spring.updateIt(5));
		spring.addForce(-20);
		Assert.Equal(-1f, spring.updateIt());
	}
}
