/*
 * Provides one lazily created Language component that loads the JSON text asset named by the
 * stored language under Localization and maps it with LitJson into a LanguageConfig. Instance
 * finds an existing component or creates one, then calls Init on every access; blInit makes only
 * the first successful load do the work.
 */
using LitJson;
using UnityEngine;

public class Language : MonoBehaviour {
    private static Language instance;
    public static Language Instance {
        get {
            if (instance == null)
                instance = FindObjectOfType(typeof(Language)) as Language;
            if (instance == null) {
                GameObject language = new GameObject("Language");
                instance = language.AddComponent(typeof(Language)) as Language;
            }
            instance.Init();
            return instance;
        }
    }
    private bool blInit = false;
    private LanguageConfig config;

    private void Init() {
        if (blInit) {
            return;
        }
        // Keeps the component across scene loads so the parsed config is not loaded again.
        DontDestroyOnLoad(instance);
        string dataPath = "Localization/" + PlayerPrefsManager.GetLang();
        // A missing asset makes Resources.Load return null, so ToString throws and blInit stays
        // false; the next Instance access tries again.
        string dataStr = Resources.Load(dataPath).ToString();
        config = JsonMapper.ToObject<LanguageConfig>(dataStr);
        blInit = true;
    }

    public LanguageConfig GetLanguageConfig() {
        return config;
    }
}

/// <summary>
/// Field names must match the JSON keys for JsonMapper to fill them.
/// </summary>
[SerializeField]
public class LanguageConfig {
    public GuideText[] guide_light;//引导光点
    public GuideText[] guide_up;//引导上
    public GuideText[] guide_down;//引导下
    public GuideText[] guide_trapBotoom;//引导陷阱桶
    public GuideText[] guide_brokenIce;//引导破碎冰
    public string oauth_info;//授权说明
    /*
	 * 戴上VR头带
	 */
    public string headset;//戴上VR头带
    /*
	 * 开始故事线
	 */
    public string start_1;
    public string start_2;
    public string start_3;
    public string start_4;
    public string start_5;
    public string start_6;
    public string start_7;
    public string start_8;
    public string start_9;
    public string start_10;
    public string start_11;
    public string start_12;
    public string start_13;
    public string start_14;

    /*
	 * 游戏slogan
	 */
    public GuideText[] slogan;
}

public class GuideText {
    public string text;
}
