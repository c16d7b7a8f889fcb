using SQLite.Net;

namespace Myapp
{
	public interface ISQLite
	{
		/// <summary>
		/// Each platform supplies its own SQLite connection.
		/// </summary>
		SQLiteConnection GetConnection();
	}
}
