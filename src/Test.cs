using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Adds OnClick to this object's Button, so it needs a Button component.
/// </summary>
public class Test : MonoBehaviour
{
    int test = 2;
    // Use this for initialization
    void Start()
    {

        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    void OnClick()
    {
   
    }

    // Update is called once per frame
    void Update()
    {

    }
}
