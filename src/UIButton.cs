/*
 * Gives a sprite button press feedback and an action chosen by inspector flags. Awake maps the
 * first set flag to a method name; mouse down enlarges the button by 5%, and mouse up restores its
 * scale and invokes that method by name. With no flag set, release does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIButton : MonoBehaviour
{
    public bool blMainPlayBtn = false;
    public bool blMainMenuBtn = false;
    public bool blMainGameCenterBtn = false;
    public bool blSettingBackBtn = false;

    string funcName = string.Empty;
    private float clickScale = 1.05f;

    // Use this for initialization
    void Awake()
    {

        float x = Screen.width / 1920f;
        float y = Screen.height / 1080f;
        if (blMainPlayBtn)
        {
            funcName = "MainPlayBtn";
        }
        else if (blMainMenuBtn)
        {
            funcName = "MainMenuBtn";
        }
        else if (blMainGameCenterBtn)
        {
            funcName = "MainGameCenterBtn";
        }
        else if (blSettingBackBtn)
        {
            funcName = "SettingBackBtn";

            // Places the back button 101.5 by 93.5 reference pixels from the top-left of a
            // 1920x1080 layout, scaled to the screen; on 960x540 that is screen point (50.75,
            // 493.25).
            Vector2 worldPoint = Camera.main.ScreenToWorldPoint(new Vector2(101.5f * x, Screen.height - 93.5f * y));

            transform.position = new Vector3(worldPoint.x, worldPoint.y, transform.position.z);
        }

    }


    void OnMouseDown()
    {
        transform.localScale = new Vector3(clickScale, clickScale, clickScale);
    }


    void OnMouseUp()
    {
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // Invoke calls the named public method of this component.
        if (funcName != string.Empty)
            Invoke(funcName, 0);
    }

    public void MainPlayBtn()
    {
        SceneManager.LoadScene("Main-unlimited");
    }

    public void MainMenuBtn()
    {
        SceneManager.LoadScene("Setting");
    }

    public void MainGameCenterBtn()
    {
        Leaderboard();
    }

    public void SettingBackBtn()
    {
        SceneManager.LoadScene("Start");
    }

    public void Achievement()
    {
        GameCenterManager.Instance().ShowAchievements();
    }

    public void Leaderboard()
    {
        GameCenterManager.Instance().ShowLeaderboard();
    }
}
