/*
 * Runs a timed event in which a flying camera object appears on a cooldown timer. Tapping it, or
 * watching an ad, awards camera points that the player spends on event outfits. InitInternal
 * builds containers, prefabs and the spawn timer, then either starts spawning or waits for player
 * progress to unlock the event. Each collection restarts the timer, and the delay grows once many
 * collections are made in one day. A shared Parse class stores how many players own each outfit: a
 * fetch coroutine fills a local dictionary, and a purchase increments one row and then fetches
 * again. The daily collection count resets via coroutines that wait for server time sync, and
 * state persists as JSON through GetSave and Load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Parse;
using UnityEngine;
using CodeStage.AntiCheat.Common;
using CodeStage.AntiCheat.ObscuredTypes;

public class EvtInstaDress : EventMission {
	/// <summary>
	/// JSON shape used by GetSave and Load; m_camBirdLvl starts at 1, so a save without that field
	/// loads as level 1.
	/// </summary>
	public class EventLoadSaveData {
		public string m_eventCode;
		public int m_playerCamPoints;
		public int m_collectCount;
		public bool m_eventStarted;
		public bool m_shownLastChance;
		public DateTime m_resetCollectCountTime;
		public int m_camBirdLvl = 1;
	}

	/// <summary>
	/// Seconds between favourite-count refreshes while the refresh loop in ActivateTokenRoutine is
	/// running.
	/// </summary>
	public const float UPDATE_INTERVAL = 90f;
	/// <summary>
	/// Once the event has started, taps give points directly while m_spawnCamBirdCount is below 5;
	/// at 5 the ad prompt is shown instead.
	/// </summary>
	public const int SPAWN_AD_INSTA = 5;
	/// <summary>
	/// These counters are ObscuredInt from the anti-cheat library, so their in-memory value is held
	/// encoded and converted to int on use.
	/// </summary>
	public ObscuredInt m_camBirdLvl = 1;
	public ObscuredInt m_playerCamPoints;
	public ObscuredInt m_collectedCount;

	private GameObject m_instaDressCamObjectPrefab;
	private GameObject m_camBirdContainer, m_camPointObjectPrefab, m_camPointContainer;
	private DateTime m_resetCollectCountTime;
	/// <summary>
	/// Keyed by the Dress objects that AvatarManager.GetDress returns, so lookups depend on how
	/// Dress compares as a key.
	/// </summary>
	private Dictionary<Dress, int> m_favCountDictionary = new Dictionary<Dress, int>();
	private List<CamBird> m_camBirdList = new List<CamBird>();
	private List<CamPointObject> m_camPointObjList = new List<CamPointObject>();
	private TimerCooldown m_spawnTimer;
	/// <summary>
	/// The two process flags let only one fetch and one increment request run at a time; extra
	/// calls are dropped, not queued.
	/// </summary>
	private bool m_unlockInstaDress, m_initFavCountTable, m_parseGetFavCountProcess, m_parseIncreaseFavCountProcess;
	/// <summary>
	/// m_camBirdInScreen is set when a bird is spawned and cleared on collection, and while set
	/// InitTimer will not start a new countdown.
	/// </summary>
	private bool m_tryToGetFavCountToken, m_camBirdInScreen;
	private float m_timeToUpdateFavCountTimer;
	private int m_spawnCamBirdCount;

	public bool m_shownLastChance;

	public event System.Action m_updateUI;
	public event System.Action m_onUpgradeCamBird;

	/// <summary>
	/// Unlocked if the player has prestiged at least once or has reached m_eventStageUnlock, which
	/// InitInternal sets to 18.
	/// </summary>
	public bool EventUnlock {
		get { return (int)ManagerBase<PlayerManager>.Instance.m_prestigeLevel > 0 || ManagerBase<PlayerManager>.Instance.Stage >= m_eventStageUnlock; }
	}

	public bool IsMaxCamBirdLvl {
		get { return (int)m_camBirdLvl == 5; }
	}

	/// <summary>
	/// Checks dress ids 12 to 15 in both the head and body slots, eight items in all; any unowned
	/// one makes this false and keeps spawning alive.
	/// </summary>
	public bool AllDressPurchased {
		get {
			for (int i = 12; i < 16; i++) {
				if (!ManagerBase<AvatarManager>.Instance.GetDress(i, DressData.DRESS_TYPE.Head).m_owned ||
					!ManagerBase<AvatarManager>.Instance.GetDress(i, DressData.DRESS_TYPE.Body).m_owned) {
					return false;
				}
			}
			return true;
		}
	}

	public EvtInstaDress(string eventCode) : base(eventCode) {
		m_eventCode = eventCode;
	}

	/// <summary>
	/// Sets up shared objects, then picks one of three paths: a started event resumes spawning and
	/// fetching, an unstarted active event waits for unlock or starts the timer, and an inactive
	/// unstarted event quits.
	/// </summary>
	protected override void InitInternal() {
		m_spawnTimer = new TimerCooldown();
		m_eventStageUnlock = 18;

		// Both containers sit at z -360, the same depth RewardAdsWatched uses for its centre
		// point.
		m_camBirdContainer = new GameObject("CamBirdContainer");
		m_camBirdContainer.transform.SetPositionZ(-360f);

		m_camPointContainer = new GameObject("CamPointContainer");
		m_camPointContainer.transform.SetPositionZ(-360f);

		m_instaDressCamObjectPrefab = Resources.Load("Objects/CamBird") as GameObject;
		m_camPointObjectPrefab = Resources.Load("Objects/CamPointObj") as GameObject;

		m_spawnTimer.SetUpdateCompleteCallback(OnTimerEnd);
		m_timeToUpdateFavCountTimer = UPDATE_INTERVAL;

		// A started event past its active period shows the last-chance UI only while
		// m_shownLastChance is false; QuitEvent sets that flag.
		if (m_eventStarted) {
			Debug.Log("[EVT_INSTA_DRESS] STARTED EVENT");
			if (GameEventManager.Instance.CheckEventIsActiveBeforeGracePeriod("INSTA_DRESS_2018")) {
				ManagerBase<StageManagerUI>.Instance.DisplayInstaDressButtonUI(true);
				InitTimer();
				ParseGetFavCount();
				GameSystem.RunStaticClassCoroutine(UpdateResetCountTime());
				m_shownLastChance = false;
			} else if (!m_shownLastChance) {
				ManagerBase<StageManagerUI>.Instance.DisplayInstaDressUI(StageManagerUI.POP_STYLE.SwitchKeep);
			}
		} else {
			Debug.Log("[EVT_INSTA_DRESS] EVENT NOT STARTED");
			if (GameEventManager.Instance.CheckEventIsActiveBeforeGracePeriod("INSTA_DRESS_2018")) {
				m_unlockInstaDress = EventUnlock;
				// Until unlocked, CheckProgress listens on the player's progress event and spawns
				// the first bird itself.
				if (!m_unlockInstaDress) {
					ManagerBase<PlayerManager>.Instance.m_isProgress += CheckProgress;
				} else {
					InitTimer();
				}
			} else {
				QuitEvent();
			}
		}
	}

	/// <summary>
	/// Doubles per level: level 1 gives 1, level 3 gives 2^2 = 4, and with an ad level 3 gives 40;
	/// levels of 1 or less give 1.
	/// </summary>
	public int GetCamPointAmount(int level, bool withAd = false) {
		int result = 1;
		if (level > 1) {
			result = (int)Mathf.Pow(2, level - 1);
		}

		if (withAd) {
			result *= 10;
		}

		return result;
	}

	/// <summary>
	/// Levels 1 and 2 both cost 50, then the cost doubles: level 3 is 100, level 4 is 200.
	/// </summary>
	public int GetGemUpgradeCamBirdCost(int level) {
		int cost = 50;
		if (level > 1) {
			cost = (int)(50 * Mathf.Pow(2, (level - 2)));
		}
		return cost;
	}

	/// <summary>
	/// Raises the level by one, reports it to analytics, tells subscribers, then saves;
	/// IsMaxCamBirdLvl reports level 5 as the top.
	/// </summary>
	public void UpgradeCamBird() {
		m_camBirdLvl++;
		ManagerBase<AnalyticsManager>.Instance.UpgradeCamBird(m_camBirdLvl);

		if (m_onUpgradeCamBird != null)
			m_onUpgradeCamBird();

		SaveSystem.SaveGame();
	}

	/// <summary>
	/// Clears all progress; SetNextResetCollectTime also zeroes m_collectedCount once server time
	/// is synced and starts the daily watcher.
	/// </summary>
	public override void NewStart() {
		m_playerCamPoints = 0;
		m_collectedCount = 0;
		m_camBirdLvl = 1;
		m_eventStarted = false;
		m_shownLastChance = false;
		SetNextResetCollectTime();
	}

	/// <summary>
	/// Setting m_shownLastChance keeps InitInternal from showing the last-chance UI on later runs.
	/// </summary>
	public override void QuitEvent() {
		ManagerBase<StageManagerUI>.Instance.DisplayInstaDressButtonUI(false);
		m_shownLastChance = true;
		SaveSystem.SaveGame(true);
	}

	/// <summary>
	/// Only the first call reports entry to analytics and marks the event started.
	/// </summary>
	public void EnterEventAnalytic() {
		if (!m_eventStarted) {
			ManagerBase<AnalyticsManager>.Instance.EnterInstaDressEvent();
			m_eventStarted = true;
		}
	}

	/// <summary>
	/// Starts the periodic refresh loop at most once; DeactivateFavCountUpdate clears the token so
	/// the loop ends on its next frame.
	/// </summary>
	public void CheckFavCountUpdate() {
		if (m_tryToGetFavCountToken) return;

		m_tryToGetFavCountToken = true;
		GameSystem.RunStaticClassCoroutine(ActivateTokenRoutine());
	}

	public void DeactivateFavCountUpdate() {
		m_tryToGetFavCountToken = false;
	}

	/// <summary>
	/// Counts down by frame time and fetches every 90 seconds; a successful fetch also resets the
	/// countdown, so a fetch from elsewhere delays the next one.
	/// </summary>
	private IEnumerator ActivateTokenRoutine() {
		m_timeToUpdateFavCountTimer = UPDATE_INTERVAL;
		while (m_tryToGetFavCountToken) {
			m_timeToUpdateFavCountTimer -= Time.deltaTime;
			if (m_timeToUpdateFavCountTimer < 0f) {
				ParseGetFavCount();
				m_timeToUpdateFavCountTimer = UPDATE_INTERVAL;
				Debug.Log("Update fav count!!");
			}
			yield return null;
		}
	}

	/// <summary>
	/// Dresses with no server row report 0.
	/// </summary>
	public int GetFavCount(Dress dress) {
		int count = 0;
		if (m_favCountDictionary.ContainsKey(dress))
			count = m_favCountDictionary[dress];
		return count;
	}

	public void ParseGetFavCount() {
		if (m_parseGetFavCountProcess) return;

		GameSystem.RunStaticClassCoroutine(ParseGetFavCountRoutine());
	}

	public void ParseIncreaseFavCount(DressData dressData) {
		if (m_parseIncreaseFavCountProcess) return;

		GameSystem.RunStaticClassCoroutine(ParseIncreaseFavCountRoutine(dressData.m_id, (int)dressData.m_dressType));
	}

	/// <summary>
	/// The first successful fetch fills the dictionary with Add, which throws if two rows map to
	/// the same Dress; later fetches overwrite values by index.
	/// </summary>
	private IEnumerator ParseGetFavCountRoutine() {
		m_parseGetFavCountProcess = true;

		ParseQuery<ParseObject> query = ParseObject.GetQuery("InstagramFavDress");
		var task = query.FindAsync();
		// If no task comes back, the routine skips to the end and clears the busy flag there.
		if (task != null) {
			while (!task.IsCompleted)
				yield return null;

			if (task.IsFaulted || task.IsCanceled) {
				Debug.Log("[ParseGetFavCountRoutine] Fail task query for InstagramFavDress" + task.Exception?.InnerExceptions[0].Message);
				m_parseGetFavCountProcess = false;
				yield break;
			} else {
				List<ParseObject> parseObjectList = new List<ParseObject>(task.Result);
				if (task.Result != null) {
					if (!m_initFavCountTable) {
						for (int i = 0; i < parseObjectList.Count; i++) {
							int dressId = parseObjectList[i].Get<int>("dressId");
							DressData.DRESS_TYPE dressType = (DressData.DRESS_TYPE)parseObjectList[i].Get<int>("dressType");
							Dress dress = ManagerBase<AvatarManager>.Instance.GetDress(dressId, dressType);
							m_favCountDictionary.Add(dress, parseObjectList[i].Get<int>("ownedCount"));
						}

						m_initFavCountTable = true;
					} else {
						for (int i = 0; i < parseObjectList.Count; i++) {
							int dressId = parseObjectList[i].Get<int>("dressId");
							DressData.DRESS_TYPE dressType = (DressData.DRESS_TYPE)parseObjectList[i].Get<int>("dressType");
							Dress dress = ManagerBase<AvatarManager>.Instance.GetDress(dressId, dressType);
							m_favCountDictionary[dress] = parseObjectList[i].Get<int>("ownedCount");
						}
					}

					if (m_updateUI != null)
						m_updateUI();

					Debug.Log("[EVT_INSTA_DRESS] ParseGetFavCountRoutine successful");
					m_timeToUpdateFavCountTimer = UPDATE_INTERVAL;
				} else {
					Debug.Log("No result task query for InstagramFavDress");
					m_parseGetFavCountProcess = false;
					yield break;
				}
			}
		}

		m_parseGetFavCountProcess = false;
	}

	/// <summary>
	/// Looks up the single row for this dress, adds one to ownedCount and saves it, then fetches
	/// the whole table again so the UI shows the new count.
	/// </summary>
	private IEnumerator ParseIncreaseFavCountRoutine(int id, int dressType) {
		m_parseIncreaseFavCountProcess = true;

		ParseQuery<ParseObject> query = ParseObject.GetQuery("InstagramFavDress").WhereEqualTo("dressId", id).WhereEqualTo("dressType", dressType);
		var task = query.FirstOrDefaultAsync();
		if (task != null) {
			while (!task.IsCompleted)
				yield return null;

			if (task.IsFaulted || task.IsCanceled) {
				Debug.Log("[ParseIncreaseFavCountRoutine] Fail task query for InstagramFavDress" + task.Exception?.InnerExceptions[0].Message);
				m_parseIncreaseFavCountProcess = false;
				yield break;
			} else {
				if (task.Result != null) {
					int totalOwned = task.Result.Get<int>("ownedCount");
					totalOwned++;
					task.Result["ownedCount"] = totalOwned;
					var saveTask = task.Result.SaveAsync();
					while (!saveTask.IsCompleted)
						yield return null;

					if (saveTask.IsFaulted || saveTask.IsCanceled) {
						Debug.Log("[ParseIncreaseFavCountRoutine] Fail save task query for InstagramFavDress" + saveTask.Exception?.InnerExceptions[0].Message);
						m_parseIncreaseFavCountProcess = false;
						yield break;
					} else {
						Debug.Log("[EVT_INSTA_DRESS] ParseIncreaseFavCountRoutine");
						ParseGetFavCount();

					}
				} else {
					Debug.Log("No result task query for InstagramFavDress");
					m_parseIncreaseFavCountProcess = false;
					yield break;
				}
			}
		}

		m_parseIncreaseFavCountProcess = false;
	}

	/// <summary>
	/// Deducts points with a floor of zero, since a diamond purchase may cost more than the
	/// balance, grants the dress, logs the purchase type, bumps the server count and saves at once.
	/// </summary>
	public void BuyDress(DressData dressData, int camCost, bool withDiamond) {
		m_playerCamPoints -= camCost;

		if (m_playerCamPoints < 0)
			m_playerCamPoints = 0;

		ManagerBase<AvatarManager>.Instance.GetNewDress(dressData.m_id, dressData.m_dressType, true);

		if (withDiamond)
			ManagerBase<AnalyticsManager>.Instance.BoughtInstaDress(dressData.m_id, dressData.m_dressType);
		else
			ManagerBase<AnalyticsManager>.Instance.CompleteInstaDress(dressData.m_id, dressData.m_dressType);

		ParseIncreaseFavCount(dressData);

		SaveSystem.SaveGame(true);
	}

	/// <summary>
	/// Charges two diamonds per missing point: a cost of 100 with 70 points gives 60, and with 120
	/// points the negative result becomes 0.
	/// </summary>
	public int GetBuyNowDiamondCost(int camPointCost) {
		int diamondCost = camPointCost - m_playerCamPoints;
		diamondCost *= 2;

		if (diamondCost < 0)
			diamondCost = 0;

		return diamondCost;
	}

	/// <summary>
	/// Delay is 15 seconds for the first 50 collections of the day, then one more second each: 50
	/// collected gives 16, 60 gives 26, and 94 or more is held at 60.
	/// </summary>
	void InitTimer() {
		if (AllDressPurchased) return;
		if (m_camBirdInScreen) return;
		if (m_spawnTimer.CountDownStarted) return;

		float duration = 15f;
		if (m_collectedCount > 49) {
			duration += m_collectedCount + 1 - 50;
			duration = Mathf.Clamp(duration, 15, 60);
		}

		m_spawnTimer.SetOutTime(duration);
		m_spawnTimer.Start();
	}

	/// <summary>
	/// Uses the plain active check, not the grace-period one, so no bird spawns once the event has
	/// ended, even if the timer was still running.
	/// </summary>
	void OnTimerEnd() {
		if (!GameEventManager.Instance.CheckEventIsActive("INSTA_DRESS_2018")) return;
		if (AllDressPurchased) return;
		SpawnCamBird().Play();
		m_spawnCamBirdCount++;
	}

	/// <summary>
	/// Runs on each progress event; after unlocking it unsubscribes and spawns a bird at once,
	/// skipping the first countdown.
	/// </summary>
	void CheckProgress() {
		if (!m_unlockInstaDress && EventUnlock) {
			m_unlockInstaDress = true;
			ManagerBase<PlayerManager>.Instance.m_isProgress -= CheckProgress;
			SpawnCamBird().Play();
			m_spawnCamBirdCount++;
		}
	}

	/// <summary>
	/// The first collection marks the event started, loads favourite counts and starts the daily
	/// reset watcher; the on-screen flag is cleared before InitTimer so the next countdown can
	/// begin.
	/// </summary>
	void CollectCamPoints(int count) {
		if (!m_eventStarted) {
			EnterEventAnalytic();
			ParseGetFavCount();
			GameSystem.RunStaticClassCoroutine(UpdateResetCountTime());
		}

		m_camBirdInScreen = false;
		m_playerCamPoints += count;
		m_collectedCount++;
		InitTimer();

		SaveSystem.SaveGame();
	}

	/// <summary>
	/// Credited points and visual tokens differ: at level 2 with an ad, 20 points are credited but
	/// 2 + 10 = 12 tokens fly from the centre.
	/// </summary>
	public void RewardAdsWatched(bool watchAds) {
		Vector3 centerPoint = Vector3.zero;
		centerPoint.z = -360f;

		int amount = GetCamPointAmount(m_camBirdLvl);
		int camPoints = GetCamPointAmount(m_camBirdLvl, withAd: watchAds);

		CollectCamPoints(camPoints);

		if (watchAds) {
			GameSystem.RunStaticClassCoroutine(SpawnCamPointObjectRoutine(amount + 10, centerPoint));
		} else {
			GameSystem.RunStaticClassCoroutine(SpawnCamPointObjectRoutine(amount, centerPoint));
		}
	}

	/// <summary>
	/// Before the event starts, a tap shows the intro and credits points without tokens; the ad
	/// branch credits nothing and leaves m_camBirdInScreen set, so no new countdown starts until a
	/// collection clears it.
	/// </summary>
	public void OnClickCamBird(Vector3 pos) {
		int camPoints;
		if (!m_eventStarted) {
			camPoints = GetCamPointAmount(m_camBirdLvl);
			ManagerBase<StageManagerUI>.Instance.DisplayInstaDressIntroOverlay();
			CollectCamPoints(camPoints);
		} else if (m_spawnCamBirdCount < SPAWN_AD_INSTA)
		{
			camPoints = GetCamPointAmount(m_camBirdLvl);
			GameSystem.RunStaticClassCoroutine(SpawnCamPointObjectRoutine(camPoints, pos));
			CollectCamPoints(camPoints);
		}
		else {
			m_spawnCamBirdCount = 0;
			ManagerBase<StageManagerUI>.Instance.DisplayInstaDressAdsUI();
		}
	}

	/// <summary>
	/// Spawns one token every 0.075 seconds, so 12 tokens take about 0.9 seconds.
	/// </summary>
	IEnumerator SpawnCamPointObjectRoutine(int count, Vector3 pos) {
		for (int i = 0; i < count; i++) {
			SpawnCamPointObject(pos);

			yield return new WaitForSeconds(0.075f);
		}
	}

	/// <summary>
	/// Reuses the first pooled bird not on screen, else creates one under the container; the caller
	/// must call Play on the result.
	/// </summary>
	private CamBird SpawnCamBird() {
		CamBird cam = null;
		m_camBirdInScreen = true;
		for (int i = 0; i < m_camBirdList.Count; i++) {
			if (!m_camBirdList[i].m_isInScreen) {
				cam = m_camBirdList[i];
				break;
			}
		}

		if (cam == null) {
			GameObject camObj = GameObject.Instantiate(m_instaDressCamObjectPrefab, m_camBirdContainer.transform);
			camObj.transform.localPosition = Vector3.zero;

			cam = camObj.GetComponent<CamBird>();
			m_camBirdList.Add(cam);
		}

		return cam;
	}

	/// <summary>
	/// Pools by active state and sets only x and y, so each token keeps its container's depth.
	/// </summary>
	public CamPointObject SpawnCamPointObject(Vector3 pos) {
		CamPointObject camObj = null;
		for (int i = 0; i < m_camPointObjList.Count; i++) {
			if (!m_camPointObjList[i].gameObject.activeSelf) {
				camObj = m_camPointObjList[i];
				break;
			}
		}

		if (camObj == null) {
			GameObject camObjAsset = GameObject.Instantiate(m_camPointObjectPrefab, m_camPointContainer.transform);

			camObj = camObjAsset.GetComponent<CamPointObject>();
			m_camPointObjList.Add(camObj);
		}

		camObj.transform.SetPositionXY(pos.x, pos.y);
		camObj.Play();

		return camObj;
	}

	#region Daily Reset
	/// <summary>
	/// Waits for server time, then checks each frame until local time reaches the reset time;
	/// SetNextResetCollectTime then starts a fresh watcher, so the reset repeats each day.
	/// </summary>
	IEnumerator UpdateResetCountTime() {
		while (true) {
			if (!TimeManager.Instance.IsServerTimeSync) {
				yield return null;
				continue;
			}

			DateTime tzDate = TimeManager.Instance.GetLocalTimeZone();
			int result = DateTime.Compare(tzDate, m_resetCollectCountTime);
			if (result >= 0) {
				SetNextResetCollectTime();
				break;
			}

			yield return null;
		}
	}

	public void SetNextResetCollectTime() {
		GameSystem.RunStaticClassCoroutine(SetNextResetCollectTimeRoutine());
	}

	/// <summary>
	/// Sets the reset to the start of the next day, so at 14:30 it becomes 00:00 of the following
	/// day; it zeroes the daily count and saves only after the sync wait ends.
	/// </summary>
	IEnumerator SetNextResetCollectTimeRoutine() {
		while (true) {
			if (!TimeManager.Instance.IsServerTimeSync) {
				yield return null;
				continue;
			}

			DateTime tzDate = TimeManager.Instance.GetLocalTimeZone();
			m_resetCollectCountTime = new DateTime(tzDate.Year, tzDate.Month, tzDate.Day).AddDays(1);
			Debug.Log("next reset: " + m_resetCollectCountTime);
			m_collectedCount = 0;
			GameSystem.RunStaticClassCoroutine(UpdateResetCountTime());
			break;
		}
		SaveSystem.SaveGame();
	}

	#endregion

	#region Save Data
	/// <summary>
	/// ObscuredInt fields convert to plain ints here, so the JSON holds readable values.
	/// </summary>
	public override string GetSave() {
		EventLoadSaveData eventSaveData = new EventLoadSaveData() {
			m_eventCode = m_eventCode,
			m_playerCamPoints = m_playerCamPoints,
			m_eventStarted = m_eventStarted,
			m_collectCount = m_collectedCount,
			m_camBirdLvl = m_camBirdLvl,
			m_resetCollectCountTime = m_resetCollectCountTime,
			m_shownLastChance = m_shownLastChance
		};

		return JsonConvert.SerializeObject(eventSaveData);
	}

	/// <summary>
	/// A save from a different event code is discarded and the event starts fresh through NewStart.
	/// </summary>
	public override void Load(string loadData) {
		EventLoadSaveData eventLoadSaveData = JsonConvert.DeserializeObject<EventLoadSaveData>(loadData);
		if (eventLoadSaveData.m_eventCode != m_eventCode) {
			NewStart();
			return;
		}

		m_eventCode = eventLoadSaveData.m_eventCode;
		m_playerCamPoints = eventLoadSaveData.m_playerCamPoints;
		m_eventStarted = eventLoadSaveData.m_eventStarted;
		m_collectedCount = eventLoadSaveData.m_collectCount;
		m_camBirdLvl = eventLoadSaveData.m_camBirdLvl;
		m_resetCollectCountTime = eventLoadSaveData.m_resetCollectCountTime;
		m_shownLastChance = eventLoadSaveData.m_shownLastChance;
	}
	#endregion
}
