using System;
using System.IO;
using SQLite;
using Xamarin.Forms;

[assembly: Dependency(typeof(Myapp.MySQLite))]

namespace Myapp
{
	/// <summary>
	/// The offline database, hhotel.db3 in the app's local folder, as the offline download
	/// unpacks it there.
	/// </summary>
	public class MySQLite : ISQLite
	{
		public MySQLite()
		{
		}

		public SQLiteConnection GetConnection()
		{
			var path = Path.Combine(Mydownload.LocalFolder, "hhotel.db3");
			return new SQLiteConnection(path);
		}
	}
}
