using UnityEngine;

/// <summary>
/// Sizes of the platform grid and the columns of the current run, shared by the level builders,
/// the hero and the trigger line.
/// </summary>
public class GameController
{
    private static GameController gameController;

    public float platformWidth = 1.28f;//一列平台宽度
    public float platformH = 0.64f;//一级平台高度
    public float endPlatWidth = 3.84f;//终点平台宽度

    public Platform[][] platforms;

    /// <summary>
    /// No end platform yet means a column that is never reached.
    /// </summary>
    private int endIndex = int.MaxValue;

    public static GameController Instance()
    {
        if (gameController == null)
        {
            gameController = new GameController();
        }
        return gameController;
    }

    public void SetEndIndex(int index)
    {
        endIndex = index;
    }

    public int GetEndIndex()
    {
        return endIndex;
    }

    /// <summary>
    /// Speed of a moving platform: one height step a second, times the factor (1 normal, 2 tap).
    /// </summary>
    public Vector2 CaculateSpeed(int factor, int type = 0, bool isTap = false, bool isDown = false)
    {
        return new Vector2(0, platformH * factor);
    }
}
