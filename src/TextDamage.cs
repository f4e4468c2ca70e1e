/*
 * A pooled floating damage number. On enable it resets to full opacity and its original scale,
 * then runs three timed phases in order: grow while rising at half speed, shrink while rising at
 * half speed, then rise at full speed while fading, after which it despawns itself. SetDamage,
 * SetText and SetColor set what it shows, and the color from SetColor is the base the fade starts
 * from.
 */
using UnityEngine;
using TMPro;

public class TextDamage : MonoBehaviour
{
    public float timeScaleUp;
    public float timeScaleDown;
    public float timeFlyup;
    public float speedScaleUp;
    public float speedScaleDown;
    public float speedFlyup;
    private Color color;
    // Use this for initialization
    void Awake()
    {
        // Captures the starting color and scale that OnEnable restores on each reuse, and uses
        // sortingLayer as the renderer's sorting order.
        color = textMesh.color;
        GetComponent<Renderer>().sortingOrder = sortingLayer;
        originScale = transform.localScale;
    }

    private void Start()
    {
    
    }

    [SerializeField]TextMeshPro textMesh;
    private float timeOut;
    private Vector3 originScale;
    private State currentState;
    private State[] sequence = { State.ScaleUp, State.ScaleDown, State.Flyup };
    public int sortingLayer;

    private void OnEnable()
    {
        timeOut = timeScaleUp;
        currentState = State.ScaleUp;
        color.a = 1;
        textMesh.color = color;
        transform.localScale = originScale;
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame either spends time in the current phase or, once timeOut reaches zero, moves
        // to the next phase, so each switch takes one frame with no motion.
        if (timeOut > 0) // Timeout refers to the amount of times in the action.
        {
            timeOut -= Time.deltaTime;
            if (currentState == State.ScaleUp) // ScaleUp damage amount
            {
                // Scale grows by speedScaleUp per second on x and y only; a speed of 2 held for
                // 0.25 seconds adds 0.5.
                transform.localScale += new Vector3(1, 1, 0) * (speedScaleUp * Time.deltaTime);
                transform.position += new Vector3(0, (speedFlyup / 2) * Time.deltaTime, 0);
            }
            else if (currentState == State.ScaleDown) // ScaleDown damage amount
            {
                transform.localScale -= new Vector3(1, 1, 0) * (speedScaleDown * Time.deltaTime);
                transform.position += new Vector3(0, (speedFlyup / 2) * Time.deltaTime, 0);
            }
            else if (currentState == State.Flyup) // Fly up and fade
            {
                transform.position += new Vector3(0, speedFlyup * Time.deltaTime, 0);
                // Alpha drops by 1 over timeFlyup seconds; with timeFlyup at 0.5, a 0.02-second
                // frame removes 0.04.
                color.a -= Time.deltaTime / timeFlyup;
                textMesh.color = color;
            }
        }
        else // TimeOut, Change to next state
        {
            if (currentState == State.ScaleUp) // ScaleUp to scaleDown
            {
                currentState = State.ScaleDown;
                timeOut = timeScaleDown;
            }
            else if (currentState == State.ScaleDown) // ScaleDown to flyUp
            {
                currentState = State.Flyup;
                timeOut = timeFlyup;
            }
            else // flyUp to End, deSpawn if finished.
            {
                // The next OnEnable restores opacity, scale and the first phase.
                SimplePool.Despawn(gameObject);
            }
        }
    }

    public void SetText(string text)
    {
        textMesh.text = text;
    }

    public void SetDamage(int damage)
    {
        // Damage under 100 uses font size 3, and 100 or more uses size 4.
        if (damage < 100)
        {
            textMesh.fontSize = 3;
        }
        else
        {
            textMesh.fontSize = 4;
        }
        textMesh.text = damage + string.Empty; // Convert to String
    }

    public void SetColor(Color cl)
    {
        color = cl;
        textMesh.color = color;
    }

    private enum State
    {
        ScaleUp,
        ScaleDown,
        Flyup 
    }
}
