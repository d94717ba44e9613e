/*
 * Singleton that holds the electricity and gravity-gun sync components and an isReceiveSyncMsg
 * flag for other code. On Awake, when a BulletManager exists, it clears hasPlayer on each bullet.
 * It also resets each gamer's visible gun and bullet color to the body color for that gamer's
 * catColorId.
 */
using ETModel;
using UnityEngine;

public class PropManager : Singleton<PropManager>
{
    public bool isReceiveSyncMsg = false;

    public ElectricitySync syncElectricity;
    public GravityGunSync syncGravityGun;

    protected override void Awake()
    {
        base.Awake();
        if (BulletManager.instance!=null)
        {
            for (int i = 0; i < BulletManager.instance.transform.childCount; i++)
            {
                BulletManager.instance.transform.GetChild(i).GetComponent<Bullet>().hasPlayer = false;
            }
            GamerComponent gamerComponent = Game.Scene.GetComponent<GamerComponent>();
            foreach (Gamer gamer in gamerComponent.idGamers.Values)
            {
                // Guns whose sprite is disabled keep their color and their bullet color entry.
                if (gamer.actor.GetComponentInChildren<Gun>().sprite.enabled)
                {
                    gamer.actor.GetComponentInChildren<Gun>().SetColor(GlobalData.Instance.colorsData[gamer.actor.catColorId].bodyColor);
                    BulletManager.instance.bulletColorList[gamer.actor.id] = GlobalData.Instance.colorsData[gamer.actor.catColorId].bodyColor;
                } 
            }
        }   
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();  
    }
}
