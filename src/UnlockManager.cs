/*
 * Tracks costume unlocks for the player's ninja, runs a paged costume browser, and dresses the
 * ninja in the chosen or previewed costume. Awake sorts the unlock list with unlocked costumes
 * first, so the number of unlocked costumes is also the index of the one locked costume that can
 * be earned next. During a run RecordKill bumps per-run counters. At game end
 * CheckIfCharacterUnlocked adds those counters to totals kept in PlayerPrefs, tests the next
 * costume's goal, and may open the browser on the new costume. The browser pages with Scroll and
 * previews each page through ApplyUnlock, which parents hat, pelvis and weapon objects onto the
 * rig and swaps materials; RemoveUnlock runs before each page change to park the old items. Select
 * saves the page as "CurrentCostume", and Back restores the saved one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class UnlockManager : MonoBehaviour {

	public Unlock silhouetteUnlock;

	/// <summary>
	/// Reordered in Awake so unlocked entries come first, with inspector order kept inside each
	/// group. The methods that read GetUnlockedCount as "the next locked index" depend on this
	/// split. Unlocks happen only at that index, and UnlockAll unlocks everything, so the split
	/// holds through play.
	/// </summary>
	public Unlock[] unlocks;

	public UIObject[] uiObjects;
	public UIObject[] arrows;

	public Text gameTitleText;
	public Text unlockDescriptionText;
	public Text selectButtonText;

	public GameObject[] newUnlockIconToDirectPlayer;
	public GameObject newUnlockIconOnDescription;

	public Image descriptionBackground;
	public Sprite desBackgroundLocked;
	public Sprite desBackgroundUnlocked;

	public Vector3 playerPositionEndScreen;

	public GameObject lockIcon;

	public Text newTitle;
	public RectTransform strikeThrough;

	/// <summary>
	/// Tracks whether ninjaMesh currently has normalMaterial, so ApplyNormalMaterials only
	/// reassigns it after a costume material replaced it.
	/// </summary>
	private bool normalMaterialsApplied = true;

	public Material normalMaterial;
	public SkinnedMeshRenderer ninjaMesh;

	public string currentCostumeID;

	public Transform hatPosition;
	public Transform weaponLeftPosition;
	public Transform weaponRightPosition;
	public Transform pelvisPosition;

	/// <summary>
	/// Per-run counters filled by RecordKill and cleared at game end once they have been added to
	/// the saved totals.
	/// </summary>
	public int nKills = 0;
	public int nKillsBlue = 0;
	public int nKillsRed = 0;
	public int nKillsDoor = 0;
	/// <summary>
	/// Games played this session; it is never saved or cleared here. A value above zero also tells
	/// the browser that the player should be posed in the post-game spot.
	/// </summary>
	public int nGamesPlayed = 0;

	/// <summary>
	/// Index into the sorted unlocks array of the page shown in the browser, or of the applied
	/// costume when the browser is closed.
	/// </summary>
	private int currentPageNumber;

	private bool showing;
	/// <summary>
	/// Set when the post-game pose has been applied, so reopening the browser does not replay the
	/// rise tween. It is cleared when the browser hides and at each game end.
	/// </summary>
	private bool playerInPosition;
	/// <summary>
	/// True once the strike-through has been scaled in for an unlocked non-first costume. It tells
	/// ApplyUnlock to punch the new title instead of replaying the scale-in.
	/// </summary>
	private bool strikeThroughShowing;

	public static UnlockManager Instance;
	void Awake() {
		Instance = this;

		// Sorting here, before any Start, means every later index read sees the unlocked-first
		// order.
		SortUnlocksByStatus();
	}

	/// <summary>
	/// This is a stable partition: for example, statuses [L, U, L, U] become [U, U, L, L], with
	/// each group kept in its original order.
	/// </summary>
	void SortUnlocksByStatus() {
		List<Unlock> unlocksUnlockedList = new List<Unlock>();
		List<Unlock> unlocksLockedList = new List<Unlock>();

		for (int i = 0; i < unlocks.Length; i++) {
			if (unlocks[i].CheckUnlockStatus() == UnlockStatus.Locked) {
				unlocksLockedList.Add(unlocks[i]);
			} else {
				unlocksUnlockedList.Add(unlocks[i]);
			}
		}

		unlocksUnlockedList.AddRange(unlocksLockedList);
		unlocks = unlocksUnlockedList.ToArray();
	}

	/// <summary>
	/// Once the high score reaches 100, the last unlock flagged shouldForceOnPlayer is worn on
	/// launch. The first time, it is marked seen and saved as the current costume. Later launches,
	/// or a lower score, load the saved costume instead.
	/// </summary>
	void Start() {
		int highestUnlock = -1;

		if (PlayerPrefs.GetInt("highScore") >= 100) {
			for (int i = 0; i < unlocks.Length; i++) {
				if (unlocks[i].shouldForceOnPlayer) {
					highestUnlock = i;
				}
			}
		}

		if (highestUnlock != -1) {
			if (unlocks[highestUnlock].CheckUnlockStatus() == UnlockStatus.Unlocked_Seen) {
				ApplyCurrentCostume();
			} else {
				unlocks[highestUnlock].SetUnlockStatus(UnlockStatus.Unlocked_Seen);
				ApplyUnlock(highestUnlock);
				currentPageNumber = highestUnlock;
				PlayerPrefs.SetInt("CurrentCostume", currentPageNumber);
			}
		} else {
			ApplyCurrentCostume();
		}
	}

	/// <summary>
	/// GetInt returns 0 when "CurrentCostume" was never saved, so a fresh install shows page 0.
	/// Passing true also applies the costume's custom enemy visuals.
	/// </summary>
	void ApplyCurrentCostume() {
		currentPageNumber = PlayerPrefs.GetInt("CurrentCostume");
		ApplyUnlock(currentPageNumber, true);
	}

	/// <summary>
	/// Runs at game end and returns whether a costume unlocked. For a KillsTotal goal of 50 with 40
	/// stored kills and 12 this run, the check sees 52 and unlocks the costume. Total criteria
	/// include this run because the stored totals are only written further down.
	/// </summary>
	public bool CheckIfCharacterUnlocked() {
		//new unlock
		bool newUnlock = false;

		// The top-third time is saved before "topThirdTime" is read below for the TopThird
		// criterion.
		GameManager.Instance.player.topThirdTimer.SaveTime();
		playerInPosition = false;

		//alter kill values based on current run
		int totalKills = PlayerPrefs.GetInt("totalKills") + nKills;
		int totalKillsBlue = PlayerPrefs.GetInt("totalKillsBlue") + nKillsBlue;
		int totalKillsRed = PlayerPrefs.GetInt("totalKillsRed") + nKillsRed;
		int totalKillsDoor = PlayerPrefs.GetInt("totalKillsDoor") + nKillsDoor;
		int totalGamesPlayed = PlayerPrefs.GetInt("totalGamesPlayed") + 1;

		int totalTimeTopThird = PlayerPrefs.GetInt("topThirdTime");

		nGamesPlayed++;

		// The unlocked count, which after the sort is the index of the next locked costume. Only
		// that one costume can unlock per game, even if later goals are also met.
		int nextUnlockIndex = GetUnlockedCount();

		int numberToCheck;
		int numberNeeded;

		// Everything unlocked: no costume is checked, but the totals are still saved and the run
		// counters cleared.
		if (nextUnlockIndex < unlocks.Length && unlocks[nextUnlockIndex].CheckUnlockStatus() == UnlockStatus.Locked) {
			numberNeeded = unlocks[nextUnlockIndex].unlockCriteriaCount;
			numberToCheck = 0;

			switch (unlocks[nextUnlockIndex].unlockCriteriaType) {
				case UnlockCriteriaType.KillsTotal:
					numberToCheck = totalKills;
					break;
				case UnlockCriteriaType.KillsInOneRun:
					numberToCheck = nKills;
					break;
				case UnlockCriteriaType.BlueTotal:
					numberToCheck = totalKillsBlue;
					break;
				case UnlockCriteriaType.BlueInOneRun:
					numberToCheck = nKillsBlue;
					break;
				case UnlockCriteriaType.RedTotal:
					numberToCheck = totalKillsRed;
					break;
				case UnlockCriteriaType.RedInOneRun:
					numberToCheck = nKillsRed;
					break;
				case UnlockCriteriaType.DoorsTotal:
					numberToCheck = totalKillsDoor; 
					break;
				case UnlockCriteriaType.DoorsInOneRun:
					numberToCheck = nKillsDoor;
					break;
				case UnlockCriteriaType.GamesPlayedInOneSession:
					numberToCheck = nGamesPlayed;
					break;
				case UnlockCriteriaType.TotalGamesPlayed:
					numberToCheck = totalGamesPlayed;
					break;
				case UnlockCriteriaType.TopThird:
					numberToCheck = totalTimeTopThird;
					break;
				case UnlockCriteriaType.Pickups:
					numberToCheck = PickupsManager.Instance.pickupsCollected[(int)unlocks[nextUnlockIndex].pickupType];
					break;
				case UnlockCriteriaType.NotUnlockable:
					numberToCheck = 0;
					break;
			}

			//achievement check
			if (numberToCheck >= numberNeeded) {
				newUnlock = true;
				unlocks[nextUnlockIndex].SetUnlockStatus(UnlockStatus.Unlocked_Unseen);
				Analytics.CustomEvent("costumeUnlocked", new Dictionary<string, object>{
					{"costume", unlocks[nextUnlockIndex].unlockID},
					{"totalKills", totalKills},
					{"totalKillsBlue", totalKillsBlue},
					{"totalKillsRed", totalKillsRed},
					{"totalKillsDoor", totalKillsDoor},
					{"totalGamesPlayed", totalGamesPlayed}
				});
			}
		}

		// Totals are written whether or not anything unlocked. The run counters are cleared after
		// this, so a second call cannot add the same run twice.
		PlayerPrefs.SetInt("totalKills", totalKills);
		PlayerPrefs.SetInt("totalKillsBlue", totalKillsBlue);
		PlayerPrefs.SetInt("totalKillsRed", totalKillsRed);
		PlayerPrefs.SetInt("totalKillsDoor", totalKillsDoor);
		PlayerPrefs.SetInt("totalGamesPlayed", totalGamesPlayed);

		nKills = 0;
		nKillsBlue = 0;
		nKillsRed = 0;
		nKillsDoor = 0;

		// Refreshes the "new" icons and the pulse, so a costume that just became Unlocked_Unseen
		// is flagged.
		CheckUnlocks();

		// A new unlock opens the browser after one second, forced to the new costume's page.
		// Otherwise the end-of-game clip plays after half a second.
		if (!newUnlock) AudioManager.Instance.PlayClipAfterDelay(AudioManager.Instance.gameplayEnd, .5f);
		else StartCoroutine(ShowUnlocksUIAfterDelay(1, nextUnlockIndex));

		Analytics.CustomEvent("gameOver", new Dictionary<string, object>{
			{"score", GameManager.Instance.score},
			{"totalKills", totalKills},
			{"totalKillsBlue", totalKillsBlue},
			{"totalKillsRed", totalKillsRed},
			{"totalKillsDoor", totalKillsDoor},
			{"totalGamesPlayed", totalGamesPlayed}
		});

		return newUnlock;
	}

	/// <summary>
	/// Counts every non-Locked status, both seen and unseen.
	/// </summary>
	public int GetUnlockedCount() {
		int ct = 0;
		for (int i = 0; i < unlocks.Length; i++) {
			if (unlocks[i].CheckUnlockStatus() != UnlockStatus.Locked) {
				ct++;
			}
		}
		return ct;
	}

	/// <summary>
	/// Shows the pointer icons and pulses the costume button while any unlock is Unlocked_Unseen.
	/// Otherwise it hides them and stops the pulse.
	/// </summary>
	public void CheckUnlocks() {
		bool unlockUnseenExists = false;
		for (int i = 0; i < unlocks.Length; i++) {
			if (unlocks[i].CheckUnlockStatus() == UnlockStatus.Unlocked_Unseen) {
				unlockUnseenExists = true;
			}
		}

		if (unlockUnseenExists) {
			ToggleIconsToDirectPlayerToUnlock(true);
			UIManager.Instance.PulseCostumeButton();
		} else {
			ToggleIconsToDirectPlayerToUnlock(false);
			UIManager.Instance.unlocksButton.StopPulse();
		}
	}


	IEnumerator ShowUnlocksUIAfterDelay(float _delay, int forcedPage = -1) {

		yield return new WaitForSeconds(_delay);

		ShowUnlocksUI(forcedPage);

	}

	/// <summary>
	/// A forcedPage other than -1 jumps to that page and queues an "Unlocked!" popup. The current
	/// page's items are parked first, so they do not stay on the rig.
	/// </summary>
	public void ShowUnlocksUI(int forcedPage = -1) {
		showing = true;

		UIManager.Instance.HideBottomNav();

		UIManager.Instance.endScoreObject.Hide(0, true);

		for (int i = 0; i < uiObjects.Length; i++) {
			uiObjects[i].Show(0, false);
		}

		for (int i = 0; i < arrows.Length; i++) {
			arrows[i].Pulse();
		}

		if (forcedPage != -1) {
			RemoveUnlock(currentPageNumber);
			currentPageNumber = forcedPage;

			PanelPopupMessage.Instance.QueueMessage(unlocks[forcedPage].unlockName + " Ninja Unlocked!");
		}

		UpdateUIWithCurrentPage();

		//if game played, show player in post game pose
		if (nGamesPlayed > 0 && !playerInPosition) {
			playerInPosition = true;

			GameManager.Instance.player.ResetPlayer();

			GameManager.Instance.player.trans.rotation = GameManager.Instance.cameraFollow.endCharacterCostumePosition.rotation;
			GameManager.Instance.player.trans.position = GameManager.Instance.cameraFollow.endCharacterCostumePosition.position - new Vector3(0, 25f, 0);
			GameManager.Instance.player.trans.DOMove(GameManager.Instance.cameraFollow.endCharacterCostumePosition.position, .4f);

			SpawnManager.Instance.Reset();

			GameManager.Instance.player.ApplyCostumePose();
			LightManager.Instance.SetupForEndGameCostume();
		}

		UIManager.Instance.HideAdUI();

		UIManager.Instance.bestScoreObject.Hide(0, true);

		NativeShare.Instance.HideScreenshot(0);
	}


	/// <summary>
	/// Reverses ShowUnlocksUI: after a game the player sinks 35 units and the flag clears, so the
	/// next ShowUnlocksUI poses them again.
	/// </summary>
	void HideUnlocksUI() {
		showing = false;

		for (int i = 0; i < uiObjects.Length; i++) {
			uiObjects[i].Hide(0, true);
		}

		if (nGamesPlayed > 0) {
			GameManager.Instance.player.trans.DOMove(GameManager.Instance.player.trans.position - new Vector3(0, 35f, 0), .4f);
			playerInPosition = false;

			UIManager.Instance.CheckIfShouldShowAdUI();
		}

		UIManager.Instance.bestScoreObject.Show(0, false);
	}


	/// <summary>
	/// Fills the browser for currentPageNumber and previews it on the ninja without touching
	/// enemies.
	/// </summary>
	void UpdateUIWithCurrentPage() {
		Unlock u = unlocks[currentPageNumber];

		if (u.CheckUnlockStatus() == UnlockStatus.Locked) {
			u = silhouetteUnlock;
		}

		// This branch reads the unlocked flag of the displayed unlock, which is the silhouette for
		// Locked pages.
		if (u.unlocked) {
			selectButtonText.text = "select";

			lockIcon.SetActive(false);

			unlockDescriptionText.text = unlocks[currentPageNumber].unlockDescription;

			descriptionBackground.sprite = desBackgroundUnlocked;
		} else {
			selectButtonText.text = "locked";

			lockIcon.SetActive(true);

			descriptionBackground.sprite = desBackgroundLocked;

			int _currentComplete = GetUnlockedCount();

			// Only the next-in-line locked page shows its goal and progress. A later page shows
			// how many challenges remain: with 3 unlocked and page 5 shown, it reads "Complete 3
			// challenges".
			if (_currentComplete == currentPageNumber) {
				unlockDescriptionText.text = unlocks[currentPageNumber].unlockDescription;

				if (unlocks[currentPageNumber].showProgress) {
					unlockDescriptionText.text += "\nProgress: " + GetUnlockAmountProgress(unlocks[currentPageNumber], false) + " / " + unlocks[currentPageNumber].unlockCriteriaCount;
				}
			} else {
				unlockDescriptionText.text = string.Format("Complete {0} challenges to unlock Ninja", (currentPageNumber - _currentComplete + 1));
			}
		}

		//if player hasn't seen unlock before, add a NEW icon
		if (unlocks[currentPageNumber].CheckUnlockStatus() == UnlockStatus.Unlocked_Unseen) {
			newUnlockIconOnDescription.SetActive(true);

			unlocks[currentPageNumber].SetUnlockStatus(UnlockStatus.Unlocked_Seen);

			CheckUnlocks();

			// "UnlocksSeen" counts first views across sessions. Achievements fire exactly when the
			// count reaches 1, 3, 5, 10 or 15.
			int _unlocksSeen = PlayerPrefs.GetInt("UnlocksSeen");
			_unlocksSeen++;
			if (_unlocksSeen == 1) {
				LeaderboardsAndAchievements.Instance.ReportAchievement(LeaderboardsAndAchievements.Achievements.Costume1);
			} else if (_unlocksSeen == 3) {
				LeaderboardsAndAchievements.Instance.ReportAchievement(LeaderboardsAndAchievements.Achievements.Costume3);
			} else if (_unlocksSeen == 5) {
				LeaderboardsAndAchievements.Instance.ReportAchievement(LeaderboardsAndAchievements.Achievements.Costume5);
			} else if (_unlocksSeen == 10) {
				LeaderboardsAndAchievements.Instance.ReportAchievement(LeaderboardsAndAchievements.Achievements.Costume10);
			} else if (_unlocksSeen == 15) {
				LeaderboardsAndAchievements.Instance.ReportAchievement(LeaderboardsAndAchievements.Achievements.Costume15);
			}

			PlayerPrefs.SetInt("UnlocksSeen", _unlocksSeen);
		} else {
			newUnlockIconOnDescription.SetActive(false);
		}

		ApplyUnlock(currentPageNumber);
	}

	/// <summary>
	/// Describes the goal of the next locked costume, or returns an empty string when all are
	/// unlocked. The force flag also acts as the mid-game flag, so total goals include this run's
	/// counts, as in "(52 / 50)".
	/// </summary>
	public string GetNextUnlockDescription(bool _forceShowProgress) {
		int _currentComplete = GetUnlockedCount();

		if (_currentComplete >= unlocks.Length) return string.Empty;

		string _description = unlocks[_currentComplete].unlockDescription;

		//add progress
		if (unlocks[_currentComplete].showProgress || _forceShowProgress) {
			_description += "\n(" + GetUnlockAmountProgress(unlocks[_currentComplete], _forceShowProgress) + " / " + unlocks[_currentComplete].unlockCriteriaCount + ")";
		}

		return _description;
	}


	/// <summary>
	/// Wraps at both ends: with 8 unlocks, going left from page 0 lands on page 7, and going right
	/// from page 7 lands on page 0. The old page's items are parked first.
	/// </summary>
	public void Scroll(bool left) {
		RemoveUnlock(currentPageNumber);

		if (left) {
			currentPageNumber--;
			if (currentPageNumber < 0) {
				currentPageNumber = unlocks.Length - 1;
			}
		} else {
			currentPageNumber++;
			if (currentPageNumber >= unlocks.Length) {
				currentPageNumber = 0;
			}
		}

		UpdateUIWithCurrentPage();
	}


	/// <summary>
	/// Ignored unless the page is unlocked. Otherwise it applies the costume with its enemy
	/// visuals, closes the browser and saves the page as the costume for the next launch.
	/// </summary>
	public void Select() {
		if (unlocks[currentPageNumber].unlocked) {
			ApplyUnlock(currentPageNumber, true);

			UIManager.Instance.ShowBottomNav();

			if (nGamesPlayed > 0) UIManager.Instance.endScoreObject.Show();

			HideUnlocksUI();

			PlayerPrefs.SetInt("CurrentCostume", currentPageNumber);
		}
	}


	/// <summary>
	/// Drops the previewed page and re-applies the saved costume. Enemy visuals are left as they
	/// were last set by Select or Start.
	/// </summary>
	public void Back() {
		RemoveUnlock(currentPageNumber);

		currentPageNumber = PlayerPrefs.GetInt("CurrentCostume");

		ApplyUnlock(currentPageNumber);

		UIManager.Instance.ShowBottomNav();

		HideUnlocksUI();

		if (nGamesPlayed > 0) UIManager.Instance.endScoreObject.Show();
	}


	/// <summary>
	/// Applies the costume at unlockNumber, or the silhouette if it is Locked. Enemy visuals change
	/// only when _spawnCustomEnemies is true, so browsing previews do not restyle enemies.
	/// </summary>
	void ApplyUnlock(int unlockNumber, bool _spawnCustomEnemies = false) {
		bool unlocked = true;

		Unlock u = unlocks[unlockNumber];

		if (u.CheckUnlockStatus() == UnlockStatus.Locked) {
			u = silhouetteUnlock;
			unlocked = false;
		}

		if (u.hat != null) {
			u.hat.transform.parent = hatPosition;
			u.hat.transform.localPosition = Vector3.zero;
			u.hat.transform.localRotation = Quaternion.Euler(Vector3.zero);
		}

		if (u.pelvisItem != null) {
			u.pelvisItem.transform.parent = pelvisPosition;
			u.pelvisItem.transform.localPosition = Vector3.zero;
			u.pelvisItem.transform.localRotation = Quaternion.Euler(Vector3.zero);
		}

		//titles
		gameTitleText.text = u.unlockName;

		float punchScale = .25f;

		// Page 0, or any locked page, hides the new title and scales the strike-through away.
		// Other unlocked pages scale the strike-through in once and then call ShowNewTitle; while
		// it stays shown, later pages only punch the title.
		if (unlockNumber > 0 && unlocked) {
			if (!strikeThroughShowing) {
				strikeThroughShowing = true;

				strikeThrough.gameObject.SetActive(true);
				strikeThrough.DOKill();
				strikeThrough.DOScaleX(1, .25f).OnComplete(delegate {
					ShowNewTitle();
				});
			} else {
				newTitle.transform.DOKill();

				newTitle.transform.localScale = Vector3.one;
				newTitle.transform.DOPunchScale(new Vector3(punchScale, punchScale, punchScale), .15f, 10, 1);
			}

			newTitle.text = u.unlockName;
		} else {
			strikeThroughShowing = false;

			newTitle.gameObject.SetActive(false);
			strikeThrough.DOKill();
			strikeThrough.DOScaleX(0, .25f);
		}

		//materials
		if (u.costumeMaterial != null) {
			ApplyCostumeMaterials(u.costumeMaterial);
		} else {
			ApplyNormalMaterials();
		}

		//enemy color
		if (_spawnCustomEnemies) {
			if (u.customEnemy) {
				SpawnManager.Instance.SetHumanEnemyVisualsCustom(u.customEnemy, u.enemyRedMaterial, u.enemyBlueMatieral, u.enemyRedMaterialColorblind, u.enemyBlueMatieralColorblind);
			} else {
				SpawnManager.Instance.SetHumanEnemyVisualsNormal();
			}
		}

		//sword
		ApplySword(u);

		//set costume
		currentCostumeID = u.unlockID;
	}

	void ShowNewTitle() {
		float punchScale = .25f;
		newTitle.gameObject.SetActive(true);
		newTitle.transform.DOKill();
		newTitle.transform.DOPunchScale(new Vector3(punchScale, punchScale, punchScale), .15f, 10, 1);
	}

	/// <summary>
	/// Parks the page's hat and pelvis item under this manager at (-1000, -1000, -1000), out of
	/// view. The next ApplyUnlock reparents whichever items it needs.
	/// </summary>
	void RemoveUnlock(int unlockNumber) {

		if (unlocks[unlockNumber].hat != null) {
			unlocks[unlockNumber].hat.transform.parent = transform;
			unlocks[unlockNumber].hat.transform.position = new Vector3(-1000, -1000, -1000);
		}

		if (unlocks[unlockNumber].pelvisItem != null) {
			unlocks[unlockNumber].pelvisItem.transform.parent = transform;
			unlocks[unlockNumber].pelvisItem.transform.position = new Vector3(-1000, -1000, -1000);
		}
	}

	/// <summary>
	/// Every kill counts toward nKills, and Both-colored kills are counted as door kills.
	/// </summary>
	public void RecordKill(AttackColor color) {
		nKills++;
		if (color == AttackColor.Blue) {
			nKillsBlue++;
		} else if (color == AttackColor.Red) {
			nKillsRed++;
		} else if (color == AttackColor.Both) {
			nKillsDoor++;
		}
	}

	void Update() {

		if (Input.GetKeyDown(KeyCode.U)) {
			UnlockAll();
		}
	}

	//DEV BUILD KEY
	public void UnlockAll() {
		for (int i = 0; i < unlocks.Length; i++) {
			unlocks[i].SetUnlockStatus(UnlockStatus.Unlocked_Seen);
		}
		CheckUnlocks();
	}

	void ToggleIconsToDirectPlayerToUnlock(bool show) {
		for (int i = 0; i < newUnlockIconToDirectPlayer.Length; i++) {
			newUnlockIconToDirectPlayer[i].SetActive(show);
		}
	}

	/// <summary>
	/// Types with no case here, such as TopThird and Pickups, report 0. With _midGame true, the
	/// current run is added to the stored total, because totals are only saved at game end.
	/// </summary>
	int GetUnlockAmountProgress(Unlock unlockToCheck, bool _midGame) {
		int increment = 0;

		int totalKills = PlayerPrefs.GetInt("totalKills");
		int totalKillsBlue = PlayerPrefs.GetInt("totalKillsBlue");
		int totalKillsRed = PlayerPrefs.GetInt("totalKillsRed");
		int totalKillsDoor = PlayerPrefs.GetInt("totalKillsDoor");
		int totalGamesPlayed = PlayerPrefs.GetInt("totalGamesPlayed");

		switch (unlockToCheck.unlockCriteriaType) {
			case UnlockCriteriaType.KillsTotal:
				increment = totalKills;
				if (_midGame) 
					increment += nKills;
				break;
			case UnlockCriteriaType.KillsInOneRun:
				increment = nKills;
				break;
			case UnlockCriteriaType.BlueTotal:
				increment = totalKillsBlue;
				if (_midGame) 
					increment += nKillsBlue;
				break;
			case UnlockCriteriaType.BlueInOneRun:
				increment = nKillsBlue;
				break;
			case UnlockCriteriaType.RedTotal:
				increment = totalKillsRed;
				if (_midGame) 
					increment += nKillsRed;
				break;
			case UnlockCriteriaType.RedInOneRun:
				increment = nKillsRed;
				break;
			case UnlockCriteriaType.DoorsTotal:
				increment = totalKillsDoor;
				if (_midGame) 
					increment += nKillsDoor;
				break;
			case UnlockCriteriaType.DoorsInOneRun:
				increment = nKillsDoor;
				break;
			case UnlockCriteriaType.GamesPlayedInOneSession:
				increment = nGamesPlayed;
				break;
			case UnlockCriteriaType.TotalGamesPlayed:
				increment = totalGamesPlayed;
				break;
		}

		return increment;
	}

	void ApplyNormalMaterials() {
		if (!normalMaterialsApplied) {
			ninjaMesh.material = normalMaterial;
			normalMaterialsApplied = true;
		}
	}

	/// <summary>
	/// Clears the flag so the next costume without a material restores normalMaterial.
	/// </summary>
	void ApplyCostumeMaterials(Material material) {
		ninjaMesh.material = material;
		normalMaterialsApplied = false;
	}

	/// <summary>
	/// Each weapon is swapped only when the costume supplies one; otherwise the current sword
	/// stays. The old sword is detached and parked, the new one snaps to the hand transform, and
	/// the player's reference is replaced so the next swap parks the new one.
	/// </summary>
	void ApplySword(Unlock unlock) {

		//kill sword if there's an existing one
		if (unlock.weaponLeft) {
			GameManager.Instance.player.leftSword.transform.parent = null;
			GameManager.Instance.player.leftSword.transform.position = new Vector3(-1000, -1000, -1000);

			unlock.weaponLeft.transform.parent = GameManager.Instance.player.leftSwordTransform;
			unlock.weaponLeft.transform.position = GameManager.Instance.player.leftSwordTransform.position;
			unlock.weaponLeft.transform.rotation = GameManager.Instance.player.leftSwordTransform.rotation;

			GameManager.Instance.player.leftSword = unlock.weaponLeft;
		}

		if (unlock.weaponRight) {
			GameManager.Instance.player.rightSword.transform.parent = null;
			GameManager.Instance.player.rightSword.transform.position = new Vector3(-1000, -1000, -1000);

			unlock.weaponRight.transform.parent = GameManager.Instance.player.rightSwordTransform;
			unlock.weaponRight.transform.position = GameManager.Instance.player.rightSwordTransform.position;
			unlock.weaponRight.transform.rotation = GameManager.Instance.player.rightSwordTransform.rotation;

			GameManager.Instance.player.rightSword = unlock.weaponRight;
		}
	}

	/// <summary>
	/// Returns the smallest goal count among locked TopThird unlocks, or -1 when there are none.
	/// For example, locked goals of 60 and 30 return 30.
	/// </summary>
	public int GetNextTopThirdUnlock() {
		//lowest criteria of unlockable unlocks
		int i;
		int currentLowestCriteria = -1;
		int desiredUnlockCriteriaCheck = int.MaxValue;

		for (i = 0; i < unlocks.Length; i++) {
			if ((unlocks[i].unlockCriteriaType == UnlockCriteriaType.TopThird) && (unlocks[i].CheckUnlockStatus() == UnlockStatus.Locked)) {
				if (unlocks[i].unlockCriteriaCount < desiredUnlockCriteriaCheck) {
					desiredUnlockCriteriaCheck = unlocks[i].unlockCriteriaCount;
					currentLowestCriteria = desiredUnlockCriteriaCheck;
				}
			}
		}

		return currentLowestCriteria;
	}

	/// <summary>
	/// True only when the next-in-line locked costume is a Pickups goal for this pickupType and a
	/// locked unlock of that type is found.
	/// </summary>
	public bool ShouldSpawnPickup(PickupType pickupType) {
		int i;
		bool existUnlockable = false;

		//find the lowest criteria unlock that isn't unlocked yet
		int lowestIndex = GetUnlockedCount();

		//make sure one exists to unlock
		if (lowestIndex >= unlocks.Length) {
			return false;
		}

		//if the next unlock isn't a pickup, bail out
		if ((unlocks[lowestIndex].unlockCriteriaType != UnlockCriteriaType.Pickups) || (unlocks[lowestIndex].pickupType != pickupType)) {
			return false;
		}

		//if it is a pickup, and there are other pickups that aren't unlocked yet, proceed
		for (i = 0; i < unlocks.Length; i++) {
			if ((unlocks[i].unlockCriteriaType == UnlockCriteriaType.Pickups) && (unlocks[i].pickupType == pickupType) && (unlocks[i].CheckUnlockStatus() == UnlockStatus.Locked)) {
				existUnlockable = true;
			}
		}

		return existUnlockable;
	}


	/// <summary>
	/// Returns the first locked Pickups unlock of this type in sorted order, or null if there is
	/// none. The loop stops as soon as one is found.
	/// </summary>
	public Unlock UnlockLinkedToPickup(PickupType pickupType) {
		int i;
		Unlock ret = null;

		for (i = 0; (i < unlocks.Length) && (ret == null); i++) {
			if ((unlocks[i].unlockCriteriaType == UnlockCriteriaType.Pickups) && (unlocks[i].pickupType == pickupType) && (unlocks[i].CheckUnlockStatus() == UnlockStatus.Locked)) {
				ret = unlocks[i];
			}
		}

		return ret;
	}

}
