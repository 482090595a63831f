// The host's stand-in for the tutorial's objects: the tutorial manager with each step's action wired
// to its Step method, and its overlays (talk dialog, tap hint, drag hand, tap block, balloon) whose
// buttons move the tutorial on; the name dialog that it shows; and the menu scene's camera.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class TutorialPrefabs
{
    public static void Register()
    {
        Resources.RegisterPrefab("Tutorial/TutorialManager", TutorialManager);
        Resources.RegisterPrefab("Dialog/EnterNameDialog", EnterNameDialog);
    }

    // The name's warning label is hidden (scale 0) until a name out of the limits pops it up.
    private static GameObject EnterNameDialog()
    {
        var dialog = Prefabs.Child<EnterNameDialog>(null, "EnterNameDialog");
        var label = Prefabs.Child<Text>(dialog.gameObject, "lblRequire");
        label.text = "The name must have 6 to 32 characters";
        label.transform.localScale = Vector3.zero;
        Set(dialog, "lblRequire", label.transform);
        return dialog.gameObject;
    }

    // The menu scene's camera: the map's nodes are seen through it.
    public static void MenuCamera()
    {
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0f, 0f, -10f);
        cam.AddComponent<Camera>();
    }

    private static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    private static GameObject TutorialManager()
    {
        var go = Prefabs.Child(null, "TutorialManager");
        var manager = go.AddComponent<TutorialManager>();
        manager.listTutorialEvent = new List<TutorialEvent>();
        for (int i = 0; typeof(TutorialManager).GetMethod("Step" + i) != null; i++)
        {
            var step = new TutorialEvent();
            step.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), manager, "Step" + i));
            manager.listTutorialEvent.Add(step);
        }
        var blockClick = Prefabs.Child(go, "goBlockClick");
        blockClick.SetActive(false);
        Set(manager, "goBlockClick", blockClick);

        var ui = Prefabs.Child<TutorialUI>(go, "TutorialUI");
        Set(manager, "tutorialUI", ui);
        UnityAction next = manager.OnNextStep;

        var talk = Prefabs.Child<TutorialUITalkDialog>(ui.gameObject, "talkTut");
        var dialog = Prefabs.Child(talk.gameObject, "goDialog");
        Set(talk, "goDialog", dialog);
        var transName = Prefabs.Child(dialog, "transName");
        Set(talk, "transName", transName.transform);
        Set(talk, "txtStepName", Prefabs.Child<Text>(transName, "txtStepName"));
        Set(talk, "txtStepDescription", Prefabs.Child<Text>(dialog, "txtStepDescription"));
        Set(talk, "transContent", Prefabs.Child(dialog, "transContent").transform);
        var btnNext = Prefabs.Child<Button>(dialog, "btnNextStep");
        btnNext.onClick.AddListener(next);
        Set(talk, "btnNextStep", btnNext);
        Set(ui, "talkTut", talk);

        var tap = Prefabs.Child<TutorialUITapInfo>(ui.gameObject, "tapTut");
        var goTap = Prefabs.Child(tap.gameObject, "goTap");
        Set(tap, "goTap", goTap);
        Set(tap, "transTap", Prefabs.Child(goTap, "transTap").transform);
        Set(tap, "txtDescription", Prefabs.Child<Text>(goTap, "txtTapDescription"));
        Set(ui, "tapTut", tap);

        var drag = Prefabs.Child<TutorialUIDragInfo>(ui.gameObject, "dragTut");
        var goDrag = Prefabs.Child(drag.gameObject, "goDrag");
        Set(drag, "goDrag", goDrag);
        var hand = Prefabs.Child<Image>(goDrag, "imgHand");
        Set(drag, "imgHand", hand);
        Set(drag, "transHand", hand.transform);
        Set(drag, "spriteNormalHand", new Sprite { name = "hand_normal" });
        Set(drag, "spriteClickedHand", new Sprite { name = "hand_clicked" });
        Set(ui, "dragTut", drag);

        var block = Prefabs.Child<TutorialUITapBlock>(ui.gameObject, "tapBlock");
        var goTapBlock = Prefabs.Child(block.gameObject, "goTapBlock");
        Set(block, "goTapBlock", goTapBlock);
        var circle = Prefabs.Child<Button>(goTapBlock, "btnTapBlock");
        circle.onClick.AddListener(next);
        Set(block, "transCircle", circle.transform);
        var description = Prefabs.Child(goTapBlock, "transDescription");
        Set(block, "transDescription", description.transform);
        Set(block, "txtDescription", Prefabs.Child<Text>(description, "txtBlockDescription"));
        Set(ui, "tapBlock", block);

        var balloon = Prefabs.Child<TutorialUIBalloonInfo>(ui.gameObject, "balloonTut");
        var goBalloon = Prefabs.Child(balloon.gameObject, "goBalloon");
        Set(balloon, "goBalloon", goBalloon);
        var balloonCircle = Prefabs.Child<Button>(goBalloon, "btnBalloon");
        balloonCircle.onClick.AddListener(balloon.OnCLick);
        Set(balloon, "transCircle", balloonCircle.transform);
        var transBalloon = Prefabs.Child(balloonCircle.gameObject, "transBalloon");
        Set(balloon, "transBalloon", transBalloon.transform);
        Set(balloon, "txtDescription", Prefabs.Child<Text>(transBalloon, "txtBalloonDescription"));
        Set(ui, "balloonTut", balloon);
        return go;
    }
}
