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
        // Child<T> returns the component, so the dialog's game object is the root that gets
        // returned.
        var dialog = Prefabs.Child<EnterNameDialog>(null, "EnterNameDialog");
        var label = Prefabs.Child<Text>(dialog.gameObject, "lblRequire");
        label.text = "The name must have 6 to 32 characters";
        label.transform.localScale = Vector3.zero;
        // The dialog holds the label's transform rather than its Text, which lets it show the
        // label by scaling it.
        dialog.Set("lblRequire", label.transform);
        return dialog.gameObject;
    }

    // The menu scene's camera: the map's nodes are seen through it.
    public static void MenuCamera()
    {
        // The MainCamera tag lets lookups by that tag find this camera. At z -10 it looks forward
        // onto the map placed at z 0.
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0f, 0f, -10f);
        cam.AddComponent<Camera>();
    }

    private static GameObject TutorialManager()
    {
        var go = Prefabs.Child(null, "TutorialManager");
        var manager = go.AddComponent<TutorialManager>();
        manager.listTutorialEvent = new List<TutorialEvent>();
        // Steps are found by reflection as public methods named Step0, Step1 and so on, and the
        // search stops at the first missing number. With Step0 to Step5 and Step7, the list holds
        // 6 events and Step7 is never wired.
        for (int i = 0; typeof(TutorialManager).GetMethod("Step" + i) != null; i++)
        {
            var step = new TutorialEvent();
            // Each step method must take no arguments and return void to match UnityAction. If it
            // does not, CreateDelegate throws and the prefab is not built.
            step.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), manager, "Step" + i));
            manager.listTutorialEvent.Add(step);
        }
        var blockClick = Prefabs.Child(go, "goBlockClick");
        // The click blocker starts inactive, so input is not blocked until the manager turns it
        // on.
        blockClick.SetActive(false);
        manager.Set("goBlockClick", blockClick);

        var ui = Prefabs.Child<TutorialUI>(go, "TutorialUI");
        manager.Set("tutorialUI", ui);
        // One delegate is shared, so the talk dialog's next button and the tap block's circle both
        // advance through OnNextStep.
        UnityAction next = manager.OnNextStep;

        var talk = Prefabs.Child<TutorialUITalkDialog>(ui.gameObject, "talkTut");
        var dialog = Prefabs.Child(talk.gameObject, "goDialog");
        talk.Set("goDialog", dialog);
        var transName = Prefabs.Child(dialog, "transName");
        talk.Set("transName", transName.transform);
        // The step name sits under transName, so moving or scaling transName carries the name text
        // with it.
        talk.Set("txtStepName", Prefabs.Child<Text>(transName, "txtStepName"));
        talk.Set("txtStepDescription", Prefabs.Child<Text>(dialog, "txtStepDescription"));
        talk.Set("transContent", Prefabs.Child(dialog, "transContent").transform);
        var btnNext = Prefabs.Child<Button>(dialog, "btnNextStep");
        btnNext.onClick.AddListener(next);
        talk.Set("btnNextStep", btnNext);
        ui.Set("talkTut", talk);

        var tap = Prefabs.Child<TutorialUITapInfo>(ui.gameObject, "tapTut");
        var goTap = Prefabs.Child(tap.gameObject, "goTap");
        tap.Set("goTap", goTap);
        tap.Set("transTap", Prefabs.Child(goTap, "transTap").transform);
        tap.Set("txtDescription", Prefabs.Child<Text>(goTap, "txtTapDescription"));
        ui.Set("tapTut", tap);

        var drag = Prefabs.Child<TutorialUIDragInfo>(ui.gameObject, "dragTut");
        var goDrag = Prefabs.Child(drag.gameObject, "goDrag");
        drag.Set("goDrag", goDrag);
        var hand = Prefabs.Child<Image>(goDrag, "imgHand");
        drag.Set("imgHand", hand);
        // The hand's Image and its transform are both stored: one takes the swap between the
        // normal and clicked sprites below, the other moves the hand.
        drag.Set("transHand", hand.transform);
        drag.Set("spriteNormalHand", new Sprite { name = "hand_normal" });
        drag.Set("spriteClickedHand", new Sprite { name = "hand_clicked" });
        ui.Set("dragTut", drag);

        var block = Prefabs.Child<TutorialUITapBlock>(ui.gameObject, "tapBlock");
        var goTapBlock = Prefabs.Child(block.gameObject, "goTapBlock");
        block.Set("goTapBlock", goTapBlock);
        var circle = Prefabs.Child<Button>(goTapBlock, "btnTapBlock");
        // Tapping the highlighted circle of the tap block moves the tutorial to its next step.
        circle.onClick.AddListener(next);
        block.Set("transCircle", circle.transform);
        var description = Prefabs.Child(goTapBlock, "transDescription");
        block.Set("transDescription", description.transform);
        block.Set("txtDescription", Prefabs.Child<Text>(description, "txtBlockDescription"));
        ui.Set("tapBlock", block);

        var balloon = Prefabs.Child<TutorialUIBalloonInfo>(ui.gameObject, "balloonTut");
        var goBalloon = Prefabs.Child(balloon.gameObject, "goBalloon");
        balloon.Set("goBalloon", goBalloon);
        var balloonCircle = Prefabs.Child<Button>(goBalloon, "btnBalloon");
        // Unlike the other overlays, the balloon's button calls the balloon's own OnCLick instead
        // of the shared next-step delegate.
        balloonCircle.onClick.AddListener(balloon.OnCLick);
        balloon.Set("transCircle", balloonCircle.transform);
        // The balloon is a child of its circle button, so it moves along with the circle.
        var transBalloon = Prefabs.Child(balloonCircle.gameObject, "transBalloon");
        balloon.Set("transBalloon", transBalloon.transform);
        balloon.Set("txtDescription", Prefabs.Child<Text>(transBalloon, "txtBalloonDescription"));
        ui.Set("balloonTut", balloon);
        return go;
    }
}
