using UnityEngine;

public class TestSkeletonAnimation : MonoBehaviour
{

	public enum AnimState
	{
		/// <summary>
		/// Values are set explicitly, so reordering members keeps their numbers.
		/// </summary>
		IDLE = 0,
		IDLE2 = 1,
		MOVING = 2,
		ATTACKING = 3,
		MOVE_ATTACKING = 4,
	}

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
