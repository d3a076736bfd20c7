// What a TimerControl shows; the strategies name the same states READY and EXPIRED.
public enum TIMER_STATE
{
	NONE,
	NOT_INTERNET,
	TIMER_ACTIVE,
	TIMER_EXPIRED,
	READY = TIMER_ACTIVE,
	EXPIRED = TIMER_EXPIRED
}
