// Stand-in for Unity's UnityWebRequestAsyncOperation: done when the request's download is.
namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal System.Threading.Tasks.Task task;

		public override bool isDone => task.IsCompleted;
	}
}
