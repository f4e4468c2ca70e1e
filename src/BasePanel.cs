/*
 * Declares an empty panel type that inherits everything from BaseBox.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasePanel : BaseBox
{
	
}
