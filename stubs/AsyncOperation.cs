// Stand-in for Unity's AsyncOperation: a coroutine that yields one waits until it is done.
namespace UnityEngine
{
	public class AsyncOperation
	{
		public virtual bool isDone { get; }
	}
}
