/*
 * Moves a box vertically by how many actors are on it, with isBottom choosing the mode. In top
 * mode a full box rises to the top marker; otherwise it sinks back to its starting height. In
 * bottom mode a full box sinks to the bottom marker; otherwise it rises back to its start. Other
 * code maintains the actor list through AddPlayer and RemovePlayer. Each FixedUpdate a number
 * sprite shows how many more actors are needed.
 */
using System.Collections.Generic;
using UnityEngine;

public class NumberBoxVl : MonoBehaviour
{
    [SerializeField]
    protected int playerNumber = 4;
    /// <summary>
    /// Not serialized. MoveTop sets it to 0.1 near the top and 1 elsewhere, while MoveBottom never
    /// changes it.
    /// </summary>
    protected float vlSpeed=1;
    public bool isBottom;

    [Space]
    [SerializeField]
    private Transform top;
    [Space]
    [SerializeField]
    private Transform bottom;

    [SerializeField]
    protected GameObject numberText;

    protected float initialY;
    protected float topY;
    protected float bottomY;
    protected Rigidbody2D rb;
    private SpriteRenderer numberSprite;
    List<Actor> actors;
    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        numberSprite = numberText.GetComponent<SpriteRenderer>();
        rb.bodyType = RigidbodyType2D.Static;
        // The starting height is the rest position both modes return to when not enough actors are
        // on the box.
        initialY = transform.position.y;
        topY = top.position.y;
        bottomY = bottom.position.y;
    }
    private void Start()
    {
        actors = new List<Actor>();
    }

    private void FixedUpdate()
    {
        if (isBottom)
        {
            MoveBottom();
        }
        else
        {
            MoveTop();
        }



    }

    private void MoveTop()
    {
        int count = actors.Count;
        var number = playerNumber - count;
        if (number <= 0)
        {
            numberSprite.sprite = Resources.LoadAll<Sprite>("Num")[0];
        }
        else
        {
            numberSprite.sprite= Resources.LoadAll<Sprite>("Num")[number];
        }
        if (count == 0)
        {
            rb.bodyType = RigidbodyType2D.Static;
            // An empty box above its start sinks back and turns Static on the first step that
            // finds it at or below initialY.
            if (initialY < transform.position.y)
            {
                rb.bodyType = RigidbodyType2D.Kinematic;
                rb.velocity = new Vector2(rb.velocity.x, -vlSpeed);

            }
        }
        else if (count > 0 && count < playerNumber)
        {
            if (initialY < transform.position.y)
            {
                rb.bodyType = RigidbodyType2D.Kinematic;
                rb.velocity = new Vector2(rb.velocity.x, -vlSpeed);

            }
            else
            {
                rb.bodyType = RigidbodyType2D.Static;
            }
        }
        else if (count >= playerNumber)
        {
            rb.bodyType = RigidbodyType2D.Kinematic;
            rb.velocity = new Vector2(rb.velocity.x, vlSpeed);
            // A full box keeps rising and turns Static only once it is above topY.
            if (transform.position.y > topY)
            {
                rb.bodyType = RigidbodyType2D.Static;

            }

        }


        // Slows every move in top mode near the top: with topY 3, y 2.95 gives speed 0.1.
        if (transform.position.y > (topY - 0.1))
        {
            vlSpeed = 0.1f;
        }
        else
        {
            vlSpeed = 1;
        }
    }
    private void MoveBottom()
    {
        int count = actors.Count;
        var number = playerNumber - count;
        // A count equal to playerNumber gives number 0, which the else branch also maps to sprite
        // 0.
        if (number < 0)
        {
            numberSprite.sprite = Resources.LoadAll<Sprite>("Num")[0];
        }
        else
        {
            numberSprite.sprite= Resources.LoadAll<Sprite>("Num")[number];
        }
        // When empty a box below its start rises back to it; otherwise it stays Static.
        if (count == 0)
        {
            rb.bodyType = RigidbodyType2D.Static;
            if (initialY > transform.position.y)
            {
                rb.bodyType = RigidbodyType2D.Kinematic;
                rb.velocity = new Vector2(rb.velocity.x, vlSpeed);
                return;
            }
        }
        else if (count > 0 && count < playerNumber)
        {
            if (initialY > transform.position.y)
            {
                rb.bodyType = RigidbodyType2D.Kinematic;
                rb.velocity = new Vector2(rb.velocity.x, vlSpeed);
                return;
            }
            rb.bodyType = RigidbodyType2D.Static;
            return;
        }
        else if (count >= playerNumber)
        {
            // A full box sinks until it is below bottomY, then turns Static.
            rb.bodyType = RigidbodyType2D.Kinematic;
            rb.velocity = new Vector2(rb.velocity.x, -vlSpeed);
            if (transform.position.y < bottomY)
            {
                rb.bodyType = RigidbodyType2D.Static;
            }
        }

    }

    /// <summary>
    /// Duplicates are ignored, so each actor counts once.
    /// </summary>
    public void AddPlayer(Actor _actor)
    {
        if (!actors.Contains(_actor))
        {
            actors.Add(_actor); return;
        }
    }
    public bool RemovePlayer(Actor _actor)
    {
        if (actors.Contains(_actor))
        {
            actors.Remove(_actor);    
            return true;
        }
      return false;
    }
    public bool ContainActor(Actor actor)
    {
        if (actors.Contains(actor))
        {
            return true;
        }
        return false;
    }
}
