using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.events;
using pumpkin.swf;
using pumpkin.tweener;

public class MainGame : MonoBehaviour
{

    /// <summary>
    /// Clip pool that SearchForSound searches by name substring. Array order matters, because a
    /// call without randomize always plays the first clip whose name contains the search text.
    /// </summary>
    public AudioClip[] soundEfx;
    /// <summary>
    /// Main effect source. SearchForSound uses it whenever it is idle, so it takes most sounds;
    /// sfxAudioTwo takes overflow and sfxAudioThree only takes useExtraAudio calls made while this
    /// one is busy.
    /// </summary>
    private AudioSource sfxAudio;
    private AudioSource sfxAudioTwo;
    private AudioSource sfxAudioThree;
    /// <summary>
    /// Fade progress for sfxAudio from 0 to 1. While it is below 1, Update adds deltaTime and sets
    /// volume to Lerp(1, 0, fade), so a value of 0.5 reaches 0.75 after 0.25 s and gives volume
    /// 0.25. SearchForSound resets it to 1, which stops the fade.
    /// </summary>
    private float audioFade= 1f;
    private float audioTwoFade= 1f;
    private float audioThreeFade= 1f;

	/// <summary>
	/// Played through clickAudio with a random pitch between 0.85 and 1.2 on many act taps, so
	/// repeated taps do not sound identical.
	/// </summary>
	public AudioClip clickEfx;
	private AudioSource clickAudio;

    /// <summary>
    /// When true, Start leaves gameState at its default Idle, the split init runs straight through
    /// without waiting for guests, and its last step jumps to ActorSlideActive.
    /// </summary>
    private bool DEBUG_SKIPTICKETBOOTH = false;
    

    /// <summary>
    /// States read by Update. The main path is TicketBooth, TicketWaitCoins, TicketTakeCoins,
    /// TicketCoinsTaken, TicketWaitTakeTicket, TicketTakeTicket, TicketHandTicket and TicketHanded,
    /// repeated once per guest. After the third guest it runs ActorSlideActive, ActorSelection,
    /// ActorEntering, ActorWaiting and ActorActing, then returns to ActorSlideActive, or after the
    /// third act goes to PerfomanceEnd.
    /// </summary>
    private enum eGameState
    {
        Idle = 0,
        TicketBooth,
        TicketWaitCoins,
        TicketTakeCoins,
        TicketCoinsTaken,
        TicketWaitTakeTicket,
        TicketTakeTicket,
        TicketHandTicket,
        TicketHanded,
        Presentation, 
        ActorSlideActive,
        ActorSelection,
		StartActorsPeek,
		ActorsPeeking,
		ActorEntering,
		ActorWaiting,
 		ActorActing,
		
        PerfomanceEnd,
        ArenaExitArena
    }

    /// <summary>
    /// Sealion act states for mc_act_solove_01. There are two idle poses (A, B), a trick from each,
    /// and the moves between them; eventSealionA/B start a move and performAct waits for its label
    /// to finish and settles back into an idle state.
    /// </summary>
    private enum eSealionState
    {
        IdleA = 0,
        TrickA,
        IdleB,
        TrickB,
        AtoB,
        BtoA,
    }
	

    /// <summary>
    /// Root display container taken from Helpers. Start and the ActorSlideActive state clear it
    /// before adding the level clips, so only the current level is drawn.
    /// </summary>
    private DisplayObjectContainer contentHolder;
    private Helpers helpers;

    // movieclips in movieclip
    private MovieClip mcArenaLevel;
    /// <summary>
    /// Holds the booth animation and the guests; its frame scripts trigger the booth sounds, and
    /// frames 76 and 160 carry the coin pile and ticket buttons.
    /// </summary>
    private MovieClip mcTicketLevel;
    private MovieClip mcAudienceLevel;
    private MovieClip mcArenaAudience;
    
    /// <summary>
    /// Glow hints on the coins and the ticket, started and stopped through helpers as each booth
    /// step becomes available.
    /// </summary>
    private MovieClip mcHintGlowCoins;
    private MovieClip mcHintGlowTicket;
    private MovieClip mcHintGlowPeek;

    // Guests
    private string[] asGuestNames = new string[] { "mc_guest_01_ticket", "mc_guest_02_ticket", "mc_guest_03_ticket", "mc_guest_04_ticket" };
    /// <summary>
    /// The three guests chosen by randomizeGuestsTicket, in the order they visit the booth;
    /// iCurrentGuestIdx walks through them.
    /// </summary>
    private MovieClip[] aMcRandomGuests;
    private MovieClip mcCurrentGuest;
    /// <summary>
    /// Index of the guest at the booth. playGuestEnter increments it, and reaching 3 moves the game
    /// to the arena.
    /// </summary>
    private int iCurrentGuestIdx;

    // Ticket booth
    private MovieClip btnCoinPile;
    private MovieClip btnTicket;
    private MovieClip mcTicketSlot;
    private MovieClip btnVogn;
    private MovieClip btnCloud1;
    private MovieClip btnCloud2;
    private MovieClip btnFaneDims;

    // Selct Actor Slide
    private MovieClip mcSelectActorSlide;
    private MovieClip btnElephant;
    private MovieClip btnLineDancer;
    private MovieClip btnHorse;
    private MovieClip btnClown;
    private MovieClip btnTiger;
    private MovieClip btnSeaLion;

    // Peeking
    private bool togglePeekOk = true;
    private MovieClip mcCurrentActor;
    private MovieClip mcCurrentPeekLabel;
    private MovieClip mcIndgang;
    /// <summary>
    /// Index of the chosen performer, set by ActorButtonPressed: 0 elefant, 1 linedanser, 2 klovn,
    /// 3 tiger, 4 solove, 5 hest. It indexes lsPeekingActors and asEnterNames, and mc_enteractors
    /// is shown at frame index + 1.
    /// </summary>
    private int iCurrentPeekIdx;
    private bool bNextPeek;
    /// <summary>
    /// Seven labels, of which InitActorTable reads only the first six, pairing each with the actor
    /// at the same index.
    /// </summary>
    private string[] asPeekLabels = new string[] { "peek_elefant", "peek_linedanser", "peek_klovn", "peek_tiger", "peek_solove", "peek_hest", "peek_done" };

    // Actors entering
    private MovieClip mcEnterActor;
    /// <summary>
    /// Entry clip names in the same index order as asActorNames, so one index selects the actor,
    /// its entry clip and its mc_enteractors frame.
    /// </summary>
    private string[] asEnterNames = new string[] { "mc_enter_elefant", "mc_enter_linedanser", "mc_enter_klovn", "mc_enter_tiger", "mc_enter_solove", "mc_enter_hest" };

    // Acts
    private MovieClip[] btnsAct;
    private MovieClip mcCurrentAct;
    /// <summary>
    /// Set by eventWaitingActStart when a waiting act is tapped. performAct polls it and clears it
    /// between stages, so each tap advances the act by one stage.
    /// </summary>
    private bool doneWaitingAct;
    /// <summary>
    /// Set by eventAlternativeEnd; performAct checks it to play the act's act_event ending instead
    /// of act_end.
    /// </summary>
    private bool alternativeEndAct;
    /// <summary>
    /// 0 when the current act has no mc_version child, otherwise 1 or 2 for the version label
    /// shown. Tap handlers flip it between 1 and 2, and performAct resets it to 1 after each act.
    /// </summary>
    private int currentActVersion;
    private MovieClip btnToggleActVersion;
    /// <summary>
    /// Counts finished acts. Its value 3 triggers the end clip in applause and the move to
    /// performanceEnd in Update, which resets it to 0.
    /// </summary>
    private int performedActs = 0;
    /// <summary>
    /// Names of the peeking actor clips inside mcIndgang. Performer type is later read from these
    /// names by substring, e.g. "klovn" or "hest".
    /// </summary>
    private string[] asActorNames = new string[] { "mc_hoved_elefant", "mc_linedanser", "mc_klovn", "mc_hoved_tiger", "mc_solove", "mc_hest"};
    /// <summary>
    /// For each entry in asActorNames, the mcIndgang frame passed to helpers.getChild when
    /// InitActorTable looks that actor up.
    /// </summary>
    private int[] aiActorFrames = new int[] { 22, 43, 64, 85, 106, 127 };

    // Audience
    private MovieClip mcArenaCrowd;
    private MovieClip btnTaeppe1;

    // Random peek
    private MovieClip btnPeekingActor;
    /// <summary>
    /// Per-performer data built by InitActorTable: the peeking clip, its peek label, and the entry
    /// clip name and mc_enteractors frame.
    /// </summary>
    public struct ActorInfo
    {
        public MovieClip mcActor;
        public string sPeekLabel;
        public string sActorEnterMc;
        public int iActorEnterFrame;
    }
    /// <summary>
    /// Filled once in asActorNames order, so the index from ActorButtonPressed picks the matching
    /// performer.
    /// </summary>
    private List<ActorInfo> lsPeekingActors;

    // Steep
    private bool elephantSteep;

    // Swing
    private bool timeElephantAct3;
    /// <summary>
    /// Swing angle in degrees applied as the act's rotation. PerformElephantAct3 starts it at 15,
    /// and taps in eventElephantSwing push it away from zero.
    /// </summary>
    private float currentAngleElephantAct3;
    private float angleGoalElephantAct3;
    private float angleGoalMetElephantAct3;

    // linedanser
    private Vector2 currentPos;

    // Sealion
    private bool sealionAction;
    /// <summary>
    /// Current sealion pose or move. It is read and written by eventSealionA/B and the sealion loop
    /// in performAct.
    /// </summary>
    private eSealionState sealionState;
    /// <summary>
    /// True while a sealion move or stage plays. eventSealionA/B return at once while it is set,
    /// and eventWaitingActStart does too when a CrossPromotionController instance exists.
    /// </summary>
    private bool sealionPressLock;

    // Version of pose
    private int actorPoseVer;

    // Audience
    public struct AudienceInfo
    {
        public string sName;
        public bool enabled;
    }
    /// <summary>
    /// One entry per guest, named with "applause" in place of "ticket"; enabled marks the three
    /// chosen guests. The applause, anticipation and end crowds use it to show chosen guests and
    /// hide their dummies.
    /// </summary>
    private AudienceInfo[] aAudience;
    /// <summary>
    /// True from the start of applause until it finishes. performAct waits on it, and Update will
    /// not start performanceEnd while it is set.
    /// </summary>
    private bool applausing;

    // tmp Mcs
    private MovieClip mcTmp;
    /// <summary>
    /// Scratch string, like the mcTmp clip above it, reused by many methods. performanceEnd depends
    /// on mcTmp still holding mc_acts_end, which applause stores after the third act.
    /// </summary>
    private string sTmp;

    // Misc
    private Vector2 moveObjectOffset;
    /// <summary>
    /// Read once per frame by Update; written by Update itself, the tap handlers and the
    /// coroutines.
    /// </summary>
    private eGameState gameState;
    /// <summary>
    /// Handshake with splitInitMainMovieclips: Update sets it each time it handles TicketBooth, and
    /// the coroutine clears it as it starts each chunk.
    /// </summary>
    private bool nextSplitInit;

    // Perfomance end stuffs
    private GameObject goConfettiShower;
    private ConfettiShower confettiShower;
    private MovieClip confettiShowerHolder;
    private bool confettiCreated;
    private float confettiStartTime;
    /// <summary>
    /// Seconds of real time after createdConfettiShower before Update stops the shower; set during
    /// split init.
    /// </summary>
    private float CONFETTI_DURATION;

    /// <summary>
    /// Multiplier used only when ActorSelectionSlideIn starts. Update recomputes the slide position
    /// every frame, so the value it gives lasts only until the next Update.
    /// </summary>
    public float scalxxx = 1f;

    /// <summary>
    /// Adds four AudioSources to this GameObject before Start. Only clickAudio gets a fixed clip;
    /// the other three get theirs from SearchForSound each time a sound plays.
    /// </summary>
    void Awake()
    {


		clickAudio = gameObject.AddComponent<AudioSource>();
		clickAudio.clip = clickEfx;
		clickAudio.volume = 1f;
		clickAudio.loop = false;

        sfxAudio = gameObject.AddComponent<AudioSource>();
        sfxAudio.clip = null;
        sfxAudio.volume = 1f;
        sfxAudio.loop = false;

        sfxAudioTwo = gameObject.AddComponent<AudioSource>();
        sfxAudioTwo.clip = null;
        sfxAudioTwo.volume = 1f;
        sfxAudioTwo.loop = false;

        sfxAudioThree = gameObject.AddComponent<AudioSource>();
        sfxAudioThree.clip = null;
        sfxAudioThree.volume = 1f;
        sfxAudioThree.loop = false;
    }

	void Start ()
	{
        // Asks Unity to aim for 60 frames per second, which also sets the per-frame speed of the
        // walk and swing code that does not scale by deltaTime.
        Application.targetFrameRate = 60;

        // Without the overlay camera instance Start returns before building anything, so gameState
        // stays Idle and Update does nothing more than run its fades.
        if (MovieClipOverlayCameraBehaviour.instance == null)
        {
            Debug.Log ("OverLayCam.Instance == null!");
			return;
		}

        // contentHolder and helpers both come from the Helpers singleton; every later step adds to
        // or queries through them.
        contentHolder = Helpers.Instance.contentHolder;
        helpers = Helpers.Instance;
        mcTmp = new MovieClip();

        // Clears the container so that only the ticket level is drawn while the booth runs.
        contentHolder.removeAllChildren();

        // Init logical variables to use
        currentPos = new Vector2();

        // Add main movieclip to dispplay list
        mcTicketLevel = new MovieClip("flas/ticket_level_update.swf:ticket_level");
        // The level is stopped and non-looping; playNextGuest, takeCoins and handTicket drive its
        // playhead explicitly from frame to frame.
        contentHolder.addChild(mcTicketLevel);
		mcTicketLevel.looping = false;
		mcTicketLevel.stopAll();

		// Frame scripts play booth sounds as the level passes these frames; frames 53 and 100 both
		// play the coin drop sound.
		mcTicketLevel.addFrameScript (5, walkToBooth);
		mcTicketLevel.addFrameScript (53, coinDrop);
		mcTicketLevel.addFrameScript (100, coinDrop);
		mcTicketLevel.addFrameScript (138, cashTicket);
		mcTicketLevel.addFrameScript (162, takeTicket);
		mcTicketLevel.addFrameScript (171, giveTicket);


        // Ticket Booth
        //

        // Add btn to 
        mcTmp = (mcTicketLevel.getChildByName("mc_bg_ticket_level") as MovieClip);
        // Children are looked up with the background held at frame 1, the frame passed to each
        // addBtnEvent call below.
        mcTmp.setFrame(1);

        // Decorative tap targets; their handlers replay the clip and play a sound but never change
        // gameState.
        btnCloud1 = helpers.addBtnEvent(mcTmp, 1, "mc_cloud_ticket1", MouseEvent.MOUSE_DOWN, eventCloud1, false);
        btnCloud2 = helpers.addBtnEvent(mcTmp, 1, "mc_cloud_ticket2", MouseEvent.MOUSE_DOWN, eventCloud2, false);
        btnVogn = helpers.addBtnEvent(mcTmp, 1, "mc_vogn_ticket_03", MouseEvent.MOUSE_DOWN, eventVogn, false);
		btnFaneDims = helpers.addBtnEvent(mcTicketLevel, 1, "mc_fanedims_03", MouseEvent.MOUSE_DOWN, eventFaneDims, false);

		// The ticket overlay takes no mouse events, so taps go to the clips under it.
		mcTmp = mcTicketLevel.getChildByName("mc_ticket_ol") as MovieClip;
		mcTmp.mouseEnabled = false;

        // hint til mønter
        mcHintGlowCoins = (mcTicketLevel.getChildByName("mc_hintglow_01") as MovieClip);
        // Each hint starts at its glow_stop label and stopped; helpers.startHintGlow and
        // stopHintGlow turn them on and off later.
        mcHintGlowCoins.mouseEnabled = false;
        mcHintGlowCoins.setFrameLabel("glow_stop");
        mcHintGlowCoins.stop();

        // hint til billet
        mcHintGlowTicket = (mcTicketLevel.getChildByName("mc_hintglow_03") as MovieClip);
        mcHintGlowTicket.mouseEnabled = false;
        mcHintGlowTicket.setFrameLabel("glow_stop");
        mcHintGlowTicket.stop();

		// hint til mere?
		mcTmp = (mcTicketLevel.getChildByName("mc_hintglow_02") as MovieClip);
		mcTmp.mouseEnabled = false;
		mcTmp.setFrameLabel("glow_stop");
		mcTmp.stop();


        // Find 3 af 4 random guests og gem i random array egnet til booth og i applause vector
        iCurrentGuestIdx = 0;
        mcCurrentGuest = new MovieClip();
        randomizeGuestsTicket();

		// The coin pile sits on ticket level frame 76, where playNextGuest stops the level to wait
		// for the first tap.
		btnCoinPile = helpers.addBtnEvent(mcTicketLevel, 76, "mc_coin_pile", MouseEvent.MOUSE_DOWN, eventCoins, false, false);
        btnCoinPile.looping = false;
        btnCoinPile.stop();
        // The ticket button sits on frame 160, the frame takeCoins jumps to once the coins are
        // taken.
        btnTicket = helpers.addBtnEvent(mcTicketLevel, 160, "mc_ticket", MouseEvent.MOUSE_DOWN, eventTicket, false, false);
        btnTicket.mouseEnabled = true;

        // Random.Range with ints excludes the upper bound, so the tap countdown for
        // eventElephantSteep starts between 1 and 5.
        actorPoseVer = Random.Range(1, 6);

        sTmp = string.Empty;

        // Starts the rest of the setup, which runs across later frames while the booth plays. It
        // is started by name, like the other ticket coroutines.
        StartCoroutine("splitInitMainMovieclips");

        // With the debug flag set, gameState stays Idle here and the split init sets
        // ActorSlideActive itself.
        if (DEBUG_SKIPTICKETBOOTH == false)
            gameState = eGameState.TicketBooth;
    }

    /// <summary>
    /// Builds the arena, both audience clips and the actor table in three chunks so the work is
    /// spread out while the booth runs. Start runs it to the first wait; Update then sets
    /// nextSplitInit each time it handles TicketBooth. Trace: guest 1 releases the arena and select
    /// slide, guest 2 the entrance and arena audience, guest 3 the audience screen, actor table and
    /// confetti holder, all before the arena is shown after guest 3.
    /// </summary>
    private IEnumerator splitInitMainMovieclips()
    {
        if (DEBUG_SKIPTICKETBOOTH == false)
        {
            while (nextSplitInit == false)
                yield return null;
        }

        // Consumed here so the next wait blocks until Update raises the flag again for the next
        // guest.
        nextSplitInit = false;
        print(" SplitInit Arena");

        // Arena
        //
        mcArenaLevel = new MovieClip("flas/arena_level_new_update.swf:arena_level");
        // The arena waits at its "peek" label, where the entrance and the select slide show.
        mcArenaLevel.setFrameLabel("peek");
        mcArenaLevel.stop();
		mcArenaLevel.looping = false;
		

        // Slide buttons
        mcTmp = mcArenaLevel.getChildByName("mcSelectActorSlide") as MovieClip;
        // Briefly points at the inner selectGui clip so the six buttons can be attached there; it
        // is set back to the outer slide before the next yield, so Update never moves the inner
        // clip.
        mcSelectActorSlide = mcTmp.getChildByName("selectGui") as MovieClip;

        // Buttons
        btnElephant = helpers.addBtnEvent(mcSelectActorSlide, 1, "mc_btn_elefant_ACT_01", MouseEvent.MOUSE_DOWN, eventActorElephant, true, true);
        // The handler of each button passes a fixed index into lsPeekingActors: elefant 0,
        // linedanser 1, hest 5, klovn 2, tiger 3, solove 4.
        btnLineDancer = helpers.addBtnEvent(mcSelectActorSlide, 1, "mc_btn_LineDanser_ACT_02", MouseEvent.MOUSE_DOWN, eventActorLineDancer, true, true);
        btnHorse = helpers.addBtnEvent(mcSelectActorSlide, 1, "mc_btn_Hest_ACT_03", MouseEvent.MOUSE_DOWN, eventActorHorse, true, true);
        btnClown = helpers.addBtnEvent(mcSelectActorSlide, 1, "mc_btn_Klovn_ACT_04", MouseEvent.MOUSE_DOWN, eventActorClown, true, true);
        btnTiger = helpers.addBtnEvent(mcSelectActorSlide, 1, "mc_btn_Tiger_ACT_05", MouseEvent.MOUSE_DOWN, eventActorTiger, true, true);
        btnSeaLion = helpers.addBtnEvent(mcSelectActorSlide, 1, "mc_btn_SeaLion_ACT_06", MouseEvent.MOUSE_DOWN, eventActorSeaLion, true, true);

        // From here on the outer slide is what Update positions and what ActorSelectionSlideIn and
        // StartActorEntering animate.
        mcSelectActorSlide = mcTmp;
        mcSelectActorSlide.looping = false;

        if (DEBUG_SKIPTICKETBOOTH == false)
        {
            while (nextSplitInit == false)
                yield return null;
        }

        nextSplitInit = false;
        print(" SplitInit Indgang");

        // Peeking

        mcIndgang = mcArenaLevel.getChildByName("indgang_mc") as MovieClip;
        // The entrance clip is held at frame 1; syncMovieClip later moves the arena between its
        // "enter_arena" and "peek" labels around each act.
        mcIndgang.gotoAndStop(1);
        mcIndgang.looping = false;

        print(" SplitInit Arenaaudience");

        // Audience - Arena
        //
        mcArenaAudience = new MovieClip("flas/arena_level_audience_only.swf:arena_level_audience_only");
        // Also waits at "peek", the label applause sets it back to after each act.
        mcArenaAudience.setFrameLabel("peek");
        mcArenaAudience.stop();
        // The crowd takes no mouse events; randomizeGuestsArena sets which of its guests show.
        mcArenaCrowd = mcArenaAudience.getChildByName("mc_arena_crowd") as MovieClip;
        mcArenaCrowd.mouseEnabled = false;

        if (DEBUG_SKIPTICKETBOOTH == false)
        {
            while (nextSplitInit == false)
                yield return null;
        }
        nextSplitInit = false;

        print(" SplitInit Audience");

        // Audience
        //
        mcAudienceLevel = new MovieClip("flas/audience_screen2.swf:audience_screen");
        // The applause screen starts stopped; applause sets its label and crossfades it in after
        // each act.
        mcAudienceLevel.stop();

        print(" SplitInit Removing mouseevents");

        // disable mouse
        mcTmp = mcIndgang.getChildByName("mc_ol") as MovieClip;
        // Overlays on the entrance and the arena take no mouse events, so taps reach the actor and
        // act clips below.
        mcTmp.mouseEnabled = false;

        mcTmp = mcArenaLevel.getChildByName("mc_arena_overlay") as MovieClip;
        mcTmp.mouseEnabled = false;

        // Needs mcArenaCrowd from this chunk and aAudience from Start.
        randomizeGuestsArena();

        print(" SplitInit Actors");

        // Actors
        lsPeekingActors = new List<ActorInfo>();
        // Placeholder clips keep mcEnterActor and mcCurrentActor non-null until a performer is
        // chosen.
        iCurrentPeekIdx = 0;
        mcEnterActor = new MovieClip();
        mcCurrentActor = new MovieClip();
        // Exactly three act buttons per performer, filled by initActButtons.
        btnsAct = new MovieClip[3];

        CONFETTI_DURATION = 4.835f;


        // The confetti holder is looked up on arena frame 63; createdConfettiShower adds the
        // shower clip to it.
        confettiShowerHolder = helpers.getChild("mc_confetti", mcArenaLevel, 63, true);
        confettiShowerHolder.mouseEnabled = false;
        


        // Needs mcIndgang and lsPeekingActors, both set earlier in this coroutine.
        InitActorTable();

        // Use this to speed up debug
        if (DEBUG_SKIPTICKETBOOTH == true)
            gameState = eGameState.ActorSlideActive;
    }

    void Update()
	{
        if (mcSelectActorSlide != null)
        {
            // Keeps the slide pinned against the content offset: offset 100 with scale 2 puts it
            // at x = -50. It runs every frame once the slide exists, including during its in and
            // out animations.
            selectActorSlideX = -1.0f * Helpers.Instance.contentOffSet / Helpers.Instance.scale;
            mcSelectActorSlide.x = selectActorSlideX;

        }
        switch (gameState)
        {
            case eGameState.Idle:
                break;

            // Handled once per guest: it starts that guest, releases the next split init chunk,
            // and parks in Idle so the coroutine is not started twice.
            case eGameState.TicketBooth:
                print("Upd: TicketBooth");

                // Started by name so TicketHanded can stop its endless idle loop with
                // StopCoroutine.
                StartCoroutine("playNextGuest");
                nextSplitInit = true;
                gameState = eGameState.Idle;
                break;

            case eGameState.TicketWaitCoins:
                break;

            case eGameState.TicketTakeCoins:
                print("Upd: TicketTakeCoins");
                StartCoroutine("takeCoins");
                gameState = eGameState.Idle;
                break;

            case eGameState.TicketCoinsTaken:
                print("Upd: TicketCoinsTaken");
                // Wait that player clicks on ticket
                gameState = eGameState.TicketWaitTakeTicket;
                break;

            case eGameState.TicketWaitTakeTicket:
                break;

            // Moving to TicketHandTicket at once keeps later ticket taps from starting handTicket
            // again.
            case eGameState.TicketTakeTicket:
                StartCoroutine("handTicket");
                gameState = eGameState.TicketHandTicket;
                break;

            case eGameState.TicketHandTicket:
                break;

            // handTicket sets this before its animation ends, so the guest's walk-in overlaps the
            // end of the ticket animation.
            case eGameState.TicketHanded:
                print(" -- update: TicketHanded");
                // Do the hand play animation of the character
                StopCoroutine("playNextGuest");
                StartCoroutine("playGuestEnter");
                gameState = eGameState.Idle;
                break;

            case eGameState.Presentation:
                break;

            // Reached after the third guest and after each act except the third. It rebuilds the
            // display list with the arena audience below the arena level and slides the selection
            // menu in.
            case eGameState.ActorSlideActive:
                print("Gamestate: ActorSlideActive");

				musicPlayerScript.musicFadeUp = 0;
                // Only the arena audience and the arena level are drawn from here on; the ticket
                // level is removed.
                contentHolder.removeAllChildren();
                this.contentHolder.addChild(this.mcArenaAudience);
                this.contentHolder.addChild(this.mcArenaLevel);
				musicPlayerScript.musicAorb = false;
                StartCoroutine(ActorSelectionSlideIn());
                gameState = eGameState.ActorSelection;

                break;

            case eGameState.ActorSelection:

                break;
            // actorEntering also sets ActorWaiting when the clip stops; this check gives the same
            // result if the coroutine has not run yet this frame.
            case eGameState.ActorEntering:
                if (mcEnterActor.isPlaying)
                    break;

                gameState = eGameState.ActorWaiting;
                break;
            // After the third act the end starts only once applause has cleared applausing;
            // performedActs is reset to 0 so this case does not fire again.
            case eGameState.ActorWaiting:

                // Check if all acts are performed
                if (performedActs == 3 && !applausing)
                {
					musicPlayerScript.musicCord = true;
                    performedActs = 0;
                    StartCoroutine("performanceEnd");
                    gameState = eGameState.PerfomanceEnd;
                }
                break;
            case eGameState.ActorActing:

				// For the linedanser_01 act the clip halts on any frame strictly between 157 and
				// 197 or between 317 and 357. These are the windows that eventLineDancer1ToggleVer
				// jumps between, 160 frames apart.
				if (mcCurrentAct.name == "mc_act_linedanser_01") {
					// Tjek for loops
					if (mcCurrentAct.currentFrame > 157 && mcCurrentAct.currentFrame < 197) {
						// Stop
						mcCurrentAct.stop ();
					} else if (mcCurrentAct.currentFrame > 317 && mcCurrentAct.currentFrame < 357) {
						// Stop
						mcCurrentAct.stop ();
					}
				}
				break;
		}

        // If performanceEnd... start confettiShower
        if (confettiCreated == false && gameState == eGameState.PerfomanceEnd)
        {
            // The confetti is created on the first frame that gameState is PerfomanceEnd; the flag
            // stops a second shower.
            createdConfettiShower();
            confettiCreated = true;
        }
        else if (confettiCreated == true)
        {
            // Compared with realtimeSinceStartup, so the 4.835 s run is not affected by time
            // scale; stop is called again on every later frame.
            if (Time.realtimeSinceStartup >= (confettiStartTime + CONFETTI_DURATION))
                confettiShower.stop();
        }
        
		// Each source fades out over one second once its fade value is set below 1; SearchForSound
		// sets it back to 1 when it reuses the source.
		if (audioFade < 1)
		{
			audioFade += Time.deltaTime / 1.0f;
			sfxAudio.volume = Mathf.Lerp(1, 0, audioFade);
		}

		if (audioTwoFade < 1)
		{
			audioTwoFade += Time.deltaTime / 1.0f;
			sfxAudioTwo.volume = Mathf.Lerp(1, 0, audioTwoFade);
		}
		
		if (audioThreeFade < 1)
		{
			audioThreeFade += Time.deltaTime / 1.0f;
			sfxAudioThree.volume = Mathf.Lerp(1, 0, audioThreeFade);
		}

    }
	
	// ----- Ticket Events -----

	void walkToBooth (CEvent e) {
		// Frame script handlers bound in Start; each plays one booth sound, and only giveTicket
		// picks a random match.
		SearchForSound("ticket_walk_ticket", false, 0.0f, false, false); 
	}
	void coinDrop (CEvent e) {
		SearchForSound("ticket_coins_throw", false, 0.0f, false, false); 
	}
	void cashTicket (CEvent e) {
		SearchForSound("ticket_cash_ticket", false, 0.0f, false, false); 
	}
	void takeTicket (CEvent e) {
		SearchForSound("ticket_take_ticket", false, 0.0f, false, false); 
	}

	void giveTicket (CEvent e) {
		SearchForSound("ticket_give_ticket", false, 0.0f, true, false); 
	}
	
	// ---
	private void eventCloud1(CEvent e)
    {
        // Decorative taps are ignored while CrossPromotionController reports IsActive; otherwise
        // the clip restarts from frame 1 with its sound.
        if(CrossPromotionController.Instance.IsActive)
            return;
		btnCloud1.gotoAndPlay (1);
		SearchForSound ("sky", false, 0.0f, false, false);
    }

    private void eventCloud2(CEvent e)
    {
        if(CrossPromotionController.Instance.IsActive)
            return;
		btnCloud2.gotoAndPlay (1);
		SearchForSound ("sky", false, 0.0f, false, false);
    }

    private void eventVogn(CEvent e)
    {
        if(CrossPromotionController.Instance.IsActive)
            return;
		btnVogn.gotoAndPlay (1);
		SearchForSound ("vogn", false, 0.0f, false, false);
    }

    private void eventFaneDims(CEvent e)
    {
        if(CrossPromotionController.Instance.IsActive)
            return;
		btnFaneDims.gotoAndPlay (1);
		SearchForSound ("banner", false, 0.0f, false, false);
    }

    private void eventCoins(CEvent e)
    {
        print("eventCoins");

		if ((CrossPromotionController.Instance != null) && CrossPromotionController.Instance.IsActive)
            return;

        Tweener.addTween(btnCoinPile, Tweener.Hash("time", 0.2f, "scaleX", 1.3f, "scaleY", 1.3f, "x", (btnCoinPile.x - 25), "y", (btnCoinPile.y - 25), "transition", "easeInOutElastic"));
        SearchForSound("ticket_cash_ticket", true, 0.5f, false, false); 
        // Update turns TicketTakeCoins into a takeCoins run on the next frame.
        if (gameState == eGameState.TicketWaitCoins)
            gameState = eGameState.TicketTakeCoins;
    }

    private void eventTicket(CEvent e)
    {
        print("eventTicket");

		if ((CrossPromotionController.Instance != null) && CrossPromotionController.Instance.IsActive)
            return;

        // Taps before the coins are taken, or after the ticket is handed, change nothing.
        if (gameState == eGameState.TicketWaitTakeTicket)
            gameState = eGameState.TicketTakeTicket;
    }

	void eventWaitingActStart(CEvent e)
	{
		print("event WaitingActStart");

		// The press lock is checked only when a CrossPromotionController instance exists; then
		// either flag drops the tap.
		if ((CrossPromotionController.Instance != null) && (CrossPromotionController.Instance.IsActive || sealionPressLock))
            return;

        // Which act was tapped is read from the clip name, because one handler serves every
        // waiting act.
        MovieClip mcWho = e.currentTarget as MovieClip;
        print("event WaitingActStart  mcWho.name : " + mcWho.name);

        // Most waiting acts accept one tap: the listener is removed. solove_03 keeps it for its
        // three stages, and tiger_01 and hest_03 get it back after a delay for their second stage.
        if (mcWho.name.Contains("solove_03") == false && mcWho.name.Contains("tiger_01") == false && mcWho.name.Contains("hest_03") == false)
        {
            mcCurrentAct.removeAllEventListeners(MouseEvent.MOUSE_DOWN);
        }

        if (mcWho.name.Contains("tiger_01") == true || mcWho.name.Contains("hest_03") == true)
        {
            mcCurrentAct.removeAllEventListeners(MouseEvent.MOUSE_DOWN);
            // Re-adds the listener after about 0.94 s, so one burst of taps cannot skip both
            // stages of tiger_01 or hest_03.
            StartCoroutine("delayBtnReactivate");
        }

        // performAct polls this flag to move the act to its next stage.
        doneWaitingAct = true;

        // After its first tap the linedanser_01 act takes further taps as version toggles.
        if (mcWho.name.Contains("danser_01") == true)
            mcCurrentAct.addEventListener(MouseEvent.MOUSE_DOWN, eventLineDancer1ToggleVer);
	}

    private IEnumerator delayBtnReactivate()
    {
        // Waits one frame and then 0.94 s, after the tap that removed the listener has been
        // handled.
        yield return null;
        yield return new WaitForSeconds(0.94f);
        mcCurrentAct.addEventListener(MouseEvent.MOUSE_DOWN, eventWaitingActStart);
    }

	private void eventLineDancer1ToggleVer(CEvent e) {
		print("XXXXXXXXXXXXXXXXX    event eventLineDancer1ToggleVer!!!!!!!!!!  ");

        if (CrossPromotionController.Instance != null && CrossPromotionController.Instance.IsActive)
            return;

        // The two idle stretches are 160 frames apart. Frames 38 to 156 jump forward and frames
        // 198 to 316 jump back, so frame 100 goes to 260 and 260 back to 100. Frames in the last
        // 40 of each stretch do not jump, so an animation already heading out of the idle
        // finishes.
        int startFrame = 37;
        int endFrame = 197;
        int idleLength = endFrame - startFrame;

        if (mcCurrentAct.currentFrame > startFrame && mcCurrentAct.currentFrame < endFrame - 40)
        {
            mcCurrentAct.currentFrame += idleLength;
        }
        else if (mcCurrentAct.currentFrame > endFrame && mcCurrentAct.currentFrame < endFrame + idleLength - 40)
            mcCurrentAct.currentFrame -= idleLength;
	}


    void eventAlternativeEnd(CEvent e)
    {
        print("event Alternative end");
        if (CrossPromotionController.Instance != null && CrossPromotionController.Instance.IsActive)
            return;

        // Only the first tap counts: the listener is removed and performAct picks up the flag.
        mcCurrentAct.removeAllEventListeners(MouseEvent.MOUSE_DOWN);
        alternativeEndAct = true;
    }

    void eventToggleActVersion(CEvent e)
    {
        print("ToggleActVersion, currentV: " + currentActVersion);
        if (CrossPromotionController.Instance != null && CrossPromotionController.Instance.IsActive)
            return;

		// The click plays even when the act has no version to toggle.
		clickAudio.pitch = UnityEngine.Random.Range (0.85f, 1.2f);
		clickAudio.Play ();

        // 0 means the act has no mc_version child, so there is nothing to switch.
        if (currentActVersion == 0)
            return;

        // Flips between ver01 and ver02 and keeps currentActVersion in step with the shown label.
        MovieClip mcv = mcCurrentAct.getChildByName("mc_version") as MovieClip;
        if (currentActVersion == 1)
        {
            mcv.setFrameLabel("ver02");
            mcv.stop();
            currentActVersion = 2;
        }
        else
        {
            mcv.setFrameLabel("ver01");
            mcv.stop();
            currentActVersion = 1;
        }


    }

	void eventLineDanceBalance(CEvent e)
	{
		print ("LineDanceBalance");
		if (CrossPromotionController.Instance != null && CrossPromotionController.Instance.IsActive)
			return;

		// Acts only while version 1 shows: it switches to ver02, plays mc_ver_02 once, and
		// lineDanceBalance switches back when that clip stops.
		MovieClip mcVersion = mcCurrentAct.getChildByName ("mc_version") as MovieClip;

		if (currentActVersion == 1) {
			mcVersion.setFrameLabel ("ver02");
			mcVersion.stop ();
			currentActVersion = 2;


			// get the other and play it
            MovieClip mcVer02 = mcVersion.getChildByName("mc_ver_02") as MovieClip;
			mcVer02.gotoAndPlay (1);
			StartCoroutine (lineDanceBalance (mcVer02));
		}



	}

	private IEnumerator lineDanceBalance(MovieClip mc)
	{
        // Non-looping, so isPlaying turns false at the clip's last frame and the loop below ends.
        mc.looping = false;
		while (mc.isPlaying)
			yield return null;

        // mc_version is fetched again from mcCurrentAct when the clip ends, rather than reused
        // from the call that started it.
        MovieClip mcVersion = mcCurrentAct.getChildByName("mc_version") as MovieClip;
		mcVersion.setFrameLabel ("ver01");
		currentActVersion = 1;
	}

    void eventElephantSteep(CEvent e)
    {
        // The tapped clip's name picks the act-sheet frame and clips: linedanser_02 uses frame 5,
        // linedanser_03 frame 6, and anything else the elefant_01 clips on frame 1. The hest_01
        // act runs as linedanser_02, so it shares the frame 5 path.
        MovieClip mcWho = e.currentTarget as MovieClip;
        string symbolName = string.Empty;
        string symbolName2 = string.Empty;
        print("Who: " + mcWho.name);
		int frame = 0;

        if (mcWho.name.Contains("linedanser_02"))
        {
            symbolName = "mc_act_linedanser_02";
            symbolName2 = "mc_hest_stejl_linedanser";
			frame = 5;
        }
        else if (mcWho.name.Contains("linedanser_03"))
        {
            symbolName = "mc_act_linedanser_03";
            symbolName2 = "mc_kast_linedanser";
			frame = 6;
        }
        else
        {
            symbolName = "mc_act_elefant_01";
            symbolName2 = "mc_elefant_stejl_klovn";
            frame = 1;
        }

		print ("ElephantSteep");

        if ((CrossPromotionController.Instance != null) && CrossPromotionController.Instance.IsActive)
            return;

        print("actorPoseVer: " + actorPoseVer);

        // Check for pose version switch
        if (actorPoseVer > 0 && elephantSteep == false)
        {
            // actorPoseVer counts taps down. Every tap but the one that reaches 0 only flips the
            // act version; that tap rerolls the count to 1–5 and goes on to the rearing move.
            // Start at 3: taps 1 and 2 flip the version, tap 3 rears.
            actorPoseVer--;
            if (actorPoseVer == 0)
                actorPoseVer = Random.Range(1, 6);

            else
            {
                // Toggle act version
				clickAudio.pitch = UnityEngine.Random.Range (0.85f, 1.2f);
				clickAudio.Play ();
                MovieClip mcv = mcCurrentAct.getChildByName("mc_version") as MovieClip;
				// The version clip is sent to act_start before its version label is set, so the
				// new version starts at its beginning.
				mcv.gotoAndStop("act_start");

                if(currentActVersion == 1)
                {
                    mcv.setFrameLabel("ver02");
                    currentActVersion = 2;
                }
                else
                {
                    mcv.setFrameLabel("ver01");
                    currentActVersion = 1;
                }

                // A version flip ends this tap; the rearing move waits for the tap that brings the
                // count to 0.
                return;
            }
        }


        // A rearing move already playing swallows the tap, and ElephantSteep clears the flag when
        // it ends.
        if (elephantSteep)
            return;

        // Raising the flag also pauses PerformElephantAct1's walk until the move ends.
        elephantSteep = true;
		clickAudio.pitch = UnityEngine.Random.Range (0.85f, 1.2f);
		clickAudio.Play ();
 


		

		// The elefant and linedanser_02 paths play an extra sound through the third source,
		// delayed 0.5 s and 0.8 s.
		if (symbolName.Contains ("elefant"))
			SearchForSound ("peek_click_elefant", true, 0.5f, false, false,true);
		else if (symbolName.Contains ("mc_act_linedanser_02"))
			SearchForSound ("peek_click_horse", true, 0.8f, false, false,true);

        MovieClip mcActsAll = new MovieClip();
        // syncMovieClip moves the whole arena to its "acts" label and returns the act sheet reset
        // to frame 1, so the sheet frame has to be set afterwards.
        syncMovieClip(ref mcActsAll, "mc_acts_all", "acts");
		mcActsAll.gotoAndStop(frame);
        MovieClip mc = mcActsAll.getChildByName(symbolName) as MovieClip;
        mc.gotoAndStop("action");
        
        // The rearing clip comes from the version now shown, so it matches what the walk displays.
        MovieClip mcVersion = mc.getChildByName("mc_version") as MovieClip;

        if (currentActVersion == 1)
        {
            mcVersion.setFrameLabel("ver01");
            mcVersion.stop();
        }
        else
        {
            mcVersion.setFrameLabel("ver02");
            mcVersion.stop();
        }

        MovieClip mcActor = mcVersion.getChildByName(symbolName2) as MovieClip;
        mcActor.gotoAndPlay(1);

        // The move is drawn where the walking act is and faces the same way, using the position
        // and facing that PerformElephantAct1 keeps.
        mc.x = currentPos.x;
        mc.y = currentPos.y;
        mc.scaleX = currentScaleX;

        StartCoroutine(ElephantSteep(mcActor));
    }

    private IEnumerator ElephantSteep(MovieClip mc)
    {
        // Non-looping so the move plays once; clearing elephantSteep resumes the walk and lets the
        // next tap rear again.
        mc.looping = false;
        while (mc.isPlaying)
            yield return null;
        
        elephantSteep = false;
        
    }

    /// <summary>
    /// Facing of the walking act (1 or -1), kept for eventElephantSteep.
    /// </summary>
    private float currentScaleX = 1f;
	/// <summary>
	/// Walks mcCurrentAct between the refPosStart and refPosEnd markers on the given act-sheet
	/// frame, moving `speed` units per frame with no deltaTime scaling. It makes three legs: to the
	/// end, back to the start, and to the end again. The facing flips after the first and second
	/// legs, and the loop ends when the third leg arrives. At speed 2, a 300-unit leg takes 150
	/// frames.
	/// </summary>
	private IEnumerator PerformElephantAct1(int actFrame, float speed = 2f)
	{
		MovieClip mcActsAll = new MovieClip ();
		syncMovieClip (ref mcActsAll, "mc_acts_all", "acts");

        // The markers are read from the act sheet at this frame, so each walking act has its own
        // path.
        mcActsAll.gotoAndStop(actFrame);

		// The markers are only read, never moved.
		MovieClip refPosStart = mcActsAll.getChildByName ("refPosStart") as MovieClip;
		MovieClip refPosEnd = mcActsAll.getChildByName ("refPosEnd") as MovieClip;

		int count = 0;

		Vector2 targetPos = new Vector2 (refPosEnd.x, refPosEnd.y);
		// The walk starts from wherever the act clip is now, not from refPosStart.
		currentPos.Set (mcCurrentAct.x, mcCurrentAct.y);
		mcCurrentAct.scaleX = 1f;
        currentScaleX = 1f;
		// Select version
		currentActVersion = Random.Range (1, 3);
        // The version is picked at random as 1 or 2, since the upper bound of Random.Range with
        // ints is excluded.
        MovieClip mcv = mcCurrentAct.getChildByName("mc_version") as MovieClip;
		if (currentActVersion == 1) {
			mcv.setFrameLabel ("ver01");
		} else {
			mcv.setFrameLabel ("ver02");
		}


		while (count < 3) {
			// Steep check
			if (elephantSteep) {
				// While a rearing move plays the walk stands still, then restarts its walk
				// animation from act_start.
				mcCurrentAct.stop ();
				while (elephantSteep)
					yield return null;

				mcCurrentAct.gotoAndPlay ("act_start");
			}

			// Sends the clip back to act_start whenever it leaves that label, so the walk cycle
			// keeps playing along the path.
			if (mcCurrentAct.currentLabel != "act_start") {
				mcCurrentAct.gotoAndPlay ("act_start");
			}

			// MoveTowards stops exactly on the target, so the arrival checks below can be met.
			currentPos = Vector2.MoveTowards (currentPos, targetPos, speed);

			mcCurrentAct.x = currentPos.x;
			mcCurrentAct.y = currentPos.y;
			yield return null;

			// The checks assume refPosEnd lies to the right of refPosStart: legs 0 and 2 arrive
			// when x reaches the end marker, leg 1 when x falls to the start marker.
			if (count == 0 || count == 2) {
				if (mcCurrentAct.x >= targetPos.x) {
					targetPos.x = refPosStart.x;
					targetPos.y = refPosStart.y;
					if (count == 0) {
						mcCurrentAct.scaleX *= -1f;
                        currentScaleX = mcCurrentAct.scaleX;
					}
					count++;
				}
			} else if (count == 1) {
				if (mcCurrentAct.x <= targetPos.x) {
					targetPos.x = refPosEnd.x;
					targetPos.y = refPosEnd.y;
					mcCurrentAct.scaleX *= -1f;
                    currentScaleX = mcCurrentAct.scaleX;
					count++;
				}
			}
		}

		// The act stops at the end of the third leg; performAct then goes on to applause.
		mcCurrentAct.stop ();
		yield return null;
	}

    
    void eventElephantSwing(CEvent e)
    {
        print("event ElephantSwing");

        if (CrossPromotionController.Instance != null && CrossPromotionController.Instance.IsActive)
            return;
		clickAudio.pitch = UnityEngine.Random.Range (0.85f, 1.2f);
		clickAudio.Play ();

        // A tap pushes the swing outward by 2.5 degrees when the angle is between 0 and ±35
        // exclusive. An angle of exactly 0 or beyond ±35 is left alone.
        if (currentAngleElephantAct3 > 0 && currentAngleElephantAct3 < 35)
            currentAngleElephantAct3 += 2.5f;
        if (currentAngleElephantAct3 < 0 && currentAngleElephantAct3 > -35)
            currentAngleElephantAct3 -= 2.5f;
    }

    private IEnumerator PerformElephantAct3()
    {
        // Elephant act 3 is a pendulum. velocity changes by 5·deltaTime per frame toward the
        // centre, the angle grows by velocity each frame, and the swing clip shows the frame that
        // matches the angle. It runs for 12 seconds, timed by TimeElephantAct3.
        MovieClip mcActsAll = new MovieClip();
        syncMovieClip(ref mcActsAll, "mc_acts_all", "acts");

        mcActsAll.gotoAndStop(3);

       

		// The version is picked at random as 1 or 2, and the swing clip is taken from inside that
		// version.
		currentActVersion = Random.Range (1, 3);

        MovieClip swingAnim;
        MovieClip mcv = mcCurrentAct.getChildByName("mc_version") as MovieClip;
        if (currentActVersion == 1)
        {
            mcv.setFrameLabel("ver01");
            swingAnim = mcv.getChildByName("mc_elephant_swing_ver01") as MovieClip;
        }
        else
        {
            mcv.setFrameLabel("ver02");
            swingAnim = mcv.getChildByName("mc_elephant_swing_ver02") as MovieClip;
        }

        swingAnim.stop();
        // The swing clip is stepped by hand with setFrame instead of played.
        int currentSwingFrame = 1;

        // Reset vars startup
        currentAngleElephantAct3 = 15;

		
        // The timer coroutine clears timeElephantAct3 before its first yield, so the loop below
        // runs until 12 s have passed.
        StartCoroutine(TimeElephantAct3());

        float velocity = 0f;

        while (timeElephantAct3 == false)
        {
            // Adjust speed of swing
            if (currentAngleElephantAct3 > 0)
                velocity -= Time.deltaTime * 5;
            else
                velocity += Time.deltaTime * 5;

            // handle framejump switching accordingly based on rotation angle
            currentSwingFrame = 50 - (int)(50.0f*currentAngleElephantAct3/35.0f); // 35 = mca ratio 
            // The frame is 50 - trunc(50·angle/35): angle 15 gives 50 - 21 = 29, angle 0 gives 50,
            // angle -17.5 gives 75.
            swingAnim.setFrame(currentSwingFrame);

            // Adjust rotation
            currentAngleElephantAct3 += velocity;
            // The display rotation follows the angle; acceleration always points back toward 0
            // degrees, so the act swings to and fro.
            mcCurrentAct.rotation = currentAngleElephantAct3;

            yield return null;
        }

    }

    private IEnumerator TimeElephantAct3()
    {
        timeElephantAct3 = false;
        // Uses scaled time, unlike the confetti timer.
        yield return new WaitForSeconds(12f);
        timeElephantAct3 = true;
    }

    /// <summary>
    /// Plays a clip from soundEfx whose name contains nameOfSound. With randomize it picks any
    /// match, otherwise the first. delay applies only when playDelayed is set. It picks sfxAudio
    /// when that source is idle, sfxAudioTwo when it is busy, and sfxAudioThree only for
    /// useExtraAudio calls made while sfxAudio is busy. The chosen source gets volume 1, its fade
    /// cleared and the loop flag.
    /// </summary>
    private void SearchForSound(string nameOfSound, bool playDelayed, float delay,bool randomize,bool loop,bool useExtraAudio = false){
		int clipCount = 0;
		int currentClip = 0;
		
		// Two passes, one to count matches and one to fill an array of exactly that size; matching
		// is by substring, so "applause" matches every clip whose name contains it.
		for(int i = 0; i < soundEfx.Length; i++){
			if(soundEfx[i].name.Contains(nameOfSound)){
				clipCount += 1;
			}
		}
		
		// At least one clip must match, because the non-random path reads clipArray[0].
		AudioClip[] clipArray = new AudioClip[clipCount];

		for(int i = 0; i < soundEfx.Length; i++){
			if(soundEfx[i].name.Contains(nameOfSound)){
				clipArray[currentClip] = soundEfx[i];
				currentClip += 1;
			}
		}
        // When the second source is busy, a normal call stops the main one, so it always plays on
        // sfxAudio and replaces whatever sfxAudio was playing.
        if (sfxAudioTwo.isPlaying && useExtraAudio == false)
            sfxAudio.Stop();

        if (sfxAudio.isPlaying == false)
        {
            // A fade still running on this source is cancelled, so the new clip plays at full
            // volume.
            audioFade = 1f;
            sfxAudio.volume = 1f;

            if (loop)
                sfxAudio.loop = true;
            else
                sfxAudio.loop = false;

            // Random.Range with ints excludes the top, so with three matches the index is 0, 1 or
            // 2.
            if (randomize == true)
                sfxAudio.clip = clipArray[Random.Range(0, currentClip)];
            else
                sfxAudio.clip = clipArray[0];

            if (playDelayed)
                sfxAudio.PlayDelayed(delay);
            else
                sfxAudio.Play();
        }
        else if (!useExtraAudio)
        {
            // Reached only when sfxAudio is busy and sfxAudioTwo is idle, so two normal sounds can
            // overlap.
            audioTwoFade = 1f;
            sfxAudioTwo.volume = 1f;

            if (loop)
                sfxAudioTwo.loop = true;
            else
                sfxAudioTwo.loop = false;

            if (randomize == true)
                sfxAudioTwo.clip = clipArray[Random.Range(0, currentClip)];
            else
                sfxAudioTwo.clip = clipArray[0];

            if (playDelayed)
                sfxAudioTwo.PlayDelayed(delay);
            else
                sfxAudioTwo.Play();
        }
        else
        {
            // Reached only for useExtraAudio calls while sfxAudio is busy; this layers accent
            // sounds over the act without cutting it off.
            audioThreeFade = 1f;
            sfxAudioThree.volume = 1f;

            if (loop)
                sfxAudioThree.loop = true;
            else
                sfxAudioThree.loop = false;

            if (randomize == true)
                sfxAudioThree.clip = clipArray[Random.Range(0, currentClip)];
            else
                sfxAudioThree.clip = clipArray[0];

            if (playDelayed)
                sfxAudioThree.PlayDelayed(delay);
            else
                sfxAudioThree.Play();
        }
	}



    // TTicket 
    //

    private IEnumerator takeCoins()
    {
        // Runs once the coins are tapped. It plays the drawer animation until the level leaves
        // both the openDrawer and take_coins labels, parks the level on frame 160 where the ticket
        // button is, sets TicketCoinsTaken and lights the ticket hint.
        helpers.stopHintGlow();

        mcTicketLevel.setFrameLabel("openDrawer");
        mcTicketLevel.play();

		while (mcTicketLevel.currentLabel == "openDrawer" || mcTicketLevel.currentLabel == "take_coins")
        {
            yield return null;
        }
        // Jumps to and holds frame 160, so the ticket button is on screen while the game waits for
        // the tap.
        mcTicketLevel.gotoAndStop(160);
		

        print("Coins taken, ticket ready");
        // Update turns this into TicketWaitTakeTicket, the only state in which eventTicket acts.
        gameState = eGameState.TicketCoinsTaken;
        helpers.startHintGlow(mcHintGlowTicket);
    }

    private IEnumerator handTicket()
    {
        // Stops takeCoins too, in case it is still waiting on its labels when the ticket is
        // tapped.
        helpers.stopHintGlow();
        StopCoroutine("takeCoins");

		mcTicketLevel.setFrameLabel("giveTicket");
        mcTicketLevel.play();

		// TicketHanded is set as soon as the level leaves the giveTicket label, so the guest can
		// start walking in while the rest of the level still plays.
		while (mcTicketLevel.currentLabel == "giveTicket") {
			yield return null;
		}

        

        gameState = eGameState.TicketHanded;

		while (mcTicketLevel.isPlaying) {
			yield return null;
		}

		// Rewinds the ticket level to frame 1 for the next guest.
		mcTicketLevel.setFrame (1);
    }

    private IEnumerator playNextGuest() {
        // Plays the next guest and the ticket level from the start until the level stops or
        // reaches frame 76, where the coin pile is. It then lights the coin hint, sets
        // TicketWaitCoins and keeps the guest idling by sending it from frame 125 back to 76. The
        // loop runs while the state is any waiting state or Idle, and Update stops the coroutine
        // at TicketHanded.
        print("-- playNextGuest");

        mcCurrentGuest = aMcRandomGuests[iCurrentGuestIdx];
        mcCurrentGuest.looping = false;
        mcCurrentGuest.play();
        mcTicketLevel.gotoAndPlay(1);

		// Frame 76 is where eventCoins' button lives and where the guest's idle cycle starts.
		while (mcTicketLevel.isPlaying && mcTicketLevel.getCurrentFrame () != 76) {
			yield return null;
		}

		mcTicketLevel.stop ();

        helpers.startHintGlow(mcHintGlowCoins);

        print("-- Done playing guest - Play idle while Waiting click coins, and click ticket");


        gameState = eGameState.TicketWaitCoins;
        // Idle is included because Update parks the game in Idle while takeCoins runs.
        while (gameState == eGameState.TicketWaitCoins || gameState == eGameState.TicketWaitTakeTicket || gameState == eGameState.TicketHandTicket ||gameState == eGameState.Idle)
        {
            // Frames 76 to 125 of the guest form its idle cycle.
            while (mcCurrentGuest.isPlaying && mcCurrentGuest.getCurrentFrame() != 125) {
                yield return null;
            }
            mcCurrentGuest.gotoAndPlay(76);
        }
    }

    private IEnumerator playGuestEnter()
    {
		// Frame 125, the end of the idle cycle, starts the guest's exit from the booth.
		mcCurrentGuest.gotoAndPlay (125);

        while (mcCurrentGuest.isPlaying)
            yield return null;

        iCurrentGuestIdx++;
        // Three guests per booth: after the third, Update switches to the arena, otherwise
        // TicketBooth starts the next guest.
        if (iCurrentGuestIdx == 3)
        {
            gameState = eGameState.ActorSlideActive;
        }
        else
        {
            gameState = eGameState.TicketBooth;
        }

        yield return null;
    }


    // Actor slide
    //
    private void eventActorElephant(CEvent e) 
    {
        // Each menu button is ignored while CrossPromotionController reports IsSleeping and passes
        // its fixed performer index to ActorButtonPressed.
        if (CrossPromotionController.Instance.IsSleeping)
            return;

        ActorButtonPressed(0, btnElephant);
    }

    private void eventActorLineDancer(CEvent e) 
    {
        if (CrossPromotionController.Instance.IsSleeping)
            return;

        ActorButtonPressed(1, btnLineDancer);
    }

    private void eventActorHorse(CEvent e)
    {
        if (CrossPromotionController.Instance.IsSleeping)
            return;

        ActorButtonPressed(5, btnHorse);
    }

    private void eventActorClown(CEvent e)
    {
        if (CrossPromotionController.Instance.IsSleeping)
            return;

        ActorButtonPressed(2, btnClown);
    }

    private void eventActorTiger(CEvent e)
    {
        if (CrossPromotionController.Instance.IsSleeping)
            return;

        ActorButtonPressed(3, btnTiger);
    }

    private void eventActorSeaLion(CEvent e)
    {
        if (CrossPromotionController.Instance.IsSleeping)
            return;

        ActorButtonPressed(4, btnSeaLion);
    }

    /// <summary>
    /// Ignores presses while an actor is entering. Otherwise it animates the button down and back
    /// up after 0.5 s, stores the chosen index and starts the entry.
    /// </summary>
    private void ActorButtonPressed(int peekIdx, MovieClip mcBtn)
    {
        if (CrossPromotionController.Instance.IsActive || gameState == eGameState.ActorEntering)
            return;

        StartCoroutine(helpers.playFrameLabel("down", mcBtn));

        StartCoroutine(ResetActorButton(mcBtn));
        iCurrentPeekIdx = peekIdx;
        StartActorEntering();
    }


    private IEnumerator ResetActorButton(MovieClip mc)
    {
        // Waits in scaled time, so the button comes back up half a second after it went down.
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(helpers.playFrameLabel("up", mc));
    }

    private float selectActorSlideX;
    private IEnumerator ActorSelectionSlideIn()
    {

        // Sets the slide position as the in animation starts; Update recomputes x from the content
        // offset every frame after this.
        selectActorSlideX = scalxxx * Helpers.Instance.contentOffSet;
        mcSelectActorSlide.gotoAndPlay("animIn");
        mcSelectActorSlide.x = selectActorSlideX;

        // The slide stops once its animIn label has played.
        while (mcSelectActorSlide.currentLabel == "animIn")
        {
            yield return null;
        }

        mcSelectActorSlide.stop();
    }

    private void StartActorEntering()
    {
        // Taken from lsPeekingActors at the chosen index, so the name checks here and in
        // initActButtons and performAct all see the same performer.
        mcCurrentActor = lsPeekingActors[iCurrentPeekIdx].mcActor;



		// Each performer plays its own click sound, picked by substring of the actor clip's name.
		if (mcCurrentActor.name.Contains ("elefant"))
			SearchForSound ("peek_click_elefant", false, 0.0f, false, false);
		else if (mcCurrentActor.name.Contains ("linedanser"))
			SearchForSound ("peek_click_dancer", false, 0.0f, false, false);
		else if (mcCurrentActor.name.Contains ("klovn"))
			SearchForSound ("peek_click_clown", false, 0.0f, false, false);
		else if (mcCurrentActor.name.Contains ("tiger"))
			SearchForSound ("peek_click_tiger", false, 0.0f, false, false);
		else if (mcCurrentActor.name.Contains ("solove"))
			SearchForSound ("peek_click_sealion", false, 0.0f, false, false);
		else if (mcCurrentActor.name.Contains ("hest"))
			SearchForSound ("peek_click_horse", false, 0.0f, false, false);
		
        
        // The slide animates out while the actor enters.
        mcSelectActorSlide.gotoAndPlay("animOut");
        mcSelectActorSlide.x = selectActorSlideX;
        // Blocks further menu presses (see ActorButtonPressed) until actorEntering sets
        // ActorWaiting.
        gameState = eGameState.ActorEntering;
        mcArenaAudience.setFrameLabel("enter_arena");
        // Started by name, like the ticket coroutines.
        StartCoroutine("actorEntering");
    }

    private void eventAct(CEvent e)
	{
		print ("EventAct..  means that an ACT is now selected!!!");

		if (CrossPromotionController.Instance.IsActive)
            return;

        // A second act tap while one is running does nothing; the state changes back when
        // performAct finishes.
        if (gameState == eGameState.ActorActing)
            return;

		gameState = eGameState.ActorActing;

        MovieClip mcBtnAct = e.currentTarget as MovieClip;

        // reset button
        StartCoroutine(helpers.playFrameLabel("up", mcBtnAct));
        // The peeking actor is hidden while its act plays.
        mcCurrentActor.visible = false;
		musicPlayerScript.musicFadeDown = 0;

		string mcName = mcBtnAct.name;
		string actNumber = string.Empty;

        print("ActName: " + mcBtnAct.name);
        // The act number comes from the button name: ACT_01 gives "01", ACT_02 gives "02", and any
        // other name gives "03".
        if (mcName.Contains("01"))
            actNumber = "01";
        else if (mcName.Contains("02"))
            actNumber = "02";
        else
            actNumber = "03";

        // 4 is the number of seconds the applause screen stays up after the act.
        StartCoroutine(performAct(actNumber, 4f));

    }

    /// <summary>
    /// Only the pressed look happens on mouse down; eventAct starts the act on mouse up.
    /// </summary>
    private void eventActMouseDown(CEvent e)
    {

        if (CrossPromotionController.Instance.IsActive)
            return;

        print("act selection button pressed!! ");

        MovieClip mcBtnAct = e.currentTarget as MovieClip;
        StartCoroutine(helpers.playFrameLabel("down", mcBtnAct));

    }
    private IEnumerator actorEntering()
    {
        // Moves the arena to its enter_arena label and resets the entrance clip.
        syncMovieClip(ref mcIndgang, "indgang_mc", "enter_arena");

        // figure out where to make the slide/exit to then
        mcTmp = mcArenaLevel.getChildByName("mc_enteractors") as MovieClip;
        // mc_enteractors holds one entry per performer on frames 1 to 6, so index 3 (tiger) uses
        // frame 4.
        mcTmp.gotoAndStop(iCurrentPeekIdx + 1);

        mcEnterActor = mcTmp.getChildByName(asEnterNames[iCurrentPeekIdx]) as MovieClip;
        mcEnterActor.looping = false;

        // The act buttons are wired before the entry plays, because initActButtons looks them up
        // on frame 1 of mcEnterActor.
        initActButtons();

        // Enter actor
        mcEnterActor.gotoAndPlay(1);
        

        while (mcEnterActor.isPlaying)
        {
            yield return null;
        }

        // Act buttons can start an act from here on.
        gameState = eGameState.ActorWaiting;
    }


    private void initActButtons()
    {
        // Builds the three act button names from the current actor: an elefant actor gives
        // mc_btn_elefant_ACT_01 to _03. Each button gets eventAct on mouse up and
        // eventActMouseDown on mouse down, and is reset to its "up" frame, stopped and
        // non-looping.
        sTmp = string.Empty;
        string symbolName = mcCurrentActor.name;
        string[] asTmp = new string[3];

        if (symbolName.Contains ("elefant")) {
			sTmp = "mc_btn_elefant_ACT_";
        }
        else if(symbolName.Contains ("hest")){
			sTmp = "mc_btn_hest_ACT_";
        }
        else if (symbolName.Contains("klovn")){
			sTmp = "mc_btn_klovn_ACT_";
        }
        else if (symbolName.Contains("linedanser")){
			sTmp = "mc_btn_linedanser_ACT_";
        }
        else if (symbolName.Contains("solove")){
			sTmp = "mc_btn_solove_ACT_";
        }
        else if (symbolName.Contains("tiger")){
			sTmp = "mc_btn_tiger_ACT_";
        }

		// asTmp is new for each call, so every slot is null and always gets its generated name.
		for (int i = 0; i < asTmp.Length; i++) {
			if (asTmp [i] == null)
				asTmp [i] = sTmp + "0" + (i + 1).ToString ();
            btnsAct[i] = helpers.addBtnEvent(mcEnterActor, 1, asTmp[i], MouseEvent.MOUSE_UP, eventAct, false, false);
            helpers.addBtnEvent(mcEnterActor, 1, asTmp[i], MouseEvent.MOUSE_DOWN, eventActMouseDown, false, false);
            btnsAct[i].setFrameLabel("up");
            btnsAct[i].looping = false;
            btnsAct[i].stop();
        }
    }

	/// <summary>
	/// Runs one act from start to applause. It finds the act clip on the act sheet, plays its sound
	/// and runs the interaction the act needs: sealion poses, staged taps for waiting acts, or a
	/// choice of ending. It then attaches the post-act tap behaviour, runs the walking or swinging
	/// movement or waits for the clip to stop, and finally holds the applause screen before
	/// choosing the next state.
	/// </summary>
	private IEnumerator performAct(string actNumber, float pause)
	{
        bool jumpLoop = false;
        bool jumpLoopTwo = false;
		bool jumpLoopThree = false;

		sTmp = string.Empty;
		string symbolName = mcCurrentActor.name;
		string act = string.Empty;
		int frameOffset = 0;
		int splitAct = 0;
		sealionPressLock = false;

		// The performer sets the clip prefix and the sheet frame offset, three frames per
		// performer: elefant 0, linedanser 3, klovn 6, tiger 9, solove 12, hest 15.
		if (symbolName.Contains ("elefant")) {
			sTmp = "mc_act_elefant_";
		} else if (symbolName.Contains ("linedanser")) {
			sTmp = "mc_act_linedanser_";
			frameOffset = 3;
		} else if (symbolName.Contains ("klovn")) {
			sTmp = "mc_act_klovn_";
			frameOffset = 6;
		} else if (symbolName.Contains ("tiger")) {
			sTmp = "mc_act_tiger_";
			frameOffset = 9;
		} else if (symbolName.Contains ("solove")) {
			sTmp = "mc_act_solove_";
			frameOffset = 12;
		} else if (symbolName.Contains ("hest")) {
			sTmp = "mc_act_hest_";
			frameOffset = 15;
		}


        act = sTmp + actNumber;
        // Two acts reuse another performer's clip: hest act 1 plays linedanser_02 on frame 5, and
        // klovn act 1 plays elefant_01 on frame 1. actNumber is changed so the frame sum below
        // lands on those frames.
        if (act == "mc_act_hest_01")
        {
            frameOffset = 3;
            act = "mc_act_linedanser_02";
            actNumber = "2";
        }

        if(act == "mc_act_klovn_01")
        {
            frameOffset = 0;
            act = "mc_act_elefant_01";
            actNumber = "1";
        }

        // Sheet frame = offset + act number, so tiger act "02" uses frame 9 + 2 = 11.
        int iFrame = frameOffset + int.Parse(actNumber);
		// Moves the arena to its "acts" label; the act sheet is then held on the act's frame so
		// the act clip can be looked up.
		syncMovieClip (ref mcTmp, "mc_acts_all", "acts");
        mcTmp.gotoAndStop(iFrame);
        mcCurrentAct = mcTmp.getChildByName(act) as MovieClip;

       
        mcCurrentAct.looping = false;
        mcCurrentAct.play();


        // loop back jump
		if (act == "mc_act_tiger_03" || act == "mc_act_klovn_02") {
			// Both alternative-ending acts set this flag; it adds a delayed sound when the player
			// picks the alternative ending.
			jumpLoopThree = true;
		}


        // Acts that do not wait for the player play the sound named after the act. Waiting acts
        // start with startLoop and are later given "theloop" as a looping sound.
        if (isWaitingAct(act) == false)
        {
			SearchForSound (act, false, 0.0f, false, false);
        }
        else
        {

			// solove_01, klovn_03 and linedanser_01 end with jumpLoopTwoEnd followed by their own
			// act sound; the other waiting acts end with endLoop.
			if (act != "mc_act_solove_01" && act != "mc_act_klovn_03" && act != "mc_act_linedanser_01") {
				// loop back jump
		        jumpLoop = true;
				SearchForSound ("startLoop", false, 0.0f, false, false);
	        } else {
                jumpLoopTwo = true;
				SearchForSound ("startLoop", false, 0.0f, false, false);
			}
         


        }

        // Sealion button callback
        if (act == "mc_act_solove_01")
        {
            // Add push buttons, don't forget to clear them afterwards
            MovieClip clickCatcherA = mcCurrentAct.getChildByName("ClickCatcherA") as MovieClip;
            // The sealion act uses two click areas, A and B, instead of a tap on the whole clip;
            // their listeners are removed when the clip stops playing.
            MovieClip clickCatcherB = mcCurrentAct.getChildByName("ClickCatcherB") as MovieClip;

            clickCatcherA.mouseEnabled = true;
            clickCatcherB.mouseEnabled = true;

			clickCatcherA.addEventListener(MouseEvent.MOUSE_DOWN, eventSealionA);
			clickCatcherB.addEventListener(MouseEvent.MOUSE_DOWN, eventSealionB);
         
            if (jumpLoop) {
				SearchForSound ("theloop", false, 0.0f, false, true);
            }
            if (jumpLoopTwo) {
                SearchForSound("theloop", false, 0.0f, false, true);
            }

				// Each frame the loop reacts to sealionState. Idle states hold their idle label
				// and release the press lock; tricks and the A-to-B move keep the lock, wait for
				// their label to end, then settle into the matching idle state. The ifs are not
				// chained with else, so one pass can finish a move and go straight on into the
				// idle branch.
				while (mcCurrentAct.isPlaying)
                {
					// Re-setting the idle label only when it differs keeps the loop from
					// restarting it every frame.
					if (sealionState == eSealionState.IdleA)
                    {
						sealionPressLock = false;
                        if (mcCurrentAct.currentLabel != "idleA_loop")
                        {
                            mcCurrentAct.setFrameLabel("idleA_loop");
                        }
                        yield return null;
                    }
                    // trickA starts and ends in pose A, so it returns to IdleA.
                    if (sealionState == eSealionState.TrickA)
                    {
						sealionPressLock = true;
                        while (mcCurrentAct.currentLabel == "trickA")
                        {
                            yield return null;
                        }
                        mcCurrentAct.setFrameLabel("idleA_loop");
                        sealionState = eSealionState.IdleA;

                    }
                    // trickB starts and ends in pose B, so it returns to IdleB.
                    if (sealionState == eSealionState.TrickB)
                    {
						sealionPressLock = true;
                        while (mcCurrentAct.currentLabel == "trickB")
                        {
                            yield return null;
                        }
                        mcCurrentAct.setFrameLabel("idleB_loop");
                        sealionState = eSealionState.IdleB;
                    }
                    if (sealionState == eSealionState.IdleB)
                    {
						sealionPressLock = false;
                        if (mcCurrentAct.currentLabel != "idleB_loop")
                            mcCurrentAct.setFrameLabel("idleB_loop");
                        yield return null;
                    }
                    // The A-to-B move ends in pose B.
                    if (sealionState == eSealionState.AtoB)
                    {
						sealionPressLock = true;
                        while (mcCurrentAct.currentLabel == "AtoB")
                        {
                            yield return null;
                        }
                        mcCurrentAct.setFrameLabel("idleB_loop");
                        sealionState = eSealionState.IdleB;

                    }
                    // BtoA only holds the lock and yields each frame; no transition is made here.
                    if (sealionState == eSealionState.BtoA)
                    {
						sealionPressLock = true;
                        yield return null;
                    }

                }
                // Listeners are removed so later taps on the reused clips do nothing.
                clickCatcherA.removeAllEventListeners(MouseEvent.MOUSE_DOWN);
                clickCatcherB.removeAllEventListeners(MouseEvent.MOUSE_DOWN);

        }
        else if (isWaitingAct(act) == true)
        {
            // Waiting acts idle until tapped. doneWaitingAct is cleared here and set by
            // eventWaitingActStart.
            mcCurrentAct.addEventListener(MouseEvent.MOUSE_DOWN, eventWaitingActStart);
            mcCurrentAct.mouseEnabled = true;
            doneWaitingAct = false;

			if (jumpLoop) {
				SearchForSound ("theloop", false, 0.0f, false, true);
            }
            if (jumpLoopTwo) {
                SearchForSound("theloop", false, 0.0f, false, true);
            }

            // idle here til press
            while (doneWaitingAct == false)
            {
                // solove_03 has three tap stages: idle to spinLoop, spinLoop to hopseLoop,
                // hopseLoop to act_start. Each stage waits while its loop labels play. A tap moves
                // it on; if the labels run out without a tap, the stage's idle label is set and
                // the outer loop comes round again. splitAct remembers the stage reached, so on
                // later passes the earlier waits fall through at once.
                if(act == "mc_act_solove_03")
                {
                    // Waits while the first idle plays; on a later pass the label is already past
                    // these, so it falls through.
                    while (doneWaitingAct == false && (mcCurrentAct.currentLabel == "idle_loop" || mcCurrentAct.currentLabel == "idle_start"))
                    {
                        yield return null;
                    }


                    if (doneWaitingAct || splitAct >= 1)
                    {
                        // The stage change and click happen only once; on repeat passes splitAct
                        // is already past this stage.
                        if (splitAct == 0)
                        {
                            splitAct++;
                            clickAudio.pitch = UnityEngine.Random.Range (0.85f, 1.2f);
                            clickAudio.Play ();

                            mcCurrentAct.setFrameLabel("spinLoop");
                            sealionPressLock = true;
                        }

                        // Cleared so that only a new tap counts for the next stage.
                        doneWaitingAct = false;
                        // Play sealion good part
                        while (doneWaitingAct == false && (mcCurrentAct.currentLabel == "spinLoop" || mcCurrentAct.currentLabel == "idle_loop2"))
                        {
                            yield return null;
                        }

                        if (doneWaitingAct || splitAct >= 2)
                        {
                            if (splitAct == 1)
                            {
                                splitAct++;
                                clickAudio.pitch = UnityEngine.Random.Range (0.85f, 1.2f);
                                clickAudio.Play ();
                                mcCurrentAct.setFrameLabel("hopseLoop");
                                sealionPressLock = true;
                            }
                            doneWaitingAct = false;
                            while (doneWaitingAct == false && (mcCurrentAct.currentLabel == "hopseLoop" || mcCurrentAct.currentLabel == "idle_loop3"))
                            {
                                yield return null;
                            }

                            // Tapped at the third stage: the act plays on from act_start,
                            // listeners are removed, and doneWaitingAct stays true, so the outer
                            // loop ends.
                            if (doneWaitingAct ||  splitAct >= 3)
                            {
                                if (splitAct == 2)
                                {
                                    splitAct++;
                                    clickAudio.pitch = UnityEngine.Random.Range (0.85f, 1.2f);
                                    clickAudio.Play ();
                                }

                                mcCurrentAct.setFrameLabel("act_start");
                                mcCurrentAct.removeAllEventListeners(MouseEvent.MOUSE_DOWN);
                                yield return null;
                            }
                            else
                            {
                                // No tap came in the third stage, so its idle loop starts again
                                // and the lock is released for the next try.
                                mcCurrentAct.setFrameLabel("idle_loop3");
                                sealionPressLock = false;
                            }

                        }
                        else
                        {
                            // No tap came in the second stage; its idle loop starts again.
                            mcCurrentAct.setFrameLabel("idle_loop2");
                            sealionPressLock = false;

                        }

                    }
                    else
                    {
                        // No tap yet; the first idle starts again.
                        mcCurrentAct.setFrameLabel("idle_loop");
                        sealionPressLock = false;
                    }


                }
                else if (act == "mc_act_hest_03") //Bird Horse
                {
                    // hest_03 has two stages: idle to act_start or endLoop, then a second tap to
                    // Stejl. It follows the same pattern as solove_03, and eventWaitingActStart
                    // re-adds its listener after a delay.
                    while (doneWaitingAct == false && (mcCurrentAct.currentLabel == "idle_loop" || mcCurrentAct.currentLabel == "idle_start"))
                    {
                        yield return null;
                    }

                    if (doneWaitingAct || splitAct >= 1)
                    {

                        if (splitAct == 0)
                        {
                            splitAct++;
                            clickAudio.pitch = UnityEngine.Random.Range (0.85f, 1.2f);
                            clickAudio.Play ();
                            mcCurrentAct.setFrameLabel("act_start");
                        }

                        doneWaitingAct = false;
                        while (doneWaitingAct == false && (mcCurrentAct.currentLabel == "act_start" || mcCurrentAct.currentLabel == "endLoop"))
                        {
                            yield return null;
                        }

                        if (doneWaitingAct || splitAct >= 2)
                        {
                            if (splitAct == 1)
                            {
                                splitAct++;
                                clickAudio.pitch = UnityEngine.Random.Range (0.85f, 1.2f);
                                clickAudio.Play ();
                            }

                            // The final stage; listeners are removed and doneWaitingAct stays
                            // true, which ends the outer loop.
                            mcCurrentAct.setFrameLabel("Stejl");
                            mcCurrentAct.removeAllEventListeners(MouseEvent.MOUSE_DOWN);
                            yield return null;
                        }
                        else
                        {
                            // No second tap in time, so endLoop plays again and the act keeps
                            // waiting.
                            mcCurrentAct.setFrameLabel("endLoop");

                        }

                    }
                    else
                    {
                        mcCurrentAct.setFrameLabel("idle_loop");
                    }


                }
                else if (act == "mc_act_tiger_01") // Tiger Hospital
                {
                    // tiger_01 has the same two stages as hest_03 but ends on the Stand label.
                    while (doneWaitingAct == false && (mcCurrentAct.currentLabel == "idle_loop" || mcCurrentAct.currentLabel == "idle_start"))
                    {
                        yield return null;
                    }

                    if (doneWaitingAct || splitAct >= 1)
                    {
                        if (splitAct == 0)
                        {
                            splitAct++;
                            clickAudio.pitch = UnityEngine.Random.Range (0.85f, 1.2f);
                            clickAudio.Play ();
                            mcCurrentAct.setFrameLabel("act_start");
                        }

                        doneWaitingAct = false;
                        while (doneWaitingAct == false && (mcCurrentAct.currentLabel == "act_start"|| mcCurrentAct.currentLabel == "endLoop"))
                        {
                            yield return null;
                        }

                        if (doneWaitingAct || splitAct >= 2)
                        {
                            if (splitAct == 1)
                            {
                                splitAct++;
                                clickAudio.pitch = UnityEngine.Random.Range (0.85f, 1.2f);
                                clickAudio.Play ();
                            }
                            // The final stage; the listener removal and the flag still set end the
                            // outer loop.
                            mcCurrentAct.setFrameLabel("Stand");
                            mcCurrentAct.removeAllEventListeners(MouseEvent.MOUSE_DOWN);
                            yield return null;
                        }
                        else
                        {
                            mcCurrentAct.setFrameLabel("endLoop");

                        }

                    }
                    else
                    {
                        mcCurrentAct.setFrameLabel("idle_loop");
                    }
                    
                    
                }
                else
                {
                    // Every other waiting act has one stage. It waits while the clip plays its
                    // idle labels, leaves on the tap, and otherwise restarts idle_loop. The
                    // linedanser_01 frame stop in Update also ends this wait, because it makes
                    // isPlaying false.
                    while (mcCurrentAct.isPlaying && (mcCurrentAct.currentLabel == "idle_loop" || mcCurrentAct.currentLabel == "idle_start"))
                    {
                        yield return null;
                    }

                    // The tap is all these acts need; after break the act plays on from wherever
                    // the clip is.
                    if (doneWaitingAct)
                        break;
                    
                    mcCurrentAct.setFrameLabel("idle_loop");
                }
            }

        }
        else if (isAlternativeEndAct(act) == true)
        {
            // Alternative-ending acts loop act_start to loopEnd up to four times; a tap during
            // those loops picks the act_event ending.
            mcCurrentAct.addEventListener(MouseEvent.MOUSE_DOWN, eventAlternativeEnd);
            mcCurrentAct.mouseEnabled = true;
            alternativeEndAct = false;

            int loop = 0;
            while (loop < 4)
            {
				// Waits until the loop reaches loopEnd, the clip stops, or the player taps.
				while (mcCurrentAct.isPlaying && mcCurrentAct.currentLabel != "loopEnd" && alternativeEndAct == false)
                {
                    yield return null;
                }

                if (alternativeEndAct == false)
                {
                    // Try playing it again...
                    mcCurrentAct.setFrameLabel("act_start");
                }
                else
                {
                    break;
                }

                loop++;
            }

            // The tap plays act_event; otherwise, after four loops, the act plays act_end. Both
            // wait until the clip stops.
            if (alternativeEndAct)
            {
				// Delayed 2 s so the ending sound starts after act_event has begun.
				if (jumpLoopThree) {
					SearchForSound ("jumpLoopEndThree", true, 2.0f, false, false);
				}
                mcCurrentAct.setFrameLabel("act_event");
                while (mcCurrentAct.isPlaying)
                {
                    yield return null;
				}

            }
			else
			{
				mcCurrentAct.setFrameLabel ("act_end");
				while (mcCurrentAct.isPlaying) {
					yield return null;
				}
			}


            mcCurrentAct.stop();
        }

		Debug.Log ("XXXXXXXXXXXXXXXXX");
		Debug.Log ("XXXXXXXXXXXXXXXXX   act: " + act);
		Debug.Log ("XXXXXXXXXXXXXXXXX");

        // After the act the clip gets a tap behaviour. Acts with an mc_version child reset to
        // ver01 and get the steep, swing or version-toggle handler. Acts without one have
        // currentActVersion set to 0 and taps removed.
        MovieClip mc = mcCurrentAct.getChildByName("mc_version") as MovieClip;
        // The steep check lists hest_01, but that act has already been remapped to linedanser_02
        // by this point.
        if (mc != null)
        {
            mc.setFrameLabel("ver01");
            mc.stop();
            currentActVersion = 1;

            // Check for the extra behaviour
            if (act == "mc_act_elefant_01" || act == "mc_act_linedanser_02" || act == "mc_act_linedanser_03" || act == "mc_act_hest_01")
                mcCurrentAct.addEventListener(MouseEvent.MOUSE_DOWN, eventElephantSteep);
            else if (act == "mc_act_elefant_03")
                mcCurrentAct.addEventListener(MouseEvent.MOUSE_DOWN, eventElephantSwing);
            else
                mcCurrentAct.addEventListener(MouseEvent.MOUSE_DOWN, eventToggleActVersion);

            // The clip must take mouse events for the handler just attached to fire.
            mcCurrentAct.mouseEnabled = true;
        }
        else
        {
            currentActVersion = 0;

            // linedanser_01 keeps the toggle listener that eventWaitingActStart added.
            if (act != "mc_act_linedanser_01")
            {
                mcCurrentAct.removeAllEventListeners(MouseEvent.MOUSE_DOWN);
                mcCurrentAct.mouseEnabled = false;
            }
        }

        // Stop looping sound
        if (jumpLoop) {
			// The loop flags are cleared on both sources because the looping "theloop" sound may
			// be on either.
			SearchForSound ("endLoop", false, 0.0f, false, false);
            sfxAudio.loop = false;
            sfxAudioTwo.loop = false;
        }
        if (jumpLoopTwo)
        {
            SearchForSound("jumpLoopTwoEnd", false, 0.0f, false, false);
            sfxAudio.loop = false;
            sfxAudioTwo.loop = false;

            // Acts with jumpLoopTwo play their own act sound after the loop ends, since their
            // start played only startLoop.
            SearchForSound(act, false, 0.0f, false, false);

        }
        // Special act - elephant
        if (act == "mc_act_elefant_01")
        {
            // Walking acts run through PerformElephantAct1: sheet frame 1 at speed 2 for
            // elefant_01, frame 5 at 2 for linedanser_02 and the hest_01 remap, frame 6 at 1.3 for
            // linedanser_03. elefant_03 swings instead; every other act just plays to its end.
            yield return StartCoroutine(PerformElephantAct1(1, 2f));
        }
		else if (act == "mc_act_linedanser_02" || act =="mc_act_hest_01")
        {
		   yield return StartCoroutine(PerformElephantAct1(5, 2f));
        }
		else if (act =="mc_act_linedanser_03")
		{
			yield return StartCoroutine(PerformElephantAct1(6, 1.3f));
		}
        else if (act == "mc_act_elefant_03")
        {
            yield return StartCoroutine(PerformElephantAct3());
        }
        else 
        {
            while (mcCurrentAct.isPlaying)
            {
				
                yield return null;
            }
        }

		// The applause sound plays here, and applause plays another randomly chosen match when it
		// starts.
		SearchForSound ("applause", false, 0.0f, true, false);
        // Counted before applause runs, because applause checks for the third act to start the end
        // clip.
        performedActs++;
        // applause sets applausing before its first yield; performAct waits for it to clear.
        StartCoroutine(applause(pause));
        applausing = true;
        while (applausing == true)
            yield return null;

        // The third act hands over to ActorWaiting, where Update starts performanceEnd; earlier
        // acts return to the selection menu.
        if (performedActs == 3)
        {
            gameState = eGameState.ActorWaiting;
        }
        else
        {
            gameState = eGameState.ActorSlideActive;
        }

        yield return null;

    }


    private void eventSealionA(CEvent e)
    {
		// Click area A: from IdleA it starts the move to pose B, and from IdleB it does trickB
		// with a delayed extra sound on the third source. Taps during a move are dropped by the
		// lock.
		if (sealionPressLock)
			return;
		clickAudio.pitch = UnityEngine.Random.Range (0.85f, 1.2f);
		clickAudio.Play ();

        
        if (sealionState == eSealionState.IdleA)
        {
            mcCurrentAct.setFrameLabel("AtoB");
            sealionState = eSealionState.AtoB;
        }
        else if (sealionState == eSealionState.IdleB)
        {
			SearchForSound ("peek_click_sealion", true, 0.3f, false, false, true);
			mcCurrentAct.setFrameLabel("trickB");
            sealionState = eSealionState.TrickB;
        }
        
    }

    private void eventSealionB(CEvent e)
    {
		if (sealionPressLock)
			return;
		clickAudio.pitch = UnityEngine.Random.Range (0.85f, 1.2f);
		clickAudio.Play ();
       
        // Click area B: from IdleA it does trickA, and from IdleB it starts the move back to pose
        // A.
        if (sealionState == eSealionState.IdleA)
        {
            mcCurrentAct.setFrameLabel("trickA");
            sealionState = eSealionState.TrickA;
        }
        else if (sealionState == eSealionState.IdleB)
        {
            mcCurrentAct.setFrameLabel("BtoA");
            sealionState = eSealionState.BtoA;
        }
    }

    private IEnumerator applause(float pause)
    {
		// Crossfades from the arena to the applause screen over 1 s. It shows the chosen guests
		// applauding and dummies elsewhere, holds for `pause` seconds, then resets the act and
		// entrance and crossfades back over 2 s. After the third act it also starts the
		// mc_acts_end clip and moves both arena clips to "end".
		SearchForSound ("applause", false, 0.0f, true, false);
        applausing = true;
        // The label is set before the crossfade so the screen fades in already applauding.
        mcAudienceLevel.setFrameLabel("applause");
        helpers.crossFadeMovieClips(mcArenaLevel, mcAudienceLevel, 1f);

        // Wait for applause started before shift
        while (helpers.crossFadingIn())
        {
            // The guest clips are switched only after the fade-in is done.
            yield return null;
        }

        print ("!!! Fading in slut");

        // Set applausers
        mcArenaAudience.setFrameLabel("peek");
        // Each guest has a real clip and a dummy clip: "mc_guest_01_applause" pairs with
        // "mc_guest_01_applause_dummy", and exactly one of the two is visible.
        for (int i = 0; i < aAudience.Length; i++)
        {
            mcTmp = mcAudienceLevel.getChildByName(aAudience[i].sName) as MovieClip;
			mcTmp.visible = aAudience[i].enabled;

            string tmp = aAudience[i].sName.Replace("applause", "applause_dummy");
			mcTmp = mcAudienceLevel.getChildByName(tmp) as MovieClip;
			mcTmp.visible = !(aAudience[i].enabled);
        }

        
        // Scaled time; performAct passes 4 s.
        yield return new WaitForSeconds(pause);
        mcAudienceLevel.looping = false;
        mcAudienceLevel.stop();
        // The act clip goes back to frame 1 so it is drawn at its start while the arena fades back
        // in.
        mcCurrentAct.setFrame(1);
        // Returns the arena to its "peek" label with the entrance reset, ready for the next
        // choice.
        syncMovieClip(ref mcIndgang, "indgang_mc", "peek");

		// performanceEnd waits on mcTmp, which is set here to the end clip, so this must happen on
		// the third act before anything else writes mcTmp.
		if (performedActs == 3) {
			mcTmp = helpers.getChild ("mc_acts_end", mcArenaLevel, 63, true);
			mcArenaLevel.setFrameLabel ("end");
			mcArenaAudience.setFrameLabel("end");
			mcTmp.looping = false;
			mcTmp.gotoAndPlay (1);
		}
        helpers.crossFadeMovieClips(mcAudienceLevel, mcArenaLevel, 2f);


		// After the third act the flag clears without waiting for the fade back; performanceEnd
		// waits for that fade itself.
		if(performedActs !=3)
		{
        // Wait for cross fading before restarting next act
			while (helpers.crossFading ()) {
				yield return null;
			}
		}
			applausing = false;
        
    }


    private IEnumerator performanceEnd()
    {
		// Ends the show. It swaps the end crowd to chosen guests and dummies, waits for the arena
		// fade-in, the end clip and a 4 s fade-out, then removes the audience, sets
		// Helpers.gameOver and loads the "mainmenu" scene.
		print ("performanceEnd!");

        // replace anticipational styles accordingly
        mcArenaAudience.setFrameLabel("end");
        // mc_arena_crowd_end uses the same naming as the arena crowd: "applause" replaced by
        // "anticipation" or "anticipation_dummy".
        MovieClip mcCrowdEnd = mcArenaAudience.getChildByName("mc_arena_crowd_end") as MovieClip ;
        for (int i = 0; i < aAudience.Length; i++)
        {
            string sTmp = aAudience[i].sName.Replace("applause", "anticipation");
            MovieClip mc = mcCrowdEnd.getChildByName(sTmp) as MovieClip;
			mc.visible = aAudience[i].enabled;

            sTmp = aAudience[i].sName.Replace("applause", "anticipation_dummy");
			mc = mcCrowdEnd.getChildByName(sTmp) as MovieClip;
			mc.visible = !(aAudience[i].enabled);
        }

        // Crossfade into end movieclip
        while (helpers.crossFading())
            yield return null;

        // Play end clip that has some animations support for outro sound
        while (mcTmp.isPlaying)
            yield return null;

        // and fadeout
        helpers.crossFadeMovieClips(mcArenaLevel, null, 4f);

        // The fade-out to null must finish before the audience clip is removed.
        while (helpers.crossFading())
            yield return null;

        helpers.contentHolder.removeChild(mcArenaAudience);

		print ("performance ended!");
        // Resets the guest index, though loading the "mainmenu" scene next ends this scene.
        iCurrentGuestIdx = 0;
        Helpers.gameOver = true;
        // Application.LoadLevel switches to the "mainmenu" scene by name.
        Application.LoadLevel("mainmenu");
    }


    public void createdConfettiShower()
    {
        // Konftibombe
        confettiStartTime = Time.realtimeSinceStartup;
       
        goConfettiShower = new GameObject("goConfettiShowerHolder");
        // The ConfettiShower component is added by type name; its init must run before its mc is
        // attached to the holder.
        confettiShower = goConfettiShower.AddComponent("ConfettiShower") as ConfettiShower;
        confettiShower.init();
        confettiShowerHolder.addChild(confettiShower.mc);
    }

    // ------------------------


    private void InitActorTable()
    {
        // Builds one ActorInfo for each of the six actors in asActorNames order, taking each actor
        // clip from mcIndgang at its frame in aiActorFrames.
        for (int i = 0; i < asActorNames.Length; i++)
        {
            ActorInfo ai;
            ai.sPeekLabel = asPeekLabels[i];

            // Get Indgang and
            ai.mcActor = helpers.getChild(asActorNames[i], mcIndgang, aiActorFrames[i], true);

            // For enterClip
            //
            ai.sActorEnterMc = asEnterNames[i];
            // Entry frames are 1-based, matching the idx + 1 used on mc_enteractors.
            ai.iActorEnterFrame = i + 1;

            lsPeekingActors.Add(ai);
        }
        // Leaves the entrance clip on frame 1 after the lookups at the other frames.
        mcIndgang.gotoAndStop(1);

    }

    private void randomizeGuestsTicket()
    {
        MovieClip mcTmp;
        // Three of the four guest slots are filled; a guest name not found in the ticket level
        // leaves its slot null and its audience entry disabled.
        aMcRandomGuests = new MovieClip[3];
        // All four audience entries start disabled, with "ticket" replaced by "applause":
        // "mc_guest_02_ticket" becomes "mc_guest_02_applause".
        aAudience = new AudienceInfo[asGuestNames.Length];

        for (int j = 0; j < aAudience.Length; j++)
        {
            AudienceInfo inf = new AudienceInfo ();
            sTmp = asGuestNames[j].Replace("ticket", "applause");
            inf.sName = sTmp;
            inf.enabled = false;
            aAudience[j] = inf;
        }

        int[] iRNG = new  int[3];
        // Chooses 3 of the 4 guests without repeats. Only their audience entries are enabled, so
        // the applause and anticipation crowds show the chosen guests and dummies in the other
        // slots.
        Helpers.uniqueRandom(ref iRNG, asGuestNames.Length);
        // The order of iRNG sets the booth order, so iRNG = {2, 0, 3} sends guest 03 first, then
        // 01, then 04.
        for (int i = 0; i < iRNG.Length; i++)
        {
            Debug.Log("Random Guest: " + asGuestNames[iRNG[i]] + ", idx: "+ iRNG[i]);
            mcTmp = mcTicketLevel.getChildByName(asGuestNames[iRNG[i]]) as MovieClip;
            if (mcTmp != null)
            {
                aMcRandomGuests[i] = mcTmp;
                aMcRandomGuests[i].looping = false;
                sTmp = asGuestNames[iRNG[i]].Replace("ticket", "applause");

                // Marks the chosen guest's audience entry by name so the other screens show it.
                for (int k = 0; k < aAudience.Length; k++)
                {
                    if (aAudience[k].sName == sTmp)
                    {
                        aAudience[k].enabled = true;
                        break;
                    }
                }

            }
        }
    }
    private void randomizeGuestsArena() {

        // For each guest, shows the real anticipation clip if chosen and its dummy otherwise. For
        // example "mc_guest_01_applause" maps to "mc_guest_01_anticipation" and
        // "mc_guest_01_anticipation_dummy". Guests that were not chosen are also hidden in the
        // ticket level.
        for (int i = 0; i < aAudience.Length; i++)
        {
			
            sTmp = aAudience[i].sName.Replace("applause", "anticipation");
            mcTmp = mcArenaCrowd.getChildByName(sTmp) as MovieClip;
            mcTmp.visible =  aAudience[i].enabled;

            sTmp = aAudience[i].sName.Replace("applause", "anticipation_dummy");
            mcTmp = mcArenaCrowd.getChildByName(sTmp) as MovieClip;
            mcTmp.visible = !aAudience[i].enabled;

            // Only the unchosen guest is hidden at the booth; chosen guests keep the visibility
            // they already have.
            if (aAudience[i].enabled == false)
            {
                sTmp = aAudience[i].sName.Replace("applause", "ticket");
                mcTmp = mcTicketLevel.getChildByName(sTmp) as MovieClip;
                mcTmp.visible = false;
            }
        }
        
    }

	private bool isWaitingAct(string act)
	{
		// Acts that wait for a player tap before going on; performAct gives them the
		// eventWaitingActStart listener and a looping sound.
		if (act == "mc_act_linedanser_01" || act == "mc_act_klovn_03" || act == "mc_act_tiger_01" || act == "mc_act_hest_03" ||
            act == "mc_act_solove_01" || act == "mc_act_solove_02" || act == "mc_act_solove_03" || act == "mc_act_hest_02")
        {
			return true;
		}

		return false;
	}

    private bool isAlternativeEndAct(string act)
    {
        // Acts with two endings; a tap during the loop picks act_event, otherwise act_end plays.
        if (act == "mc_act_klovn_02" || act == "mc_act_tiger_03")
        {
            return true;
        }

        return false;
    }

    // Movieclips - Active arena model
    //
    private void syncMovieClip(ref MovieClip mc, string wantedChild, string arenaFrameLabel)
    {
        
        // Moves the arena to a label, then returns the named child reset to frame 1, stopped and
        // non-looping. The arena's playhead change is intended: the "acts", "peek" and
        // "enter_arena" labels show different children, so the child must be fetched after the
        // move.
        mcArenaLevel.gotoAndStop(arenaFrameLabel);
        mc = mcArenaLevel.getChildByName(wantedChild) as MovieClip;
        mc.gotoAndStop(1);
        mc.looping = false;

    }
    private void syncMovieClip(ref MovieClip mc, string wantedChild, int frameNo)
    {
        // The same lookup, with the arena moved to a frame number instead of a label.
        mcArenaLevel.gotoAndStop(frameNo);
        mc = mcArenaLevel.getChildByName(wantedChild) as MovieClip;
        mc.gotoAndStop(1);
        mc.looping = false;
    }



    private bool withinRange(MovieClip mcObjectA, MovieClip mcObjectB, float snapRange, Vector2 v2AOffset)
    {

        // True when B lies inside an inclusive square of half-width snapRange around A's offset
        // position. A.x = 100 with offset.x = 10 and snapRange 5 accepts B.x from 105 to 115.
        if (mcObjectA.x + v2AOffset.x + snapRange >= mcObjectB.x &&
            mcObjectA.x + v2AOffset.x - snapRange <= mcObjectB.x &&
            mcObjectA.y + v2AOffset.y + snapRange >= mcObjectB.y &&
            mcObjectA.y + v2AOffset.y - snapRange <= mcObjectB.y)
        {
            return true;
        }

        return false;
    }


}
