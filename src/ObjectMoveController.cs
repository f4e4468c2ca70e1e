using UnityEngine;

public class ObjectMoveController : MonoBehaviour
{
    public MinimapObjectController minimapController;
    public MapBrushManager mapBrushController;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Passes the mover on to the brush manager, which files it by layer.
    /// </summary>
    public void AddObjectMove (CharacterMoveController characterMoveController) {
        mapBrushController.AddObjectMove(characterMoveController);
        minimapController.AddObjectMove(characterMoveController);
    }
}
