/*
 * Tints a night sky and sea backdrop. Start parks the object at x = -150, fades the two F sprites
 * to alpha 0.3 and records the original colors of the other four sprites. SetNight turns on the
 * night object, moves the backdrop to the hero's platform and applies one of three random alpha
 * levels. SetAlpha rebuilds each color from the recorded originals, so Start must run before
 * SetNight.
 */
using UnityEngine;

public class BackgroundNightManager : MonoBehaviour
{

    public GameObject skyNight1;

    public GameObject skyNight2;

    public GameObject seaNight1;

    public GameObject seaNight2;

    public GameObject skyNightF1;
    public GameObject skyNightF2;

    public GameObject NightManager;


    /// <summary>
    /// Colors captured in Start; SetAlpha reuses their RGB, so repeated nights replace the alpha
    /// instead of compounding it.
    /// </summary>
    public Color oldSkyNight1;

    public Color oldSkyNight2;

    public Color oldSeaNight1;

    public Color oldSeaNight2;

    private float alphaF = 0.3f;

    private float alpha1 = 0.3f;

    private float alpha2 = 0.5f;
    private float alpha3 = 0.7f;

    public static BackgroundNightManager mInstance;

    /// <summary>
    /// Returns the instance assigned in Awake, or null before any Awake has run.
    /// </summary>
    public static BackgroundNightManager Instance()
    {
        return mInstance;
    }


    void Awake()
    {
        mInstance = this;
    }


    // Use this for initialization
    void Start()
    {
        this.transform.position = new Vector3(-150, this.transform.position.y, this.transform.position.z);

        Color colorF1 = skyNightF1.GetComponent<SpriteRenderer>().material.color;
        skyNightF1.GetComponent<SpriteRenderer>().material.color = new Color(colorF1.r, colorF1.g, colorF1.b, alphaF);
        Color colorF2 = skyNightF2.GetComponent<SpriteRenderer>().material.color;
        skyNightF2.GetComponent<SpriteRenderer>().material.color = new Color(colorF2.r, colorF2.g, colorF2.b, alphaF);
        oldSkyNight1 = skyNight1.GetComponent<SpriteRenderer>().material.color;
        oldSkyNight2 = skyNight2.GetComponent<SpriteRenderer>().material.color;
        oldSeaNight1 = seaNight1.GetComponent<SpriteRenderer>().material.color;
        oldSeaNight2 = seaNight2.GetComponent<SpriteRenderer>().material.color;
     

    }

    public void SetNight()
    {
       
        NightManager.SetActive(true);
        
        // Places the backdrop 40 units past the hero's platform; with currentIndex 10 and a
        // platformWidth of 5, x = 10 * 5 + 40 = 90.
        float x = Hero.currentIndex * (GameController.Instance().platformWidth) +40;
        GameObject go =  GameObject.Find("BackgroundNight");
        go.GetComponent< Transform>().position = new Vector3(x, go.transform.position.y, go.transform.position.z);
        // The integer overload excludes its upper bound, so index is 1, 2 or 3, which map to alpha
        // 0.3, 0.5 or 0.7.
        int index = UnityEngine.Random.Range(1, 4);
        Debug.Log("index = "+index);
        switch (index)
        {
            case 1:
                SetAlpha1();
                break;
            case 2:
                SetAlpha2();
                break;
            case 3:
                SetAlpha3();
                break;

        }
       
    }

    void SetAlpha1()
    {

        SetAlpha(alpha1);

    }

    void SetAlpha2()
    {

        SetAlpha(alpha2);

    }
    void SetAlpha3()
    {

        SetAlpha(alpha3);

    }

    /// <summary>
    /// Gives all four sky and sea sprites the same alpha while keeping each one's original RGB.
    /// </summary>
    void SetAlpha(float alpha)
    {
        skyNight1.GetComponent<SpriteRenderer>().material.color = new Color(oldSkyNight1.r, oldSkyNight1.g, oldSkyNight1.b, alpha);
        skyNight2.GetComponent<SpriteRenderer>().material.color = new Color(oldSkyNight2.r, oldSkyNight2.g, oldSkyNight2.b, alpha);
        seaNight1.GetComponent<SpriteRenderer>().material.color = new Color(oldSeaNight1.r, oldSeaNight1.g, oldSeaNight1.b, alpha);
        seaNight2.GetComponent<SpriteRenderer>().material.color = new Color(oldSeaNight2.r, oldSeaNight2.g, oldSeaNight2.b, alpha);
    }
}
