/*
 * Builds one achievement entry per map config by cloning a template object, numbering entries from
 * 1 and turning on two extra images for maps the local store marks complete. The template is
 * hidden afterwards, and every enable of the panel requests an ad.
 */
using UnityEngine;
using UnityEngine.UI;
using ETModel;

public class Achievement : MonoBehaviour {

    [SerializeField] GameObject prefabe;
    int entryNumber = 0;
    void Start () {
        Generate ();

    }
    private void OnEnable()
    {
        AdMgrHelper.ShowAD(ClientStaticConfig.Instance.OpenAchievementAD);
    }
    void Generate () {
        foreach (MapConfig map in MapConfigMgr.dict.Values) {
            GameObject level = Instantiate (prefabe, prefabe.transform.parent) as GameObject;
            level.GetComponentInChildren<Text> ().text = (++entryNumber).ToString ();
            if (IsComplete (map.MapName)) {
                // Passing true includes inactive images, so indexes 1 and 2 can reach the hidden
                // images that this call reveals.
                level.GetComponentsInChildren<Image> (true)[1].gameObject.SetActive (true);
                level.GetComponentsInChildren<Image> (true)[2].gameObject.SetActive (true);
            }
        }
        prefabe.SetActive (false);
    }
    bool IsComplete (string name) {
        if (LocalDB.GetLevelState (name)){
            return true;
        } else {
            return false;
        }
    }
}
