// Stand-in for the NGUI widgets the game reads and writes: labels, sprites, inputs, the UI camera and button messages.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;
}

public class UISprite : MonoBehaviour
{
	public float fillAmount = 1;
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
}

public class UICamera : MonoBehaviour
{
	public static GameObject selectedObject;
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		(target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
