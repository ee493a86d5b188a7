/// <summary>
/// 二つの値の組（状態と当たり）
/// </summary>
public class StateHitPair<T1, T2>
{
	/// <summary>
	/// Both values are set once by the constructor and are read-only afterwards.
	/// </summary>
	public T1 State { get; private set; }
	public T2 Hit { get; private set; }

	public StateHitPair(T1 state, T2 hit)
	{
		State = state;
		Hit = hit;
	}
}
