/*
 * Detail pages call Show on every eighth opening and ShowMe when leaving.
 */
namespace Myapp
{
	public interface IMyadmobinter
	{
		void Show();
		void ShowMe();
	}
}
