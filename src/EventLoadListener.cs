/*
 * Callback contract for event screens: receives the loaded event, its schedule dates and news
 * posts, and navigation and back requests.
 */
using System;
using System.Collections.Generic;
using Norvezo.Model;

namespace Norvezo
{
    public interface EventLoadListener
    {
        void OnEventLoaded(Event e);
        void OnScheduleDatesLoaded(List<String> dates);
        void OnNewsLoaded(List<Post> news);
        void Navigate(Xamarin.Forms.Page page);
        void BackPressed();
    }
}
