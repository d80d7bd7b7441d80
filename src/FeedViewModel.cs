/*
 * Shows the paged post feed of the current event. LoadFeed asks the DAO for more posts on a
 * background task, and OnDataRetrieved appends them to Posts on the UI thread. A null result
 * switches the view model to offline, and TryAgain loads again. Choosing a post that has a link
 * pushes a web view page, and the selection is then cleared.
 */
using System.Xml.Serialization;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using Norvezo.Views;

namespace Norvezo
{
    public class FeedViewModel : BaseViewModel, IAsyncDataListener<Post>
    {
        /// <summary>
        /// The flag is set before each request and cleared in the callback, on both the offline
        /// path and the data path.
        /// </summary>
        protected bool _isLoadingMoreFeed;
        private FeedDAO _feedDao;

        [XmlIgnore]
        public ICommand TryAgain { get; private set; }

        public FeedViewModel()
        { 

            _feedDao = new FeedDAO(this);

            LoadFeedCommand = new Command(LoadFeed);
            LoadFeed();

            TryAgain = new Command(() =>
            {
                IsOffline = false;
                // StartLoading is paired with StopLoading, which runs at the start of the
                // callback.
                StartLoading();
                LoadFeed();
            });

            // Refresh empties the list and swaps in a new DAO, which starts again from the first page.
            RefreshCommand = new Command(() => {
                Posts.Clear();
                _feedDao = new FeedDAO(this);
                LoadFeed();
            });

            

        }

        public bool IsLoadingMoreFeed
        {
            get { return _isLoadingMoreFeed; }
            set { SetProperty(ref _isLoadingMoreFeed, value); }
        }

        private ObservableCollection<Post> _posts;
        public ObservableCollection<Post> Posts
        {
            get
            {

                return _posts ?? (_posts = new ObservableCollection<Post>());
            }
            set
            {
                SetProperty(ref _posts, value);
            }
        }

        public ICommand LoadFeedCommand { get; set; }
        public ICommand RefreshCommand { get; set; }

        public void LoadFeed()
        {
            IsLoadingMoreFeed = true;

            Task.Run(() =>
            {
                // The DAO pages on its own; results are appended to Posts.
                return _feedDao.loadData(App.Event?.Id ?? 0);
            });
        }

        private Post _selectedPost;

        public Post SelectedPost
        {
            get { return _selectedPost; }
            set
            {
                SetProperty(ref _selectedPost, value);
                GoToPostPage();
            }
        }


        private void GoToPostPage()
        {
            if (SelectedPost == null){
                return;
            }
            // A post without a link only clears the selection and opens no page.
            if (!string.IsNullOrEmpty(SelectedPost.Link))
            {
                var detailPage = new DetailContentWebView(SelectedPost.Link, "Facebook", 0);
                App.AppNavigation.PushAsync(detailPage);
            }

            // Setting null runs the setter again, which stops at the null check above.
            SelectedPost = null;
        }


        public void OnDataRetrieved(System.Collections.Generic.IEnumerable<Post> data)
        {
            // Arrives on the loading task's thread; the bound list is changed on the UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                StopLoading();

                if (data == null)
                {
                    // The offline path returns early, so it clears the flag here because the line
                    // at the end of the callback is skipped.
                    IsLoadingMoreFeed = false;
                    IsOffline = true;
                    return;
                }
                else
                {
                    IsOffline = false;

                    foreach (Post post in data)
                    {
                        Posts.Add(post);
                    }
                }
                // The change is raised for Posts once, after the whole batch has been added.
                OnPropertyChanged("Posts");
                IsLoadingMoreFeed = false;
            });
        }

        public void OnDetailRetrieved(Post detail)
        {
        }
    }
}
