/*
 * Displays one hint line that removes itself through UIMgr about two seconds after it appears;
 * durationTime counts up and is set to -1 once removal is requested.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHintMessage : MonoBehaviour
{
    private Text contentText;

    private float durationTime;

    public void Awake()
    {
        contentText = transform.Find("content").GetComponent<Text>();
        float fWidth = transform.Find("content").GetComponent<RectTransform>().rect.width;
        fWidth = Mathf.Max(500, fWidth);
    }

    public void Update()
    {
        if (durationTime < 0)
        {
            return;
        }

        durationTime += Time.deltaTime;
        if (durationTime > 2)
        {
            // Negative marks the hint as done, so Update returns early and RemoveHintMessage is
            // called only once.
            durationTime = -1;
            UIMgr.Instance.RemoveHintMessage(this);
        }
    }

    public void DoMove(float offsetY)
    {
        // Places the text relative to a base of -150; an offset of 60 puts it at -90.
        contentText.transform.localPosition = new Vector3(0, -150 + offsetY);
    }
    public void SetContent(string content)
    {
        contentText.text = content;
    }

    public void SetColor(float r = 1, float g = 1, float b = 1)
    {
        contentText.color = new Color(r, g, b);
    }
}
