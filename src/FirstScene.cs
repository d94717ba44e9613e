/*
 * Holds a serialized version object and a button field, with no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class FirstScene : MonoBehaviour
{
    [SerializeField]
    private GameObject version;

    private Button quit;
}
