/*
 * Adds no members of its own and serves as a distinct view type over BaseView.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadOnlineView : BaseView
{

}
