/*
 * Shows a pannable, pinch-zoomable floor map built from four tiles, pins the booth a user taps,
 * and draws a path between booths. Map coordinates from PathHelper are scaled by ratio into
 * pixels, and both touch lookup and path drawing treat mapFrame3's lower-left corner as the map
 * origin. Panning shifts every child node by the same amount, so pins and the path layer move with
 * the tiles, while zooming changes only the camera's field of view. A tap picks the nearest booth
 * and publishes its id through MessagingCenter. DrawPath animates a route segment by segment, and
 * any later DrawPath call cancels it.
 */
using System;
using CocosSharp;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Norvezo
{
    public class MapLayer : CCLayerColor
    {
        private const float WIDTH = 600;
        private const float HEIGHT = 1039;
        /// <summary>
        /// Converts PathHelper vertex units to map pixels; for example, a vertex at x = 100 is
        /// drawn 312.4 pixels from the map's left edge.
        /// </summary>
        private const float ratio = 3.124f;
        /// <summary>
        /// Pixel size of one tile. The tiles form a 2x2 grid, so the whole map is 3628 by 6286
        /// pixels: mapFrame1 top-left, mapFrame2 top-right, mapFrame3 bottom-left and mapFrame4
        /// bottom-right.
        /// </summary>
        private const float quadrantWidth = 1814f;
        private const float quadrantHeight = 3143f;

        private CCSprite mapFrame1;
        private CCSprite mapFrame2;
        private CCSprite mapFrame3;
        private CCSprite mapFrame4;
        private string selectedBooth;
        /// <summary>
        /// When set, the next tapped booth calls ClearPath before adding its own pin.
        /// </summary>
        Vertex selected;
        /// <summary>
        /// Holds the route segments; DrawPath removes it and adds it back on each call.
        /// </summary>
        CCDrawNode drawPath;
        CCSprite pin1;
        CCSprite pin2;
        // Counts DrawPath calls, so an earlier call still animating sees a newer one and stops.
        int drawing;

        PathHelper pathHelper;

        public MapLayer(string selectedBooth) : base()
		{
            ContentSize = new CCSize(WIDTH, HEIGHT);
            Color = new CCColor3B(CCColor4B.LightGray);
            Opacity = 255;

            this.selectedBooth = selectedBooth;
           
			pathHelper = new PathHelper();
            drawPath = new CCDrawNode();
          
            pin1 = new CCSprite("pin");
            pin2 = new CCSprite("pin");

            mapFrame1 = new CCSprite("mapa_asset_multi-01.png");
            mapFrame2 = new CCSprite("mapa_asset_multi-02.png");
            mapFrame3 = new CCSprite("mapa_asset_multi-03.png");
            mapFrame4 = new CCSprite("mapa_asset_multi-04.png");

            mapFrame1.IsAntialiased = false;
            mapFrame1.PositionX = 0;
            // Anchoring each tile at its lower-left corner makes its position equal to its offset
            // inside the map, the same offsets HandleSimpleTouch adds back.
            mapFrame1.PositionY = quadrantHeight;
            mapFrame1.AnchorPoint = CCPoint.AnchorLowerLeft;
            AddChild(mapFrame1);

            mapFrame2.IsAntialiased = false;
            mapFrame2.PositionX = quadrantWidth;
            mapFrame2.PositionY = quadrantHeight;
            mapFrame2.AnchorPoint = CCPoint.AnchorLowerLeft;
            AddChild(mapFrame2);

            mapFrame3.IsAntialiased = false;
            mapFrame3.PositionX = 0;
            mapFrame3.PositionY = 0;
            mapFrame3.AnchorPoint = CCPoint.AnchorLowerLeft;
            AddChild(mapFrame3);

            mapFrame4.IsAntialiased = false;
            mapFrame4.PositionX = quadrantWidth;
            mapFrame4.PositionY = 0;
            mapFrame4.AnchorPoint = CCPoint.AnchorLowerLeft;
            AddChild(mapFrame4);
        }

        protected override void AddedToScene()
        {
            base.AddedToScene();

            var touchListener = new CCEventListenerTouchAllAtOnce();
            touchListener.OnTouchesMoved = OnTouchesMoved;
            touchListener.OnTouchesEnded = OnTouchesEnded;
            touchListener.OnTouchesBegan = OnTouchesBegan;
            AddEventListener(touchListener);

			// A non-empty id that matches no vertex makes MoveToCenterAndZoom do nothing, so the
			// camera keeps its default field of view instead of 2.35.
			if (!string.IsNullOrEmpty(selectedBooth))
            {
                MoveToCenterAndZoom(selectedBooth);
            } else
            {
                //initial zoom
                this.Camera.PerspectiveFieldOfView = 2.35f;
            }
        }

        public override void OnEnterTransitionDidFinish()
        {
            base.OnEnterTransitionDidFinish();
        }

        /// <summary>
        /// Zooms to field of view 0.4 and pans the map so the booth's pixel position sits at the
        /// visible center, assuming the map origin is still at world (0, 0) as the constructor left
        /// it.
        /// </summary>
        void MoveToCenterAndZoom(string selectedBooth)
        {
            var boothVertex = pathHelper.getVertexFromBoothId(selectedBooth);
            if (boothVertex != null)
            {
				this.Camera.PerspectiveFieldOfView = 0.4f;
				// Refreshes VisibleBoundsWorldspace for the new field of view before its center is
				// read below.
				VisibleBoundsChanged();

				var screenCenter = VisibleBoundsWorldspace.Center;
				// Example: a center of (300, 520) and a vertex at (100, 200) give shifts of 300 -
				// 312.4 = -12.4 and 520 - 624.8 = -104.8.
				float moveToHorizontalCenter = screenCenter.X - (boothVertex.x * ratio);
				float moveToVerticalCenter = screenCenter.Y - (boothVertex.y * ratio);

              

				foreach (var node in Children)
				{
					node.PositionX += moveToHorizontalCenter;
					node.PositionY += moveToVerticalCenter;
				}

                // The pin is added after the loop, so it is placed directly at the center rather
                // than shifted.
                pin1.Position = VisibleBoundsWorldspace.Center;
                pin1.AnchorPoint = CCPoint.AnchorMiddleBottom;
                AddChild(pin1);
                // The pinned booth counts as selected, so the next tap removes this pin first.
                selected = boothVertex;
            }

           
        }

        void OnTouchesMoved(List<CCTouch> touches, CCEvent touchEvent)
        {
            if (touches.Count == 1)
            {
                //related to move the map            
                var touch = touches[0];
                var valueX = touch.Location.X - touch.PreviousLocation.X;
                var valueY = touch.Location.Y - touch.PreviousLocation.Y;
                // Moving every child by the finger's delta keeps tiles, pins and path aligned.
                foreach (CCNode c in Children)
                {
                    c.PositionX += valueX;
                    c.PositionY += valueY;
                }
            } else {
                // With two or more touches, only the first two are compared as a pinch.
                var touch1 = touches[0];
                var touch2 = touches[1];

                // Squared distances are enough because only which one is larger matters; each move
                // event zooms by one fixed 5% step, no matter how far the fingers moved.
                var distance = (touch1.Location.X - touch2.Location.X) * (touch1.Location.X - touch2.Location.X) +
                    (touch1.Location.Y - touch2.Location.Y) * (touch1.Location.Y - touch2.Location.Y);

                var previousDistance = (touch1.PreviousLocation.X - touch2.PreviousLocation.X) * (touch1.PreviousLocation.X - touch2.PreviousLocation.X) +
                    (touch1.PreviousLocation.Y - touch2.PreviousLocation.Y) * (touch1.PreviousLocation.Y - touch2.PreviousLocation.Y);

              
                if (distance != previousDistance)
                {
                    if (distance > previousDistance)
                    {
                        ZoomIn();
                    }
                    else 
                    {
                        ZoomOut();
                    }
                }

                               
            }                    
        }

        void OnTouchesBegan(List<CCTouch> touches, CCEvent touchEvent)
        {
        }

        void OnTouchesEnded(List<CCTouch> touches, CCEvent touchEvent)
        {     			
			// A touch counts as a tap only if it ends exactly where it began; any movement in
			// between is treated as a pan.
			if (touches.Count == 1 && touches[0].StartLocation == touches[0].Location){
                HandleSimpleTouch(touches);
            }
        }

        /// <summary>
        /// Sets the field of view directly, without the 0.2 to 2.5 limits used by ZoomIn and
        /// ZoomOut; any exception is swallowed and the call returns normally.
        /// </summary>
        internal void ZoomTo(double newValue)
        {
            if (this.Camera != null)
            {
                try
                {
                    this.Camera.PerspectiveFieldOfView = (float)newValue;
                    VisibleBoundsChanged();
                }
                catch (Exception)
                {
                }
            }

        }

        void HandleSimpleTouch(List<CCTouch> touches)
        {
            var touch = touches[0];

            float xOffset = 0;
            float yOffset = 0;
            CCRect rect;
         
            // Tiles are tested in order 1 to 4, so a point on a shared edge goes to the first
            // match; a touch outside all tiles does nothing.
            if (mapFrame1.BoundingBoxTransformedToWorld.ContainsPoint(touch.Location))
            {
                rect = mapFrame1.BoundingBoxTransformedToWorld;
                xOffset = 0;
                yOffset = quadrantHeight;
            } else if (mapFrame2.BoundingBoxTransformedToWorld.ContainsPoint(touch.Location))
            {
                rect = mapFrame2.BoundingBoxTransformedToWorld;
                xOffset = quadrantWidth;
                yOffset = quadrantHeight;
            } else if (mapFrame3.BoundingBoxTransformedToWorld.ContainsPoint(touch.Location)) 
            {
                rect = mapFrame3.BoundingBoxTransformedToWorld;
                xOffset = 0;
                yOffset = 0;
            }
            else if (mapFrame4.BoundingBoxTransformedToWorld.ContainsPoint(touch.Location))
            {
                rect = mapFrame4.BoundingBoxTransformedToWorld;
                xOffset = quadrantWidth;
                yOffset = 0;
            } else {
                return;
            }

            //get 0,0 based on final zoom location (touch relative position - rect position)
            var relativeToMap = new CCPoint(touch.Location.X - rect.MinX + xOffset, touch.Location.Y - rect.MinY + yOffset);
            // Example: a touch at (500, 400) in mapFrame4, whose world rect starts at (300, 100),
            // gives (200 + 1814, 300) = (2014, 300) map pixels, then about (644.7, 96.0) in vertex
            // units.
            var booth = pathHelper.getNearestBoothWithinRange(relativeToMap.X / ratio, relativeToMap.Y / ratio);

            if (booth != null)
            {
                if (selected != null) {
                    ClearPath();
                }
                selected = booth;

                pin1.Position = touch.Location;
                pin1.AnchorPoint = CCPoint.AnchorMiddleBottom;
                AddChild(pin1);

                // Subscribers receive the booth's auxId, not the vertex; when no booth is in
                // range, nothing is sent and the current pin stays.
                MessagingCenter.Send(this, "BOOTH", booth.auxId);
            }
        }

        public void ClearPin() {
            RemoveChild(pin1, true);
            RemoveChild(pin2, true);
        }

        public void ClearPath() {
            ClearPin();
            // Resetting the draw buffer before removal lets DrawPath add the node back empty.
            drawPath.Clear();
            RemoveChild(drawPath, true);
        }

     
        /// <summary>
        /// Draws the path from keyFrom to keyTo.
        /// </summary>
        /// <returns>The path.</returns>
        /// <param name="keyFrom">Key from.</param>
        /// <param name="keyTo">Key to.</param>
        public async void DrawPath(string keyFrom, string keyTo) {
            // Clearing first also removes the pins; the increment after it makes any earlier call
            // that is still running stop at its next check.
            ClearPath();
            var run = ++drawing;

            //A* search algorithm will return a list to draw.
            var list = pathHelper.getAStarPath(keyFrom, keyTo);

            //move the drawNode to the same location as the map, and the same anchor point (0, 0)
            drawPath.PositionX = mapFrame3.PositionX;
            drawPath.PositionY = mapFrame3.PositionY;
            drawPath.AnchorPoint = CCPoint.AnchorLowerLeft;

          
            drawPath.Clear();

            AddChild(drawPath);

            // An empty list leaves drawPath on the layer with nothing drawn.
            if (list.Count > 0) {
                var current = list[0];
                var pathColor = new CCColor4B(66, 133, 244);

                // Follows previous links from the first element, drawing one segment per step
                // until a vertex has no predecessor; a single vertex draws nothing.
                while (current != null && current.previous != null) {
                    // The 10 ms delay animates the route, and the run check after it stops an
                    // outdated call before it draws into a buffer that a newer call now owns.
                    await Task.Delay(10);
                    if (run != drawing)
                        return;

                    //ZOOM FACTOR
                    drawPath.DrawSegment(new CCPoint(current.x * ratio, current.y * ratio),
                        new CCPoint(current.previous.x * ratio, current.previous.y * ratio), 10.0f, pathColor);

                    current = current.previous;
                }

              
            }

        }

        /// <summary>
        /// Sends the same BOOTH message a map tap sends, with the given key as its payload.
        /// </summary>
        void notifyBoothSelected(string key)
        {
           
            MessagingCenter.Send(this, "BOOTH", key);
        }

        void animateGainFocus(CCSprite sprite)
        {
            //scale it bigger
            if (sprite != null)
            {
                // Scales to 1.5 times over half a second; animateLostFocus scales back to 1 over
                // the same time.
                var scaleUp = new CCScaleTo(0.5f, 1.5f);
                Task.Run(() => sprite.RunActionsAsync(scaleUp));
            }
          
           
        }

        void animateLostFocus(CCSprite sprite)
        {   
			//scale it back
            var scaleBack = new CCScaleTo(0.5f, 1f);
            Task.Run(() => sprite.RunActions(scaleBack));
        }

        public void ZoomIn()
        {
            // The check runs before the multiply, so the value can end just under 0.2; for
            // example, 0.21 becomes 0.1995.
            if (Camera.PerspectiveFieldOfView > 0.2f)
            {
                Camera.PerspectiveFieldOfView *= 0.95f;
                VisibleBoundsChanged();
            }
        }

        public void ZoomOut()
        {
            // Starting from the initial 2.35, two steps reach 2.4675 and then 2.5909, since the
            // check only requires the value to be below 2.5 before each step.
            if (Camera.PerspectiveFieldOfView < 2.5f)
            {
                Camera.PerspectiveFieldOfView *= 1.05f;
                VisibleBoundsChanged();
            }
        }
    }
}
