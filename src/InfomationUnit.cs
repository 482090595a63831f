/*
 * Sets one stat row's icon and text. The sprite comes from the dialog's dicSprite by name, and a
 * missing key throws KeyNotFoundException.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfomationUnit : MonoBehaviour {
  public Image imageInfomation;
  public Text txtDetail;
  public void Setup(DetailCardLeftSide detailCardLeftSide, string spriteName, string txtDetail_) {
    imageInfomation.sprite = detailCardLeftSide.infoUnitDialog.dicSprite[spriteName];
    this.txtDetail.text = txtDetail_;
  }
}
