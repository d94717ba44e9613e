/*
 * Counts collected gold among this object's child sprites, including inactive ones, each keyed by
 * its order. DestroyCollection takes an index from GetCollectionSpriteIndex, moves that sprite far
 * away, removes it from the map, and plays a sound. When the number collected equals the starting
 * count, it spawns the key at keyPos.
 */
using System.Collections.Generic;
using UnityEngine;
using GlobalMessage;

public class CollectionGold : MonoBehaviour
{
    public static CollectionGold s_Instance;

    [SerializeField]
    private Vector3 keyPos = new Vector3(0, -2.5f, 0);

    private Dictionary<int, SpriteRenderer> goldSpriteDic;

    private int goldCount;

    //记录以销毁的金币个数
    private int collectedCount;

    [SerializeField]
    private GameObject keyObject;

    // Start is called before the first frame update
    void Awake()
    {
        s_Instance = this;
    }

    void Start()
    {
        int i = 0;
        SpriteRenderer[] goldSprites = GetComponentsInChildren<SpriteRenderer>(true);
        // The total includes inactive children, and all of them must be collected before the key
        // appears.
        goldCount = goldSprites.Length;
        goldSpriteDic = new Dictionary<int, SpriteRenderer>();
        foreach (SpriteRenderer item in goldSprites)
        {
            goldSpriteDic.Add(i++, item);
        }
    }

    public int GetCollectionSpriteIndex(SpriteRenderer _sprite)
    {
        foreach (var item in goldSpriteDic)
        {
            if (_sprite == item.Value)
            {
                return item.Key;
            }
        }
        // An unknown sprite returns 0, the same value as the first entry.
        return 0;
    }
    public void DestroyCollection(int _id)
    {
        // An id that was already removed is ignored, so each coin counts only once.
        if (goldSpriteDic.ContainsKey(_id))
        {
            // The coin is moved far away instead of being destroyed.
            goldSpriteDic[_id].transform.localPosition = Vector3.one * 2000;
            if (goldSpriteDic.ContainsKey(_id))
            {
                goldSpriteDic.Remove(_id);
            }
            AudioManager.s_Instance.GoldAudio();
            collectedCount++;
            if (collectedCount == goldCount)
            {
                Instantiate(keyObject, keyPos, Quaternion.identity);
            }
        }
    }
}
