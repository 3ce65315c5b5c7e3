/*
 * Boots the game, some tests against a local ConfigServer, and checks the cross promotion's config
 * caching, the parents' hold-to-open gate, and menu buttons while its panel is open. Caching is
 * read from the PlayerPrefs keys maxAge and lastDateOnline, the saved config.xml in
 * persistentDataPath, and the server's request count. Play's constructor clears PlayerPrefs and
 * gives each test a new temporary persistentDataPath, so each test starts uncached.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The cross promotion: its config cache, its gate, and the menu buttons it holds.</summary>
public class CrossPromotionTests : Play
{
	[Fact]
	public void ADownloadedConfigIsCachedForItsMaxAge()
	{
		// 5 × 24 × 60 × 60 = 432000 seconds, which the game logs and stores as 5.
		using (ConfigServer server = new ConfigServer(0, 5 * 24 * 60 * 60))
		{
			Host.Boot(server.ConfigUrl);
			string seen = Do("wait 4");
			Assert.Contains(" Setting max-age: 5", seen);
			Assert.Equal(5, PlayerPrefs.GetInt("maxAge"));
			Assert.Contains(server.ConfigUrl.Replace("config.xml", "info.xml"), File.ReadAllText(Path.Combine(Application.persistentDataPath, "config.xml")));
			// The first boot fetches config.xml twice and saves a copy pointing infoXmlUrl at this
			// server.
			Assert.Equal(2, server.ConfigRequests);
			Assert.Equal(File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, "Resources", "icon.png")), ((Texture2D)GameObject.Find("splashIcon").renderer.material.mainTexture).bytes);

			// Within max-age a second boot makes one request and saves nothing, taking infoXmlUrl
			// from the cached copy.
			Host.Boot(server.ConfigUrl);
			seen = Do("wait 4");
			Assert.Equal(3, server.ConfigRequests);
			Assert.DoesNotContain("Saving config file", seen);
			Assert.Contains(" infoXmlUrl: " + server.ConfigUrl.Replace("config.xml", "info.xml"), seen);

			// Moving lastDateOnline back 6, past the stored 5, makes the next boot fetch twice
			// again (3 → 5).
			PlayerPrefs.SetInt("lastDateOnline", PlayerPrefs.GetInt("lastDateOnline") - 6);
			Host.Boot(server.ConfigUrl);
			Do("wait 4");
			Assert.Equal(5, server.ConfigRequests);

			// Back 6 again, but the server closes a second after boot; the cached config still
			// supplies infoXmlUrl and the information text, and lastDateOnline keeps the
			// moved-back value.
			int lastDateOnline = PlayerPrefs.GetInt("lastDateOnline") - 6;
			PlayerPrefs.SetInt("lastDateOnline", lastDateOnline);
			Host.Boot(server.ConfigUrl);
			Do("wait 1");
			server.Dispose();
			seen = Do("wait 4");
			Assert.Contains(" infoXmlUrl: " + server.ConfigUrl.Replace("config.xml", "info.xml"), seen);
			Assert.Equal(lastDateOnline, PlayerPrefs.GetInt("lastDateOnline"));
			Assert.StartsWith("About the circus", Find<TextMesh>("gob_informationMenu_entry0").text);
		}
	}

	[Fact]
	public void TheGateOpensOnlyOnAFullHoldWhileItIsOpen()
	{
		// A 2.5 s hold is too short to open the gate.
		string seen = Start("mainmenu", "wait 5", "tap mc_btnMoreApps", "wait 1", "hold mc_unlockButton 2.5", "wait 1");
		Assert.DoesNotContain("unlock_dissapear", seen);
		seen = Do("tap mc_btnUnlockClose", "wait 1", "hold mc_unlockButton 3", "wait 1");
		Assert.Equal(CrossPromotionController.eCurrentPage.none, CrossPromotionController.Instance.currentPage);
		// Splitting on a string gives one part more than its occurrences, so this checks exactly
		// one unlock_dissapear after the close and the 3 s hold, with no page open.
		Assert.Equal(1, seen.Split("unlock_dissapear").Length - 1);
		seen = Do("tap mc_btnMoreApps", "wait 1", "hold mc_unlockButton 3", "wait 1");
		Assert.Equal(CrossPromotionController.eCurrentPage.moreApps, CrossPromotionController.Instance.currentPage);
	}

	[Fact]
	public void MenuButtonsWaitWhileThePanelIsOpenAndWorkOnceItCloses()
	{
		Start("mainmenu", "wait 5", "tap mc_btnParents", "wait 1");
		// While the parents' panel is open, start, animals and TV taps load no scene.
		string seen = Do("tap Billetluge", "tap animalsAll", "tap TVButton", "wait 2");
		Assert.DoesNotContain("scene:", seen);
		// After the close, two animals taps log one start and load the scene once.
		seen = Do("tap mc_btnUnlockClose", "wait 1", "tap animalsAll", "tap animalsAll", "wait 2");
		Assert.Equal(1, seen.Split("analytics: Animals Scene Started").Length - 1);
		Assert.Contains("scene: animals", seen);
	}

	[Fact]
	public void TheTvButtonWorksAgainOnceThePanelCloses()
	{
		// A TV tap made while the panel was open must not block the TV button once it closes.
		Start("mainmenu", "wait 5", "tap mc_btnParents", "wait 1", "tap TVButton", "wait 2", "tap mc_btnUnlockClose", "wait 2");
		Assert.Contains("scene: CinemaScene", Do("tap TVButton", "wait 2"));
	}
}
