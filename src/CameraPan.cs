using UnityEngine;

/// <summary>
/// The world map's camera: centred on a point of the map, keeping its own depth.
/// </summary>
public class CameraPan : MonoBehaviour
{
    public void SetCameraPos(float x, float y)
    {
        transform.localPosition = new Vector3(x, y, transform.localPosition.z);
    }
}
