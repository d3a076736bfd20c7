using UnityEngine;

// The badge with the number of new items on a button: shown with the count while there are any.
public class NotificationItem : MonoBehaviour
{
	public UILabel labelCount;

	public void UpdateNotification(int count)
	{
		labelCount.text = count.ToString();
		gameObject.SetActive(count > 0);
	}

	public void Dispose()
	{
		UpdateNotification(0);
	}
}
