/*
 * Plain data holder that pairs an integer Id with a Name.
 */
namespace Norvezo
{
	public class Exhibitor
	{
		public int Id { get; set; }
		public string Name { get; set; }		
	}
}
