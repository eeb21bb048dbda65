/*
 * Shows the player's energy count. Awake finds the Number child's Text and Animation, loads the
 * saved count through ReStart and registers the static instance. LightEnergy adds one to both the
 * total and this session's gain, updates the text and plays the animation.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Energy : MonoBehaviour {

	private Text txtNumber;
	private Animation anim;

	private long number=0;
	private long gainNumber=0;

	public Sprite lightSprite;

	private static Energy _object;
	public long Number
	{
		get{return number;}
	}

	public long GainNumber
	{
		get{return gainNumber;}
	}

	public void Awake()
	{
		txtNumber = transform.Find("Number").gameObject.GetComponent<Text>();
		anim = transform.Find("Number").gameObject.GetComponent<Animation>();
		ReStart();
		_object=this;
	}

	public void ReStart()
	{
		gainNumber=0;
		number=PlayerPrefsManager.GetEnergyMe();
		txtNumber.text=number+"";
	}

	public static Energy Instance()
	{
		return _object;
	}

	public void LightEnergy()
	{
		gainNumber++;
		number++;
		txtNumber.text=number+"";
		anim.Play();
	}

	public static int[] stars=new int[5];

	private Dictionary<int,int> energyPositions;
}
