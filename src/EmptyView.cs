/*
 * A view that adds nothing to BaseView.
 */
using UnityEngine;

public class EmptyView : BaseView {
  public EmptyView() {
  }
}
