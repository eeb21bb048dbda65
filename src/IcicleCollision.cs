/*
 * On any 2D collision, builds a sprite from a Resources texture on a new "Broken" object under the
 * same parent, at the parent's x, 0.2 above the hit collider's y and one less in z, then plays the
 * icicle sound.
 */
using UnityEngine;

public class IcicleCollision : MonoBehaviour {

    void OnCollisionEnter2D(Collision2D collisionInfo) {
        Vector2 breakVector = collisionInfo.collider.gameObject.transform.position;
        Texture2D tex = (Texture2D)Resources.Load("liehenzhuangzhuzi");
        Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

        GameObject clone = new GameObject("Broken");
        clone.transform.parent = this.transform.parent;
        clone.AddComponent<SpriteRenderer>();
        clone.GetComponent<SpriteRenderer>().sprite = s;
        clone.transform.position = new Vector3(this.transform.parent.position.x, breakVector.y + 0.2f, this.transform.position.z - 1);
        // Caps the local height, e.g. a local y of 3.5 becomes 3.38.
        if (clone.transform.localPosition.y > 3.38f) {
            clone.transform.localPosition = new Vector3(clone.transform.localPosition.x, 3.38f, clone.transform.localPosition.z);
        }
        AudioManager.Instance.PlayWithType(AudioClipType.AUDIOCLIP_ICICLE_COLLISION, AudioType.AUDIOTYPE_EFFECT, 0.0f, 1f);
    }

}
