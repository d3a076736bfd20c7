using UnityEngine;

// One of the bundled avatar icons the player can choose, known by its number.
public class Avatar : MonoBehaviour
{
	public UITexture texture;

	public string Number { get; private set; }

	public void Init(string number)
	{
		Number = number;
		texture.mainTexture = AvatarManager.Instance.GetLocalAvatar(number);
	}
}
