/*
 * Turns screen touches into hero commands, ignoring input while the hero is dead, before the game
 * begins or while paused. Only the first frame of a touch sequence acts: one finger moves up or
 * down by screen half, and two fingers fire DoubleTap. A second pass counts touches not ended or
 * canceled, so a finger added later also fires DoubleTap. isTap blocks repeats until the Reset
 * coroutine clears it 0.1 s later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class ButtonAction : MonoBehaviour {
	private Vector3 mousePosition;
	private Vector3 targetPosition;

	//各主角色控制器
	private Rigidbody m_rigidbody;

	//触屏
	private bool isTouchScreen = false;
	private bool isTap=false;
	void Awake()
	{
		Input.multiTouchEnabled = true; 		//多指触控开启
	}

	/// <summary>
	/// 游戏循环过程中 点击响应
	/// </summary>
	void Update()
	{
		if (Hero.Instance.isDie || Hero.Instance.isGameBegin == false||Pause.Instance.Paused) return;

		if (Input.touchCount > 0) 
		{
			// Cleared only when every finger is lifted, so holding a finger does not repeat the
			// command.
			if (isTouchScreen == false)
			{
				isTouchScreen = true;
				Touch curTouch = Input.GetTouch(0);
				curTouch.deltaTime = 0.4f;
				if (Input.touchCount == 1)
				{
					// On a 1080-pixel-wide screen, x 700 is past 540 and calls UpButton.
					if (curTouch.position.x > Screen.width / 2f)
					{
						UpButton();
					}
					else
					{
						DownButton();
					}
				}
				else if(Input.touchCount == 2&&isTap==false)
				{
					//双击，拿绳子挂自己
					isTap=true;
					DoubleTap();
					StartCoroutine(Reset(0.1f));
				}
			}
		}
		else
		{
			isTouchScreen = false;
		}

		int validTouchCount=0;
		for (int i = 0; i < Input.touches.Length; ++i) 
		{
			Touch curTouch = Input.touches[i];
			if(curTouch.phase==TouchPhase.Ended||curTouch.phase==TouchPhase.Canceled)
			{
				continue;
			}
			else
			{
				validTouchCount++;
			}
		}
		if(validTouchCount==2&&isTap==false)
		{
			//双击，拿绳子挂自己
			isTap=true;
			DoubleTap();
			StartCoroutine(Reset(0.1f));
		}

	}
	IEnumerator Reset(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		isTap=false;
	}

	public void DownButton()
	{
		Guide.Instance.Down();
		Hero.Instance.PlatformPositionUP(false);
	}

	public void UpButton()
	{
		Guide.Instance.Up();
		Hero.Instance.PlatformPositionUP(true);
	}

	public void StartGame()
	{
		Hero.Instance.StartGame();
	}

	public void RestartGame()
	{
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

	//双击，拿绳子挂自己
	public void DoubleTap()
	{
	     Guide.Instance.DoubleClick();
		 Hero.Instance.DoubleTap();
	}
}
