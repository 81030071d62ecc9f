/// <summary>
/// Contract with one callback, OnRecycled, for objects used with recycling.
/// </summary>
public interface IPoolAble {
	void OnRecycled();
}
