/*
 * Base for pooled components: it remembers the pool that created it and hands itself back through
 * that pool, while subclasses define Disable and Enable.
 */
using UnityEngine;

public abstract class AbstractPoolableBehaviour : MonoBehaviour, IPoolable
{
    public IObjectPool Owner { get; set; }

    public void ReturnToOwner()
    {
        if(Owner != null)
        {
            Owner.ReturnPoolObject(this);
        }
    }

    public abstract void Disable();
    public abstract void Enable();
}
