/*
 * Contract through which an implementer receives a PoolGroup via SetPoolGroup.
 */
using BelmeZa;

public interface IPooledObject
{
	void SetPoolGroup(PoolGroup aGroup);
}
