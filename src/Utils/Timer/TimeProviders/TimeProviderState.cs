/*
 * Whether a time provider has its time yet.
 */
namespace Utils.Timer.TimeProviders
{
	public enum TimeProviderState
	{
		NOT_READY,
		READY
	}
}
