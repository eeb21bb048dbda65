/*
 * Marker that rides 2.005 units ahead of the hero and shows by its opacity whether the platform
 * forewardNum steps ahead needs a tap. FixedUpdate follows the hero until Hero.currentIndex
 * reaches the end index, then hides and deactivates the marker, and ReStart turns it back on.
 * Reset sets alpha 1 when that platform holds a listed tap type and 0.3 otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerLine : MonoBehaviour 
{
	private bool isTriggerLine=false;
	private Color oldColor;
	//单利
	private static TriggerLine mInstance;
	private bool blActive=true;
	public static TriggerLine Instance(){
		return mInstance;
	}

	void Awake()
	{
		mInstance=this;
	}
	
	void Start()
	{
		// Only the rgb of this color is reused; every assignment supplies its own alpha.
		oldColor=gameObject.GetComponent<Renderer>().material.color;
		gameObject.SetActive(true);
		gameObject.GetComponent<SpriteRenderer>().color=new Color(oldColor.r,oldColor.g,oldColor.b,0.3f);
	}

	public void ReStart()
	{
		blActive=true;
		gameObject.SetActive(true);
		gameObject.GetComponent<SpriteRenderer>().color=new Color(oldColor.r,oldColor.g,oldColor.b,0.3f);
	}

	void FixedUpdate()
	{
		if(blActive==false || Hero.Instance==null)
			return;
		if(Hero.currentIndex==GameController.Instance().GetEndIndex())
		{
			gameObject.SetActive(false);
			blActive=false;
		}
		else
		{
			Vector3 pos=Hero.Instance.transform.position;
			transform.position=new Vector3(pos.x+2.005f,transform.position.y,transform.position.z);
		}
	}

	public void Reset()
	{
		if(blActive==false)
			return;

		// With currentIndex 3 and forewardNum 2 this is 5; if the end index is 5 or less, the line
		// hides but blActive stays true.
		int index=Hero.currentIndex+Hero.Instance.forewardNum;

		if(index>=GameController.Instance().GetEndIndex())
		{
			gameObject.SetActive(false);
			return;
		}


		bool found=false;
		List<int> clickTypes=new List<int>(){IDS.VARY_BINGMIAN,IDS.VARY_XUANBING,IDS.BROKEN_BINGMIAN,IDS.BROKEN_XUANBING,IDS.BINGMIAN_TRAP_BOTTOM,IDS.XUANBING_TRAP_BOTTOM,IDS.CLEARABLE_TRAP_TOP,IDS.VARY_BROKEN_BINGMIAN,IDS.VARY_BROKEN_XUANBING};

		//相对于当前索引，看看是否存在需要点击生成的东西
		foreach(Platform elem in GameController.Instance().platforms[index])
		{
			if(clickTypes.IndexOf(elem.platformType)!=-1)
			{
					found=true;
					break;
			}
		}
		GetComponent<SpriteRenderer>().color=found?new Color(oldColor.r,oldColor.g,oldColor.b,1f):new Color(oldColor.r,oldColor.g,oldColor.b,0.3f);
	}
}
