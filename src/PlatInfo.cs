/*
 * Plain serializable record of one platform's position, speeds, tap and death state, type, height
 * and decoration, with no logic of its own.
 */
using UnityEngine;
using System;

/// <summary>
/// Lets Unity serialize these public fields.
/// </summary>
[Serializable]
public  class PlatInfo  {

	public int index;

	public Vector2 position;

	public float offsetY;

	public int speedType;

	public int tapSpeedType;

	public Vector2 speed;

    public Vector2 tapSpeed;
	
	public bool isTap;

	public bool isDie;

	public int platformType;

	public int platformHeight;						// 平台高度，方便处理相同高度的装饰物

	public string added;					// 添加的装饰物名称

	public int offsetHeight;				// 与zero轴的偏移高度

	public bool isShow;						// 是否展示
}
