using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pages through its mask/content, one page (this node's width) at a time: Init sets the number of
/// pages and shows one, OnUp and OnNext move one page back or forward and stop at the ends.
/// </summary>
public class SliderControl : MonoBehaviour
{
    int count;
    int index;

    public void Init(int count, int index)
    {
        this.count = count;
        this.index = index;
        Content.localPosition = new Vector3(-index * Width, Content.localPosition.y);
    }

    public void OnUp()
    {
        MoveTo(index - 1);
    }

    public void OnNext()
    {
        MoveTo(index + 1);
    }

    void MoveTo(int page)
    {
        index = Mathf.Max(0, Mathf.Min(page, count - 1));
        Content.DOLocalMoveX(-index * Width, 0.3f);
    }

    Transform Content => transform.Find("mask/content");

    float Width => GetComponent<RectTransform>().rect.width;
}
