using UnityEngine;

/// <summary>
/// Follows the hero's x until StopMove; StartMove follows again after a restart.
/// </summary>
public class CameraController : MonoBehaviour
{
    private bool blMove = true;
    private float offsetX;

    void Start()
    {
        offsetX = transform.position.x - Hero.Instance.transform.position.x;
    }

    void Update()
    {
        if (blMove)
        {
            transform.position = new Vector3(Hero.Instance.transform.position.x + offsetX, transform.position.y, transform.position.z);
        }
    }

    public void StopMove()
    {
        blMove = false;
    }

    public void StartMove()
    {
        blMove = true;
    }
}
