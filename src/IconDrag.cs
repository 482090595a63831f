using UnityEngine;

/// <summary>
/// The icon dragged over the field to place a card; its colour tells whether it can be dropped there.
/// </summary>
public class IconDrag : MonoBehaviour
{
    [System.NonSerialized]
    public Transform trans;
    public SpriteRenderer spriteIcon;
    public Color colorDeployable = Color.white;
    public Color colorNotDeployable = Color.red;

    private void Awake()
    {
        trans = transform;
    }

    public void SetState(bool isDeployable)
    {
        spriteIcon.color = isDeployable ? colorDeployable : colorNotDeployable;
    }
}
