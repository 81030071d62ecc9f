/// <summary>
/// Pool contract: Allocate hands out a T, and Recycle takes one back.
/// </summary>
public interface IObjectPool<T> {
	T Allocate();
	void Recycle(T obj);
}
