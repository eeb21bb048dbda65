/*
 * One-shot splash animation: Play places it one unit above the given point and starts stepping
 * through spriteArray, moving to the next sprite every 3 fixed steps. After the last sprite it
 * asks the hero to show the result and destroys itself.
 */
using UnityEngine;

public class ShuiHua : MonoBehaviour
{
    int frame = 0;

    int frameRate = 3;
    int frameNumber;

    int currentTexture = 0;
    public Sprite[] spriteArray;

    SpriteRenderer spriteRenderer;
    bool blPlay = false;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        frameNumber = spriteArray.Length;

        spriteRenderer.sprite = spriteArray[currentTexture];
    }

    public void Play(Vector3 vecInit)
    {
        float z = vecInit.y + 1f;

        transform.position = new Vector3(vecInit.x, z, vecInit.z);
        blPlay = true;
    }

    private void FixedUpdate()
    {
        if (blPlay)
        {
            // Example: 4 sprites show during steps 0 to 11, and step 12 yields index 4, which ends
            // the animation.
            int index = (int)Mathf.Floor(frame / frameRate);

            if (index >= frameNumber)
            {
                // 显示结果
                Hero.Instance.ShowResult();

                Destroy(gameObject);
            }
            else
            {
                spriteRenderer.sprite = spriteArray[index];

                frame++;
            }
        }
    }

}
