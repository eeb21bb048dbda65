/*
 * Keeps one persistent component holding an auth mode and an app store flag. Instance finds an
 * existing component or creates one on a new object, and on first access marks it to survive scene
 * loads.
 */
using UnityEngine;

public class RunTimeControl : MonoBehaviour {
    static RunTimeControl instance;

    bool blInit = false;
    HttpManager.AuthModel authMode;
    /// <summary>
    /// Defaults to true until set.
    /// </summary>
    bool blAppStore = true;

    public static RunTimeControl Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(RunTimeControl)) as RunTimeControl;
            }
            if (instance == null)
            {
                var obj = new GameObject("RunTimeControl");
                instance = obj.AddComponent(typeof(RunTimeControl)) as RunTimeControl;
            }
            instance.Init();
            return instance;
        }
    }

    private void Init()
    {
        if (blInit)
        {
            return;
        }
        DontDestroyOnLoad(instance);
        blInit = true;
    }

    public HttpManager.AuthModel AuthMode
    {
        set
        {
            this.authMode = value;
        }
        get
        {
            return this.authMode;
        }
    }
    public bool BlAppStore
    {
        get
        {
            return this.blAppStore;
        }
        set
        {
            this.blAppStore = value;
        }
    }
}
