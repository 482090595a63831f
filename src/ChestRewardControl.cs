/*
 * Shows one reward card from an opened chest. Setup fills the picture, frame, amount and name from
 * the config record for the reward's object type, then ScaleItem pops the card in with DOTween
 * while a coroutine plays a sound. Setup relies on the transform cached in Awake.
 */
using DG.Tweening;

public class ChestRewardControl : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Frame sprites: items and chests use index 0, while cards index by unit_rare cast to int, so
    /// the array needs an entry for every rarity value used.
    /// </summary>
    public UnityEngine.Sprite[] spriteitemArray;

    public UnityEngine.UI.Image imgReward;

    public UnityEngine.UI.Image imgBG;

    public UnityEngine.UI.Text txtAmount;

    public UnityEngine.UI.Text txtNameReward;

    public UnityEngine.UI.Image imgNew;

    public UnityEngine.UI.Image imgFrameCard;

    public OpenChestData openChestData;

    private UnityEngine.Transform trans;

    private void Awake()
    {
        trans = transform;
    }

    public void Setup(OpenChestData openChestData)
    {
        // Zero scale hides the card until ScaleItem's tweens grow it.
        trans.localScale = UnityEngine.Vector3.zero;
        imgBG.transform.localPosition = new UnityEngine.Vector3(0f, -200f, 0f);
        this.openChestData = openChestData;
        // Any other objectType leaves the previous sprites and texts in place but still shows and
        // animates the card.
        switch (openChestData.objectType)
        {
            case ObjectType.item:
                ConfigItemRecord itemRecord = ConfigManager.configItem.GetRecord(openChestData.id);
                imgReward.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>("Image/ImageUI/" + itemRecord.image_name);
                imgFrameCard.sprite = spriteitemArray[0];
                txtAmount.text = "x" + openChestData.amount;
                txtNameReward.text = itemRecord.item_name;
                imgNew.gameObject.SetActive(false);
                break;
            case ObjectType.card:
                ConfigUnitRecord unitRecord = ConfigManager.configUnit.GetRecord(openChestData.id);
                imgReward.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>("Image/Character/" + unitRecord.card_image_name);
                imgFrameCard.sprite = spriteitemArray[(int)unitRecord.unit_rare];
                txtAmount.text = "x" + openChestData.amount;
                txtNameReward.text = unitRecord.unit_name;
                imgNew.gameObject.SetActive(openChestData.isNewCard);
                break;
            case ObjectType.chest:
                ConfigGachaRecord gachaRecord = ConfigManager.configGacha.GetRecord(openChestData.id);
                imgReward.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>("Image/ImageUI/" + gachaRecord.prefab_name);
                imgFrameCard.sprite = spriteitemArray[0];
                txtAmount.text = "x" + openChestData.amount;
                txtNameReward.text = gachaRecord.gacha_name;
                imgNew.gameObject.SetActive(false);
                break;
        }
        imgBG.gameObject.SetActive(true);
        ScaleItem();
    }

    public void ScaleItem()
    {
        // Stopping by name first stops an earlier pending DelaySFX started by name, so repeated
        // calls in quick succession play the sound once.
        StopCoroutine("DelaySFX");
        StartCoroutine("DelaySFX");
        // Overrides the local position set in Setup; the panel then slides from y 80 down to 0
        // after 0.25 s.
        imgBG.rectTransform.anchoredPosition = new UnityEngine.Vector2(0f, 80f);
        imgBG.rectTransform.DOAnchorPosY(0f, 0.2f, false).SetEase(Ease.OutQuart).SetDelay(0.25f);
        trans.DOScale(1.3f, 0.2f).SetEase(Ease.OutQuart).SetDelay(0.2f);
        // Starts at 0.3 s, before the 1.3 tween ends at 0.4 s, so both tween the scale for 0.1 s.
        trans.DOScale(1f, 0.2f).SetEase(Ease.OutQuart).SetDelay(0.3f);
    }

    private System.Collections.IEnumerator DelaySFX()
    {
        yield return new UnityEngine.WaitForSeconds(0.1f);
        SingletonMono<SoundManager>.instance.ChestRewardSFX();
    }
}
