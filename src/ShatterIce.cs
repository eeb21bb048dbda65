/*
 * Ice trap on a Platform with two looks: at platform height 0 it shows the height0 branch with a
 * DragonBones break animation, and at any other height a sprite with a frame-by-frame break. A
 * collision plays the break, kills the hero and plays a sound, unless the platform has
 * preOperation set. While no break is running, FixedUpdate follows height changes and moves the
 * faguang glow state between the two looks. ToSuibing and ToAibing switch both looks between their
 * suibing and aibing states. When the sprite break ends the object deactivates itself until
 * ReStart.
 */
using UnityEngine;
using DragonBones;

public class ShatterIce : MonoBehaviour 
{
    public Sprite suibing;
    public Sprite aibing;

    int frame = 0;

    Vector3 _vecInit;

    int frameRate = 2;
    int frameNumber;

    int currentTexture = 0;
    public Sprite[] spriteArray;

    SpriteRenderer spriteRenderer;
    bool blPlay = false;

    GameObject spriteObject;
    GameObject faguang;

    Platform platform;

    // 高度低的裂冰
    GameObject height0;
    GameObject breakBingmian;
    GameObject noBreak;
    GameObject height0Faguang;
    UnityArmatureComponent armatureComponent;

    private int lastHeight;

    private void Awake()
    {
        faguang = transform.Find("faguang").gameObject;
        spriteObject = transform.Find("suibingposui").gameObject;
        spriteRenderer = spriteObject.GetComponent<SpriteRenderer>();

        // frameNumber is fixed here, so spriteArray must be assigned before Awake.
        frameNumber = spriteArray.Length;

        platform = GetComponent<Platform>();

        // 裂冰
        height0 = transform.Find("height0").gameObject;
        noBreak = height0.transform.Find("noBreak").gameObject;
        breakBingmian = height0.transform.Find("breakBingmian").gameObject;
        height0Faguang = height0.transform.Find("faguang").gameObject;

        // Loads the skeleton data at a scale of 0.01 and its atlas, then builds the breakBingmian
        // armature under the breakBingmian object and keeps it stopped until Play.
        UnityFactory.factory.LoadDragonBonesData("DragonBones/breakBingmian/breakBingmian_ske", null, 0.01f);
        UnityFactory.factory.LoadTextureAtlasData("DragonBones/breakBingmian/breakBingmian_tex", null, 0f);

        armatureComponent = UnityFactory.factory.BuildArmatureComponent("breakBingmian", "breakBingmian", null, null, breakBingmian);
        armatureComponent.animation.Stop(null);
    }

    private void Start()
    {
        // Starts in step with the current height, so ChangeHeight reacts only to later changes;
        // the glow starts off in both looks.
        lastHeight = platform.platformHeight;

        if (platform.platformHeight == 0)
        {
            spriteObject.SetActive(false);
            faguang.SetActive(false);

            height0.SetActive(true);
        }
        else
        {
            spriteObject.SetActive(true);
            faguang.SetActive(false);

            height0.SetActive(false);
        }
    }

    public void ReStart()
    {
        blPlay = false;
        gameObject.SetActive(true);

        frame = 0;

        // Rewinds the armature to the start of Break; the sprite look is reset by clearing blPlay
        // and frame.
        armatureComponent.animation.GotoAndStopByTime("Break", 0f);
    }

    private void OnCollisionEnter2D(Collision2D collisionInfo)
    {
        Platform platform = transform.GetComponent<Platform>();
        if (platform.preOperation)
        {
            return;
        }

        Play();

        Hero.Instance.HeroDie(DieType.DIE_COLLISION);

        AudioManager.Instance.PlayWithType(AudioClipType.AUDIOCLIP_TRAP_CLEAR, AudioType.AUDIOTYPE_EFFECT);
    }

    public void Test()
    {
        Play();
    }

    // 变成碎冰
    public void ToSuibing()
    {
        // At height 0 faguang is already hidden, so it is changed only for raised platforms.
        if (platform.platformHeight != 0)
        {
            faguang.SetActive(false);
        }

        spriteRenderer.sprite = suibing;

        noBreak.SetActive(false);
        height0Faguang.SetActive(false);

        breakBingmian.SetActive(true);
    }

    // 变成爱冰
    public void ToAibing(bool blFaguan = true)
    {
        // At height 0 faguang is left as it is, and height0Faguang below carries the glow for that
        // look.
        if (platform.platformHeight != 0)
        {
            if (blFaguan)
            {
                faguang.SetActive(true);
            }
            else
            {
                faguang.SetActive(false);
            }
        }

        spriteRenderer.sprite = aibing;

        noBreak.SetActive(true);

        if (blFaguan)
        {
            height0Faguang.SetActive(true);
        }
        else
        {
            height0Faguang.SetActive(false);
        }

        breakBingmian.SetActive(false);
    }

    public void ChangeHeight()
    {
        // Only a change to or from height 0 swaps the looks; a change between two nonzero heights
        // just updates lastHeight.
        if (lastHeight != platform.platformHeight)
        {
            if (platform.platformHeight == 0)
            {
                height0.SetActive(true);
                // Copies the glow state before faguang is turned off, since otherwise it would be
                // lost.
                height0Faguang.SetActive(faguang.activeSelf);

                spriteObject.SetActive(false);
                faguang.SetActive(false);
            }
            else if (lastHeight == 0)
            {
                spriteObject.SetActive(true);

                faguang.SetActive(height0Faguang.activeSelf);

                height0.SetActive(false);
            }

            lastHeight = platform.platformHeight;
        }
    }


    // 裂冰
    public void Play()
    {
        if (platform.platformHeight == 0)
        {
            armatureComponent.animation.Play("Break", 1);
        }
        else
        {
            // currentTexture stays 0, so the break starts from the first sprite; the sprite object
            // moves to this object's x and y with the hero's z.
            spriteRenderer.sprite = spriteArray[currentTexture];

            float z = transform.position.y;

            spriteObject.transform.position = new Vector3(transform.position.x, z, Hero.Instance.transform.position.z);
                    
            blPlay = true;
        }      
    }

    private void FixedUpdate()
    {
        if (blPlay)
        {
            // Each sprite lasts frameRate (2) fixed steps. With 5 sprites, steps 0 to 9 show
            // indices 0 to 4, and step 10 deactivates the object, which also stops FixedUpdate.
            int index = (int)Mathf.Floor(frame / frameRate);

            if (index >= frameNumber)
            {
                gameObject.SetActive(false);
            }
            else
            {
                spriteRenderer.sprite = spriteArray[index];

                frame++;
            }
        }
        else
        {
            // Height changes are followed only while no sprite break is running.
            ChangeHeight();
        }
    }
}
