/*
 * A shared base for characters. It lazily caches its Rigidbody2D, its SpriteRenderer and a
 * BoxCollider2D on a child named MainView. IsGrounded casts three parallel rays along a move
 * vector against groundLayer. Destroy hands the object back to SimplePool instead of destroying
 * it.
 */
using UnityEngine;

public class BaseCharacter : MonoBehaviour
{
    private Rigidbody2D _body;
    public Rigidbody2D Body
    {
        get
        {
            if (_body == null)
                _body = GetComponent<Rigidbody2D>();
            return _body;
        }
    }

    private Collider2D _collider;
    public Collider2D Collider
    {
        get
        {
            // If no MainView child is found, the field stays null and the lookup is tried again on
            // the next access.
            if (_collider == null)
            {
                Transform mainView = transform.Find("MainView");
                if (mainView != null)
                {
                    _collider = mainView.GetComponent<BoxCollider2D>();
                }
            }
            return _collider;
        }
    }

    [HideInInspector]
    public LayerMask groundLayer;

    private Vector2 position;
    private Vector2 direction;

    public bool IsGrounded(Vector3 move)
    {
        position = Collider.bounds.center;
        var r = Collider.bounds.size.x;
        direction = move;

        // Rays reach one and a half collider widths: a width of 2 gives a length of 3.
        var length = r * 3 / 2;


        // The arguments are given as (x, y), so the angle is measured from the y axis; diagonal
        // moves get an extra quarter turn.
        float angle = Mathf.Atan2(move.x, move.y);
        if (move.x != 0 && move.y != 0)
        {
            angle += Mathf.PI / 2;
        }

        // The two side origins sit r/9 from the centre on opposite sides: a width of 0.9 puts each
        // one 0.1 away.
        Vector2 point1 = MzU.GetCirclePoints(position, r / 9, angle);
        Vector2 point2 = MzU.GetCirclePoints(position, r / 9, angle + Mathf.PI);
        RaycastHit2D hit = Physics2D.Raycast(position, direction, length, groundLayer);
        RaycastHit2D hit1 = Physics2D.Raycast(point1, direction, length, groundLayer);
        RaycastHit2D hit2 = Physics2D.Raycast(point2, direction, length, groundLayer);


        // A hit from any one of the three rays counts as grounded; a red or blue debug line shows
        // the result for one second.
        if (hit.collider != null || hit1.collider != null || hit2.collider != null)
        {
            Debug.DrawLine(position, position + direction, Color.red, 1);
            return true;
        }
        else
        {
            Debug.DrawLine(position, position + direction, Color.blue, 1);
            return false;
        }
    }

    private SpriteRenderer _spriteRender;
    public SpriteRenderer SpriteRenderer
    {
        get
        {
            if (_spriteRender == null)
                _spriteRender = GetComponent<SpriteRenderer>();
            return _spriteRender;
        }
    }

    protected virtual void Destroy()
    {
        SimplePool.Despawn(gameObject);
    }
}
