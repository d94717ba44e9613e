/*
 * Runs a green and red light cycle for a level, parented to the main camera. A coroutine holds
 * each light for 10 seconds counted one second at a time, blinks it in the last 3, then greys it
 * and sets a Start state that Update turns into the next light's coroutine. While red, or blinking
 * red, any horizontal stick input or a jump by the local actor fails the level and stops the
 * cycle.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ETModel;

public class TrafficLight : Singleton<TrafficLight> {
    [SerializeField]
    protected SpriteRenderer m_green;
    [SerializeField]
    protected SpriteRenderer m_red;

    protected float m_shakeTime;
    protected Actor m_acotr;

    protected enum LightType {
        None,
        GreenStart,
        Green,
        GreenShake,
        RedStart,
        Red,
        RedShake
    }

    protected LightType m_lightType;

    protected override void Awake () {
        base.Awake ();
        transform.parent = GameObject.FindGameObjectWithTag ("MainCamera").transform;

        m_green.color = Color.gray;
        m_red.color = Color.gray;
        m_acotr = PlayerController.Instance.actor;
    }
    private void Start () {
        StartCoroutine (StartLight (m_green, Color.green, LightType.Green, LightType.GreenShake, LightType.RedStart));
    }

    private void Update () {
        switch (m_lightType) {
            case LightType.GreenStart:
                // Starts only once per light: StartLight sets the state away from the Start value
                // before its first yield.
                StartCoroutine (StartLight (m_green, Color.green, LightType.Green, LightType.GreenShake, LightType.RedStart));
                break;
            case LightType.GreenShake:
                ShakeLight (m_green, Color.green);
                break;
            case LightType.RedStart:
                StartCoroutine (StartLight (m_red, Color.red, LightType.Red, LightType.RedShake, LightType.GreenStart));
                break;
            case LightType.Red:
                IsBrocastDead ();
                break;
            case LightType.RedShake:
                ShakeLight (m_red, Color.red);
                IsBrocastDead ();
                break;
            default:
                return;
        }
    }
    private IEnumerator StartLight (SpriteRenderer _renderer, Color _color, LightType _next, LightType _shake, LightType _over) {
        m_lightType = _next;
        _renderer.color = _color;
        WaitForSeconds delay = new WaitForSeconds (1);
        // Example: from 10, after 7 waits the count is 3 and the state turns to blinking; after 3
        // more it reaches 0 and the loop ends.
        while (m_countTime > 0) {
            yield return delay;
            m_countTime--;
            if (m_countTime <= 3) {
                m_lightType = _shake;
                // This call sets one colour per second; the per-frame blinking comes from Update
                // handling the Shake state.
                ShakeLight (_renderer, _color);
            }
        }
        // Resets the count for the next light, since both lights share m_countTime.
        m_countTime = 10;
        _renderer.color = Color.gray;
        m_lightType = _over;
    }

    protected float m_countTime = 10;

    private void ShakeLight (SpriteRenderer _renderer, Color _color) {
        m_shakeTime += Time.deltaTime;
        // m_shakeTime accumulates frame time, so the light is lit in the second half of each
        // second and grey in the first.
        _renderer.color = m_shakeTime % 1f > 0.5f ? _color : Color.gray;
    }

    // 通知客户端死亡
    private void IsBrocastDead () {
        // Any nonzero StickX counts as moving, so even a slight slider offset fails the level.
        if (m_acotr.StickX != 0 || m_acotr.actorAniData.CurAniState == ActorAniamtionState.Jump) {
            GameControllerComponentSystem.LevelFailed (GameControllerComponent.Instance, (int)Result.RedLight);
            // None makes Update do nothing and stopping coroutines ends the running timer, so the
            // failure is reported once.
            m_lightType = LightType.None;
            StopAllCoroutines ();
        }
    }

    protected override void OnDestroy () {
        base.OnDestroy ();
    }
}
