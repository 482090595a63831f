// The host's stand-in for the prefabs that the code loads through Resources: each builder creates
// the objects and components that the code looks up, and sets only the values the jobs read.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Prefabs
{
    public static void Register()
    {
        // Every view and dialog is at least its own component on a panel; the rest is placeholders.
        foreach (var type in typeof(BaseView).Assembly.GetTypes())
        {
            if (typeof(BaseView).IsAssignableFrom(type) && type != typeof(BaseView)) Register("View/" + type.Name, type);
            if (typeof(BaseDialog).IsAssignableFrom(type) && type != typeof(BaseDialog)) Register("Dialog/" + type.Name, type);
        }
        Resources.RegisterPrefab("View/LoadingView", LoadingView);
        Resources.RegisterPrefab("View/PrefabPlusItem", () => Child(null, "PrefabPlusItem").AddComponent<PrefabPlusItem>().gameObject);
        ShopPrefabs.Register();
        HomePrefabs.Register();
        ShipPrefabs.Register();
        BattlePrefabs.Register();
        FighterPrefabs.Register();
        PvpPrefabs.Register();
        QuestPrefabs.Register();
        DeckPrefabs.Register();
        TutorialPrefabs.Register();
        EventPrefabs.Register();
    }

    private static void Register(string path, Type type) =>
        Resources.RegisterPrefab(path, () => Child(null, type.Name).AddComponent(type).gameObject);

    // A child object on a RectTransform.
    public static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static T Child<T>(GameObject parent, string name) where T : Component => Child(parent, name).AddComponent<T>();

    private static GameObject LoadingView()
    {
        var go = Child(null, "LoadingView");
        var view = go.AddComponent<LoadingView>();
        view.imgLoadingBar = Child<Image>(go, "imgLoadingBar");
        ((RectTransform)view.imgLoadingBar.transform).sizeDelta = new Vector2(600f, 40f);
        view.listImageLoading = new List<Image> { Child<Image>(go, "imgLoading1"), Child<Image>(go, "imgLoading2") };
        return go;
    }
}
