/*
 * On Awake, spawns 30 copies of the xingxing prefab as children at random local positions (x from
 * -9.5 to 9.5, y from 0 to 5.3). Each copy gets a random uniform scale from 0.36 to 1 and plays
 * one of four named animations at its own random speed.
 */
using UnityEngine;

/// <summary>
/// 主页星星特效
/// </summary>
public class Stars : MonoBehaviour {
	public GameObject xingxing;
	private string[] animNames=new string[]{ "Star36", "Star50", "Star72", "Star100" };//动画名称

	void Awake () {
		int maxAnim= animNames.Length;
		int index=0;
		string curAnimName=string.Empty;
		Animation curAnim=null;
		GameObject obj =null;
		//30个行星
		for (int i = 0; i < 30; i++) {
			obj=Instantiate(xingxing,transform);
			obj.transform.localPosition = new Vector3(Random.Range(-9.5f,9.5f),Random.Range(0f,5.3f),obj.transform.localPosition.z);
			float value=Random.Range(0.36f,1f);
			obj.transform.localScale=new Vector3(value,value,1);
			// Integer Random.Range excludes the upper bound, so the index is 0 to 3.
			index = Random.Range(0,maxAnim);
			curAnimName=animNames[index];
			curAnim = obj.GetComponent<Animation>();
			// The speed is set before Play, so each star runs its clip at its own rate between 0.8
			// and 1.
			curAnim[curAnimName].speed =Random.Range(0.8f,1f);
			curAnim.Play(curAnimName);
		}
	}
	
}
