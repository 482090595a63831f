// The host's stand-in for the engine scenes: each builder creates the objects that the scene holds
// and the code looks up.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
    public static void Register()
    {
        SceneManager.RegisterScene("Boot", Boot);
        SceneManager.RegisterScene("Buffer", Buffer);
    }

    // The managers that live for the whole run, under one root kept across scene loads.
    private static void Boot()
    {
        var game = new GameObject("Game");
        game.AddComponent<GameManager>();
        game.AddComponent<LoadSceneManager>();
        game.AddComponent<SoundManager>();
        game.AddComponent<GameTimestampManager>();
        game.AddComponent<AuthenticationController>();
        game.AddComponent<BootLoaderManager>();
        game.AddComponent<EventGameManager>();
        // The scene leaves the event image empty (None reads as a destroyed sprite), so the download runs.
        Object.DestroyImmediate(game.AddComponent<FirebaseStorageManager>().dataImage = new Sprite());
        game.AddComponent<FirebaseDB>();
        game.AddComponent<FireBaseFunctionControl>();
        game.AddComponent<QuestController>();
        game.AddComponent<MainQuestController>();
        game.AddComponent<DailyQuestController>();
        game.AddComponent<Purchaser>();
        game.AddComponent<AdsManager>();
        var canvas = Prefabs.Child(game, "Canvas");
        Prefabs.Child(Prefabs.Child(canvas, "UIRoot"), "ViewManager").AddComponent<ViewManager>().gameObject.AddComponent<Canvas>();
        Prefabs.Child(canvas, "DialogManager").AddComponent<DialogManager>();
        var system = Prefabs.Child(canvas, "SystemUI").AddComponent<SystemUIController>();
        system.prefabPlusItem = Resources.Load<PrefabPlusItem>("View/PrefabPlusItem");
        system.goBlockTouch = Prefabs.Child(system.gameObject, "goBlockTouch");
        system.goBlockTouch.SetActive(false);
        system.goLoadingImage = Prefabs.Child(system.gameObject, "goLoadingImage");
        system.goLoadingImage.SetActive(false);
        HomePrefabs.SystemUI(system);
        PvpPrefabs.Boot(game);
    }

    // The menu scene.
    private static void Buffer()
    {
        new GameObject("Buffer");
        TutorialPrefabs.MenuCamera();
        HomePrefabs.Map();
        FighterPrefabs.MenuShips();
    }
}
