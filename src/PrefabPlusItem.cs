/*
 * Fills a small UI entry with an item's sprite and its amount as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrefabPlusItem : MonoBehaviour
{
    public Image imgItem;
    public Text txtAmount;

	public void Setup(Sprite sprite, int amount)
	{
        imgItem.sprite = sprite;
        txtAmount.text = amount.ToString();
    }
}
