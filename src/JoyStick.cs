/*
 * Works as an on-screen joystick. Dragging moves the knob inside a square of MovementRange pixels
 * around its start point. The knob's offset, scaled to the range and capped at length 1, is
 * published in the static StickX and StickY for any reader. Releasing the knob snaps it back and
 * zeroes both axes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JoyStick : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public int MovementRange = 100;
    public Transform center;
    public static float StickX;
    public static float StickY;

    public Vector3 m_StartPos;

    // Use this for initialization
    private void Start()
    {
        // The resting position is captured once, here, and every drag offset and the release
        // position are measured from it, so the knob must already be placed when Start runs.
        m_StartPos = center.position;
    }

    private void UpdateVirtualAxes(Vector3 value)
    {
        // Start minus position gives the reversed offset; flipping y here and negating x below
        // makes both axes positive toward right and up.
        var delta = m_StartPos - value;
        delta.y = -delta.y;
        delta /= MovementRange;

        // Length is capped at 1, so corner drags have the same magnitude as edge drags: with range
        // 100, offset (50,30) gives StickX 0.5 and StickY 0.3, while (100,100) normalizes to about
        // 0.707 on each axis.
        if (delta.sqrMagnitude > 1.0f)
        {
            delta = delta.normalized;
        }
        StickX = -delta.x;
        StickY = delta.y;
    }

    public void OnDrag(PointerEventData data)
    {
        Vector3 offset = Vector3.zero;
        // The cast truncates toward zero before clamping, so the knob moves in whole pixels and
        // stays within plus or minus MovementRange on each axis.
        int deltaX = (int)(data.position.x - m_StartPos.x);
        deltaX = Mathf.Clamp(deltaX, -MovementRange, MovementRange);
        offset.x = deltaX;

        int deltaY = (int)(data.position.y - m_StartPos.y);
        deltaY = Mathf.Clamp(deltaY, -MovementRange, MovementRange);
        offset.y = deltaY;

        center.position = new Vector3(m_StartPos.x + offset.x, m_StartPos.y + offset.y, m_StartPos.z + offset.z);
        UpdateVirtualAxes(center.position);
    }

    public void OnPointerUp(PointerEventData data)
    {
        center.position = m_StartPos;
        // Passing the start position yields a zero offset, so both axes reset to 0.
        UpdateVirtualAxes(m_StartPos);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }
}
