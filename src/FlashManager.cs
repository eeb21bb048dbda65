/*
 * Plays a lightning flash: PlayFlash picks one of two flash objects, fires its Animator's
 * PlayTrigger, shifts it sideways by a random amount and plays the flash sound through
 * AudioManager.
 */
using UnityEngine;

public class FlashManager : MonoBehaviour
{
    public GameObject FlashA;

    public GameObject FlashB;

    public static FlashManager mInstance;
    public static FlashManager Instance()
    {

        return mInstance;
    }

    void Awake()
    {
        mInstance = this;

    }


    public void PlayFlash()
    {
        // The integer overload returns 0 or 1; 1 picks FlashA and 0 picks FlashB.
        int index = UnityEngine.Random.Range(0, 2);
        float randomX = UnityEngine.Random.Range(-5f,5f);
        if (index == 1)
        {
            PlayFlashA();
            // The offset is added to the current local x, so shifts accumulate across calls; an
            // offset of 3 moves x from 2 to 5.
            FlashA.transform.localPosition = new Vector3(FlashA.transform.localPosition.x + randomX, FlashA.transform.localPosition.y, FlashA.transform.localPosition.z);
        }
        else
        {
            PlayFlashB();
            FlashB.transform.localPosition = new Vector3(FlashB.transform.localPosition.x+randomX, FlashB.transform.localPosition.y, FlashB.transform.localPosition.z);
        }
        AudioManager.Instance.PlayWithType(AudioClipType.AUDIOCLIP_FLASH, AudioType.AUDIOTYPE_FLASH, 0, 1);
    }
    public void PlayFlashA()
    {

        FlashA.GetComponent<Animator>().SetTrigger("PlayTrigger");
    }
    public void PlayFlashB()
    {

        FlashB.GetComponent<Animator>().SetTrigger("PlayTrigger");
    }
}
