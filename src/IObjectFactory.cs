/// <summary>
/// Generic contract with a single Create method that returns a T.
/// </summary>
public interface IObjectFactory<T> {
	T Create();
}
