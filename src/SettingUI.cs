/*
 * Runs the slide-out settings panel: sound toggles, language cycling, display and copying of the
 * player id, and the mail and external page buttons. ShowAnimation and HideAnimation tween the
 * panel's anchored Y and rotate the settings button with DOTween. isFinish blocks any new call
 * until the current tween completes, and isShowSetting tracks whether the panel is open. Language
 * indices are 1-based to match the Language enum, and arrayFlat holds each flag sprite at index
 * minus one.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SettingUI : MonoBehaviour
{
    /// <summary>
    /// One flag sprite per language, in Language enum order; its length sets how far the language
    /// cycle goes.
    /// </summary>
    [SerializeField] private Sprite[] arrayFlat;
    private RectTransform rectBtnSetting;

    [SerializeField] private Button btnSetting;
    [SerializeField] private RectTransform rectSetting;
    [SerializeField] private Text txtPlayerUUID;
    [SerializeField] private Button bntHideSetting;
    [SerializeField] private SendEmail sendEmail;

    public Toggle toggleBGM;
    public Toggle toggleSFX;
    public bool isShowSetting;

    [SerializeField] private Image imgFlag;
    private int totalLanguage;
    /// <summary>
    /// True when no tween is running; both animation methods return early while it is false.
    /// </summary>
    private bool isFinish = true;
    /// <summary>
    /// PlayerPrefs key under which the chosen language index is stored.
    /// </summary>
    private string keyCurrentLanguage = "currLanguage";
    private int indexLanguage;

    private void Awake()
    {
        rectBtnSetting = btnSetting.GetComponent<RectTransform>();
        // The panel starts closed at Y 0, and the hide button starts hidden.
        rectSetting.anchoredPosition = new Vector2(rectSetting.anchoredPosition.x, 0);
        bntHideSetting.gameObject.SetActive(false);
        totalLanguage = arrayFlat.Length;
        // Enum.Parse throws if the current language name is not a Language member. The parsed
        // value, which starts at 1, is then used to pick the flag.
        indexLanguage = (int) Enum.Parse(typeof(Language), LocalizationManager.CurrentLanguage);
        imgFlag.sprite = arrayFlat[indexLanguage - 1];
    }

    private void Start()
    {
        // A toggle is on when its sound is not muted.
        toggleBGM.isOn = !SingletonMono<SoundManager>.instance.isMuteBGM;
        toggleSFX.isOn = !SingletonMono<SoundManager>.instance.isMuteSFX;
    }

    public void ShowAnimation()
    {
        if (!isFinish || isShowSetting) return;
        isFinish = false;
        isShowSetting = true;

        // The button turns -45 degrees on show and +45 on hide, relative to its current angle, so
        // a full open and close leaves it where it started.
        rectBtnSetting.DORotate(new Vector3(0, 0, -45), 0.5f, RotateMode.LocalAxisAdd);
        btnSetting.interactable = false;
        // The panel slides up by its own height. The button and the hide button become usable only
        // when the slide has finished.
        rectSetting.DOAnchorPosY(rectSetting.sizeDelta.y, 0.5f).OnComplete(() =>
        {
            isFinish = true;
            btnSetting.interactable = true;
            bntHideSetting.gameObject.SetActive(true);
        });
    }

    public void HideAnimation()
    {
        if (!isFinish || !isShowSetting) return;
        // The hide button goes away at once, before the slide starts.
        bntHideSetting.gameObject.SetActive(false);
        isFinish = false;
        isShowSetting = false;

        rectBtnSetting.DORotate(new Vector3(0, 0, 45), 0.3f, RotateMode.LocalAxisAdd);
        btnSetting.interactable = false;
        rectSetting.DOAnchorPosY(0, 0.25f).OnComplete(() =>
        {
            isFinish = true;
            btnSetting.GetComponent<Button>().interactable = true;
        });
    }

    private void Update()
    {
        // Refreshed every frame, so a change in authentication state shows up without any event.
        txtPlayerUUID.text = SingletonMono<AuthenticationController>.instance.CurrentAuthenticationData.isAnonymous
            ? ScriptLocalization.Get("KEY_UI_125")
            : SingletonMono<AuthenticationController>.instance.CurrentAuthenticationData.uuid;
    }

    //OnClick
    public void OnClickToggleBGM()
    {
        // Passes the negation of isOn, mirroring Start, where isOn is set from the negated mute
        // flag.
        SingletonMono<SoundManager>.instance.OnToggleBGM(!toggleBGM.isOn);
    }

    public void OnClickToggleSFX()
    {
        SingletonMono<SoundManager>.instance.OnToggleSFX(!toggleSFX.isOn);
    }

    public void OnBlackHideDialog()
    {
        HideAnimation();
    }

    public void OnLinkGameService()
    {
    }

    public void OnChangeLanguage(int index)
    {
        // The index wraps at both ends. For example, with 2 languages, stepping +1 from 2 gives 3,
        // which becomes 1, and stepping -1 from 1 gives 0, which becomes 2.
        indexLanguage += index;
        if (indexLanguage > totalLanguage)
            indexLanguage = 1;
        else if (indexLanguage <= 0)
            indexLanguage = totalLanguage;
        LocalizationManager.CurrentLanguage = ((Language) indexLanguage).ToString();
        imgFlag.sprite = arrayFlat[indexLanguage - 1];
        PlayerPrefs.SetInt(keyCurrentLanguage, indexLanguage);
    }

    public void OnCopyUUID()
    {
        // Unity's TextEditor is used to select the shown text and put it on the system clipboard.
        TextEditor textEditor = new TextEditor();
        textEditor.text = txtPlayerUUID.text;
        textEditor.SelectAll();
        textEditor.Copy();
    }

    public void OnSendEmail()
    {
        // When no mail service is available, a notify dialog is shown instead.
        if (sendEmail.IsMailServiceAvailable())
            sendEmail.SendPlainTextMail();
        else
            SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotifyDialog, new NotifyDialogParam()
            {
                notifyBanner = "KEY_UI_99",
                notifyDetail = "KEY_UI_115",
                callbackYes = null
            });
    }

    public void OnOpenFanpage()
    {
        Application.OpenURL("https://fanpage.example/LandingWar");
    }

    private enum Language
    {
        /// <summary>
        /// Values start at 1 to match indexLanguage and the index-minus-one lookup into arrayFlat.
        /// </summary>
        English = 1,
        Vietnamese = 2
    }
}
