/*
 * Panel whose button opens the Setting UI; Start only runs the base setup.
 */
using UnityEngine;

public class InpuContent : BaseUI {
    protected override void Start () {
        base.Start ();
    }

    public void OnClickOpenSetting () {
        UIManager.Instance.ShowUI ("Setting", null, null);
    }
}
