/*
 * Keeps a pool of five meteor objects, created inactive at this object's position in Awake. Show
 * launches the first one ahead of the hero and Hidden deactivates it. Update deactivates the
 * meteor at curIndex once it falls below y = 2.45; curIndex is never changed here, so all three
 * act on element 0.
 */
using UnityEngine;


using System.Collections.Generic;

 

public class Meteor: MonoBehaviour

{

    public GameObject meteor;

    private static Meteor mInstance;




    private List<GameObject> mList;

    private int curIndex;


    public static Meteor Instance()

    {

        return mInstance;

    }



    void Awake()

    {

        mInstance = this;

        InitMeteor();

    }
    void Update()
    {
        if(mList[curIndex].transform.position.y<2.45f){
            mList[curIndex].SetActive(false);
        }
    }





    public void InitMeteor()

    {

        mList = new List<GameObject>();

        for (int i = 0; i < 5; i++)

        {

            GameObject go = GameObject.Instantiate(meteor, this.transform.position, this.transform.rotation) as GameObject;

            go.SetActive(false);

            mList.Add(go);

        }



    }

    public void Hidden()

    {

        mList[0].SetActive(false);

    }



    public void Show()

    {


        // With currentIndex 10, platformWidth 5 and a draw of 7, randomX = 7 + 50 + 8 = 65, and
        // the meteor appears at x = 70.
        float randomX = UnityEngine.Random.Range(5f, 10f)+Hero.currentIndex*GameController.Instance().platformWidth+8;

       
        GameObject go = mList[0];

        go.SetActive(true);

        Rigidbody2D body = go.GetComponent<Rigidbody2D>();

        go.transform.position = new Vector3(randomX + 5, this.transform.position.y + 5f, this.transform.position.z);

        body.velocity = Vector2.zero;

        // Zeroing the angles first makes the -85 degree turn absolute instead of adding to the
        // last show's rotation.
        go.transform.localEulerAngles = Vector3.zero;

        float x = -60 / 160.0f;

        float y = -30 / 160.0f;



        // Initial velocity is (-0.375, -0.1875), twice as fast sideways as downward.
        body.velocity = new Vector2(x, y);

        go.transform.Rotate(new Vector3(0, 0, -85));
    }
}
