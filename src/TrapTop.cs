/*
 * Switches a trap between intact, with its sprites and a BoxCollider2D, and broken, where the
 * collider is removed and the DragonBones Break animation plays once; a missing collider marks the
 * broken state.
 */
using UnityEngine;
using DragonBones;

public class TrapTop : MonoBehaviour
{

    private SpriteRenderer spriteRenderer;
    private GameObject spriteObject;
    private GameObject trapAnim;
    private GameObject highLightObject;

    private UnityArmatureComponent armatureComponent;

    void Awake()
    {

        spriteObject = transform.Find("xianjing").gameObject;
        highLightObject = transform.Find("xianjingfaguang").gameObject;
        trapAnim = transform.Find("TrapAnim").gameObject;

        // The skeleton is loaded at 0.01 scale through the shared factory.
        UnityFactory.factory.LoadDragonBonesData("DragonBones/trapTop/trapTop_ske", null, 0.01f);
        UnityFactory.factory.LoadTextureAtlasData("DragonBones/trapTop/trapTop_tex", null, 0f);

        armatureComponent = UnityFactory.factory.BuildArmatureComponent("trapTop", "trapTop", null, null, trapAnim);

        // Deactivated after building so the armature stays hidden until Play.
        trapAnim.SetActive(false);

        armatureComponent.animation.Stop(null);
    }


    public void Test()
    {
        Play();
    }

    public void ReStart()
    {
        // A missing collider marks the broken state; an intact trap is left as it is.
        if (gameObject.GetComponent<BoxCollider2D>() == null)
        {
            this.gameObject.AddComponent<BoxCollider2D>();
            BoxCollider2D bc2d = this.GetComponent<BoxCollider2D>();
            bc2d.offset = new Vector2(0, -0.56f);
            bc2d.size = new Vector2(0.62f, 0.08f);

            spriteObject.SetActive(true);
            highLightObject.SetActive(true);
            trapAnim.SetActive(false);
        }
    }

    public void Play()
    {
        spriteObject.SetActive(false);
        highLightObject.SetActive(false);
        Destroy(gameObject.GetComponent<BoxCollider2D>());
        trapAnim.SetActive(true);
        armatureComponent.animation.Play("Break", 1);
    }
}
