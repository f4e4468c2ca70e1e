/*
 * Gives a character part lazy access to the CharacterMainController on its object, fetched by
 * GetComponent on first read unless Init supplied one.
 */
using UnityEngine;

public class CharacterComponent : MonoBehaviour {
	private CharacterMainController _controller;

	public CharacterMainController CharacterController
	{
		get
		{
			if (_controller == null)
				_controller = GetComponent<CharacterMainController>();
			return _controller;
		}
	}

	public void Init(CharacterMainController controller) {
		_controller = controller;
	}
}
