/*
 * Adds nothing of its own; all behavior comes from BaseUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGunTip : BaseUI
{

}
