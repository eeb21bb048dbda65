/*
 * Sets the moon's show and hide Animator triggers and swaps the sprite of its "yueliang" child for
 * one of the moons array.
 */
using UnityEngine;
/// <summary>
///
///  月亮 月亮是几种情况，切换是特效
/// 月亮出隐出 动画
/// </summary>
public class Moon : MonoBehaviour {
	private Animator moonAnimator;///月亮出隐出动画	
	private static Moon  mInstance=null;
	private SpriteRenderer sprite;
	public Sprite[] moons = new Sprite[4];


	public static Moon Instance()
	{
		return mInstance;
	}
	
	void Awake(){
		moonAnimator = transform.GetComponent<Animator>();
		sprite = transform.Find("yueliang").GetComponent<SpriteRenderer>();
		mInstance = this;
	}

	/// <summary>
	///月亮 出隐出 动画
	/// </summary>
	public void MoonHidden()
	{
		moonAnimator.SetTrigger("MoonHidden");
	}
	public void MoonShow()
	{
		moonAnimator.SetTrigger("MoonShow");
	}

	//设置月亮
	public void SetMoon(int index)
	{
		// An index at or beyond the array length is ignored.
		if (index < moons.Length)
		{
			// The renderer is looked up again if it is not cached yet, for example when SetMoon
			// runs before Awake.
			if (sprite == null)
			{
				sprite = transform.Find("yueliang").GetComponent<SpriteRenderer>();
			}
			sprite.sprite = moons[index];
		}
	}
}
