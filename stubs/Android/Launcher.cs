// Stand-in for the Android system that starts the app: gives it its home as its own files folder,
// creates MainApplication and MainActivity with the launch intent (android.intent.action.MAIN, or
// the action given on the command line) and runs them on one UI thread, as the phone's main thread.
// Program.Main reads commands from standard input; Launcher is the same from code. `link URI`
// delivers a VIEW intent with that URI to the running activity, as opening a link would.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Android.Content;
using Android.Runtime;
using Xamarin.Forms;

namespace Norvezo.Droid
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Launcher launcher;
            try
            {
                launcher = Launcher.Start(Console.Out, args.Length > 0 ? args[0] : null);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("The app did not start: " + e);
                return 1;
            }

            Console.WriteLine(Launcher.Help);
            string line;
            while (!launcher.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                {
                    continue;
                }

                if (line == "quit")
                {
                    launcher.Stop();
                    return 0;
                }

                launcher.Send(line);
            }

            // Standard input ended: let what is running finish, then leave.
            launcher.WaitIdle(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(30));
            launcher.Stop();
            return 0;
        }
    }

    /// <summary>
    /// One launch of the app: its UI thread, its activity and the text screen. Start() launches it;
    /// Send runs a command as typed on standard input and waits until the UI settles.
    /// </summary>
    public sealed class Launcher : IDisposable
    {
        static readonly object s_gate = new object();
        static Launcher s_current;

        public const string Help = "Commands: tap N | type N text | back | link URI | quit (N is a line number on the screen; an alert is answered by the next line)";

        static readonly TimeSpan DefaultQuiet = TimeSpan.FromMilliseconds(200);
        static readonly TimeSpan DefaultMax = TimeSpan.FromSeconds(15);

        readonly List<string> _opened = new List<string>();
        readonly List<Exception> _errors = new List<Exception>();
        readonly TextWriter _output;
        UiLoop _loop;
        Screen _screen;

        Launcher(TextWriter output)
        {
            _output = output ?? TextWriter.Null;
        }

        // The launch that is running (the last one started).
        public static Launcher Running
        {
            get
            {
                lock (s_gate)
                {
                    return s_current;
                }
            }
        }

        public MainApplication AndroidApplication { get; private set; }

        public MainActivity Activity { get; private set; }

        public Xamarin.Forms.Application FormsApplication { get; private set; }

        // The last screen printed.
        public string Screen => _screen?.Text ?? "";

        // The page on top: the one the screen shows.
        public Page Current => RunOnUi(() => _screen.TopPage());

        public bool QuitRequested { get; private set; }

        public bool HasPendingChoice => RunOnUi(() => _screen.HasPendingChoice);

        // What the app asked the phone to open (SHARE:, VIEW:, OPEN ...), in order.
        public IReadOnlyList<string> Opened
        {
            get
            {
                lock (_opened)
                {
                    return _opened.ToArray();
                }
            }
        }

        // Exceptions that reached the UI thread's loop (on a phone, each would have closed the app).
        public IReadOnlyList<Exception> Errors
        {
            get
            {
                lock (_errors)
                {
                    return _errors.ToArray();
                }
            }
        }

        // Launches the app as Android would, with the launch intent's action (null: MAIN); output
        // receives the screens (null: nowhere).
        public static Launcher Start(TextWriter output = null, string action = null)
        {
            var launcher = new Launcher(output);
            lock (s_gate)
            {
                s_current = launcher;
            }

            try
            {
                launcher.Boot(action ?? Intent.ActionMain);
            }
            catch
            {
                launcher.Stop();
                throw;
            }

            return launcher;
        }

        void Boot(string action)
        {
            AndroidHome.UseAsPersonalFolder();
            _loop = UiLoop.StartNew(OnUnhandled);
            _screen = new Screen(this, _loop);
            _loop.Idle += _screen.Render;
            _loop.Invoke(() =>
            {
                _screen.Attach();
                AndroidApplication = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                AndroidApplication.OnCreate();
                Activity = new MainActivity { Intent = new Intent(action) };
                Activity.PerformCreate(null);
                Activity.PerformStart();
                Activity.PerformResume();
            });
            WaitIdle();
        }

        // Runs a command (tap N, type N text, back, link URI, or the answer to an alert) and waits
        // until the UI settles; gives the screen then.
        public string Send(string command)
        {
            Action action = () => _screen.Execute(command);
            if (command.StartsWith("link ", StringComparison.Ordinal) && !HasPendingChoice)
            {
                var uri = Android.Net.Uri.Parse(command.Substring(5).Trim());
                action = () => Activity.PerformNewIntent(new Intent(Intent.ActionView).SetDataAndType(uri, null));
            }

            _loop.Invoke(() => Touch(action));
            WaitIdle();
            return Screen;
        }

        // Answers the alert, action sheet or choice on screen (a number or an option's text).
        public string Answer(string answer)
        {
            _loop.Invoke(() =>
            {
                if (!_screen.HasPendingChoice)
                {
                    throw new InvalidOperationException("Nothing on screen waits for an answer.");
                }

                Touch(() => _screen.Execute(answer));
            });
            WaitIdle();
            return Screen;
        }

        // Waits until the screen shows the text; false when the time is up first.
        public bool WaitFor(string text, TimeSpan timeout)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                if (Screen.Contains(text))
                {
                    return true;
                }

                if (watch.Elapsed >= timeout)
                {
                    return false;
                }

                Thread.Sleep(25);
            }
        }

        public void RunOnUi(Action action)
        {
            _loop.Invoke(action);
            WaitIdle();
        }

        public T RunOnUi<T>(Func<T> func)
        {
            var result = default(T);
            _loop.Invoke(() => result = func());
            return result;
        }

        // Waits until no work is queued for the UI thread and nothing changed for a short while.
        public bool WaitIdle()
        {
            return WaitIdle(DefaultQuiet, DefaultMax);
        }

        public bool WaitIdle(TimeSpan quiet, TimeSpan max)
        {
            if (_loop.IsUiThread)
            {
                return false;
            }

            var settled = _loop.WaitSettled(quiet, max);
            _loop.Invoke(_screen.Render);
            return settled;
        }

        public void Stop()
        {
            if (_loop == null)
            {
                return;
            }

            try
            {
                _loop.Invoke(_screen.Detach);
            }
            catch (InvalidOperationException)
            {
            }

            _loop.Stop();
            lock (s_gate)
            {
                if (s_current == this)
                {
                    s_current = null;
                }
            }
        }

        public void Dispose()
        {
            Stop();
        }

        internal void Write(string text)
        {
            lock (_output)
            {
                _output.WriteLine(text);
                _output.Flush();
            }
        }

        // A touch whose handler throws: on a phone the app would crash; here it is reported like
        // any exception on the UI thread and the app goes on.
        void Touch(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                OnUnhandled(e);
            }
        }

        void OnUnhandled(Exception e)
        {
            lock (_errors)
            {
                _errors.Add(e);
            }

            Console.Error.WriteLine("UNHANDLED on the UI thread: " + e);
        }

        // Called by FormsAppCompatActivity.LoadApplication.
        internal static void ApplicationLoaded(Android.App.Activity activity, Xamarin.Forms.Application application)
        {
            var launcher = Running;
            if (launcher != null)
            {
                launcher.FormsApplication = application;
            }
        }

        // An intent or uri the phone would open: printed and kept.
        internal static void ReportOpened(string line)
        {
            var launcher = Running;
            if (launcher == null)
            {
                Console.WriteLine(line);
                return;
            }

            lock (launcher._opened)
            {
                launcher._opened.Add(line);
            }

            launcher.Write(line);
        }

        internal static void RequestQuit()
        {
            var launcher = Running;
            if (launcher != null)
            {
                launcher.QuitRequested = true;
                launcher.Write("QUIT");
            }
        }
    }

    /// <summary>
    /// The phone's main thread: one thread running posted work in order, with a
    /// SynchronizationContext so awaits in UI code come back to it. After each batch of work (and
    /// every 250 ms) it raises Idle, where the screen re-renders.
    /// </summary>
    public sealed class UiLoop
    {
        static readonly object s_gate = new object();
        static UiLoop s_current;

        readonly object _gate = new object();
        readonly Queue<Action> _queue = new Queue<Action>();
        readonly Stopwatch _clock = Stopwatch.StartNew();
        readonly Action<Exception> _onUnhandled;
        readonly Thread _thread;
        TimeSpan _lastActivity;
        bool _busy;
        bool _stopping;

        UiLoop(Action<Exception> onUnhandled)
        {
            _onUnhandled = onUnhandled ?? (e => Console.Error.WriteLine("UNHANDLED on the UI thread: " + e));
            _thread = new Thread(Run) { IsBackground = true, Name = "UI thread" };
            _thread.Start();
        }

        public static UiLoop Current
        {
            get
            {
                lock (s_gate)
                {
                    return s_current;
                }
            }
        }

        public event Action Idle;

        public bool IsUiThread => Thread.CurrentThread == _thread;

        public bool IsStopped
        {
            get
            {
                lock (_gate)
                {
                    return _stopping;
                }
            }
        }

        public static UiLoop StartNew(Action<Exception> onUnhandled = null)
        {
            var loop = new UiLoop(onUnhandled);
            lock (s_gate)
            {
                s_current = loop;
            }

            return loop;
        }

        // The running loop; one is started if none runs (Forms.Init without the launcher).
        public static UiLoop EnsureStarted()
        {
            lock (s_gate)
            {
                if (s_current == null || s_current.IsStopped)
                {
                    s_current = new UiLoop(null);
                }

                return s_current;
            }
        }

        public void Post(Action action)
        {
            lock (_gate)
            {
                _queue.Enqueue(action);
                _lastActivity = _clock.Elapsed;
                Monitor.PulseAll(_gate);
            }
        }

        // Runs the action on this thread and waits for it; its exception is thrown here.
        public void Invoke(Action action)
        {
            if (IsUiThread)
            {
                action();
                return;
            }

            if (IsStopped)
            {
                throw new InvalidOperationException("The UI thread has stopped.");
            }

            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                while (!done.Wait(100))
                {
                    if (IsStopped)
                    {
                        throw new InvalidOperationException("The UI thread has stopped.");
                    }
                }
            }

            if (error != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        // Counts as activity (e.g. the screen changed), so a wait for quiet goes on.
        public void Touch()
        {
            lock (_gate)
            {
                _lastActivity = _clock.Elapsed;
                Monitor.PulseAll(_gate);
            }
        }

        public bool WaitSettled(TimeSpan quiet, TimeSpan max)
        {
            var deadline = _clock.Elapsed + max;
            lock (_gate)
            {
                while (true)
                {
                    var now = _clock.Elapsed;
                    if (_stopping || (_queue.Count == 0 && !_busy && now - _lastActivity >= quiet))
                    {
                        return true;
                    }

                    if (now >= deadline)
                    {
                        return false;
                    }

                    Monitor.Wait(_gate, 20);
                }
            }
        }

        public void Stop()
        {
            lock (_gate)
            {
                _stopping = true;
                _queue.Clear();
                Monitor.PulseAll(_gate);
            }

            if (!IsUiThread)
            {
                _thread.Join(TimeSpan.FromSeconds(5));
            }
        }

        void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext(this));
            while (true)
            {
                Action work = null;
                var tick = false;
                lock (_gate)
                {
                    if (_queue.Count == 0 && !_stopping)
                    {
                        _busy = false;
                        Monitor.PulseAll(_gate);
                        tick = !Monitor.Wait(_gate, 250);
                    }

                    if (_stopping)
                    {
                        return;
                    }

                    if (_queue.Count > 0)
                    {
                        work = _queue.Dequeue();
                        _busy = true;
                    }
                }

                if (work != null)
                {
                    Execute(work);
                    bool drained;
                    lock (_gate)
                    {
                        _lastActivity = _clock.Elapsed;
                        drained = _queue.Count == 0;
                    }

                    if (drained)
                    {
                        Execute(() => Idle?.Invoke());
                    }
                }
                else if (tick)
                {
                    Execute(() => Idle?.Invoke());
                }
            }
        }

        void Execute(Action work)
        {
            try
            {
                work();
            }
            catch (Exception e)
            {
                _onUnhandled(e);
            }
        }

        sealed class UiSynchronizationContext : SynchronizationContext
        {
            readonly UiLoop _loop;

            public UiSynchronizationContext(UiLoop loop)
            {
                _loop = loop;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _loop.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                _loop.Invoke(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
