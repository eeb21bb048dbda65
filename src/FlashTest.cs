using UnityEngine;

public class FlashTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// PlayFlash and ActionA both trigger FlashA only. None of these hooks randomise the position
    /// or play sound.
    /// </summary>
    public void PlayFlash()
    {
        FlashManager.Instance().PlayFlashA();
    }

    public void ActionA()
    {

        FlashManager.Instance().PlayFlashA();
    }
    public void ActionB()
    {
        FlashManager.Instance().PlayFlashB();
    }
}
