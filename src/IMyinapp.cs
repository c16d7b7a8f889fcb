/*
 * Buy and restore calls that take no arguments and return nothing.
 */
namespace Myapp
{
	public interface IMyinapp
	{
		void BuyMe();
		void RestoreMe();
	}
}
