using System;
using System.IO;
using System.Net.Http;
using Xamarin.Forms;

[assembly: Dependency(typeof(Myapp.Mydownload))]

namespace Myapp
{
	/// <summary>
	/// Saves the file at a URL into the app's local folder under its own name. The form with a
	/// Message also reports each chunk as a DownloadBytesProgress, sent through MessagingCenter
	/// as "DownloadBytesProgress" with the Message as sender.
	/// </summary>
	public class Mydownload : IMydownload
	{
		public static string LocalFolder
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create); }
		}

		public Mydownload()
		{
		}

		public void DownloadMe(string urlfile)
		{
			DownloadNow(urlfile);
		}

		public void DownloadNow(string urlfile)
		{
			DownloadNow(urlfile, null);
		}

		public void DownloadNow(string urlfile, Message message)
		{
			var uri = new Uri(urlfile);
			var fileName = Path.GetFileName(uri.LocalPath);
			var client = new HttpClient();
			using (var response = client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead).Result)
			{
				response.EnsureSuccessStatusCode();
				int total = (int)(response.Content.Headers.ContentLength ?? -1);
				using (var input = response.Content.ReadAsStreamAsync().Result)
				using (var output = File.Create(Path.Combine(LocalFolder, fileName)))
				{
					var buffer = new byte[8192];
					int received = 0, read;
					while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
					{
						output.Write(buffer, 0, read);
						received += read;
						if (message != null)
						{
							MessagingCenter.Send(message, "DownloadBytesProgress", new DownloadBytesProgress(fileName, received, total < 0 ? received : total));
						}
					}
				}
			}
		}
	}
}
