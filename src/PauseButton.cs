/*
 * Pause button that hides itself in Awake and registers as Instance; a mouse press on its collider
 * and a UI Click both call Pause.PauseGame.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour 
{
    static PauseButton instance = null;

    public static PauseButton Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        this.gameObject.SetActive(false);
        instance = this;
    }

    private void OnMouseDown()
    {
        Pause.Instance.PauseGame();
    }

    public void Click()
    {
        Pause.Instance.PauseGame();
    }
}
