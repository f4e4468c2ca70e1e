/*
 * A minimap arrow that each frame points along its character's current direction. For characters
 * other than the player, it also sits at their world offset from the player, scaled by
 * distanceScale. Its Image is shown only while the character's RendersController reports active.
 */
using UnityEngine;
using UnityEngine.UI;

public class PvP_MiniMapObject : MonoBehaviour
{
    [SerializeField] private CharacterMoveController moveController;
    [SerializeField] private CharacterMoveController playerMoveController;
    [SerializeField] private RendersController renderController;

    private bool isPlayer;
    Vector3 distance;
    Vector2 direction;
    float angle;
    /// <summary>
    /// World-to-minimap factor: a character 300 units to the right of the player sits 3 units to
    /// the right of the centre.
    /// </summary>
    public float distanceScale = 0.01f;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (isPlayer)
        {
            direction = moveController.getCurrentDirection();

            // Atan2 turns the direction into a heading in degrees, so (0, 1) gives 90.
            angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

            transform.localEulerAngles = new Vector3(0, 0, angle);
        }
        else if (moveController != null && playerMoveController != null)
        {
            direction = moveController.getCurrentDirection();

            angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

            transform.localEulerAngles = new Vector3(0, 0, angle);

            distance = moveController.transform.position - playerMoveController.transform.position;

            // Z is dropped so that only the x–y offset moves the arrow.
            distance.z = 0;

            transform.localPosition = distance * distanceScale;
        }

        if (moveController != null)
        {
            GetComponent<Image>().enabled = renderController.isActive;
        }
    }

    public void SetupTarget(CharacterMoveController moveController, CharacterMoveController playerMoveController, bool isPlayer)
    {
        this.moveController = moveController;
        this.playerMoveController = playerMoveController;
        // The character needs a RendersController for the visibility check in Update.
        renderController = moveController.GetComponent<RendersController>();
        this.isPlayer = isPlayer;
    }
}
