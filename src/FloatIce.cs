/*
 * Scrolls decorative ice sprites through a 2-unit band centered below the camera. Awake scatters
 * from none up to iceArray.Length sprites, one per equal slice of the 19.2-unit width. FixedUpdate
 * keeps this root on the camera, shifts each sprite left, hides those past the left edge, and
 * every 121 steps may add one past the right edge. Sprites come from a shuffled bag in GetSprite,
 * and objects come from a pool built on the first GetObject call.
 */
using UnityEngine;
using System.Collections.Generic;
public class FloatIce:MonoBehaviour
{
	
	public Sprite[] iceArray;
	private Transform transFloatIce1;
	private Transform transFloatIce2;
	private Transform transFloatIce3;
	
	private float cameraX;
	private GameObject[] objects;

	//图片对应一些个值
	public float z = -300f;				// Z的坐标值，因为子元素没有设置父元素，需要单独控制z
	private float height = 2f;			// 上下活动范围高度（单位米）
	private float centerY = -3.845f;	// 中心线(根据摄像机的坐标动态改进)
	public int maxCount = 6;			// 最大绘制数量
	
	private float pixUnit = 100f;		// 像素换到单位米
	
	
	private float speed = 0.016f;
	private List<GameObject> _list = new List<GameObject>();

	private float screenWidth = 19.2f;//手机竖屏下的宽度
	
	//图片index
	private List<int> indexs = new List<int>();
	//生成respon
	private int geneCount = 120;
	
	void Awake()
	{
		// =0冰图绘制（只绘制当前屏幕中心线上下 height（高度）米内）
		int initNum = UnityEngine.Random.Range(0, (iceArray.Length + 1) * 1000000) / 1000000;

		float heightDiv2 = height / 2;
		float halfWid = screenWidth / 2;
		float nextSprPos = -halfWid;
		
		// initNum is uniform over 0..iceArray.Length: with 3 sprites, Range(0, 4000000)/1000000
		// gives 0 to 3, and at 0 nothing is placed.
		if (initNum != 0)
		{
			// 除以元素个数
			float fSliceWidth = screenWidth / initNum;
			// 往两边分数值
			float edgeFix = -fSliceWidth / 2;
			for (int i = 0; i < initNum; ++i)
			{
				Sprite spr = GetSprite();
				float widthX = spr.rect.width / pixUnit / 2;
				float lengthY = spr.rect.height / pixUnit / 2;
				// Each center lies in the left half of its slice, inset by the half-width; with 2
				// sprites the first slice allows x from -9.6 to -4.8 and the next from 0 to 4.8,
				// before the inset.
				float posX = UnityEngine.Random.Range(nextSprPos + widthX, edgeFix - widthX);
				float posY = UnityEngine.Random.Range(-heightDiv2 + lengthY, heightDiv2 - lengthY);
				GameObject go = GetObject();
				go.transform.position = new Vector3(posX + Camera.main.transform.position.x, centerY + posY + Camera.main.transform.position.y, z);
				
				float scale = UnityEngine.Random.Range(0.5f, 1.0f);
				go.transform.localScale = new UnityEngine.Vector3(scale, scale, scale);
				go.GetComponent<SpriteRenderer>().sprite = spr;
				go.SetActive(true);
				
				_list.Add(go);
				
				nextSprPos = nextSprPos + fSliceWidth;
				edgeFix = edgeFix + fSliceWidth;
			}
		}


		

			cameraX = Camera.main.transform.position.x;
		
	}
	
	
	private GameObject GetObject() {
		
		if (objects == null) {
			// Seven objects (maxCount+1), inactive and parented here; the search below returns the
			// first inactive one among the first maxCount, or null if none is free.
			objects = new GameObject[maxCount+1];
			for(int i =0;i < maxCount+1; i++) {
				GameObject ice = new GameObject("floatIce"+i);
				ice.transform.parent= transform;
				ice.AddComponent<SpriteRenderer>();
				ice.SetActive(false);
				objects[i] = ice;
			}
		}
		
		GameObject obj = null;
		for(int i = 0; i < maxCount; i++) {
			if(!objects[i].activeSelf) {
				obj = objects[i];
				break;
			}
		}
		return obj;
	}


	private Sprite GetSprite()
	{
		// Refilled only when empty, so every sprite is drawn once before any repeats.
		if(indexs.Count==0){
			for(int i=0;i<iceArray.Length;++i)
			{
				indexs.Add(i);
			}
		}
		int temp= UnityEngine.Random.Range(0, indexs.Count * 1000000) / 1000000;
		Sprite sprite=iceArray[indexs[temp]];
		indexs.RemoveAt(temp);

		return sprite;
	}
	
	// Update is called once per frame
	void FixedUpdate()
	{
		// 中心点处理
		transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, z);

		// 主元素移动
		float f = (Camera.main.transform.position.x - cameraX) + speed;
		cameraX = Camera.main.transform.position.x;

		// 遍历冰块
		GameObject delObj = null;
		// Left screen edge relative to the camera. A sprite is dropped once its right edge passes
		// it: camera x 10, sprite x 0 and half-width 0.5 give -9.5, not yet past -9.6.
		float spriteRulerPos = -screenWidth / 2;
		
		foreach(GameObject go in _list)
		{
		
			// 计算活动冰块
			Sprite spr = go.GetComponent<SpriteRenderer>().sprite;
			Rect rect = spr.rect;
			float widthX = rect.width / pixUnit / 2;
			
			// 取得坐标位置
			if (go.transform.position.x + widthX - Camera.main.transform.position.x < spriteRulerPos)
			{
				// 删除
				go.SetActive(false);
				// Removal waits until after the loop because a List cannot change inside foreach.
				delObj = go;
			}
			else
			{
				// 移动
				go.transform.position = new Vector3(go.transform.position.x - f, go.transform.position.y, z);
			}
		}
		
		// 生成新的冰块
		if (geneCount == 0)
		{
			int num = UnityEngine.Random.Range(0, (iceArray.Length + 1) * 1000000) / 1000000;
			
			if (num != 0 && num > _list.Count)
			{
				if( _list.Count == 0 )
				{
					Generate();
				}
				else
				{
					float sliceWidth = screenWidth / num;
					// Start of the last slice relative to the camera: num 4 gives 3*4.8-9.6 = 4.8,
					// so the newest sprite must move left of 4.8 before another appears.
					float targetPos = (num-1) * sliceWidth - screenWidth / 2;
					if(_list[_list.Count-1].transform.position.x <= targetPos + Camera.main.transform.position.x)
					{
						Generate();
					}
				}
				
			}
			
			geneCount = 120;
		}
		else
		{
			geneCount--;
		}
		
		// 如果有元素删除，则重置
		if (delObj)
		{
			_list.Remove(delObj);
		}
	}
	
	private void Generate(Sprite sprite = null, int index = 0)
	{
		float heightdiv2 = height / 2;
		
		if (sprite == null)
		{
			sprite = GetSprite();
		}
		
		float widthX = sprite.rect.width / pixUnit / 2;
		float lengthY = sprite.rect.height / pixUnit / 2;
		// Starts half a width past the right edge so the sprite enters from off screen.
		float orgPos = screenWidth/2 + widthX;
		
		float posY = UnityEngine.Random.Range(-heightdiv2 + lengthY, heightdiv2 - lengthY);
		
		GameObject go = GetObject();
		go.transform.position = new Vector3(orgPos + Camera.main.transform.position.x, centerY + posY + Camera.main.transform.position.y,z);
		
		// 缩放
		float scale = UnityEngine.Random.Range(0.5f, 1.0f);
		go.transform.localScale = new UnityEngine.Vector3(scale, scale, scale);
		// 换图片
		go.GetComponent<SpriteRenderer>().sprite= sprite;
		go.SetActive(true);
		
		_list.Add(go);
	}
}
