/*
 * Plays a death sequence for the hero held by this object's parent. Play places this object at the
 * given point, keeps the passed body and its gravity scale, then either hides the parent's "Polar
 * bear" child, shows "FallDownDie" and spawns shuiHua at once (DIE_FALL), or freezes the body and
 * starts a lift. FixedUpdate raises the parent over five steps, then PlayDieAnimation restores
 * gravity and spawns shuiHua after the fall time. Play must run before FixedUpdate, which reads
 * the body every step.
 */
using UnityEngine;

public class BearDie : MonoBehaviour {
	public Sprite dieFront;
	public Sprite dieDefault;

	private Rigidbody2D rgbd;
	private float gravityScale;
	public GameObject shuiHua;
	private bool blPlay=false;
	private int frameCount=0;
	private Transform transParent;
	private float move=1f;
	private int frameRate=5;
	private int frameSpriteChange=5;
	private float speed;
	private float diePosY=-0.5f;
	void Awake () 
	{
		// 1/5 = 0.2 units per step, so five steps lift the parent exactly one unit.
		speed=move/frameRate;
	}

	public void Play(Rigidbody2D rgbd2d,Vector3 position,DieType type)
	{
		transform.position=new Vector3(position.x,position.y,transform.parent.position.z-1);
		transParent=transform.parent;

		rgbd=rgbd2d;
		gravityScale=rgbd.gravityScale;

		if(type==DieType.DIE_FALL)
		{
			transParent.Find("Polar bear").gameObject.SetActive(false);
			transParent.Find("FallDownDie").gameObject.SetActive(true);
			PlayShuiHua();
		}
		else
		{
			GetComponent<SpriteRenderer>().sprite=dieDefault;
			rgbd.velocity=Vector2.zero;
			rgbd.gravityScale=0;
			blPlay=true;
		}
	}

	void FixedUpdate()
	{
		if(blPlay)
		{
			if(frameCount==frameSpriteChange)
			{
				GetComponent<SpriteRenderer>().sprite=dieFront;
			}

			if(frameCount<frameRate)
			{
				transParent.position=new Vector3(transParent.position.x,transParent.position.y+speed,transParent.position.z);
				frameCount++;
			}
			else
			{
				Invoke("PlayDieAnimation",0.4f);
				blPlay=false;
			}
		}

		// Integer division: a 1080-pixel-tall screen gives 1080/100/2 = 5, so with camera y 0 the
		// limit is -6.16.
		if(rgbd.gameObject.transform.position.y<-(Screen.height/100/2-Camera.main.transform.position.y+1.16f))
		{
			rgbd.velocity=Vector2.zero;
		}
	}

	void PlayDieAnimation()
	{
		rgbd.gravityScale=gravityScale;
		// Free-fall time sqrt(2h/g) down to diePosY; parent y 1.5 with scale 1 and gravity -9.81
		// gives sqrt(4/9.81), about 0.64 s.
		float time=Mathf.Sqrt(2*(transParent.position.y-diePosY)/Mathf.Abs(gravityScale*Physics2D.gravity.y));
		Invoke("PlayShuiHua", time);
	}

	private void PlayShuiHua()
	{
		Vector3 pos=gameObject.transform.position;
		GameObject obj=(GameObject)Instantiate(shuiHua);
		obj.GetComponent<ShuiHua>().Play(pos);
	}
}
