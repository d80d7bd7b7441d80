namespace Norvezo
{
    /// <summary>
    /// Base listener.
    /// </summary>
    public interface BaseListener
    {
		/// <summary>
		/// Lets a view model ask its page to push another page without holding a navigation
		/// reference.
		/// </summary>
		void Navigate(Xamarin.Forms.Page page);
    }
}
