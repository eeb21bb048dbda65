/*
 * Switches a floor trap between intact and broken. Intact shows its sprites and has a
 * BoxCollider2D; broken removes the collider, shows the parent's glow object and plays the
 * DragonBones Break animation once. A missing collider marks the broken state, so ReStart only
 * acts after Play.
 */
using UnityEngine;
using DragonBones;

public class TrapBottom : MonoBehaviour
{
    private GameObject spriteObject;
    private GameObject highLightObject;
    private GameObject faguang;

    private GameObject trapAnim;
    private GameObject armatureName;
    private UnityArmatureComponent armatureComponent;

    void Awake()
    {

        spriteObject = transform.Find("xianjing").gameObject;
        highLightObject = transform.Find("xianjingfaguang").gameObject;
        faguang = transform.parent.Find("faguang").gameObject;

        trapAnim = transform.Find("TrapAnim").gameObject;
        trapAnim.SetActive(false);

        // The skeleton is loaded at 0.01 scale; each instance repeats both loads through the
        // shared factory.
        UnityFactory.factory.LoadDragonBonesData("DragonBones/trapBottom/trapBottom_ske", null, 0.01f);
        UnityFactory.factory.LoadTextureAtlasData("DragonBones/trapBottom/trapBottom_tex", null, 0f);

        armatureComponent = UnityFactory.factory.BuildArmatureComponent("trapBottom", "trapBottom", null, null, trapAnim);
        armatureComponent.transform.localPosition = new Vector3(0, -0.45f, 0);

        // Stopped so nothing animates until Play.
        armatureComponent.animation.Stop(null);
    }

    public void ReStart()
    {
        // An intact trap is left untouched; otherwise the collider is rebuilt with a fixed size
        // and offset.
        if (gameObject.GetComponent<BoxCollider2D>() == null)
        {
            this.gameObject.AddComponent<BoxCollider2D>();
            BoxCollider2D bc2d = this.GetComponent<BoxCollider2D>();
            bc2d.offset = new Vector2(0, -0.1f);
            bc2d.size = new Vector2(0.62f, 0.08f);

            spriteObject.SetActive(true);
            highLightObject.SetActive(true);
            faguang.SetActive(false);
            trapAnim.SetActive(false);
        }
    }

    public void Test()
    {
        Play();
    }

    public void Play()
    {
        spriteObject.SetActive(false);
        highLightObject.SetActive(false);
        Destroy(gameObject.GetComponent<BoxCollider2D>());
        faguang.SetActive(true);

        trapAnim.SetActive(true);
        // A play count of 1 runs Break a single time.
        armatureComponent.animation.Play("Break", 1);
    }
}
