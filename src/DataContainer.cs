/// <summary>
/// Holds a value a coroutine hands back to its caller
/// </summary>
public class DataContainer<T> {
    public T data;
}
