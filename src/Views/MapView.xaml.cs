/*
 * Hosts a CocosSharp scene with a MapLayer for the booth map. While visible, it takes booth picks
 * from MapLayer through the "BOOTH" message and opens a detail panel. The path panel passes the
 * booth ids of the two pickers to MapLayer.DrawPath on a background task, behind a loading
 * overlay. The panels slide by translation, and they are looked up in LoadGame, so the show and
 * hide helpers need it to have run.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CocosSharp;
using Norvezo.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MapView : BaseContentPage {
		
		private MapLayer mapLayer;
		private CCScene mapScene;
		private string selectedBooth;
		private CCRenderTexture renderTexture;
		private View pathContent, selectedDetail , loadingView;
		
		/// <summary>
		/// Errors during setup are written to the console and not rethrown; selectedBooth is passed
		/// to MapLayer when the game view is created.
		/// </summary>
		public MapView ( string boothId ) {
			BindingContext = new MapViewModel();
			try{
			InitializeComponent ();
			((MapViewModel) BindingContext).StartLoading();
			mapView.DesignResolution = new Size(1162 , 2012);
			mapView.ViewCreated = LoadGame;
			selectedBooth = boothId;
			}catch(Exception ex){
				Console.WriteLine(ex);
			}
		}

		/// <summary>
		/// If the sender is not a CCGameView, no scene is built, but the panels are still found,
		/// hidden and the loading ends.
		/// </summary>
		private void LoadGame(object sender , EventArgs e) {
			var gameView = sender as CCGameView;
			if (gameView != null) {
				mapScene = new CCScene(gameView );
				mapLayer = new MapLayer(selectedBooth);
				mapScene.AddLayer(mapLayer );
				gameView.RunWithScene(mapScene );
				gameView.Stats.Enabled = false;
			}
			selectedDetail = this.FindByName<View>("_selectedContent");
			pathContent = this.FindByName<View>("_pathContent");
			loadingView = this.FindByName<View>("_loadingView");
			
			HidePathContent();
			HideDetailContent();
			((MapViewModel) BindingContext).StopLoading();
		}

		protected override void OnAppearing() {
			base.OnAppearing();

			// The booth id arrives from MapLayer and is handled on the UI thread.
			MessagingCenter.Subscribe<MapLayer, string>( this, "BOOTH", (sender, boothId) => {
				try {
					Device.BeginInvokeOnMainThread (() => { 
						BoothSelected(boothId);
					});
				}
				catch ( Exception e ) {
					Console.Write(e.Message);
				}
			});
			
			MessagingCenter.Subscribe<MapViewModel, List<Norvezo.Model.Partner>>( this, "EXHIBITORS", (sender, exhibitors) => {
				try {
					Device.BeginInvokeOnMainThread (() => { 
					});
				}
				catch ( Exception e ) {
					Console.Write(e.Message);
				}
			});
		}

		void BoothSelected(string boothId) {
			((MapViewModel) BindingContext).OnBoothSelected(boothId);
			ShowDetailContent();
		}


		protected override void OnDisappearing() {
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<MapLayer, string>( this, "BOOTH");
			MessagingCenter.Unsubscribe<MapViewModel , List<Norvezo.Model.Partner>>(this , "EXHIBITORS");
		}

		void MapView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			
			Console.WriteLine("CHANGED -> " + e.PropertyName);
		}

		void HandlePathTapped(object sender, EventArgs e) {
			TogglePathContent();
		}

		/// <summary>
		/// Only draws when both pickers have a value. Drawing runs on a worker task, and the
		/// overlay is hidden back on the UI thread. The path panel collapses either way.
		/// </summary>
		void Handle_DrawPath(object sender, EventArgs e) {
			if(_toPicker.SelectedItem != null && _fromPicker.SelectedItem != null) {
								
				ShowLoading();
				Task.Run( () => {
					((MapViewModel) BindingContext).Selected = null;
					mapLayer.DrawPath(((Norvezo.Model.Partner) _fromPicker.SelectedItem).BoothId,
					((Norvezo.Model.Partner) _toPicker.SelectedItem).BoothId );
										
					((MapViewModel) BindingContext).Selected = null;
					Device.BeginInvokeOnMainThread(HideLoading);
				});
			}
			
			HidePathContent();
			
		}

		void HandleDismissDetail(object sender, EventArgs e) {
			HideDetailContent();	
		}

		/// <summary>
		/// A positive TranslationX means the panel is slid right to its hidden place, so a tap
		/// shows it.
		/// </summary>
		void TogglePathContent() {
			
			if(pathContent.TranslationX > 0) 
				ShowPathContent();
			else 
				HidePathContent();
		}

		void ShowPathContent () {
			HideDetailContent();
			pathContent.TranslateTo(0, pathContent.TranslationY,500, Easing.CubicIn); 
			pathContent.Opacity = 1.0;
			pathContent.LayoutTo(new Rectangle( pathContent.X, pathContent.Y, pathContent.Width, 160) , 500 , Easing.CubicIn); 
		}
		
		void HidePathContent () {
			// Hidden means shifted right by the map width less 60, half opaque and 54 units tall,
			// against 160 when shown.
			pathContent.TranslateTo(mapView.Width - 60 , pathContent.TranslationY,500, Easing.CubicIn); 
			pathContent.Opacity = 0.5;
			pathContent.LayoutTo(new Rectangle( pathContent.X, pathContent.Y, pathContent.Width, 54) , 500 , Easing.CubicIn);
		}

		void ShowDetailContent () {
			HidePathContent();
			selectedDetail.TranslateTo(0 , 0 , 500, Easing.CubicOut);
			selectedDetail.Opacity = 1.0;
		}

		void HideDetailContent () {
			// Moves down by its own height less 3, in half the show time.
			selectedDetail.TranslateTo(0 , selectedDetail.Height - 3 , 250);
			selectedDetail.Opacity = 0.5;
		}

		void SetEndpointClicked(object sender, EventArgs e) {
			HideDetailContent();
			ShowPathContent();
		}

		/// <summary>
		/// Removes the drawn path from the layer; the pickers keep their items.
		/// </summary>
		void ClearSelectionsClicked(object sender, EventArgs e) {
			mapLayer.ClearPath();
			
		}

		void ShowLoading() {
			loadingView.IsVisible = true;
		}
		
		void HideLoading() {
			loadingView.IsVisible = false;
		}

	}
}
