/*
 * Shows content in textContent, if one is set, then destroys the toast after three seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToastText : MonoBehaviour {
	public string content;
	public Text textContent;
	
	public void ShowContent()
	{
		if (textContent) 
		{
			textContent.text = content;
		}
		DestroyObject (gameObject, 3);
	}
}
