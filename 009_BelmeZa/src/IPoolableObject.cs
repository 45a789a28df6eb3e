/*
 * Declares two parameterless hooks, OnEnterPool and OnExitPool, for pooled objects.
 */
namespace BelmeZa
{
	public interface IPoolableObject
	{
		void OnEnterPool();
		void OnExitPool();
	}
}
