/*
 * Runs the main menu of a Unity game. On Start it restores saved progress and settings from
 * ObscuredPrefs, and each frame Update rolls the currency counters and drives the battle-pass
 * swipe. UI buttons switch panels, characters, skins, talents and levels. Most progress lives in
 * ObscuredPrefs under string keys such as "Char_<id>CExp", and methods read and write those keys
 * directly rather than sharing an in-memory model: currencies, character levels and exp, owned
 * skins, claimed battle-pass rewards, boxes and hunt points. Reward flows (battle-pass claims,
 * loot boxes from hunt points or ads) write the reward to prefs first and then play a reveal made
 * of canvas fades, camera darkening and particles. Photon callbacks connect, enter the lobby and
 * join or create a room, and the game scene loads once the room is full. Many UI elements are
 * found by fixed child indices, so the order of the prefab hierarchy is part of the contract.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// MonoBehaviour on the menu root that also implements IUnityAdsListener, so rewarded-video results
/// from Unity Ads come back to OnUnityAdsDidFinish and readiness comes back to OnUnityAdsReady.
/// </summary>
public class MenuController : MonoBehaviour, IUnityAdsListener
{
	#region Public properties
	[Header("		characters")]
	public CharacterSettings[] charactersSettings;
	/// <summary>
	/// Exp needed to leave each level, indexed by the character's current level; the UI reads
	/// expCap[level] only while level is below 10, and OnUpdateLootContainer sums every entry as
	/// the total exp a character can ever hold.
	/// </summary>
	public int[] expCap;
	/// <summary>
	/// Soft-currency price of upgrading, indexed by the current level in the same way as expCap, so
	/// levelCosts[3] is the price of going from level 3 to level 4.
	/// </summary>
	public int[] levelCosts;

	[Header("		main interface")]
	public InputField nicknameField;
	/// <summary>
	/// Shared palette: [0] marks the selected or highlighted state and the gold track, [1] the
	/// normal state and the simple track, and [2] the previewed next ultimate rank during an
	/// upgrade.
	/// </summary>
	public Color[] colors;
	/// <summary>
	/// Top-level panels switched by OnChangeLayer. Leaving index 4 saves the volume, index 5 shows
	/// the battle pass, and WhiteTheme checks the alpha of indices 3 and 5 to tell where a case was
	/// opened from.
	/// </summary>
	public CanvasGroup[] layers;
	public GameObject[] charactersButtons;
	public GameObject[] characters;
	/// <summary>
	/// Two entries: index 0 serves character ids 0–3 and index 1 serves ids above 3;
	/// charInformationLayerId chooses between them.
	/// </summary>
	public GameObject[] characterInformationLayers;
	public CanvasGroup startButton;
	/// <summary>
	/// Indexed by skin quality or loot quality; the same colours tint skin tiles, price panels,
	/// shine particles and the case material.
	/// </summary>
	public Color[] skinQualityColors;
	/// <summary>
	/// These labels show the animated currSoftMoney and currHardMoney values, which Update moves
	/// toward softCount and hardCount.
	/// </summary>
	public Text softMoney, hardMoney, timeHuntPointsText;
	public HuntPointsTimeReward hpReward;
	public CanvasGroup waitingCanvas;
	public GameObject cancelStartButton;
	public Text onlineText, waitingText;
	[Header("settings")]
	public GameObject[] graphicsButtons;
	public GameObject[] lowGraphSettings, mediumGraphSettings;
	public taecg.tools.mobileFastShadow.MobileFastShadow fastShadows;
	public SleekRender.SleekRenderPostProcess postProcess;
	public Dropdown languageDropdown;
	public Slider volumeSlider;
	public Text volumeValueText;

	[Header("battlePass")]
	public GameObject newContentMessage;
	/// <summary>
	/// One dot per battle-pass page; its length is the upper bound when a swipe asks for the next
	/// page.
	/// </summary>
	public GameObject[] pageDots;
	public Text pageText;
	public Transform contentParent;
	public Text trophiesBattlepassText;
	public Image battlepassBar;
	/// <summary>
	/// Reward tiers in ascending costTrophies order. OpenPage shows five per page, and the tier
	/// searches in UpdateMenuBP and OnChangeLayer depend on that order.
	/// </summary>
	public BattlepassContent[] battlepassContent;
	public GameObject simpleContentPrefab, goldContentPrefab;
	public Image menuBPBar;
	public Text menuBPText;
	public Image menuBPnextContent;

	/// <summary>
	/// Battle-pass progress, loaded from "CurrBP" in StartSettings and compared against
	/// costTrophies everywhere.
	/// </summary>
	public int currTrophies;
	public int currPage;
	/// <summary>
	/// True only while a finger is down on the battle-pass content. While it is true, Update can
	/// flip a page; otherwise Update eases the content back to centre.
	/// </summary>
	bool useSlide;

	[Header("		menu engine")]
	public string version;
	/// <summary>
	/// Room size used when a character above id 3 creates a room; a value of 1 makes OnJoinedRoom
	/// start the game at once.
	/// </summary>
	public int countOfPlayers;
	/// <summary>
	/// Post-process settings whose vignette radius and colorize alpha the theme coroutines animate
	/// during case openings; StartSettings puts them back to neutral.
	/// </summary>
	public SleekRender.SleekRenderSettings cameraSettings;
	public GameObject levelBuff;
	public CanvasGroup loadingView;

	[Header("		audio]")]
	public AudioSource caseSource;
	public AudioClip[] caseClips;
	public AudioSource interfaceSource;
	public AudioClip[] interfaceAudioClips;
	#endregion

	#region Private properties
	/// <summary>
	/// Set once Unity Ads reports the "rewardedVideo" placement ready; OnOpenSimpleCaseButton
	/// offers the ad button only when this is true.
	/// </summary>
	bool adsCan;
	/// <summary>
	/// Lock held by Changer while a full layer swap runs, so OnChangeLayer ignores clicks until the
	/// fade finishes.
	/// </summary>
	bool changerProcess;
	/// <summary>
	/// Handle to the running WaitConnect coroutine, kept so OnCancelStart can stop it.
	/// </summary>
	IEnumerator waitConnect;
	/// <summary>
	/// Handle to the running DarkTheme coroutine, kept so WhiteTheme can stop it before fading
	/// back.
	/// </summary>
	IEnumerator darkTheme;
	private int currLayer;
	private int currCharId;
	/// <summary>
	/// Tab index on the information layer: values 0–2 map to children 0–2 with their tab buttons at
	/// child index + 3, and any higher value maps to child 8 with its tab at child 7.
	/// </summary>
	private int currCharacterInformationPage;
	private int charInformationLayerId;
	/// <summary>
	/// Index of the skin last opened in OnSkinButton within its category; OnEquipSkin and OnBuyItem
	/// build their pref keys from it.
	/// </summary>
	private int currSkinId;
	/// <summary>
	/// Category of that skin: 0 character, 1 weapon, 2 special.
	/// </summary>
	private int currSkinType;
	/// <summary>
	/// Target balances, always written together with the "Soft" and "Hard" prefs; the two private
	/// fields below are the displayed values that Update rolls toward these.
	/// </summary>
	public int softCount, hardCount;
	private int currSoftMoney, currHardMoney;
	private int moneySpeed;
	public GameObject adButton;
	#endregion

	#region Character
	/// <summary>
	/// First press of the upgrade button only previews the gains and sets this flag; the second
	/// press applies them. OnUpdateCharacterInformationLayer clears it, so any refresh cancels a
	/// pending preview.
	/// </summary>
	bool upgraded;
	#endregion

	/// <summary>
	/// Only a fully watched ad grants a box. The placement id is not checked, so any finished
	/// placement counts.
	/// </summary>
	public void OnUnityAdsDidFinish(string placementId, ShowResult showResult)
	{
		if (showResult == ShowResult.Finished)
		{
			AddBox();
		}
		else if (showResult == ShowResult.Skipped)
		{ /*Do Nothing*/ }
		else if (showResult == ShowResult.Failed)
		{
			Debug.LogWarning("The ad did not finish due to an error.");
		}
	}

	/// <summary>
	/// Called by the ad button that OnOpenSimpleCaseButton shows after a case is revealed. At that
	/// moment caseStep is 3, so the first call runs its closing branch and dismisses the case view;
	/// then the rewarded video plays, and its completion adds a box through OnUnityAdsDidFinish.
	/// </summary>
	public void AdShow()
	{
		OnOpenSimpleCaseButton();
		Advertisement.Show("rewardedVideo");
	}

	public void OnUnityAdsReady(string placementId)
	{
		if (placementId == "rewardedVideo")
		{
			adsCan = true;
		}
	}

	public void OnUnityAdsDidError(string message)
	{ /*Also do nothing*/ }

	public void OnUnityAdsDidStart(string placementId)
	{ /*Also do nothing*/ }

	/// <summary>
	/// Startup order matters: settings and graphics are applied first, then Photon starts
	/// connecting, the saved character is shown, and balances, loot and the battle-pass summary are
	/// built from prefs.
	/// </summary>
	void Start()
	{
		// The Unity Ads game id is chosen per platform; Android uses its own id and every other
		// platform uses the default.
		string platformId = "UNITY_ADS_GAME_ID";

		if (Application.platform == RuntimePlatform.Android)
			platformId = "UNITY_ADS_ANDROID_GAME_ID";

		// The listener is registered before Initialize so that the readiness callback for the
		// rewarded placement reaches this object.
		Advertisement.AddListener(this);
		Advertisement.Initialize(platformId);

		StartSettings();

		// With no saved nickname, the default is "Player" plus an integer from 9 to 123, because
		// the int overload of Random.Range excludes its upper bound.
		nicknameField.text = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("Nickname", "Player" + Random.Range(9, 124));
		// The lobby is joined explicitly in OnConnectedToMaster, and WaitConnect waits on
		// insideLobby before matchmaking.
		PhotonNetwork.autoJoinLobby = false;
		PhotonNetwork.ConnectUsingSettings(version);
		// With scene sync on, the PhotonNetwork.LoadLevel call made by the master client in
		// OnPhotonPlayerConnected or OnJoinedRoom also moves the other clients in the room.
		PhotonNetwork.automaticallySyncScene = true;
		currCharId = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("CurrCharId", 0);
		// Skins are loaded before the model is activated, so the character never appears with the
		// wrong skin models visible.
		LoadSkins(currCharId);
		characters[currCharId].SetActive(true);
		charactersButtons[currCharId].GetComponent<Image>().color = colors[0];
		softCount = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Soft");
		hardCount = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Hard");
		// The displayed values start equal to the targets so the counters do not roll up from zero
		// when the menu opens.
		currSoftMoney = softCount;
		currHardMoney = hardCount;

		// Besides building the loot list, this runs UpdateCharacterSettings for every character,
		// which fills in levels, stats and unlock flags before anything else reads them.
		OnUpdateLootContainer();
		UpdateMenuBP();
	}

	/// <summary>
	/// Restores persisted settings and resets the camera effects that case openings change.
	/// </summary>
	void StartSettings()
	{
		currTrophies = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("CurrBP");
		// The saved graphics tier defaults to 2, the highest; OnChangeGraphics also highlights its
		// button.
		OnChangeGraphics(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Graph", 2));
		// The hunt-point bar counts progress toward the next box out of 100, e.g. UseHP 40 shows
		// "40/100" with a fill of 0.4.
		hunterPointsParent.GetChild(2).GetComponent<Text>().text = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("UseHP") + "/100";
		hunterPointsParent.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = (float)CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("UseHP") / 100;
		UpdateHuntPointBoxes();
		cameraSettings.colorizeEnabled = false;
		// Time.timeScale survives scene loads and GetCaseEnvironment sets it to 0.3, so it is
		// forced back to normal here.
		Time.timeScale = 1;
		// Colorize alpha 0 and vignette radius 0.75 are the neutral values that DarkTheme and
		// DarkVignette move away from and WhiteTheme and WhiteVignette return to.
		cameraSettings.colorize = new Color32(cameraSettings.colorize.r, cameraSettings.colorize.g, cameraSettings.colorize.b, 0);
		cameraSettings.vignetteBeginRadius = 0.75f;

		languageDropdown.enabled = false;
		// The saved index is written into the dropdown with the component disabled around the
		// assignment; the same index selects a language code in OnChangeLanguage.
		languageDropdown.value = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Language");
		languageDropdown.enabled = true;

		volumeSlider.enabled = false;
		// Volume defaults to 1. The value is applied to AudioListener and its label here directly,
		// using the same formula as OnChangeVolume, e.g. 0.57 shows "57%".
		volumeSlider.value = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("Volume", 1);
		AudioListener.volume = volumeSlider.value;
		volumeValueText.text = ((int)(volumeSlider.value * 100)) + "%";
		volumeSlider.enabled = true;
	}

	/// <summary>
	/// Applies the slider value live. It is saved to prefs only when the player leaves layer 4 (see
	/// OnChangeLayer).
	/// </summary>
	public void OnChangeVolume()
	{
		AudioListener.volume = volumeSlider.value;
		volumeValueText.text = ((int)(volumeSlider.value * 100)) + "%";
	}

	/// <summary>
	/// Maps the dropdown index to a localization code and saves that index, which StartSettings
	/// restores. The dropdown's option order must therefore match these cases; an index outside
	/// 0–11 changes nothing.
	/// </summary>
	public void OnChangeLanguage()
	{
		switch (languageDropdown.value)
		{
			case 0:
				I2.Loc.LocalizationManager.CurrentLanguageCode = "en";
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Language", 0);
				break;
			case 1:
				I2.Loc.LocalizationManager.CurrentLanguageCode = "ru";
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Language", 1);
				break;
			case 2:
				I2.Loc.LocalizationManager.CurrentLanguageCode = "es";
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Language", 2);
				break;
			case 3:
				I2.Loc.LocalizationManager.CurrentLanguageCode = "fr";
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Language", 3);
				break;
			case 4:
				I2.Loc.LocalizationManager.CurrentLanguageCode = "vi";
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Language", 4);
				break;
			case 5:
				I2.Loc.LocalizationManager.CurrentLanguageCode = "de";
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Language", 5);
				break;
			case 6:
				I2.Loc.LocalizationManager.CurrentLanguageCode = "ko";
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Language", 6);
				break;
			case 7:
				I2.Loc.LocalizationManager.CurrentLanguageCode = "id";
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Language", 7);
				break;
			case 8:
				I2.Loc.LocalizationManager.CurrentLanguageCode = "th";
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Language", 8);
				break;
			case 9:
				I2.Loc.LocalizationManager.CurrentLanguageCode = "tr";
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Language", 9);
				break;
			case 10:
				I2.Loc.LocalizationManager.CurrentLanguageCode = "zh-TW";
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Language", 10);
				break;
			case 11:
				I2.Loc.LocalizationManager.CurrentLanguageCode = "zh-CN";
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Language", 11);
				break;
		}
	}

	/// <summary>
	/// Switches between three quality tiers and remembers the choice; id must be 0, 1 or 2 and must
	/// also be a valid index into graphicsButtons.
	/// </summary>
	public void OnChangeGraphics(int id)
	{
		// The previously saved tier's button is reset to white before the new id is saved at the
		// next steps; doing it after SetInt would clear the button that was just selected.
		graphicsButtons[CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Graph", 2)].GetComponent<Image>().color = Color.white;
		graphicsButtons[id].GetComponent<Image>().color = colors[0];
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Graph", id);
		switch (id)
		{
			// Tier 0: no fast shadows, no post-processing, and both optional object groups are
			// disabled.
			case 0:
				fastShadows.gameObject.SetActive(false);
				postProcess.enabled = false;
				for (int i = 0; i < lowGraphSettings.Length; i++)
				{
					lowGraphSettings[i].SetActive(false);
				}

				for (int i = 0; i < mediumGraphSettings.Length; i++)
				{
					mediumGraphSettings[i].SetActive(false);
				}
				break;
			// Tier 1 adds post-processing and the low-tier objects.
			case 1:
				fastShadows.gameObject.SetActive(false);
				postProcess.enabled = true;
				for (int i = 0; i < lowGraphSettings.Length; i++)
				{
					lowGraphSettings[i].SetActive(true);
				}

				for (int i = 0; i < mediumGraphSettings.Length; i++)
				{
					mediumGraphSettings[i].SetActive(false);
				}
				break;
			// Tier 2 adds fast shadows and the medium-tier objects on top of tier 1.
			case 2:
				fastShadows.gameObject.SetActive(true);
				postProcess.enabled = true;
				for (int i = 0; i < lowGraphSettings.Length; i++)
				{
					lowGraphSettings[i].SetActive(true);
				}

				for (int i = 0; i < mediumGraphSettings.Length; i++)
				{
					mediumGraphSettings[i].SetActive(true);
				}
				break;
		}
	}
	#region Battlepass scripts

	/// <summary>
	/// Draws the battle-pass summary in the main menu: a progress bar within the current tier, a
	/// trophy label, the icon of the next reward, and a marker when a reached tier still has an
	/// unclaimed reward.
	/// </summary>
	void UpdateMenuBP()
	{
		int currLevel = 0;
		// A positive "BPSeason1" value unlocks the gold track; without it only simple rewards
		// count as claimable.
		bool season1 = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BPSeason1") > 0;

		newContentMessage.SetActive(false);

		// Finds the first tier whose cost is not below currTrophies. For example, with costs 100,
		// 250, 400 and 250 trophies, i = 0 fails (250 <= 100 is false) and i = 1 matches, so
		// currLevel is 1. Every tier passed before the match is checked for unclaimed rewards.
		for (int i = 0; i < battlepassContent.Length; i++)
		{
			if (currTrophies <= battlepassContent[i].costTrophies)
			{
				currLevel = i;
				break;
			}
			else if (!newContentMessage.activeInHierarchy)
			{
				if (season1)
				{
					// A tier with an empty simple container has nothing to claim on the simple
					// track, so it never triggers the marker.
					if (battlepassContent[i].simpleContentContainer.Length != 0 && CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BPgetcontent_Simple_id " + i) < 1)
						newContentMessage.SetActive(true);

					if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BPgetcontent_Gold_id " + i) < 1)
						newContentMessage.SetActive(true);
				}
				else
				{
					if (battlepassContent[i].simpleContentContainer.Length != 0 && CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BPgetcontent_Simple_id " + i) < 1)
						newContentMessage.SetActive(true);
				}
			}
		}

		menuBPText.text = currTrophies + "/" + battlepassContent[currLevel].costTrophies;
		if (currLevel > 0)
		{
			// Progress within the current tier's span. With costs 100 and 250 and 175 trophies:
			// (175 - 100) / (250 - 100) = 0.5.
			menuBPBar.fillAmount = (float)(currTrophies - battlepassContent[currLevel - 1].costTrophies) / (float)(battlepassContent[currLevel].costTrophies - battlepassContent[currLevel - 1].costTrophies);
		}
		else
		{
			// The first tier counts from zero, e.g. 50 trophies against a cost of 100 fills half
			// the bar.
			menuBPBar.fillAmount = (float)currTrophies / (float)battlepassContent[currLevel].costTrophies;
		}

		// At exactly 5000 trophies the icon comes from the last tier instead of the current one.
		if (currTrophies == 5000)
		{
			if (season1)
			{
				menuBPnextContent.sprite = battlepassContent[battlepassContent.Length - 1].goldContentContainer[0].icon;
			}
			else
			{
				menuBPnextContent.sprite = battlepassContent[battlepassContent.Length - 1].simpleContentContainer[0].icon;
			}
		}
		else
		{
			// Pass owners see the gold reward of the current tier; others see its simple reward.
			if (season1)
			{
				menuBPnextContent.sprite = battlepassContent[currLevel].goldContentContainer[0].icon;
			}
			else
			{
				if (battlepassContent[currLevel].simpleContentContainer.Length != 0)
				{
					menuBPnextContent.sprite = battlepassContent[currLevel].simpleContentContainer[0].icon;
				}
				else
				{
					// When the current tier has no simple reward, the icon is hidden and its child
					// label shows the tier number instead.
					menuBPnextContent.enabled = false;
					menuBPnextContent.GetComponentInChildren<Text>().text = "lvl " + currLevel;
				}
			}
		}
	}

	/// <summary>
	/// Touch-down on the battle-pass content turns on horizontal scrolling. Update turns it off
	/// after one page flip, so each drag moves at most one page.
	/// </summary>
	public void OnDownSlider()
	{
		contentParent.GetComponentInParent<ScrollRect>().horizontal = true;

		useSlide = true;
	}

	public void OnUpSlider()
	{
		useSlide = false;
	}

	/// <summary>
	/// Restarts every SimpleAnim under the battle-pass content so a freshly opened page animates
	/// in.
	/// </summary>
	void ContentAnimation()
	{
		SimpleAnim[] thisAnim = contentParent.GetComponentsInChildren<SimpleAnim>();
		foreach (SimpleAnim _s in thisAnim)
			_s.OnStart();
	}

	/// <summary>
	/// Rebuilds the five reward slots of a page. Tier index is pageId * 5 + slot: slot 2 of page 3
	/// shows tier 17. The method also redraws the progress bar and the trophy label.
	/// </summary>
	public void OpenPage(int pageId)
	{
		// The click sound is skipped while another interface sound is playing, so rapid page flips
		// do not stack sounds.
		if (!interfaceSource.isPlaying)
			interfaceSource.PlayOneShot(interfaceAudioClips[0]);

		currPage = pageId;
		ContentAnimation();

		// The page label is 1-based: page index 0 shows as "1".
		pageText.text = I2.Loc.LocalizationManager.GetTranslation("TitlePage") + " " + (pageId + 1);
		if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BPSeason1") > 0)
		{
			// The gold row only becomes visible and clickable when the pass is owned; otherwise it
			// keeps whatever state the prefab gives it.
			contentParent.GetChild(2).GetChild(0).GetComponent<CanvasGroup>().blocksRaycasts = true;
			contentParent.GetChild(2).GetChild(0).GetComponent<CanvasGroup>().alpha = 1;
		}

		// The number of slots comes from the childCount of row 0's container. Because tiers are
		// addressed five per page, that container should hold five slots.
		for (int i = 0; i < contentParent.GetChild(0).GetChild(0).childCount; i++)
		{
			// Removes the reward widget from the previous visit to this slot. Destroy only takes
			// effect at the end of the frame, which is why GetChild(0) here still points at the
			// old widget rather than the one instantiated below.
			if (contentParent.GetChild(1).GetChild(0).GetChild(i).childCount > 0)
				Destroy(contentParent.GetChild(1).GetChild(0).GetChild(i).GetChild(0).gameObject);

			if (contentParent.GetChild(2).GetChild(0).GetChild(i).childCount > 0)
				Destroy(contentParent.GetChild(2).GetChild(0).GetChild(i).GetChild(0).gameObject);

			// Row 0 holds the trophy cost label for each slot.
			contentParent.GetChild(0).GetChild(0).GetChild(i).GetChild(0).GetComponent<Text>().text = battlepassContent[pageId * 5 + i].costTrophies + " badges";

			if (battlepassContent[pageId * 5 + i].simpleContentContainer.Length != 0)
			{
				GameObject inst = Instantiate(simpleContentPrefab, contentParent.GetChild(1).GetChild(0).GetChild(i), false);

				// The widget's child 4 marks an already claimed reward. If the reward is not
				// claimed yet but the trophy cost is reached, the button is enabled and child 3
				// shown so it can be claimed.
				if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BPgetcontent_Simple_id " + (pageId * 5 + i)) > 0)
				{
					inst.transform.GetChild(4).gameObject.SetActive(true);
				}
				else if (currTrophies >= battlepassContent[pageId * 5 + i].costTrophies)
				{
					inst.GetComponent<Button>().enabled = true;
					inst.transform.GetChild(3).gameObject.SetActive(true);
				}

				// Tells the widget which tier it shows and that it belongs to the simple track
				// (false).
				inst.GetComponent<BattlepassContentContainer>().GetId(pageId * 5 + i, false);
				inst.transform.GetChild(0).GetComponent<Image>().sprite = battlepassContent[pageId * 5 + i].simpleContentContainer[0].icon;
				inst.transform.GetChild(1).GetComponent<Text>().text = battlepassContent[pageId * 5 + i].simpleContentContainer[0].name;
				// The second and third text children carry the title and a subtitle. Skins show
				// their translated name; currency, exp and boosters show a translated title and
				// the amount; safes show only a title.
				switch (battlepassContent[pageId * 5 + i].simpleContentContainer[0].type)
				{
					case BattlepassContentPart.Type.Character:
						inst.transform.GetChild(2).GetComponent<Text>().text = "new character!";
						break;
					case BattlepassContentPart.Type.Skin:
						inst.transform.GetChild(1).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation(battlepassContent[pageId * 5 + i].simpleContentContainer[0].name);
						inst.transform.GetChild(2).GetComponent<Text>().text = "new skin!";
						break;
					case BattlepassContentPart.Type.Soft:
						inst.transform.GetChild(1).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("TitleSoft");
						inst.transform.GetChild(2).GetComponent<Text>().text = battlepassContent[pageId * 5 + i].simpleContentContainer[0].value + "";
						break;
					case BattlepassContentPart.Type.Hard:
						inst.transform.GetChild(1).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("TitleHard");
						inst.transform.GetChild(2).GetComponent<Text>().text = battlepassContent[pageId * 5 + i].simpleContentContainer[0].value + "";
						break;
					case BattlepassContentPart.Type.CharacterExp:
						inst.transform.GetChild(1).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("TitleCharExp");
						inst.transform.GetChild(2).GetComponent<Text>().text = battlepassContent[pageId * 5 + i].simpleContentContainer[0].value + "";
						break;
					case BattlepassContentPart.Type.CharacterExpBooster:
						inst.transform.GetChild(1).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("TitleExpDoubler");
						inst.transform.GetChild(2).GetComponent<Text>().text = battlepassContent[pageId * 5 + i].simpleContentContainer[0].value + "";
						break;
					case BattlepassContentPart.Type.HpBooster:
						inst.transform.GetChild(1).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("TitleHPDoubler");
						inst.transform.GetChild(2).GetComponent<Text>().text = battlepassContent[pageId * 5 + i].simpleContentContainer[0].value + "";
						break;
					case BattlepassContentPart.Type.SimpleSafe:
						inst.transform.GetChild(1).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("SimpleSafe");
						break;
					case BattlepassContentPart.Type.BigSafe:
						inst.transform.GetChild(1).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("BigSafe");
						break;
				}
			}

			// Same construction for the gold track, using goldContentPrefab and row 2.
			if (battlepassContent[pageId * 5 + i].goldContentContainer.Length != 0)
			{
				GameObject inst = Instantiate(goldContentPrefab, contentParent.GetChild(2).GetChild(0).GetChild(i), false);
				inst.GetComponent<BattlepassContentContainer>().GetId(pageId * 5 + i, true);

				// Gold rewards get their claimed or claimable state only for pass owners; without
				// the pass both markers stay hidden and the button stays as in the prefab.
				if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BPSeason1") > 0)
				{
					if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BPgetcontent_Gold_id " + (pageId * 5 + i)) > 0)
					{
						inst.transform.GetChild(4).gameObject.SetActive(true);
					}
					else if (currTrophies >= battlepassContent[pageId * 5 + i].costTrophies)
					{
						inst.GetComponent<Button>().enabled = true;
						inst.transform.GetChild(3).gameObject.SetActive(true);
					}
				}

				inst.transform.GetChild(0).GetComponent<Image>().sprite = battlepassContent[pageId * 5 + i].goldContentContainer[0].icon;
				inst.transform.GetChild(1).GetComponent<Text>().text = battlepassContent[pageId * 5 + i].goldContentContainer[0].name;
				switch (battlepassContent[pageId * 5 + i].goldContentContainer[0].type)
				{
					case BattlepassContentPart.Type.Character:
						inst.transform.GetChild(2).GetComponent<Text>().text = "new character!";
						break;
					case BattlepassContentPart.Type.Skin:
						inst.transform.GetChild(1).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation(battlepassContent[pageId * 5 + i].goldContentContainer[0].name);
						inst.transform.GetChild(2).GetComponent<Text>().text = "new skin!";
						break;
					case BattlepassContentPart.Type.Soft:
						inst.transform.GetChild(1).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("TitleSoft");
						inst.transform.GetChild(2).GetComponent<Text>().text = battlepassContent[pageId * 5 + i].goldContentContainer[0].value + "";
						break;
					case BattlepassContentPart.Type.Hard:
						inst.transform.GetChild(1).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("TitleHard");
						inst.transform.GetChild(2).GetComponent<Text>().text = battlepassContent[pageId * 5 + i].goldContentContainer[0].value + "";
						break;
					case BattlepassContentPart.Type.CharacterExp:
						inst.transform.GetChild(1).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("TitleCharExp");
						inst.transform.GetChild(2).GetComponent<Text>().text = battlepassContent[pageId * 5 + i].goldContentContainer[0].value + "";
						break;
					case BattlepassContentPart.Type.CharacterExpBooster:
						inst.transform.GetChild(1).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("TitleExpDoubler");
						inst.transform.GetChild(2).GetComponent<Text>().text = battlepassContent[pageId * 5 + i].goldContentContainer[0].value + "";
						break;
					case BattlepassContentPart.Type.HpBooster:
						inst.transform.GetChild(1).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("TitleHPDoubler");
						inst.transform.GetChild(2).GetComponent<Text>().text = battlepassContent[pageId * 5 + i].goldContentContainer[0].value + "";
						break;
					case BattlepassContentPart.Type.SimpleSafe:
						inst.transform.GetChild(1).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("SimpleSafe");
						break;
					case BattlepassContentPart.Type.BigSafe:
						inst.transform.GetChild(1).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("BigSafe");
						break;
				}
			}
		}

		battlepassBar.fillAmount = 0;

		// The page's first tier is not reached yet, so the bar stays empty and every cost label is
		// dimmed to half alpha.
		if (battlepassContent[pageId * 5].costTrophies > currTrophies)
		{
			battlepassBar.fillAmount = 0;

			for (int i = 0; i < contentParent.GetChild(0).GetChild(0).childCount; i++)
			{
				contentParent.GetChild(0).GetChild(0).GetChild(i).GetChild(0).GetComponent<CanvasGroup>().alpha = 0.5f;
			}
		}
		else if (currPage == 9)
		{
			// Each slot is one fifth of the bar: fully passed tiers add 0.2, and the first tier
			// not passed adds its fraction of 0.2. With costs 500, 600, 700 at the start of page 1
			// and 650 trophies: tier 6 (600) is passed, adding 0.2; tier 7 (700) is not, adding
			// (650 - 600) / (700 - 600) * 0.2 = 0.1, for a total of 0.3.
			for (int i = 0; i < 5; i++)
			{
				if (battlepassContent[pageId * 5 + i + 1].costTrophies >= currTrophies)
				{
					battlepassBar.fillAmount = battlepassBar.fillAmount + ((float)(currTrophies - battlepassContent[pageId * 5 + i].costTrophies) / (float)(battlepassContent[pageId * 5 + i + 1].costTrophies - battlepassContent[pageId * 5 + i].costTrophies)) * 0.2f;
					break;
				}
				else
				{
					battlepassBar.fillAmount = battlepassBar.fillAmount + 0.2f;
					contentParent.GetChild(0).GetChild(0).GetChild(i).GetChild(0).GetComponent<CanvasGroup>().alpha = 1;
				}
			}
		}
		else
		{
			// When the first tier of the next page is already below currTrophies, every tier on
			// this page is passed, so the bar is full and every label is bright.
			if (battlepassContent[pageId * 5 + 5].costTrophies < currTrophies)
			{
				battlepassBar.fillAmount = 1;
				for (int i = 0; i < contentParent.GetChild(0).GetChild(0).childCount; i++)
				{
					contentParent.GetChild(0).GetChild(0).GetChild(i).GetChild(0).GetComponent<CanvasGroup>().alpha = 1f;
				}
			}
			else
			{
				// Same partial-fill walk as on the last page; passed tiers also get full alpha on
				// their cost labels.
				for (int i = 0; i < 5; i++)
				{
					if (battlepassContent[pageId * 5 + i + 1].costTrophies >= currTrophies)
					{
						battlepassBar.fillAmount = battlepassBar.fillAmount + ((float)(currTrophies - battlepassContent[pageId * 5 + i].costTrophies) / (float)(battlepassContent[pageId * 5 + i + 1].costTrophies - battlepassContent[pageId * 5 + i].costTrophies)) * 0.2f;
						break;
					}
					else
					{
						battlepassBar.fillAmount = battlepassBar.fillAmount + 0.2f;
						contentParent.GetChild(0).GetChild(0).GetChild(i).GetChild(0).GetComponent<CanvasGroup>().alpha = 1f;
					}
				}
			}
		}

		trophiesBattlepassText.text = currTrophies + "";
		// The trophy label follows the end of the bar: x = 580.7 * fill, so a fill of 0.3 places
		// it at about 174.2.
		trophiesBattlepassText.GetComponent<RectTransform>().anchoredPosition = new Vector2(580.7f * battlepassBar.fillAmount, trophiesBattlepassText.GetComponent<RectTransform>().anchoredPosition.y);
		// Past half the bar, the label is right-aligned and nudged 20 units left so it stays
		// inside the bar; otherwise it is left-aligned and nudged 20 units right.
		if (battlepassBar.fillAmount > 0.5f)
		{
			trophiesBattlepassText.alignment = TextAnchor.MiddleRight;
			trophiesBattlepassText.transform.localPosition = trophiesBattlepassText.transform.localPosition + Vector3.left * 20;
		}
		else
		{
			trophiesBattlepassText.alignment = TextAnchor.MiddleLeft;
			trophiesBattlepassText.transform.localPosition = trophiesBattlepassText.transform.localPosition + Vector3.right * 20;
		}
	}

	/// <summary>
	/// Grants one battle-pass reward. id is the tier index and gold selects the track. The reward
	/// is written to prefs, a reveal is shown or a case opened, the claim is recorded, and then the
	/// page is redrawn.
	/// </summary>
	public void GetBPContent(bool gold, int id)
	{
		if (!interfaceSource.isPlaying)
			interfaceSource.PlayOneShot(interfaceAudioClips[0]);

		// Resets the single-reward panel (lootView child 1): it is shown, its level-up badge
		// (child 3) is hidden, and both texts are cleared before the reward type fills them in.
		lootView.transform.GetChild(1).gameObject.SetActive(true);
		lootView.transform.GetChild(1).GetChild(3).gameObject.SetActive(false);
		lootView.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "";
		lootView.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = "";
		if (gold)
		{
			lootView.transform.GetChild(1).GetChild(1).GetChild(0).GetComponent<Image>().sprite = battlepassContent[id].goldContentContainer[0].icon;
			// Gold claims tint the open-burst particles with colors[0]; simple claims use
			// colors[1].
			boxOpenParticle.GetComponent<ParticleSystem>().startColor = colors[0];
			for (int i = 0; i < boxOpenParticle.transform.childCount; i++)
			{
				boxOpenParticle.transform.GetChild(i).GetComponent<ParticleSystem>().startColor = colors[0];
			}

			switch (battlepassContent[id].goldContentContainer[0].type)
			{
				// Safe rewards open a full case through GetCaseEnvironment instead of the
				// single-reward panel.
				case BattlepassContentPart.Type.BigSafe:			GetCaseEnvironment(true);	 break;
				case BattlepassContentPart.Type.SimpleSafe:			GetCaseEnvironment(false); break;
				// For a character reward, value is the character id; setting "Char_<id>Open" is
				// what UpdateCharacterSettings later reads to unlock that character.
				case BattlepassContentPart.Type.Character:
					StartCoroutine(ShowBattlePassContent());
					lootView.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "new character!";
					lootView.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = charactersSettings[battlepassContent[id].goldContentContainer[0].value].characterName;
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + battlepassContent[id].goldContentContainer[0].value + "Open", 1);
					break;
				// Currency is added to prefs and then to softCount, so Update animates the menu
				// counter; this case plays a sound but no reveal.
				case BattlepassContentPart.Type.Soft:
					lootView.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = "+ " + battlepassContent[id].goldContentContainer[0].value;
					int _soft = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Soft") + battlepassContent[id].goldContentContainer[0].value;
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Soft", _soft);
					softCount = _soft;
					interfaceSource.PlayOneShot(interfaceAudioClips[1]);
					break;
				case BattlepassContentPart.Type.Hard:
					lootView.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = "+ " + battlepassContent[id].goldContentContainer[0].value;
					int _hard = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Hard") + battlepassContent[id].goldContentContainer[0].value;
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Hard", _hard);
					hardCount = _hard;
					interfaceSource.PlayOneShot(interfaceAudioClips[1]);
					break;
				// For a skin reward, specialId picks the category (0 character, 1 weapon, 2
				// special) and value is the skin index. These are the same ownership keys that
				// OnSkinButton and OnUpdateLootContainer read.
				case BattlepassContentPart.Type.Skin:
					StartCoroutine(ShowBattlePassContent());
					lootView.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "new skin!";
					lootView.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = "for " + charactersSettings[battlepassContent[id].goldContentContainer[0].forCharacterId].characterName;

					switch (battlepassContent[id].goldContentContainer[0].specialId)
					{
						case 0:
							CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + battlepassContent[id].goldContentContainer[0].forCharacterId + "_CharSkin_O" + battlepassContent[id].goldContentContainer[0].value, 1);
							break;
						case 1:
							CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + battlepassContent[id].goldContentContainer[0].forCharacterId + "_WeaponSkin_O" + battlepassContent[id].goldContentContainer[0].value, 1);
							break;
						case 2:
							CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + battlepassContent[id].goldContentContainer[0].forCharacterId + "_SpecialSkin_O" + battlepassContent[id].goldContentContainer[0].value, 1);
							break;
					}
					break;
				case BattlepassContentPart.Type.HpBooster:
					StartCoroutine(ShowBattlePassContent());
					lootView.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = "+ " + battlepassContent[id].goldContentContainer[0].value;
					// Booster rewards add to a stored count rather than granting anything
					// immediately.
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("X2Hp", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("X2Hp") + battlepassContent[id].goldContentContainer[0].value);
					break;
				// The loot list is rebuilt first, so only open characters still below the total
				// exp cap are candidates; one of them is picked at random. If there is none, no
				// exp is granted, but the claim is still recorded below.
				case BattlepassContentPart.Type.CharacterExp:
					OnUpdateLootContainer();
					List<Loot> _loots = new List<Loot>();
					_loots.AddRange(lootContainer);
					for (int j = 0; j < _loots.Count; j++)
					{
						if (_loots[j].lootType != Loot.Type.CharacterExp)
						{
							_loots.RemoveAt(j);
							j--;
						}
					}
					if (_loots.Count > 0)
					{
						int inst = Random.Range(0, _loots.Count);
						lootView.transform.GetChild(1).GetChild(1).GetChild(0).GetComponent<Image>().sprite = charactersSettings[_loots[inst].forCharacterId].characterAvatar;
						lootView.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = charactersSettings[_loots[inst].forCharacterId].characterName + " Power";
						lootView.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = "+" + battlepassContent[id].goldContentContainer[0].value;
						// The level-up badge appears only when this gain carries the character
						// from below its current cap to above it.
						if (charactersSettings[_loots[inst].forCharacterId].currExp + battlepassContent[id].goldContentContainer[0].value > expCap[charactersSettings[_loots[inst].forCharacterId]._currLevel] && charactersSettings[_loots[inst].forCharacterId].currExp < expCap[charactersSettings[_loots[inst].forCharacterId]._currLevel])
						{
							lootView.transform.GetChild(1).GetChild(3).gameObject.SetActive(true);
						}

						// The gain is capped by the candidate's specialId, which
						// OnUpdateLootContainer set to the exp still missing. For example, a
						// reward of 200 with 120 missing adds 120.
						int addId = battlepassContent[id].goldContentContainer[0].value;
						if (battlepassContent[id].goldContentContainer[0].value > _loots[inst].specialId)
							addId = _loots[inst].specialId;
						CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + _loots[inst].forCharacterId + "CExp", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Char_" + _loots[inst].forCharacterId + "CExp") + addId);
						StartCoroutine(ShowBattlePassContent());
					}
					break;
				case BattlepassContentPart.Type.CharacterExpBooster:
					StartCoroutine(ShowBattlePassContent());
					lootView.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = "+ " + battlepassContent[id].goldContentContainer[0].value;
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("X2Exp", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("X2Exp") + battlepassContent[id].goldContentContainer[0].value);
					break;
			}

			// Recording the claim is what switches the slot to its claimed marker in OpenPage and
			// clears it from the unclaimed checks in UpdateMenuBP.
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("BPgetcontent_Gold_id " + id, 1);
		}
		else
		{
			lootView.transform.GetChild(1).GetChild(1).GetChild(0).GetComponent<Image>().sprite = battlepassContent[id].simpleContentContainer[0].icon;
			boxOpenParticle.GetComponent<ParticleSystem>().startColor = colors[1];
			for (int i = 0; i < boxOpenParticle.transform.childCount; i++)
			{
				boxOpenParticle.transform.GetChild(i).GetComponent<ParticleSystem>().startColor = colors[1];
			}
			switch (battlepassContent[id].simpleContentContainer[0].type)
			{
				case BattlepassContentPart.Type.BigSafe:
					GetCaseEnvironment(true);
					break;
				case BattlepassContentPart.Type.SimpleSafe:
					GetCaseEnvironment(false);
					break;
				case BattlepassContentPart.Type.Character:
					StartCoroutine(ShowBattlePassContent());
					lootView.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "new character!";
					lootView.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = charactersSettings[battlepassContent[id].simpleContentContainer[0].value].characterName;
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + battlepassContent[id].simpleContentContainer[0].value + "Open", 1);
					break;
				case BattlepassContentPart.Type.Soft:
					lootView.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = "+ " + battlepassContent[id].simpleContentContainer[0].value;
					int _soft = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Soft") + battlepassContent[id].simpleContentContainer[0].value;
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Soft", _soft);
					softCount = _soft;
					interfaceSource.PlayOneShot(interfaceAudioClips[1]);
					break;
				case BattlepassContentPart.Type.Hard:
					lootView.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = "+ " + battlepassContent[id].simpleContentContainer[0].value;
					int _hard = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Hard") + battlepassContent[id].simpleContentContainer[0].value;
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Hard", _hard);
					hardCount = _hard;
					interfaceSource.PlayOneShot(interfaceAudioClips[1]);
					break;
				case BattlepassContentPart.Type.Skin:
					StartCoroutine(ShowBattlePassContent());
					lootView.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "new skin!";
					lootView.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = "for " + charactersSettings[battlepassContent[id].simpleContentContainer[0].forCharacterId].characterName;
					switch (battlepassContent[id].simpleContentContainer[0].specialId)
					{
						case 0:
							CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + battlepassContent[id].simpleContentContainer[0].forCharacterId + "_CharSkin_O" + battlepassContent[id].simpleContentContainer[0].value, 1);
							break;
						case 1:
							CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + battlepassContent[id].simpleContentContainer[0].forCharacterId + "_WeaponSkin_O" + battlepassContent[id].simpleContentContainer[0].value, 1);
							break;
						case 2:
							CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + battlepassContent[id].simpleContentContainer[0].forCharacterId + "_SpecialSkin_O" + battlepassContent[id].simpleContentContainer[0].value, 1);
							break;
					}
					break;
				case BattlepassContentPart.Type.HpBooster:
					StartCoroutine(ShowBattlePassContent());
					lootView.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = "+ " + battlepassContent[id].simpleContentContainer[0].value;
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("X2Hp", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("X2Hp") + battlepassContent[id].simpleContentContainer[0].value);
					break;
				case BattlepassContentPart.Type.CharacterExp:
					OnUpdateLootContainer();
					List<Loot> _loots = new List<Loot>();
					_loots.AddRange(lootContainer);
					for (int j = 0; j < _loots.Count; j++)
					{
						if (_loots[j].lootType != Loot.Type.CharacterExp)
						{
							_loots.RemoveAt(j);
							j--;
						}
					}
					if (_loots.Count > 0)
					{
						int inst = Random.Range(0, _loots.Count);
						lootView.transform.GetChild(1).GetChild(1).GetChild(0).GetComponent<Image>().sprite = charactersSettings[_loots[inst].forCharacterId].characterAvatar;
						lootView.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = charactersSettings[_loots[inst].forCharacterId].characterName + " Power";
						lootView.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = "+" + battlepassContent[id].simpleContentContainer[0].value;
						if (charactersSettings[_loots[inst].forCharacterId].currExp + battlepassContent[id].simpleContentContainer[0].value > expCap[charactersSettings[_loots[inst].forCharacterId]._currLevel] && charactersSettings[_loots[inst].forCharacterId].currExp < expCap[charactersSettings[_loots[inst].forCharacterId]._currLevel])
						{
							lootView.transform.GetChild(1).GetChild(3).gameObject.SetActive(true);
						}

						int addId = battlepassContent[id].simpleContentContainer[0].value;
						if (battlepassContent[id].simpleContentContainer[0].value > _loots[inst].specialId)
							addId = _loots[inst].specialId;
						CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + _loots[inst].forCharacterId + "CExp", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Char_" + _loots[inst].forCharacterId + "CExp") + addId);
						StartCoroutine(ShowBattlePassContent());
					}
					break;
				case BattlepassContentPart.Type.CharacterExpBooster:
					StartCoroutine(ShowBattlePassContent());
					lootView.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = "+ " + battlepassContent[id].simpleContentContainer[0].value;
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("X2Exp", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("X2Exp") + battlepassContent[id].simpleContentContainer[0].value);
					break;
			}

			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("BPgetcontent_Simple_id " + id, 1);
		}
		// Redraws the current page so the claimed slot shows its new state at once.
		OpenPage(currPage);
	}

	/// <summary>
	/// Plays a one-second reveal of the single-reward panel over the box canvas, then restores the
	/// menu.
	/// </summary>
	private IEnumerator ShowBattlePassContent()
	{
		caseSource.PlayOneShot(caseClips[0]);
		// The menu ignores input during the reveal; the last step below re-enables it.
		GetComponent<CanvasGroup>().blocksRaycasts = false;
		// The box canvas's first child is hidden during the reveal and restored at the end.
		boxCanvasGroup.transform.GetChild(0).gameObject.SetActive(false);
		StartCoroutine(ChangerWithoutOff(GetComponent<CanvasGroup>(), null));
		StartCoroutine(ChangerWithoutOff(null, boxCanvasGroup));
		boxOpenParticle.SetActive(true);
		lootView.transform.GetChild(1).GetComponent<SimpleAnim>().startDelay = 0;
		lootView.transform.GetChild(1).GetComponent<SimpleAnim>().OnStart();
		// Scaled time; this runs at normal speed because battle-pass claims do not slow time the
		// way case openings do.
		yield return new WaitForSeconds(1);
		boxOpenParticle.SetActive(false);
		StartCoroutine(ChangerWithoutOff(null, GetComponent<CanvasGroup>()));
		StartCoroutine(ChangerWithoutOff(boxCanvasGroup, null));
		lootView.transform.GetChild(1).gameObject.SetActive(false);
		// The panel is hidden and collapsed on X so its SimpleAnim can grow it again next time.
		// startDelay goes back to 0.4 after being zeroed for this immediate reveal.
		lootView.transform.GetChild(1).localScale = new Vector3(0, 1, 1);
		boxCanvasGroup.transform.GetChild(0).gameObject.SetActive(true);
		lootView.transform.GetChild(1).GetComponent<SimpleAnim>().startDelay = 0.4f;
		GetComponent<CanvasGroup>().blocksRaycasts = true;
	}

	 #endregion

	/// <summary>
	/// Each frame: turns the displayed character, rolls the currency counters, and handles swiping
	/// and easing on the battle-pass pages.
	/// </summary>
	void Update()
	{
		// The horizontal input axis "X" turns the model around its Y axis by -6 degrees per unit
		// of input per frame; the other two angles are kept.
		characters[currCharId].transform.rotation = Quaternion.Euler(new Vector3(characters[currCharId].transform.eulerAngles.x, CrossPlatformInputManager.GetAxis("X") * -6 + characters[currCharId].transform.eulerAngles.y, characters[currCharId].transform.eulerAngles.z));

		// Counters move 200 units per second toward their targets. A gain of 1000 takes 5 seconds
		// to count up, at roughly 3 units per frame at 60 fps.
		currSoftMoney = (int)Mathf.MoveTowards(currSoftMoney, softCount, Time.deltaTime * 200);
		currHardMoney = (int)Mathf.MoveTowards(currHardMoney, hardCount, Time.deltaTime * 200);
		softMoney.text = currSoftMoney.ToString();
		hardMoney.text = currHardMoney.ToString();

		#region Battlepass AnimController
		if (contentParent.gameObject.activeInHierarchy)
		{
			if (useSlide)
			{
				// A drag past 70 units to the right goes to the previous page, and past -70 goes
				// to the next. Either way scrolling and useSlide are turned off so the gesture
				// flips only once.
				if (contentParent.localPosition.x > 70)
				{
					if (currPage > 0)
						OpenPage(currPage - 1);
					contentParent.GetComponentInParent<ScrollRect>().horizontal = false;
					useSlide = false;
				}
				else if (contentParent.localPosition.x < -70)
				{
					if (currPage < pageDots.Length - 1)
					{
						OpenPage(currPage + 1);
					}
					contentParent.GetComponentInParent<ScrollRect>().horizontal = false;
					useSlide = false;
				}
			}
			else
			{
				// When not dragging, the content eases back to the centre, and the current page's
				// dot grows to 1.25 scale and full alpha while the others fade to 0.5.
				contentParent.localPosition = Vector3.Lerp(contentParent.localPosition, Vector3.zero, Time.deltaTime * 8);

				for (int i = 0; i < pageDots.Length; i++)
				{
					if (currPage == i)
					{
						pageDots[i].transform.localScale = Vector3.Lerp(pageDots[i].transform.localScale, Vector3.one * 1.25f, Time.deltaTime * 3);
						pageDots[i].GetComponent<CanvasGroup>().alpha = Mathf.Lerp(pageDots[i].GetComponent<CanvasGroup>().alpha, 1, Time.deltaTime * 6);
					}
					else
					{
						pageDots[i].transform.localScale = Vector3.Lerp(pageDots[i].transform.localScale, Vector3.one, Time.deltaTime * 3);
						pageDots[i].GetComponent<CanvasGroup>().alpha = Mathf.Lerp(pageDots[i].GetComponent<CanvasGroup>().alpha, 0.5f, Time.deltaTime * 6);
					}
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// Switches the top-level panel and sets up the UI for the new one.
	/// </summary>
	public void OnChangeLayer(int id)
	{
		// Clicking the current panel does nothing, and while a Changer swap is running every click
		// is ignored.
		if (currLayer == id || changerProcess)
			return;
		// Leaving any panel returns the character information tabs to page 0.
		if (currCharacterInformationPage > 0)
			ChangeListOnCharacterInformationLayer(0);
		// The swap starts before currLayer is updated because it needs the panel that is being
		// hidden.
		StartCoroutine(Changer(layers[currLayer], layers[id]));

		// Leaving the settings panel is the only place the volume is saved.
		if (currLayer == 4)
		{
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat("Volume", volumeSlider.value);
		}

		currLayer = id;

		switch (id)
		{
			// Back to the main panel: if a locked character was only being previewed, the saved
			// character is restored together with its skins and button highlight.
			case 0:
				if (!charactersSettings[currCharId].open)
				{
					characters[currCharId].SetActive(false);
					charactersButtons[currCharId].GetComponent<Image>().color = colors[1];
					currCharId = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("CurrCharId", 0);
					LoadSkins(currCharId);
					characters[currCharId].SetActive(true);
					charactersButtons[currCharId].GetComponent<Image>().color = colors[0];
				}
				UpdateMenuBP();
				startButton.gameObject.SetActive(true);
				StartCoroutine(ChangerWithoutOff(null, startButton));
				StartCoroutine(ChangerWithoutOff(null, boxCanvasGroup));
				LoadSkins(currCharId);
				HideSkinInformationLayer();
				break;
			// Panel 1 lists characters 0–3, so a selection from the other group is replaced by
			// character 0.
			case 1:
				StartCoroutine(ChangerWithoutOff(null, startButton));
				StartCoroutine(ChangerWithoutOff(boxCanvasGroup, null));
				if (currCharId > 3)
				{
					OnChangeCharacter(0);
				}
				OnUpdateCharacterInformationLayer();
				break;
			// Panel 2 lists characters above 3, so a selection from the first group is replaced by
			// character 4.
			case 2:
				StartCoroutine(ChangerWithoutOff(null, startButton));
				StartCoroutine(ChangerWithoutOff(boxCanvasGroup, null));
				currCharacterInformationPage = 0;
				if (currCharId < 4)
				{
					OnChangeCharacter(4);
				}
				OnUpdateCharacterInformationLayer();
				break;
			case 3:
			case 4:
				StartCoroutine(ChangerWithoutOff(startButton, null));
				StartCoroutine(ChangerWithoutOff(boxCanvasGroup, null));
				break;
			// Opens the page that holds the first unreached tier. With tier costs of 100 * i and
			// 650 trophies, bp rises to 1 at i = 5 (500 < 650), and i = 7 (700 >= 650) opens page
			// 1. If every tier is passed, no page is opened here.
			case 5:
				StartCoroutine(ChangerWithoutOff(startButton, null));
				StartCoroutine(ChangerWithoutOff(boxCanvasGroup, null));
				int bp = 0;
				for (int i = 1; i < battlepassContent.Length; i++)
				{
					if (battlepassContent[i].costTrophies >= currTrophies)
					{
						OpenPage(bp);
						break;
					}
					else if (i % 5 == 0)
					{
						bp++;
					}
				}
				break;
		}
	}

	/// <summary>
	/// Makes another character current: it resets its panels, swaps the shown model and button
	/// colours, and refreshes its information layer and skins.
	/// </summary>
	public void OnChangeCharacter(int id)
	{
		if (currCharId == id)
			return;
		if (!interfaceSource.isPlaying)
			interfaceSource.PlayOneShot(interfaceAudioClips[0]);
		// The skin panel and tabs are reset while currCharId still names the old character,
		// because both use the layer chosen for it.
		HideSkinInformationLayer();
		ChangeListOnCharacterInformationLayer(0);
		characters[currCharId].SetActive(false);
		charactersButtons[currCharId].GetComponent<Image>().color = colors[1];
		currCharId = id;
		// This recomputes charInformationLayerId for the new character before the model is shown
		// and its skins are loaded.
		OnUpdateCharacterInformationLayer();
		characters[currCharId].SetActive(true);
		LoadSkins(currCharId);
		charactersButtons[currCharId].GetComponent<Image>().color = colors[0];
	}

	/// <summary>
	/// Shows only the equipped skin models of one character in each category, hiding every other
	/// model of that character.
	/// </summary>
	void LoadSkins(int charId)
	{
		// Character 1's special-skin models are also hidden whenever another character is being
		// shown.
		if (charId != 1)
		{
			for (int i = 0; i < charactersSettings[1].specialSkins.Length; i++)
			{
				for (int j = 0; j < charactersSettings[1].specialSkins[i].models.Length; j++)
				{
					charactersSettings[1].specialSkins[i].models[j].SetActive(false);
				}
			}
		}

		// Equipped skin indices default to 0 and must be valid indices into their arrays, because
		// the code below uses them to pick models.
		charactersSettings[charId].currCharacterSkin = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Char_" + charId + "_CharSkin", 0);
		charactersSettings[charId].currWeaponSkin = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Char_" + charId + "_WeaponSkin", 0);
		charactersSettings[charId].currSpecialSkin = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Char_" + charId + "_SpecialSkin", 0);
		for (int i = 0; i < charactersSettings[charId].characterSkins.Length; i++)
		{
			for (int j = 0; j < charactersSettings[charId].characterSkins[i].models.Length; j++)
			{
				charactersSettings[charId].characterSkins[i].models[j].SetActive(false);
			}
		}
		for (int i = 0; i < charactersSettings[charId].weaponSkins.Length; i++)
		{
			for (int j = 0; j < charactersSettings[charId].weaponSkins[i].models.Length; j++)
			{
				charactersSettings[charId].weaponSkins[i].models[j].SetActive(false);
			}
		}
		for (int i = 0; i < charactersSettings[charId].specialSkins.Length; i++)
		{
			for (int j = 0; j < charactersSettings[charId].specialSkins[i].models.Length; j++)
			{
				charactersSettings[charId].specialSkins[i].models[j].SetActive(false);
			}
		}
		// A category with no skins is skipped, so an empty array is allowed.
		if (charactersSettings[charId].characterSkins.Length != 0)
		{
			for (int i = 0; i < charactersSettings[charId].characterSkins[charactersSettings[charId].currCharacterSkin].models.Length; i++)
			{
				charactersSettings[charId].characterSkins[charactersSettings[charId].currCharacterSkin].models[i].SetActive(true);
			}
		}
		if (charactersSettings[charId].weaponSkins.Length != 0)
		{
			for (int i = 0; i < charactersSettings[charId].weaponSkins[charactersSettings[charId].currWeaponSkin].models.Length; i++)
			{
				charactersSettings[charId].weaponSkins[charactersSettings[charId].currWeaponSkin].models[i].SetActive(true);
			}
		}
		if (charactersSettings[charId].specialSkins.Length != 0)
		{
			for (int i = 0; i < charactersSettings[charId].specialSkins[charactersSettings[charId].currSpecialSkin].models.Length; i++)
			{
				charactersSettings[charId].specialSkins[charactersSettings[charId].currSpecialSkin].models[i].SetActive(true);
			}
		}
	}

	/// <summary>
	/// Upgrades the current character in two presses. The first press previews the gains on the
	/// information layer; the second press pays, levels up, recalculates stats and plays the
	/// effects.
	/// </summary>
	public void OnUpgradeLevelButton()
	{
		interfaceSource.PlayOneShot(interfaceAudioClips[0]);
		if (upgraded)
		{
			// All three writes use the old level: the new level is saved as level + 1, exp drops
			// by expCap[level], and soft currency drops by levelCosts[level]. The field is only
			// refreshed by UpdateCharacterSettings below.
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + currCharId + "Lvl", charactersSettings[currCharId].level + 1);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + currCharId + "CExp", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Char_" + currCharId + "CExp") - expCap[charactersSettings[currCharId].level]);
			int _soft = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Soft") - levelCosts[charactersSettings[currCharId].level];
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Soft", _soft);
			softCount = _soft;

			// Applies growth for exactly the new level, because UpdateCharacterSettings works only
			// from _currLevel up to the freshly saved level.
			UpdateCharacterSettings(currCharId);
			OnUpdateCharacterInformationLayer();
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(2).GetChild(0).GetComponent<SimpleAnim>().OnStart();
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(3).GetChild(0).GetComponent<SimpleAnim>().OnStart();

			// Levels 2, 4, 7 and 9 grant an ultimate rank; ultimateRank has just been raised, so
			// child ultimateRank - 1 is the rank gained now.
			switch (charactersSettings[currCharId].level)
			{
				case 2:
				case 4:
				case 7:
				case 9:
					characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(4).GetChild(charactersSettings[currCharId].ultimateRank - 1).GetComponent<SimpleAnim>().OnStart();
					characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(4).GetChild(charactersSettings[currCharId].ultimateRank - 1).GetComponent<Image>().color = colors[1];
					break;
			}

			Instantiate(levelBuff, characters[currCharId].transform.position + Vector3.up, levelBuff.transform.rotation);
		}
		else
		{
			// First press: the cost and label parts of the upgrade button are hidden, the button
			// switches to colors[0] and shows its confirm child, and the hp and damage delta
			// labels animate in.
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(8).GetChild(0).gameObject.SetActive(false);
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(8).GetChild(1).gameObject.SetActive(false);
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(8).GetChild(2).gameObject.SetActive(false);
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(8).GetComponent<Image>().color = colors[0];
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(8).GetChild(3).gameObject.SetActive(true);
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(2).GetChild(1).gameObject.SetActive(true);
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(3).GetChild(1).gameObject.SetActive(true);
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(2).GetChild(1).GetComponent<SimpleAnim>().OnStart();
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(3).GetChild(1).GetComponent<SimpleAnim>().OnStart();
			// The preview uses the same rates as UpdateCharacterSettings: 10% hp for ids 0–3, and
			// 8% for higher ids until level 5, then 10%. Example: currHp 1000 on character 2 shows
			// "+100".
			float _hp = 0.1f;
			if (currCharId > 3)
			{
				_hp = 0.08f;
				if (charactersSettings[currCharId].level > 4)
				{
					_hp = 0.1f;
				}
			}
			// Damage grows 5% per level for ids 0–3 and 8% for higher ids, shown as "+5%" or
			// "+8%".
			float _damage = 0.05f;
			if (currCharId > 3)
			{
				_damage = 0.08f;
			}
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(2).GetChild(1).GetComponent<Text>().text = "+" + (int)(charactersSettings[currCharId].currHp * _hp);
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(3).GetChild(1).gameObject.SetActive(true);
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(3).GetChild(1).GetComponent<Text>().text = "+" + _damage * 100 + "%";
			// If the next level grants a rank, the next rank pip (index ultimateRank) is lit in
			// colors[2] as a preview.
			switch (charactersSettings[currCharId].level + 1)
			{
				case 2:
				case 4:
				case 7:
				case 9:
					characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(4).GetChild(charactersSettings[currCharId].ultimateRank).GetComponent<CanvasGroup>().alpha = 1;
					characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(4).GetChild(charactersSettings[currCharId].ultimateRank).GetComponent<Image>().color = colors[2];
					break;
			}
			upgraded = true;
		}
	}

	/// <summary>
	/// Opens the detail view for one talent in place of the four stat rows.
	/// </summary>
	public void SelectTalant(int talantId)
	{
		interfaceSource.PlayOneShot(interfaceAudioClips[0]);
		for (int i = 0; i < 4; i++)
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(i).gameObject.SetActive(false);
		}
		characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(9).GetChild(0).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation(charactersSettings[currCharId].characterName + " TalantName_" + talantId);
		// For a talent the character does not own, the text depends on whether its slot is already
		// unlocked (openTalants >= talantId): "YouCanChance" if it is, "YouCanUpgrade" if it is
		// not.
		if (!charactersSettings[currCharId].talants[talantId].open)
		{
			if (charactersSettings[currCharId].openTalants >= talantId)
			{
				characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(9).GetChild(1).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("YouCanChance");
			}
			else
			{
				characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(9).GetChild(1).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("YouCanUpgrade");
			}
		}
		else
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(9).GetChild(1).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation(charactersSettings[currCharId].characterName + " TalantDesc_" + talantId);
		}
		characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(9).gameObject.SetActive(true);
	}

	/// <summary>
	/// Closes the talent detail. If the talent is owned, it also becomes the saved current talent,
	/// and the layer is refreshed to highlight it.
	/// </summary>
	public void UnselectTalant(int talantId)
	{
		if (charactersSettings[currCharId].talants[talantId].open)
		{
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + currCharId + "CurTalant", talantId);
		}
		characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(9).gameObject.SetActive(false);
		for (int i = 0; i < 4; i++)
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(i).gameObject.SetActive(true);
		}
		UpdateCharacterSettings(currCharId);
		OnUpdateCharacterInformationLayer();
	}

	/// <summary>
	/// Loads one character's level, exp, current talent, unlocks and owned talents from prefs, and
	/// grows stats for any levels not yet applied.
	/// </summary>
	void UpdateCharacterSettings(int charId)
	{
		// Characters 0, 2 and 4 keep the open flag set in the inspector; all others are unlocked
		// only through the "Char_<id>Open" pref.
		switch (charId)
		{
			case 0:
			case 2:
			case 4:
				break;
			default:
				charactersSettings[charId].open = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Char_" + charId + "Open") > 0;
				break;
		}
		// Level defaults to 1 when nothing is saved.
		charactersSettings[charId].level = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Char_" + charId + "Lvl", 1);
		charactersSettings[charId].currExp = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Char_" + charId + "CExp");
		charactersSettings[charId].currTalant = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Char_" + charId + "CurTalant");

		// Talent 0 is not read from prefs; the UI always shows it with its active icon.
		for (int i = 1; i < charactersSettings[charId].talants.Length; i++)
		{
			charactersSettings[charId].talants[i].open = 0 < CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Char_" + charId + "T_" + i);
		}

		float _hp = 0.1f;
		float _damage = 0.05f;
		// Stats compound once per level between _currLevel and level, and _currLevel then
		// advances, so a repeat call at the same level changes nothing. For example, character 0
		// at 1000 hp going from level 1 to 3 ends at 1000 * 1.1 * 1.1 = 1210. Resetting the stats
		// without resetting _currLevel would skip growth.
		for (int i = charactersSettings[charId]._currLevel; i < charactersSettings[charId].level; i++)
		{
			if (charId > 3)
			{
				_damage = 0.08f;
				_hp = 0.08f;
				if (i > 4)
				{
					_hp = 0.1f;
				}
			}
			charactersSettings[charId].currHp += charactersSettings[charId].currHp * _hp;
			charactersSettings[charId].currMinDamage += charactersSettings[charId].currMinDamage * _damage;
			charactersSettings[charId].currMaxDamage += charactersSettings[charId].currMaxDamage * _damage;
			// Reaching levels 2, 4, 7 and 9 adds an ultimate rank, and reaching 5 and 10 unlocks
			// another talent slot.
			switch (i + 1)
			{
				case 2:
				case 4:
				case 7:
				case 9:
					charactersSettings[charId].ultimateRank++;
					break;
				case 5:
					charactersSettings[charId].openTalants++;
					break;
				case 10:
					charactersSettings[charId].openTalants++;
					break;
			}
			charactersSettings[charId]._currLevel++;
		}
	}

	/// <summary>
	/// Redraws the information layer of the current character from its refreshed settings. This
	/// covers the lock state, level, exp bar, stats, rank pips, talent slots, the upgrade button,
	/// skin tiles, the header and perks.
	/// </summary>
	void OnUpdateCharacterInformationLayer()
	{
		upgraded = false;
		int charId = currCharId;
		UpdateCharacterSettings(charId);
		charInformationLayerId = 0;
		// Characters above id 3 use the second information layer.
		if (charId > 3)
		{
			charInformationLayerId = 1;
		}
		// A locked character hides the start button and several layer sections and shows child 9
		// instead.
		if (!charactersSettings[charId].open)
		{
			startButton.gameObject.SetActive(false);
			characterInformationLayers[charInformationLayerId].transform.GetChild(3).gameObject.SetActive(false);
			characterInformationLayers[charInformationLayerId].transform.GetChild(5).gameObject.SetActive(false);
			characterInformationLayers[charInformationLayerId].transform.GetChild(7).gameObject.SetActive(false);
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).gameObject.SetActive(false);
			characterInformationLayers[charInformationLayerId].transform.GetChild(9).gameObject.SetActive(true);
		}
		else
		{
			startButton.gameObject.SetActive(true);
			characterInformationLayers[charInformationLayerId].transform.GetChild(3).gameObject.SetActive(true);
			characterInformationLayers[charInformationLayerId].transform.GetChild(5).gameObject.SetActive(true);
			characterInformationLayers[charInformationLayerId].transform.GetChild(7).gameObject.SetActive(true);
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).gameObject.SetActive(true);
			characterInformationLayers[charInformationLayerId].transform.GetChild(9).gameObject.SetActive(false);
		}
		characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(0).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("TitleLevel") + "  " + charactersSettings[charId].level;
		// Below level 10 the bar shows exp against the current cap, e.g. 150 of 300 fills half. At
		// level 10 the bar is full with no text.
		if (charactersSettings[charId].level < 10)
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = (float)charactersSettings[charId].currExp / (float)expCap[charactersSettings[charId].level];
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<Text>().text = charactersSettings[charId].currExp + " / " + expCap[charactersSettings[charId].level];
		}
		else
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = 1;
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<Text>().text = "";
		}
		characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = (int)charactersSettings[charId].currHp + "";
		characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().text = (int)charactersSettings[charId].currMinDamage + "-" + (int)charactersSettings[charId].currMaxDamage;
		// Five rank pips: the first ultimateRank are at full alpha, and the rest are dimmed to
		// 0.5.
		for (int i = 0; i < 5; i++)
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(4).GetChild(i).GetComponent<Image>().color = colors[1];
			if (charactersSettings[charId].ultimateRank > i)
			{
				characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(4).GetChild(i).GetComponent<CanvasGroup>().alpha = 1;
			}
			else
			{
				characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(4).GetChild(i).GetComponent<CanvasGroup>().alpha = 0.5f;
			}
		}
		characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(5).GetChild(0).GetChild(0).GetComponent<Image>().sprite = charactersSettings[charId].talants[0].activeIcon;
		if (charactersSettings[charId].currTalant == 0)
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(5).GetComponent<Image>().color = colors[0];
		}
		else
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(5).GetComponent<Image>().color = colors[1];
		}
		// Talent slot 1 is usable once openTalants > 0 and slot 2 once it is > 1. An owned talent
		// shows its active icon, and the current one gets colors[0].
		if (charactersSettings[charId].openTalants > 0)
		{
			if (charactersSettings[charId].talants[1].open)
			{
				characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(6).GetChild(0).GetChild(0).GetComponent<Image>().sprite = charactersSettings[charId].talants[1].activeIcon;
			}
			else
			{
				characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(6).GetChild(0).GetChild(0).GetComponent<Image>().sprite = charactersSettings[charId].talants[1].nonActiveSprite;
			}
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(6).GetComponent<CanvasGroup>().alpha = 1;
			if (charactersSettings[charId].currTalant == 1)
			{
				characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(6).GetComponent<Image>().color = colors[0];
			}
			else
			{
				characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(6).GetComponent<Image>().color = colors[1];
			}
		}
		else
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(6).GetComponent<Image>().color = colors[1];
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(6).GetChild(0).GetChild(0).GetComponent<Image>().sprite = charactersSettings[charId].talants[1].nonActiveSprite;
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(6).GetComponent<CanvasGroup>().alpha = 0.5f;
		}
		if (charactersSettings[charId].openTalants > 1)
		{
			if (charactersSettings[charId].talants[2].open)
			{
				characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(7).GetChild(0).GetChild(0).GetComponent<Image>().sprite = charactersSettings[charId].talants[2].activeIcon;
			}
			else
			{
				characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(7).GetChild(0).GetChild(0).GetComponent<Image>().sprite = charactersSettings[charId].talants[2].nonActiveSprite;
			}
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(7).GetComponent<CanvasGroup>().alpha = 1;
			if (charactersSettings[charId].currTalant == 2)
			{
				characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(7).GetComponent<Image>().color = colors[0];
			}
			else
			{
				characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(7).GetComponent<Image>().color = colors[1];
			}
		}
		else
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(7).GetComponent<Image>().color = colors[1];
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(7).GetChild(0).GetChild(0).GetComponent<Image>().sprite = charactersSettings[charId].talants[2].nonActiveSprite;
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(7).GetComponent<CanvasGroup>().alpha = 0.5f;
		}
		// Preview delta labels are hidden and scaled to zero so a later upgrade preview can
		// animate them in.
		characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(2).GetChild(1).gameObject.SetActive(false);
		characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(3).GetChild(1).gameObject.SetActive(false);
		characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(2).GetChild(1).localScale = Vector3.zero;
		characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(3).GetChild(1).localScale = Vector3.zero;
		// The upgrade button exists only below level 10, shows the price for the current level,
		// and is interactable only when exp has reached the cap and softCount covers the price.
		if (charactersSettings[charId].level < 10)
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(8).gameObject.SetActive(true);
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(8).GetComponent<Image>().color = colors[1];
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(8).GetChild(0).gameObject.SetActive(true);
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(8).GetChild(1).gameObject.SetActive(true);
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(8).GetChild(2).gameObject.SetActive(true);
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(8).GetChild(3).gameObject.SetActive(false);
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(8).GetChild(1).GetComponent<Text>().text = levelCosts[charactersSettings[charId].level] + "";
			if (charactersSettings[charId].currExp >= expCap[charactersSettings[charId].level] && softCount >= levelCosts[charactersSettings[charId].level])
			{
				characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(8).GetComponent<Button>().interactable = true;
				characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(8).GetComponent<CanvasGroup>().alpha = 1;
			}
			else
			{
				characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(8).GetComponent<Button>().interactable = false;
				characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(8).GetComponent<CanvasGroup>().alpha = 0.5f;
			}
		}
		else
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(0).GetChild(8).gameObject.SetActive(false);
		}
		// Every skin tile is hidden first, and then one tile per defined skin is shown, tinted by
		// quality, so a character with fewer skins leaves the remaining tiles hidden.
		characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(0).gameObject.SetActive(false);
		characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(1).gameObject.SetActive(false);
		characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(2).gameObject.SetActive(false);
		for (int i = 0; i < characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(0).GetChild(1).childCount; i++)
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(0).GetChild(1).GetChild(i).gameObject.SetActive(false);
		}
		for (int i = 0; i < characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(1).GetChild(1).childCount; i++)
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(1).GetChild(1).GetChild(i).gameObject.SetActive(false);
		}
		for (int i = 0; i < characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(2).GetChild(1).childCount; i++)
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(2).GetChild(1).GetChild(i).gameObject.SetActive(false);
		}
		for (int i = 0; i < charactersSettings[charId].characterSkins.Length; i++)
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(0).gameObject.SetActive(true);
			characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(0).GetChild(1).GetChild(i).gameObject.SetActive(true);
			characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(0).GetChild(1).GetChild(i).GetComponent<Image>().color = skinQualityColors[charactersSettings[charId].characterSkins[i].skinQuality];
			characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(0).GetChild(1).GetChild(i).GetChild(1).GetChild(0).GetComponent<Image>().sprite = charactersSettings[charId].characterSkins[i].icon;
		}
		for (int i = 0; i < charactersSettings[charId].weaponSkins.Length; i++)
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(1).gameObject.SetActive(true);
			characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(1).GetChild(1).GetChild(i).gameObject.SetActive(true);
			characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(1).GetChild(1).GetChild(i).GetComponent<Image>().color = skinQualityColors[charactersSettings[charId].weaponSkins[i].skinQuality];
			characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(1).GetChild(1).GetChild(i).GetChild(1).GetChild(0).GetComponent<Image>().sprite = charactersSettings[charId].weaponSkins[i].icon;
		}
		for (int i = 0; i < charactersSettings[charId].specialSkins.Length; i++)
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(2).gameObject.SetActive(true);
			characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(2).GetChild(1).GetChild(i).gameObject.SetActive(true);
			characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(2).GetChild(1).GetChild(i).GetComponent<Image>().color = skinQualityColors[charactersSettings[charId].specialSkins[i].skinQuality];
			characterInformationLayers[charInformationLayerId].transform.GetChild(2).GetChild(0).GetChild(2).GetChild(1).GetChild(i).GetChild(1).GetChild(0).GetComponent<Image>().sprite = charactersSettings[charId].specialSkins[i].icon;
		}
		characterInformationLayers[charInformationLayerId].transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = charactersSettings[charId].characterAvatar;
		characterInformationLayers[charInformationLayerId].transform.GetChild(1).GetChild(1).GetComponent<Text>().text = charactersSettings[charId].characterName;
		characterInformationLayers[charInformationLayerId].transform.GetChild(1).GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation(charactersSettings[charId].characterName + " Bio");
		// Characters above id 3 also show four perks with translated names and descriptions.
		if (charId > 3)
		{
			for (int i = 0; i < 4; i++)
			{
				characterInformationLayers[charInformationLayerId].transform.GetChild(8).GetChild(1).GetChild(i).GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().sprite = charactersSettings[charId].perks[i].perkIcon;
				characterInformationLayers[charInformationLayerId].transform.GetChild(8).GetChild(1).GetChild(i).GetChild(1).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation(charactersSettings[charId].perks[i].perkDescription);
				characterInformationLayers[charInformationLayerId].transform.GetChild(8).GetChild(1).GetChild(i).GetChild(2).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation(charactersSettings[charId].perks[i].perkName);
			}
		}
	}

	/// <summary>
	/// Switches the tab on the information layer. Pages 0–2 are children 0–2 with tab buttons at
	/// +3; any higher id uses child 8 and tab 7. For example, going from 0 to 1 hides child 0, dims
	/// tab 3, and shows child 1 with tab 4 highlighted.
	/// </summary>
	public void ChangeListOnCharacterInformationLayer(int id)
	{
		if (id == currCharacterInformationPage)
			return;
		interfaceSource.PlayOneShot(interfaceAudioClips[0]);
		// The layer index is derived from currCharId here, so it matches charInformationLayerId
		// for the same character.
		int charId = 0;
		if (currCharId > 3)
		{
			charId = 1;
		}
		if (currCharacterInformationPage > 2)
		{
			characterInformationLayers[charId].transform.GetChild(8).gameObject.SetActive(false);
			characterInformationLayers[charId].transform.GetChild(7).GetComponent<Image>().color = colors[1];
		}
		else
		{
			characterInformationLayers[charId].transform.GetChild(currCharacterInformationPage).gameObject.SetActive(false);
			characterInformationLayers[charId].transform.GetChild(currCharacterInformationPage + 3).GetComponent<Image>().color = colors[1];
		}
		currCharacterInformationPage = id;
		if (currCharacterInformationPage > 2)
		{
			characterInformationLayers[charId].transform.GetChild(8).gameObject.SetActive(true);
			characterInformationLayers[charId].transform.GetChild(7).GetComponent<Image>().color = colors[0];
		}
		else
		{
			characterInformationLayers[charId].transform.GetChild(currCharacterInformationPage).gameObject.SetActive(true);
			characterInformationLayers[charId].transform.GetChild(currCharacterInformationPage + 3).GetComponent<Image>().color = colors[0];
		}
	}

	/// <summary>
	/// The skin last opened in OnSkinButton; OnBuyItem reads its prices from here.
	/// </summary>
	Skin _cs;

	public GameObject boxShineParticle;
	/// <summary>
	/// Tinted by the highest loot quality in a case, or by colors[0] or colors[1] for battle-pass
	/// rewards.
	/// </summary>
	public GameObject boxOpenParticle;
	/// <summary>
	/// One per lootView slot, placed and shown only for loot with quality above 0.
	/// </summary>
	public GameObject[] lootShineParticles;
	public GameObject simpleCasePrefab;
	public GameObject bigCasePrefab;
	public Transform simpleCaseParent;
	public GameObject simpleCaseButton;
	public GameObject simpleCaseOpenButton;
	/// <summary>
	/// Each child is one reward slot of a case reveal. Child 1 also serves as the single-reward
	/// panel for battle-pass claims, and each slot's child 3 is its level-up badge.
	/// </summary>
	public GameObject lootView;
	public Material caseMaterial;
	public CanvasGroup boxCanvasGroup;
	/// <summary>
	/// Child 0 holds the hunt-point bar and child 2 its "n/100" label; spawned hunt-point objects
	/// are parented here too.
	/// </summary>
	public Transform hunterPointsParent;
	public GameObject hunterPointsPrefab;
	public GameObject hunterPointsText;
	public RectTransform hunterPointsOnStartButtonIcon;
	private int currMaxQuality;
	/// <summary>
	/// Case opening progress: 0 after spawning, 1–2 while tapping, 3 once the loot is revealed.
	/// </summary>
	private int caseStep;
	/// <summary>
	/// Hunt points still in flight; OnFinalPos subtracts each arriving amount.
	/// </summary>
	private int huntPointInstValue;
	private GameObject simpleCase;

	/// <summary>
	/// Previews one skin on the model and opens the skin panel with its ownership, equip or price
	/// state. Buttons 0–2 are character skins, 3–5 weapon skins and 6–8 special skins.
	/// </summary>
	public void OnSkinButton(int buttonId)
	{
		interfaceSource.PlayOneShot(interfaceAudioClips[0]);
		bool open = false;
		_cs = null;
		switch (buttonId)
		{
			case 0:
			case 1:
			case 2:
				for (int i = 0; i < charactersSettings[currCharId].characterSkins.Length; i++)
				{
					for (int j = 0; j < charactersSettings[currCharId].characterSkins[i].models.Length; j++)
					{
						charactersSettings[currCharId].characterSkins[i].models[j].SetActive(false);
					}
				}
				// The button id minus its group offset is the index within the category, e.g.
				// button 4 is weapon skin 1.
				_cs = charactersSettings[currCharId].characterSkins[buttonId];
				for (int i = 0; i < charactersSettings[currCharId].characterSkins[buttonId].models.Length; i++)
				{
					charactersSettings[currCharId].characterSkins[buttonId].models[i].SetActive(true);
				}
				// A skin counts as owned if its "_O" ownership pref is set or it is a default
				// skin.
				if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Char_" + currCharId + "_CharSkin_O" + buttonId) > 0 || charactersSettings[currCharId].characterSkins[buttonId].defaultSkin)
				{
					open = true;
				}
				currSkinId = buttonId;
				currSkinType = 0;
				break;
			case 3:
			case 4:
			case 5:
				for (int i = 0; i < charactersSettings[currCharId].weaponSkins.Length; i++)
				{
					for (int j = 0; j < charactersSettings[currCharId].weaponSkins[i].models.Length; j++)
					{
						charactersSettings[currCharId].weaponSkins[i].models[j].SetActive(false);
					}
				}
				_cs = charactersSettings[currCharId].weaponSkins[buttonId - 3];
				for (int i = 0; i < charactersSettings[currCharId].weaponSkins[buttonId - 3].models.Length; i++)
				{
					charactersSettings[currCharId].weaponSkins[buttonId - 3].models[i].SetActive(true);
				}
				if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Char_" + currCharId + "_WeaponSkin_O" + (buttonId - 3)) > 0 || charactersSettings[currCharId].weaponSkins[buttonId - 3].defaultSkin)
				{
					open = true;
				}
				currSkinId = (buttonId - 3);
				currSkinType = 1;
				break;
			case 6:
			case 7:
			case 8:
				for (int i = 0; i < charactersSettings[currCharId].specialSkins.Length; i++)
				{
					for (int j = 0; j < charactersSettings[currCharId].specialSkins[i].models.Length; j++)
					{
						charactersSettings[currCharId].specialSkins[i].models[j].SetActive(false);
					}
				}
				_cs = charactersSettings[currCharId].specialSkins[buttonId - 6];
				for (int i = 0; i < charactersSettings[currCharId].specialSkins[buttonId - 6].models.Length; i++)
				{
					charactersSettings[currCharId].specialSkins[buttonId - 6].models[i].SetActive(true);
				}
				if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Char_" + currCharId + "_SpecialSkin_O" + (buttonId - 6)) > 0 || charactersSettings[currCharId].specialSkins[buttonId - 6].defaultSkin)
				{
					open = true;
				}
				currSkinId = (buttonId - 6);
				currSkinType = 2;
				break;
		}

		characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(0).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation(_cs.name);
		characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(1).GetComponent<Image>().color = skinQualityColors[_cs.skinQuality];
		characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().sprite = _cs.icon;
		characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(2).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation(_cs.specialEffect);
		// For an owned skin, the equipped index of the same category is compared: if it matches,
		// the panel says equipped; otherwise it offers to equip.
		if (open)
		{
			string key = "";
			switch (currSkinType)
			{
				case 0:
					key = "_CharSkin";
					break;
				case 1:
					key = "_WeaponSkin";
					break;
				case 2:
					key = "_SpecialSkin";
					break;
			}
			if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Char_" + currCharId + key) == currSkinId)
			{
				characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(3).GetComponent<Text>().text = "";
				characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(2).gameObject.SetActive(true);
				characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(2).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("TitleEquipped");
			}
			else
			{
				characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(3).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("EquipItem?");
				characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(3).gameObject.SetActive(true);
			}
		}
		else if (_cs.specialCost || _cs.onlyBox)
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(3).GetComponent<Text>().text = "";
			characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(2).gameObject.SetActive(true);
			characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(2).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation(_cs.specialCostDescription);

		}
		else
		{
			// haveMoney starts true and is cleared by any price the player can afford. If it is
			// still true after both checks, the prompt asks for more money. Prices the player
			// cannot afford get raycasts off and alpha 0.35 so they cannot be pressed.
			bool haveMoney = true;
			characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(3).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("BuyItem?");
			if (_cs.softCost > 0)
			{
				characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(0).GetChild(0).GetComponent<Text>().text = "x " + _cs.softCost;
				if (_cs.softCost > CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Soft"))
				{
					characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(0).GetComponent<CanvasGroup>().blocksRaycasts = false;
					characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(0).GetComponent<CanvasGroup>().alpha = 0.35f;
				}
				else
				{
					haveMoney = false;
					characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(0).GetComponent<CanvasGroup>().blocksRaycasts = true;
					characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(0).GetComponent<CanvasGroup>().alpha = 1;
				}
				characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(0).gameObject.SetActive(true);
			}
			if (_cs.hardCost > 0)
			{
				characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(1).GetChild(0).GetComponent<Text>().text = "x " + _cs.hardCost;
				if (_cs.hardCost > CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Hard"))
				{
					characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(1).GetComponent<CanvasGroup>().blocksRaycasts = false;
					characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(1).GetComponent<CanvasGroup>().alpha = 0.35f;
				}
				else
				{
					haveMoney = false;
					characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(1).GetComponent<CanvasGroup>().blocksRaycasts = true;
					characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(1).GetComponent<CanvasGroup>().alpha = 1;
				}
				characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(1).gameObject.SetActive(true);
			}
			if (haveMoney)
			{
				characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(3).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("MoreMoney!");
			}
		}
		// The skin grid (child 2) is swapped for the skin panel (child 6).
		characterInformationLayers[charInformationLayerId].transform.GetChild(2).gameObject.SetActive(false);
		characterInformationLayers[charInformationLayerId].transform.GetChild(6).gameObject.SetActive(true);
	}

	/// <summary>
	/// Saves the skin selected in OnSkinButton as equipped in its category, which LoadSkins applies
	/// later, and switches the panel to its equipped state.
	/// </summary>
	public void OnEquipSkin()
	{
		interfaceSource.PlayOneShot(interfaceAudioClips[0]);
		switch (currSkinType)
		{
			case 0:
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + currCharId + "_CharSkin", currSkinId);
				break;
			case 1:
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + currCharId + "_WeaponSkin", currSkinId);
				break;
			case 2:
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + currCharId + "_SpecialSkin", currSkinId);
				break;
		}
		characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(3).GetComponent<Text>().text = "";
		characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(2).gameObject.SetActive(true);
		characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(3).gameObject.SetActive(false);
		characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(2).GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation("TitleEquipped");
	}

	/// <summary>
	/// Buys the skin selected in OnSkinButton with the chosen currency. Only price buttons the
	/// player can afford take clicks, as OnSkinButton arranges. The skin is then marked owned and
	/// equipped.
	/// </summary>
	public void OnBuyItem(bool hard)
	{
		if (hard)
		{
			int _hard = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Hard") - _cs.hardCost;
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Hard", _hard);
			hardCount = _hard;
		}
		else
		{
			int _soft = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Soft") - _cs.softCost;
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Soft", _soft);
			softCount = _soft;
		}

		switch (currSkinType)
		{
			case 0:
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + currCharId + "_CharSkin_O" + currSkinId, 1);
				break;
			case 1:
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + currCharId + "_WeaponSkin_O" + currSkinId, 1);
				break;
			case 2:
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + currCharId + "_SpecialSkin_O" + currSkinId, 1);
				break;
		}
		// All price and action buttons are hidden before OnEquipSkin shows the equipped label.
		for (int i = 0; i < characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).childCount; i++)
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(i).gameObject.SetActive(false);
		}
		OnEquipSkin();
	}

	/// <summary>
	/// Leaves the skin panel for the grid; LoadSkins puts back the equipped models that the preview
	/// replaced.
	/// </summary>
	public void OnBackFromSkinInformationLayer()
	{
		interfaceSource.PlayOneShot(interfaceAudioClips[0]);
		characterInformationLayers[charInformationLayerId].transform.GetChild(2).gameObject.SetActive(true);
		HideSkinInformationLayer();
		LoadSkins(currCharId);
	}

	private void HideSkinInformationLayer()
	{
		interfaceSource.PlayOneShot(interfaceAudioClips[0]);
		characterInformationLayers[charInformationLayerId].transform.GetChild(6).gameObject.SetActive(false);
		for (int i = 0; i < characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).childCount; i++)
		{
			characterInformationLayers[charInformationLayerId].transform.GetChild(6).GetChild(5).GetChild(i).gameObject.SetActive(false);
		}
	}

	#region Hunt points

	/// <summary>
	/// Turns the saved hunt points into flying tokens of up to 5 points each and starts them. The
	/// saved count is zeroed at once so the same points cannot be collected twice.
	/// </summary>
	public void GetActiveHuntPoints()
	{
		int _huntPoints = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("HuntPoints");

		if (_huntPoints <= 0)
			return;

		hpReward.ActivateReward(_huntPoints);

		huntPointInstValue = _huntPoints;
		GameObject _inst = Instantiate(hunterPointsText, hunterPointsOnStartButtonIcon.position, hunterPointsText.transform.rotation, hunterPointsParent);
		_inst.GetComponent<Text>().text = "+" + _huntPoints;
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("HuntPoints", 0);
		int i = 0;
		// Splits the points into tokens. 13 points become tokens of 5, 5 and 3, and 10 become 5
		// and 5. The last token always gets lastId.
		while (_huntPoints > 0)
		{
			huntPointInst.Add(Instantiate(hunterPointsPrefab, hunterPointsOnStartButtonIcon.position, hunterPointsPrefab.transform.rotation, hunterPointsParent));
			if (_huntPoints > 5)
			{
				huntPointInst[i].GetComponent<HuntPointsController>().value = 5;
				_huntPoints -= 5;
			}
			else
			{
				huntPointInst[i].GetComponent<HuntPointsController>().value = _huntPoints;
				huntPointInst[i].GetComponent<HuntPointsController>().lastId = i;
				_huntPoints = 0;
			}
			huntPointInst[i].GetComponent<HuntPointsController>().id = i;
			i++;
		}

		// The tokens are started only after all of them exist.
		for (int i2 = 0; i2 < huntPointInst.Count; i2++)
			huntPointInst[i2].GetComponent<HuntPointsController>().GetStart();
	}

	/// <summary>
	/// Shows the box button by count: hidden at 0, shown without a badge at 1, and shown with a
	/// number badge at 2 or more.
	/// </summary>
	public void UpdateHuntPointBoxes()
	{
		int boxCount = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("HPBox");
		switch (boxCount)
		{
			case 0:
				simpleCaseButton.SetActive(false);
				simpleCaseButton.transform.GetChild(1).gameObject.SetActive(false);
				break;
			case 1:
				simpleCaseButton.SetActive(true);
				simpleCaseButton.transform.GetChild(1).gameObject.SetActive(false);
				break;
			default:
				simpleCaseButton.SetActive(true);
				simpleCaseButton.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = boxCount + "";
				simpleCaseButton.transform.GetChild(1).gameObject.SetActive(true);
				break;
		}
	}

	/// <summary>
	/// Adds one stored box and plays the button's animation; this is used by the ad reward and by
	/// the hunt-point bar overflowing.
	/// </summary>
	void AddBox()
	{
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("HPBox", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("HPBox") + 1);
		UpdateHuntPointBoxes();
		simpleCaseButton.transform.GetChild(0).GetComponent<SimpleAnim>().OnStart();
	}

	/// <summary>
	/// Adds arriving points to the bar. At 100 or more a box is granted and the overflow carried
	/// over: 97 + 5 gives a box and leaves 2.
	/// </summary>
	public void OnFinalPos(int value)
	{
		huntPointInstValue = huntPointInstValue - value;
		if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("UseHP") + value < 100)
		{
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("UseHP", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("UseHP") + value);
		}
		else
		{
			AddBox();
			value = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("UseHP") + value - 100;
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("UseHP", value);
		}
		hunterPointsParent.GetChild(2).GetComponent<Text>().text = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("UseHP") + "/100";
		hunterPointsParent.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = (float)CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("UseHP") / 100;
	}

	/// <summary>
	/// Starts the final move for every token created in GetActiveHuntPoints and forgets them; the
	/// list is empty until the next GetActiveHuntPoints.
	/// </summary>
	public void GoToFinalPos()
	{
		for (int i = 0; i < huntPointInst.Count; i++)
		{ 
			huntPointInst[i].GetComponent<HuntPointsController>().StartFinal();
		}

		huntPointInst.Clear();
	}
	#endregion

	#region Loot

	[Header("		Loot")]
	public List<Loot> lootContainer = new List<Loot>(); // домашний список с лутом
	public List<Loot> currSafeLoot = new List<Loot>(); // лут для сейфа
	private List<GameObject> huntPointInst = new List<GameObject>();

	/// <summary>
	/// Rebuilds the dynamic part of lootContainer from current progress. Entries not marked
	/// dontRemove are dropped. Then each open character adds an exp entry while below the total
	/// cap, an entry for each unlocked but unowned talent slot, and entries for unowned box-only
	/// skins.
	/// </summary>
	private void OnUpdateLootContainer()
	{
		for (int i = 0; i < lootContainer.Count; i++)
		{
			if (!lootContainer[i].dontRemove)
			{
				lootContainer.RemoveAt(i);
				i--;
			}
		}
		// Total exp is the sum of all caps, e.g. caps 100, 200, 300 give 600.
		int _exp = 0;
		for (int i = 0; i < expCap.Length; i++)
		{
			_exp += expCap[i];
		}

		for (int i = 0; i < charactersSettings.Length; i++)
		{
			UpdateCharacterSettings(i);
			if (charactersSettings[i].open)
			{
				// Lifetime exp is the current exp plus the caps of completed levels. At level 2
				// with 50 exp: 50 + 100 + 200 = 350, so 250 more can still be gained, and that
				// amount becomes the entry's limit.
				int currChar = charactersSettings[i].currExp;
				for (int j = 0; j < charactersSettings[i].level; j++)
				{
					currChar += expCap[j];
				}
				if (currChar < _exp)
				{
					lootContainer.Add(new Loot(Loot.Type.CharacterExp, 80, 0, charactersSettings[i].characterAvatar, i, _exp - currChar, 0, 5, 17));
				}
				// Only unlocked slots (1 up to openTalants) are offered, and slot 0 never is.
				for (int j = charactersSettings[i].openTalants; j > 0; j--)
				{
					if (!charactersSettings[i].talants[j].open)
					{
						lootContainer.Add(new Loot(Loot.Type.Talant, 1, 3, charactersSettings[i].talants[j].activeIcon, i, j, 0, 0, 0));
					}
				}
				for (int j = 0; j < charactersSettings[i].characterSkins.Length; j++)
				{
					if (!charactersSettings[i].characterSkins[j].defaultSkin && charactersSettings[i].characterSkins[j].onlyBox && CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Char_" + i + "_CharSkin_O" + j) < 1)
					{
						// Drop weight falls with rarity: quality 0 gets 3, quality 1 gets 1.5,
						// quality 2 gets 1 and quality 3 gets 0.5.
						float _c = 0;
						switch (charactersSettings[i].characterSkins[j].skinQuality)
						{
							case 0:
								_c = 3;
								break;
							case 1:
								_c = 1.5f;
								break;
							case 2:
								_c = 1;
								break;
							case 3:
								_c = 0.5f;
								break;
						}
						lootContainer.Add(new Loot(Loot.Type.Skin, _c, charactersSettings[i].characterSkins[j].skinQuality, charactersSettings[i].characterSkins[j].icon, i, j, 0, 0, 0));
					}
				}
				for (int j = 0; j < charactersSettings[i].weaponSkins.Length; j++)
				{
					if (!charactersSettings[i].weaponSkins[j].defaultSkin && charactersSettings[i].weaponSkins[j].onlyBox && CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Char_" + i + "_WeaponSkin_O" + j) < 1)
					{
						float _c = 0;
						switch (charactersSettings[i].weaponSkins[j].skinQuality)
						{
							case 0:
								_c = 3;
								break;
							case 1:
								_c = 1.5f;
								break;
							case 2:
								_c = 1;
								break;
							case 3:
								_c = 0.5f;
								break;
						}
						lootContainer.Add(new Loot(Loot.Type.Skin, _c, charactersSettings[i].weaponSkins[j].skinQuality, charactersSettings[i].weaponSkins[j].icon, i, j, 1, 0, 0));
					}
				}
				for (int j = 0; j < charactersSettings[i].specialSkins.Length; j++)
				{
					if (!charactersSettings[i].specialSkins[j].defaultSkin && charactersSettings[i].specialSkins[j].onlyBox && CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Char_" + i + "_SpecialSkin_O" + j) < 1)
					{
						float _c = 0;
						switch (charactersSettings[i].specialSkins[j].skinQuality)
						{
							case 0:
								_c = 3;
								break;
							case 1:
								_c = 1.5f;
								break;
							case 2:
								_c = 1;
								break;
							case 3:
								_c = 0.5f;
								break;
						}
						lootContainer.Add(new Loot(Loot.Type.Skin, _c, charactersSettings[i].specialSkins[j].skinQuality, charactersSettings[i].specialSkins[j].icon, i, j, 2, 0, 0));
					}
				}
			}
		}
	}

	/// <summary>
	/// Opens a case. It fades the menu in favour of the box canvas, darkens the camera, spawns the
	/// simple or big case, slows time, rolls the loot, writes every reward to prefs at once, and
	/// tints the effects by the best quality rolled.
	/// </summary>
	public void GetCaseEnvironment(bool big)
	{
		interfaceSource.PlayOneShot(interfaceAudioClips[0]);
		StartCoroutine(ChangerWithoutOff(GetComponent<CanvasGroup>(), null));
		StartCoroutine(ChangerWithoutOff(null, boxCanvasGroup));
		// The handle is kept so WhiteTheme can stop the darkening.
		StartCoroutine(darkTheme = DarkTheme());

		if (big)
		{
			simpleCase = Instantiate(bigCasePrefab, simpleCaseParent, false);
		}
		else
		{
			simpleCase = Instantiate(simpleCasePrefab, simpleCaseParent, false);
		}

		simpleCase.SetActive(true);
		simpleCaseButton.SetActive(false);
		caseStep = 0;
		simpleCase.GetComponent<Animator>().SetInteger("Step", 1);
		// Time slows to 0.3 during the opening; the fades and vignette coroutines use unscaled
		// time so they keep their normal speed.
		Time.timeScale = 0.3f;
		simpleCaseOpenButton.SetActive(true);
		currMaxQuality = 0;
		GenerateLoot(big);
		// Rewards are saved now, before the player taps the case open. Each reward goes into the
		// lootView slot with the same index.
		for (int i = 0; i < currSafeLoot.Count; i++)
		{
			lootView.transform.GetChild(i).GetChild(3).gameObject.SetActive(false);
			switch (currSafeLoot[i].lootType)
			{
				case Loot.Type.Soft:
					lootView.transform.GetChild(i).GetChild(0).GetComponent<Text>().text = "Silver";
					lootView.transform.GetChild(i).GetChild(2).GetComponent<Text>().text = "+" + currSafeLoot[i].value;
					int _soft = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Soft") + currSafeLoot[i].value;
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Soft", _soft);
					softCount = _soft;
					break;
				case Loot.Type.Hard:
					lootView.transform.GetChild(i).GetChild(0).GetComponent<Text>().text = "Gold";
					lootView.transform.GetChild(i).GetChild(2).GetComponent<Text>().text = "+" + currSafeLoot[i].value;
					int _hard = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Hard") + currSafeLoot[i].value;
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Hard", _hard);
					hardCount = _hard;
					break;
				case Loot.Type.CharacterExp:
					lootView.transform.GetChild(i).GetChild(0).GetComponent<Text>().text = charactersSettings[currSafeLoot[i].forCharacterId].characterName + " Power";
					lootView.transform.GetChild(i).GetChild(2).GetComponent<Text>().text = "+" + currSafeLoot[i].value;
					// The level-up badge shows when this exp gain crosses the character's cap from
					// below.
					if (charactersSettings[currSafeLoot[i].forCharacterId].currExp + currSafeLoot[i].value > expCap[charactersSettings[currSafeLoot[i].forCharacterId]._currLevel] && charactersSettings[currSafeLoot[i].forCharacterId].currExp < expCap[charactersSettings[currSafeLoot[i].forCharacterId]._currLevel])
					{
						lootView.transform.GetChild(i).GetChild(3).gameObject.SetActive(true);
					}
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + currSafeLoot[i].forCharacterId + "CExp", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Char_" + currSafeLoot[i].forCharacterId + "CExp") + currSafeLoot[i].value);
					break;
				case Loot.Type.Skin:
					lootView.transform.GetChild(i).GetChild(0).GetComponent<Text>().text = charactersSettings[currSafeLoot[i].forCharacterId].characterName + "Skin!";
					// For skin loot, value is the category (0 character, 1 weapon, 2 special) and
					// specialId is the skin index.
					switch (currSafeLoot[i].value)
					{
						case 0:
							lootView.transform.GetChild(i).GetChild(2).GetComponent<Text>().text = charactersSettings[currSafeLoot[i].forCharacterId].characterSkins[currSafeLoot[i].specialId].name;
							CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + currSafeLoot[i].forCharacterId + "_CharSkin_O" + currSafeLoot[i].specialId, 1);
							break;
						case 1:
							lootView.transform.GetChild(i).GetChild(2).GetComponent<Text>().text = charactersSettings[currSafeLoot[i].forCharacterId].weaponSkins[currSafeLoot[i].specialId].name;
							CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + currSafeLoot[i].forCharacterId + "_WeaponSkin_O" + currSafeLoot[i].specialId, 1);
							break;
						case 2:
							lootView.transform.GetChild(i).GetChild(2).GetComponent<Text>().text = charactersSettings[currSafeLoot[i].forCharacterId].specialSkins[currSafeLoot[i].specialId].name;
							CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + currSafeLoot[i].forCharacterId + "_SpecialSkin_O" + currSafeLoot[i].specialId, 1);
							break;
					}
					break;
				case Loot.Type.HpDoubler:
					lootView.transform.GetChild(i).GetChild(0).GetComponent<Text>().text = "HPDoubler";
					lootView.transform.GetChild(i).GetChild(2).GetComponent<Text>().text = "+" + currSafeLoot[i].value;
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("X2Hp", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("X2Hp") + currSafeLoot[i].value);
					break;
				case Loot.Type.Talant:
					lootView.transform.GetChild(i).GetChild(0).GetComponent<Text>().text = charactersSettings[currSafeLoot[i].forCharacterId].characterName + "Talant";
					lootView.transform.GetChild(i).GetChild(2).GetComponent<Text>().text = charactersSettings[currSafeLoot[i].forCharacterId].talants[currSafeLoot[i].specialId].talantName;
					CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("Char_" + currSafeLoot[i].forCharacterId + "T_" + currSafeLoot[i].specialId, 1);
					break;
			}
			if (currMaxQuality < currSafeLoot[i].quality)
				currMaxQuality = currSafeLoot[i].quality;
			lootView.transform.GetChild(i).GetChild(1).GetChild(0).GetComponent<Image>().sprite = currSafeLoot[i].icon;
		}

		// The highest quality among the rolled loot picks one colour for the burst, the shine and
		// the case material.
		Color _c = skinQualityColors[currMaxQuality];
		boxOpenParticle.GetComponent<ParticleSystem>().startColor = _c;
		boxShineParticle.GetComponent<ParticleSystem>().startColor = _c;
		for (int i = 0; i < boxOpenParticle.transform.childCount; i++)
		{
			boxOpenParticle.transform.GetChild(i).GetComponent<ParticleSystem>().startColor = _c;
		}
		for (int i = 0; i < boxShineParticle.transform.childCount; i++)
		{
			boxShineParticle.transform.GetChild(i).GetComponent<ParticleSystem>().startColor = _c;
		}
		caseMaterial.SetColor("_ShadowLight_Color_1", _c);
	}

	/// <summary>
	/// Shrinks the vignette radius toward 0 at 0.5 per second of real time; from the neutral 0.75
	/// that takes 1.5 seconds.
	/// </summary>
	private IEnumerator DarkVignette()
	{
		float _c = cameraSettings.vignetteBeginRadius;
		while (_c > 0)
		{
			_c = Mathf.MoveTowards(_c, 0, Time.unscaledDeltaTime / 2);
			cameraSettings.vignetteBeginRadius = _c;
			yield return null;
		}
	}

	/// <summary>
	/// Grows the vignette back to 0.75 at the same real-time speed.
	/// </summary>
	private IEnumerator WhiteVignette()
	{
		float _c = cameraSettings.vignetteBeginRadius;
		while (_c < 0.75f)
		{
			_c = Mathf.MoveTowards(_c, 0.75f, Time.unscaledDeltaTime / 2);
			cameraSettings.vignetteBeginRadius = _c;
			yield return null;
		}
	}

	/// <summary>
	/// Turns on colorize and raises its alpha from 0 to 255 at 280 per real second, which takes
	/// about 0.9 seconds, alongside the vignette.
	/// </summary>
	private IEnumerator DarkTheme()
	{
		StartCoroutine(DarkVignette());
		boxShineParticle.SetActive(true);
		cameraSettings.colorizeEnabled = true;
		float _a = cameraSettings.colorize.a;
		while (_a < 255)
		{
			_a = Mathf.MoveTowards(_a, 255, Time.unscaledDeltaTime * 280);
			cameraSettings.colorize = new Color32(cameraSettings.colorize.r, cameraSettings.colorize.g, cameraSettings.colorize.b, (byte)_a);
			yield return null;
		}
	}

	/// <summary>
	/// Ends a case opening. It lifts the darkening, restores normal time, decides whether a stored
	/// box was used up, and destroys the case.
	/// </summary>
	private IEnumerator WhiteTheme()
	{
		// While the battle-pass panel is showing, its input is blocked until the fade-out ends.
		if (layers[5].alpha == 1)
			layers[5].blocksRaycasts = false;
		StartCoroutine(WhiteVignette());
		StopCoroutine(darkTheme);
		float _a = cameraSettings.colorize.a;
		while (_a > 0)
		{
			// Alpha falls at 380 per real second, so from 255 it clears in about 0.7 seconds.
			_a = Mathf.MoveTowards(_a, 0, Time.unscaledDeltaTime * 380);
			cameraSettings.colorize = new Color32(cameraSettings.colorize.r, cameraSettings.colorize.g, cameraSettings.colorize.b, (byte)_a);
			yield return null;
		}
		Time.timeScale = 1;
		// A case opened from the battle pass hides the box canvas and gives input back to the
		// battle-pass panel without using a stored box.
		if (layers[5].alpha == 1)
		{
			boxCanvasGroup.alpha = 0;
			boxCanvasGroup.blocksRaycasts = false;
			layers[5].blocksRaycasts = true;
			UpdateHuntPointBoxes();
		}
		else if (layers[3].alpha != 1)
		{
			if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("HPBox") > 0)
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("HPBox", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("HPBox") - 1);
			UpdateHuntPointBoxes();
		}
		cameraSettings.colorizeEnabled = false;
		boxOpenParticle.SetActive(false);
		Destroy(simpleCase);
	}

	/// <summary>
	/// Handles taps on the case. Taps one and two advance the animator and play a random clip, and
	/// tap three reveals the loot. At caseStep 3 the next tap closes everything: loot slots, shine
	/// particles and the ad button are hidden, and the menu fades back in.
	/// </summary>
	public void OnOpenSimpleCaseButton()
	{
		if (caseStep == 3)
		{
			simpleCaseOpenButton.SetActive(false);
			StartCoroutine(WhiteTheme());

			for (int i = 0; i < lootView.transform.childCount; i++)
			{
				lootView.transform.GetChild(i).gameObject.SetActive(false);
				lootView.transform.GetChild(i).localScale = new Vector3(0, 1, 1);
				lootShineParticles[i].SetActive(false);
			}
			adButton.transform.localScale = new Vector3(0, 1, 1);
			adButton.SetActive(false);
			Time.timeScale = 1;
			StartCoroutine(ChangerWithoutOff(null, GetComponent<CanvasGroup>()));
		}
		else if (caseStep <= 2)
		{
			MMVibrationManager.Haptic(HapticTypes.MediumImpact);
			caseStep++;
			// The animator step is one ahead of caseStep because GetCaseEnvironment already set
			// step 1 for the freshly spawned case.
			simpleCase.GetComponent<Animator>().SetInteger("Step", caseStep + 1);
			SimpleAnim[] _s = simpleCase.GetComponentsInParent<SimpleAnim>();
			foreach (SimpleAnim _s2 in _s)
				if (_s2.animType == SimpleAnim.Type.scale)
				{
					_s2.OnStart();
					break;
				}
			if (caseStep > 2)
			{
				caseSource.PlayOneShot(caseClips[0]);

				for (int i = 0; i < currSafeLoot.Count; i++)
				{
					lootView.transform.GetChild(i).gameObject.SetActive(true);
					lootView.transform.GetChild(i).GetComponent<SimpleAnim>().OnStart();
				}
				// The ad button is offered when exactly one box remains and an ad is ready, with a
				// 2 in 3 chance: Random.Range(0, 3) returns 0, 1 or 2, and only 1 or 2 pass.
				if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("HPBox") == 1 && adsCan && Random.Range(0, 3) > 0)
				{
					adButton.SetActive(true);
					adButton.GetComponent<SimpleAnim>().OnStart();
				}
				for (int i = 0; i < currSafeLoot.Count; i++)
				{
					if (currSafeLoot[i].quality > 0)
					{
						lootShineParticles[i].GetComponent<ParticleSystem>().startColor = skinQualityColors[currSafeLoot[i].quality];
						// Each shine particle is moved to the world point under its loot slot's
						// screen position, at the near clip plane of the camera it sits under.
						lootShineParticles[i].transform.position = lootShineParticles[i].GetComponentInParent<Camera>().ScreenToWorldPoint(new Vector3(lootView.transform.GetChild(i).position.x, lootView.transform.GetChild(i).position.y, lootShineParticles[i].GetComponentInParent<Camera>().nearClipPlane));
						lootShineParticles[i].SetActive(true);
					}
				}
				// The tap button is hidden and comes back through OpenLootDelay, so the reveal
				// cannot be closed the moment it appears.
				simpleCaseOpenButton.SetActive(false);
				StartCoroutine(OpenLootDelay());
				boxShineParticle.SetActive(false);
				boxOpenParticle.SetActive(true);
			}
			else
			{
				// Clip 0 is reserved for the reveal; the intermediate taps pick randomly from the
				// rest.
				caseSource.PlayOneShot(caseClips[Random.Range(1, caseClips.Length)]);
			}
		}
	}

	/// <summary>
	/// Rolls the case contents into currSafeLoot: the first lootContainer entry plus two weighted
	/// picks from the remaining entries, with each pick removed so it cannot repeat. Then the loot
	/// list is rebuilt.
	/// </summary>
	void GenerateLoot(bool big)
	{
		List<Loot> _loots = new List<Loot>();
		_loots.AddRange(lootContainer);

		currSafeLoot.Clear();
		// The first slot is always lootContainer[0]. Its amount comes from the int overload of
		// Random.Range, so it runs from minimumCount to maximumCount - 1.
		currSafeLoot.Add(_loots[0]);
		currSafeLoot[0].value = Random.Range(currSafeLoot[0].minimumCount, currSafeLoot[0].maximumCount);

		// Weighted pick over entries 1 and up: with weights 80, 1 and 3 the total is 84, and a
		// roll of 82 passes 80 and 81 and lands in the third entry's range (81 to 84).
		for (int i = 0; i < 2; i++)
		{
			float _c = 0;
			for (int j = 1; j < _loots.Count; j++)
			{
				_c += _loots[j].dropChance;
			}
			float _g = Random.Range(0, _c);
			float _f = 0;

			for (int j = 1; j < _loots.Count; j++)
			{
				_f += _loots[j].dropChance;
				if (_g < _f)
				{
					currSafeLoot.Add(_loots[j]);

					// Skins keep their value because it holds the skin category, not an amount.
					if (currSafeLoot[currSafeLoot.Count - 1].lootType != Loot.Type.Skin)
						currSafeLoot[currSafeLoot.Count - 1].value = Random.Range(currSafeLoot[currSafeLoot.Count - 1].minimumCount, currSafeLoot[currSafeLoot.Count - 1].maximumCount);

					// Exp is capped at the amount the character can still gain (specialId).
					if (currSafeLoot[currSafeLoot.Count - 1].lootType == Loot.Type.CharacterExp && currSafeLoot[currSafeLoot.Count - 1].value > currSafeLoot[currSafeLoot.Count - 1].specialId)
						currSafeLoot[currSafeLoot.Count - 1].value = currSafeLoot[currSafeLoot.Count - 1].specialId;

					_loots.RemoveAt(j);
					break;
				}
			}
		}
		// A big case multiplies every amount by 5; skins and talents are left unchanged because
		// their values are not amounts.
		if (big)
		{
			for (int i = 0; i < currSafeLoot.Count; i++)
			{
				if (currSafeLoot[i].lootType != Loot.Type.Skin && currSafeLoot[i].lootType != Loot.Type.Talant)
					currSafeLoot[i].value *= 5;
			}
		}
		OnUpdateLootContainer();
	}

	/// <summary>
	/// Real-time wait, so the delay is 1.2 seconds even while timeScale is 0.3.
	/// </summary>
	private IEnumerator OpenLootDelay()
	{
		yield return new WaitForSecondsRealtime(1.2f);
		simpleCaseOpenButton.SetActive(true);
	}
	#endregion

	/// <summary>
	/// Cancels matchmaking: the wait is stopped and Photon disconnected, and
	/// OnDisconnectedFromPhoton reconnects so the lobby is ready for the next start.
	/// </summary>
	public void OnCancelStart()
	{
		interfaceSource.PlayOneShot(interfaceAudioClips[0]);
		StopCoroutine(waitConnect);
		PhotonNetwork.Disconnect();
		StartCoroutine(ChangerWithoutOff(null, GetComponent<CanvasGroup>()));
		StartCoroutine(ChangerWithoutOff(null, boxCanvasGroup));
		StartCoroutine(ChangerWithoutOff(waitingCanvas, null));
	}

	/// <summary>
	/// Starts matchmaking: the menu and box canvas fade out, the waiting screen fades in, and
	/// WaitConnect runs until the player is in the lobby.
	/// </summary>
	public void OnStart()
	{
		interfaceSource.PlayOneShot(interfaceAudioClips[0]);
		cancelStartButton.SetActive(true);
		StartCoroutine(ChangerWithoutOff(GetComponent<CanvasGroup>(), null));
		StartCoroutine(ChangerWithoutOff(boxCanvasGroup, null));
		StartCoroutine(ChangerWithoutOff(null, waitingCanvas));

		StartCoroutine(waitConnect = WaitConnect());
	}

	/// <summary>
	/// Checks once a second until the lobby is joined, then hands the chosen character's stats to
	/// the game scene through prefs and matchmakes.
	/// </summary>
	IEnumerator WaitConnect()
	{
		while (!PhotonNetwork.insideLobby)
			yield return new WaitForSeconds(1);
		
			// Hp, id and damage range are saved so the game scene can read them.
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat("CurrHP", charactersSettings[currCharId].currHp);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("CurrCharId", currCharId);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat("MinDamage", charactersSettings[currCharId].currMinDamage);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat("MaxDamage", charactersSettings[currCharId].currMaxDamage);
		// At level 10 there is no next cap, so 0 is stored.
		if (charactersSettings[currCharId].level < 10)
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("NextLevelStep", expCap[charactersSettings[currCharId].level]);
		else
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("NextLevelStep", 0);

		// Characters 0–3 join any random room, and OnPhotonRandomJoinFailed retries on failure.
		// Higher ids create a new visible room sized by countOfPlayers.
		if (currCharId <= 3)
		{
			PhotonNetwork.JoinRandomRoom();
		}
		else
		{
			RoomOptions _r = new RoomOptions() { IsVisible = true, MaxPlayers = (byte)countOfPlayers };
			PhotonNetwork.CreateRoom(null, _r, TypedLobby.Default);
		}
	}

	/// <summary>
	/// Fades one panel out in 0.1 real seconds, deactivates it, then fades the other in. The
	/// changerProcess lock makes a second call during a swap finish after one frame without doing
	/// anything.
	/// </summary>
	IEnumerator Changer(CanvasGroup hide, CanvasGroup show)
	{
		if (!changerProcess)
		{
			changerProcess = true;
			if (hide)
			{
				while (hide.alpha != 0)
				{
					hide.alpha = Mathf.MoveTowards(hide.alpha, 0, Time.unscaledDeltaTime * 10);
					yield return null;
				}
				hide.gameObject.SetActive(false);
			}
			if (show)
			{
				show.alpha = 0;
				show.gameObject.SetActive(true);
				while (show.alpha != 1)
				{
					show.alpha = Mathf.MoveTowards(show.alpha, 1, Time.unscaledDeltaTime * 10);
					yield return null;
				}
			}
			changerProcess = false;
		}
		else
		{
			yield return null;
		}
	}
	/// <summary>
	/// Fades without deactivating and without a lock, so several can run at once. Raycasts are cut
	/// when a fade-out starts and restored only when a fade-in ends, so a panel cannot be clicked
	/// mid-fade. Either argument may be null.
	/// </summary>
	IEnumerator ChangerWithoutOff(CanvasGroup hide, CanvasGroup show)
	{
		if (hide)
		{
			hide.blocksRaycasts = false;
			while (hide.alpha != 0)
			{
				hide.alpha = Mathf.MoveTowards(hide.alpha, 0, Time.unscaledDeltaTime * 10);
				yield return null;
			}
		}
		if (show)
		{
			show.alpha = 0;
			while (show.alpha != 1)
			{
				show.alpha = Mathf.MoveTowards(show.alpha, 1, Time.unscaledDeltaTime * 10);
				yield return null;
			}
			show.blocksRaycasts = true;
		}
	}

	/// <summary>
	/// When the master client changes, this client leaves the room, clears the loading view and
	/// searches for a room again with a new WaitConnect.
	/// </summary>
	private void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		PhotonNetwork.LeaveRoom(true);
		if (loadingView.alpha == 1)
			loadingView.alpha = 0;
		cancelStartButton.SetActive(true);
		waitingText.text = "room search...";

		StartCoroutine(waitConnect = WaitConnect());
	}

	/// <summary>
	/// Updates the player count. When the room is full, the master closes it and loads the game
	/// scene, and scene sync brings the others along.
	/// </summary>
	void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		waitingText.text = "players: " + PhotonNetwork.room.PlayerCount + "/" + PhotonNetwork.room.MaxPlayers;

		if (PhotonNetwork.room.PlayerCount == PhotonNetwork.room.MaxPlayers)
		{
			cancelStartButton.SetActive(false);
			loadingView.alpha = 1;
			if (PhotonNetwork.isMasterClient)
			{
				PhotonNetwork.room.IsOpen = false;
				PhotonNetwork.LoadLevel("Game");
			}
		}
	}

	/// <summary>
	/// Fades the loading view in over about half a second of scaled time, one step per end of
	/// frame.
	/// </summary>
	public IEnumerator LoadLevelCoroutine()
	{
		while (loadingView.alpha < 1)
		{
			loadingView.alpha = Mathf.MoveTowards(loadingView.alpha, 1, Time.deltaTime * 2);
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Joins the lobby by hand because autoJoinLobby is off.
	/// </summary>
	void OnConnectedToMaster()
	{
		Debug.Log("Connected to master  online: " + PhotonNetwork.countOfPlayers + "  rooms: " + PhotonNetwork.countOfRooms);
		PhotonNetwork.JoinLobby();
	}

	void OnDisconnectedToMaster()
	{
		Debug.Log("Disconnected to master");
	}

	/// <summary>
	/// Reconnects with the same settings as Start after any disconnect, including the one
	/// OnCancelStart requests.
	/// </summary>
	void OnDisconnectedFromPhoton()
	{
		Debug.Log("Disconnected to photon");
		PhotonNetwork.autoJoinLobby = false;
		PhotonNetwork.ConnectUsingSettings(version);
		PhotonNetwork.automaticallySyncScene = true;
		onlineText.text = "connecting...";
		waitingText.text = "room search...";
	}

	void OnJoinedLobby()
	{
		Debug.Log("Joined lobby");
		onlineText.text = "region: " + PhotonNetwork.CloudRegion + "  online: " + PhotonNetwork.countOfPlayers;
	}

	/// <summary>
	/// Shows the player count and locks the start when the room is already full. A room size of 1
	/// closes the room and loads the game at once. A ready hunt-point reward is claimed, and the
	/// nickname is saved and sent to Photon.
	/// </summary>
	void OnJoinedRoom()
	{
		waitingText.text = "players: " + PhotonNetwork.room.PlayerCount + "/" + PhotonNetwork.room.MaxPlayers;
		if (PhotonNetwork.room.PlayerCount == PhotonNetwork.room.MaxPlayers)
		{
			cancelStartButton.SetActive(false);
			loadingView.alpha = 1;
		}

		if (countOfPlayers == 1)
		{
			cancelStartButton.SetActive(false);
			PhotonNetwork.room.IsOpen = false;
			PhotonNetwork.LoadLevel("Game");
		}

		if (hpReward.timedReward.canClaim)
			hpReward.rewardInterface.ClaimReward(0);

		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("Nickname", nicknameField.text);
		PhotonNetwork.player.NickName = nicknameField.text;
	}

	void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		Debug.Log("Failed to connect to Photon: " + cause);
		onlineText.text = "failed to connect";
	}

	void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
	}

	/// <summary>
	/// Retries the random join after every failure.
	/// </summary>
	void OnPhotonRandomJoinFailed(object[] codeAndMsg)
	{
		Debug.Log("OnPhotonRandomJoinFailed");
		PhotonNetwork.JoinRandomRoom();
	}

	/// <summary>
	/// Opens the mail client with a feedback subject holding the app version, device name and
	/// model.
	/// </summary>
	public void SendEmail()
	{
		string _email = "feedback@studio.example";
		string _subject = MyEscapeURL("Talrotia Hunt Feedback v:" + Application.version + " from " + SystemInfo.deviceName + " _ " + SystemInfo.deviceModel);
		string _body = MyEscapeURL("");
		Application.OpenURL("mailto:" + _email + "?subject=" + _subject + "&body=" + _body);
	}

	string MyEscapeURL(string URL)
	{
		return WWW.EscapeURL(URL).Replace("+", "%20");
	}

	/// <summary>
	/// Opens the game's community page with the system URL handler.
	/// </summary>
	public void OpenVKPage()
	{
		Application.OpenURL("https://community.example/gamepage");
	}
}
