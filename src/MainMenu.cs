/*
 * Shows the main menu built from Flash movie clips. Normally this is an intro screen with tappable
 * scenery and buttons that load the game, animals and cinema scenes. When Helpers.gameOver is set,
 * an outro screen plays once instead and then gives way to the intro. Scenery taps replay that
 * clip and play a sound from soundBtnEfx on one shared AudioSource. Each launch coroutine has its
 * own flag against repeat taps and gives up while the cross-promotion panel is active or sleeping.
 * The TV button holder enters after a delay, exits when a scene launches or the panel activates,
 * and enters again when the panel deactivates.
 */
using System;
using System.Collections;
using pumpkin.events;
using pumpkin.display;
using pumpkin.swf;
using UnityEngine;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour
{
    public AudioClip[] soundBtnEfx;
    /// <summary>
    /// All menu sounds share this one source, so a new sound cuts off the one that is playing.
    /// </summary>
    private AudioSource btnEfxAudio;

    public GameObject musicPlayerPrefab;
    private DisplayObjectContainer contentHolder;
    private Helpers helpers;
    private MovieClip introScreen;
    private MovieClip outroScreen;
    private MovieClip btnStart;
    private MovieClip mcHintGlow;
    private MovieClip mcHintGlowAnimals;
    private MovieClip btnAnimals;
    private MovieClip btnSun;
    private MovieClip btnMoon;
    private MovieClip btnFaneDims;
    private MovieClip btnFaneDims2;
    private MovieClip btnVogn;
    private MovieClip btnFlower1;
    private MovieClip btnFlower2;
    private MovieClip btnFlower3;
    private MovieClip btnCloud2;

    public FlashMovieClip TVButton;
    public FlashMovieClip TVButtonHolder;

    private bool isstarting = false;
    private bool isstartinganimals = false;
    private bool isstartingcinema = false;

    private void Awake()
    {
        btnEfxAudio = gameObject.AddComponent<AudioSource>();
        btnEfxAudio.volume = 1.0f;

        // Creates the music player only when no object named "musicPlayer(Clone)" is found, so one
        // that already exists is reused.
        if (!GameObject.Find("musicPlayer(Clone)"))
        {
            Instantiate(musicPlayerPrefab);
        }
    }

    private void Start()
    {
        // Without the overlay camera the whole menu setup is skipped, which leaves no screens or
        // buttons.
        if (MovieClipOverlayCameraBehaviour.instance == null)
        {
            Debug.Log("OverLayCam.Instance == null!");
            return;
        }

        this.contentHolder = Helpers.Instance.contentHolder;
        this.helpers = Helpers.Instance;

        introScreen = new MovieClip("flas/Intro.swf:intro_screen");
        introScreen.gotoAndStop(1);

        outroScreen = new MovieClip("flas/Outro.swf:outro_screen");
        outroScreen.gotoAndStop(1);
        outroScreen.looping = false;

        // Helpers.analyticsInitialised is static and survives scene loads, so the session starts
        // only on the first menu visit.
        if (!Helpers.analyticsInitialised)
        {
            CapeAnalytics.StartSession("YOUR_ANALYTICS_KEY");
            Helpers.analyticsInitialised = true;
        }

        // On a normal visit the intro is set up and faded in, the panel is shown and the TV button
        // is brought in. After the game, gameOver is true and the outro is shown instead, with the
        // panel hidden and the TV button sent out; playOutro later switches to the intro.
        if (!Helpers.gameOver)
        {
            this.initIntroButtons();

            this.helpers.crossFadeMovieClips(null, this.introScreen, 1.0f);

            if (CrossPromotionController.Instance != null)
            {
                CrossPromotionController.Instance.Show();
            }

            StartCoroutine(DoVideoButtonEnter());

        }
        else
        {
            if (CrossPromotionController.Instance != null)
            {
                CrossPromotionController.Instance.Hide();
            }

            TVButtonHolder.play("exit");

            // The outro's tent child is held on frame 1 and made to ignore the mouse, as the
            // intro's tent is in initIntroButtons.
            MovieClip mc_tent_nat = outroScreen.getChildByName("mc_tent_nat") as MovieClip;
            mc_tent_nat.gotoAndStop(1);
            mc_tent_nat.mouseEnabled = false;
            this.initOutroButtons();

            this.helpers.crossFadeMovieClips(null, this.outroScreen, 1.0f);

            musicPlayerScript.musicCord = false;

            StartCoroutine("playOutro");
        }

        // Subscribed on both paths, so the TV button follows the panel as it opens and closes.
        if (CrossPromotionController.Instance)
        {
            CrossPromotionController.Instance.OnCrossPromoActivated += HandleOnCrossPromoActivated;
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Collects every clip whose name contains nameOfSound. It counts first to size the array and
    /// then fills it in the same order. At least one clip must match, since matchingClips is
    /// indexed whether or not randomize is set.
    /// </summary>
    private void SearchForSound(string nameOfSound, bool playDelayed, float delay, bool randomize, bool pitchShift)
    {
        AudioClip[] matchingClips;
        int numbOfAudio = 0;

        for (int i = 0; i < soundBtnEfx.Length; i++)
        {
            if (soundBtnEfx[i].name.Contains(nameOfSound))
            {
                numbOfAudio++;
            }
        }
        matchingClips = new AudioClip[numbOfAudio];

        int innerCount = 0;
        for (int i = 0; i < soundBtnEfx.Length; i++)
        {
            if (soundBtnEfx[i].name.Contains(nameOfSound))
            {
                matchingClips[innerCount] = soundBtnEfx[i];
                innerCount++;
            }
        }

        // Pitch is set on every call because the source keeps its last pitch; otherwise a
        // pitch-shifted flower tap followed by the sun would play the sun at the raised pitch. The
        // float overload of Random.Range can return any value from 1.0 to 1.3, both ends included.
        if (pitchShift)
        {
            btnEfxAudio.pitch = UnityEngine.Random.Range(1.0f, 1.3f);
        }
        else
        {
            btnEfxAudio.pitch = 1.0f;
        }

        // Random.Range(int, int) excludes the upper bound, so with 3 matches this picks index 0, 1
        // or 2.
        if (randomize)
        {
            btnEfxAudio.clip = matchingClips[UnityEngine.Random.Range(0, innerCount)];
        }
        else
        {
            btnEfxAudio.clip = matchingClips[0];
        }

        if (playDelayed)
        {
            btnEfxAudio.PlayDelayed(delay);
        }
        else
        {
            btnEfxAudio.Play();
        }
    }

    private void eventStart(CEvent e)
    {
        StartCoroutine(seqStart());
    }

    IEnumerator seqStart()
    {
        // isstarting drops repeat taps while the sequence runs, so a tap during the 0.3 s wait or
        // the TV exit animation ends here.
        if(isstarting) yield break;
        
        isstarting = true;        

        if (CrossPromotionController.Instance != null)
        {
            // While the cross-promotion panel is open or asleep, the start button does nothing,
            // and isstarting is cleared so a later tap works.
            if (CrossPromotionController.Instance.IsActive || CrossPromotionController.Instance.IsSleeping)
            {
                isstarting = false;
                yield break;
            }
            // The panel is hidden and the TV button sent out before the wait, so the wait below
            // covers that exit animation. Without a panel controller no exit is started, and the
            // loop only waits for whatever the holder is already playing.
            CrossPromotionController.Instance.Hide();
            TVButtonHolder.play("exit");
        }
        yield return new WaitForSeconds(0.3f);
        while (TVButtonHolder.isPlaying)                                 
        {                                         
            yield return null;                                     
        }

        CapeAnalytics.LogEvent("Game Started");
        Application.LoadLevel("Game");

        isstarting = false;
    }

    private void eventAnimals(CEvent e)
    {
        StartCoroutine(seqStartAnimals());
    }

    IEnumerator seqStartAnimals()
    {
        // A second tap on animalsAll while the sequence runs would otherwise load the level twice.
        if(isstartinganimals) yield break;

        isstartinganimals = true;

        if (CrossPromotionController.Instance != null)
        {
            if (CrossPromotionController.Instance.IsActive || CrossPromotionController.Instance.IsSleeping)
            {
                isstartinganimals = false;
                yield break;
            }
        }

        // Unlike seqStart, the 0.3 s wait comes before the panel is hidden and the TV exit starts.
        // The loop then waits for that exit to finish before "animals" loads.
        yield return new WaitForSeconds(0.3f);
        CrossPromotionController.Instance.Hide();
        TVButtonHolder.play("exit");
        
        while (TVButtonHolder.isPlaying)                                 
        {                                         
            yield return null;                                     
        }
        
        CapeAnalytics.LogEvent("Animals Scene Started");
        Application.LoadLevel("animals");

        isstartinganimals = false;
    }

    private void eventSun(CEvent e)
    {
        // Every scenery handler below ignores taps while the panel is active or sleeping, restarts
        // its own clip from frame 1 and plays a sound whose name contains the given text.
        // pitchShift is on for the banner, flower and sky sounds, and eventMoon plays no sound.
        if (CrossPromotionController.Instance.IsActive || CrossPromotionController.Instance.IsSleeping) return;

        this.btnSun.gotoAndPlay(1);

        SearchForSound("sun", false, 0, false, false);
    }

    private void eventMoon(CEvent e)
    {
        if (CrossPromotionController.Instance.IsActive || CrossPromotionController.Instance.IsSleeping) return;

        this.btnMoon.gotoAndPlay(1);
    }

    private void eventFaneDims(CEvent e)
    {
        if (CrossPromotionController.Instance.IsActive || CrossPromotionController.Instance.IsSleeping) return;

        this.btnFaneDims.gotoAndPlay(1);

        SearchForSound("banner", false, 0, false, true);
    }

    private void eventFaneDims2(CEvent e)
    {
        if (CrossPromotionController.Instance.IsActive || CrossPromotionController.Instance.IsSleeping) return;

        this.btnFaneDims2.gotoAndPlay(1);

        SearchForSound("banner", false, 0, false, true);
    }

    private void eventVogn(CEvent e)
    {
        if (CrossPromotionController.Instance.IsActive || CrossPromotionController.Instance.IsSleeping) return;

        this.btnVogn.gotoAndPlay(1);

        SearchForSound("vogn", false, 0, false, false);
    }

    private void eventFlower1(CEvent e)
    {
        if (CrossPromotionController.Instance.IsActive || CrossPromotionController.Instance.IsSleeping) return;

        this.btnFlower1.gotoAndPlay(1);

        SearchForSound("flower", false, 0, false, true);
    }

    private void eventFlower2(CEvent e)
    {
        if (CrossPromotionController.Instance.IsActive || CrossPromotionController.Instance.IsSleeping) return;

        this.btnFlower2.gotoAndPlay(1);

        SearchForSound("flower", false, 0, false, true);
    }

    private void eventFlower3(CEvent e)
    {
        if (CrossPromotionController.Instance.IsActive || CrossPromotionController.Instance.IsSleeping) return;

        this.btnFlower3.gotoAndPlay(1);

        SearchForSound("flower", false, 0, false, true);
    }

    private void eventCloud2(CEvent e)
    {
        if (CrossPromotionController.Instance.IsActive || CrossPromotionController.Instance.IsSleeping) return;

        this.btnCloud2.gotoAndPlay(1);

        SearchForSound("sky", false, 0, false, true);
    }

    /// <summary>
    /// Runs once for each showing of the intro, from Start or from playOutro, and logs "MainMenu
    /// started" each time.
    /// </summary>
    private void initIntroButtons()
    {
        CapeAnalytics.LogEvent("MainMenu started");

        // The tent and both hint glows are overlays with mouseEnabled false, so they take no taps.
        // The glows are held on "glow_stop" until helpers.startHintGlow drives them.
        MovieClip mc_tent = introScreen.getChildByName("mc_tent") as MovieClip;
        mc_tent.gotoAndStop(1);
        mc_tent.mouseEnabled = false;

        MovieClip mc_hintglow = introScreen.getChildByName("mc_hintglow") as MovieClip;
        mc_hintglow.gotoAndStop(1);
        mc_hintglow.mouseEnabled = false;
        mcHintGlow = introScreen.getChildByName("mc_hintglow") as MovieClip;
        mcHintGlow.setFrameLabel("glow_stop");
        mcHintGlow.stop();

        MovieClip mc_hintglow_animals = introScreen.getChildByName("mc_hintglow_animals") as MovieClip;
        mc_hintglow_animals.gotoAndStop(1);
        mc_hintglow_animals.mouseEnabled = false;
        mcHintGlowAnimals = introScreen.getChildByName("mc_hintglow_animals") as MovieClip;
        mcHintGlowAnimals.setFrameLabel("glow_stop");
        mcHintGlowAnimals.stop();

        btnSun = helpers.addBtnEvent(introScreen, 1, "mc_sol_ny", MouseEvent.MOUSE_DOWN, eventSun, true, true);
        btnFaneDims = helpers.addBtnEvent(introScreen, 1, "mc_fanedims", MouseEvent.MOUSE_DOWN, eventFaneDims, true, true);
        btnVogn = helpers.addBtnEvent(introScreen, 1, "mc_vogn", MouseEvent.MOUSE_DOWN, eventVogn, true, true);
        btnFlower1 = helpers.addBtnEvent(introScreen, 1, "mc_flower_yellow", MouseEvent.MOUSE_DOWN, eventFlower1, true, true);
        btnFlower2 = helpers.addBtnEvent(introScreen, 1, "mc_flower_blue", MouseEvent.MOUSE_DOWN, eventFlower2, true, true);
        btnFlower3 = helpers.addBtnEvent(introScreen, 1, "mc_flower_pink", MouseEvent.MOUSE_DOWN, eventFlower3, true, true);
        btnCloud2 = helpers.addBtnEvent(introScreen, 1, "mc_cloud_02", MouseEvent.MOUSE_DOWN, eventCloud2, true, true);
        btnStart = helpers.addBtnEvent(introScreen, 1, "Billetluge", MouseEvent.MOUSE_DOWN, eventStart, false, false);
        btnStart = helpers.addBtnEvent(introScreen, 1, "animalsAll", MouseEvent.MOUSE_DOWN, eventAnimals, false, false);

        // The TV button takes taps through its Touchable component, not through
        // helpers.addBtnEvent like the Flash buttons.
        Touchable tt = TVButton.GetComponent<Touchable>();
        tt.OnTouchDown += OnVideoButtonPressed;
        
        contentHolder.addChild(introScreen);

        introScreen.play();

        helpers.startHintGlow(mcHintGlow, mcHintGlowAnimals);
    }

    private void OnVideoButtonPressed(Touchable t)
    {
        StartCoroutine(TVenterSeq());
    }

    IEnumerator TVenterSeq()
    {
        // isstartingcinema blocks repeat taps on the TV while its touch animation and scene load
        // run.
        if(isstartingcinema) yield break;
        isstartingcinema = true;

        // The touch animation plays to its end before the holder exits. The panel is checked only
        // after that, so the holder's exit has already started when the check stops the sequence.
        TVButton.play("touch");                       

        while (TVButton.isPlaying)                                 
        {                                         
            yield return null;                                     
        }

        TVButtonHolder.play("exit");

        if (CrossPromotionController.Instance != null)
        {
            // If the panel is open or asleep the sequence stops here and clears isstartingcinema, so
            // a later TV tap works.
            if (CrossPromotionController.Instance.IsActive || CrossPromotionController.Instance.IsSleeping)
            {
                isstartingcinema = false;
                yield break;
            }
            CrossPromotionController.Instance.Hide();
        }
        // A fixed 0.4 s wait, rather than the isPlaying loop the other launches use, separates the
        // holder's exit from loading CinemaScene.
        yield return new WaitForSeconds(0.4f);
        Application.LoadLevel("CinemaScene");
        isstartingcinema = false;
    }

    /// <summary>
    /// Wires the outro's own scenery clips to the same handlers and fields as the intro, and the
    /// moon is wired only here.
    /// </summary>
    private void initOutroButtons()
    {
        btnMoon = helpers.addBtnEvent(outroScreen, 1, "mc_moon", MouseEvent.MOUSE_DOWN, eventMoon, true, true);

        btnFaneDims = helpers.addBtnEvent(outroScreen, 1, "mc_fanedims_naat", MouseEvent.MOUSE_DOWN, eventFaneDims, true, true);
        btnVogn = helpers.addBtnEvent(outroScreen, 1, "mc_vogn_01_nat", MouseEvent.MOUSE_DOWN, eventVogn, true, true);
        btnFlower1 = helpers.addBtnEvent(outroScreen, 1, "mc_flower_yellow_nat", MouseEvent.MOUSE_DOWN, eventFlower1, true, true);
        btnFlower2 = helpers.addBtnEvent(outroScreen, 1, "mc_flower_blue_nat", MouseEvent.MOUSE_DOWN, eventFlower2, true, true);
        btnFlower3 = helpers.addBtnEvent(outroScreen, 1, "mc_flower_pink_nat", MouseEvent.MOUSE_DOWN, eventFlower3, true, true);
        // mc_cloud_02 and mc_sol_ny get no tap handler on the outro and only go through
        // helpers.getChild.
        helpers.getChild("mc_cloud_02", outroScreen, 198, true);

        helpers.getChild("mc_sol_ny", outroScreen, 181, true);
    }

    /// <summary>
    /// Started by name in Start. Once the outro clip finishes, it is stopped along with its
    /// children, the content holder is cleared and the intro is built in its place. gameOver is
    /// cleared so the next menu load goes straight to the intro.
    /// </summary>
    IEnumerator playOutro()
    {
        outroScreen.play();
        while (outroScreen.isPlaying)
        {
            yield return null;
        }

        outroScreen.stopAll();
        contentHolder.removeAllChildren();

        initIntroButtons();
        Helpers.gameOver = false;

        musicPlayerScript.musicAorb = true;
        CrossPromotionController.Instance.Show();

        StartCoroutine(DoVideoButtonEnter());
    }

    /// <summary>
    /// Waits 0.9 s, then plays the holder's enter animation with idle queued after it.
    /// </summary>
    private IEnumerator DoVideoButtonEnter()
    {
        yield return new WaitForSeconds (0.9f);

        TVButtonHolder.play("enter");

        TVButtonHolder.playQueued("idle");
    }

    /// <summary>
    /// When the panel opens, the TV button exits. When it closes, idle is queued and enter is
    /// played, which brings the button back.
    /// </summary>
    private void HandleOnCrossPromoActivated(bool activated)
    {
        if (activated)
        {
            TVButtonHolder.play("exit");
        }
        else
        {
            TVButtonHolder.playQueued("idle");
            TVButtonHolder.play("enter");
        }
    }
    
    /// <summary>
    /// Forwards the app pause to CapeAnalytics.
    /// </summary>
    void OnApplicationPause()
    {
        CapeAnalytics.OnAppPause();
    }
}
