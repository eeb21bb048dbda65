/*
 * Builds the level's platform columns from the level data, placing pooled platform, trap, star and
 * guide objects by item type and height. Init makes a fresh parent object, pools and guide map,
 * builds columns from the hero's start index, and hands the built array and the last guide column
 * to the game controller and the guide. HeroPosition, called with the hero's column, hides a
 * column that has fallen behind and, in lazy mode, builds one more ahead. ReStart calls Init and
 * then resets the columns up to the hero. SetEnergyActive decides from a column's other items
 * whether its star is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformPool : MonoBehaviour {
    /// <summary>
    /// Prefabs by role: platform serves VARY_XUANBING, icile1 XUANBING, icile4 the pooled BINGMIAN
    /// kinds, icileStart only the BINGMIAN in column 2, trapBottom3 and trapBottom0 the two bottom
    /// traps, and shatterIceNoBreak every broken kind.
    /// </summary>
    public Platform platform;
    public Platform endPlatform;
    public Platform icileStart;
    public Platform icile1;
    public Platform icile4;
    public Platform trapBottom0;
    public Platform trapBottom3;
    public Platform shatterIceNoBreak;
    public Platform trapTop;
    public Platform star;
    public GameObject guideUp;
    public GameObject guideDown;
    public GameObject guideDoubleClick;
    /// <summary>
    /// frozenImages are the optional overlays picked in RandomImages; bingmians are the base
    /// sprites for pooled BINGMIAN platforms.
    /// </summary>
    public Sprite[] frozenImages;
    public Sprite[] bingmians;

    /// <summary>
    /// Parent of every object created here; Init destroys it and makes a new one, which takes all
    /// pooled and guide objects with it.
    /// </summary>
    private GameObject platObjects;
    /// <summary>
    /// Pools keyed by type id; several ids share one key, such as both trap-top kinds under
    /// TRAP_TOP.
    /// </summary>
    private Dictionary<int, List<Platform>> instances;
    /// <summary>
    /// Next column to build; every column from the start index below it has a Platform array in
    /// platforms.
    /// </summary>
    private int index;
    /// <summary>
    /// Last column with an item carrying a guide tag, found over the whole level even in lazy mode.
    /// </summary>
    private int guideLast;
    private Dictionary<int, GameObject> guidePositions;
    /// <summary>
    /// Level data as [column][item]; platforms has the same shape and keeps null for columns not
    /// built yet.
    /// </summary>
    private PlatInfo[][] plats;
    private Platform[][] platforms;
    /// <summary>
    /// When true, at most showLength columns are built at start and HeroPosition builds one per
    /// call; when false, Init builds the whole level.
    /// </summary>
    private bool blRam;
    /// <summary>
    /// Last base sprite chosen, so RandomImages avoids picking it twice in a row.
    /// </summary>
    private int spriteIndex;
    /// <summary>
    /// Numbers star placements from 1 upward; energyPositions maps each column to the number of its
    /// latest star, and Init resets neither.
    /// </summary>
    private int energyIndex = 1;
    private Dictionary<int, int> energyPositions = new Dictionary<int, int>();
    /// <summary>
    /// Depth used for every platform and guide.
    /// </summary>
    private float z = -100f;
    /// <summary>
    /// Columns this far behind the hero are recycled; Init sets it and showLength from these
    /// values shifted by the hero's start index.
    /// </summary>
    private int before = 6;
    private int showLength = 20;

    /// <summary>
    /// Top platform height; heights are placed relative to it, and a star at maxHeight + 1 is
    /// always shown.
    /// </summary>
    private static float maxHeight = 4f;
    /// <summary>
    /// Types that hide a star at or below their own height; other types hide it only at exactly the
    /// same height.
    /// </summary>
    private static List<int> shelterIds = new List<int>() { IDS.BINGMIAN, IDS.BINGMIAN_TRAP_BOTTOM, IDS.VARY_BINGMIAN };

    private void Start() {
        Init();
    }

    public void Init() {
        // before and showLength are set from their first values on every call, so the call from
        // ReStart shifts them by startIndex only once.
        before = 6 + Hero.Instance.startIndex;
        plats = JsonLevelManager.Instance().GetPlatInfos();
        showLength = 20 + Hero.Instance.startIndex;
        guidePositions = new Dictionary<int, GameObject>();
        instances = new Dictionary<int, List<Platform>>();
        platforms = new Platform[plats.Length][];
        if (platObjects != null)
        {
            Destroy(platObjects);
        }
        platObjects = new GameObject("Platforms");

        // Lazy mode stops the first pass at showLength; otherwise it runs to the last column.
        int end = showLength;
        if (!blRam)
        {
            end = plats.Length;
        }

        int i = Hero.Instance.startIndex;
        for (; i < plats.Length && i < end; i++)
        {
            platforms[i] = new Platform[plats[i].Length];
            Platform energy = null;
            for (var j = 0; j < plats[i].Length; j++)
            {
                PlatInfo info = plats[i][j];
                // Passing null makes PlatformType take an object from a pool or instantiate one.
                Platform plat = PlatformType(info.platformHeight, info.platformType, i, info.offsetHeight, info.position, info.added, null);
                plat.name = "Platform" + i;
                plat.speed = info.speed;
                plat.platformHeight = info.platformHeight;
                plat.platformType = info.platformType;
                plat.added = info.added;
                plat.offsetHeight = info.offsetHeight;
                plat.index = i;
                if (plat.platformType == IDS.END)
                {
                    GameController.Instance().SetEndIndex(i);
                }
                if (plat.platformType == IDS.ENERGY)
                {
                    energy = plat;
                    plat.isShow = info.isShow;
                }
                platforms[i][j] = plat;
                // string.Empty marks an item without a guide.
                if (plat.added != string.Empty)
                {
                    guideLast = i;
                }
            }
            // Star visibility is decided only once the whole column exists, since it depends on
            // the column's other items.
            if (energy)
            {
                SetEnergyActive(platforms[i], energy);
            }
        }
        // The first column not built, where HeroPosition continues.
        index = i;

        // Unbuilt columns are still scanned so the end index and the last guide column are known
        // up front.
        if (blRam)
        {
            i = index;
            for (; i < plats.Length; i++)
            {
                platforms[i] = new Platform[plats[i].Length];
                for (var j = 0; j < plats[i].Length; j++)
                {
                    PlatInfo info = plats[i][j];
                    if (info.platformType == IDS.END)
                    {
                        GameController.Instance().SetEndIndex(i);
                    }
                    if (info.added != string.Empty)
                    {
                        guideLast = i;
                    }
                }
            }
        }

        GameController.Instance().platforms = platforms;
        Guide.Instance.SetGuideInfo(guideLast, guidePositions);
    }

    /// <summary>
    /// Shows or hides a column's star; with none passed it takes the first ENERGY item, and returns
    /// if there is none. With the star at height 3: a BINGMIAN kind at 3 or above hides it, a trap
    /// top hides it only at exactly 3, and any other item at 3 hides it; otherwise isShow decides,
    /// and a column holding only the star and type-0 items shows it regardless.
    /// </summary>
    public static void SetEnergyActive(Platform[] columns, Platform energy = null) {
        if (energy == null)
        {
            foreach (Platform item in columns)
            {
                if (item.platformType == IDS.ENERGY)
                {
                    energy = item;
                    break;
                }
            }
        }
        if (energy == null)
        {
            return;
        }

        bool show = true;
        if (energy.platformHeight != maxHeight + 1f)
        {
            foreach (Platform item in columns)
            {
                // The star itself and type-0 items never hide it.
                if (item.platformType == IDS.ENERGY || item.platformType == 0)
                {
                    continue;
                }
                if (shelterIds.IndexOf(item.platformType) != -1)
                {
                    if (energy.platformHeight <= item.platformHeight)
                    {
                        show = false;
                        break;
                    }
                }
                else if (item.platformType == IDS.TRAP_TOP || item.platformType == IDS.CLEARABLE_TRAP_TOP)
                {
                    if (energy.platformHeight == item.platformHeight)
                    {
                        show = false;
                        break;
                    }
                }
                else if (item.platformHeight == energy.platformHeight)
                {
                    show = false;
                    break;
                }
                // Once an item has been checked without hiding the star, the star's own isShow
                // flag decides.
                if (show)
                {
                    show = energy.isShow;
                }
            }
        }
        energy.gameObject.SetActive(show);
    }

    /// <summary>
    /// Takes or reuses the object for one item, sets it at the item's x and a y from its type and
    /// height, then creates or reactivates the column's guide. A given plat is reset in place and
    /// keeps its z; otherwise it comes from a pool, except the column-2 BINGMIAN and END, which are
    /// instantiated directly. An id no case handles returns the given plat, or null.
    /// </summary>
    private Platform PlatformType(int height, int id, int i, int offsetHeight, Vector2 vec, string added, Platform plat = null) {
        float posY = 0f;
        float posZ = z;
        if (plat != null)
        {
            posZ = plat.transform.position.z;
        }
        // New objects spawn at x and y zero and are moved once posY is known.
        Vector3 spawnPos = new Vector3(0f, 0f, z);

        switch (id)
        {
            case IDS.BINGMIAN:
                // Column 2 uses its own start piece at a fixed height instead of the pooled kind.
                if (i == 2)
                {
                    if (plat == null)
                    {
                        plat = Instantiate<Platform>(icileStart, spawnPos, Quaternion.identity, platObjects.transform);
                    }
                    posY = -1.34f;
                }
                else
                {
                    if (plat == null)
                    {
                        plat = GetInstance(id, icile4);
                    }
                    plat.transform.Find("faguang").gameObject.SetActive(false);
                    // Both branches give platformH * (height - maxHeight); with platformH 1 and
                    // height 2 the item ends at -2 + 0.5 + 0.5 = -1.
                    if (offsetHeight != 0)
                    {
                        posY = posY - GameController.Instance().platformH * maxHeight + height * GameController.Instance().platformH;
                    }
                    else
                    {
                        posY += GameController.Instance().platformH * (-maxHeight + height);
                    }
                    RandomImages(plat);
                }
                posY += 0.5f;
                break;
            case IDS.VARY_BINGMIAN:
                if (plat == null)
                {
                    plat = GetInstance(IDS.BINGMIAN, icile4);
                }
                posY = posY - GameController.Instance().platformH * maxHeight + height * GameController.Instance().platformH;
                // The glow child is shown only for items with no offset height; VARY_XUANBING
                // below does the same.
                if (offsetHeight != 0)
                {
                    plat.transform.Find("faguang").gameObject.SetActive(false);
                }
                else
                {
                    plat.transform.Find("faguang").gameObject.SetActive(true);
                }
                posY += 0.5f;
                break;
            case IDS.VARY_XUANBING:
                if (plat == null)
                {
                    plat = GetInstance(id, platform);
                }
                posY += GameController.Instance().platformH * height;
                if (offsetHeight != 0)
                {
                    plat.transform.Find("faguang").gameObject.SetActive(false);
                }
                else
                {
                    plat.transform.Find("faguang").gameObject.SetActive(true);
                }
                break;
            case IDS.XUANBING:
                if (plat == null)
                {
                    plat = GetInstance(id, icile1);
                }
                posY += GameController.Instance().platformH * height;
                break;
            case IDS.BROKEN_BINGMIAN:
            case IDS.BROKEN_XUANBING:
                if (plat == null)
                {
                    // Both broken kinds share one pool and prefab and get the same shattered look;
                    // the vary kinds below do likewise with ToAibing.
                    plat = GetInstance(IDS.BROKEN_BINGMIAN, shatterIceNoBreak);
                }
                plat.GetComponent<ShatterIce>().ToSuibing();
                plat.GetComponent<ShatterIce>().ReStart();
                posY += GameController.Instance().platformH * height;
                break;
            case IDS.BINGMIAN_TRAP_BOTTOM:
                if (plat == null)
                {
                    plat = GetInstance(id, trapBottom3);
                }
                plat.gameObject.transform.Find("Trap").gameObject.GetComponent<TrapBottom>().ReStart();
                // Placed relative to maxHeight like BINGMIAN, with its 0.5 folded in.
                posY = 0.5f + GameController.Instance().platformH * (-maxHeight + height);
                break;
            case IDS.XUANBING_TRAP_BOTTOM:
                if (plat == null)
                {
                    plat = GetInstance(id, trapBottom0);
                }
                plat.gameObject.transform.Find("Trap").gameObject.GetComponent<TrapBottom>().ReStart();
                posY += GameController.Instance().platformH * height;
                break;
            case IDS.TRAP_TOP:
            case IDS.CLEARABLE_TRAP_TOP:
                if (plat == null)
                {
                    // Both trap-top kinds share one pool; only the clearable one shows the
                    // xianjingfaguang child.
                    plat = GetInstance(IDS.TRAP_TOP, trapTop);
                }
                plat.gameObject.GetComponent<TrapTop>().ReStart();
                plat.transform.Find("TrapAnim").gameObject.SetActive(false);
                if (id == IDS.TRAP_TOP)
                {
                    plat.transform.Find("xianjingfaguang").gameObject.SetActive(false);
                }
                else
                {
                    plat.transform.Find("xianjingfaguang").gameObject.SetActive(true);
                }
                posY = 0.9f;
                posY += GameController.Instance().platformH * height;
                break;
            case IDS.ENERGY:
                if (plat == null)
                {
                    plat = GetInstance(id, star);
                }
                // Clears the star's collected flag so a reused star can be collected again.
                plat.gameObject.GetComponent<Star>().Recyle();
                // Overwritten if the column is placed again, as on ReStart.
                energyPositions[i] = energyIndex++;
                posY = 0.4f;
                posY += GameController.Instance().platformH * height;
                break;
            case IDS.END:
                if (plat == null)
                {
                    plat = Instantiate<Platform>(endPlatform, spawnPos, Quaternion.identity, platObjects.transform);
                }
                posY = 0.9f;
                break;
            case IDS.VARY_BROKEN_BINGMIAN:
            case IDS.VARY_BROKEN_XUANBING:
                if (plat == null)
                {
                    plat = GetInstance(IDS.VARY_BROKEN_BINGMIAN, shatterIceNoBreak);
                }
                plat.GetComponent<ShatterIce>().ToAibing(false);
                plat.GetComponent<ShatterIce>().ReStart();
                posY += GameController.Instance().platformH * height;
                break;
        }
        // Applies to every type, on top of any per-type offset.
        posY += 0.5f;

        // Skips positioning when an unhandled id left no object.
        if (plat)
        {
            plat.transform.position = new Vector3(vec.x, posY, posZ);
        }

        // One guide per column: the first item with a known tag creates it, and any later call for
        // that column, from another item or a rebuild, only reactivates it.
        if (guidePositions.ContainsKey(i))
        {
            guidePositions[i].SetActive(true);
        }
        else
        {
            // Guides sit at platformH * (height + lift), so height 2 with Up gives platformH *
            // 3.8; the lift is 1.8 for Up, Down and TrapBottom, 1.9 for TrapTop and 1.5 for
            // BrokenIce.
            float guideHeight = height;
            GameObject guide = null;
            switch (added)
            {
                case "Up":
                    guide = Instantiate<GameObject>(guideUp, platObjects.transform);
                    guideHeight += 1.8f;
                    break;
                case "Down":
                    guideHeight += 1.8f;
                    guide = Instantiate<GameObject>(guideDown, platObjects.transform);
                    break;
                case "BrokenIce":
                case "TrapBottom":
                case "TrapTop":
                    guide = Instantiate<GameObject>(guideDoubleClick, platObjects.transform);
                    if (added == "TrapTop")
                    {
                        guideHeight += 1.9f;
                    }
                    else if (added == "TrapBottom")
                    {
                        guideHeight += 1.8f;
                    }
                    else
                    {
                        guideHeight += 1.5f;
                    }
                    break;
                default:
                    break;
            }
            if (guide != null)
            {
                guide.transform.position = new Vector3(vec.x, GameController.Instance().platformH * guideHeight, z);
                guidePositions.Add(i, guide);
            }
        }
        return plat;
    }

    /// <summary>
    /// Picks a base sprite different from the last one whenever more than one exists, and sometimes
    /// shows a random frozen overlay.
    /// </summary>
    private void RandomImages(Platform platform) {
        int imageIndex = 0;
        do
        {
            imageIndex = Random.Range(0, bingmians.Length);
        } while (imageIndex == spriteIndex && bingmians.Length > 1);
        spriteIndex = imageIndex;

        SpriteRenderer image = platform.transform.Find("Image").GetComponent<SpriteRenderer>();
        image.sprite = bingmians[spriteIndex];

        // Integer Random.Range excludes its upper bound, so this rolls 0 to 9; with three frozen
        // images the overlay shows on rolls 0 to 2, three times in ten, and is hidden otherwise.
        int frozenIndex = Random.Range(0, 10);
        Transform frozen = platform.transform.Find("FrozenImage");
        if (frozenIndex > frozenImages.Length - 1)
        {
            frozen.gameObject.SetActive(false);
            return;
        }
        frozen.gameObject.SetActive(true);
        frozen.GetComponent<SpriteRenderer>().sprite = frozenImages[frozenIndex];
        // Raises the overlay by 0 to 2.4 in steps of 0.1.
        int offset = Random.Range(0, 25);
        float y = platform.transform.position.y + offset / 10f;
        frozen.position = new Vector3(frozen.position.x, y, frozen.position.z);
    }

    /// <summary>
    /// Returns the first inactive object in the id's pool, reactivated, or instantiates the prefab
    /// under the parent and adds it to the pool.
    /// </summary>
    private Platform GetInstance(int id, Platform prefab) {
        Platform result = null;
        if (!instances.ContainsKey(id))
        {
            instances.Add(id, new List<Platform>());
        }
        List<Platform> list = instances[id];
        for (var i = 0; i < list.Count; i++)
        {
            Platform item = list[i];
            if (!item.gameObject.activeSelf)
            {
                // A star that is inactive but still in use was hidden by SetEnergyActive while
                // still belonging to its column, so it is not handed out.
                if (id != IDS.ENERGY || !item.use)
                {
                    result = list[i];
                    result.gameObject.SetActive(true);
                    break;
                }
            }
        }
        if (!result)
        {
            result = Instantiate<Platform>(prefab, platObjects.transform);
            list.Add(result);
        }
        // Marks the star taken until it is collected, recycled with its column or reset by
        // ReStart.
        if (id == IDS.ENERGY)
        {
            result.use = true;
        }
        return result;
    }

    /// <summary>
    /// Called with the hero's column; recycles the column before columns behind it and, in lazy
    /// mode, builds the next unbuilt column.
    /// </summary>
    public void HeroPosition(int heroIndex) {
        int recycleIndex = heroIndex - before;
        // With before 6 and showLength 20, a hero at 10 recycles column 4 in a 30-column level (30
        // - 4 = 26 >= 20) but not in a 22-column level (18 < 20), so the last columns stay in
        // place.
        if (recycleIndex >= 0 && plats.Length - recycleIndex >= showLength && platforms[recycleIndex] != null)
        {
            foreach (Platform item in platforms[recycleIndex])
            {
                // A collected star may have been taken from the pool by a later column, which
                // changed its index; it is skipped so that column keeps it.
                if (item.platformType == IDS.ENERGY && item.index != recycleIndex)
                {
                    continue;
                }
                item.use = false;
                item.gameObject.SetActive(false);
                if (item.gameObject.GetComponent<Stampede>() != null)
                {
                    item.gameObject.GetComponent<Stampede>().Recycle();
                }
            }
        }

        // Non-lazy mode built every column in Init, and past the last column there is nothing to
        // add.
        if (!blRam || index >= plats.Length)
        {
            return;
        }

        platforms[index] = new Platform[plats[index].Length];
        Platform energy = null;
        for (var j = 0; j < plats[index].Length; j++)
        {
            PlatInfo info = plats[index][j];
            Platform plat = PlatformType(info.platformHeight, info.platformType, index, info.offsetHeight, info.position, info.added, null);
            plat.name = "Platform" + index;
            plat.speed = info.speed;
            plat.platformHeight = info.platformHeight;
            plat.platformType = info.platformType;
            plat.added = info.added;
            plat.offsetHeight = info.offsetHeight;
            plat.index = index;
            // Columns built here clear preOperation, which Init leaves unset.
            plat.preOperation = false;
            if (plat.platformType == IDS.END)
            {
                GameController.Instance().SetEndIndex(index);
            }
            if (plat.platformType == IDS.ENERGY)
            {
                energy = plat;
                plat.isShow = info.isShow;
            }
            platforms[index][j] = plat;
        }
        if (energy)
        {
            SetEnergyActive(platforms[index], energy);
        }
        index++;
    }

    /// <summary>
    /// Rebuilds state, then resets every built column from the start index up to the hero to its
    /// initial layout on the objects already created.
    /// </summary>
    public void ReStart(int heroIndex) {
        Init();
        // Stops at index because later columns have no objects yet.
        for (var i = Hero.Instance.startIndex; i <= heroIndex && i < index; i++)
        {
            Platform energy = null;
            for (var j = 0; j < plats[i].Length; j++)
            {
                PlatInfo info = plats[i][j];
                // Passing the existing object keeps its z and avoids taking another from the pool;
                // columns not built yet are left to HeroPosition.
                Platform plat = PlatformType(info.platformHeight, info.platformType, i, info.offsetHeight, info.position, info.added, platforms[i][j]);
                plat.speed = info.speed;
                plat.platformHeight = info.platformHeight;
                plat.platformType = info.platformType;
                plat.added = info.added;
                plat.offsetHeight = info.offsetHeight;
                // Clears the state a platform picked up in play: pending operation, star use,
                // spring, and any Broken child.
                plat.preOperation = false;
                plat.use = false;
                if (plat.gameObject.GetComponent<Stampede>() != null)
                {
                    plat.gameObject.GetComponent<Stampede>().Recycle();
                }
                Transform broken = plat.transform.Find("Broken");
                if (broken != null)
                {
                    Destroy(broken.gameObject);
                }
                // Reactivates objects recycled or hidden during play; star visibility is decided
                // again below.
                plat.gameObject.SetActive(true);
                if (plat.platformType == IDS.ENERGY)
                {
                    energy = plat;
                    plat.isShow = info.isShow;
                }
            }
            if (energy)
            {
                SetEnergyActive(platforms[i], energy);
            }
        }
    }
}
