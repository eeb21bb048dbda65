/*
 * Reports the hero's success on any collision with this object.
 */
using UnityEngine;

public class SuccessCollision : MonoBehaviour {
    private void OnCollisionEnter2D(Collision2D collisionInfo)
    {
        Debug.Log("abd");
        Hero.Instance.HeroSuccess();
    }
}
