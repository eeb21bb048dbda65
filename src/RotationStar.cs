/*
 * Spins the star about z by rate degrees every frame, so its speed depends on frame rate; Pause
 * and Revert play the default clip or StarRevert on this object's Animation when one is present.
 */
using UnityEngine;

public class RotationStar : MonoBehaviour
{
    public GameObject star;
    private Animation anim;
    private static RotationStar instance;
    public static RotationStar Instance
    {
        get { return instance; }
    }
    public float rate = 1.0f;

    void Awake()
    {
        anim = GetComponent<Animation>();
        instance = this;

    }

    public void Pause()
    {
        if (anim != null)
        {
            anim.Play();
        }

    }
    public void Revert()
    {
        if (anim != null)
        {
            anim.Play("StarRevert");
        }
    }


    void Update()
    {
        SwingOpen();

    }

    void SwingOpen()
    {
        star.transform.Rotate(new Vector3(0, 0, rate));
    }
}
