// Stand-in for Unity's DownloadHandler: the downloaded text.
namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public string text { get; internal set; }
	}
}
