// The start's scenes: what Unity's scene files would hold, built with just the objects,
// components, prefabs and inspector values that the scripts look up. Art is blank: sprites and
// clips carry only a name and a size or length.
using System;
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene from code when it is loaded. Register hands Host a builder for each scene
/// name, and each builder creates root objects, then children, then the scripts that look those
/// children up.
/// </summary>
public static class Scenes
{
    public const string Loading = "Loading";

    public static void Register(bool tapTap)
    {
        // The lambda captures the flag, so every build of the loading scene hands it to a new
        // LoadingPage component.
        Host.RegisterScene(Loading, () => BuildLoading(tapTap));
        Host.RegisterScene("Start", BuildStart);
        Host.RegisterScene("Main-unlimited", BuildMain);
        Host.RegisterScene("Setting", BuildSetting);
    }

    static GameObject Obj(string name, GameObject parent = null, bool active = true, params Type[] types)
    {
        // A child of a UI parent gets a RectTransform so UI components and sizeDelta work on it.
        // Roots and children of world objects get a plain Transform.
        bool ui = parent != null && parent.transform is RectTransform;
        GameObject go = new GameObject(name, ui ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
        if (parent != null)
        {
            // With false, the child keeps its local position rather than its world one, so a child
            // of a moved object moves with it.
            go.transform.SetParent(parent.transform, false);
        }
        // Components are added before the active flag is applied, so an object built hidden still
        // has every component when a script switches it on.
        foreach (Type type in types)
        {
            go.AddComponent(type);
        }
        go.SetActive(active);
        return go;
    }

    static GameObject Canvas(string name = "Canvas")
    {
        // Gets a RectTransform only so that Obj gives its children RectTransforms; no Canvas
        // component is added.
        return new GameObject(name, typeof(RectTransform));
    }

    static Sprite Blank(string name, int width = 128, int height = 64)
    {
        // The sprite spans the whole blank texture, pivoted at its centre. The default is 128 by
        // 64 pixels.
        Sprite sprite = Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        // This name is what Show prints in brackets, so commands can check which picture an object
        // shows.
        sprite.name = name;
        return sprite;
    }

    static Sprite[] Blanks(string name, int count)
    {
        // Numbering starts at 1: Blanks("card", 3) gives card1, card2 and card3.
        return Enumerable.Range(1, count).Select(i => Blank(name + i)).ToArray();
    }

    static AudioClip Sound(string name, float seconds)
    {
        // Mono at 8000 samples a second, so 60 seconds gives 480000 samples and 0.5 seconds gives
        // 4000.
        return AudioClip.Create(name, (int)(seconds * 8000), 1, 8000, false);
    }

    static Animation Anim(GameObject go, params string[] clips)
    {
        // An existing Animation is reused, so a second call adds clips to the same component. Each
        // clip is one second long and is registered under its own name.
        Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
        foreach (string clip in clips)
        {
            anim.AddClip(new AnimationClip(clip, 1f), clip);
        }
        return anim;
    }

    static Text Label(GameObject parent, string name, string text = "", bool active = true)
    {
        Text label = Obj(name, parent, active, typeof(Text)).GetComponent<Text>();
        // An empty text is left out by Show.
        label.text = text;
        return label;
    }

    static Image Picture(GameObject parent, string name, Sprite sprite = null, bool active = true)
    {
        Image image = Obj(name, parent, active, typeof(Image)).GetComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    static SpriteRenderer Art(GameObject parent, string name, bool active = true)
    {
        SpriteRenderer renderer = Obj(name, parent, active, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // The blank sprite is named after the object, so Show lists a world sprite under its own
        // name.
        renderer.sprite = Blank(name);
        return renderer;
    }

    static GameObject Camera(float x = 0)
    {
        // The name matters: Show prints the position of "Main Camera". z is -10.
        GameObject camera = Obj("Main Camera", null, true, typeof(Camera));
        camera.transform.position = new Vector3(x, 0, -10);
        return camera;
    }

    static T Prefab<T>(string name, params Type[] types) where T : Component
    {
        // The object is turned into a prefab by Host before its components are added.
        GameObject go = Host.Prefab(new GameObject(name));
        foreach (Type type in types)
        {
            go.AddComponent(type);
        }
        // T is added only if none of the given types provided it. Prefab<SpriteRenderer>("Rock1")
        // just adds a SpriteRenderer, while Prefab<Platform>("Icile4", ...) adds Platform after
        // the three listed types.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static void BuildLoading(bool tapTap)
    {
        // The root and its child are both named LoadingPage. Find("LoadingPage") reaches the root
        // first, and "LoadingPage/LoadingPage" reaches the child.
        GameObject root = Canvas("LoadingPage");
        Anim(Obj("StudioLogo", root), "StudioLogo");
        GameObject page = Obj("LoadingPage", root);
        Anim(page, "LoadingPageShow", "LoadingPage");
        Label(page, "Text");
        // LoadingPage is added last, once the children it looks up exist.
        root.AddComponent<LoadingPage>().tapTap = tapTap;
    }

    static void BuildStart()
    {
        Camera();
        GameObject audio = Obj("Audio Source", null, true, typeof(AudioSource));
        audio.GetComponent<AudioSource>().clip = Sound("bg", 60);
        Anim(audio, "AudioFadeOut");

        // The twelve caption labels, named "1" to "12", get their text from the language fields
        // start_1 to start_12 through reflection. Each gets a clip Caption1 to Caption12.
        LanguageConfig language = Language.Instance.GetLanguageConfig();
        GameObject canvas = Canvas();
        // Parts built inactive stay hidden until a script switches them on.
        Obj("TemperatureOverlay", canvas, false);
        GameObject temperature = Obj("Temperature", canvas);
        Anim(temperature, "TemperatureShow", "TemperatureNew");
        Obj("Shine", temperature, false);

        GameObject rename = Obj("ChangeName", canvas, false);
        Obj("InputField", Obj("InputArea", Obj("Bg", rename)), true, typeof(InputField));
        Label(rename, "ErrorInfo");

        Anim(Obj("Overlay", canvas, false), "Overlay");
        GameObject logoAndYear = Obj("LogoAndYear", canvas);
        Anim(logoAndYear, "LogoAndYear");
        GameObject logo = Obj("LOGO", logoAndYear, false);
        Picture(logo, "Bear1", Blank("bear1"), false);
        Picture(logo, "Bear2", Blank("bear2"), false);
        Picture(logo, "Bear3", Blank("bear3"));
        GameObject menu = Obj("Menu", logoAndYear, false);
        Picture(menu, "Android", Blank("googlePlay"), false);

        Obj("Update", canvas, false, typeof(VersionUpdate));
        Label(Obj("Energy", canvas, false), "Text");

        GameObject caption = Obj("Caption", canvas, false);
        for (int i = 1; i <= 12; i++)
        {
            Anim(Label(caption, i.ToString(), (string)typeof(LanguageConfig).GetField("start_" + i).GetValue(language)).gameObject, "Caption" + i);
        }

        // Two nested objects are named Background, so a path to the list is
        // "Country/Background/Background/Grids".
        GameObject grids = Obj("Grids", Obj("Background", Obj("Background", Obj("Country", canvas, false))));
        // Item is both the first row and the template ListView copies, through the grid field.
        GameObject item = Obj("Item", grids, true, typeof(CountryData));
        GameObject bg = Picture(item, "Bg", Blank("countryBg")).gameObject;
        Picture(bg, "country");
        // Grey for an unselected country name and white for the selected one; the Sel label sits
        // beside the plain one.
        Label(bg, "countryname").color = new Color(0.5f, 0.5f, 0.5f);
        Label(bg, "countrynameSel").color = new Color(1f, 1f, 1f);
        ListView listView = grids.AddComponent<ListView>();
        listView.grid = item;
        listView.countryBg = Blank("countryBg");
        listView.countryBgSelect = Blank("countryBgSelect");

        BuildRanking(canvas);
        // UIStart is added only after the ranking and every other canvas child exist.
        canvas.AddComponent<UIStart>();

        Obj("StartAnim", null, true, typeof(StartAnim));
        // The three root buttons share a collider and UIButton and differ only in which flag is
        // set.
        Obj("PlayButton", null, true, typeof(BoxCollider2D), typeof(UIButton)).GetComponent<UIButton>().blMainPlayBtn = true;
        Obj("SettingButton", null, true, typeof(BoxCollider2D), typeof(UIButton)).GetComponent<UIButton>().blMainMenuBtn = true;
        Obj("GameCenterButton", null, true, typeof(BoxCollider2D), typeof(UIButton)).GetComponent<UIButton>().blMainGameCenterBtn = true;

        Rocks rocks = Obj("Rocks").AddComponent<Rocks>();
        rocks.rocks = new[] { Prefab<SpriteRenderer>("Rock1").gameObject, Prefab<SpriteRenderer>("Rock2").gameObject };
        GameObject star = Prefab<Animation>("xingxing").gameObject;
        // The four star clips go on the prefab itself, so each copy carries them.
        Anim(star, "Star36", "Star50", "Star72", "Star100");
        Obj("Stars").AddComponent<Stars>().xingxing = star;
        GameObject rotation = Obj("RotationStar");
        Anim(rotation, "StarPause", "StarRevert");
        // The rotating star's art is its own child, referenced by the script.
        rotation.AddComponent<RotationStar>().star = Art(rotation, "Star").gameObject;
    }

    static void BuildRanking(GameObject canvas)
    {
        // Starts hidden. The person tab is drawn selected (tabSel, white text) and the country tab
        // unselected (tabUnsel, grey text).
        GameObject ranking = Obj("Ranking", canvas, false);
        GameObject tabPersion = Obj("TabPersion", ranking, true, typeof(Image));
        tabPersion.GetComponent<Image>().sprite = Blank("tabSel");
        Label(tabPersion, "Text").color = new Color(1f, 1f, 1f);
        GameObject tabCountry = Obj("TabCountry", ranking, true, typeof(Image));
        tabCountry.GetComponent<Image>().sprite = Blank("tabUnsel");
        Label(tabCountry, "Text").color = new Color(0.5f, 0.5f, 0.5f);
        GameObject background = Obj("Background", ranking);
        // The size can be set only because progress is under the UI canvas and so has a
        // RectTransform: 20 by 30.
        Obj("progress", Obj("Banner", background)).GetComponent<RectTransform>().sizeDelta = new Vector2(20, 30);
        GameObject loading = Obj("Loading", ranking, true, typeof(LoadingCicle));
        Anim(loading, "Loading");

        foreach (string board in new[] { "RankPersion", "RankCountry" })
        {
            // Only the person board starts active. Each board holds an inner object of the same
            // name with the scroll view, so its rows sit under "RankPersion/RankPersion/Grids".
            GameObject rank = Obj(board, background, board == "RankPersion");
            Obj("Grids", Obj(board, rank, true, typeof(ScrollRect), typeof(RankingDragEnd)));
            GameObject me = Obj("Me", rank);
            GameObject sort = Obj("Sort", me);
            Label(sort, "Text");
            Picture(sort, "Image");
            GameObject country = Obj("Country", me);
            Label(country, "Text");
            Picture(country, "Image");
            Label(me, "Username");
            GameObject energy = Obj("Energy", me);
            Label(energy, "Text");
            Label(energy, "Percent");
        }

        Ranking component = ranking.AddComponent<Ranking>();
        component.gridPersion = RankRow("GridPersion", false);
        component.gridCountry = RankRow("GridCountry", true);
        // number1 to number3.
        component.numbers = Blanks("number", 3);
    }

    static GameObject RankRow(string name, bool country)
    {
        // The prefab root is given a RectTransform directly, because Obj would give it none
        // without a UI parent, and its children then get RectTransforms too.
        GameObject row = Host.Prefab(new GameObject(name, typeof(RectTransform)));
        GameObject bg = Obj("Bg", row);
        GameObject sort = Obj("Sort", bg);
        Picture(sort, "Image");
        Label(sort, "Text");
        GameObject flag = Obj("Country", bg);
        Picture(flag, "Image");
        Label(flag, "Text");
        // Country rows have no userName label, only flag, rank and energy.
        if (!country)
        {
            Label(bg, "userName");
        }
        GameObject energy = Obj("Energy", bg);
        Label(energy, "Text");
        Label(energy, "Percent");
        return row;
    }

    static void BuildMain()
    {
        GameObject camera = Camera();
        camera.AddComponent<CameraController>();
        // BackGround is a child of the camera, so it moves with it as CameraController follows the
        // hero.
        Obj("BackGround", camera);

        GameObject audio = Obj("Audio Source", null, true, typeof(AudioSource));
        audio.GetComponent<AudioSource>().clip = Sound("bg", 60);
        AudioManager audioManager = Obj("AudioManager").AddComponent<AudioManager>();
        // Each public AudioClip field of AudioManager gets a half-second clip named after the
        // field, so a new clip field is filled without editing this method.
        foreach (var field in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            field.SetValue(audioManager, Sound(field.Name, 0.5f));
        }

        // Rigidbody2D and BoxCollider2D come with the object, before Hero is added; Hero's Awake
        // reads the Rigidbody2D.
        GameObject hero = Obj("Hero", null, true, typeof(Rigidbody2D), typeof(BoxCollider2D));
        hero.transform.position = new Vector3(0, 0.5f, -101);
        Art(hero, "Polar bear");
        // The death art stays hidden. Hero.HeroDie switches BearDie on, and Hero.ResumeGame hides
        // BearDie and FallDownDie again.
        Art(hero, "FallDownDie", false);
        GameObject bearDieObject = Obj("BearDie", hero, false, typeof(SpriteRenderer));
        BearDie bearDie = bearDieObject.AddComponent<BearDie>();
        bearDie.dieDefault = Blank("dieDefault");
        bearDie.dieFront = Blank("dieFront");
        ShuiHua shuiHua = Prefab<ShuiHua>("ShuiHua", typeof(SpriteRenderer));
        shuiHua.spriteArray = Blanks("shuihua", 4);
        bearDie.shuiHua = shuiHua.gameObject;

        PlatformPool pool = Obj("PlatformPool").AddComponent<PlatformPool>();
        BuildPlatforms(pool);
        // The pool is filled before Hero is attached, and Hero gets it through platformPool.
        Hero heroScript = hero.AddComponent<Hero>();
        heroScript.platformPool = pool;

        GameObject canvas = Canvas();
        GameObject pauseView = Obj("PauseView", canvas);
        Obj("ReStart", pauseView, false);
        GameObject data = Obj("Data", pauseView);
        // Gain and Global show an energy image after the number; Distance and Best show an "m"
        // label.
        foreach (string row in new[] { "Gain", "Global", "Distance", "Best" })
        {
            GameObject right = Obj("Right", Obj(row, data));
            Label(right, "Text");
            if (row == "Gain" || row == "Global")
            {
                Picture(right, "Image", Blank("energy"));
            }
            else
            {
                Label(right, "m", "m");
            }
        }
        GameObject postcard = Obj("Postcard", pauseView);
        Picture(postcard, "Card");
        Label(postcard, "Slogan");
        GameObject guide = Obj("Guide", canvas);
        Label(guide, "Text");
        guide.AddComponent<Guide>();
        // A second object named Data, after the pause view's. While PauseView is active,
        // Find("Data") gets the pause view's, and Data#1 this one.
        GameObject gameData = Obj("Data", canvas);
        GameObject energy = Obj("Energy", gameData);
        Anim(Label(energy, "Number").gameObject, "EnergyLight");
        energy.AddComponent<Energy>().lightSprite = Blank("lightEnergy");
        GameObject distance = Obj("Distance", gameData);
        Label(distance, "Number");
        Label(distance, "Record");
        distance.AddComponent<Distance>();
        // card1 to card10.
        canvas.AddComponent<Pause>().cards = Blanks("card", 10);
        Obj("PauseButton", canvas, true, typeof(PauseButton));
        GameObject loading = Obj("Loading", canvas);
        Anim(loading, "Loading", "LoadingRevert");
        loading.AddComponent<Loading>();
        Obj("Controller", null, true, typeof(ButtonAction));

        // A root with a blank sprite, so TriggerLine has art to show.
        Art(null, "TriggerLine").gameObject.AddComponent<TriggerLine>();
        BuildWeather();

        FloatIce floatIce = Obj("FloatIce").AddComponent<FloatIce>();
        floatIce.iceArray = Blanks("floatIce", 4);
    }

    static void BuildPlatforms(PlatformPool pool)
    {
        pool.frozenImages = Blanks("frozen", 3);
        pool.bingmians = Blanks("bingmian", 3);

        // Icile4 is the only platform prefab with a Rigidbody2D and Stampede.
        pool.icile4 = Prefab<Platform>("Icile4", typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(Stampede));
        Obj("faguang", pool.icile4.gameObject, false);
        Art(pool.icile4.gameObject, "Image");
        Art(pool.icile4.gameObject, "FrozenImage", false);

        pool.platform = Prefab<Platform>("VaryXuanbing", typeof(BoxCollider2D));
        Obj("faguang", pool.platform.gameObject, false);
        pool.icileStart = Prefab<Platform>("IcileStart", typeof(BoxCollider2D));
        pool.icile1 = Prefab<Platform>("Icile1", typeof(BoxCollider2D));
        // Icile1 carries a child Icicle with its own collider and IcicleCollision script.
        Obj("Icicle", pool.icile1.gameObject, true, typeof(BoxCollider2D), typeof(IcicleCollision));

        // The two bottom-trap prefabs differ only in name.
        pool.trapBottom0 = TrapBottomPrefab("TrapBottom0");
        pool.trapBottom3 = TrapBottomPrefab("TrapBottom3");

        pool.shatterIceNoBreak = Prefab<Platform>("ShatterIce", typeof(BoxCollider2D));
        GameObject shatter = pool.shatterIceNoBreak.gameObject;
        Obj("faguang", shatter, false);
        Art(shatter, "suibingposui");
        GameObject height0 = Obj("height0", shatter);
        Obj("noBreak", height0);
        Obj("breakBingmian", height0);
        Obj("faguang", height0, false);
        // Hero.DoubleTap looks for ShatterIce on the platform object itself, so it goes on the
        // prefab root beside Platform.
        ShatterIce shatterIce = shatter.AddComponent<ShatterIce>();
        shatterIce.suibing = Blank("suibing");
        shatterIce.aibing = Blank("aibing");
        shatterIce.spriteArray = Blanks("posui", 5);

        pool.trapTop = Prefab<Platform>("TrapTop", typeof(BoxCollider2D));
        TrapParts(pool.trapTop.gameObject);
        // TrapTop sits on the root that holds the collider. Hero.DoubleTap gets it from the
        // platform, and Hero's collision check looks for it on the collider's object.
        pool.trapTop.gameObject.AddComponent<TrapTop>();

        pool.star = Prefab<Platform>("Star", typeof(BoxCollider2D), typeof(Star));
        pool.endPlatform = Prefab<Platform>("EndPlatform", typeof(BoxCollider2D), typeof(SuccessCollision), typeof(StopMove));

        // Art returns the child Arrow's renderer; transform.parent steps back to the prefab root,
        // which is what the pool stores.
        pool.guideUp = Art(Host.Prefab(new GameObject("GuideUp")), "Arrow").transform.parent.gameObject;
        pool.guideDown = Art(Host.Prefab(new GameObject("GuideDown")), "Arrow").transform.parent.gameObject;
        pool.guideDoubleClick = Art(Host.Prefab(new GameObject("GuideDoubleClick")), "Hand").transform.parent.gameObject;
    }

    static Platform TrapBottomPrefab(string name)
    {
        Platform platform = Prefab<Platform>(name, typeof(BoxCollider2D));
        Obj("faguang", platform.gameObject, false);
        // The child must be named Trap and carry TrapBottom with the collider: Hero.DoubleTap
        // finds it by that name and checks the collider, and collisions look for TrapBottom on the
        // collider's object.
        GameObject trap = Obj("Trap", platform.gameObject, true, typeof(BoxCollider2D));
        TrapParts(trap);
        trap.AddComponent<TrapBottom>();
        return platform;
    }

    static void TrapParts(GameObject trap)
    {
        Art(trap, "xianjing");
        Art(trap, "xianjingfaguang");
        Obj("TrapAnim", trap);
    }

    static void BuildWeather()
    {
        GameObject flashA = Obj("FlashA", null, true, typeof(Animator));
        GameObject flashB = Obj("FlashB", null, true, typeof(Animator));
        FlashManager flash = Obj("FlashManager").AddComponent<FlashManager>();
        // The same two flash objects are given to FlashManager here and to WeatherManager below.
        flash.FlashA = flashA;
        flash.FlashB = flashB;

        GameObject night = Obj("BackgroundNight");
        BackgroundNightManager nightManager = night.AddComponent<BackgroundNightManager>();
        nightManager.skyNight1 = Art(night, "skyNight1").gameObject;
        nightManager.skyNight2 = Art(night, "skyNight2").gameObject;
        nightManager.seaNight1 = Art(night, "seaNight1").gameObject;
        nightManager.seaNight2 = Art(night, "seaNight2").gameObject;
        nightManager.skyNightF1 = Art(night, "skyNightF1").gameObject;
        nightManager.skyNightF2 = Art(night, "skyNightF2").gameObject;
        // The inactive Night child is shared: WeatherManager.Night gets this same object.
        nightManager.NightManager = Obj("Night", night, false);

        GameObject moon = Obj("Moon", null, true, typeof(Animator));
        Art(moon, "yueliang");
        moon.AddComponent<Moon>().moons = Blanks("moon", 4);

        GameObject meteor = Obj("Meteor");
        GameObject meteorPrefab = Prefab<Rigidbody2D>("MeteorStar", typeof(SpriteRenderer)).gameObject;
        meteor.AddComponent<Meteor>().meteor = meteorPrefab;

        WeatherManager weather = Obj("WeatherManager").AddComponent<WeatherManager>();
        // Rain is active with its particle child hidden, while Snow is hidden with its particle
        // child active.
        weather.Rain = Obj("Rain");
        Obj("SubRan", weather.Rain, false, typeof(ParticleSystem));
        weather.Snow = Obj("Snow", null, false);
        Obj("SnowDropParticle", weather.Snow, true, typeof(ParticleSystem));
        weather.FlashA = flashA;
        weather.FlashB = flashB;
        weather.Night = nightManager.NightManager;
    }

    static void BuildSetting()
    {
        // The setting scene has only a camera and a back button.
        Camera();
        Obj("BackButton", null, true, typeof(BoxCollider2D), typeof(UIButton)).GetComponent<UIButton>().blSettingBackBtn = true;
    }
}
