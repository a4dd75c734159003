/// <summary>
/// interface for object pooling.
/// </summary>
public interface IObjectPool
{
    /// <summary>
    /// return a pool object to the owner
    /// </summary>
    /// <param name="obj"></param>
    void ReturnPoolObject(IPoolable obj);

    /// <summary>
    /// Gets a new pool object, instantiating it if there aren't any free ones to get.
    /// </summary>
    /// <returns></returns>
    IPoolable GetPoolObject();
}
