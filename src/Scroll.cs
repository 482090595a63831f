using UnityEngine;

/// <summary>
/// A paged horizontal scroll: the content holds one page per item, pageWidth apart, and jumping to
/// a page moves the content so that page is in view.
/// </summary>
public class Scroll : MonoBehaviour
{
    public RectTransform content;
    public float pageWidth;

    public int NumberPage { get; private set; }
    public int CurrentIndex { get; private set; }

    public void SetNumberPage(int numberPage)
    {
        NumberPage = numberPage;
    }

    public void JumpToIndex(int index)
    {
        CurrentIndex = Mathf.Clamp(index, 0, System.Math.Max(0, NumberPage - 1));
        content.anchoredPosition = new Vector2(-CurrentIndex * pageWidth, content.anchoredPosition.y);
    }
}
