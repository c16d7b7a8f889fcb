/*
 * Hands out a sqlite-net SQLiteConnection; the implementer chooses the database location.
 */
using SQLite;

namespace Myapp
{
	public interface ISQLite
	{
		SQLiteConnection GetConnection();
	}
}
