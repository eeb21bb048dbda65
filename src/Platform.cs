using UnityEngine;

/// <summary>
/// Counts hero contacts by platform type into DataTrackManager's incremental counters on trigger
/// and collision entry. A collision is ignored while the hero is dead; otherwise it snaps the
/// hero's x to a column of width platformWidth, unless this platform's collider is named
/// "BlankArea" or its type is END.
/// </summary>
public class Platform : MonoBehaviour {

	public int index;
	public Vector2 speed;
	public Vector2 tapSpeed;
	public float offsetY;
	public float rotationZ;

	public int platformType;
    public int platformHeight;
    public string added;
    public int offsetHeight;
    public bool changeAble;//是否改变类型
    public string info;
    public bool preOperation;
    public bool use;
    public bool isShow;



    public void OnTriggerEnter2D(Collider2D other) {
		TrackDataWithType(platformType);
	}

	void OnCollisionEnter2D(Collision2D collisionInfo) {
		
		//如果主角死亡，此时主角只需要受重力影响，不再收到碰撞影响，也不再有位置纠正
		if (Hero.Instance.isDie)
			return;

		//位置纠正


		int heroXIndex = xToIndex (Hero.Instance.rb2d.transform.position.x);
		//主角应该出现的x坐标
		float trX = GameController.Instance().platformWidth * heroXIndex;

		// otherCollider is this platform's own collider, so the name and Platform type checked
		// here are this object's.
		if(collisionInfo.otherCollider.gameObject.name != "BlankArea" && collisionInfo.otherCollider.gameObject.GetComponent<Platform>().platformType != IDS.END) {
			Hero.Instance.transform.position = new Vector3(trX, Hero.Instance.transform.position.y, Hero.Instance.transform.position.z);
		}
		TrackDataWithType (platformType);
	}

	/// <summary>
	/// Truncates to a column: with platformWidth 2 and x 3.1, (3.1 + 2) / 2 = 2.55 gives 2, so trX
	/// becomes 4. Only the added width is cast to int; the divisor keeps its fraction.
	/// </summary>
	private int xToIndex(float x){
		float xNum = (x + (int)(GameController.Instance().platformWidth)) / GameController.Instance().platformWidth;
		return (int)xNum;
	}

	/// <summary>
	/// BINGMIAN, ENERGY and any type without a case count nothing.
	/// </summary>
	private void TrackDataWithType(int type){
		switch (type) {
		case IDS.BINGMIAN:
			break;
		case IDS.VARY_BINGMIAN:
			DataTrackManager.Instance ().incrementTrackData.MovingIceTimes += 1;
			break;
		case IDS.XUANBING:
		case IDS.VARY_XUANBING:
			DataTrackManager.Instance ().incrementTrackData.HangingIceTimes += 1;
			break;
		case IDS.XUANBING_TRAP_BOTTOM:
		case IDS.TRAP_TOP:
		case IDS.CLEARABLE_TRAP_TOP:
			DataTrackManager.Instance ().incrementTrackData.TrapTimes += 1;
			break;
		case IDS.ENERGY:
			break;
		case IDS.END:
			DataTrackManager.Instance ().incrementTrackData.SuccessTimes += 1;
			break;
		case IDS.VARY_BROKEN_BINGMIAN:
		case IDS.VARY_BROKEN_XUANBING:
			DataTrackManager.Instance ().incrementTrackData.ShatterIceTimes += 1;
			break;
		}
	}
}
