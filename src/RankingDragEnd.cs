/*
 * Asks the ranking screen for its next page when a vertical drag on this object's ScrollRect ends
 * pulled past the bottom edge.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RankingDragEnd : MonoBehaviour, IEndDragHandler
{
    private ScrollRect scroll;

    private void Awake()
    {
        scroll = gameObject.GetComponent<ScrollRect>();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        //下までドラッグしましたら、
        if (scroll.verticalNormalizedPosition < 0)
        {
            Ranking.Instance.RequestNextPage();
        }
    }
}
