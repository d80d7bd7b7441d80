// Stand-in for the CocosSharp and CocosSharp.Forms packages: a scene graph that keeps positions,
// sizes, children, listeners and draw calls but draws nothing, and the Xamarin.Forms view that hosts it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace CocosSharp
{
    public struct CCPoint : IEquatable<CCPoint>
    {
        public static readonly CCPoint Zero = new CCPoint(0, 0);
        public static readonly CCPoint AnchorLowerLeft = new CCPoint(0, 0);
        public static readonly CCPoint AnchorMiddle = new CCPoint(0.5f, 0.5f);
        public static readonly CCPoint AnchorMiddleBottom = new CCPoint(0.5f, 0);

        public CCPoint(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }

        public float Y { get; set; }

        public static bool operator ==(CCPoint a, CCPoint b) => a.X == b.X && a.Y == b.Y;

        public static bool operator !=(CCPoint a, CCPoint b) => !(a == b);

        public static CCPoint operator +(CCPoint a, CCPoint b) => new CCPoint(a.X + b.X, a.Y + b.Y);

        public static CCPoint operator -(CCPoint a, CCPoint b) => new CCPoint(a.X - b.X, a.Y - b.Y);

        public bool Equals(CCPoint other) => this == other;

        public override bool Equals(object obj) => obj is CCPoint other && this == other;

        public override int GetHashCode() => HashCode.Combine(X, Y);

        public override string ToString() => "(" + X + ", " + Y + ")";
    }

    public struct CCSize
    {
        public static readonly CCSize Zero = new CCSize(0, 0);

        public CCSize(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; set; }

        public float Height { get; set; }

        public static CCSize operator *(CCSize size, float factor) => new CCSize(size.Width * factor, size.Height * factor);

        public override string ToString() => Width + "x" + Height;
    }

    public struct CCRect
    {
        public CCRect(float x, float y, float width, float height)
        {
            Origin = new CCPoint(x, y);
            Size = new CCSize(width, height);
        }

        public CCPoint Origin { get; set; }

        public CCSize Size { get; set; }

        public float MinX => Origin.X;

        public float MinY => Origin.Y;

        public float MaxX => Origin.X + Size.Width;

        public float MaxY => Origin.Y + Size.Height;

        public CCPoint Center => new CCPoint(Origin.X + Size.Width / 2, Origin.Y + Size.Height / 2);

        public bool ContainsPoint(CCPoint point)
        {
            return point.X >= MinX && point.X <= MaxX && point.Y >= MinY && point.Y <= MaxY;
        }

        public override string ToString() => Origin + " " + Size;
    }

    public struct CCColor3B
    {
        public static readonly CCColor3B Black = new CCColor3B(0, 0, 0);
        public static readonly CCColor3B White = new CCColor3B(255, 255, 255);

        public CCColor3B(byte r, byte g, byte b)
        {
            R = r;
            G = g;
            B = b;
        }

        public CCColor3B(CCColor4B color) : this(color.R, color.G, color.B)
        {
        }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }
    }

    public struct CCColor4B
    {
        public static readonly CCColor4B LightGray = new CCColor4B(211, 211, 211);

        public CCColor4B(byte r, byte g, byte b, byte a = 255)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public byte A { get; set; }
    }

    /// <summary>
    /// Only its field of view is kept; nothing is projected.
    /// </summary>
    public class CCCamera
    {
        public float PerspectiveFieldOfView { get; set; } = 1f;
    }

    public class CCEvent
    {
    }

    public abstract class CCEventListener
    {
    }

    public class CCEventListenerTouchAllAtOnce : CCEventListener
    {
        public Action<List<CCTouch>, CCEvent> OnTouchesBegan { get; set; }

        public Action<List<CCTouch>, CCEvent> OnTouchesMoved { get; set; }

        public Action<List<CCTouch>, CCEvent> OnTouchesEnded { get; set; }

        public Action<List<CCTouch>, CCEvent> OnTouchesCancelled { get; set; }
    }

    public enum CCTouchPhase
    {
        Began,
        Moved,
        Ended,
        Cancelled
    }

    /// <summary>
    /// One finger, in world coordinates: where it is now, where it was at the last move and where it
    /// first touched.
    /// </summary>
    public class CCTouch
    {
        public CCTouch(CCPoint location) : this(location, location, location)
        {
        }

        public CCTouch(CCPoint location, CCPoint previousLocation, CCPoint startLocation)
        {
            Location = location;
            PreviousLocation = previousLocation;
            StartLocation = startLocation;
        }

        public CCPoint Location { get; set; }

        public CCPoint PreviousLocation { get; set; }

        public CCPoint StartLocation { get; set; }
    }

    public abstract class CCAction
    {
        internal abstract void Apply(CCNode target);
    }

    public abstract class CCFiniteTimeAction : CCAction
    {
        protected CCFiniteTimeAction(float duration)
        {
            Duration = duration;
        }

        public float Duration { get; }
    }

    /// <summary>
    /// Applied at once: the target takes the final scale without animation.
    /// </summary>
    public class CCScaleTo : CCFiniteTimeAction
    {
        public CCScaleTo(float duration, float scale) : base(duration)
        {
            EndScaleX = scale;
            EndScaleY = scale;
        }

        public float EndScaleX { get; }

        public float EndScaleY { get; }

        internal override void Apply(CCNode target)
        {
            target.ScaleX = EndScaleX;
            target.ScaleY = EndScaleY;
        }
    }

    /// <summary>
    /// A node: its position is where its anchor point sits in its parent; nodes that ignore the
    /// anchor for position (layers, scenes) put their lower-left corner there.
    /// </summary>
    public class CCNode
    {
        private readonly object sync = new object();
        private readonly List<CCNode> children = new List<CCNode>();
        private readonly List<CCEventListener> listeners = new List<CCEventListener>();
        private CCCamera camera;

        public CCNode()
        {
        }

        public CCNode Parent { get; private set; }

        public CCScene Scene { get; private set; }

        public CCPoint Position { get; set; }

        public float PositionX
        {
            get => Position.X;
            set => Position = new CCPoint(value, Position.Y);
        }

        public float PositionY
        {
            get => Position.Y;
            set => Position = new CCPoint(Position.X, value);
        }

        public CCPoint AnchorPoint { get; set; }

        public virtual CCSize ContentSize { get; set; }

        public CCColor3B Color { get; set; } = CCColor3B.White;

        public byte Opacity { get; set; } = 255;

        public bool IsAntialiased { get; set; } = true;

        public bool Visible { get; set; } = true;

        public float ScaleX { get; set; } = 1f;

        public float ScaleY { get; set; } = 1f;

        public float Scale
        {
            get => ScaleX;
            set
            {
                ScaleX = value;
                ScaleY = value;
            }
        }

        protected bool IgnoreAnchorPointForPosition { get; set; }

        /// <summary>
        /// This node's camera, or the nearest one up the parent chain.
        /// </summary>
        public CCCamera Camera
        {
            get => camera ?? Parent?.Camera;
            set => camera = value;
        }

        /// <summary>
        /// A copy, so callers may add or remove children while walking it.
        /// </summary>
        public CCNode[] Children
        {
            get
            {
                lock (sync)
                {
                    return children.ToArray();
                }
            }
        }

        public IReadOnlyList<CCEventListener> EventListeners
        {
            get
            {
                lock (sync)
                {
                    return listeners.ToArray();
                }
            }
        }

        /// <summary>
        /// What the scene shows, in world coordinates: the game view's design resolution, or this
        /// node's own size outside a scene.
        /// </summary>
        public virtual CCRect VisibleBoundsWorldspace
        {
            get
            {
                var scene = Scene;
                if (scene != null && scene != this)
                {
                    return scene.VisibleBoundsWorldspace;
                }
                return new CCRect(0, 0, ContentSize.Width, ContentSize.Height);
            }
        }

        /// <summary>
        /// The node's rectangle in its parent's coordinates.
        /// </summary>
        public CCRect BoundingBox
        {
            get
            {
                var origin = OriginInParent;
                return new CCRect(origin.X, origin.Y, ContentSize.Width * ScaleX, ContentSize.Height * ScaleY);
            }
        }

        /// <summary>
        /// The node's rectangle in world coordinates (parent offsets and scales applied; no rotation).
        /// </summary>
        public CCRect BoundingBoxTransformedToWorld
        {
            get
            {
                var origin = ConvertToWorldspace(CCPoint.Zero);
                return new CCRect(origin.X, origin.Y, ContentSize.Width * WorldScaleX, ContentSize.Height * WorldScaleY);
            }
        }

        private CCPoint OriginInParent
        {
            get
            {
                if (IgnoreAnchorPointForPosition)
                {
                    return Position;
                }
                return new CCPoint(Position.X - AnchorPoint.X * ContentSize.Width * ScaleX,
                    Position.Y - AnchorPoint.Y * ContentSize.Height * ScaleY);
            }
        }

        private float WorldScaleX => ScaleX * (Parent?.WorldScaleX ?? 1f);

        private float WorldScaleY => ScaleY * (Parent?.WorldScaleY ?? 1f);

        public CCPoint ConvertToWorldspace(CCPoint local)
        {
            var origin = OriginInParent;
            var inParent = new CCPoint(origin.X + local.X * ScaleX, origin.Y + local.Y * ScaleY);
            var parent = Parent;
            return parent == null ? inParent : parent.ConvertToWorldspace(inParent);
        }

        /// <summary>
        /// Adds the child; a child that already has a parent can't be added again, as in the engine.
        /// </summary>
        public void AddChild(CCNode child, int zOrder = 0)
        {
            if (child == null)
            {
                throw new ArgumentNullException(nameof(child));
            }
            if (child.Parent != null)
            {
                throw new InvalidOperationException("child already added. It can't be added again");
            }
            // The zOrder argument is ignored here and children stay in the order they were added,
            // whereas CocosSharp sorts children by z order for drawing.
            lock (sync)
            {
                children.Add(child);
            }
            child.Parent = this;
            if (Scene != null)
            {
                child.EnterScene(Scene);
            }
        }

        public void RemoveChild(CCNode child, bool cleanup = true)
        {
            if (child == null)
            {
                return;
            }
            // The cleanup argument is ignored here. In CocosSharp, cleanup stops the child's
            // running actions and scheduled callbacks; this stub keeps no running actions to stop.
            bool removed;
            lock (sync)
            {
                removed = children.Remove(child);
            }
            if (removed)
            {
                child.Parent = null;
                child.LeaveScene();
            }
        }

        public void AddEventListener(CCEventListener listener)
        {
            lock (sync)
            {
                listeners.Add(listener);
            }
        }

        public void RunAction(CCAction action)
        {
            // Applies the action's final state at once and keeps nothing running, unlike
            // CocosSharp, which steps an action over its duration.
            action.Apply(this);
        }

        public void RunActions(params CCFiniteTimeAction[] actions)
        {
            // CocosSharp plays these actions one after another over time. Here each one is applied
            // immediately in array order, so only the combined end state remains.
            foreach (var action in actions)
            {
                action.Apply(this);
            }
        }

        public Task RunActionsAsync(params CCFiniteTimeAction[] actions)
        {
            // The returned task is already complete, whereas in CocosSharp it completes only once
            // the sequence has finished playing.
            RunActions(actions);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Draws nothing.
        /// </summary>
        public virtual void Visit()
        {
        }

        /// <summary>
        /// Called once the node is part of a scene (its children are by then too).
        /// </summary>
        protected virtual void AddedToScene()
        {
        }

        public virtual void OnEnter()
        {
            foreach (var child in Children)
            {
                child.OnEnter();
            }
        }

        public virtual void OnEnterTransitionDidFinish()
        {
            foreach (var child in Children)
            {
                child.OnEnterTransitionDidFinish();
            }
        }

        protected virtual void VisibleBoundsChanged()
        {
        }

        internal void EnterScene(CCScene scene)
        {
            if (Scene == scene)
            {
                return;
            }
            Scene = scene;
            foreach (var child in Children)
            {
                child.EnterScene(scene);
            }
            AddedToScene();
        }

        private void LeaveScene()
        {
            if (Scene == null || Scene == this)
            {
                return;
            }
            Scene = null;
            foreach (var child in Children)
            {
                child.LeaveScene();
            }
        }

        /// <summary>
        /// Hands the touches to every touch listener in this subtree.
        /// </summary>
        internal void DispatchTouches(List<CCTouch> touches, CCTouchPhase phase, CCEvent touchEvent)
        {
            foreach (var listener in EventListeners.OfType<CCEventListenerTouchAllAtOnce>())
            {
                Action<List<CCTouch>, CCEvent> handler;
                switch (phase)
                {
                    case CCTouchPhase.Began:
                        handler = listener.OnTouchesBegan;
                        break;
                    case CCTouchPhase.Moved:
                        handler = listener.OnTouchesMoved;
                        break;
                    case CCTouchPhase.Ended:
                        handler = listener.OnTouchesEnded;
                        break;
                    default:
                        handler = listener.OnTouchesCancelled;
                        break;
                }
                handler?.Invoke(touches, touchEvent);
            }
            foreach (var child in Children)
            {
                child.DispatchTouches(touches, phase, touchEvent);
            }
        }

        internal void SetScene(CCScene scene)
        {
            Scene = scene;
        }
    }

    public class CCLayer : CCNode
    {
        public CCLayer()
        {
            IgnoreAnchorPointForPosition = true;
            Camera = new CCCamera();
        }
    }

    public class CCLayerColor : CCLayer
    {
        public CCLayerColor()
        {
        }
    }

    /// <summary>
    /// A sprite knows its texture only by name. Its size comes from KnownTextureSizes, else from the
    /// PNG header of a file by that name (with or without ".png") in the working folder, else 0x0.
    /// </summary>
    public class CCSprite : CCNode
    {
        /// <summary>
        /// Sizes of textures the app ships as assets: the four map quadrants are 1814x3143.
        /// </summary>
        public static readonly Dictionary<string, CCSize> KnownTextureSizes = new Dictionary<string, CCSize>
        {
            { "mapa_asset_multi-01.png", new CCSize(1814, 3143) },
            { "mapa_asset_multi-02.png", new CCSize(1814, 3143) },
            { "mapa_asset_multi-03.png", new CCSize(1814, 3143) },
            { "mapa_asset_multi-04.png", new CCSize(1814, 3143) },
        };

        public CCSprite(string textureName)
        {
            TextureName = textureName;
            AnchorPoint = CCPoint.AnchorMiddle;
            ContentSize = SizeOf(textureName);
        }

        internal CCSprite(CCSize size)
        {
            AnchorPoint = CCPoint.AnchorMiddle;
            ContentSize = size;
        }

        public string TextureName { get; }

        private static CCSize SizeOf(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return CCSize.Zero;
            }
            if (KnownTextureSizes.TryGetValue(name, out var known))
            {
                return known;
            }
            foreach (var path in new[] { name, name + ".png" })
            {
                try
                {
                    if (!File.Exists(path))
                    {
                        continue;
                    }
                    var header = new byte[24];
                    using (var file = File.OpenRead(path))
                    {
                        if (file.Read(header, 0, 24) == 24 && header[1] == 'P' && header[2] == 'N' && header[3] == 'G')
                        {
                            return new CCSize(ReadInt(header, 16), ReadInt(header, 20));
                        }
                    }
                }
                catch (IOException)
                {
                }
            }
            return CCSize.Zero;
        }

        private static int ReadInt(byte[] bytes, int offset)
        {
            return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
        }
    }

    public class CCLabelFormat
    {
        public static CCLabelFormat SystemFont { get; } = new CCLabelFormat();
    }

    public class CCLabel : CCNode
    {
        public CCLabel(string text, string fontName, float fontSize, CCLabelFormat labelFormat)
        {
            Text = text;
            FontName = fontName;
            FontSize = fontSize;
            // The label format is ignored and ContentSize stays 0x0 here, whereas CocosSharp sizes
            // a label to fit its rendered text.
            AnchorPoint = CCPoint.AnchorMiddle;
        }

        public string Text { get; set; }

        public string FontName { get; set; }

        public float FontSize { get; set; }
    }

    public class CCDrawSegment
    {
        public CCPoint From { get; set; }

        public CCPoint To { get; set; }

        public float Radius { get; set; }

        public CCColor4B Color { get; set; }
    }

    /// <summary>
    /// Keeps the segments it was asked to draw.
    /// </summary>
    public class CCDrawNode : CCNode
    {
        private readonly List<CCDrawSegment> segments = new List<CCDrawSegment>();

        public IReadOnlyList<CCDrawSegment> Segments
        {
            get
            {
                lock (segments)
                {
                    return segments.ToArray();
                }
            }
        }

        public void Clear()
        {
            lock (segments)
            {
                segments.Clear();
            }
        }

        public void DrawSegment(CCPoint from, CCPoint to, float radius, CCColor4B color)
        {
            lock (segments)
            {
                segments.Add(new CCDrawSegment { From = from, To = to, Radius = radius, Color = color });
            }
        }
    }

    public enum CCSurfaceFormat
    {
        Color
    }

    public enum CCDepthFormat
    {
        None
    }

    public enum CCRenderTargetUsage
    {
        DiscardContents
    }

    /// <summary>
    /// Renders nothing; its Sprite has the content size.
    /// </summary>
    public class CCRenderTexture
    {
        public CCRenderTexture(CCSize contentSize, CCSize textureSizeInPixels, CCSurfaceFormat colorFormat,
            CCDepthFormat depthFormat, CCRenderTargetUsage usage)
        {
            Sprite = new CCSprite(contentSize);
        }

        public CCSprite Sprite { get; }

        /// <summary>
        /// Begin and End do nothing here. In CocosSharp, drawing done between them goes into the
        /// texture, but here the Sprite never shows what was drawn.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public class CCStats
    {
        /// <summary>
        /// Only the flag is stored; unlike CocosSharp, enabling it draws no statistics overlay.
        /// </summary>
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// The game view: holds the design resolution and the running scene, and passes touches to it.
    /// </summary>
    public class CCGameView
    {
        public CCSize DesignResolution { get; set; }

        public CCStats Stats { get; } = new CCStats();

        public CCScene RunningScene { get; private set; }

        public void RunWithScene(CCScene scene)
        {
            RunningScene = scene;
            scene.OnEnter();
            scene.OnEnterTransitionDidFinish();
        }

        /// <summary>
        /// What a finger on the screen would do: the touch listeners of the running scene get these
        /// touches (in world coordinates).
        /// </summary>
        public void DispatchTouches(List<CCTouch> touches, CCTouchPhase phase)
        {
            RunningScene?.DispatchTouches(touches, phase, new CCEvent());
        }
    }

    public class CCScene : CCNode
    {
        public CCScene(CCGameView gameView)
        {
            GameView = gameView;
            IgnoreAnchorPointForPosition = true;
            SetScene(this);
        }

        public CCGameView GameView { get; }

        public override CCRect VisibleBoundsWorldspace
        {
            get
            {
                var size = GameView?.DesignResolution ?? CCSize.Zero;
                return new CCRect(0, 0, size.Width, size.Height);
            }
        }

        public void AddLayer(CCLayer layer, int zOrder = 0)
        {
            AddChild(layer, zOrder);
        }
    }

    /// <summary>
    /// The Xamarin.Forms view that hosts a game. Once ViewCreated is set, the view makes its
    /// CCGameView and calls ViewCreated(gameView, EventArgs.Empty) on the main thread (or when
    /// CreateGameView is called, whichever comes first).
    /// </summary>
    public class CocosSharpView : Xamarin.Forms.View
    {
        private EventHandler viewCreated;

        public Xamarin.Forms.Size DesignResolution { get; set; }

        public CCGameView GameView { get; private set; }

        public EventHandler ViewCreated
        {
            get => viewCreated;
            set
            {
                viewCreated = value;
                if (value == null || GameView != null)
                {
                    return;
                }
                try
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() => CreateGameView());
                }
                catch (InvalidOperationException)
                {
                    // No main thread without Forms.Init: the caller runs CreateGameView itself.
                }
            }
        }

        /// <summary>
        /// Makes the game view once and hands it to ViewCreated; later calls return the same view.
        /// </summary>
        public CCGameView CreateGameView()
        {
            if (GameView != null)
            {
                return GameView;
            }
            GameView = new CCGameView
            {
                DesignResolution = new CCSize((float)DesignResolution.Width, (float)DesignResolution.Height)
            };
            viewCreated?.Invoke(GameView, EventArgs.Empty);
            return GameView;
        }
    }
}
