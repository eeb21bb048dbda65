/*
 * Collects a star once when the hero or a child of it touches it: frees its pool slot, lights
 * energy, hides it and plays a sound; Recyle re-arms it when it is placed again.
 */
using UnityEngine;

public class Star : MonoBehaviour {
    private bool isAdd;

    public void OnTriggerEnter2D(Collider2D other) {
        if (!isAdd) {
            // Accepts the hero or a direct child of the hero.
            if (other.gameObject.GetComponent<Hero>() != null || other.gameObject.transform.parent != null && other.gameObject.transform.parent.gameObject.GetComponent<Hero>() != null) {
                isAdd = true;
                
                // Lets the pool hand this star to another column.
                GetComponent<Platform>().use = false;
                
                Energy.Instance().LightEnergy();
                gameObject.SetActive(false);
                AudioManager.Instance.PlayWithType(AudioClipType.AUDIOCLIP_STAR, AudioType.AUDIOTYPE_EFFECT, 0, 1);
            }
        }
    }

    public void Recyle() {
        isAdd = false;
    }
}
