/*
 * Drives one falling piece checked against TetrisController. The piece steps down one unit about
 * every second while not paused and while the controller's targetNumber is above zero. Each move
 * or rotation is applied first and undone when the controller rejects the new position; otherwise
 * the controller's record is updated. When a fall is blocked by both checks and the game is not
 * over, the piece is placed and freezes, and if it belongs to the local actor a red-light
 * broadcast is sent to the session.
 */
using UnityEngine;
using ETModel;

public class TetrisShape : MonoBehaviour {
    protected float m_dropTime = 1f;
    protected Transform m_pivot;
    protected bool isPause;

    public int shapeId;
    protected Actor m_actor;

    void Awake () {
        // Expects a child named Pivot; rotations turn around it.
        m_pivot = transform.Find("Pivot").transform;
        m_actor = PlayerController.Instance.actor;
    }
    public void Init (int actorId) {
        shapeId = actorId;
        foreach (Transform t in transform) {
            if (t.CompareTag("Tetris")) {
                // Only children tagged Tetris are tinted, using the body colour of the owning
                // actor's colour entry.
                t.GetComponent<SpriteRenderer>().color = GlobalData.Instance.colorsData[GameController.Instance.allActors[actorId].catColorId].bodyColor;
            }
        }
    }
    void FixedUpdate () {
        if (isPause || Singleton<TetrisController>.Instance.targetNumber <= 0)
            return;

        // Inside FixedUpdate, Time.deltaTime is the fixed timestep, so the timer counts about one
        // second of game time before each step.
        if (m_dropTime <= 0) {
            Fall ();
            m_dropTime = 1;
        }
        else
            m_dropTime -= Time.deltaTime;
    }
    public void Fall () {
        Vector2 v = transform.position;
        v.y--;
        transform.position = v;
        // A failed shape check alone does not stop the fall: the piece lands only if the map check
        // also fails, and otherwise it stays one row lower without an update.
        if (Singleton<TetrisController>.Instance.IsValidShape (transform).Equals (false)) {
            if (Singleton<TetrisController>.Instance.IsValidMap (transform).Equals (false)) {
                // Moves back up to the last valid row before placing.
                v.y++;
                transform.position = v;
                if (Singleton<TetrisController>.Instance.IsGameOver ().Equals (false)) {
                    // Pausing stops both gravity and button input for this piece, and nothing here
                    // clears it again.
                    isPause = true;
                    Singleton<TetrisController>.Instance.UpdateShape (transform);
                    Singleton<TetrisController>.Instance.PlaceShape (transform);
                    
                    if (shapeId.Equals (m_actor.id)) {
                        // With the Invincible skill the parameter is 0; otherwise it is 0 or 1 at
                        // random, since integer Random.Range excludes the upper bound 2.
                        if (PlayerController.Instance.actor.actorSkill.CurSkill == SkillType.Invincible) {
                            C2C_Actor_Brocast msg = new C2C_Actor_Brocast () {
                                Type = (int)TrafficLightType.FallDrownRed,
                                IParams = new Google.Protobuf.Collections.RepeatedField<int> { 0, }
                            };
                            ETModel.SessionComponent.Instance.Session.Send (msg);
                        }
                        else {
                            int r = UnityEngine.Random.Range (0, 2);
                            C2C_Actor_Brocast msg = new C2C_Actor_Brocast () {
                                Type = (int)TrafficLightType.FallDrownRed,
                                IParams = new Google.Protobuf.Collections.RepeatedField<int> { r, }
                            };
                            ETModel.SessionComponent.Instance.Session.Send (msg);
                        }
                    }
                }
            }
        }
        else
            Singleton<TetrisController>.Instance.UpdateShape (transform);
    }

    /// <summary>
    /// Codes: 0 left, 1 right, 2 rotate, 3 soft drop; other values are ignored, as is any input
    /// after the piece is placed.
    /// </summary>
    public void ButtonInput (int type) {
        if (isPause)
            return;

        switch (type) {
            case 0:
            LeftButtonInput ();
            break;
            case 1:
            RightButtonInput ();
            break;
            case 2:
            RotateButtonInput ();
            break;
            case 3:
            FallButtonInput ();
            break;
        }
    }
    void LeftButtonInput () {
        Vector2 v = transform.position;
        v.x--;
        transform.position = v;
        if (Singleton<TetrisController>.Instance.IsValidShape (transform).Equals (false)) {
            v.x++;
            transform.position = v;
        }
        else
            Singleton<TetrisController>.Instance.UpdateShape (transform);
    }

    void RightButtonInput () {
        Vector2 v = transform.position;
        v.x++;
        transform.position = v;
        if (Singleton<TetrisController>.Instance.IsValidShape (transform).Equals (false)) {
            v.x--;
            transform.position = v;
        }
        else
            Singleton<TetrisController>.Instance.UpdateShape (transform);
    }

    void RotateButtonInput () {
        // Turns the piece 90 degrees about the pivot; when the result is rejected, the opposite
        // turn restores it.
        transform.RotateAround (m_pivot.position, Vector3.forward, 90);
        if (Singleton<TetrisController>.Instance.IsValidShape (transform).Equals (false))
            transform.RotateAround (m_pivot.position, Vector3.forward, -90);
        else
            Singleton<TetrisController>.Instance.UpdateShape (transform);
    }

    /// <summary>
    /// Unlike Fall, a blocked soft drop only moves back up and never places the piece.
    /// </summary>
    void FallButtonInput () {
        Vector2 v = transform.position;
        v.y--;
        transform.position = v;
        if (Singleton<TetrisController>.Instance.IsValidShape (transform).Equals (false)) {
            v.y++;
            transform.position = v;
        }
        else
            Singleton<TetrisController>.Instance.UpdateShape (transform);
    }



}
