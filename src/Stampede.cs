/*
 * Makes a platform drop and bounce on a spring when first landed on, and returns it to rest on
 * Recycle. All instances share one static pool of static anchor bodies; a collision takes a free
 * anchor, places it four units above the platform and joins the platform to it with an undamped
 * spring, and Recycle deactivates the anchor to free it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stampede : MonoBehaviour {
    Animator anim;
    
    Hero hero;
    Vector3 vecInit;
    private int count;
    private bool canShow = true;

    private SpringJoint2D sJoint;
    /// <summary>
    /// Shared by all platforms; the first Awake fills it with 10 anchors, and it grows when all are
    /// in use.
    /// </summary>
    private static List<GameObject> SpringJiontConnect;

    private void Awake() {
        if (SpringJiontConnect == null)
        {
            SpringJiontConnect = new List<GameObject>();
            for(var i = 0; i < 10; i++)
            {
                GenerateSpringJiont();
            }
        }
    }

    private GameObject GenerateSpringJiont() {
        GameObject go = new GameObject("SpringJiontConnect");
        go.AddComponent<Rigidbody2D>();
        Rigidbody2D rg = go.GetComponent<Rigidbody2D>();
        rg.bodyType = RigidbodyType2D.Static;
        go.SetActive(false);
        SpringJiontConnect.Add(go);
        return go;
    }

    private Rigidbody2D GetSpringObj() {
        GameObject go = null;
        for(var i = 0; i < SpringJiontConnect.Count; i++) {
            GameObject item = SpringJiontConnect[i];
            // Destroyed anchors, such as those lost in a scene change, test as null and are
            // dropped.
            if (!item)
            {
                SpringJiontConnect.RemoveAt(i);
            }
            else if (!item.activeSelf) {
                // Keeps the last inactive anchor found.
                go = item;
            }
        }
        if (go == null) {
            go = GenerateSpringJiont();
        }

        go.transform.position = new Vector3(transform.position.x, transform.position.y + 4, transform.position.z);
        go.SetActive(true);
        return go.GetComponent<Rigidbody2D>();
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Quaternion z is nonzero only when the platform is rotated about z, and a tilted platform
        // is not triggered.
        if (transform.rotation.z != 0f)
        {
            return;   
        }

        hero = GameObject.Find("Hero").GetComponent<Hero>();
        if (hero != null && hero.isGameBegin && canShow)
        {
            // canShow makes it trigger only once until Recycle.
            canShow = false;
            Rigidbody2D sp = GetSpringObj();

            Rigidbody2D rg = gameObject.GetComponent<Rigidbody2D>();
            rg.gravityScale = 2f;
            rg.bodyType = RigidbodyType2D.Dynamic;

            // The joint is added on the first trigger and reused afterwards with the new anchor.
            if (gameObject.GetComponent<SpringJoint2D>() == null)
            {
                gameObject.AddComponent<SpringJoint2D>();
                sJoint = gameObject.GetComponent<SpringJoint2D>();
                sJoint.connectedBody = sp;
                // Zero damping with frequency 3 keeps it oscillating.
                sJoint.dampingRatio = 0;
                sJoint.frequency = 3;
            }
            else {
                sJoint.connectedBody = sp;
            }
        }
    }

    public void Recycle() {
        // A kinematic body ignores gravity and the spring, so the platform stops moving.
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;

        if (sJoint && sJoint.connectedBody != null)
        {
            sJoint.connectedBody.gameObject.SetActive(false);
            sJoint.connectedBody = null;
        }

        canShow = true;
    }
}
