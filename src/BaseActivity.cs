/*
 * Shows a chain of UI panels one at a time. Each UIItme enqueues itself into the given queue when
 * constructed; Show dequeues and loads the next item, and loading wires the panel's close button
 * so a click calls Show again. When the queue is empty the static OnFinish callback runs, so
 * AddFinishCallback sets it before the first Show. Close buttons found per panel are kept in a
 * static dictionary shared by all activities.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BaseActivity : BaseUI {
    #region class UIQueue
    public class UQueue : Queue<UIItme> {
        public void Show () {
            if(this.Count>0)
                this.Dequeue ().Load ();
            else {
                // OnFinish is static, so the callback set by the latest AddFinishCallback runs,
                // whichever queue empties.
                if (OnFinish != null)
                    OnFinish();
            }
        }
    }
    #endregion

    #region class OpenUIItem
    public class UIItme {
        private string name;
        private GameObject uiItem;
        private bool show;
        private System.Action activityShowAD;
        /// <summary>
        /// Replaced by the queue passed to the constructor, which is the queue this item advances
        /// on close.
        /// </summary>
        UQueue uQueue = new UQueue ();
        public UIItme (string name,UQueue queue, bool show = true, System.Action activityShowAD=null) {
            this.name = name;
            this.show = show;
            this.activityShowAD = activityShowAD;
            queue.Enqueue (this);
            uQueue = queue;
        }
        private Button button;
        public void Load () {
            // With show false, the popup is skipped and the next one shows.
            if (!show) {
                uQueue.Show ();
            } else {
                UIManager.Instance.ShowUI (name);
                if (activityShowAD != null)
                {
                    activityShowAD();
                    activityShowAD = null;
                }
                GameObject panel = UIManager.allUiDict[name].gameObject;               
                Button btn;
                // On a later showing of the same panel the cached button is reused and only the
                // listener is re-added, since DestroyMe removed it.
                if (showedObjets.TryGetValue (panel, out btn)) {
                    btn.onClick.AddListener (DestroyMe);
                    button = btn;
                } else {
                    Button[] buttons=panel.GetComponentsInChildren<Button>(true);
                    foreach (Button candidate in buttons) {
                        // The first button tagged "CloseButton" advances the queue when clicked.
                        if (candidate.CompareTag ("CloseButton")) {
                            button = candidate;
                            candidate.onClick.AddListener(DestroyMe);
                            showedObjets.Add (panel, candidate);
                            break;
                        }
                    }                    
                }
            }
        }
        /// <summary>
        /// Advances the queue first, then removes its own listener so a later showing of this panel
        /// does not bind the click twice.
        /// </summary>
        public void DestroyMe () {
            uQueue.Show ();
            button.onClick.RemoveListener (DestroyMe);
        }
    }
    #endregion
    protected UQueue uIItmes = new UQueue ();
    private static Dictionary<GameObject, Button> showedObjets = new Dictionary<GameObject,Button>();
    protected delegate void FinishCallback ();
    protected static event FinishCallback OnFinish;
    /// <summary>
    /// 添加结束回调
    /// </summary>
    protected void AddFinishCallback (UQueue queue,FinishCallback onFinish) {      
        // Assignment replaces any earlier handler rather than adding to it.
        OnFinish = onFinish;
        queue.Show ();
    }
}
