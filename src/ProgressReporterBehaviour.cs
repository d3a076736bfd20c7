using UnityEngine;

// Shows how far the pieces of a new game are cut and laid out.
public class ProgressReporterBehaviour : MonoBehaviour
{
	public UIProgressBar progressBar;

	public void ShowMe()
	{
		gameObject.SetActive(true);
		Refresh(0f);
	}

	public void Refresh(float progress)
	{
		progressBar.value = progress;
	}

	public void HideMe()
	{
		gameObject.SetActive(false);
	}

	public void Dispose()
	{
		HideMe();
	}
}
