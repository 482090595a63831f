/*
 * Loading screen whose Progress setter, fed a 0–1 fraction, widens a bar image and sets its fill
 * amount. Callers push progress through ActionWithParam. Showing and finishing hide reset it to
 * zero, and each hide picks one random background image for the next load.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class LoadingView : BaseView
{
    
    public Image imgLoadingBar;
    
    public Image imgShip;

    public Text txtVersionGame;

    public RectTransform loadingImage;

    public List<Image> listImageLoading;

    /// <summary>
    /// Full bar width, captured one frame after Start; until then it is 0, so early Progress values
    /// only change fillAmount.
    /// </summary>
    private float width;

    private float currentPercent;

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        width = imgLoadingBar.GetComponent<RectTransform>().sizeDelta.x;
        txtVersionGame.text = "Version: " + 0.7f.ToString();
    }

    public float Progress
    {
        set
        {
            // Width scales linearly, so a value of 0.5 on a 600-unit bar gives 300.
            loadingImage.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width * value);
            imgLoadingBar.fillAmount = value;
		}
	}

    public override void OnShow()
    {
        Progress = 0;
        base.OnShow();
    }

    public override void HideDone()
    {
        Progress = 0;
        listImageLoading.ForEach(delegate (Image img)
            {
                img.gameObject.SetActive(false);
            });
        // Needs at least one image; with an empty list Random.Range returns 0 and the index
        // throws.
        listImageLoading[UnityEngine.Random.Range(0, listImageLoading.Count)].gameObject.SetActive(true);
        base.HideDone();
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void ActionWithParam(object param = null)
    {
        base.ActionWithParam(param);
        // param must be a boxed float; null or another boxed type such as int throws on the cast.
        Progress = (float)param;
    }

    public override void OnBackAndroid()
    {
        base.OnBackAndroid();
    }
}
