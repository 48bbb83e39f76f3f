/*
 * Runs the game's shop. It builds a fixed catalogue of shop items once. Real-money purchases go to
 * IAPAgent, while in-game purchases are paid for and granted on the spot. Every grant goes through
 * GiveItem, which queues a confirmation popup that DisplayPromptRoutine shows one at a time. Items
 * are found by identifier in a dictionary filled at load, and store product data is attached to
 * them when the product request returns. Timed offers are started by player progress or by
 * callers, kept in a dictionary keyed by offer key, and saved and restored as JSON through the
 * save system.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

/// <summary>
/// Implements ISaveGameDataHandler through LoadDefaultData, GetSaveGameData and LoadSaveGameData at
/// the end of the class; InitManager registers this instance with SaveSystem under SHOP_SAVE_KEY.
/// </summary>
public class ShopManager : ManagerBase<ShopManager>, ISaveGameDataHandler
{
    /// <summary>
    /// Key under which InitManager registers this manager with SaveSystem.
    /// </summary>
    private const string SHOP_SAVE_KEY = "SHOP_KEY";
    /// <summary>
    /// Offer keys for the timed offers. They index m_limitedTimeIAPDataList and
    /// m_limitedTimeIAPDict and are written into save data as m_itemKey, so renaming one would make
    /// LoadSaveGameData get null data and a warning for offers saved under the old key.
    /// </summary>
    private const string STARTER_PACK1_2019 = "STARTER_PACK1_2019";
    private const string STARDUST_STORM_2019 = "STARDUST_STORM_2019";
    private const string GUILD_PACK1_2019 = "GUILD_PACK1_2019";
    private const string ANCIENT_FEY_PROMO = "ANCIENT_FEY_PROMO";
    private const string DIAMOND_ANGEL_PROMO = "DIAMOND_ANGEL_PROMO";
    /// <summary>
    /// Durations passed to TimerCooldown.SetOutTime when an offer starts. The three pack offers
    /// share one value, and the two promo offers use 36 times that value (259200 = 36 x 7200).
    /// </summary>
    private const int STARTER_PACK1_DURATION = 7200;
    private const int STARDUST_STORM_DURATION = 7200;
    private const int GUILD_PACK1_DURATION = 7200;
    private const int ANCIENT_FEY_PROMO_DURATION = 259200;
    private const int DIAMOND_ANGEL_PROMO_DURATION = 259200;
    /// <summary>
    /// Full item identifiers that InitLimitedTimeIAP passes to FindItem to link each offer to its
    /// catalogue entry. Each must equal an identifier added in LoadShopData, or the offer's
    /// m_shopItem ends up null.
    /// </summary>
    private const string STARTER_PACK1_SHORT_ID = "com.evmevan.lightaway.starterpackbundle1";
    private const string STARDUST_STORM_SHORT_ID = "com.evmevan.lightaway.starduststorm";
    private const string GUILD_PACK1_SHORT_ID = "com.evmevan.lightaway.guildpackbundle1";
    private const string ANCIENT_FEY_PROMO_SHORT_ID = "com.evmevan.lightaway.ancientfeypromo";
    private const string DIAMOND_ANGEL_PROMO_SHORT_ID = "com.evmevan.lightaway.dailygempromo";

    /// <summary>
    /// Master catalogue in insertion order. LoadShopData fills it once and derives every typed
    /// list, itemsDictionary and m_bundleShopItems from it, so an item must be added here to be
    /// findable or purchasable.
    /// </summary>
    public List<ShopItem> m_items = new List<ShopItem>();
    /// <summary>
    /// Inspector-assigned sprite data read by fixed index in LoadShopData: premium entries 0 to 4,
    /// chest entries 0 to 4 and gem icon entries 0 to 5. These arrays must hold at least 5, 5 and 6
    /// entries before LoadShopData runs.
    /// </summary>
    public tk2dSpriteData[] m_premiumItemSpriteDatas;
    public tk2dSpriteData[] m_chestSpriteDatas;
    public tk2dSpriteData[] m_gemIconSprite;
    public tk2dSpriteData m_dailyGemIconSprite;
    /// <summary>
    /// Typed views over m_items, filled by itemType in LoadShopData's final loop. m_gemItems keeps
    /// catalogue order, which rises by gem quantity, and GetGemOffer depends on that order.
    /// </summary>
    public List<GemShopItem> m_gemItems = new List<GemShopItem>();
    public List<ChestShopItem> m_chestItems = new List<ChestShopItem>();
    public List<PremiumShopItem> m_premiumItems = new List<PremiumShopItem>();
    public List<PremiumShopItem> m_premiumPromoItems = new List<PremiumShopItem>();
    public List<DressShopItem> m_dressShopItems = new List<DressShopItem>();
    public ChestDailyShopItem m_chestDailyShopItem;
    public GemDailyShopItem m_gemDailyShopItem;
    /// <summary>
    /// Bundles keyed by identifier for GetBundleItem. A repeated identifier would already throw in
    /// itemsDictionary.Add, which runs first for the same item.
    /// </summary>
    public Dictionary<string, BundleShopItem> m_bundleShopItems = new Dictionary<string, BundleShopItem>();
    /// <summary>
    /// Static definitions of the timed offers, filled by InitLimitedTimeIAP. Each entry pairs an
    /// offer key with a time type, a duration and the linked shop item; started offers live in
    /// m_limitedTimeIAPDict instead.
    /// </summary>
    [Header("Limited time IAP (User duration)")]
    public List<LimitedTimeIAPData> m_limitedTimeIAPDataList = new List<LimitedTimeIAPData>();
    /// <summary>
    /// Offers that have been started, keyed by offer key. An offer stays here from its start
    /// onward, including after its timer ends, and only entries in this dictionary are written to
    /// the save.
    /// </summary>
    public Dictionary<string, LimitedTimeIAP> m_limitedTimeIAPDict = new Dictionary<string, LimitedTimeIAP>();
    
    /// <summary>
    /// Store-owned items found when products load that still pass CheckItemValidForPurchase.
    /// RequestIAPProductCompletedCallback clears and refills it on each successful product
    /// response, and CheckUnfulfilledIAP reads it later.
    /// </summary>
    public List<ShopItem> m_unfulfilledItems = new List<ShopItem>();

    /// <summary>
    /// Raised after each grant from a direct purchase, a store purchase, a restore or an
    /// unfulfilled-item pass. OnPurchasesRestored is raised at the end of a restore and by the
    /// unfulfilled-item check even when nothing was pending.
    /// </summary>
    public event System.Action<ShopItem> OnShopItemPurchased;
    public event System.Action OnPurchasesRestored;
    public event System.Action<List<ShopItem>> OnUnfulfilledItemsDetected;

    public SubscriptionShopItem VipPackShopItem { get; private set; }
    public ShopItem VipPackOriginalValueItem { get; private set; }
    /// <summary>
    /// Identifier-to-item lookup used by FindItem and the store callbacks. Store product ids are
    /// matched against these keys, so an item's identifier must equal its store product id for
    /// SetIAPProduct and purchase grants to find it.
    /// </summary>
    private Dictionary<string, ShopItem> itemsDictionary = new Dictionary<string, ShopItem>();
    /// <summary>
    /// Items granted but not yet shown, first in, first out. GiveItem appends, and
    /// DisplayPromptRoutine shows entry 0 and removes it after its popup closes.
    /// </summary>
    private List<ShopItem> m_displayBoughtPromptQueue = new List<ShopItem>();
 
    /// <summary>
    /// Caller's callback for the single store purchase in flight. RequestItemPurchase stores it and
    /// PurchaseCompletedCallback invokes and clears it, so a second request before the first
    /// completes replaces the first callback.
    /// </summary>
    private System.Action<string[]> ItemPurchaseCompletedCallback;
    private System.Action ItemRestoreCompletedCallback;

    //IAP STUFF
    private bool isItemsLoaded;
    /// <summary>
    /// Set when IAPAgent init reports OK or INIT_DONE_PREV. While it is true, InitIAPAgent skips
    /// init and ReattemptToLoadIAPProduct exits at once.
    /// </summary>
    private bool isAgentInit;
    public bool IAPProductRequested { get { return isProductRequested; } }
    /// <summary>
    /// Set only when a product request succeeds. Once it is true, LoadIAPProducts refuses another
    /// request; ReattemptToLoadIAPProduct waits on it.
    /// </summary>
    private bool isProductRequested;
    /// <summary>
    /// Raised after store products have been attached to their items, so listeners can read store
    /// prices from that point.
    /// </summary>
    public event System.Action m_loadedIAPProduct;

    //ancient fey promo
    [System.Obsolete("Ancient fey promo uses the LimitedIAP class")]
    public TimerCooldown m_ancientFeyPromoTimer;
    /// <summary>
    /// This flag is saved and loaded with the shop data. It widens the unlock condition of both
    /// ancient fey premium items and gates StopAncientFeyPromo and the older-save migration in
    /// LoadSaveGameData.
    /// </summary>
    [System.Obsolete("Ancient fey promo uses the LimitedIAP class")]
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool m_shownAncientFeyPromo;
    /// <summary>
    /// Set by LoadSaveGameData only for a save below version 25 that had the promo shown;
    /// StartManager then marks the migrated offer bought if the ability is already owned.
    /// </summary>
    private bool m_checkAncientFeyPromoV24;

    //daily gem
    public string GetDailyGemOriValue
    {
        // Returns the formatted store price of the entry whose itemType is DummyDailyGem, found by
        // a linear scan of m_items. That entry exists to receive store product data; GiveItem has
        // no case for its type, so it is never granted. When no such entry exists the result is
        // string.Empty.
        get
        {
            for (int i = 0; i < m_items.Count; i++)
            {
                if (m_items[i].itemType == ShopItem.ItemType.DummyDailyGem)
                {
                    return m_items[i].FormattedPrice;
                }
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Order matters here. LoadShopData must run before InitLimitedTimeIAP, because each offer
    /// definition links its item through FindItem, which reads itemsDictionary built at the end of
    /// LoadShopData. The obsolete promo timer is created first because GetSaveGameData reads its
    /// end date.
    /// </summary>
    protected override void InitManager()
    {
        // Still created and its end date still saved, so LoadSaveGameData can carry an older
        // save's promo end date into the timed-offer system.
        m_ancientFeyPromoTimer = new TimerCooldown(true, true);
        LoadShopData();
        InitLimitedTimeIAP();
        // Registers this instance with SaveSystem under SHOP_SAVE_KEY.
        SaveSystem.RegisterSaveKey(SHOP_SAVE_KEY, ManagerBase<ShopManager>.Instance);
    }

    /// <summary>
    /// Hooks CheckStage to player progress so timed offers can start as the player advances. It
    /// also finishes the older-save migration for the ancient fey promo.
    /// </summary>
    protected override void StartManager()
    {
        OnPurchasesRestored += PurchaseRestored;
        // CheckStage runs on every progress notification; its "already started" checks keep each
        // offer from starting twice.
        ManagerBase<PlayerManager>.Instance.m_isProgress += CheckStage;

        // True only after LoadSaveGameData migrated an older save. In that case
        // m_limitedTimeIAPDict holds an ANCIENT_FEY_PROMO entry, either from the save or from the
        // migration, so the lookup below finds it.
        if (m_checkAncientFeyPromoV24)
        {
            Debug.Log("CHECK ANCIENT FEY PROMO!!!!!!!");
            if (ManagerBase<AbilityManager>.Instance.OwnsAncientFey)
            {
                LimitedTimeIAP af = GetLimitedTimeIAP(ANCIENT_FEY_PROMO);
                // Marks the offer bought when the ability is already owned, so the migrated promo
                // is saved as bought from now on.
                af.m_bought = ManagerBase<AbilityManager>.Instance.OwnsAncientFey;
            }
        }
    }

    #region LimitedTimeIAP
    /// <summary>
    /// Fills the five offer definitions: three use UserTime and two RealTime. The time type decides
    /// which TimerCooldown is built and whether a remaining duration or an end date is saved. Needs
    /// itemsDictionary filled, since each definition's m_shopItem comes from FindItem.
    /// </summary>
    private void InitLimitedTimeIAP()
    {
        m_limitedTimeIAPDataList.Add(new LimitedTimeIAPData() 
        {   m_itemKey = STARTER_PACK1_2019, 
            m_timeType = LimitedTimeIAPData.TIME_TYPE.UserTime, 
            m_duration = STARTER_PACK1_DURATION,
            m_shopItem = FindItem(STARTER_PACK1_SHORT_ID) });
        m_limitedTimeIAPDataList.Add(new LimitedTimeIAPData() 
        {   m_itemKey = STARDUST_STORM_2019, 
            m_timeType = LimitedTimeIAPData.TIME_TYPE.UserTime,
            m_duration = STARDUST_STORM_DURATION,
            m_shopItem = FindItem(STARDUST_STORM_SHORT_ID) });
        m_limitedTimeIAPDataList.Add(new LimitedTimeIAPData()
        {
            m_itemKey = GUILD_PACK1_2019,
            m_timeType = LimitedTimeIAPData.TIME_TYPE.UserTime,
            m_duration = GUILD_PACK1_DURATION,
            m_shopItem = FindItem(GUILD_PACK1_SHORT_ID)
        });
        m_limitedTimeIAPDataList.Add(new LimitedTimeIAPData()
        {
            m_itemKey = ANCIENT_FEY_PROMO,
            m_timeType = LimitedTimeIAPData.TIME_TYPE.RealTime,
            m_duration = ANCIENT_FEY_PROMO_DURATION,
            m_shopItem = FindItem(ANCIENT_FEY_PROMO_SHORT_ID)
        });
        m_limitedTimeIAPDataList.Add(new LimitedTimeIAPData()
        {
            m_itemKey = DIAMOND_ANGEL_PROMO,
            m_timeType = LimitedTimeIAPData.TIME_TYPE.RealTime,
            m_duration = DIAMOND_ANGEL_PROMO_DURATION,
            m_shopItem = FindItem(DIAMOND_ANGEL_PROMO_SHORT_ID)
        });
    }

    /// <summary>
    /// Starts an offer at most once; when itemKey is already in m_limitedTimeIAPDict, nothing
    /// happens and callback is not invoked. Otherwise it builds a timer from the definition, runs
    /// it for the full duration and records the offer as not bought. It then runs callback and
    /// saves, so the save includes the new offer and anything callback changed.
    /// </summary>
    public void StartLimitedTimeIAP(string itemKey, Callback callback)
    {
        if (!m_limitedTimeIAPDict.ContainsKey(itemKey))
        {
            // Unknown keys give null after a logged warning, and the next lines read
            // data.m_timeType, so itemKey must be one of the defined offer keys.
            LimitedTimeIAPData data = GetLimitedTimeIAPData(itemKey);
            LimitedTimeIAP limitTimeIAP = new LimitedTimeIAP();
            limitTimeIAP.m_data = data;
            // Here the two time types differ only in TimerCooldown's second constructor argument.
            // GetSaveGameData and LoadSaveGameData treat them differently, saving a remaining
            // duration for UserTime and an end date for RealTime.
            if (data.m_timeType == LimitedTimeIAPData.TIME_TYPE.UserTime)
            {
                limitTimeIAP.m_timerDuration = new TimerCooldown(false, false);
            }
            else if (data.m_timeType == LimitedTimeIAPData.TIME_TYPE.RealTime)
            {
                limitTimeIAP.m_timerDuration = new TimerCooldown(false, true);
            }
            // Sets the full duration from the definition, for example 7200 for the starter pack
            // offer, and starts counting at once.
            limitTimeIAP.m_timerDuration.SetOutTime(data.m_duration);
            limitTimeIAP.m_timerDuration.Start();

            limitTimeIAP.m_bought = false;
            m_limitedTimeIAPDict.Add(itemKey, limitTimeIAP);

            Debug.Log("[SHOP_MANAGER] Successfully started limited IAP " + itemKey);
            callback?.Invoke();
            // Runs after callback, so whatever callback changed is included in this save.
            SaveSystem.SaveGame(false);
        }
    }

    /// <summary>
    /// True once an offer was started, whether its timer is still counting or has ended;
    /// IsThisLimitedIAPRunning tells whether it is still live.
    /// </summary>
    public bool IsThisLimitedIAPStarted(string itemKey)
    {
        return m_limitedTimeIAPDict.ContainsKey(itemKey);
    }

    /// <summary>
    /// Running means started and the timer has not ended. For the ancient fey promo this drives
    /// m_discountEnabledDelegate on both ancient fey items: false before the promo starts, true
    /// during its window, and false again after it ends.
    /// </summary>
    public bool IsThisLimitedIAPRunning(string itemKey)
    {
        if (IsThisLimitedIAPStarted(itemKey))
        {
            if (m_limitedTimeIAPDict[itemKey].IsTimeEnds)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns null for an offer that has not started, so callers must check before reading
    /// m_bought or the timer.
    /// </summary>
    public LimitedTimeIAP GetLimitedTimeIAP(string itemKey)
    {
        if (m_limitedTimeIAPDict.ContainsKey(itemKey))
        {
            return m_limitedTimeIAPDict[itemKey];
        }
        return null;
    }

    /// <summary>
    /// Finds a started offer by reference equality with its definition's m_shopItem. The ancient
    /// fey promo definition links the promo catalogue entry, so passing the regular ancient fey
    /// item returns null.
    /// </summary>
    public LimitedTimeIAP GetLimitedTimeIAP(ShopItem shopItem)
    {
        foreach (KeyValuePair<string, LimitedTimeIAP> limIAP in m_limitedTimeIAPDict)
        {
            if (limIAP.Value.m_data.m_shopItem == shopItem)
            {
                return limIAP.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Linear search of the definitions; unknown keys log a warning and return null, which
    /// StartLimitedTimeIAP and LoadSaveGameData then use as the offer's data.
    /// </summary>
    private LimitedTimeIAPData GetLimitedTimeIAPData(string itemKey)
    {
        for (int i = 0; i < m_limitedTimeIAPDataList.Count; i++)
        {
            if (m_limitedTimeIAPDataList[i].m_itemKey == itemKey)
            {
                return m_limitedTimeIAPDataList[i];
            }
        }
        Debug.LogWarning("Couldn't find the requested itemkey in the limited time IAP data!");
        return null;
    }

    /// <summary>
    /// Starts progress-gated offers for players at prestige level 0: the ancient fey promo from
    /// level 7, the starter pack from level 20 and the stardust storm offer from level 46. The
    /// checks are independent, so a jump from level 6 to level 21 in one progress step starts the
    /// first two in the same call.
    /// </summary>
    private void CheckStage()
    {
        // Level is derived from total progress through CalculationSystem; every threshold below
        // compares against this level, not raw progress.
        int currentLevel = CalculationSystem.GetLevelFromProgress(ManagerBase<PlayerManager>.Instance.m_progress);
        if (!IsThisLimitedIAPStarted(ANCIENT_FEY_PROMO) && ManagerBase<PlayerManager>.Instance.m_prestigeLevel < 1 && currentLevel >= 7)
        {
            // The callback runs only when the offer is newly started, so the flight animation
            // plays once per save.
            StartLimitedTimeIAP(ANCIENT_FEY_PROMO, () =>
            {
                StartAncientFeyPromo();
            });
        }
        if (!IsThisLimitedIAPStarted(STARTER_PACK1_2019) && ManagerBase<PlayerManager>.Instance.m_prestigeLevel < 1 && currentLevel >= 20)
        {
            StartLimitedTimeIAP(STARTER_PACK1_2019, () =>
            {
                ManagerBase<StageManagerUI>.Instance.DisplayStarterPack1Button(true, true);
            });
        }
        if (!IsThisLimitedIAPStarted(STARDUST_STORM_2019) && ManagerBase<PlayerManager>.Instance.m_prestigeLevel < 1 && currentLevel >= 46)
        {
            StartLimitedTimeIAP(STARDUST_STORM_2019, () =>
            {
                ManagerBase<StageManagerUI>.Instance.DisplayStardustStormButton(true, true);
            });
        }
    }

    /// <summary>
    /// Starts the guild pack offer on the first call and shows its button and popup. Returns true
    /// only for that first start and false afterward, so callers can tell whether anything was
    /// shown.
    /// </summary>
    public bool StartGuildPack1()
    {
        if (!IsThisLimitedIAPStarted(GUILD_PACK1_2019))
        {
            StartLimitedTimeIAP(GUILD_PACK1_2019, () =>
            {
                ManagerBase<StageManagerUI>.Instance.DisplayGuildPack1Button(true, true);
                ManagerBase<StageManagerUI>.Instance.DisplayGuildPack1PopUp(StageManagerUI.POP_STYLE.Stack);
            });
            return true;
        }
        return false;
    }

    /// <summary>
    /// By the time this runs, CheckStage has already started the offer; this only skips the flight
    /// and the button when the ability is already owned.
    /// </summary>
    private void StartAncientFeyPromo()
    {
        if (ManagerBase<AbilityManager>.Instance.OwnsAncientFey)
        {
            return;
        }
        SpawnAncientFeyPromo();
    }

    /// <summary>
    /// Spawns the promo object from Resources and flies it along a four-point curved path to where
    /// the offer button will appear, then shows the button and destroys the object. Every waypoint
    /// copies the spawn z of -350, so the motion stays in one depth plane.
    /// </summary>
    private void SpawnAncientFeyPromo()
    {
        // Resources.Load returns null when no asset is at this path, and Instantiate would then
        // throw, so the prefab must sit under a Resources folder at this path.
        GameObject afp = (GameObject)Resources.Load("Objects/AncientFeyPromo");
        GameObject ancientFeyPromo = Instantiate(afp);

        ancientFeyPromo.transform.position = new Vector3(0f, 0f, -350f);

        Vector3[] wayPointsDOPath = new Vector3[4];

        float dotweenDuration = 5f;

        Vector3 waypoint1 = Vector3.zero;
        waypoint1.x = 5f;
        waypoint1.y = 4f;
        waypoint1.z = ancientFeyPromo.transform.position.z;
        Vector3 waypoint2 = Vector3.zero;
        waypoint2.x = 2.5f;
        waypoint2.y = 2.8f;
        waypoint2.z = ancientFeyPromo.transform.position.z;
        Vector3 waypoint3 = Vector3.zero;
        waypoint3.x = 0f;
        waypoint3.y = 4.5f;
        waypoint3.z = ancientFeyPromo.transform.position.z;
        GameObject btnOfferButton = ManagerBase<StageManagerUI>.Instance.m_ancientFeyOfferButtonUI.gameObject;
        // The final waypoint is the slot where the left panel will place the offer button next, so
        // the object lands where DisplayAncientFeyOfferButton then shows the button.
        Vector3 waypoint4 = ManagerBase<StageManagerUI>.Instance.m_leftPanel.GetNextEmergePosition(btnOfferButton);
        waypoint4.z = ancientFeyPromo.transform.position.z;

        wayPointsDOPath[0] = waypoint1;
        wayPointsDOPath[1] = waypoint2;
        wayPointsDOPath[2] = waypoint3;
        wayPointsDOPath[3] = waypoint4;

        // DOPath begins from the object's current position; without this move the path would start
        // at the spawn point (0, 0, -350) instead of (5, 4).
        ancientFeyPromo.transform.position = waypoint1;
        // Catmull-Rom path through all four points over 5 seconds, with path resolution 10 and an
        // OutSine ease. The completion callback plays a sound, shows the offer button and destroys
        // the spawned object, so the object lives only for the flight.
        ancientFeyPromo.transform.DOPath(wayPointsDOPath, dotweenDuration, PathType.CatmullRom, PathMode.Full3D, 10)
            .SetEase<TweenerCore<Vector3, Path, PathOptions>>(Ease.OutSine)
            .OnComplete(delegate() {
                ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.FAIRY_PICKUP, 0);
                ManagerBase<StageManagerUI>.Instance.DisplayAncientFeyOfferButton(true, true);
                Destroy(ancientFeyPromo);
            });
    }
    #endregion

    /// <summary>
    /// Builds the whole catalogue once; later calls return at once because isItemsLoaded is set at
    /// the end. While building, it reads the inspector sprite arrays, AvatarManager and Language,
    /// so those must be ready first. Every identifier must be unique, since the final loop adds
    /// each one to itemsDictionary with Dictionary.Add. It finishes by starting IAPAgent init,
    /// whose callback requests products and links them to items by identifier.
    /// </summary>
    public void LoadShopData()
    {
        // Guards against a rebuild, which would add duplicates to m_items and throw in
        // itemsDictionary.Add.
        if (isItemsLoaded)
        {
            return;
        }

        //IAP Dummy OriValue
        //   1
        m_items.Add(new ShopItem()
        {
            identifier = "com.evmevan.lightaway.dailygemorivalue",
            shortKey = "",
            isConsumable = true,
            isIAP = true,
            spriteName = "",
            analyticsItemType = "",
            analyticsItemId = "",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.DummyDailyGem,
            quantity = 0,
            itemData = new ShopItem.ItemData()
            {
                itemType = ShopItem.ItemType.DummyDailyGem,
                quantity = 0
            }
        });

        //2
        m_items.Add(new PremiumShopItem()
        {
            identifier = "com.evmevan.lightaway.ancientfeypromo",
            shortKey = "ancientfey",
            isConsumable = false,
            isIAP = true,
            spriteName = m_premiumItemSpriteDatas[0].SpriteName,
            spriteCollectionData = m_premiumItemSpriteDatas[0].m_collection,
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.PremiumItem,
            quantity = 1,
            m_premiumType = PremiumShopItem.PREMIUM_TYPE.AncientFey,
            m_purchaseEnableDelegate = delegate { return !ManagerBase<AbilityManager>.Instance.OwnsAncientFey; },
            m_isPromoItem = true,
            m_unlockEnableDelegate = delegate { return ManagerBase<PlayerManager>.Instance.m_prestigeLevel > 0 || m_shownAncientFeyPromo || ManagerBase<PlayerManager>.Instance.m_progress >= 60; },
            m_discountEnabledDelegate = delegate { return IsThisLimitedIAPRunning(ANCIENT_FEY_PROMO); },
            itemData = new ShopItem.ItemData()
            {
                itemType = ShopItem.ItemType.PremiumItem,
                quantity = 1
            },
            analyticsItemType = "Premium",
            analyticsItemId = "AncientFeyPromo"
        });

        //3
        m_items.Add(new PremiumShopItem()
        {
            identifier = "com.evmevan.lightaway.ancientfey",
            shortKey = "ancientfey",
            isConsumable = false,
            isIAP = true,
            spriteName = m_premiumItemSpriteDatas[0].SpriteName,
            spriteCollectionData = m_premiumItemSpriteDatas[0].m_collection,
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.PremiumItem,
            quantity = 1,
            m_premiumType = PremiumShopItem.PREMIUM_TYPE.AncientFey,
            m_purchaseEnableDelegate = delegate { return !ManagerBase<AbilityManager>.Instance.OwnsAncientFey; },
            m_unlockEnableDelegate = delegate { return ManagerBase<PlayerManager>.Instance.m_prestigeLevel > 0 || m_shownAncientFeyPromo || ManagerBase<PlayerManager>.Instance.m_progress >= 60; },
            itemData = new ShopItem.ItemData()
            {
                itemType = ShopItem.ItemType.PremiumItem,
                quantity = 1
            },
            m_discountEnabledDelegate = delegate { return IsThisLimitedIAPRunning(ANCIENT_FEY_PROMO); },
            analyticsItemType = "Premium",
            analyticsItemId = "AncientFey"
        });

        //4
        m_items.Add(new PremiumShopItem()
        {
            identifier = "com.evmevan.lightaway.keepersofthelight",
            shortKey = "keepersofthelight",
            isConsumable = false,
            isIAP = true,
            spriteName = m_premiumItemSpriteDatas[1].SpriteName,
            spriteCollectionData = m_premiumItemSpriteDatas[1].m_collection,
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.PremiumItem,
            quantity = 1,
            m_premiumType = PremiumShopItem.PREMIUM_TYPE.KeepersOfTheLight,
            m_purchaseEnableDelegate = delegate { return !ManagerBase<CreatureManager>.Instance.PurchasedKeepersOfTheLight; },
            m_unlockEnableDelegate = delegate { return true; },
            itemData = new ShopItem.ItemData()
            {
                itemType = ShopItem.ItemType.PremiumItem,
                quantity = 1
            },
            analyticsItemType = "Premium",
            analyticsItemId = "KeepersOfTheLight"
        });

        //5
        m_items.Add(new PremiumShopItem()
        {
            identifier = "com.evmevan.lightaway.lumicrownlantern",
            shortKey = "lumicrownlantern",
            isConsumable = false,
            isIAP = true,
            spriteName = m_premiumItemSpriteDatas[2].SpriteName,
            spriteCollectionData = m_premiumItemSpriteDatas[2].m_collection,
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.PremiumItem,
            quantity = 1,
            m_premiumType = PremiumShopItem.PREMIUM_TYPE.LumiCrownLantern,
            m_purchaseEnableDelegate = delegate { return !ManagerBase<CreatureManager>.Instance.PurchasedLumiCrownLantern; },
            m_unlockEnableDelegate = delegate { return true; },
            itemData = new ShopItem.ItemData()
            {
                itemType = ShopItem.ItemType.PremiumItem,
                quantity = 1
            },
            analyticsItemType = "Premium",
            analyticsItemId = "LumiCrownLantern"
        });

        //6
        m_items.Add(new PremiumShopItem()
        {
            identifier = "com.evmevan.lightaway.divinetiara",
            shortKey = "divinetiara",
            isConsumable = false,
            isIAP = true,
            spriteName = m_premiumItemSpriteDatas[3].SpriteName,
            spriteCollectionData = m_premiumItemSpriteDatas[3].m_collection,
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.PremiumItem,
            quantity = 1,
            m_premiumType = PremiumShopItem.PREMIUM_TYPE.DivineTiara,
            m_purchaseEnableDelegate = delegate { return !ManagerBase<PrestigeManager>.Instance.unlockedExtraPrestige; },
            m_unlockEnableDelegate = delegate { return true; },
            itemData = new ShopItem.ItemData()
            {
                itemType = ShopItem.ItemType.PremiumItem,
                quantity = 1
            },
            analyticsItemType = "Premium",
            analyticsItemId = "DivineTiara"
        });

        //7
        m_items.Add(new PremiumShopItem()
        {
            identifier = "com.evmevan.lightaway.spiritofthestaff",
            shortKey = "spiritofthestaff",
            isConsumable = false,
            isIAP = true,
            spriteName = m_premiumItemSpriteDatas[4].SpriteName,
            spriteCollectionData = m_premiumItemSpriteDatas[4].m_collection,
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.PremiumItem,
            quantity = 1,
            m_premiumType = PremiumShopItem.PREMIUM_TYPE.SpiritOfTheStaff,
            m_purchaseEnableDelegate = delegate { return !ManagerBase<StaffManager>.Instance.m_premiumOrbSlotPurchased; },
            m_unlockEnableDelegate = delegate { return true; },
            itemData = new ShopItem.ItemData()
            {
                itemType = ShopItem.ItemType.PremiumItem,
                quantity = 1
            },
            analyticsItemType = "Premium",
            analyticsItemId = "SpiritOfTheStaff"
        });

        //Bundle

        BundleShopItem bundle1 = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.starterpackbundle1",
            shortKey = "starterpackbundle1",
            isConsumable = true,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.StarterPackBundle1,
            analyticsItemType = "Bundle",
            analyticsItemId = "StarterPackBundle1",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        // Setup calls after construction add the bundle's contents; GiveItem later grants a bundle
        // by walking bundledItemTypes, each entry with its own quantity. This consumable bundle
        // can be bought repeatedly and is the item linked to the starter pack timed offer.
        bundle1.SetForChestShopItem(ChestDiscoverUI.CHEST_TYPE.Epic, 10, 20);
        m_items.Add(bundle1);

        // Uses its own ItemType, which GiveItem handles by activating the ability without a
        // prompt; this is the item linked to the stardust storm timed offer.
        m_items.Add(new ShopItem()
        {
            identifier = "com.evmevan.lightaway.starduststorm",
            shortKey = "starduststorm",
            isConsumable = true,
            isIAP = true,
            analyticsItemType = "StardustStorm",
            analyticsItemId = "StardustStorm",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.StardustStorm,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.StardustStorm, quantity = 1 }
        });

        BundleShopItem bundle2 = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.guildpackbundle1",
            shortKey = "guildpackbundle1",
            isConsumable = true,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.GuildPackBundle1,
            analyticsItemType = "Bundle",
            analyticsItemId = "GuildPackBundle1",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        // Material pack and light seed contents, with the arguments passed straight to
        // BundleShopItem's setup methods; this is the item linked to the guild pack offer.
        bundle2.SetForMaterialPack(75, 8, 2);
        bundle2.SetForLightSeedItem(20000);
        m_items.Add(bundle2);

        // The pack's contents come from UpdateSpecialDailyPack, which clears and refills them from
        // the guild manager's list; GiveItem and DisplayPrompt both read whatever the pack holds
        // at that moment.
        MaterialPackShopItem mat1 = new MaterialPackShopItem()
        {
            identifier = "com.evmevan.lightaway.specialdailypack",
            shortKey = "specialdailypack",
            isConsumable = true,
            isIAP = true,
            analyticsItemType = "Bundle",
            analyticsItemId = "SpecialDailyPack",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.MaterialChest,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.MaterialChest, quantity = 1 }
        };
        m_items.Add(mat1);

        // Daily chest: not IAP and with currency None, so RequestItemPurchase takes the in-game
        // path and deducts nothing. GiveItem claims it through ChestManager and shows its popup at
        // once with POP_STYLE.Switch instead of queueing it. The final loop keeps it as
        // m_chestDailyShopItem.
        m_items.Add(new ChestDailyShopItem()
        {
            identifier = "com.evmevan.lightaway.silverchest",
            shortKey = "silverchest",
            isConsumable = true,
            isIAP = false,
            spriteCollectionData = m_chestSpriteDatas[0].m_collection,
            spriteName = m_chestSpriteDatas[0].SpriteName,
            currency = ShopItem.CurrencyType.None,
            price = 0,
            itemType = ShopItem.ItemType.DailyChest,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.DailyChest, quantity = 1 },
            analyticsItemType = "Chest",
            analyticsItemId = "SilverChest",
            m_chestType = ChestDiscoverUI.CHEST_TYPE.Daily,
            m_opalMinQuantity = 5,
            m_opalMaxQuantity = 10,
            m_staffQuantity = 1,
            m_orbQuantity = 1,
            m_timeCooldown = 28800f
        });

        // Gem-priced chests with price fields 500 here and 1500 in the next line. Their itemType
        // Chest puts them in m_chestItems; GiveItem only queues them, and the chest is claimed
        // through ChestManager.PurchaseChest when its prompt is displayed.
        m_items.Add(new ChestShopItem() { identifier = "com.evmevan.lightaway.goldchest", shortKey = "goldchest", isConsumable = true, isIAP = false, spriteCollectionData = m_chestSpriteDatas[1].m_collection, spriteName = m_chestSpriteDatas[1].SpriteName, currency = ShopItem.CurrencyType.Gem, price = 500, itemType = ShopItem.ItemType.Chest, quantity = 1, itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.Chest, quantity = 1 }, analyticsItemType = "Chest", analyticsItemId = "GoldChest", m_chestType = ChestDiscoverUI.CHEST_TYPE.Gold, m_opalMinQuantity = 7, m_opalMaxQuantity = 12, m_staffQuantity = 3, m_orbQuantity = 5 });

        m_items.Add(new ChestShopItem() { identifier = "com.evmevan.lightaway.epicchest", shortKey = "epicchest", isConsumable = true, isIAP = false, spriteCollectionData = m_chestSpriteDatas[2].m_collection, spriteName = m_chestSpriteDatas[2].SpriteName, currency = ShopItem.CurrencyType.Gem, price = 1500, itemType = ShopItem.ItemType.Chest, quantity = 1, itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.Chest, quantity = 1 }, analyticsItemType = "Chest", analyticsItemId = "EpicChest", m_chestType = ChestDiscoverUI.CHEST_TYPE.Epic, m_opalMinQuantity = 10, m_opalMaxQuantity = 12, m_staffQuantity = 10, m_orbQuantity = 20 });

        m_items.Add(new ChestShopItem() { identifier = "com.evmevan.lightaway.easterchest", shortKey = "easterchest", isConsumable = true, isIAP = false, spriteCollectionData = m_chestSpriteDatas[3].m_collection, spriteName = m_chestSpriteDatas[3].SpriteName, currency = ShopItem.CurrencyType.Gem, price = 0, itemType = ShopItem.ItemType.Chest, quantity = 1, itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.Chest, quantity = 1 }, analyticsItemType = "Chest", analyticsItemId = "EasterChest", m_opalMinQuantity = 0, m_opalMaxQuantity = 0, m_staffQuantity = 1, m_orbQuantity = 3 });

        // ItemType DailyGem routes GiveItem to DailyGemManager.PurchaseDailyGem instead of adding
        // gems, so the quantity of 0 here does not affect the grant. The final loop keeps it as
        // m_gemDailyShopItem.
        m_items.Add(new GemDailyShopItem() { identifier = "com.evmevan.lightaway.dailygem", shortKey = "dailygem", isConsumable = true, isIAP = true, spriteName = m_dailyGemIconSprite.SpriteName, spriteCollectionData = m_dailyGemIconSprite.m_collection, analyticsItemType = "Diamond", analyticsItemId = "DailyDiamond", currency = ShopItem.CurrencyType.RealMoney, price = 0, itemType = ShopItem.ItemType.DailyGem, quantity = 0, itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.Gems, quantity = 0 } });
        // Gem packs must stay in rising quantity order (180, 500, 1200, 2500, 6500, 14000),
        // because GetGemOffer takes the first pack whose quantity covers the need.
        // m_gemItemOfferId 1 to 6 is what GetGemOffer pairs on, not the list position.
        m_items.Add(new GemShopItem()
        {
            identifier = "com.evmevan.lightaway.gems1",
            shortKey = "gems1",
            isConsumable = true,
            isIAP = true,
            spriteName = m_gemIconSprite[0].SpriteName,
            analyticsItemType = "Diamond",
            analyticsItemId = "Diamond1",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.Gems,
            quantity = 180,
            m_gemItemOfferId = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.Gems, quantity = 180 }
        });
        // bonusDesc fills the localized extra-gem text with a fixed number per pack; this pack
        // passes 11, and the larger packs pass 33, 38, 44 and 55.
        m_items.Add(new GemShopItem()
        {
            identifier = "com.evmevan.lightaway.gems2",
            shortKey = "gems2",
            isConsumable = true,
            isIAP = true,
            spriteName = m_gemIconSprite[1].SpriteName,
            analyticsItemType = "Diamond",
            analyticsItemId = "Diamond2",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.Gems,
            quantity = 500,
            m_gemItemOfferId = 2,
            bonusDesc = string.Format(Language.Get("ui_shop_popup_gemextra"), 11),
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.Gems, quantity = 500 }
        });
        m_items.Add(new GemShopItem()
        {
            identifier = "com.evmevan.lightaway.gems3",
            shortKey = "gems3",
            isConsumable = true,
            isIAP = true,
            spriteName = m_gemIconSprite[2].SpriteName,
            analyticsItemType = "Diamond",
            analyticsItemId = "Diamond3",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.Gems,
            quantity = 1200,
            m_gemItemOfferId = 3,
            bonusDesc = string.Format(Language.Get("ui_shop_popup_gemextra"), 33),
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.Gems, quantity = 1200 }
        });
        m_items.Add(new GemShopItem()
        {
            identifier = "com.evmevan.lightaway.gems4",
            shortKey = "gems4",
            isConsumable = true,
            isIAP = true,
            spriteName = m_gemIconSprite[3].SpriteName,
            analyticsItemType = "Diamond",
            analyticsItemId = "Diamond4",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.Gems,
            quantity = 2500,
            m_gemItemOfferId = 4,
            bonusDesc = string.Format(Language.Get("ui_shop_popup_gemextra"), 38),
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.Gems, quantity = 2500 }
        });
        m_items.Add(new GemShopItem()
        {
            identifier = "com.evmevan.lightaway.gems5",
            shortKey = "gems5",
            isConsumable = true,
            isIAP = true,
            spriteName = m_gemIconSprite[4].SpriteName,
            analyticsItemType = "Diamond",
            analyticsItemId = "Diamond5",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.Gems,
            quantity = 6500,
            m_gemItemOfferId = 5,
            bonusDesc = string.Format(Language.Get("ui_shop_popup_gemextra"), 44),
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.Gems, quantity = 6500 }
        });
        m_items.Add(new GemShopItem()
        {
            identifier = "com.evmevan.lightaway.gems6",
            shortKey = "gems6",
            isConsumable = true,
            isIAP = true,
            spriteName = m_gemIconSprite[5].SpriteName,
            analyticsItemType = "Diamond",
            analyticsItemId = "Diamond6",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.Gems,
            quantity = 14000,
            m_gemItemOfferId = 6,
            bonusDesc = string.Format(Language.Get("ui_shop_popup_gemextra"), 55),
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.Gems, quantity = 14000 }
        });

        // Non-consumable dress bundle. CheckNonConsumableValidForPurchase decides its validity by
        // whether body dress 11 is owned, the same id set up here, so the two must change
        // together.
        BundleShopItem bundle3 = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.easterbundle2018",
            shortKey = "easterbundle2018",
            isConsumable = false,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.Easter2018,
            analyticsItemType = "Bundle",
            analyticsItemId = "Easter2018",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundle3.SetForDressShopItem(11, DressData.DRESS_TYPE.Body);
        bundle3.SetForGemShopItem(1000);
        m_items.Add(bundle3);

        BundleShopItem bundle4 = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.easterbundle2019",
            shortKey = "easterbundle2019",
            isConsumable = true,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.Easter2019,
            analyticsItemType = "Bundle",
            analyticsItemId = "Easter2019",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        // Consumable chest-and-gems bundles share this shape. Consumables always pass
        // CheckItemValidForPurchase, so they are granted each time they come back in the store's
        // owned or restored list.
        bundle4.SetForChestShopItem(ChestDiscoverUI.CHEST_TYPE.Gold, 15, 30);
        bundle4.SetForGemShopItem(1500);
        m_items.Add(bundle4);

        BundleShopItem bundle5 = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.easterdressset2019",
            shortKey = "easterdressset2019",
            isConsumable = false,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.Easter2019DressSet,
            analyticsItemType = "Bundle",
            analyticsItemId = "Easter2019DressSet", 
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        // Dress-set bundles give a body and a head dress with the same id.
        // CheckNonConsumableValidForPurchase has a branch with that id for each such bundle type.
        // A new set needs a matching branch there, or its bundle type falls through that case and
        // stays valid even when owned.
        bundle5.SetForDressShopItem(33, DressData.DRESS_TYPE.Body);
        bundle5.SetForDressShopItem(33, DressData.DRESS_TYPE.Head);
        m_items.Add(bundle5);

        // Real-money staff chest. Its itemType StaffChest keeps it out of m_chestItems, and
        // GiveItem only queues it for the chest popup. The next entry repeats it under a different
        // identifier with the same shortKey.
        m_items.Add(new ChestShopItem()
        {
            identifier = "com.evmevan.lightaway.halloweenmagicalchest",
            shortKey = "halloweenmagicalchest",
            isConsumable = true,
            isIAP = true,
            spriteCollectionData = m_chestSpriteDatas[4].m_collection,
            spriteName = m_chestSpriteDatas[4].SpriteName,
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.StaffChest,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.StaffChest, quantity = 1 },
            analyticsItemType = "Event",
            analyticsItemId = "MagicalChest",
            m_chestType = ChestDiscoverUI.CHEST_TYPE.HalloweenChestOfStaves,
            m_opalMinQuantity = 0,
            m_opalMaxQuantity = 0,
            m_staffQuantity = 50,
            m_orbQuantity = 0
        });

        m_items.Add(new ChestShopItem()
        {
            identifier = "com.evmevan.lightaway.halloweenmagicalchestpromo",
            shortKey = "halloweenmagicalchest",
            isConsumable = true,
            isIAP = true,
            spriteCollectionData = m_chestSpriteDatas[4].m_collection,
            spriteName = m_chestSpriteDatas[4].SpriteName,
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.StaffChest,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.StaffChest, quantity = 1 },
            analyticsItemType = "Event",
            analyticsItemId = "MagicalChest",
            m_chestType = ChestDiscoverUI.CHEST_TYPE.HalloweenChestOfStaves,
            m_opalMinQuantity = 0,
            m_opalMaxQuantity = 0,
            m_staffQuantity = 50,
            m_orbQuantity = 0
        });

        // The sprite name is read from AvatarManager at build time, so AvatarManager must have its
        // dress data before LoadShopData runs. The next entry uses the same dress id and type, and
        // GetDressShopItem returns the first match, which is this one.
        m_items.Add(new DressShopItem()
        {
            identifier = "com.evmevan.lightaway.halloweendress2018",
            shortKey = "halloweendress",
            isConsumable = false,
            isIAP = true,
            spriteName = ManagerBase<AvatarManager>.Instance.GetDress(16, DressData.DRESS_TYPE.Body).m_dressData.SkinName,
            analyticsItemType = "Event",
            analyticsItemId = "HalloweenDress2018",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.DressItem,
            quantity = 1,
            m_id = 16,
            m_dressType = DressData.DRESS_TYPE.Body,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.DressItem, quantity = 1 }
        });

        m_items.Add(new DressShopItem()
        {
            identifier = "com.evmevan.lightaway.halloweendress2018promo",
            shortKey = "halloweendress",
            isConsumable = false,
            isIAP = true,
            spriteName = ManagerBase<AvatarManager>.Instance.GetDress(16, DressData.DRESS_TYPE.Body).m_dressData.SkinName,
            analyticsItemType = "Event",
            analyticsItemId = "HalloweenDress2018",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.DressItem,
            quantity = 1,
            m_id = 16,
            m_dressType = DressData.DRESS_TYPE.Body,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.DressItem, quantity = 1 }
        });

        BundleShopItem bundle6 = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.halloweendressset2019",
            shortKey = "halloweendressset2019",
            isConsumable = false,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.Halloween2019DressSet,
            analyticsItemType = "Bundle",
            analyticsItemId = "Halloween2019DressSet",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundle6.SetForDressShopItem(40, DressData.DRESS_TYPE.Body);
        bundle6.SetForDressShopItem(40, DressData.DRESS_TYPE.Head);
        m_items.Add(bundle6);

        BundleShopItem bundle7 = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.halloweenbundle2019",
            shortKey = "halloweenbundle2019",
            isConsumable = true,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.Halloween2019Bundle,
            analyticsItemType = "Bundle",
            analyticsItemId = "Halloween2019Bundle",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundle7.SetForChestShopItem(ChestDiscoverUI.CHEST_TYPE.Gold, 15, 30);
        bundle7.SetForGemShopItem(1500);
        m_items.Add(bundle7);

        BundleShopItem bundle8 = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.cnydressset2019",
            shortKey = "cnydressset2019",
            isConsumable = false,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.Cny2019DressSet,
            analyticsItemType = "Bundle",
            analyticsItemId = "Cny2019DressSet",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundle8.SetForDressShopItem(22, DressData.DRESS_TYPE.Body);
        bundle8.SetForDressShopItem(22, DressData.DRESS_TYPE.Head);
        m_items.Add(bundle8);

        BundleShopItem bundleCny20DressSet = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.cnydressset2020",
            shortKey = "cnydressset2020",
            isConsumable = false,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.Cny2020DressSet,
            analyticsItemType = "Bundle",
            analyticsItemId = "Cny2020DressSet",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundleCny20DressSet.SetForDressShopItem(56, DressData.DRESS_TYPE.Body);
        bundleCny20DressSet.SetForDressShopItem(56, DressData.DRESS_TYPE.Head);
        m_items.Add(bundleCny20DressSet);

        BundleShopItem bundle9 = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.cnyprosperitychest2019",
            shortKey = "cnyprosperitychest2019",
            isConsumable = true,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.Cny2019ProsperityChest,
            analyticsItemType = "Bundle",
            analyticsItemId = "Cny2019ProsperityChest",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundle9.SetForChestShopItem(ChestDiscoverUI.CHEST_TYPE.Epic, 15, 30);
        bundle9.SetForGemShopItem(1500);
        m_items.Add(bundle9);

        // Event staff chests reuse chest sprite index 4 and differ mainly in identifier and
        // m_chestType, which DisplayPrompt passes on to the chest popup.
        m_items.Add(new ChestShopItem()
        {
            identifier = "com.evmevan.lightaway.cnystaffchestpromo",
            shortKey = "cnystaffchestpromo",
            isConsumable = true,
            isIAP = true,
            spriteCollectionData = m_chestSpriteDatas[4].m_collection,
            spriteName = m_chestSpriteDatas[4].SpriteName,
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.StaffChest,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.StaffChest, quantity = 1 },
            analyticsItemType = "Staff",
            analyticsItemId = "StaffChest",
            m_chestType = ChestDiscoverUI.CHEST_TYPE.CNYProsperityBag,
            m_opalMinQuantity = 0,
            m_opalMaxQuantity = 0,
            m_staffQuantity = 50,
            m_orbQuantity = 0
        });

        BundleShopItem bundle10 = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.christmasdressset2018",
            shortKey = "christmasdressset2018",
            isConsumable = false,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.Christmas2018DressSet,
            analyticsItemType = "Bundle",
            analyticsItemId = "Christmas2018DressSet",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundle10.SetForDressShopItem(18, DressData.DRESS_TYPE.Body);
        bundle10.SetForDressShopItem(18, DressData.DRESS_TYPE.Head);
        m_items.Add(bundle10);

        BundleShopItem bundle11 = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.christmasbagchest2018",
            shortKey = "christmassantachest2018",
            isConsumable = true,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.Christmas2018SantaChest,
            analyticsItemType = "Bundle",
            analyticsItemId = "Christmas2018SantaChest",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundle11.SetForChestShopItem(ChestDiscoverUI.CHEST_TYPE.ChristmasBag, 15, 30);
        bundle11.SetForGemShopItem(1500);
        m_items.Add(bundle11);

        BundleShopItem bundle12 = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.christmasdressset2019",
            shortKey = "christmasdressset2019",
            isConsumable = false,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.Christmas2019DressSet,
            analyticsItemType = "Bundle",
            analyticsItemId = "Christmas2019DressSet",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundle12.SetForDressShopItem(54, DressData.DRESS_TYPE.Body);
        bundle12.SetForDressShopItem(54, DressData.DRESS_TYPE.Head);
        m_items.Add(bundle12);

        BundleShopItem bundle13 = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.christmasbundle2019",
            shortKey = "christmasbundle2019",
            isConsumable = true,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.Christmas2019Bundle,
            analyticsItemType = "Bundle",
            analyticsItemId = "Christmas2019Bundle",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundle13.SetForChestShopItem(ChestDiscoverUI.CHEST_TYPE.Gold, 15, 30);
        bundle13.SetForGemShopItem(1500);
        m_items.Add(bundle13);

        m_items.Add(new ChestShopItem()
        {
            identifier = "com.evmevan.lightaway.christmasstaffchestpromo",
            shortKey = "christmasstaffchestpromo",
            isConsumable = true,
            isIAP = true,
            spriteCollectionData = m_chestSpriteDatas[4].m_collection,
            spriteName = m_chestSpriteDatas[4].SpriteName,
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.StaffChest,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.StaffChest, quantity = 1 },
            analyticsItemType = "Staff",
            analyticsItemId = "StaffChest",
            m_chestType = ChestDiscoverUI.CHEST_TYPE.ChristmasBag,
            m_opalMinQuantity = 0,
            m_opalMaxQuantity = 0,
            m_staffQuantity = 50,
            m_orbQuantity = 0
        });

        BundleShopItem bundle14 = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.riocarnivaldressset2019",
            shortKey = "riocarnivaldressset2019",
            isConsumable = false,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.RioCarnival2019DressSet,
            analyticsItemType = "Bundle",
            analyticsItemId = "RioCarnival2019DressSet",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundle14.SetForDressShopItem(27, DressData.DRESS_TYPE.Body);
        bundle14.SetForDressShopItem(27, DressData.DRESS_TYPE.Head);
        m_items.Add(bundle14);

        BundleShopItem bundle15 = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.riocarnivalchest2019",
            shortKey = "riocarnivalchest2019",
            isConsumable = true,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.RioCarnival2019ChestSet,
            analyticsItemType = "Bundle",
            analyticsItemId = "RioCarnival2019ChestSet",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundle15.SetForChestShopItem(ChestDiscoverUI.CHEST_TYPE.RioCarnivalBag, 15, 30);
        bundle15.SetForGemShopItem(1500);
        m_items.Add(bundle15);

        BundleShopItem bundleI = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.ramadanbundle2019",
            shortKey = "ramadanbundle2019",
            isConsumable = true,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.Ramadan2019Bundle,
            analyticsItemType = "Bundle",
            analyticsItemId = "Ramadan2019Bundle",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundleI.SetForChestShopItem(ChestDiscoverUI.CHEST_TYPE.Gold, 15, 30);
        bundleI.SetForGemShopItem(1500);
        m_items.Add(bundleI);

        BundleShopItem bundleII = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.ramadandressset2019",
            shortKey = "ramadandressset2019",
            isConsumable = false,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.Ramadan2019DressSet,
            analyticsItemType = "Bundle",
            analyticsItemId = "Ramadan2019DressSet",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundleII.SetForDressShopItem(35, DressData.DRESS_TYPE.Body);
        bundleII.SetForDressShopItem(35, DressData.DRESS_TYPE.Head);
        m_items.Add(bundleII);

        BundleShopItem bundle16 = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.midautumnbundle1_2019",
            shortKey = "midautumnbundle1_2019",
            isConsumable = true,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.MidAutumn2019Bundle,
            analyticsItemType = "Bundle",
            analyticsItemId = "MidAutumn2019Bundle",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundle16.SetForChestShopItem(ChestDiscoverUI.CHEST_TYPE.Gold, 15, 30);
        bundle16.SetForGemShopItem(1500);
        m_items.Add(bundle16);

        BundleShopItem bundle17 = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.midautumndressset2019",
            shortKey = "midautumndressset2019",
            isConsumable = false,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.MidAutumn2019DressSet,
            analyticsItemType = "Bundle",
            analyticsItemId = "MidAutumn2019DressSet",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundle17.SetForDressShopItem(38, DressData.DRESS_TYPE.Body);
        bundle17.SetForDressShopItem(38, DressData.DRESS_TYPE.Head);
        m_items.Add(bundle17);

        BundleShopItem bundle18 = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.thanksgivingbundle2019",
            shortKey = "thanksgivingbundle2019",
            isConsumable = true,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.ThanksGiving2019Bundle,
            analyticsItemType = "Bundle",
            analyticsItemId = "ThanksGiving2019Bundle",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundle18.SetForChestShopItem(ChestDiscoverUI.CHEST_TYPE.Gold, 15, 30);
        bundle18.SetForGemShopItem(1500);
        m_items.Add(bundle18);

        BundleShopItem bundle19 = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.thanksgivingdressset2019",
            shortKey = "thanksgivingdressset2019",
            isConsumable = false,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.ThanksGiving2019DressSet,
            analyticsItemType = "Bundle",
            analyticsItemId = "ThanksGiving2019DressSet",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundle19.SetForDressShopItem(46, DressData.DRESS_TYPE.Body);
        bundle19.SetForDressShopItem(46, DressData.DRESS_TYPE.Head);
        m_items.Add(bundle19);

        m_items.Add(new ChestShopItem()
        {
            identifier = "com.evmevan.lightaway.thanksgivingstaffchestpromo",
            shortKey = "thanksgivingstaffchestpromo",
            isConsumable = true,
            isIAP = true,
            spriteCollectionData = m_chestSpriteDatas[4].m_collection,
            spriteName = m_chestSpriteDatas[4].SpriteName,
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.StaffChest,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.StaffChest, quantity = 1 },
            analyticsItemType = "Staff",
            analyticsItemId = "StaffChest",
            m_chestType = ChestDiscoverUI.CHEST_TYPE.ThanksGivingChestOfStaves,
            m_opalMinQuantity = 0,
            m_opalMaxQuantity = 0,
            m_staffQuantity = 50,
            m_orbQuantity = 0
        });

        BundleShopItem bundleForestDay2020Bundle = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.forestdaybundle2020",
            shortKey = "forestdaybundle2020",
            isConsumable = true,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.ForestDay2020Bundle,
            analyticsItemType = "Bundle",
            analyticsItemId = "ForestDay2020Bundle",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundleForestDay2020Bundle.SetForChestShopItem(ChestDiscoverUI.CHEST_TYPE.Gold, 15, 30);
        bundleForestDay2020Bundle.SetForGemShopItem(1500);
        m_items.Add(bundleForestDay2020Bundle);

        BundleShopItem bundleForestDay2020DressSet = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.forestdaydressset2020",
            shortKey = "forestdaydresset2020",
            isConsumable = false,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.ForestDay2020DressSet,
            analyticsItemType = "Bundle",
            analyticsItemId = "ForestDay2020DressSet",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundleForestDay2020DressSet.SetForDressShopItem(66, DressData.DRESS_TYPE.Body);
        bundleForestDay2020DressSet.SetForDressShopItem(66, DressData.DRESS_TYPE.Head);
        m_items.Add(bundleForestDay2020DressSet);

        m_items.Add(new ChestShopItem()
        {
            identifier = "com.evmevan.lightaway.forestdaystaffchestpromo",
            shortKey = "forestdaystaffchestpromo",
            isConsumable = true,
            isIAP = true,
            spriteCollectionData = m_chestSpriteDatas[4].m_collection,
            spriteName = m_chestSpriteDatas[4].SpriteName,
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.StaffChest,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.StaffChest, quantity = 1 },
            analyticsItemType = "Staff",
            analyticsItemId = "StaffChest",
            m_chestType = ChestDiscoverUI.CHEST_TYPE.ForestDayBag,
            m_opalMinQuantity = 0,
            m_opalMaxQuantity = 0,
            m_staffQuantity = 50,
            m_orbQuantity = 0
        });

        BundleShopItem bundleEvmevanDay2020Bundle = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.evmevandaybundle2020",
            shortKey = "evmevandaybundle2020",
            isConsumable = true,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.EvmevanDay2020Bundle,
            analyticsItemType = "Bundle",
            analyticsItemId = "EvmevanDay2020Bundle",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundleEvmevanDay2020Bundle.SetForChestShopItem(ChestDiscoverUI.CHEST_TYPE.Gold, 15, 30);
        bundleEvmevanDay2020Bundle.SetForGemShopItem(1500);
        m_items.Add(bundleEvmevanDay2020Bundle);

        BundleShopItem bundleEvmevanDay2020DressSet = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.evmevandaydressset2020",
            shortKey = "evmevandaydressset2020",
            isConsumable = false,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.EvmevanDay2020DressSet,
            analyticsItemType = "Bundle",
            analyticsItemId = "EvmevanDay2020DressSet",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundleEvmevanDay2020DressSet.SetForDressShopItem(68, DressData.DRESS_TYPE.Body);
        bundleEvmevanDay2020DressSet.SetForDressShopItem(68, DressData.DRESS_TYPE.Head);
        m_items.Add(bundleEvmevanDay2020DressSet);

        m_items.Add(new ChestShopItem()
        {
            identifier = "com.evmevan.lightaway.evmevandaystaffchestpromo",
            shortKey = "evmevandaystaffchestpromo",
            isConsumable = true,
            isIAP = true,
            spriteCollectionData = m_chestSpriteDatas[4].m_collection,
            spriteName = m_chestSpriteDatas[4].SpriteName,
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.StaffChest,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.StaffChest, quantity = 1 },
            analyticsItemType = "Staff",
            analyticsItemId = "StaffChest",
            m_chestType = ChestDiscoverUI.CHEST_TYPE.EvmevanDayBag,
            m_opalMinQuantity = 0,
            m_opalMaxQuantity = 0,
            m_staffQuantity = 50,
            m_orbQuantity = 0
        });

        BundleShopItem bundleMayCovidBundle = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.maycovidbundle",
            shortKey = "maycovidbundle",
            isConsumable = true,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.MayCovidBundle,
            analyticsItemType = "Bundle",
            analyticsItemId = "MayCovidBundle",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundleMayCovidBundle.SetForChestShopItem(ChestDiscoverUI.CHEST_TYPE.Gold, 15, 30);
        bundleMayCovidBundle.SetForGemShopItem(1500);
        m_items.Add(bundleMayCovidBundle);

        BundleShopItem bundleMayCovidDressSet = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.maycoviddressset",
            shortKey = "maycoviddressset",
            isConsumable = false,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.MayCovidDressSet,
            analyticsItemType = "Bundle",
            analyticsItemId = "MayCovidDressSet",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundleMayCovidDressSet.SetForDressShopItem(71, DressData.DRESS_TYPE.Body);
        bundleMayCovidDressSet.SetForDressShopItem(71, DressData.DRESS_TYPE.Head);
        m_items.Add(bundleMayCovidDressSet);

        m_items.Add(new ChestShopItem()
        {
            identifier = "com.evmevan.lightaway.maycovidstaffchestpromo",
            shortKey = "maycovidstaffchestpromo",
            isConsumable = true,
            isIAP = true,
            spriteCollectionData = m_chestSpriteDatas[4].m_collection,
            spriteName = m_chestSpriteDatas[4].SpriteName,
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.StaffChest,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.StaffChest, quantity = 1 },
            analyticsItemType = "Staff",
            analyticsItemId = "StaffChest",
            m_chestType = ChestDiscoverUI.CHEST_TYPE.MayCovidBag,
            m_opalMinQuantity = 0,
            m_opalMaxQuantity = 0,
            m_staffQuantity = 50,
            m_orbQuantity = 0
        });

        BundleShopItem bundleFairyDay2020Bundle = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.fairydaybundle2020",
            shortKey = "fairydaybundle2020",
            isConsumable = true,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.FairyDay2020Bundle,
            analyticsItemType = "Bundle",
            analyticsItemId = "FairyDay2020Bundle",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundleFairyDay2020Bundle.SetForChestShopItem(ChestDiscoverUI.CHEST_TYPE.Gold, 15, 30);
        bundleFairyDay2020Bundle.SetForGemShopItem(1500);
        m_items.Add(bundleFairyDay2020Bundle);

        BundleShopItem bundleFairyDay2020DressSet = new BundleShopItem()
        {
            identifier = "com.evmevan.lightaway.fairydaydressset2020",
            shortKey = "fairydaydressset2020",
            isConsumable = false,
            isIAP = true,
            m_bundleType = BundleShopItem.BUNDLE_TYPE.FairyDay2020DressSet,
            analyticsItemType = "Bundle",
            analyticsItemId = "FairyDay2020DressSet",
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.BundleShopItem,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.BundleShopItem, quantity = 1 }
        };
        bundleFairyDay2020DressSet.SetForDressShopItem(77, DressData.DRESS_TYPE.Body);
        bundleFairyDay2020DressSet.SetForDressShopItem(77, DressData.DRESS_TYPE.Head);
        m_items.Add(bundleFairyDay2020DressSet);

        m_items.Add(new ChestShopItem()
        {
            identifier = "com.evmevan.lightaway.fairydaystaffchestpromo",
            shortKey = "fairydaystaffchestpromo",
            isConsumable = true,
            isIAP = true,
            spriteCollectionData = m_chestSpriteDatas[4].m_collection,
            spriteName = m_chestSpriteDatas[4].SpriteName,
            currency = ShopItem.CurrencyType.RealMoney,
            price = 0,
            itemType = ShopItem.ItemType.StaffChest,
            quantity = 1,
            itemData = new ShopItem.ItemData() { itemType = ShopItem.ItemType.StaffChest, quantity = 1 },
            analyticsItemType = "Staff",
            analyticsItemId = "StaffChest",
            m_chestType = ChestDiscoverUI.CHEST_TYPE.FairyDayBag,
            m_opalMinQuantity = 0,
            m_opalMaxQuantity = 0,
            m_staffQuantity = 50,
            m_orbQuantity = 0
        });

        //recreate a Gem Item List
        m_gemItems = new List<GemShopItem>();
        // Builds the lookups in one pass over the catalogue. Each item goes into itemsDictionary
        // and, by itemType, into at most one typed collection. Types with no branch here, such as
        // StaffChest, MaterialChest, StardustStorm and DummyDailyGem, can be reached only through
        // itemsDictionary.
        for (int i = 0; i < m_items.Count; i++)
        {
            // Dictionary.Add throws ArgumentException on a repeated identifier, so a duplicate in
            // the catalogue stops the build before isItemsLoaded is set.
            itemsDictionary.Add(m_items[i].identifier, m_items[i]);
            if (m_items[i].itemType == ShopItem.ItemType.Gems)
            {
                m_gemItems.Add(m_items[i] as GemShopItem);
            }
            if (m_items[i].itemType == ShopItem.ItemType.Chest)
            {
                m_chestItems.Add(m_items[i] as ChestShopItem);
            }
            if (m_items[i].itemType == ShopItem.ItemType.PremiumItem)
            {
                // The two ancient fey premium entries share premium type and shortKey, and only
                // the promo flag separates them. GetPremiumShopItem therefore returns the regular
                // entry and GetPremiumPromoShopItem the promo entry.
                if (m_items[i].m_isPromoItem)
                {
                    m_premiumPromoItems.Add(m_items[i] as PremiumShopItem);
                }
                else
                {
                    m_premiumItems.Add(m_items[i] as PremiumShopItem);
                }
            }
            if (m_items[i].itemType == ShopItem.ItemType.DailyChest)
            {
                // Holds the single DailyChest entry; if there were several, the last one in
                // catalogue order would be kept.
                m_chestDailyShopItem = m_items[i] as ChestDailyShopItem;
            }
            if (m_items[i].itemType == ShopItem.ItemType.DailyGem)
            {
                m_gemDailyShopItem = m_items[i] as GemDailyShopItem;
            }
            if (m_items[i].itemType == ShopItem.ItemType.BundleShopItem)
            {
                m_bundleShopItems.Add(m_items[i].identifier, m_items[i] as BundleShopItem);
            }
            if (m_items[i].itemType == ShopItem.ItemType.DressItem)
            {
                m_dressShopItems.Add(m_items[i] as DressShopItem);
            }
        }
        // Marked loaded before the store work starts, so the guard holds even if IAP init then
        // fails.
        isItemsLoaded = true;
        InitIAPAgent();
        // Passes the cloud-save user id to the store agent; RequestItemPurchase sets it again from
        // its own argument before each store purchase.
        IAPAgent.Instance.setUserId(MonoSingleton<CloudSaveManager>.Instance.UserId);
    }
    
    /// <summary>
    /// Rebuilds the material pack's contents from the guild manager's current list: it clears the
    /// pack, then adds one material per entry with the entry's amount. The cast throws if the item
    /// is not a MaterialPackShopItem, and a missing item fails at ClearList, so LoadShopData must
    /// have run first.
    /// </summary>
    public void UpdateSpecialDailyPack()
    {
        MaterialPackShopItem specialDailyPack = (MaterialPackShopItem)FindItem("com.evmevan.lightaway.specialdailypack");
        List<GuildShopMaterialBundleIAP> specialDailyPackReward = ManagerBase<GuildManager>.Instance.m_guildShopMaterialBundleIAPList;
        specialDailyPack.ClearList();
        for (int i = 0; i < specialDailyPackReward.Count; i++)
        {
            // The stored type is cast to MaterialData.TYPE_ID and paired with the entry's rarity
            // to find the material definition.
            specialDailyPack.AddMaterial(MaterialDataSettings.Instance.GetMaterialByType((MaterialData.TYPE_ID)specialDailyPackReward[i].m_matType, specialDailyPackReward[i].m_rarity), specialDailyPackReward[i].m_amount);
        }
    }

    /// <summary>
    /// Acts only after the promo was shown. It hides the offer button and unhooks itself from the
    /// obsolete promo timer, so a later completion of that timer does not call it again.
    /// </summary>
    public void StopAncientFeyPromo()
    {
        if (m_shownAncientFeyPromo)
        {
            //always remove the button when the timer ticker completed
            ManagerBase<StageManagerUI>.Instance.DisplayAncientFeyOfferButton(false, false);
            m_ancientFeyPromoTimer.RemoveUpdateCompleteCallback(StopAncientFeyPromo);
        }
    }
    #region IAP Purchase
    /// <summary>
    /// Init is requested only until it succeeds; the result arrives in InitCallback.
    /// </summary>
    private void InitIAPAgent()
    {
        if (!isAgentInit)
        {
            IAPAgent.Instance.init(InitCallback);
        }
    }

    /// <summary>
    /// OK and INIT_DONE_PREV both count as ready and lead straight to the product request. A plugin
    /// error is only logged. A connection error starts ReattemptToLoadIAPProduct, which waits for
    /// the network and tries again. Any other failure code is logged with no retry.
    /// </summary>
    private void InitCallback(IAPCode _result, string _error)
    {
        if (_result == IAPCode.OK || _result == IAPCode.INIT_DONE_PREV)
        {
            isAgentInit = true;
            if (!isProductRequested)
            {
                LoadIAPProducts();
            }
        }
        else
        {
            Debug.LogWarning("[SHOP_MANAGER] Init IAP Agent result: " + _result);
            if (_result == IAPCode.PLUGIN_ERROR_MSG)
            {
                Debug.LogWarning("[SHOP_MANAGER] IAP AGENT ERROR: " + _error);
            }
            else if (_result == IAPCode.INTERNET_CONNECTION)
            {
                StartCoroutine(ReattemptToLoadIAPProduct());
            }
        }
    }

    /// <summary>
    /// Sends one product request; once isProductRequested is true, a call only logs a warning. The
    /// flag is set only when a successful response arrives.
    /// </summary>
    private void LoadIAPProducts()
    {
        if (!isProductRequested)
        {
            IAPAgent.Instance.requestIAPProduct(RequestIAPProductCompletedCallback);
        }
        else
        {
            Debug.LogWarning("[SHOP_MANAGER] IAP products already requested!!");
        }
    }

    /// <summary>
    /// On success, attaches each returned store product to the catalogue item with the same
    /// identifier, ignoring unknown ids, then raises m_loadedIAPProduct. It rebuilds
    /// m_unfulfilledItems from the store's owned list and raises OnUnfulfilledItemsDetected when
    /// any remain. On failure it shows an error popup with the result code and leaves
    /// isProductRequested false.
    /// </summary>
    private void RequestIAPProductCompletedCallback(IAPCode _result, string _error, List<IAPProduct> _listOfProduct, List<IAPVerifiedProduct> _listOfOwnItems)
    {
        // PRODUCTS_ALREDY_LOADED is handled like OK, so a repeated request still marks products
        // loaded and repeats the owned-item scan.
        if (_result == IAPCode.OK || _result == IAPCode.PRODUCTS_ALREDY_LOADED)
        {
            isProductRequested = true;
            foreach (IAPProduct p in _listOfProduct)
            {
                if (itemsDictionary.ContainsKey(p.m_id))
                {
                    itemsDictionary[p.m_id].SetIAPProduct(p);
                }
            }

            m_loadedIAPProduct?.Invoke();

            //check OwnedItems (IAP Items, Subscriptions, Non-Consumable)

            //Push out the List of Unfulfilled Purchases
            m_unfulfilledItems.Clear();
            if (_listOfOwnItems != null)
            {
                for (int i = 0; i < _listOfOwnItems.Count; i++)
                {
                    ShopItem shopItem = FindItem(_listOfOwnItems[i].productId);
                    // Owned non-consumables fail the check and are dropped here, so an owned dress
                    // or premium item is not granted twice. Consumables always pass.
                    if (shopItem != null && CheckItemValidForPurchase(shopItem))
                    {
                        m_unfulfilledItems.Add(shopItem);
                    }
                }

                if (m_unfulfilledItems.Count > 0)
                {
                    OnUnfulfilledItemsDetected?.Invoke(m_unfulfilledItems);
                }
            }
        }
        else
        {
            //Handle Purchase Products request error
            ManagerBase<StageManagerUI>.Instance.DisplayErrorPopUp((int)_result, StageManagerUI.POP_STYLE.Stack);
        }
    }

    /// <summary>
    /// Forwards confirmation to the store only for IAP items; in-game items have nothing to
    /// confirm.
    /// </summary>
    public void ConfirmItemPurchase(ShopItem item)
    {
        if (item.isIAP)
        {
            IAPAgent.Instance.confirmPurchase(item.identifier);
        }
    }

    /// <summary>
    /// Two paths. For store items it remembers callback, sets the user id, shows the blocker and
    /// asks IAPAgent to buy; the grant comes later in PurchaseCompletedCallback. For in-game items
    /// it deducts the price, grants, shows prompts, saves, invokes callback with null and raises
    /// OnShopItemPurchased. This method does not check affordability, so callers must check it
    /// before calling.
    /// </summary>
    public void RequestItemPurchase(ShopItem item, string userId, System.Action<string[]> callback)
    {
        if (item.isIAP)
        {
            ItemPurchaseCompletedCallback = callback;
            IAPAgent.Instance.setUserId(userId);
            ManagerBase<StageManagerUI>.Instance.DisplayRequestBlockerUI(true, "Requesting");
            IAPAgent.Instance.purchaseItem(item.identifier, PurchaseCompletedCallback);
        }
        else
        {
            if (item.currency == ShopItem.CurrencyType.Gem)
            {
                // Price is cast to int before being negated; for example, a Price of 500 takes 500
                // gems. Currency None, as on the daily chest, skips both branches and costs
                // nothing.
                int cost = (int)item.Price;
                ManagerBase<PlayerManager>.Instance.AddGems(-cost, true);
            }
            else if (item.currency == ShopItem.CurrencyType.Gold)
            {
                // Gold is negated the same way, through BigNumber, so large gold prices are not
                // limited to int.
                ManagerBase<PlayerManager>.Instance.AddGold((BigNumber)(-item.Price), true);
            }

            // Granting must come before DisplayPromptRoutine starts, because GiveItem fills the
            // prompt queue the routine drains, and an empty queue ends the routine at once.
            GiveItem(item);
            // Show off the purchased prompt
            StartCoroutine(DisplayPromptRoutine());
            SaveSystem.SaveGame(false);

            callback?.Invoke(null);
            OnShopItemPurchased?.Invoke(item);
        }
    }

    /// <summary>
    /// Returns null for unknown identifiers. The store callbacks check for null, while
    /// UpdateSpecialDailyPack and InitLimitedTimeIAP rely on the identifier existing.
    /// </summary>
    public ShopItem FindItem(string identifier)
    {
        if (itemsDictionary.ContainsKey(identifier))
        {
            return itemsDictionary[identifier];
        }
        return null;
    }

    /// <summary>
    /// Consumables are always valid. For a non-consumable, the result comes from
    /// CheckNonConsumableValidForPurchase on the whole item, evaluated inside a loop over its item
    /// data; with an empty item-data array the item counts as valid.
    /// </summary>
    private bool CheckItemValidForPurchase(ShopItem shopItem)
    {
        bool isValid = true;

        if (!shopItem.isConsumable)
        {
            ShopItem.ItemData[] itemDatas = shopItem.GetItemData();
            for (int i = 0; i < itemDatas.Length; i++)
            {
                if (!CheckNonConsumableValidForPurchase(shopItem))
                {
                    isValid = false;
                    break;
                }
            }
        }
        return isValid;
    }

    /// <summary>
    /// Tells whether a non-consumable still has something to grant. Dress-set bundles stay valid
    /// while either piece is missing, so a half-owned set passes. The single-dress bundle checks
    /// only its body dress, dress items check their own id and type, and premium items check their
    /// ownership flag. Item types or bundle types without a branch stay valid.
    /// </summary>
    private bool CheckNonConsumableValidForPurchase(ShopItem item)
    {
        bool isValid = true;
        switch (item.itemType)
        {
            case ShopItem.ItemType.BundleShopItem:
                BundleShopItem bundleItem = item as BundleShopItem;
                if (bundleItem.m_bundleType == BundleShopItem.BUNDLE_TYPE.Easter2018)
                {
                    isValid = !ManagerBase<AvatarManager>.Instance.IsOwnedDress(11, DressData.DRESS_TYPE.Body);
                }
                if (bundleItem.m_bundleType == BundleShopItem.BUNDLE_TYPE.Cny2019DressSet)
                {
                    // Example: owning body 22 but not head 22 gives !true || !false = true, so the
                    // set is still offered and granted.
                    isValid = !ManagerBase<AvatarManager>.Instance.IsOwnedDress(22, DressData.DRESS_TYPE.Body) || !ManagerBase<AvatarManager>.Instance.IsOwnedDress(22, DressData.DRESS_TYPE.Head);
                }
                if (bundleItem.m_bundleType == BundleShopItem.BUNDLE_TYPE.Christmas2018DressSet)
                {
                    isValid = !ManagerBase<AvatarManager>.Instance.IsOwnedDress(18, DressData.DRESS_TYPE.Body) || !ManagerBase<AvatarManager>.Instance.IsOwnedDress(18, DressData.DRESS_TYPE.Head);
                }
                if (bundleItem.m_bundleType == BundleShopItem.BUNDLE_TYPE.RioCarnival2019DressSet)
                {
                    isValid = !ManagerBase<AvatarManager>.Instance.IsOwnedDress(27, DressData.DRESS_TYPE.Body) || !ManagerBase<AvatarManager>.Instance.IsOwnedDress(27, DressData.DRESS_TYPE.Head);
                }
                if (bundleItem.m_bundleType == BundleShopItem.BUNDLE_TYPE.Easter2019DressSet)
                {
                    isValid = !ManagerBase<AvatarManager>.Instance.IsOwnedDress(33, DressData.DRESS_TYPE.Body) || !ManagerBase<AvatarManager>.Instance.IsOwnedDress(33, DressData.DRESS_TYPE.Head);
                }             
                if (bundleItem.m_bundleType == BundleShopItem.BUNDLE_TYPE.Ramadan2019DressSet)
                {
                    isValid = !ManagerBase<AvatarManager>.Instance.IsOwnedDress(35, DressData.DRESS_TYPE.Body) || !ManagerBase<AvatarManager>.Instance.IsOwnedDress(35, DressData.DRESS_TYPE.Head);
                }
                if (bundleItem.m_bundleType == BundleShopItem.BUNDLE_TYPE.MidAutumn2019DressSet)
                {
                    isValid = !ManagerBase<AvatarManager>.Instance.IsOwnedDress(38, DressData.DRESS_TYPE.Body) || !ManagerBase<AvatarManager>.Instance.IsOwnedDress(38, DressData.DRESS_TYPE.Head);
                }
                if (bundleItem.m_bundleType == BundleShopItem.BUNDLE_TYPE.Halloween2019DressSet)
                {
                    isValid = !ManagerBase<AvatarManager>.Instance.IsOwnedDress(40, DressData.DRESS_TYPE.Body) || !ManagerBase<AvatarManager>.Instance.IsOwnedDress(40, DressData.DRESS_TYPE.Head);
                }
                if (bundleItem.m_bundleType == BundleShopItem.BUNDLE_TYPE.ThanksGiving2019DressSet)
                {
                    isValid = !ManagerBase<AvatarManager>.Instance.IsOwnedDress(46, DressData.DRESS_TYPE.Body) || !ManagerBase<AvatarManager>.Instance.IsOwnedDress(46, DressData.DRESS_TYPE.Head);
                }              
                if (bundleItem.m_bundleType == BundleShopItem.BUNDLE_TYPE.Christmas2019DressSet)
                {
                    isValid = !ManagerBase<AvatarManager>.Instance.IsOwnedDress(54, DressData.DRESS_TYPE.Body) || !ManagerBase<AvatarManager>.Instance.IsOwnedDress(54, DressData.DRESS_TYPE.Head);
                }
                if(bundleItem.m_bundleType == BundleShopItem.BUNDLE_TYPE.Cny2020DressSet)
                {
                    isValid = !ManagerBase<AvatarManager>.Instance.IsOwnedDress(56, DressData.DRESS_TYPE.Body) || !ManagerBase<AvatarManager>.Instance.IsOwnedDress(56, DressData.DRESS_TYPE.Head);
                }
                if(bundleItem.m_bundleType == BundleShopItem.BUNDLE_TYPE.ForestDay2020DressSet)
                {
                    isValid = !ManagerBase<AvatarManager>.Instance.IsOwnedDress(66, DressData.DRESS_TYPE.Body) || !ManagerBase<AvatarManager>.Instance.IsOwnedDress(66, DressData.DRESS_TYPE.Head);
                }
                if(bundleItem.m_bundleType == BundleShopItem.BUNDLE_TYPE.EvmevanDay2020DressSet)
                {
                    isValid = !ManagerBase<AvatarManager>.Instance.IsOwnedDress(68, DressData.DRESS_TYPE.Body) || !ManagerBase<AvatarManager>.Instance.IsOwnedDress(68, DressData.DRESS_TYPE.Head);
                }
                if(bundleItem.m_bundleType == BundleShopItem.BUNDLE_TYPE.MayCovidDressSet)
                {
                    isValid = !ManagerBase<AvatarManager>.Instance.IsOwnedDress(71, DressData.DRESS_TYPE.Body) || !ManagerBase<AvatarManager>.Instance.IsOwnedDress(71, DressData.DRESS_TYPE.Head);
                }
                if(bundleItem.m_bundleType == BundleShopItem.BUNDLE_TYPE.FairyDay2020DressSet)
                {
                    isValid = !ManagerBase<AvatarManager>.Instance.IsOwnedDress(77, DressData.DRESS_TYPE.Body) || !ManagerBase<AvatarManager>.Instance.IsOwnedDress(77, DressData.DRESS_TYPE.Head);
                }
                break;
            case ShopItem.ItemType.DressItem:
                DressShopItem dressShopItem = item as DressShopItem;
                // Uses the item's own id and type, so the regular and promo entries for dress 16
                // give the same answer.
                isValid = !ManagerBase<AvatarManager>.Instance.IsOwnedDress(dressShopItem.m_id, dressShopItem.m_dressType);
                break;
            case ShopItem.ItemType.PremiumItem:
                PremiumShopItem premiumShopItem = item as PremiumShopItem;
                if (premiumShopItem.m_premiumType == PremiumShopItem.PREMIUM_TYPE.AncientFey)
                {
                    isValid = !ManagerBase<AbilityManager>.Instance.OwnsAncientFey;
                }
                else if (premiumShopItem.m_premiumType == PremiumShopItem.PREMIUM_TYPE.DivineTiara)
                {
                    isValid = !ManagerBase<PrestigeManager>.Instance.unlockedExtraPrestige;

                }
                else if (premiumShopItem.m_premiumType == PremiumShopItem.PREMIUM_TYPE.KeepersOfTheLight)
                {
                    isValid = !ManagerBase<CreatureManager>.Instance.PurchasedKeepersOfTheLight;

                }
                else if (premiumShopItem.m_premiumType == PremiumShopItem.PREMIUM_TYPE.LumiCrownLantern)
                {

                    isValid = !ManagerBase<CreatureManager>.Instance.PurchasedLumiCrownLantern;
                }
                else if (premiumShopItem.m_premiumType == PremiumShopItem.PREMIUM_TYPE.SpiritOfTheStaff)
                {
                    isValid = !ManagerBase<StaffManager>.Instance.m_premiumOrbSlotPurchased;
                }
                break;
            default:
                isValid = true;
                break;
        }
        return isValid;
    }

    /// <summary>
    /// On success, it grants the item if its product id is known, saves, starts the prompt routine,
    /// hands validationData to the caller, raises OnShopItemPurchased and confirms with the store.
    /// Confirmation comes only after the grant and the save. On failure, it hides the blocker and
    /// shows a no-internet or error popup. In both cases the stored caller callback is cleared.
    /// </summary>
    private void PurchaseCompletedCallback(IAPCode _result, string _message, IAPVerifiedProduct _product)
    {
        if (_result == IAPCode.OK)
        {
            // Tutorials are blocked while the grant, save and notifications below run, and
            // unblocked again just before the blocker UI is hidden.
            ManagerBase<TutorialManager>.Instance.m_disableTutorial = true;
            if (itemsDictionary.ContainsKey(_product.productId))
            {
                GiveItem(itemsDictionary[_product.productId]);
            }
            SaveSystem.SaveGame(true);
            // Show off the purchased prompt
            StartCoroutine(DisplayPromptRoutine());

            // The caller receives validationData even when the product id is not in the catalogue
            // and nothing was granted.
            ItemPurchaseCompletedCallback?.Invoke(_product.validationData);
            if (itemsDictionary.ContainsKey(_product.productId))
                OnShopItemPurchased?.Invoke(itemsDictionary[_product.productId]);

            IAPAgent.Instance.confirmPurchase(_product.productId);
            ManagerBase<TutorialManager>.Instance.m_disableTutorial = false;
            ManagerBase<StageManagerUI>.Instance.DisplayRequestBlockerUI(false, string.Empty);
        }
        else
        {
            ManagerBase<StageManagerUI>.Instance.DisplayRequestBlockerUI(false, string.Empty);
            if(_result == IAPCode.INTERNET_CONNECTION)
            {
                ManagerBase<StageManagerUI>.Instance.DisplayNoInternetPopUp(StageManagerUI.POP_STYLE.Stack);
            }
            else
            {
                ManagerBase<StageManagerUI>.Instance.DisplayErrorPopUp((int)_result, StageManagerUI.POP_STYLE.Stack);
            }
            Debug.LogWarningFormat("PurchaseCompletedCallback {0} : {1}", _result.ToString(), _message);
        }
        ItemPurchaseCompletedCallback = null;
    }

    /// <summary>
    /// Entries are displayed in the order GiveItem added them.
    /// </summary>
    private void AddPromptQueue(ShopItem shopItem)
    {
        m_displayBoughtPromptQueue.Add(shopItem);        
    }

    /// <summary>
    /// Removes the head entry. Only DisplayPromptRoutine calls it, right after showing that head,
    /// so the queue is not empty here.
    /// </summary>
    private void RemovePrompt()
    {
        m_displayBoughtPromptQueue.RemoveAt(0);
    }

    /// <summary>
    /// Shows the popup for the queue head, chosen by item type. For chests, the chest is claimed
    /// here through ChestManager.PurchaseChest and its result fed to the chest popup, so chest
    /// rewards are produced when the prompt comes up, not when GiveItem runs. Types with no branch
    /// show no popup of their own.
    /// </summary>
    private void DisplayPrompt()
    {
        ShopItem shopItem = m_displayBoughtPromptQueue[0];
        switch (shopItem.itemType)
        {
            case ShopItem.ItemType.Gems:
                ManagerBase<StageManagerUI>.Instance.DisplayGemPurchasePopUp(true, StageManagerUI.POP_STYLE.Stack, null);
                break;
            case ShopItem.ItemType.DressItem:
                DressShopItem dressShopItem = shopItem as DressShopItem;
                ManagerBase<StageManagerUI>.Instance.DisplayAvatarRewardUI(dressShopItem.m_id, dressShopItem.m_dressType, AvatarRewardUI.DISPLAY_TYPE.Obtain, null, StageManagerUI.POP_STYLE.Stack);
                break;
            case ShopItem.ItemType.Chest:
            case ShopItem.ItemType.StaffChest:
                ChestShopItem chestShopItem = shopItem as ChestShopItem;
                ManagerBase<StageManagerUI>.Instance.DisplayDiscoverChestPopUp(ManagerBase<ChestManager>.Instance.PurchaseChest(chestShopItem), chestShopItem.m_chestType, StageManagerUI.POP_STYLE.Stack, null);
                break;
            case ShopItem.ItemType.LightSeed:
                ManagerBase<StageManagerUI>.Instance.DisplayLightSeedPurchasePopUp(true, StageManagerUI.POP_STYLE.Stack, null);
                break;
            case ShopItem.ItemType.MaterialChest:
                MaterialPackShopItem materialPackShopItem = shopItem as MaterialPackShopItem;
                // The popup lists the pack's current contents, the same dictionary GiveItem
                // granted from.
                List<MaterialRewardObj> rewards = materialPackShopItem.GetAsMaterialRewardObj();
                ManagerBase<StageManagerUI>.Instance.DisplayGuildChestRewardUI(rewards, StageManagerUI.POP_STYLE.Stack);
                break;
            case ShopItem.ItemType.PremiumItem:
                PremiumShopItem premiumShopItem = shopItem as PremiumShopItem;
                if (premiumShopItem.m_premiumType == PremiumShopItem.PREMIUM_TYPE.AncientFey)
                {
                    ManagerBase<StageManagerUI>.Instance.DisplayShopItemPurchaseDiscoverUI(premiumShopItem, StageManagerUI.POP_STYLE.Stack, null);
                }
                else if (premiumShopItem.m_premiumType == PremiumShopItem.PREMIUM_TYPE.KeepersOfTheLight)
                {
                    ManagerBase<StageManagerUI>.Instance.DisplayShopItemPurchaseDiscoverUI(premiumShopItem, StageManagerUI.POP_STYLE.Stack, null);
                }
                else if (premiumShopItem.m_premiumType == PremiumShopItem.PREMIUM_TYPE.LumiCrownLantern)
                {
                    ManagerBase<StageManagerUI>.Instance.DisplayShopItemPurchaseDiscoverUI(premiumShopItem, StageManagerUI.POP_STYLE.Stack, null);
                }
                else if (premiumShopItem.m_premiumType == PremiumShopItem.PREMIUM_TYPE.DivineTiara)
                {
                    ManagerBase<StageManagerUI>.Instance.DisplayShopItemPurchaseDiscoverUI(premiumShopItem, StageManagerUI.POP_STYLE.Stack, null);
                }
                else if (premiumShopItem.m_premiumType == PremiumShopItem.PREMIUM_TYPE.SpiritOfTheStaff)
                {
                    ManagerBase<StageManagerUI>.Instance.DisplayShopItemPurchaseDiscoverUI(premiumShopItem, StageManagerUI.POP_STYLE.Stack, null);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Drains the prompt queue one popup at a time. It shows the head, takes the current popup,
    /// waits frame by frame while that popup is still current, then drops the head. When the queue
    /// is empty it clears the tutorial block that purchase and restore paths set.
    /// </summary>
    private IEnumerator DisplayPromptRoutine()
    {
        while (m_displayBoughtPromptQueue.Count > 0)
        {
            DisplayPrompt();
            //then wait until that popup has closed
            PopUpBase popUp = ManagerBase<StageManagerUI>.Instance.GetCurrentPopUp();
            if (popUp != null)
            {
                while (ManagerBase<StageManagerUI>.Instance.CheckCurrentPopUp(popUp))
                {
                    yield return null;
                }
            }
            // The entry is removed once its popup has closed, or at once when none was found.
            RemovePrompt();
        }

        // Runs only after every queued prompt has closed, so tutorials stay blocked through the
        // whole reward sequence.
        ManagerBase<TutorialManager>.Instance.m_disableTutorial = false;
    }
    #endregion
    /// <summary>
    /// Picks the quantity to grant: 1 for chests and the daily gem, each bundled entry's own
    /// quantity, and item.quantity for everything else. For example, the 1200-gem pack adds 1200
    /// gems. A bundle goes through the two-argument overload once per entry, so each entry queues
    /// its own prompt.
    /// </summary>
    public void GiveItem(ShopItem item)
    {
        if (item is ChestShopItem)
        {
            GiveItem(item, 1);
        }
        else if (item is GemDailyShopItem)
        {
            GiveItem(item, 1);
        }
        else if (item is BundleShopItem)
        {
            BundleShopItem bundleItem = item as BundleShopItem;
            for (int i = 0; i < bundleItem.bundledItemTypes.Count; i++)
            {
                // Bundled entries go straight to the two-argument overload, so a bundled chest
                // uses its own quantity instead of the fixed 1 used for a chest bought alone.
                GiveItem(bundleItem.bundledItemTypes[i], bundleItem.bundledItemTypes[i].quantity);
            }
        }
        else
        {
            GiveItem(item, item.quantity);
        }
    }

    /// <summary>
    /// Applies one grant by itemType and queues its prompt. The daily gem, daily chest and stardust
    /// storm grant without a queued prompt, though the daily chest shows its popup immediately.
    /// Chests only queue, because the chest is claimed when DisplayPrompt runs. Only gems and light
    /// seeds use quantity. Types with no case, including BundleShopItem and DummyDailyGem, grant
    /// nothing here.
    /// </summary>
    public void GiveItem(ShopItem item, int quantity)
    {
        switch (item.itemType)
        {
            case ShopItem.ItemType.Gems:
                ManagerBase<PlayerManager>.Instance.AddGems(quantity, false);
                AddPromptQueue(item);
                break;
            case ShopItem.ItemType.Chest:
            case ShopItem.ItemType.StaffChest:
                AddPromptQueue(item);
                break;
            case ShopItem.ItemType.DailyGem:
                ManagerBase<DailyGemManager>.Instance.PurchaseDailyGem();
                break;
            case ShopItem.ItemType.DailyChest:
                ChestDailyShopItem dailychestShopItem = item as ChestDailyShopItem;
                ChestPurchaseResult dailychestPurchaseResult = ManagerBase<ChestManager>.Instance.ClaimDailyChest(dailychestShopItem);
                ManagerBase<StageManagerUI>.Instance.DisplayDiscoverChestPopUp(dailychestPurchaseResult, ChestDiscoverUI.CHEST_TYPE.Daily, StageManagerUI.POP_STYLE.Switch, null);
                break;
            case ShopItem.ItemType.DressItem:
                DressShopItem dressShopItem = item as DressShopItem;
                ManagerBase<AvatarManager>.Instance.GetNewDress(dressShopItem.m_id, dressShopItem.m_dressType, true);
                AddPromptQueue(dressShopItem);
                break;
            case ShopItem.ItemType.LightSeed:
                ManagerBase<GuildManager>.Instance.AddLightSeed(quantity,false);
                AddPromptQueue(item);
                break;
            case ShopItem.ItemType.MaterialChest:
                MaterialPackShopItem packItem = item as MaterialPackShopItem;
                foreach (KeyValuePair<MaterialData, int> kp in packItem.m_materialDict)
                {                    
                    // Materials are added by id, with the amounts currently in the pack's
                    // dictionary.
                    ManagerBase<GuildManager>.Instance.AddMaterial(kp.Key.m_id, kp.Value);
                }
                AddPromptQueue(item);
                break;
            case ShopItem.ItemType.PremiumItem:
                PremiumShopItem premiumShopItem = item as PremiumShopItem;
                if (premiumShopItem.m_premiumType == PremiumShopItem.PREMIUM_TYPE.AncientFey)
                {
                    AddPromptQueue(item);
                    ManagerBase<AbilityManager>.Instance.ActivateAncientFey();
                    // Also hides the promo offer button, since the ability it advertises is now
                    // owned.
                    ManagerBase<StageManagerUI>.Instance.DisplayAncientFeyOfferButton(false, false);
                }
                else if (premiumShopItem.m_premiumType == PremiumShopItem.PREMIUM_TYPE.KeepersOfTheLight)
                {
                    AddPromptQueue(item);
                    ManagerBase<CreatureManager>.Instance.ActivateKeeperOfTheLight();
                }
                else if (premiumShopItem.m_premiumType == PremiumShopItem.PREMIUM_TYPE.LumiCrownLantern)
                {
                    AddPromptQueue(item);
                    ManagerBase<CreatureManager>.Instance.ActivateLumiCrownLantern();
                }
                else if (premiumShopItem.m_premiumType == PremiumShopItem.PREMIUM_TYPE.DivineTiara)
                {
                    AddPromptQueue(item);
                    ManagerBase<PrestigeManager>.Instance.UnlockExtraPrestigeSlot();
                }
                else if (premiumShopItem.m_premiumType == PremiumShopItem.PREMIUM_TYPE.SpiritOfTheStaff)
                {
                    AddPromptQueue(item);
                    ManagerBase<StaffManager>.Instance.UnlockIAPSlot();
                }
                else if (premiumShopItem.m_premiumType == PremiumShopItem.PREMIUM_TYPE.StardustStorm)
                {
                    AddPromptQueue(item);
                }
                break;
            case ShopItem.ItemType.StardustStorm:
                ManagerBase<AbilityManager>.Instance.ActivateStardustStorm();
                break;
            default:
                break;
        }
    }
    #region GetShopItems
    /// <summary>
    /// Searches only the non-promo premium items. Returns null with a warning when none match, for
    /// example before LoadShopData has run.
    /// </summary>
    public PremiumShopItem GetPremiumShopItem(PremiumShopItem.PREMIUM_TYPE type)
    {
        for (int i = 0; i < m_premiumItems.Count; i++)
        {
            if (m_premiumItems[i].m_premiumType == type)
            {
                return m_premiumItems[i];
            }
        }
        Debug.LogWarning("No Premium item found of this type!! Not initialize yet");
        return null;
    }

    /// <summary>
    /// Same search over the promo premium items, where the catalogue's only entry is the ancient
    /// fey promo.
    /// </summary>
    public PremiumShopItem GetPremiumPromoShopItem(PremiumShopItem.PREMIUM_TYPE type)
    {
        for (int i = 0; i < m_premiumPromoItems.Count; i++)
        {
            if (m_premiumPromoItems[i].m_premiumType == type)
            {
                return m_premiumPromoItems[i];
            }
        }
        Debug.LogWarning("No Premium Promo item found of this type!! Not initialize yet");
        return null;
    }

    /// <summary>
    /// Returns the first match on id and type; for body dress 16 that is the regular entry, since
    /// it comes before its promo twin.
    /// </summary>
    public DressShopItem GetDressShopItem(int id, DressData.DRESS_TYPE type)
    {
        for (int i = 0; i < m_dressShopItems.Count; i++)
        {
            if (m_dressShopItems[i].m_id == id && m_dressShopItems[i].m_dressType == type)
            {
                return m_dressShopItems[i];
            }
        }
        Debug.LogWarning("No Dress Shop Item found: " + id + " of type: " + type);
        return null;
    }

    /// <summary>
    /// Returns two gem packs: the smallest pack that covers gemNeeded, and a paired pack chosen by
    /// offer id. The search relies on m_gemItems rising in quantity. The second slot holds null if
    /// no pack carries the paired id.
    /// </summary>
    public GemShopItem[] GetGemOffer(int gemNeeded)
    {
        GemShopItem[] offers = new GemShopItem[2];
        GemShopItem nearestItem = null;
        for (int i = 0; i < m_gemItems.Count; i++)
        {
            // The <= lets an exact match count: gemNeeded 500 picks the 500-gem pack, and 501
            // picks the 1200-gem pack.
            if (gemNeeded <= m_gemItems[i].quantity)
            {
                nearestItem = m_gemItems[i];
                break;
            }
        }
        // When gemNeeded exceeds every pack, the largest pack is used. For example, 20000 gives
        // the 14000-gem pack (offer id 6), which pairs with the 1200-gem pack. An empty m_gemItems
        // would make this index -1 and throw.
        if (nearestItem == null) //if no offer found
        {
            nearestItem = m_gemItems[m_gemItems.Count - 1];
        }
        GemShopItem furtherItem = null;
        int pairedOfferId = 1;
        // Offer ids 1, 2 and 6 pair with id 3. Ids 3 and 4 pair with id 6. Id 5 keeps the default
        // and pairs with id 1. For example, gemNeeded 600 gives gems3 (1200) and gems6 (14000),
        // and gemNeeded 100 gives gems1 (180) and gems3 (1200).
        if(nearestItem.m_gemItemOfferId == 1 || nearestItem.m_gemItemOfferId == 2 || nearestItem.m_gemItemOfferId == 6)
        {
            pairedOfferId = 3;
        }else if(nearestItem.m_gemItemOfferId == 3 || nearestItem.m_gemItemOfferId == 4 || nearestItem.m_gemItemOfferId == 6)
        {
            pairedOfferId = 6;
        }
        // Looks up the paired pack by offer id, not by position.
        for (int i = 0; i < m_gemItems.Count; i++)
        {
            if (pairedOfferId == m_gemItems[i].m_gemItemOfferId)
            {
                furtherItem = m_gemItems[i];
                break;
            }
        }

        offers[0] = nearestItem;
        offers[1] = furtherItem;
        return offers;
    }

    /// <summary>
    /// Looks up the bundle map built by LoadShopData; unknown identifiers log a warning and return
    /// null.
    /// </summary>
    public BundleShopItem GetBundleItem(string identifier)
    {
        if (m_bundleShopItems.ContainsKey(identifier))
        {
            return m_bundleShopItems[identifier];
        }
        else
        {
            Debug.LogWarning("[SHOP_MANAGER] Requesting null bundle item!!");
        }
        return null;
    }
    #endregion
    #region Restore Purchase
    /// <summary>
    /// Subscribed to OnPurchasesRestored in StartManager; it only logs.
    /// </summary>
    private void PurchaseRestored()
    {
        Debug.Log("Finish check auto restore purchase!!");
    }

    /// <summary>
    /// Closes every popup and shows the blocker before asking the store to restore;
    /// RestorePurchasesCompleteCallback hides the blocker whatever the result.
    /// </summary>
    public void RestorePurchase()
    {
        ManagerBase<StageManagerUI>.Instance.CloseAllPopUp();
        ManagerBase<StageManagerUI>.Instance.DisplayRequestBlockerUI(true, "Restoring");
        IAPAgent.Instance.restorePurchases(RestorePurchasesCompleteCallback);
    }

    /// <summary>
    /// On success, the grants run in a coroutine, which lets them wait a second first. On failure,
    /// the restore callback is cleared and an error popup shown.
    /// </summary>
    private void RestorePurchasesCompleteCallback(IAPCode _result, string _message, List<IAPVerifiedProduct> _verifiedProducts)
    {
        ManagerBase<StageManagerUI>.Instance.DisplayRequestBlockerUI(false, string.Empty);
        if (_result == IAPCode.OK)
        {
            StartCoroutine(RestorePurchasesSuccessCoroutine(_verifiedProducts));
        }
        else
        {
            ItemRestoreCompletedCallback = null;
            ManagerBase<StageManagerUI>.Instance.DisplayRequestBlockerUI(false, string.Empty);
            ManagerBase<StageManagerUI>.Instance.DisplayErrorPopUp((int)_result, StageManagerUI.POP_STYLE.Stack);
        }
    }

    /// <summary>
    /// Waits one second, then grants each restored product that is in the catalogue and passes
    /// CheckItemValidForPurchase, saving and confirming each one before the next. Consumables
    /// always pass, so every consumable in the list is granted; owned non-consumables are skipped.
    /// Afterwards it starts the prompt routine, notifies listeners and saves again.
    /// </summary>
    private IEnumerator RestorePurchasesSuccessCoroutine(List<IAPVerifiedProduct> _verifiedProducts)
    {
        // Tutorials are blocked from before the wait until the grants and notifications are done.
        ManagerBase<TutorialManager>.Instance.m_disableTutorial = true;
        yield return new WaitForSeconds(1f);

        for (int i = 0; i < _verifiedProducts.Count; i++)
        {
            ShopItem shopItem = FindItem(_verifiedProducts[i].productId);
            if (shopItem != null && CheckItemValidForPurchase(shopItem))
            {
                GiveItem(shopItem);
                SaveSystem.SaveGame(false);
                ConfirmItemPurchase(shopItem);
                OnShopItemPurchased?.Invoke(shopItem);
                Debug.Log("Restored purchase: " + shopItem.Name);
            }
        }

        // The prompt routine runs on its own, so this coroutine carries on and finishes while
        // prompts may still be on screen.
        StartCoroutine(DisplayPromptRoutine());
        ItemRestoreCompletedCallback?.Invoke();
        OnPurchasesRestored?.Invoke();
        SaveSystem.SaveGame(true);
        ManagerBase<TutorialManager>.Instance.m_disableTutorial = false;

        ItemRestoreCompletedCallback = null;
    }

    private bool m_checkingUnfufilledGifts;
    /// <summary>
    /// Starts the unfulfilled-item check once. The flag is set when the coroutine begins and is not
    /// cleared anywhere in this class, so later calls return at once.
    /// </summary>
    public void PrepareToCheckForIAPUnfulfilledGifts()
    {
        if (m_checkingUnfufilledGifts)
        {
            return;
        }
        StartCoroutine(WaitingToCheckForIAPUnfulfilledGifts());
    }

    /// <summary>
    /// Waits one second and then until no popup is open, so unfulfilled grants and their prompts do
    /// not appear over other popups.
    /// </summary>
    private IEnumerator WaitingToCheckForIAPUnfulfilledGifts()
    {
        m_checkingUnfufilledGifts = true;

        yield return new WaitForSeconds(1f);
        while (!ManagerBase<StageManagerUI>.Instance.IsAllPopUpClear())
        {
            yield return null;
        }
        CheckUnfulfilledIAP();
    }

    /// <summary>
    /// With items pending it grants them; with none it still raises OnPurchasesRestored, so
    /// listeners hear back either way.
    /// </summary>
    private void CheckUnfulfilledIAP()
    {
        if (ManagerBase<ShopManager>.Instance.m_unfulfilledItems.Count > 0)
        {
            UnfulfilledItemsDetected(ManagerBase<ShopManager>.Instance.m_unfulfilledItems);
        }
        else
        {
            OnPurchasesRestored?.Invoke();
        }
    }
    /// <summary>
    /// Passes a copy, so the coroutine can remove entries as it goes while m_unfulfilledItems
    /// itself stays unchanged.
    /// </summary>
    private void UnfulfilledItemsDetected(List<ShopItem> unfulfilledItems)
    {
        if (unfulfilledItems.Count > 0)
        {
            StartCoroutine(UnfulfilledItemsDetectedCoroutine(new List<ShopItem>(unfulfilledItems)));
        }
    }

    /// <summary>
    /// Grants every pending item in order, saving, confirming with the store and raising
    /// OnShopItemPurchased for each. It then starts the prompt routine, saves and raises
    /// OnPurchasesRestored.
    /// </summary>
    private IEnumerator UnfulfilledItemsDetectedCoroutine(List<ShopItem> unfulfilledItems)
    {
        ManagerBase<TutorialManager>.Instance.m_disableTutorial = true;
        if (unfulfilledItems.Count > 0)
        {
            for (int i = 0; i < unfulfilledItems.Count; i++)
            {
                ShopItem shopItem = unfulfilledItems[i];
                GiveItem(shopItem);
                SaveSystem.SaveGame(false);
                ConfirmItemPurchase(shopItem);
                OnShopItemPurchased?.Invoke(shopItem);
                // Removing entry i and stepping i back keeps i at 0, so each pass takes the new
                // head. With three items: grant A and remove it, i goes to -1 and then back to 0;
                // grant B; grant C; the list is then empty and the loop ends.
                unfulfilledItems.RemoveAt(i);
                i--;
                Debug.Log("Restored purchase: " + shopItem.Name);
            }

            StartCoroutine(DisplayPromptRoutine());
            SaveSystem.SaveGame(true);
        }
        OnPurchasesRestored?.Invoke();

        yield return null;

        ManagerBase<TutorialManager>.Instance.m_disableTutorial = false;
    }

    /// <summary>
    /// Recovery after init failed for lack of a connection. It returns at once if the agent is
    /// already initialised. Otherwise it waits for network reachability, retries init, and keeps
    /// waiting as long as isProductRequested stays false. If the tutorial is at its final prefix
    /// step, it waits for the running tutorial to finish, closes all popups and runs the
    /// unfulfilled-item check.
    /// </summary>
    private IEnumerator ReattemptToLoadIAPProduct()
    {
        if (isAgentInit)
        {
            yield break;
        }

        // Polls Application.internetReachability each frame; any value other than NotReachable
        // counts as online.
        while (Application.internetReachability == NetworkReachability.NotReachable)
        {
            yield return null;
        }
        Debug.Log("[SHOP_MANAGER] ReattemptToLoadIAPProduct success!");

        InitIAPAgent();
        while (!isProductRequested)
        {
            yield return null;
        }

        if (ManagerBase<TutorialManager>.Instance.m_currStep == TutorialManager.TUTORIAL_PREFIX_STEP.EndOfPrefixTutorial)
        {
            while (ManagerBase<TutorialManager>.Instance.m_tutorialIsRunning)
            {
                yield return null;
            }
            ManagerBase<StageManagerUI>.Instance.CloseAllPopUp();
            CheckUnfulfilledIAP();
        }
    }

    #endregion

    #region SavePoint
    /// <summary>
    /// Default for a new save: the promo has not been shown. Nothing is added to the timed offers
    /// here, so they start empty.
    /// </summary>
    public void LoadDefaultData()
    {
        m_shownAncientFeyPromo = false;
    }

    /// <summary>
    /// Serializes the promo flag, the obsolete promo timer's end date and every started offer.
    /// UserTime offers save their remaining duration, cut to int by the cast (a remaining 7199.6
    /// becomes 7199), and RealTime offers save their end date. This matches how LoadSaveGameData
    /// rebuilds each kind.
    /// </summary>
    public string GetSaveGameData()
    {
        ShopManagerSaveData shopManagerSaveData = new ShopManagerSaveData();
        shopManagerSaveData.m_shownAncientFeyPromo = m_shownAncientFeyPromo;
        shopManagerSaveData.m_ancientFeyPromoEndDate = m_ancientFeyPromoTimer.m_completeDateTime;

        foreach (KeyValuePair<string, LimitedTimeIAP> limIAP in m_limitedTimeIAPDict)
        {
            if (limIAP.Value.m_data.m_timeType == LimitedTimeIAPData.TIME_TYPE.UserTime)
            {
                LimitedUserTimeIAPSaveData limUserIAPData = new LimitedUserTimeIAPSaveData();
                limUserIAPData.m_itemKey = limIAP.Value.m_data.m_itemKey;
                limUserIAPData.m_bought = limIAP.Value.m_bought;
                // Because the amount left is saved, not an end date, the count resumes from this
                // amount on the next load.
                limUserIAPData.m_durationLeft = (int)limIAP.Value.m_timerDuration.GetDuration();

                shopManagerSaveData.m_limitedUserTimeIAPSaveDataList.Add(limUserIAPData);
            }
            else if (limIAP.Value.m_data.m_timeType == LimitedTimeIAPData.TIME_TYPE.RealTime)
            {
                LimitedRealTimeIAPSaveData limRealIAPData = new LimitedRealTimeIAPSaveData();
                limRealIAPData.m_itemKey = limIAP.Value.m_data.m_itemKey;
                limRealIAPData.m_bought = limIAP.Value.m_bought;
                limRealIAPData.m_endDate = limIAP.Value.m_timerDuration.m_completeDateTime;

                shopManagerSaveData.m_limitedRealTimeIAPSaveDataList.Add(limRealIAPData);
            }
        }

        return JsonConvert.SerializeObject(shopManagerSaveData);
    }

    /// <summary>
    /// Rebuilds the timed offers from save data. Saves below version 10 keep only the reset promo
    /// flag and load no offers. Saves below version 25 with the promo shown get an extra RealTime
    /// ancient fey entry built from the old promo end date. Needs m_limitedTimeIAPDataList filled,
    /// since each offer's definition is looked up by key.
    /// </summary>
    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        if (versionNumber < 10)
        {
            m_shownAncientFeyPromo = false;
            return;
        }
        ShopManagerSaveData shopManagerSaveData = JsonConvert.DeserializeObject<ShopManagerSaveData>(dataString);
        m_shownAncientFeyPromo = shopManagerSaveData.m_shownAncientFeyPromo;
        // Example: a version 24 save with the flag true gets the migrated entry and sets
        // m_checkAncientFeyPromoV24 for StartManager; a version 25 save skips this.
        if(versionNumber < 25 && m_shownAncientFeyPromo)
        {
            m_checkAncientFeyPromoV24 = true;
            LimitedRealTimeIAPSaveData ancientFey24 = new LimitedRealTimeIAPSaveData();
            ancientFey24.m_itemKey = ANCIENT_FEY_PROMO;
            ancientFey24.m_bought = false;
            ancientFey24.m_endDate = shopManagerSaveData.m_ancientFeyPromoEndDate;
            // Appended after any RealTime entries already in the save, so if the save already held
            // this key, the loop below keeps the earlier entry and skips this one.
            shopManagerSaveData.m_limitedRealTimeIAPSaveDataList.Add(ancientFey24);
        }

        List<LimitedUserTimeIAPSaveData> limUserIAPDatas = shopManagerSaveData.m_limitedUserTimeIAPSaveDataList;
        for (int i = 0; i < limUserIAPDatas.Count; i++)
        {
            LimitedTimeIAP limitIAP = new LimitedTimeIAP();
            limitIAP.m_data = GetLimitedTimeIAPData(limUserIAPDatas[i].m_itemKey);
            limitIAP.m_timerDuration = new TimerCooldown(false, false);
            limitIAP.m_timerDuration.SetOutTime(limUserIAPDatas[i].m_durationLeft);
            // Only a positive remaining duration restarts the timer; an offer saved with 0 left
            // loads without a started timer.
            if (limUserIAPDatas[i].m_durationLeft > 0)
            {
                limitIAP.m_timerDuration.Start();
            }
            limitIAP.m_bought = limUserIAPDatas[i].m_bought;
            // Dictionary.Add throws if the key is already present, so UserTime keys must be unique
            // within the save and must not have been started before loading.
            m_limitedTimeIAPDict.Add(limUserIAPDatas[i].m_itemKey, limitIAP);
        }

        List<LimitedRealTimeIAPSaveData> limRealIAPDatas = shopManagerSaveData.m_limitedRealTimeIAPSaveDataList;
        for (int i = 0; i < limRealIAPDatas.Count; i++)
        {
            LimitedTimeIAP limitIAP = new LimitedTimeIAP();
            limitIAP.m_data = GetLimitedTimeIAPData(limRealIAPDatas[i].m_itemKey);
            limitIAP.m_timerDuration = new TimerCooldown(false, true);
            // Restored from the absolute end date, so the remaining time is worked out at load
            // instead of being carried over from the last session.
            limitIAP.m_timerDuration.LoadOutTime(limRealIAPDatas[i].m_endDate);
            if (limitIAP.m_timerDuration.GetDuration() > 0)
            {
                limitIAP.m_timerDuration.Start();
            }
            limitIAP.m_bought = limRealIAPDatas[i].m_bought;
            // Skipping keys already present is what keeps the migrated ancient fey entry from
            // clashing with one already in the save.
            if (!m_limitedTimeIAPDict.ContainsKey(limRealIAPDatas[i].m_itemKey))
            {
                m_limitedTimeIAPDict.Add(limRealIAPDatas[i].m_itemKey, limitIAP);
            }
        }
    }
    #endregion
}
