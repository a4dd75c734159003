/// <summary>
/// Somethign that can be put in an object pool.
/// </summary>
public interface IPoolable
{
    /// <summary>
    /// The owner/(pool creator) of this pool object.
    /// </summary>
    IObjectPool Owner { get; set; }

    /// <summary>
    /// Return this object to the pool
    /// </summary>
    void ReturnToOwner();

    /// <summary>
    /// Turn this off
    /// </summary>
    void Disable();
    /// <summary>
    /// Enable this object.
    /// </summary>
    void Enable();
}
