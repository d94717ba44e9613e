/*
 * Lets a key object trail an actor and reports when the locally controlled player touches it.
 * Start stores the component in the static s_Instace. While isBringKey is set, FixedUpdate eases
 * the key toward a point above and behind the assigned actor. A touch only sends a Key-type
 * broadcast that carries no data.
 */
using ETModel;
using UnityEngine;

public class Key : MonoBehaviour
{
    public bool isBringKey;
    [SerializeField]
    protected float lerpSpeed = 6;
    [SerializeField]
    protected float lerpDistance = 0.5f;
    protected Transform selfTrans;
    protected Vector3 targetPos;
    protected Vector3 selfPos;
    public Actor actor;
    public static Key s_Instace;
    private void Start()
    {
        selfTrans = this.gameObject.transform;
        s_Instace = this;
    }
    private void FixedUpdate()
    {
        if (isBringKey)
            Move();
    }

    private void Move()
    {
        if (!actor)
            return;

        targetPos = actor.transform.position;
        // The offset goes behind the facing side: an actor at (2, 0) with x scale 1 and
        // lerpDistance 0.5 gives a target of (1.5, 0.5).
        targetPos =  actor.transform.localScale.x > 0 ? 
            new Vector3(targetPos.x - lerpDistance, targetPos.y + lerpDistance, targetPos.z):
            new Vector3(targetPos.x + lerpDistance, targetPos.y + lerpDistance, targetPos.z);
        selfPos = selfTrans.position;
        // Inside FixedUpdate deltaTime is the fixed step, so at 0.02 s the key covers 6 × 0.02 =
        // 12% of the remaining gap per step.
        selfTrans.position = Vector3.Lerp(selfPos, targetPos, lerpSpeed * Time.deltaTime);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        
        if (collision.CompareTag("Player"))
        {
            Actor actor;
            if (collision.TryGetComponent(out actor))
            {
                if (actor.hasController)
                {
                    C2C_Actor_Brocast message = new C2C_Actor_Brocast();
                    message.Type = (int)BrocastType.Key;
                    SessionComponent.Instance.Session.Send(message);
                }
            }
        }
    }
}
