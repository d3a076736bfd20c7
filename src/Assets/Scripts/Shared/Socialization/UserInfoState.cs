namespace Assets.Scripts.Shared.Socialization
{
	// Load state of a user's profile or avatar.
	public enum UserInfoState
	{
		IS_UNKNOWN,
		IS_LOADING,
		IS_READY,
		IS_ERROR
	}
}
