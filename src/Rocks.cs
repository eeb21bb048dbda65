/*
 * Drifts a stream of pooled rock objects across the view from random edges. Awake makes two hidden
 * clones of each prefab, grouped by prefab index, then starts one rock at once and another after a
 * random delay of up to four seconds. Create takes an inactive clone from the pool, cloning more
 * when none is free, places it on a random edge and stores its per-frame step in speeds at the
 * same index as the rock in currents. Update moves each rock by its step every frame. Once a rock
 * leaves the box of ±10.4 by ±6, Update deactivates it, removes it from both lists and schedules a
 * replacement after a random delay.
 */
using UnityEngine;
using DragonBones;
using DG.Tweening;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class Rocks : MonoBehaviour
{
    public GameObject[] rocks;

    Dictionary<int, List<GameObject>> instances;
    List<GameObject> currents;
    List<Vector3> speeds;
    /// <summary>
    /// Clones made per prefab up front; GetIndex makes more on demand.
    /// </summary>
    int instanceCounte = 2;

    void Awake()
    {
        instances = new Dictionary<int, List<GameObject>>();
        for (int i = 0; i < instanceCounte; ++i)
        {
            for (int j = 0; j < rocks.Length; ++j)
            {
                Generate(j);
            }
        }

        currents = new List<GameObject>();
        speeds = new List<Vector3>();
        Create();
        Invoke("Create", Random.Range(0, 4.0f));
    }

    GameObject Generate(int index)
    {
        List<GameObject> list = null;
        if (instances.ContainsKey(index))
        {
            list = instances[index];
        }
        else
        {
            list = new List<GameObject>();
            instances.Add(index, list);
        }

        GameObject instance = GameObject.Instantiate(rocks[index], transform);
        instance.SetActive(false);
        list.Add(instance);
        return instance;
    }

    /// <summary>
    /// Returns the first inactive clone of the prefab and activates it, so an active clone is never
    /// handed out twice.
    /// </summary>
    GameObject GetIndex(int index)
    {
        GameObject instance = null;
        if (instances.ContainsKey(index))
        {
            foreach (var item in instances[index])
            {
                if (item.activeSelf == false)
                {
                    instance = item;
                    break;
                }
            }
        }
        if (instance == null)
        {
            instance = Generate(index);
        }
        instance.SetActive(true);
        return instance;
    }

    void Create()
    {
        int index = Random.Range(0, rocks.Length);
        GameObject instance = GetIndex(index);

        float pX = 0;
        float pY = 0;

        float sX = 0.01f;
        float sY = Random.Range(0.005f, 0.02f);

        // Random.Range with int arguments excludes the upper bound, so the side is 1 to 4: top,
        // right, bottom or left.
        switch (Random.Range(1, 5))
        {
            case 1:
                pX = Random.Range(-9.6f, 9.6f);
                instance.transform.position = new Vector3(pX, 6, instance.transform.position.z);

                sY = -sY;
                // The horizontal step points toward the centre: a rock starting right of centre
                // moves left, e.g. pX = 3 gives sX = -0.01.
                if (pX >= 0)
                {
                    sX = -sX;
                }
                break;
            case 2:
                pY = Random.Range(-6, 6f);
                instance.transform.position = new Vector3(10.4f, pY, instance.transform.position.z);

                sX = -sX;

                // Rocks from the side edges drift slowly and vertically toward the centre line,
                // e.g. pY = 2 gives a downward step.
                sY = Random.Range(0.001f, 0.01f);
                if (pY >= 0)
                {
                    sY = -sY;
                }
                break;
            case 3:
                pX = Random.Range(-9.6f, 9.6f);
                instance.transform.position = new Vector3(pX, -6, instance.transform.position.z);
                if (pX >= 0)
                {
                    sX = -sX;
                }

                break;
            case 4:
                pY = Random.Range(-6, 6f);
                instance.transform.position = new Vector3(-10.4f, pY, instance.transform.position.z);
                sY = Random.Range(0.001f, 0.01f);
                if (pY > 0)
                {
                    sY = -sY;
                }
                break;
        }

        Vector3 speed = new Vector3(sX, sY, 0);

        // currents and speeds are parallel lists: index i in one matches index i in the other, so
        // both are removed together.
        currents.Add(instance);
        speeds.Add(speed);
    }

    void Update()
    {
        for (int i = 0; i < currents.Count; ++i)
        {
            GameObject instance = currents[i];
            // Rocks spawn exactly on the boundary, and the strict > test keeps them alive on their
            // first frame.
            if (Mathf.Abs(instance.transform.position.x) > 10.4f || Mathf.Abs(instance.transform.position.y) > 6)
            {
                Invoke("Create", Random.Range(0, 4.0f));
                instance.SetActive(false);
                currents.RemoveAt(i);
                speeds.RemoveAt(i);
            }
            else
            {
                instance.transform.position = instance.transform.position + speeds[i];
            }
        }
    }
}
