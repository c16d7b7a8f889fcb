/*
 * Contract with two extraction calls, each taking only a file name.
 */
namespace Myapp
{
	public interface IMycompress
	{
		void Extract(string filename);
		void ExtractShow(string filename);
	}
}
