/*
 * Names the component type a pool is built from; PoolGroup requires a MonoBehaviour type.
 */
using System;

namespace BelmeZa
{
	public interface IPoolOption
	{
		Type GetImplementationType();
	}

}
