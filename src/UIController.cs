/*
 * Keeps one UIController per scene as a singleton that gameplay, save and mission code call to
 * push values into the HUD, popups, shop and result screens. Most setters read counts from
 * SaveGame by index into StaticVar.keySaveGame and write them into Text or Image components
 * reached by fixed child-index paths, so the order of children in the scene hierarchy is part of
 * the contract. Awake caches the panel transforms before any setter that uses them runs, and Start
 * then refreshes the diamond count and the sound and music icons. Time.timeScale is shared state
 * that pause, x2Speed, loadGameplay and dead all read or write. Popups open with iTween scale
 * tweens, and platform actions such as sharing, rating and leaderboards go through
 * BridgeController.
 */
using LormeTix.Bridge;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIController : MonoBehaviour {
	/// <summary>
	/// Set by the first Awake to run; a later copy destroys its GameObject, but loadTransform still
	/// runs on that copy in the same Awake call.
	/// </summary>
	public static UIController instance;
	public GameObject loadingPanel, topCenter, bottomRight, deadPanel, upgradeTowerButton,upgradeTowerFalseButton,x2SpeedButton
		,timeItemPanel,profilesPanel,noticationPanel,topLeft,pausePanel,readyPanel,menuPanel;
	public Text timeTurn, speedAttackText, dameText, bulletsText, ticketNumber, diamondText, waveText, fireSkillText, iceSkillText, skillPointText,noticationText;
	public GameObject shopPanel, sharePanel, resumePanel, soundButton, musicButton, noThankButton,waveText2;//ghost map
	public Text FPSText;
	private void Awake() {
		if (instance == null) {
			instance = this;
		} else {
			Destroy(gameObject);
		}
		// Runs in Awake so the cached transforms are filled before any other script's Start can
		// call a setter that walks them.
		loadTransform();
	}
	/// <summary>
	/// Cached copies of the panels' transforms, used as roots for the child-index paths in the
	/// setters below.
	/// </summary>
	public Transform transformProfilesPanel, transformTopCenter
					, transformTopLeft, transformBottomRight, transformShop
					, transformTimeItemPanel;
	void Start() {
		init();
	}
	void init() {
		setDiamond();
		// Any argument other than 0 skips the toggle branch, so these calls only sync the button
		// icons with the current state.
		setSound(1);
		setMusic(1);
	}
	void Update() {
		// R restarts the run in any build; D wipes every PlayerPrefs entry in a development build only.
		if (Input.GetKeyDown(KeyCode.R)) {
			reset();
		} else if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.D)) {
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
		}
	}
	void OnApplicationPause(bool pauseStatus) {
		// Stops play and shows the pause panel only when the app goes to the background while
		// neither the pause panel nor the menu panel is already open.
		if (pauseStatus && !pausePanel.activeSelf && !menuPanel.activeSelf) {
			GameplayController.instance.play = false;
			pausePanel.SetActive(true);
		}
	}
	void loadTransform() {
		transformProfilesPanel = profilesPanel.transform;
		transformTopCenter = topCenter.transform;
		transformTopLeft = topLeft.transform;
		transformBottomRight = bottomRight.transform;
		transformShop = shopPanel.transform;
		transformTimeItemPanel = timeItemPanel.transform;
	}
	public void loadGameplay() {
		// Restores normal speed, which also clears a pause or a 2x speed setting.
		Time.timeScale = 1;
	}
	public void buttonSound() {
		SoundController.instance.turnOnMusic(2);
	}
	IEnumerator loadScene(string sceneName) {
		loadingPanel.SetActive(true);
		AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);
		// Updates the bar once per frame until loading ends; for example, a raw progress of 0.45
		// divided by 0.9 gives a half-filled bar.
		while (!async.isDone) {
			// [0, 0.9] > [0, 1]
			float progress = async.progress / 0.9f;
			loadingPanel.transform.GetChild(0).GetComponent<Image>().fillAmount  = progress;
			yield return null;
		}
	}
	public void pause(int i) {
		// Passing 0 freezes the game; any other value sets scale 1, which also drops an active 2x
		// speed.
		if (i == 0) {
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
		}
	}
	/// <summary>
	/// i is the cost shown and b picks which button is visible; both labels are written so the
	/// hidden button already shows the right number when the two are swapped.
	/// </summary>
	public void setUpgradeTowerButton(int i,bool b) {
		if (b) {
			upgradeTowerButton.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = i + "";
			upgradeTowerButton.SetActive(true);
			upgradeTowerFalseButton.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = i + "";
			upgradeTowerFalseButton.SetActive(false);
		} else {
			upgradeTowerButton.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = i + "";
			upgradeTowerButton.SetActive(false);
			upgradeTowerFalseButton.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = i + "";
			upgradeTowerFalseButton.SetActive(true);
		}
	}
	public void setNotication(string s) {
		noticationText.text = s;
		noticationPanel.SetActive(true);
		popupScale(noticationPanel, new Vector2(0, 0));
	}
	/// <summary>
	/// Same as the one-argument version, but also starts delayDisableObject so the panel hides
	/// itself after the given number of seconds.
	/// </summary>
	public void setNotication(string s,float time) {
		noticationText.text = s;
		noticationPanel.SetActive(true);
		popupScale(noticationPanel, new Vector2(0, 0));
		StartCoroutine(delayDisableObject(noticationPanel, time));
	}
	public void setWave(int lv) {
		waveText.text = "Wave " + lv;
		waveText.gameObject.SetActive(true);
	}
	/// <summary>
	/// Uses the second wave banner instead of waveText, changes the background through
	/// GameplayController, starts music clips 18 and 19 and turns off sound 0.
	/// </summary>
	public void setWave(int lv,int i) {
		waveText2.transform.GetChild(0).GetComponent<Text>().text = "Wave " + lv;
		waveText2.SetActive(true);
		GameplayController.instance.setBG();
		SoundController.instance.turnOnMusic(18);
		SoundController.instance.turnOnMusic(19);
		SoundController.instance.turnOffSound(0);
	}
	public void setTime(int time) {
		timeTurn.text = time + "";
		setPlusTower();
	}
	public void setPlusTower() {
		// Each upgrade level adds 3 percent; for example, level 4 under key index 21 shows "+12%"
		// on the speed text. Keys 20, 21 and 22 feed damage, speed and bullets, and also fill
		// profile rows 1, 2 and 3.
		int percentPerLevel = 3;
		speedAttackText.text = "+" + (percentPerLevel * SaveGame.instance.getKey(StaticVar.keySaveGame[21], 0)) + "%";
		dameText.text = "+" + (percentPerLevel * SaveGame.instance.getKey(StaticVar.keySaveGame[20], 0)) + "%";
		bulletsText.text = "+" + (percentPerLevel * SaveGame.instance.getKey(StaticVar.keySaveGame[22], 0)) + "%";
		//upgrade tower
		transformProfilesPanel.GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = "Level: " + SaveGame.instance.getKey(StaticVar.keySaveGame[20], 0);
		transformProfilesPanel.GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = "Level: " + SaveGame.instance.getKey(StaticVar.keySaveGame[21], 0);
		transformProfilesPanel.GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().text = "Level: " + SaveGame.instance.getKey(StaticVar.keySaveGame[22], 0);
	}
	public void setSkill(int i,int j) {
		// The skill icons become fully opaque once save key 23 reaches 19 or key 9 equals 1; this
		// method never lowers the alpha again.
		if(SaveGame.instance.getKey(StaticVar.keySaveGame[23], 0)>=19 || SaveGame.instance.getKey(StaticVar.keySaveGame[9],0) == 1) {
			Image imageTemp = fireSkillText.transform.parent.transform.parent.GetComponent<Image>();
			imageTemp.color = new Color(imageTemp.color.r, imageTemp.color.g, imageTemp.color.b, 1);
			imageTemp = iceSkillText.transform.parent.transform.parent.GetComponent<Image>();
			imageTemp.color = new Color(imageTemp.color.r, imageTemp.color.g, imageTemp.color.b, 1);
		}
		fireSkillText.text = "" + i;
		iceSkillText.text = "" + j;
	}
	public void setScore(int s) {
		transformTopCenter.GetChild(3).GetChild(0).GetComponent<Text>().text = s + "";
	}
	public void setCoin(int s) {
		transformTopCenter.GetChild(2).GetChild(0).GetComponent<Text>().text = s + "";
	}
	public void setDiamond() {
		// A missing key reads as 0, so a new save shows 0 diamonds.
		diamondText.text = ""+ SaveGame.instance.getKey(StaticVar.keySaveGame[1], 0);
	}
	public void setSkillPoint() {
		skillPointText.text = "" + SaveGame.instance.getKey(StaticVar.keySaveGame[24], 0);
	}

	public void setLevel(int s) {
		transformTopCenter.GetChild(1).GetChild(0).GetComponent<Text>().text = s + "";
	}
	public void setSound(int i) {
		// Only an argument of 0 toggles: if sound is on it stores 1 under key 28, otherwise it
		// stores 0 and calls turnOnSound(0). The icon update below always runs.
		if (i == 0) {
			if (SoundController.instance.checkTurnOnSoundMusic(0)) {
				SaveGame.instance.setKey(1, StaticVar.keySaveGame[28]);
			} else {
				SaveGame.instance.setKey(0, StaticVar.keySaveGame[28]);
				SoundController.instance.turnOnSound(0);
			}
		}
		// Child 0 is the icon for sound on and child 1 the icon for sound off; exactly one of them
		// is active.
		if (SoundController.instance.checkTurnOnSoundMusic(0)) {
			soundButton.transform.GetChild(0).gameObject.SetActive(true);
			soundButton.transform.GetChild(1).gameObject.SetActive(false);
		} else {
			soundButton.transform.GetChild(0).gameObject.SetActive(false);
			soundButton.transform.GetChild(1).gameObject.SetActive(true);
		}
	}
	public void setMusic(int i) {
		// Same toggle pattern as setSound, using key 29 and channel 1, but it makes no
		// SoundController call.
		if (i == 0) {
			if (SoundController.instance.checkTurnOnSoundMusic(1)) {
				SaveGame.instance.setKey(1, StaticVar.keySaveGame[29]);
			} else {
				SaveGame.instance.setKey(0, StaticVar.keySaveGame[29]);
			}
		}
		if (SoundController.instance.checkTurnOnSoundMusic(1)) {
			musicButton.transform.GetChild(0).gameObject.SetActive(true);
			musicButton.transform.GetChild(1).gameObject.SetActive(false);
		} else {
			musicButton.transform.GetChild(0).gameObject.SetActive(false);
			musicButton.transform.GetChild(1).gameObject.SetActive(true);
		}
	}
	public void setStaticLevel(int lv,float exp) {
		// lv is zero-based and shown plus one, so 0 displays "Lv: 1"; Unity clamps fillAmount, so
		// exp outside 0 to 1 shows an empty or full bar.
		transformTopLeft.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = exp;
		transformTopLeft.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = "Lv: " + (lv+1);
		//static
		transformProfilesPanel.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = "Level: " + (lv + 1);
		transformProfilesPanel.GetChild(0).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Image>().fillAmount = exp;
		//skill
		setSkillPoint();
	}
	public void setLifeCount(string s, float f) {
		transformTopCenter.GetChild(0).GetChild(1).GetComponent<Text>().text = s;
		transformTopCenter.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = f;
	}
	public void setCoinBuy(int i, int j) {
		// i is the price. The overlay child is shown only when the player's coins are below i, so
		// at exactly i coins it is hidden.
		if (i <= GameplayController.instance.coin) {
			transformBottomRight.GetChild(0).GetChild(0).gameObject.SetActive(false);
		} else {
			transformBottomRight.GetChild(0).GetChild(0).gameObject.SetActive(true);
		}
		transformBottomRight.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = i + "";
		// The sprite sheet is loaded from Resources on every call, and j indexes into it; a j
		// outside the sheet throws.
		transformBottomRight.GetChild(0).GetChild(1).GetComponent<Image>().sprite = Resources.LoadAll<Sprite>("Sprites/Heros/heroCoinBuy")[j];
	}
	public void setTicket() {
		ticketNumber.text = "" + SaveGame.instance.getKey(StaticVar.keySaveGame[11],0);
	}
	public void dead(bool b, int score, int lv) {
		//deadPanel
		if (b && !deadPanel.activeSelf) {
			GameplayController.instance.play = false;

            BridgeController.instance.PublishHighScore(score);

            // The best score is updated before the panel reads it back; for example, a stored best
            // of 120 and a score of 150 makes the panel show 150 for both.
            if (SaveGame.instance.getKey(StaticVar.keySaveGame[2],0) < score) {
				SaveGame.instance.setKey(score, StaticVar.keySaveGame[2]);
			}
			// Only 2x speed is reset, so the result screen and its tweens run at normal speed.
			if (Time.timeScale == 2f) {
				Time.timeScale = 1;
			}
			deadPanel.SetActive(true);
			deadPanel.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = score + "";
			deadPanel.transform.GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = SaveGame.instance.getKey(StaticVar.keySaveGame[2],0) + "";
			deadPanel.transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = "Level: " + (lv + 1);

			popupScale(deadPanel.transform.GetChild(0).gameObject, new Vector2(0, 0), 1.2f);
			// Mission 6 is reported only when the score is at least its stored progress.
			if (score >= MissionController.instance.getKey(MissionController.instance.keyProcessGroupMission[6], 0)) {
				MissionController.instance.setEventGroupMission(6, score);
			}
			// Hides the decline button and shows it again after 3 seconds.
			delayGameObject(noThankButton, 3f);
		}
	}
	
	public void reset() {
		// Deletes key 3 outright and zeroes key 6, records mission events 1 and 3, then reloads
		// the Loading scene.
		PlayerPrefs.DeleteKey(StaticVar.keySaveGame[3]);
		SaveGame.instance.setKey(0, StaticVar.keySaveGame[6]);
		MissionController.instance.eventGroupMission(1, 1);
		MissionController.instance.eventDailyMission(3, 1);
		SceneManager.LoadScene("Loading");
	}
	/// <summary>
	/// Hides g at once and shows it again after 2 seconds. The coroutine belongs to this component,
	/// so disabling or destroying it stops the reactivation.
	/// </summary>
	public void delayGameObject(GameObject g) {
		g.SetActive(false);
		StartCoroutine(delaySetActiveGameObject(g));
	}
	IEnumerator delaySetActiveGameObject(GameObject g) {
		yield return new WaitForSeconds(2);
		g.SetActive(true);
	}
	public void delayGameObject(GameObject g,float time) {
		g.SetActive(false);
		StartCoroutine(delaySetActiveGameObject(g,time));
	}
	IEnumerator delaySetActiveGameObject(GameObject g,float time) {
		yield return new WaitForSeconds(time);
		g.SetActive(true);
	}
	public void share() {
		// Reads the score and the best score back from the texts that dead() wrote, so this must
		// follow dead() filling the panel.
		string score = deadPanel.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text ;
		string bestScore = deadPanel.transform.GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text;
		deadPanel.SetActive(false);
		sharePanel.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = bestScore;
		sharePanel.transform.GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().text = score;
		sharePanel.SetActive(true);
		popupScale(sharePanel.transform.GetChild(0).gameObject, new Vector2(0, 0));

        //share
        BridgeController.instance.ShareGame(null);
    }

	public void face() {
        BridgeController.instance.ShowFacebook(null);
    }

    public void insta() {
        BridgeController.instance.ShowInstagram(null);
    }
    public void restore() {
        BridgeController.instance.RestorePurchase();
    }
	public void rank() {
        BridgeController.instance.ShowLeaderBoard();
	}

	public void shareFace() {
        BridgeController.instance.ShareGame(null);
    }

    public void rate() {
        UnityEvent uEvent = new UnityEvent();
        // The listener runs when BridgeController invokes the event: it stores 1 under key 30 and
        // hides the rate panel.
        uEvent.AddListener(delegate () {
            SaveGame.instance.setKey(1, StaticVar.keySaveGame[30]);
            GameplayController.instance.ratePanel.SetActive(false);
        });
        BridgeController.instance.RateGame(uEvent);
    }
	public void x2Speed() {
		// Toggles only between exactly 1 and 2; at timeScale 0, while paused, the button does
		// nothing. Child 1 is the icon for 2x and child 0 the icon for normal speed.
		if (Time.timeScale == 1f) {
			Time.timeScale = 2f;
			x2SpeedButton.transform.GetChild(1).gameObject.SetActive(true);
			x2SpeedButton.transform.GetChild(0).gameObject.SetActive(false);
		} else if (Time.timeScale == 2f) {
			Time.timeScale = 1f;
			x2SpeedButton.transform.GetChild(1).gameObject.SetActive(false);
			x2SpeedButton.transform.GetChild(0).gameObject.SetActive(true);
		}
	}
	//shop
	//mo tung Shop
	public void openShopItem(string s) {
		transformShop.GetChild(0).GetChild(1).GetChild(0).gameObject.SetActive(true) ;
		transformShop.GetChild(0).GetChild(2).GetChild(0).gameObject.SetActive(false) ;
		
		transformShop.GetChild(0).GetChild(3).GetChild(0).gameObject.SetActive(true) ;
		transformShop.GetChild(0).GetChild(4).gameObject.SetActive(false) ;

		transformShop.GetChild(0).GetChild(5).gameObject.SetActive(true) ;
		transformShop.GetChild(0).GetChild(6).gameObject.SetActive(false) ;
		shopPanel.SetActive(true);
		popupScale(transformShop.GetChild(0).gameObject);
		// Set after the popup starts, so the scroll view opens already moved to the requested
		// point.
		transformShop.GetChild(0).GetChild(5).GetChild(1).GetComponent<Scrollbar>().value = float.Parse(s);
	}
	public void openShopDiamond() {
		transformShop.GetChild(0).GetChild(1).GetChild(0).gameObject.SetActive(true) ;
		transformShop.GetChild(0).GetChild(2).GetChild(0).gameObject.SetActive(true) ;

		transformShop.GetChild(0).GetChild(3).GetChild(0).gameObject.SetActive(false) ;
		transformShop.GetChild(0).GetChild(4).gameObject.SetActive(false) ;

		transformShop.GetChild(0).GetChild(5).gameObject.SetActive(false) ;
		transformShop.GetChild(0).GetChild(6).gameObject.SetActive(true) ;

		shopPanel.SetActive(true);
		popupScale(transformShop.GetChild(0).gameObject);
	}
	//ITween
	public void popupScale(GameObject g, Vector2 vec, float time) {
		g.transform.localScale = vec;
		iTween.ScaleTo(g, iTween.Hash("scale", Vector3.one, "time", time, "easetype", iTween.EaseType.easeOutBack));
	}
	public void popupScale(GameObject g, Vector2 vec) {
		g.transform.localScale = vec;
		iTween.ScaleTo(g, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
	}
	/// <summary>
	/// Starts flattened vertically at (1,0) and grows to full size in 0.5 seconds.
	/// </summary>
	public void popupScale(GameObject g) {
		g.transform.localScale = new Vector2(1, 0);
		iTween.ScaleTo(g, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
	}
	/// <summary>
	/// Starts squeezed horizontally at (0,1), the mirror of the one-argument popupScale.
	/// </summary>
	public void popupScaleVertical(GameObject g) {
		g.transform.localScale = new Vector2(0, 1);
		iTween.ScaleTo(g, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		iTween.MoveTo(g, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
	}
	//shake
	public void ShakeRotation(GameObject g) {
		// Shakes the position 0.2 units on x for 0.2 seconds with linear easing; the overloads
		// below take a 2D amount and optionally a duration.
		iTween.ShakePosition(g, iTween.Hash("x", 0.2f, "time", 0.2f, "easetype", iTween.EaseType.linear));
	}
	public void ShakeRotation(GameObject g, Vector2 amount) {
		iTween.ShakePosition(g, iTween.Hash("amount", (Vector3)amount, "time", 0.2f, "easetype", iTween.EaseType.linear));
	}
	public void ShakeRotation(GameObject g, Vector2 amount, float time) {
		iTween.ShakePosition(g, iTween.Hash("amount", (Vector3)amount, "time", time, "easetype", iTween.EaseType.linear));
	}
	public void ShakePosition(GameObject g) {
		iTween.ShakePosition(g, iTween.Hash("x", 0.2f, "time", 0.2f, "easetype", iTween.EaseType.linear));
	}
	public void ShakePosition(GameObject g, Vector2 amount) {
		iTween.ShakePosition(g, iTween.Hash("amount", (Vector3)amount, "time", 0.2f, "easetype", iTween.EaseType.linear));
	}
	public void ShakePosition(GameObject g, Vector2 amount, float time) {
		iTween.ShakePosition(g, iTween.Hash("amount", (Vector3)amount, "time", time, "easetype", iTween.EaseType.linear));
	}
	/// <summary>
	/// Fixed-value setters that button events can call to jump a scrollbar to a set position.
	/// </summary>
	public void setScroll0f(Scrollbar g) {
		g.value = 0;
	}
	public void setScroll1f(Scrollbar g) {
		g.value = 1;
	}
	public void setScroll0_5f(Scrollbar g) {
		g.value = 0.5f;
	}
	public void setScroll0_25f(Scrollbar g) {
		g.value = 0.25f;
	}
	public void setScroll0_75f(Scrollbar g) {
		g.value = 0.75f;
	}
	//time itemm
	public void loadTimeItem(List<string> time) {
		//chay 3 cai time item
		for (int i = 0; i < time.Count; i++) {
			transformTimeItemPanel.GetChild(i).GetChild(0).GetChild(0).GetComponent<Text>().text = time[i];
		}
		// Refreshes the buy button afterward through GameplayController.
		GameplayController.instance.setCoinBuy();
	}
	/// <summary>
	/// Public so that setNotication can start it. It hides g after the given number of seconds.
	/// </summary>
	public IEnumerator delayDisableObject(GameObject g, float time) {
		yield return new WaitForSeconds(time);
		g.SetActive(false);
	}
}
