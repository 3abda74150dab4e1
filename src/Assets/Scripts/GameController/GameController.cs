/*
 * Runs one multiplayer match over Photon. The master client plays the monster and picks the level
 * from its stored character id. Every other client spawns a hunter, waits for the GetLevelPool RPC
 * to enable the chosen totems, offerings and barrels, then reports ready. PlayerReady counts
 * buffered ready calls and starts play once the room is full, with a 20-second fallback in Start.
 * During play, RPCs route damage, heals, offerings, cages and kills to level objects by id or
 * code, and bump the counters that ShowResultCanvas turns into experience, hunt points and
 * battle-pass points stored in ObscuredPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using SleekRender;
using taecg.tools.mobileFastShadow;
using Photon;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// The RPC methods below are invoked through this component's photonView, which
/// Photon.MonoBehaviour provides, so every client runs the same handler against its own copy of the
/// level.
/// </summary>
public class GameController : Photon.MonoBehaviour {
    /// <summary>
    /// Set from ObscuredPrefs in Start: true while the stored tutorial flag for this client's role
    /// is still 0, and while true it keeps TutorialLocator rescheduling itself every second.
    /// </summary>
    public bool tutorial;
    /// <summary>
    /// Each of these per-kind flags is set once its world message has been shown, so
    /// TutorialLocator shows each kind of tutorial at most once per match.
    /// </summary>
    public bool totemTutorial;
    public bool barrelTutorial;
    public bool offeringTutorial;
    public bool enemyTutorial;
    public bool cageTutorial;
    
    [Header("		Match result")]
    public GameObject pointLayer;
    public GameObject endMessage;
    public GameObject resultLine;
    public GameObject matchResultTitle;
    public GameObject pointSpaceLayer;
    public GameObject hunterPointsLayer;
    public GameObject battlepassPointsLayer;
    public GameObject characterPointsLayer;
    public GameObject exitButtonLayer;
    
    [Header("      Characters")]
    public GameObject[] monsters;
    /// <summary>
    /// Indexed directly by the stored CurrCharId on hunter clients; its Length also offsets the id
    /// on the master so that monster character ids map onto levelId 0 and up.
    /// </summary>
    public GameObject[] hunters;
    
    [Header("      Levels")]
    public GameObject[] levelBodys;
    public LevelController level;
    
    [Header("      Controller")]
    public CanvasGroup loading;
    public Canvas loadingCanvas;
    /// <summary>
    /// Only entries 0 and 1 are used: they fade in together at match start, fade out together when
    /// the result appears, and block raycasts only while visible.
    /// </summary>
    public CanvasGroup[] canvases;
    public CanvasController canvasController;
    public MobileFastShadow fastShadow;
    public GameObject cagePrefab;

    public Color plagueFogColor;
    public Color currFogColor;

    public GameObject stepArrow;

    [Header("   PLAYER LIST   ")]
    public List<PlayerController> hunterPlayers = new List<PlayerController>();

    /// <summary>
    /// Cages created by CreateCage and looked up by cageCode; GetCageDamage removes a cage from
    /// this list as soon as its hp reaches zero.
    /// </summary>
    public List<CageController> cages = new List<CageController>();
    
    /// <summary>
    /// Searched by specialId in GetTurrelDamage, which also prunes destroyed (null) entries while
    /// it iterates.
    /// </summary>
    public List<TurrelController> turrels = new List<TurrelController>();
    
    public PlayerController myPlayer;
    
    /// <summary>
    /// Totems still to destroy, set to the number of totem ids received in LevelSettingsApply;
    /// while it is 0, Update points the hunter's arrow at the monster.
    /// </summary>
    public int countOfTotems;
    
    public Text debugText;
    public Text countOfHuntersText;

    /// <summary>
    /// Decremented on the monster's client in CageKill for each caged hunter and shown in
    /// countOfHuntersText.
    /// </summary>
    public int countOfHunters;

    public int levelId;

    public MapController map;
    
    /// <summary>
    /// Number of PlayerReady RPCs received before the match started, compared against the room's
    /// MaxPlayers.
    /// </summary>
    private int countOfReadyPlayers;

    /// <summary>
    /// Set by whichever start path fires first, PlayerReady or the 20-second fallback in Start;
    /// both check it so LoadingCanvases and StartPlayer run once.
    /// </summary>
    public bool gameStart;

    public SleekRenderSettings _camEffect;
    /// <summary>
    /// Latched by MatchResult so the result sequence runs only once; it also switches Update from
    /// the gameplay vignette to the end-of-match camera effect.
    /// </summary>
    private bool getGameResult;
    private bool gameResultWin;

    /// <summary>
    /// Raw per-match action counts for this client; ShowResultCanvas multiplies them in place into
    /// experience points (totems and kills x10, offerings and cages x5).
    /// </summary>
    public int countForTotem;
    public int countForOffering;
    public int countForCage;
    public int countForKill;

    /// <summary>
    /// The monster's PlayerController as seen from this client; Update and TutorialLocator check it
    /// for null before using it.
    /// </summary>
    public PlayerController monsterPlayer;

    /// <summary>
    /// Builds a string of Length characters, each drawn uniformly from the 62 letters and digits in
    /// valid; for example Length 6 makes six calls of random.Next(0, 62), each an index into valid.
    /// A fresh System.Random is created on every call.
    /// </summary>
    public string RandomCharsGenerator(int Length)
    {
        const string valid = "QWERTYUIOPASDFGHJKLZXCVBNMqwertyuiopasdfghjklzxcvbnm1234567890";
        System.Random random = new System.Random();
        StringBuilder password = new StringBuilder(Length - 1);
        int pos;
 
        for (int checkPass = 0; checkPass < Length; checkPass++)
        {
            pos = random.Next(0, valid.Length);
            password.Append(valid[pos]);
        }
        return password.ToString();
    }

    /// <summary>
    /// Coroutine entry point: reads tutorial and graphics prefs, spawns this client's character
    /// through PhotonNetwork.Instantiate and, on the master, builds the level and signals ready.
    /// After 20 seconds it starts the match anyway if PlayerReady has not already done so.
    /// </summary>
    IEnumerator Start()
    {
        // Forces normal speed so the WaitForSeconds delays here and in the other coroutines run at
        // match pace.
        Time.timeScale = 1;
        
        // The master client is the monster in this code, so it reads the monster tutorial flag; a
        // stored 0 means that tutorial has not been completed.
        if (PhotonNetwork.isMasterClient)
        {
            tutorial = ObscuredPrefs.GetInt("TutorialMonster") == 0;
        }
        else
        {
            tutorial = ObscuredPrefs.GetInt("TutorialHunter") == 0;
        }
        
        // Graph defaults to 2 when unset; values below 2 turn off the mobile fast-shadow object,
        // and LevelSettingsApply reads the same key for depth rendering.
        if (ObscuredPrefs.GetInt("Graph", 2) < 2)
        {
            fastShadow.gameObject.SetActive(false);
        }
        
        if (PhotonNetwork.isMasterClient)
        {
            // Monster character ids follow the hunter ids, so subtracting hunters.Length yields
            // the level index: with 4 hunters, CurrCharId 5 gives levelId 1, picking monsters[1]
            // and levelBodys[1].
            levelId = ObscuredPrefs.GetInt("CurrCharId") - hunters.Length;
            
            debugText.gameObject.SetActive(false);
            countOfHuntersText.gameObject.SetActive(true);
            
            level = levelBodys[levelId].GetComponent<LevelController>();
            level.GetComponent<AudioSource>().Play();
		
            // Spawns the monster at a random offset of up to 4 units on X and Z around the level's
            // monster spawn point, in Photon group 0.
            PhotonNetwork.Instantiate(monsters[levelId].name, level.monsterSpawn.position + new Vector3(Random.Range(-4f, 4f), 0f, Random.Range(-4f, 4f)), Quaternion.identity, 0);

            // AllBuffered stores the call in the room, so hunters that join later also receive it
            // and count the master as ready.
            photonView.RPC("PlayerReady", PhotonTargets.AllBuffered);
            map.OnStart(level);
        }
        else
        {
            // Hunters spawn near the world origin; LevelSettingsApply moves them to the level's
            // hunter spawn once GetLevelPool arrives.
            PhotonNetwork.Instantiate(hunters[ObscuredPrefs.GetInt("CurrCharId")].name, 
                new Vector3(Random.Range(-4f, 4f), 0f, Random.Range(-4f, 4f)), 
                Quaternion.identity, 
                0);
        }

        if (PhotonNetwork.isMasterClient)
        {
            // level is assigned in Start only on the master, so building the level and fading the
            // loading screen happen here only there; hunters fade loading in LevelSettingsApply.
            level.Construct();
            
            StartCoroutine(LoadingProcess());
        }
        
        // Fallback start: if PlayerReady has not started the match within 20 seconds, for example
        // in a room whose MaxPlayers is 1 where the ready count never starts it, the match starts
        // here.
        yield return new WaitForSeconds(20);
        
        if (!gameStart)
        {
            StartCoroutine(LoadingCanvases());
            myPlayer.StartPlayer();
            gameStart = true;
        }
    }

    /// <summary>
    /// Only the first call has effect because getGameResult latches; later results are ignored, and
    /// ShowResultCanvas, which multiplies counters in place, runs once.
    /// </summary>
    public void MatchResult(bool win)
    {
        if (getGameResult)
        {
            return;
        }
        
        gameResultWin = win;
        
        getGameResult = true;
        
        StartCoroutine(ShowResultCanvas());
    }
	
    /// <summary>
    /// Plays the end screen step by step: fades the gameplay canvases out and the loading canvas
    /// in, counts up base, per-action and bonus experience, adds it to the current character, then
    /// awards hunt points and battle-pass points and finally reveals the exit button. Each number
    /// is animated by counting one per short wait, so the screen lasts longer for larger totals.
    /// </summary>
    IEnumerator ShowResultCanvas()
    {
        pointLayer.SetActive(true);
        canvases[0].blocksRaycasts = false;
        canvases[1].blocksRaycasts = false;
        canvasController.waitingStartPlayersText.gameObject.SetActive(false);
        
        // Both gameplay canvases fade at 1 alpha per second, so from full opacity this takes about
        // one second; only canvases[0] is checked to end the loop.
        while (canvases[0].alpha > 0)
        {
            canvases[0].alpha = Mathf.MoveTowards(canvases[0].alpha, 0, Time.deltaTime);
            canvases[1].alpha = Mathf.MoveTowards(canvases[1].alpha, 0, Time.deltaTime);
            
            yield return null;
        }

        loadingCanvas.gameObject.SetActive(true);
        
        while (loadingCanvas.GetComponent<CanvasGroup>().alpha < 1f)
        {
            loadingCanvas.GetComponent<CanvasGroup>().alpha =
                Mathf.MoveTowards(loadingCanvas.GetComponent<CanvasGroup>().alpha, 1f, Time.deltaTime);
            yield return null;
        }
        
        //RESULTS

        endMessage.SetActive(true);

        // Base experience for the outcome: 25 for a win, 5 for a loss, shown in row 0 of
        // pointSpaceLayer.
        int _winResult = 0;

        if (gameResultWin)
        {
            _winResult = 25;
            pointSpaceLayer.transform.GetChild(0).GetComponent<Text>().text = "win";
            endMessage.GetComponent<Text>().text = "you win";
        }
        else
        {
            _winResult = 5;
            pointSpaceLayer.transform.GetChild(0).GetComponent<Text>().text = "die";
            endMessage.GetComponent<Text>().text = "you die";
        }

        // Rows 1 to 3 depend on role, and the counters become points here: a hunter with 2 totems,
        // 1 offering and 0 cages ends with 20, 5 and 0.
        if (!myPlayer.monster)
        {
            countForTotem *= 10;
            countForOffering *= 5;
            countForCage *= 5;
            
            pointSpaceLayer.transform.GetChild(1).GetComponent<Text>().text = "destroy totems";
            pointSpaceLayer.transform.GetChild(2).GetComponent<Text>().text = "destroy offerings";
            pointSpaceLayer.transform.GetChild(3).GetComponent<Text>().text = "destroy cage";
        }
        else
        {
            countForKill *= 10;
            countForOffering *= 5;
            countForCage *= 5;
            
            pointSpaceLayer.transform.GetChild(1).GetComponent<Text>().text = "activate offerings";
            pointSpaceLayer.transform.GetChild(2).GetComponent<Text>().text = "hunter in cage";
            pointSpaceLayer.transform.GetChild(3).GetComponent<Text>().text = "kill hunter";
        }
        
        // Shows the stored double-experience balance before any of it is spent further down.
        pointSpaceLayer.transform.GetChild(5).GetChild(2).GetComponent<Text>().text = ObscuredPrefs.GetInt("X2Exp").ToString();

        yield return new WaitForSeconds(1);

        resultLine.GetComponent<SimpleAnim>().OnStart();
        
        matchResultTitle.SetActive(true);
        matchResultTitle.GetComponent<SimpleAnim>().OnStart();
        
        yield return new WaitForSeconds(.5f);
        
        pointSpaceLayer.GetComponent<SimpleAnim>().OnStart();
        
        yield return new WaitForSeconds(.5f);
        
        int _cache = 0;
        
        // Each row below resets _cache and counts from 0 to its target in steps of 0.025 seconds,
        // so 50 points take about 1.25 seconds.
        pointSpaceLayer.transform.GetChild(0).GetChild(0).GetComponent<SimpleAnim>().OnStart();
        
        while (_cache < _winResult)
        {
            yield return new WaitForSeconds(0.025f);
            
            _cache++;
            
            pointSpaceLayer.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = _cache.ToString();
        }
        
        yield return new WaitForSeconds(.250f);
        
        
        
        _cache = 0;
        
        pointSpaceLayer.transform.GetChild(1).GetChild(0).GetComponent<SimpleAnim>().OnStart();
        
        // Row 1 counts totem points for hunters and offering points for the monster, matching the
        // labels set above.
        if (!myPlayer.monster)
        {
            while (_cache < countForTotem)
            {
                yield return new WaitForSeconds(0.025f);
                
                _cache++;
            
                pointSpaceLayer.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = _cache.ToString();
            }
        }
        else
        {
            while (_cache < countForOffering)
            {
                yield return new WaitForSeconds(0.025f);
                
                _cache++;
            
                pointSpaceLayer.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = _cache.ToString();
            }
        }
        
        yield return new WaitForSeconds(.250f);
        
        
        
        _cache = 0;
        
        pointSpaceLayer.transform.GetChild(2).GetChild(0).GetComponent<SimpleAnim>().OnStart();
        
        // Row 2 counts offering points for hunters and cage points for the monster.
        if (!myPlayer.monster)
        {
            while (_cache < countForOffering)
            {
                yield return new WaitForSeconds(0.025f);
                
                _cache++;
            
                pointSpaceLayer.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = _cache.ToString();
            }
        }
        else
        {
            while (_cache < countForCage)
            {
                yield return new WaitForSeconds(0.025f);
                
                _cache++;
            
                pointSpaceLayer.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = _cache.ToString();
            }
        }

        yield return new WaitForSeconds(.250f);
        
        _cache = 0;
        
        pointSpaceLayer.transform.GetChild(3).GetChild(0).GetComponent<SimpleAnim>().OnStart();
        
        // Row 3 counts cage points for hunters and kill points for the monster.
        if (!myPlayer.monster)
        {
            while (_cache < countForCage)
            {
                yield return new WaitForSeconds(0.025f);
                
                _cache++;
            
                pointSpaceLayer.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = _cache.ToString();
            }
        }
        else
        {
            while (_cache < countForKill)
            {
                yield return new WaitForSeconds(0.025f);
                
                _cache++;
            
                pointSpaceLayer.transform.GetChild(3).GetChild(0).GetComponent<Text>().text = _cache.ToString();
            }
        }
        
        
        
        yield return new WaitForSeconds(.25f);
        
        int finalResultExp = 0;
        _cache = 0;
        pointSpaceLayer.transform.GetChild(4).GetComponent<SimpleAnim>().OnStart();
        
        int target = 0;

        if (!myPlayer.monster)
        {
            // Total match experience before any bonus; continuing the hunter example after a win,
            // 20 + 5 + 0 + 25 = 50.
            target = countForCage + countForOffering + countForTotem + _winResult;
        }
        else
        {
            target = countForKill + countForCage + countForOffering + _winResult;
        }
        
        while (_cache < target)
        {
            yield return new WaitForSeconds(0.025f);
                
            _cache++;
            finalResultExp++;
            
            pointSpaceLayer.transform.GetChild(4).GetComponent<Text>().text = finalResultExp.ToString();
        }
        
        yield return new WaitForSeconds(.25f);
        
        //points plus

        int _countOfX2Exp = 0;

        // Double experience adds up to target bonus points, taken from the stored balance: with
        // X2Exp 30 and target 50, 30 points are added and X2Exp becomes 0; with X2Exp 80 it
        // becomes 30.
        if (ObscuredPrefs.GetInt("X2Exp") >= target)
        {
            _countOfX2Exp = target;
            
            ObscuredPrefs.SetInt("X2Exp", ObscuredPrefs.GetInt("X2Exp") - target);
        }
        else
        {
            _countOfX2Exp = ObscuredPrefs.GetInt("X2Exp");
            
            ObscuredPrefs.SetInt("X2Exp", 0);
        }

        if (_countOfX2Exp > 0)
        {
            pointSpaceLayer.transform.GetChild(5).GetChild(2).GetComponent<SimpleAnim>().OnStart();
            pointSpaceLayer.transform.GetChild(4).GetComponent<SimpleAnim>().OnStart();
            
            // Counts the bonus into finalResultExp while the displayed balance falls from its
            // pre-spend value to the stored remainder, since the prefs were already updated above.
            while (_countOfX2Exp > 0)
            {
                yield return new WaitForSeconds(0.025f);
                
                _countOfX2Exp--;
                
                pointSpaceLayer.transform.GetChild(5).GetChild(2).GetComponent<Text>().text = 
                    "" + (ObscuredPrefs.GetInt("X2Exp") + _countOfX2Exp);
                
                finalResultExp++;
                
                pointSpaceLayer.transform.GetChild(4).GetComponent<Text>().text = finalResultExp.ToString();
            }
        }
        
        yield return new WaitForSeconds(.25f);
        
        // The character panel shows the current skin's icon and the character name from the local
        // PlayerController.
        characterPointsLayer.transform.GetChild(3).GetChild(0).GetComponent<Image>().sprite = myPlayer.characterIcons[myPlayer.skinId];
        characterPointsLayer.transform.GetChild(4).GetComponent<Text>().text = myPlayer.characterName;
        
        // Experience is stored per character under a key built from CurrCharId; NextLevelStep is
        // the threshold for the next level, and 0 is shown as max.
        int _currExp = ObscuredPrefs.GetInt("Char_" + ObscuredPrefs.GetInt("CurrCharId") + "CExp");
        int _nextExp = ObscuredPrefs.GetInt("NextLevelStep");
        
        if (_nextExp == 0)
        {
            characterPointsLayer.transform.GetChild(5).GetComponent<Text>().text = "max";
        }
        else
        {
            characterPointsLayer.transform.GetChild(5).GetComponent<Text>().text = _currExp + " / " + _nextExp;
        }

        // The bar fills at most to 1; for example 100 of 200 gives 0.5.
        if (_currExp >= _nextExp)
        {
            characterPointsLayer.transform.GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = 1;
        }
        else
        {
            characterPointsLayer.transform.GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = (float) _currExp / (float) _nextExp;
        }
        
        characterPointsLayer.GetComponent<SimpleAnim>().OnStart();
        
        yield return new WaitForSeconds(.25f);
        
        // Adds the whole match total, bonus included, to the character's stored experience before
        // the count-up animation below.
        ObscuredPrefs.SetInt("Char_" + ObscuredPrefs.GetInt("CurrCharId") + "CExp", 
            ObscuredPrefs.GetInt("Char_" + ObscuredPrefs.GetInt("CurrCharId") + "CExp") + finalResultExp);
        
        _currExp = ObscuredPrefs.GetInt("Char_" + ObscuredPrefs.GetInt("CurrCharId") + "CExp");
        
        // Counts down the gained points while the display climbs to the new total: with 100
        // stored, 80 gained and a threshold of 200, the text runs from 101 / 200 to 180 / 200 and
        // the bar from 0.505 to 0.9; at max level the loop only waits.
        while (finalResultExp > 0)
        {
            yield return new WaitForSeconds(0.025f);
            
            finalResultExp--;
            if (_nextExp == 0)
                continue;
                
            characterPointsLayer.transform.GetChild(5).GetComponent<Text>().text = 
                (_currExp - finalResultExp) + " / " + _nextExp;
            
            // The bar stops updating once the running total passes the threshold; since the total
            // rises by 1 each step, the last value set is 1.
            if (_currExp - finalResultExp <= _nextExp)
            {
                characterPointsLayer.transform.GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = 
                    (float) (_currExp - finalResultExp) / _nextExp;
            }
        }

        yield return new WaitForSeconds(.25f);
        
        
        
        // Hunt points start by showing the stored double-hunt-point balance.
        hunterPointsLayer.transform.GetChild(4).GetChild(2).GetComponent<Text>().text = ObscuredPrefs.GetInt("X2Hp").ToString();

        hunterPointsLayer.GetComponent<SimpleAnim>().OnStart();
        
        yield return new WaitForSeconds(.25f);
        
        // Base hunt points are 27 to 35 (the integer Random.Range excludes 36), capped by
        // CurrTimeHP; a CurrTimeHP of 20 gives 20.
        int _finalHP = Random.Range(27, 36);
        if (_finalHP > ObscuredPrefs.GetInt("CurrTimeHP"))
        {
            _finalHP = ObscuredPrefs.GetInt("CurrTimeHP");
        }
        
        target = 0;
        
        while (target < _finalHP)
        {
            yield return new WaitForSeconds(.025f);
            
            target++;
            hunterPointsLayer.transform.GetChild(2).GetComponent<Text>().text = target.ToString();
        }
        
        yield return new WaitForSeconds(.25f);
        
        int _countOfX2Hp = 0;
        
        // Same doubling rule as experience: up to target bonus points, taken from the X2Hp
        // balance.
        if (ObscuredPrefs.GetInt("X2Hp") >= target)
        {
            _countOfX2Hp = target;
            
            ObscuredPrefs.SetInt("X2Hp", ObscuredPrefs.GetInt("X2Hp") - target);
        }
        else
        {
            _countOfX2Hp = ObscuredPrefs.GetInt("X2Hp");
            
            ObscuredPrefs.SetInt("X2Hp", 0);
        }

        if (_countOfX2Hp > 0)
        {
            hunterPointsLayer.transform.GetChild(4).GetChild(2).GetComponent<SimpleAnim>().OnStart();
            hunterPointsLayer.transform.GetChild(2).GetComponent<SimpleAnim>().OnStart();
            
            while (_countOfX2Hp > 0)
            {
                // The bonus ticks at 0.05 seconds, twice as slow as the experience bonus.
                yield return new WaitForSeconds(0.05f);

                _countOfX2Hp--;

                hunterPointsLayer.transform.GetChild(4).GetChild(2).GetComponent<Text>().text = 
                    "" + (ObscuredPrefs.GetInt("X2Hp") + _countOfX2Hp);

                target++;
                hunterPointsLayer.transform.GetChild(2).GetComponent<Text>().text = target.ToString();
            }
        }

        // Adds base plus bonus hunt points, then saves ObscuredPrefs, which also writes the
        // experience and double-point balances changed above.
        ObscuredPrefs.SetInt("HuntPoints", ObscuredPrefs.GetInt("HuntPoints") + target);

        ObscuredPrefs.Save();
        
        yield return new WaitForSeconds(.25f);
        
        battlepassPointsLayer.GetComponent<SimpleAnim>().OnStart();
        
        // Battle-pass points are 5 to 10, capped so this step does not push CurrBP past 5000: with
        // CurrBP 4995 and a roll of 8, only 5 are awarded and CurrBP becomes 5000.
        int finalBPpoints = Random.Range(5, 11);
        
        if ((ObscuredPrefs.GetInt("CurrBP") + finalBPpoints) > 5000)
        {
            finalBPpoints = 5000 - ObscuredPrefs.GetInt("CurrBP");
            ObscuredPrefs.SetInt("CurrBP", 5000);
        }
        else
        {
            ObscuredPrefs.SetInt("CurrBP", ObscuredPrefs.GetInt("CurrBP") + finalBPpoints);
        }
        
        yield return new WaitForSeconds(.25f);
        
        target = 0;
        
        battlepassPointsLayer.transform.GetChild(1).GetComponent<SimpleAnim>().OnStart();
        
        while (target < finalBPpoints)
        {
            yield return new WaitForSeconds(.05f);

            target++;

            battlepassPointsLayer.transform.GetChild(1).GetComponent<Text>().text = target.ToString();
        }
        
        yield return new WaitForSeconds(.5f);
        
        // Fades the exit button in over about half a second and only then lets it receive clicks.
        while (exitButtonLayer.GetComponent<CanvasGroup>().alpha < 1)
        {
            exitButtonLayer.GetComponent<CanvasGroup>().alpha = Mathf.MoveTowards(
                exitButtonLayer.GetComponent<CanvasGroup>().alpha, 1, Time.deltaTime * 2);

            yield return null;
        }

        exitButtonLayer.GetComponent<CanvasGroup>().blocksRaycasts = true;
    }
    
	/// <summary>
	/// Each frame before the result, eases the shared post-process vignette toward a menu or
	/// gameplay setting and, for hunters once no totems remain, aims and fades the arrow toward the
	/// monster. After the result it widens the vignette and, on a loss, tints the image toward
	/// white.
	/// </summary>
	void Update ()
	{
        if (getGameResult == false)
        {
            // Before the result, nothing in Update runs until _camEffect is assigned.
            if (_camEffect == null)
            {
                return;
            }
            
            if (canvasController.menuLayer.activeInHierarchy)
            {
                // Vignette radii move at 0.5 per second: an open menu pulls the begin radius to 0
                // and expand to 1.2, otherwise they settle at 0.7 and 1.34.
                _camEffect.vignetteBeginRadius = Mathf.MoveTowards(_camEffect.vignetteBeginRadius, 0f, Time.deltaTime / 2);
                _camEffect.vignetteExpandRadius = Mathf.MoveTowards(_camEffect.vignetteExpandRadius, 1.2f, Time.deltaTime / 2);
            }
            else
            {
                _camEffect.vignetteBeginRadius = Mathf.MoveTowards(_camEffect.vignetteBeginRadius, 0.7f, Time.deltaTime / 2);
                _camEffect.vignetteExpandRadius = Mathf.MoveTowards(_camEffect.vignetteExpandRadius, 1.34f, Time.deltaTime / 2);
            }
            
            if (!myPlayer.monster)
            {
                if ((countOfTotems == 0))
                {
                    if (monsterPlayer != null)
                    {
                        // The arrow's Z rotation is the player's yaw minus the yaw that faces the
                        // monster, so it points toward the monster relative to where the player is
                        // facing.
                        Quaternion tQ = Quaternion.LookRotation(monsterPlayer.transform.position - myPlayer.transform.position);
                        Vector3 dT = myPlayer.transform.eulerAngles - tQ.eulerAngles;
                        
                        stepArrow.transform.eulerAngles = new Vector3(0f, 0f, dT.y);

                        // The arrow fades in at 4 alpha per second while the monster is more than
                        // 25 units away and fades out when it is closer.
                        if (Vector3.Distance(myPlayer.transform.position, monsterPlayer.transform.position) > 25f)
                        {
                            stepArrow.GetComponent<CanvasGroup>().alpha =
                                Mathf.MoveTowards(stepArrow.GetComponent<CanvasGroup>().alpha, 1, Time.deltaTime * 4);
                        }
                        else
                        {
                            stepArrow.GetComponent<CanvasGroup>().alpha =
                                Mathf.MoveTowards(stepArrow.GetComponent<CanvasGroup>().alpha, 0, Time.deltaTime * 4);
                        }
                    }
                }
            }
        }
        else
        {
            if (!gameResultWin)
            {
                // Only a loss lerps colorize toward white; both outcomes widen the vignette toward
                // 1.6.
                _camEffect.colorize = Color.Lerp(_camEffect.colorize, new Color32(255,255,255,255), Time.deltaTime * 5);
            }
            
            _camEffect.vignetteBeginRadius = Mathf.MoveTowards(_camEffect.vignetteBeginRadius, 0f, Time.deltaTime / 2);
            _camEffect.vignetteExpandRadius = Mathf.MoveTowards(_camEffect.vignetteExpandRadius, 1.6f, Time.deltaTime / 2);
        }
    }
    


    /// <summary>
    /// Starts the repeating TutorialLocator scan and shows the role-specific opening message in the
    /// interface panel.
    /// </summary>
    public void StartTutorial()
    {
        StartCoroutine(TutorialLocator());
        
        canvasController.tutorialInterfaceMessage.SetActive(true);
        
        if (myPlayer.monster)
        {
            canvasController.tutorialInterfaceMessage
                .GetComponent<TutorialMessageTextController>()
                .WriteMessage(-1, LocalizationManager.GetTranslation("TutorialStartMonster"), true);
        }
        else
        {
            canvasController.tutorialInterfaceMessage
                .GetComponent<TutorialMessageTextController>()
                .WriteMessage(-1, LocalizationManager.GetTranslation("TutorialStartHunter"), false);
        }
    }

    /// <summary>
    /// Shows the late-game message and marks this role's tutorial as done in ObscuredPrefs, so
    /// Start reads a nonzero flag and leaves tutorial false in later matches.
    /// </summary>
    public void LateGameTutorial()
    {
        if (myPlayer.monster)
        {
            canvasController.tutorialInterfaceMessage
                .GetComponent<TutorialMessageTextController>()
                .WriteMessage(-1, LocalizationManager.GetTranslation("TutorialLateGameMonster"), true);
        }
        else
        {
            canvasController.tutorialInterfaceMessage
                .GetComponent<TutorialMessageTextController>()
                .WriteMessage(-1, LocalizationManager.GetTranslation("TutorialLateGameHunter"), true);
        }

        if (myPlayer.monster)
        {
            ObscuredPrefs.SetInt("TutorialMonster", 1);
        }
        else
        {
            ObscuredPrefs.SetInt("TutorialHunter", 1);
        }
    }
    
    /// <summary>
    /// Once per second while tutorial is true, looks for the first object of each not-yet-shown
    /// kind that is within 10 units and in front of the camera, and attaches a world-space message
    /// to it. Each kind is shown once because its flag is set when its message appears. The
    /// coroutine reschedules itself with StartCoroutine rather than looping.
    /// </summary>
    IEnumerator TutorialLocator()
    {
        //totems

        if (!totemTutorial)
        {
            for (int i = 0; i < level.totems.Length; i++)
            {
                if (level.totems[i] != null)
                {
                    if (level.totems[i].activeInHierarchy)
                    {
                        if (Vector3.Distance(myPlayer.transform.position, level.totems[i].transform.position) < 10)
                        {
                            var heading = level.totems[i].transform.position - myPlayer.mainCamera.transform.position;

                            // A positive dot product with the camera's forward vector means the
                            // object is in front of the camera, not behind it; every kind below
                            // uses the same test.
                            if (Vector3.Dot(myPlayer.mainCamera.transform.forward, heading) > 0)
                            {
                                GameObject currMessage = Instantiate(canvasController.tutorialWorldMessage,
                                    canvasController.transform, false);

                                // The new message is given the target transform and the player's
                                // camera so it can follow the object on screen.
                                currMessage.GetComponent<TutorialMessageTextController>().GetTarget(level.totems[i].transform, myPlayer.mainCamera, this, 0);
                                
                                if (myPlayer.monster)
                                {
                                    currMessage.GetComponent<TutorialMessageTextController>().WriteMessage(-1, LocalizationManager.GetTranslation("TutorialTotemMonster"), true);
                                }
                                else
                                {
                                    currMessage.GetComponent<TutorialMessageTextController>().WriteMessage(-1, LocalizationManager.GetTranslation("TutorialTotemHunter"), false);
                                }

                                totemTutorial = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        
        //barrels
    
        if (!barrelTutorial)
        {
            for (int i = 0; i < level.barrels.Length; i++)
            {
                if (level.barrels[i] != null)
                {
                    if (level.barrels[i].activeInHierarchy)
                    {
                        if (Vector3.Distance(myPlayer.transform.position, level.barrels[i].transform.position) < 10)
                        {
                            var heading = level.barrels[i].transform.position - myPlayer.mainCamera.transform.position;

                            if (Vector3.Dot(myPlayer.mainCamera.transform.forward, heading) > 0)
                            {
                                GameObject currMessage = Instantiate(canvasController.tutorialWorldMessage,
                                    canvasController.transform, false);

                                currMessage.GetComponent<TutorialMessageTextController>().GetTarget(level.barrels[i].transform, myPlayer.mainCamera, this,1);
                                
                                if (myPlayer.monster)
                                {
                                    currMessage.GetComponent<TutorialMessageTextController>().WriteMessage(-1, LocalizationManager.GetTranslation("TutorialBarrelMonster"), true);
                                }
                                else
                                {
                                    currMessage.GetComponent<TutorialMessageTextController>().WriteMessage(-1, LocalizationManager.GetTranslation("TutorialBarrelHunter"), false);
                                }

                                barrelTutorial = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        
        //offerings
    
        if (!offeringTutorial)
        {
            for (int i = 0; i < level.offerings.Length; i++)
            {
                if (level.offerings[i].activeInHierarchy)
                {
                    if (Vector3.Distance(myPlayer.transform.position, level.offerings[i].transform.position) < 10)
                    {
                        var heading = level.offerings[i].transform.position - myPlayer.mainCamera.transform.position;

                        if (Vector3.Dot(myPlayer.mainCamera.transform.forward, heading) > 0)
                        {
                            GameObject currMessage = Instantiate(canvasController.tutorialWorldMessage,
                                canvasController.transform, false);

                            currMessage.GetComponent<TutorialMessageTextController>().GetTarget(level.offerings[i].transform, myPlayer.mainCamera, this, 2);

                            if (myPlayer.monster)
                            {
                                currMessage.GetComponent<TutorialMessageTextController>().WriteMessage(-1, LocalizationManager.GetTranslation("TutorialOfferMonster"), true);
                            }
                            else
                            {
                                currMessage.GetComponent<TutorialMessageTextController>().WriteMessage(-1, LocalizationManager.GetTranslation("TutorialOfferHunter"), false);
                            }

                            offeringTutorial = true;
                            break;
                        }
                    }
                }
            }
        }
        
        //cages
        
        if (!cageTutorial)
        {
            // Cages come from the cages list rather than from the level, so only cages created by
            // CreateCage are considered.
            for (int i = 0; i < cages.Count; i++)
            {
                if (cages[i].gameObject.activeInHierarchy)
                {
                    if (Vector3.Distance(myPlayer.transform.position, cages[i].transform.position) < 10)
                    {
                        var heading = cages[i].transform.position - myPlayer.mainCamera.transform.position;

                        if (Vector3.Dot(myPlayer.mainCamera.transform.forward, heading) > 0)
                        {
                            GameObject currMessage = Instantiate(canvasController.tutorialWorldMessage,
                                canvasController.transform, false);

                            currMessage.GetComponent<TutorialMessageTextController>().GetTarget(cages[i].transform, myPlayer.mainCamera, this,2);

                            if (myPlayer.monster)
                            {
                                currMessage.GetComponent<TutorialMessageTextController>().WriteMessage(-1, LocalizationManager.GetTranslation("TutorialCageMonster"), true);
                            }
                            else
                            {
                                currMessage.GetComponent<TutorialMessageTextController>().WriteMessage(-1, LocalizationManager.GetTranslation("TutorialCageHunter"), false);
                            }

                            cageTutorial = true;
                            break;
                        }
                    }
                }
            }
        }

        //enemy
        
        if (!enemyTutorial)
        {
            // The monster's message goes to the first listed hunter in range; a hunter's message
            // goes to the single monster.
            if (myPlayer.monster)
            {
                for (int i = 0; i < hunterPlayers.Count; i++)
                {
                    if (hunterPlayers[i] != null)
                    {
                        if (Vector3.Distance(myPlayer.transform.position, hunterPlayers[i].transform.position) < 10)
                        {
                            var heading = hunterPlayers[i].transform.position - myPlayer.mainCamera.transform.position;

                            if (Vector3.Dot(myPlayer.mainCamera.transform.forward, heading) > 0)
                            {
                                GameObject currMessage = Instantiate(canvasController.tutorialWorldMessage,
                                    canvasController.transform, false);

                                currMessage.GetComponent<TutorialMessageTextController>().GetTarget(hunterPlayers[i].transform, myPlayer.mainCamera, this, 3);

                                currMessage.GetComponent<TutorialMessageTextController>().WriteMessage(-1, LocalizationManager.GetTranslation("TutorialEnemyMonster"), true);
                                


                                enemyTutorial = true;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                if (monsterPlayer != null)
                {
                    if (Vector3.Distance(myPlayer.transform.position, monsterPlayer.transform.position) < 10)
                    {
                        var heading = monsterPlayer.transform.position - myPlayer.mainCamera.transform.position;

                        if (Vector3.Dot(myPlayer.mainCamera.transform.forward, heading) > 0)
                        {
                            GameObject currMessage = Instantiate(canvasController.tutorialWorldMessage,
                                canvasController.transform, false);

                            currMessage.GetComponent<TutorialMessageTextController>()
                                .GetTarget(monsterPlayer.transform, myPlayer.mainCamera, this, 3);

                            currMessage.GetComponent<TutorialMessageTextController>().WriteMessage(-1, LocalizationManager.GetTranslation("TutorialEnemyHunter"), false);
                                

                            enemyTutorial = true;
                        }
                    }
                }
            }
        }
        
        yield return new WaitForSeconds(1f);
        
        // Rescheduling continues every second while tutorial stays true.
        if (tutorial)
        {
            StartCoroutine(TutorialLocator());
        }
    }

    /// <summary>
    /// On receipt, hands the level id and the ids of totems, offerings and barrels to a coroutine,
    /// because setup must wait until myPlayer exists.
    /// </summary>
    [PunRPC]
    public void GetLevelPool(int lvlId, int[] totems, int[] offerings, int[] barrels)
    {
        StartCoroutine(LevelSettingsApply(lvlId, totems, offerings, barrels));
    }

    /// <summary>
    /// Waits until myPlayer is set, then enables the chosen objects, moves the hunter to the
    /// level's hunter spawn, copies the level's camera settings into the local post-process, fades
    /// out loading and reports ready with a buffered PlayerReady.
    /// </summary>
    IEnumerator LevelSettingsApply(int lvlId, int[] totems, int[] offerings, int[] barrels)
    {
        while (myPlayer == null)
        {
            yield return new WaitForEndOfFrame();
        }
        
        levelId = lvlId;

        // The totem count is the number of ids sent, even if an id matches no totem in the level.
        countOfTotems = totems.Length;

        debugText.text = "totems left: " + countOfTotems;
        
        level = levelBodys[levelId].GetComponent<LevelController>();
        level.GetComponent<AudioSource>().Play();

        for (int i = 0; i < totems.Length; i++)
        {
            for (int j = 0; j < level.totems.Length; j++)
            {
                // Ids are matched linearly and only the first object with each id is activated;
                // offerings and barrels below follow the same pattern.
                if (level.totems[j].GetComponent<TotemController>().totemId == totems[i])
                {
                    level.totems[j].SetActive(true);

                    break;
                }
            }
        }
        
        for (int i = 0; i < offerings.Length; i++)
        {
            for (int j = 0; j < level.offerings.Length; j++)
            {
                if (level.offerings[j].GetComponent<OfferController>().offerId == offerings[i])
                {
                    level.offerings[j].SetActive(true);

                    break;
                }
            }
        }
        
        for (int i = 0; i < barrels.Length; i++)
        {
            for (int j = 0; j < level.barrels.Length; j++)
            {
                if (level.barrels[j].GetComponent<BarrelController>().barrelId == barrels[i])
                {
                    level.barrels[j].SetActive(true);

                    break;
                }
            }
        }
        
        // Places the hunter at a random offset of up to 4 units on X and Z around the level's
        // hunter spawn.
        myPlayer.transform.position = level.huntersSpawn.position + new Vector3(Random.Range(-4f, 4f), 0f, Random.Range(-4f, 4f));

        map.OnStart(level);

        // Depth in forward rendering is enabled only for level 1 and only when Graph is above 0.
        if (ObscuredPrefs.GetInt("Graph", 2) > 0)
        {
            if (lvlId == 1)
            {
                myPlayer.mainCamera.GetComponent<EnableCameraDepthInForward>().enabled = true;
            }
        }
        
        // Copies bloom, colorize, vignette and brightness-contrast values field by field from the
        // level into this player's own SleekRenderPostProcess settings.
        SleekRenderPostProcess localCamEffect = myPlayer.GetComponentInChildren<SleekRenderPostProcess>();

        localCamEffect.settings.bloomEnabled = level.levelCameraSettings.bloomEnabled;
        localCamEffect.settings.bloomThreshold = level.levelCameraSettings.bloomThreshold;
        localCamEffect.settings.bloomIntensity = level.levelCameraSettings.bloomIntensity;
        localCamEffect.settings.bloomTint = level.levelCameraSettings.bloomTint;

        localCamEffect.settings.colorizeEnabled = level.levelCameraSettings.colorizeEnabled;
        localCamEffect.settings.colorize = level.levelCameraSettings.colorize;

        localCamEffect.settings.vignetteEnabled = level.levelCameraSettings.vignetteEnabled;
        localCamEffect.settings.vignetteBeginRadius = level.levelCameraSettings.vignetteBeginRadius;
        localCamEffect.settings.vignetteExpandRadius = level.levelCameraSettings.vignetteExpandRadius;
        localCamEffect.settings.vignetteColor = level.levelCameraSettings.vignetteColor;

        localCamEffect.settings.brightnessContrastEnabled = level.levelCameraSettings.brightnessContrastEnabled;
        localCamEffect.settings.contrast = level.levelCameraSettings.contrast;
        localCamEffect.settings.brightness = level.levelCameraSettings.brightness;

        StartCoroutine(LoadingProcess());

        // Reported last, after level setup and placement, so a hunter counts as ready only once it
        // is in the level.
        photonView.RPC("PlayerReady", PhotonTargets.AllBuffered);
    }

    /// <summary>
    /// Fades the loading overlay out at 1 alpha per second, deactivates it, then lets the canvas
    /// controller show its start messages.
    /// </summary>
    IEnumerator LoadingProcess()
    {
        while (loading.alpha > 0)
        {
            loading.alpha = Mathf.MoveTowards(loading.alpha, 0, Time.deltaTime);

            yield return null;
        }

        loading.gameObject.SetActive(false);

        canvasController.StartMessages();
    }

    /// <summary>
    /// Fades both gameplay canvases in while the loading canvas takes the complement of
    /// canvases[0].alpha, then enables input on the gameplay canvases, hides the waiting texts and
    /// turns the loading canvas off.
    /// </summary>
    IEnumerator LoadingCanvases()
    {
        while (canvases[0].alpha < 1f)
        {
            canvases[0].alpha = Mathf.MoveTowards(canvases[0].alpha, 1, Time.deltaTime);
            canvases[1].alpha = Mathf.MoveTowards(canvases[1].alpha, 1, Time.deltaTime);
            
            loadingCanvas.GetComponent<CanvasGroup>().alpha = 1f - canvases[0].alpha;

            yield return null;
        }
        
        canvases[0].blocksRaycasts = true;
        canvases[1].blocksRaycasts = true;

        canvasController.startMessageText.enabled = false;
        canvasController.waitingStartPlayersText.enabled = false;
        
        loadingCanvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// Buffered RPC that counts ready players until the match starts. With MaxPlayers 4, the fourth
    /// call starts the canvases and the local player; with MaxPlayers 1 the count never starts the
    /// match, leaving it to the fallback in Start. Calls after gameStart are ignored.
    /// </summary>
    [PunRPC]
    public void PlayerReady()
    {
        if (gameStart)
        {
            return;
        }
        
        countOfReadyPlayers++;

        if (PhotonNetwork.room.MaxPlayers > 1)
        {
            if (countOfReadyPlayers == PhotonNetwork.room.MaxPlayers)
            {
                StartCoroutine(LoadingCanvases());
                myPlayer.StartPlayer();

                gameStart = true;
            }
        }
    }

    /// <summary>
    /// Routes damage to the first non-null totem with the given id and passes the attacker id on to
    /// TotemController.
    /// </summary>
    [PunRPC]
    public void GetTotemDamage(int totemId, float _damage, int _from)
    {
        for (int i = 0; i < level.totems.Length; i++)
        {
            if (level.totems[i] != null)
            {
                if (level.totems[i].GetComponent<TotemController>().totemId == totemId)
                {
                    level.totems[i].GetComponent<TotemController>().GetDamage(_damage, _from);

                    return;
                }
            }
        }
    }

    /// <summary>
    /// Starts a one-second heal cycle for damaged totems; each call starts another independent
    /// cycle.
    /// </summary>
    public void HagTotemHeal()
    {
        StartCoroutine(HagTotemHealProcess());
    }

    /// <summary>
    /// Every second, broadcasts a 30-point heal to all clients for each totem whose hp is above 0
    /// and below 1000, then starts itself again, so it repeats while this object stays active.
    /// </summary>
    IEnumerator HagTotemHealProcess()
    {
        yield return new WaitForSeconds(1);
     
        for (int i = 0; i < level.totems.Length; i++)
        {
            if (level.totems[i] != null)
            {
                if (level.totems[i].GetComponent<TotemController>().hp > 0 &&
                    level.totems[i].GetComponent<TotemController>().hp < 1000)
                {
                    photonView.RPC("GetTotemHeal", PhotonTargets.All, 
                        level.totems[i].GetComponent<TotemController>().totemId, 30f);
                }
            }
        }
        
        StartCoroutine(HagTotemHealProcess());
    }

    /// <summary>
    /// Unlike the damage RPCs, this does not return after a match and heals every totem that shares
    /// the id.
    /// </summary>
    [PunRPC]
    public void GetTotemHeal(int totemId, float _heal)
    {
        for (int i = 0; i < level.totems.Length; i++)
        {
            if (level.totems[i] != null)
            {
                if (level.totems[i].GetComponent<TotemController>().totemId == totemId)
                {
                    level.totems[i].GetComponent<TotemController>().GetHeal(_heal);
                }
            }
        }
    }

    /// <summary>
    /// Routes damage to the first non-null offering with the given id, passing the attacker id
    /// through.
    /// </summary>
    [PunRPC]
    public void GetOfferingDamage(int offeringId, float _damage, int _from)
    {
        for (int i = 0; i < level.offerings.Length; i++)
        {
            if (level.offerings[i] != null)
            {
                if (level.offerings[i].GetComponent<OfferController>().offerId == offeringId)
                {
                    level.offerings[i].GetComponent<OfferController>().GetDamage(_damage, _from);
                    
                    return;
                }
            }
        }
    }
    
    /// <summary>
    /// Barrel damage carries no attacker id; only the first matching barrel is hit.
    /// </summary>
    [PunRPC]
    public void GetBarrelDamage(int barrelId, float _damage)
    {
        for (int i = 0; i < level.barrels.Length; i++)
        {
            if (level.barrels[i] != null)
            {
                if (level.barrels[i].GetComponent<BarrelController>().barrelId == barrelId)
                {
                    level.barrels[i].GetComponent<BarrelController>().GetDamage(_damage);
                    
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Triggers the offering with the given id; only the first match is used.
    /// </summary>
    [PunRPC]
    public void GetOffering(int offeringId)
    {
        for (int i = 0; i < level.offerings.Length; i++)
        {
            if (level.offerings[i] != null)
            {
                if (level.offerings[i].GetComponent<OfferController>().offerId == offeringId)
                {
                    level.offerings[i].GetComponent<OfferController>().GetOffer();
                    
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Damages every turret whose specialId matches and removes destroyed turrets as it goes; the
    /// i-- keeps the loop from skipping the entry that shifts into the removed slot.
    /// </summary>
    [PunRPC]
    public void GetTurrelDamage(string specialId, float damage)
    {
        for (int i = 0; i < turrels.Count; i++)
        {
            if (turrels[i] != null)
            {
                if (turrels[i].specialId == specialId)
                {
                    turrels[i].GetDamage(damage);
                }
            }
            else
            {
                turrels.RemoveAt(i);

                i--;
            }
        }
    }
    
    
    /// <summary>
    /// Spawns a cage one unit below the given position, registers it by cageCode, and records that
    /// code on the hunter whose Photon owner id equals prisonerId so later damage can find whom to
    /// free.
    /// </summary>
    [PunRPC]
    public void CreateCage(Vector3 pos, string cageCode, int prisonerId)
    {
        GameObject currCage = Instantiate(cagePrefab, pos - Vector3.up, cagePrefab.transform.rotation);

        currCage.GetComponent<CageController>().cageCode = cageCode;
        cages.Add(currCage.GetComponent<CageController>());

        for (int i = 0; i < hunterPlayers.Count; i++)
        {
            if (hunterPlayers[i] != null)
            {
                if (hunterPlayers[i].photonView.ownerId == prisonerId)
                {
                    hunterPlayers[i].cageCodeForMyPlayer = cageCode;

                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// Applies damage to the cage with the given code. At zero or below it starts the destroy
    /// sequence, drops the cage from the list, frees the caged hunter and, if this client dealt the
    /// blow, counts a cage for the result screen; the local player is freed too if the code is
    /// theirs.
    /// </summary>
    [PunRPC]
    public void GetCageDamage(float damage, string cageCode, int from)
    {
        for (int i = 0; i < cages.Count; i++)
        {
            if (cages[i].cageCode == cageCode)
            {
                cages[i].currHp -= damage;

                if (cages[i].currHp <= 0)
                {
                    if (!cages[i].destr)
                    {
                        // destr is set inside CageDestroyDelay, so a cage that is already dying is
                        // not animated twice.
                        StartCoroutine(CageDestroyDelay(cages[i].gameObject));
                    }

                    // The loop breaks right after this removal, so the shifted indices are never
                    // read.
                    cages.RemoveAt(i);

                    for (int j = 0; j < hunterPlayers.Count; j++)
                    {
                        if (hunterPlayers[j] != null)
                        {
                            if (hunterPlayers[j].cageCodeForMyPlayer == cageCode)
                            {
                                if (from == myPlayer.photonView.ownerId)
                                {
                                    countForCage++;
                                }
                                
                                hunterPlayers[j].OpenCage();

                                break;
                            }
                        }
                    }

                    if (myPlayer.cageCodeForMyPlayer == cageCode)
                    {
                        myPlayer.Freedom();
                    }
                }
                
                break;
            }
            else
            {
                // Logs only when the last cage also fails to match; an empty list logs nothing.
                if (i == cages.Count - 1)
                {
                    Debug.LogError("cage with cagecode: " + cageCode + " not found");
                }
            }
        }
    }

    /// <summary>
    /// Disables the collider and marks the cage as dying, plays its Die animation, waits 3 seconds,
    /// then raises _DissolveAmount from 0 to 1 over one second before destroying the object.
    /// </summary>
    IEnumerator CageDestroyDelay(GameObject _cage)
    {
        _cage.GetComponent<CapsuleCollider>().enabled = false;
        
        _cage.GetComponent<CageController>().destr = true;
        _cage.GetComponent<CageController>().anim.SetBool("Die", true);
        
        yield return new WaitForSeconds(3);
        
        // Renderer.material gives this renderer its own material instance, so the dissolve affects
        // only this cage.
        Material _mat = _cage.GetComponentInChildren<Renderer>().material;
        
        float disolveProgress = 0;

        while (disolveProgress < 1)
        {
            disolveProgress = Mathf.MoveTowards(disolveProgress, 1, Time.deltaTime);
            
            _mat.SetFloat("_DissolveAmount", disolveProgress);

            yield return null;
        }
        
        Destroy(_cage);
    }

    /// <summary>
    /// Finds the hunter owned by playerId and the cage with cageCode, marks the hunter dead and
    /// hands it to the cage's kill. The local victim runs its own CageKill; otherwise the monster
    /// updates its hunter count and kill counter while hunters flash the dead teammate's party
    /// view. If the hunter matches but no cage does, nothing changes.
    /// </summary>
    [PunRPC]
    public void CageKill(int playerId, string cageCode)
    {
        for (int i = 0; i < hunterPlayers.Count; i++)
        {
            if (hunterPlayers[i] != null)
            {
                if (hunterPlayers[i].photonView.ownerId == playerId)
                {
                    for (int j = 0; j < cages.Count; j++)
                    {
                        if (cages[j].cageCode == cageCode)
                        {
                            hunterPlayers[i].die = true;
                            
                            if (hunterPlayers[i] == myPlayer)
                            {
                                hunterPlayers[i].CageKill();
                            }
                            else
                            {
                                if (myPlayer.monster)
                                {
                                    countOfHunters--;
                                    countOfHuntersText.text = "Hunters left: " + countOfHunters;
                                    
                                    countForKill++;
                                }
                                else
                                {
                                    for (int a = 0; a < canvasController.partyViews.Length; a++)
                                    {
                                        if (canvasController.partyViews[a].player == hunterPlayers[i])
                                        {
                                            canvasController.partyViews[a].deadFx.GetComponent<ParticleSystem>().Play(true);
                                            
                                            StartCoroutine(
                                                DeadIconShow(canvasController.partyViews[a].deadIcon
                                                    .GetComponent<CanvasGroup>()));
                                            
                                            break;
                                        }
                                    }
                                }
                            }

                            // Network transform sync is turned off before reparenting, so the
                            // hunter stays with the cage instead of following synced positions.
                            hunterPlayers[i].GetComponent<PhotonTransformView>().enabled = false;

                            hunterPlayers[i].transform.SetParent(cages[j].transform);

                            // Every child of the hunter, including inactive ones, is moved to the
                            // Default layer.
                            foreach (var comp in hunterPlayers[i].GetComponentsInChildren<Transform>(true))
                            {
                                comp.gameObject.layer = LayerMask.NameToLayer("Default");
                            }
                            
                            cages[j].StartKill();

                            return;
                        }
                    }

                    return;
                }
            }
        }
    }
    
    /// <summary>
    /// After 1.9 seconds, plays the icon's animation and fades it to 0.75 alpha over about 0.4
    /// seconds.
    /// </summary>
    IEnumerator DeadIconShow(CanvasGroup _icon)
    {
        yield return new WaitForSeconds(1.9f);

        _icon.GetComponent<SimpleAnim>().OnStart();
        
        while (_icon.alpha < 0.75f)
        {
            _icon.alpha = Mathf.MoveTowards(_icon.alpha, 0.75f, Time.deltaTime * 2);
            
            yield return null;
        }
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
    }

    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
    }

    void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
    }

    void OnJoinedLobby()
    {
    }

    void OnJoinedRoom()
    {
    }

    /// <summary>
    /// Losing the Photon connection returns to the Menu scene.
    /// </summary>
    void OnDisconnectedFromPhoton()
    {
        SceneManager.LoadScene("Menu");
    }

    public void OnSendMessage()
    {
    }

	[PunRPC]
    public void OnGetMessage(string message, string nickSender)
    {
    }
}
