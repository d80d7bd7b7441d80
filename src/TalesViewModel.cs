/*
 * Defines a view model class with only a parameterless constructor.
 */
using Norvezo;
using Xamarin.Forms;

namespace Norvezo
{
	public class TalesViewModel
	{
		public TalesViewModel()
		{
		}
	}
}
