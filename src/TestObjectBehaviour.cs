/*
 * Provides a poolable test behaviour and its pool type; enabling or disabling an instance throws
 * NotImplementedException.
 */
using System;

public class TestBehaviour : AbstractPoolableBehaviour
{
    public override void Disable()
    {
        throw new System.NotImplementedException();
    }

    public override void Enable()
    {
        throw new NotImplementedException();
    }
}

[Serializable]
public class TestBehaviourPool : AbstractObjectPoolBehaviour<TestBehaviour>
{
}
