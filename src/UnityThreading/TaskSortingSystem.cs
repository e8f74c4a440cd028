/*
 * Enumerates three task reordering policies: never, when added, or when executed.
 */
namespace UnityThreading
{	
	public enum TaskSortingSystem
	{
		NeverReorder,
		ReorderWhenAdded,
		ReorderWhenExecuted
	}
}
