/*
 * Stops the main camera's CameraController once, when this object's x reaches a threshold set
 * relative to the BackGround object's x.
 */
using UnityEngine;

public class StopMove : MonoBehaviour {


    private bool blStop;
    private GameObject background;
    private float width;

    private void Awake()
    {
        // Integer division: a width of 1950 pixels gives 19, which is halved to 9.5 before four
        // platform widths are subtracted.
        float wigth = Screen.width/100;
        background = GameObject.Find("BackGround");

        width = wigth/2 - GameController.Instance().platformWidth * 4;
    }

    void Update()
    {
        if (!blStop)
        {
            if (transform.position.x <= background.transform.position.x + width)
            {
                Camera.main.gameObject.GetComponent<CameraController>().StopMove();
                blStop = true;
            }
        }
    }
}
