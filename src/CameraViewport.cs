using UnityEngine;

/// <summary>
/// Fits the camera's view to a UI rectangle, so the model it films shows inside that rectangle.
/// </summary>
public class CameraViewport : MonoBehaviour
{
    public Rect viewport;

    public void SetViewport(RectTransform rectTransform)
    {
        Vector3 position = rectTransform.position;
        Rect rect = rectTransform.rect;
        viewport = new Rect(position.x + rect.x, position.y + rect.y, rect.width, rect.height);
    }
}
