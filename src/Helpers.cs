/*
 * Attaches a content container to the overlay camera's stage, scales and shifts it every frame to
 * fit the screen's aspect ratio, and runs two timed effects: a pulsing hint glow and a cross-fade
 * through a black screen. Each effect is split in two: a coroutine changes frame labels or the
 * display list, while Update advances a fade value between 0 and 1 that the coroutine waits on.
 * Start needs the overlay camera instance; without it the stage stays null and Update does
 * nothing. A static unique-random helper and child-clip lookups complete it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using pumpkin.display;
using pumpkin.swf;
using pumpkin.events;

/*********************************************************************
 *    Little Helpers
 */ 
public class Helpers : MonoBehaviour
{
    /// <summary>
    /// The first access with no instance creates a GameObject named "Helpers" with this component,
    /// and Awake then records it.
    /// </summary>
    public static Helpers Instance
    {
        get
        {
            if(instance==null)
                instance = new GameObject("Helpers").AddComponent<Helpers>();
            
            return instance;
        }
    }
    
    private static Helpers instance = null;
    private bool bHintFadeIn = true;
    private float fCrossFadeSpeed = 1.0f;
    
    public Stage stage;
    public DisplayObjectContainer contentHolder;
    
    public float scale;
    
    public float deviceAspect;
    public float maxAppAspect;
    public float minAppAspect;
    public float appAspect;
    public float aspectRelation;
    public float appOffset;
    
    public float contentOffSet;
    public float scaledContentOffSet;
    
    public float stageXOffset;
    
    public static bool analyticsInitialised = false;
    public static bool gameOver;
    
    private string[] coRoutineQueue;
    private string currentCoRoutine;
    private int insertIdx;
    private int retrieveIdx;
    private int numElements;
    public bool lockCoRoutine;
    public bool stopRequested;
    public bool coRoutineRunning;
    
    MovieClip mcCurrentHintGlow;
    MovieClip mcCurrentHintGlowA;
    
    float fHintFade;
    bool bShowingHint;
    
    MovieClip mcCrossFadeFrom;
    MovieClip mcCrossFadeTo;
    MovieClip mcBlackScreen;
    bool bCrossFading;
    bool bCrossFadeIn;
    float fCrossFade;
    
    void Awake()
    {
        // Whichever Helpers component wakes last becomes the shared instance.
        instance = this;
    }
    
    void Start()
    {
        if (MovieClipOverlayCameraBehaviour.instance == null)
        {
            Debug.Log("OverLayCam.Instance == null!");
            return;   
        }
        
        // get stage ref and content holder
        stage = MovieClipOverlayCameraBehaviour.instance.stage;
        contentHolder = new DisplayObjectContainer();
        stage.addChild(contentHolder);
        
        
        // This must run after stage and contentHolder are assigned, since it writes stage.x and
        // contentHolder's scale and x.
        calcAspectOffsets();
        
        // init arrays
        coRoutineQueue = new string[10];
        mcCurrentHintGlow = new MovieClip();
        mcCurrentHintGlowA = new MovieClip();
        
        // The black screen is only created here; crossFadeMovieClips adds it to contentHolder when
        // a fade begins.
        mcBlackScreen = new MovieClip("flas/stuff.swf:sort");
        mcBlackScreen.stop();
        mcBlackScreen.mouseEnabled = false;
        mcBlackScreen.alpha = 0.0f;
    }
    
    /// <summary>
    /// Example at 1920x1080: scale 1.8, deviceAspect 1.7778 clamped to 1.775, aspectRelation about
    /// 1.0016, appOffset about 1.5, contentOffSet 148.5 and scaledContentOffSet 82.5. At 1024x768
    /// both offsets are 0.
    /// </summary>
    void calcAspectOffsets()
    {
        // calc aspect offsets
        scale = Screen.height/600.0f;
        deviceAspect = (float)Screen.width/(float)Screen.height;
    
        maxAppAspect = 1.775f;
        minAppAspect = 1024f / 768f;
        // appAspect is clamped to [4/3, 1.775]. A device narrower than 4:3 gives an aspectRelation
        // below 1, which makes appOffset negative.
        appAspect = Mathf.Max(Mathf.Min(deviceAspect, maxAppAspect), minAppAspect);
        
        aspectRelation = deviceAspect / appAspect;
        appOffset = (aspectRelation-1.0f)*1065.0f*scale/2.0f;
        
        stageXOffset = appOffset;
        stage.x = appOffset;
        
        // set content scale
        contentHolder.scaleX = scale;
        contentHolder.scaleY = scale;
        // The offset grows linearly from 0 at 4:3 to 165 design units at 1.775, scaled to pixels
        // and halved.
        contentOffSet = (appAspect-minAppAspect)/(maxAppAspect-minAppAspect)*165.0f*scale/2.0f;
        
        scaledContentOffSet = contentOffSet / scale;
        
        //offset content according to aspect ratio
        contentHolder.x = contentOffSet;
    }

    void Update()
    {
        // This is recomputed every frame, so a screen size or orientation change is picked up
        // without any other call. Without the overlay camera's stage Start set nothing up.
        if (stage == null)
            return;
        calcAspectOffsets();
        
        if(bShowingHint)
            hintUpdate();
            
        if(bCrossFading)
            crossFadeUpdate();
    }
    

    /// <summary>
    /// When mcA is omitted, both glow references point to mc, so the coroutine and stopHintGlow can
    /// use both without null checks.
    /// </summary>
    public void startHintGlow(MovieClip mc, MovieClip mcA = null)
    {
        mcCurrentHintGlow = mc;
        
        if(mcA == null)
            mcCurrentHintGlowA = mc;
        else
            mcCurrentHintGlowA = mcA;
        
        // The coroutine is started by name so that stopHintGlow can stop it by the same name.
        StartCoroutine("startHintGlowCorout");
    }
    
    IEnumerator startHintGlowCorout()
    {
        // Calling stopHintGlow within these 8 seconds cancels the glow before it is shown.
        yield return new WaitForSeconds(8.0f);
        bShowingHint = true;
        bHintFadeIn = true;
        fHintFade = 0.0f;

        mcCurrentHintGlow.play();
        mcCurrentHintGlowA.play();

        // Each time the clip reaches "glow_stop" it is sent back to "glow_start". Every frame,
        // both clips take the alpha that hintUpdate computes.
        while(true)
        {
            mcCurrentHintGlow.setFrameLabel("glow_start");
            
            while(mcCurrentHintGlow.currentLabel != "glow_stop")
            {
                mcCurrentHintGlow.alpha = mcCurrentHintGlowA.alpha = fHintFade;
                yield return null;
            }
        }
    }
    
    public void stopHintGlow()
    {
        StopCoroutine("startHintGlowCorout");
        
        mcCurrentHintGlow.setFrameLabel("glow_stop");
        mcCurrentHintGlow.stop();
        
        mcCurrentHintGlowA.setFrameLabel("glow_stop");
        mcCurrentHintGlowA.stop();
        
        fHintFade = 0.0f;
        bShowingHint = false;
    }

    /// <summary>
    /// fHintFade ping-pongs between 0 and 1 by Time.fixedDeltaTime per Update call. With the
    /// default 0.02 that is 50 frames for each direction, whatever the real frame time.
    /// </summary>
    void hintUpdate()
    {
        if(bHintFadeIn)
            fHintFade += Time.fixedDeltaTime;
        else
            fHintFade -= Time.fixedDeltaTime;
            
        if(fHintFade >= 1.0f)
        {
           bHintFadeIn = false;
           fHintFade = 1.0f;
        }
        
        if(fHintFade <= 0.0f)
        {
           bHintFadeIn = true;
           fHintFade = 0.0f;
        }
    }
    
    /// <summary>
    /// The black screen fades in from 0 to 1, the coroutine swaps the clips while it is opaque, and
    /// then it fades back out. With a null mcFrom, the fade starts fully black with the fade-in
    /// skipped. At speed 1 and a fixed step of 0.02, each half takes 50 frames.
    /// </summary>
    public void crossFadeMovieClips(MovieClip mcFrom, MovieClip mcTo, float speed = 1.0f)
    {
        StopCoroutine("crossFadeMovieClipsCorout");
        mcCrossFadeFrom = mcFrom;
        mcCrossFadeTo = mcTo;
           
        fCrossFadeSpeed = speed;

        bCrossFading = true;
        bCrossFadeIn = true;   
        fCrossFade = 0.0f;
        
        if(mcFrom == null)
        {
            bCrossFadeIn = false;
            fCrossFade = 1.0f;
        }
        
        // The black screen is added last so that it draws above the existing content.
        contentHolder.addChild(mcBlackScreen);
        
        StartCoroutine("crossFadeMovieClipsCorout");
    }
    
    IEnumerator crossFadeMovieClipsCorout()
    {
    print("starting crossf");
        // This waits until crossFadeUpdate reaches full black and clears bCrossFadeIn.
        while(bCrossFadeIn)
        {
        yield return null;   
        }

        contentHolder.removeChild(mcBlackScreen);
        
        // The swap happens while the black screen covers everything. Re-adding the black screen
        // afterwards keeps it above the new clip for the fade-out.
        if(mcCrossFadeTo != null)
            contentHolder.addChild(mcCrossFadeTo);
            
        contentHolder.removeChild(mcCrossFadeFrom);
        
        if(mcCrossFadeTo != null)
        {
            contentHolder.addChild(mcBlackScreen);
        }
        else
        {
            print("crossFading: No TO movieclip");
            bCrossFading = false;
            StopCoroutine("crossFadeMovieClipsCorout");
        }
        
        // This waits for crossFadeUpdate to bring alpha back to 0, where it sets bCrossFadeIn to
        // true again.
        while(!bCrossFadeIn)
        {
            yield return null;
        }
        
        print ("done crossfading");
        contentHolder.removeChild(mcBlackScreen);
        bCrossFading = false;
    }
    
    /// <summary>
    /// bCrossFadeIn is also left true once a fade completes, so it means "fading in" only while
    /// crossFading() returns true.
    /// </summary>
    public bool crossFadingIn()
    {
        return bCrossFadeIn;
    }
    
    public bool crossFading()
    {
        return bCrossFading;
    }
    
    void crossFadeUpdate()
    {   
        if(bCrossFadeIn)
        {
            fCrossFade += Time.fixedDeltaTime * fCrossFadeSpeed;
            if(fCrossFade >= 1.0f)
            {
               bCrossFadeIn = false;
               fCrossFade = 1.0f;
            }
            
            mcBlackScreen.alpha = fCrossFade;
        }
        else
        {
            // With no target clip, the screen stays black and the fade ends here.
            if(mcCrossFadeTo == null)
            {
               bCrossFading = false;
               return;
            }
            
            fCrossFade -= Time.fixedDeltaTime * fCrossFadeSpeed;
            if(fCrossFade <= 0.0f)
            {
               bCrossFadeIn = true;
               fCrossFade = 0.0f;
            }

            mcBlackScreen.alpha = fCrossFade;
        }
    }
    
    // Unique random array 
    public static void uniqueRandom(ref int[] arr, int range)
    {
        // This needs arr.Length no greater than range, so that an unused index always remains. On
        // a collision, the lowest unused index is taken. Example: range 5 with draws 2, 2 gives
        // arr {2, 0}.
        bool[] used = new bool[range];

        for(int i=0; i<arr.Length; ++i)
        {
            // Min keeps a Random.value of exactly 1.0 from producing index range.
            int r = Mathf.Min((int)(range * UnityEngine.Random.value), range - 1);
            if(used[r]==true)
            {
                int ri=0;
                while(used[ri] == true)
                    ri++;
                r = ri;
            }
            
            used[r] = true;
            arr[i] = r;
        }
    }
    
    // Add button event to children movie clip
    public MovieClip addBtnEvent(MovieClip mc, int frameNo, string childName, string eventType, EventDispatcher.EventCallback callbackName, bool resetFirstFrame = false, bool disableLoop = false)
    {
        // The parent must show frameNo for the named child to exist. The parent is left stopped on
        // that frame.
        mc.gotoAndStop(frameNo);
        MovieClip btn = mc.getChildByName(childName) as MovieClip;
        
        if(disableLoop)
            btn.looping = false;
            
        if(resetFirstFrame)
            btn.gotoAndStop(1);
            
        btn.mouseEnabled = true;
        btn.addEventListener(eventType, callbackName);
        return btn;
    }
    
    /// <summary>
    /// Unlike addBtnEvent, this returns the parent to frame 1 after fetching the child.
    /// </summary>
    public MovieClip getChild(string childName, MovieClip mcParent, int frameNo, bool disableLoop = false)
    {
        mcParent.gotoAndStop(frameNo);
        MovieClip child = mcParent.getChildByName(childName) as MovieClip;
        child.stop();
        
        // Stop infinite loops in child animation clips
        if(disableLoop)
            child.looping = false;
       
        mcParent.gotoAndStop(1);
        
        return child;
    }
    
    /// <summary>
    /// Plays from the label until the clip moves to another label or stops. If it ran into the next
    /// label, it steps back one frame to rest on the label's last frame. Run it with StartCoroutine
    /// or yield on it.
    /// </summary>
    public IEnumerator playFrameLabel(string label, MovieClip m)
    {
            m.setFrameLabel(label);
            m.play();
               
            while(m.currentLabel == label && m.isPlaying)
            {
            yield return null;
            }
            
            if(m.currentLabel != label)
                m.gotoAndStop(m.currentFrame-1);
    }

}
/// <summary>
/// Both Unity callbacks have empty bodies, so this component has no runtime effect.
/// </summary>
public class KeepMusic : MonoBehaviour
{
    static bool bThemeStarted = false;

    void Awake()
    {
    }
    
    void OnLevelWasLoaded(int level)
    {
    }


}
