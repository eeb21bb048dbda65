using UnityEngine;

public class LoadingCicle : MonoBehaviour 
{
    /// <summary>
    /// Degrees per rendered frame, so the speed follows the frame rate: 90° per second at 60 fps.
    /// </summary>
    Vector3 rorationSpeed = new Vector3(0f, 0, -1.5f);
	
	// Update is called once per frame
	void Update () {
        if (gameObject.activeInHierarchy)
        {
            transform.Rotate(rorationSpeed);
        }
    }
}
