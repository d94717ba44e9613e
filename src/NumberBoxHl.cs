/*
 * Lets a box slide sideways once enough more actors stand on one side than on the other, and drop
 * once it passes a side limit. Other code records actors per side through AddPlayer and
 * RemovePlayer. Each FixedUpdate compares the two counts, shows on a number sprite how many more
 * are needed, and sets the body type and velocity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NumberBoxHl : MonoBehaviour
{
    [SerializeField]
    protected int playerNumber = 4;
    [SerializeField]
    protected float hlSpeed = 1;

    [SerializeField]
    private Transform top;
    [SerializeField]
    private Transform left;
    [SerializeField]
    private Transform right;

    [SerializeField]
    protected GameObject numberText;
    [SerializeField]
    protected bool isFall;

    private List<Actor> rightActor;
    private List<Actor> leftActor;

    protected float leftFall;
    protected float rightFall;
    protected Rigidbody2D rb;
    private SpriteRenderer numberSprite;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        numberSprite = numberText.GetComponent<SpriteRenderer>();
        leftFall = left.position.x;
        rightFall = right.position.x;
    }
    private void Start()
    {
        rightActor = new List<Actor>();
        leftActor = new List<Actor>();
    }

    private void FixedUpdate()
    {
        Move();
    }
    private void Move()
    {
        int difference = Math.Abs(leftActor.Count - rightActor.Count);
        // More actors on the left push the box left (-1). A tie gives +1, but then the difference
        // is 0.
        int moveDir = leftActor.Count - rightActor.Count > 0 ? -1 : 1;
        // Example: playerNumber 4 with three actors left and one right gives difference 2, so
        // sprite 2 is shown. The "Num" sprites need playerNumber + 1 entries for the
        // zero-difference case.
        var number = playerNumber - difference;
        if (number <= 0)
        {
            numberSprite.sprite = Resources.LoadAll<Sprite>("Num")[0];
        }
        else
        {
            numberSprite.sprite = Resources.LoadAll<Sprite>("Num")[number];
        }

        // Reset to Static every step, so the box stops as soon as the difference falls below
        // playerNumber.
        rb.bodyType = RigidbodyType2D.Static;
        if (difference >= playerNumber)
        {
            rb.bodyType = RigidbodyType2D.Kinematic;
            rb.velocity = new Vector2(moveDir * hlSpeed, rb.velocity.y);
        }
        // Checked last so falling overrides the slide; isFall also freezes x and rotation so the
        // box drops straight down.
        if (rb.position.x < leftFall || rb.position.x > rightFall)
        {
            rb.bodyType = RigidbodyType2D.Dynamic;
            rb.velocity = new Vector2(rb.velocity.x, -9.81f);
            if (isFall)
            {
                rb.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
            }
        }
    }

    public void AddPlayer(bool isRight, Actor actor)
    {
        if (isRight)
        {
            if (!rightActor.Contains(actor))
            {
                rightActor.Add(actor); return;
            }
        }
        else
        {
            if (!leftActor.Contains(actor))
            {
                leftActor.Add(actor);
            }
        }
    }
    /// <summary>
    /// Right is checked first, so an actor added to both sides needs two calls to leave both.
    /// </summary>
    public bool RemovePlayer(Actor _actor)
    {
        
        if (rightActor.Contains(_actor))
        {
            rightActor.Remove(_actor);
            return true;
        }
        if (leftActor.Contains(_actor))
        {
            leftActor.Remove(_actor);
            return true;
        }
        return false;
    }
    public bool ContainActor(Actor actor)
    {
        if (rightActor.Contains(actor))
        {
            return true;
        }
        if (leftActor.Contains(actor))
        {
            return true;
        }

        return false;
    }
}
