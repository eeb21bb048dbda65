using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The polar bear. It runs right column by column once the game starts; taps act on the column
/// forewardNum ahead of it. A trap, broken ice or a fall below the sea line kills it; the end
/// platform ends the run in success.
/// </summary>
public class Hero : MonoBehaviour
{
    private static Hero instance;
    public static int currentIndex;

    public int startIndex = 0;
    public int forewardNum = 2;
    public bool isDie;
    public bool isGameBegin;
    public Rigidbody2D rb2d;
    public PlatformPool platformPool;
    public float speed = 2.56f;//每秒两列
    public float seaLine = -3f;//低于海平面即落水

    private bool isFinish;
    private Vector3 startPosition;
    private float gravityScale;

    /// <summary>
    /// Platform types that taps move up and down.
    /// </summary>
    private static List<int> movableIds = new List<int>() { IDS.VARY_BINGMIAN, IDS.VARY_XUANBING, IDS.VARY_BROKEN_BINGMIAN, IDS.VARY_BROKEN_XUANBING };
    private static int maxHeight = 4;

    public static Hero Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
        rb2d = GetComponent<Rigidbody2D>();
        gravityScale = rb2d.gravityScale;
        startPosition = transform.position;
        currentIndex = startIndex;
        JsonManager.Instance().Init();
    }

    void Start()
    {
        AudioManager.Instance.InitAudio(0);
    }

    public void StartGame()
    {
        if (isGameBegin || isFinish)
        {
            return;
        }
        isGameBegin = true;
        PauseButton.Instance.gameObject.SetActive(true);
        AudioManager.Instance.PlayBG();
    }

    void FixedUpdate()
    {
        if (!isGameBegin || isDie)
        {
            return;
        }
        rb2d.velocity = new Vector2(speed, 0);
        int index = Mathf.FloorToInt(transform.position.x / GameController.Instance().platformWidth + 0.5f);
        if (index > currentIndex)
        {
            Distance.Instance.InceDistance(index - currentIndex);
            currentIndex = index;
            platformPool.HeroPosition(index);
            TriggerLine.Instance().Reset();
        }
        if (AudioManager.Instance.mBackgroundAudioMgr != null)
        {
            AudioManager.Instance.ISEndBG();
        }
        if (transform.position.y < seaLine)
        {
            HeroDie(DieType.DIE_FALL);
        }
    }

    /// <summary>
    /// Raises or lowers the movable platforms of the column ahead by one step, within 0 to 4.
    /// </summary>
    public void PlatformPositionUP(bool up)
    {
        Platform[] column = ColumnAhead();
        if (column == null)
        {
            return;
        }
        int step = up ? 1 : -1;
        foreach (Platform item in column)
        {
            int height = item.platformHeight + step;
            if (movableIds.IndexOf(item.platformType) != -1 && height >= 0 && height <= maxHeight)
            {
                item.platformHeight = height;
                item.transform.position = new Vector3(item.transform.position.x, item.transform.position.y + step * GameController.Instance().platformH, item.transform.position.z);
                item.preOperation = true;
            }
        }
        PlatformPool.SetEnergyActive(column);
    }

    /// <summary>
    /// Breaks the bottom traps and the clearable top trap of the column ahead, and mends its broken
    /// ice.
    /// </summary>
    public void DoubleTap()
    {
        Platform[] column = ColumnAhead();
        if (column == null)
        {
            return;
        }
        foreach (Platform item in column)
        {
            switch (item.platformType)
            {
                case IDS.BINGMIAN_TRAP_BOTTOM:
                case IDS.XUANBING_TRAP_BOTTOM:
                    GameObject trap = item.transform.Find("Trap").gameObject;
                    if (trap.GetComponent<BoxCollider2D>() != null)
                    {
                        trap.GetComponent<TrapBottom>().Play();
                        AudioManager.Instance.PlayWithType(AudioClipType.AUDIOCLIP_TRAP_CLEAR, AudioType.AUDIOTYPE_EFFECT);
                    }
                    break;
                case IDS.CLEARABLE_TRAP_TOP:
                    if (item.GetComponent<BoxCollider2D>() != null)
                    {
                        item.GetComponent<TrapTop>().Play();
                        AudioManager.Instance.PlayWithType(AudioClipType.AUDIOCLIP_TRAP_CLEAR, AudioType.AUDIOTYPE_EFFECT);
                    }
                    break;
                case IDS.BROKEN_BINGMIAN:
                case IDS.BROKEN_XUANBING:
                    if (!item.preOperation)
                    {
                        item.GetComponent<ShatterIce>().ToAibing();
                        item.preOperation = true;
                        AudioManager.Instance.PlayWithType(AudioClipType.AUDIOCLIP_ICE_FILLING, AudioType.AUDIOTYPE_EFFECT);
                    }
                    break;
            }
        }
    }

    private Platform[] ColumnAhead()
    {
        Platform[][] platforms = GameController.Instance().platforms;
        int index = currentIndex + forewardNum;
        if (!isGameBegin || isDie || platforms == null || index >= platforms.Length)
        {
            return null;
        }
        return platforms[index];
    }

    /// <summary>
    /// An armed trap (one that still has its collider) kills the hero.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collisionInfo)
    {
        GameObject other = collisionInfo.collider.gameObject;
        if (other.GetComponent<TrapBottom>() != null || other.GetComponent<TrapTop>() != null)
        {
            AudioManager.Instance.PlayWithType(AudioClipType.AUDIOCLIP_TRAP_DIE, AudioType.AUDIOTYPE_EFFECT);
            HeroDie(DieType.DIE_COLLISION);
        }
    }

    public void HeroDie(DieType type)
    {
        if (isFinish)
        {
            return;
        }
        isDie = true;
        isFinish = true;
        rb2d.velocity = Vector2.zero;
        Distance.Instance.SaveData();
        AudioManager.Instance.PlayFail();
        BearDie bearDie = transform.Find("BearDie").GetComponent<BearDie>();
        bearDie.gameObject.SetActive(true);
        bearDie.Play(rb2d, transform.position, type);
    }

    public void HeroSuccess()
    {
        if (isFinish)
        {
            return;
        }
        isFinish = true;
        isGameBegin = false;
        rb2d.velocity = Vector2.zero;
        Distance.Instance.SaveData();
        AudioManager.Instance.PlayWin();
        ShowResult();
    }

    /// <summary>
    /// Only for a finished run: a splash left over from a run restarted during it is ignored.
    /// </summary>
    public void ShowResult()
    {
        if (isFinish)
        {
            Pause.Instance.ShowResult();
        }
    }

    public void PauseGame()
    {
        Time.timeScale = 0;
        AudioManager.Instance.PauseBG();
    }

    /// <summary>
    /// After a finished run the run starts again in place: the hero back at the start column and
    /// every counter reset, waiting for StartGame.
    /// </summary>
    public void ResumeGame()
    {
        if (!isFinish)
        {
            AudioManager.Instance.ResumeBG();
            return;
        }
        int reachedIndex = currentIndex;
        isDie = false;
        isFinish = false;
        isGameBegin = false;
        transform.Find("BearDie").gameObject.SetActive(false);
        transform.Find("Polar bear").gameObject.SetActive(true);
        transform.Find("FallDownDie").gameObject.SetActive(false);
        rb2d.velocity = Vector2.zero;
        rb2d.gravityScale = gravityScale;
        transform.position = new Vector3(GameController.Instance().platformWidth * startIndex, startPosition.y, startPosition.z);
        currentIndex = startIndex;

        platformPool.ReStart(reachedIndex);
        Energy.Instance().ReStart();
        Distance.Instance.ReStart();
        TriggerLine.Instance().ReStart();
        WeatherManager.Instance().Reset();
        AudioManager.Instance.ResetBG();
        Loading.Instance.ReStart();
        Camera.main.GetComponent<CameraController>().StartMove();
    }
}
