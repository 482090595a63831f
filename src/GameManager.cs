using UnityEngine;

/// <summary>
/// Lives for the whole run, with the other managers on its object, and holds what a play session
/// is about. It picks where the player's data is kept: on the device (offline).
/// </summary>
public class GameManager : SingletonMono<GameManager>
{
    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
        gameObject.AddComponent<DataBaseOfflineAction>();
    }
}
