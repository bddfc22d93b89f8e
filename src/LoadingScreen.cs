using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Singleton scene loader kept across scene loads. isLoading is true from OpenLevel until the
/// named scene has loaded.
/// </summary>
public class LoadingScreen : MonoBehaviour {
	public static LoadingScreen instance;
	[HideInInspector]
	public bool isLoading;

	private void Awake()
	{
		// The first instance wins. Later copies destroy their own object.
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			DestroyObject(gameObject);
		}
		DontDestroyOnLoad(transform.gameObject);
	}

	public void OpenLevel(string level)
	{
		isLoading = true;
		SceneManager.LoadScene(level);
		StartCoroutine(EndLoading());
	}

	/// <summary>
	/// The scene is loaded by the next frame. Waiting one frame, not seconds, lets the load finish
	/// while Time.timeScale is 0.
	/// </summary>
	IEnumerator EndLoading()
	{
		yield return null;
		isLoading = false;
	}
}
