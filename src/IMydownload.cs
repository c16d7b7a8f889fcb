/*
 * Download calls that take a URL string; one overload also takes a Message.
 */
namespace Myapp
{
	public interface IMydownload
	{
		void DownloadMe(string urlfile);
		void DownloadNow(string urlfile);
		void DownloadNow(string urlfile, Message message);
	}
}
