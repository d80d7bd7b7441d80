// Stand-in for the XLabs packages (XLabs.Ioc, XLabs.Platform): a working resolver and container, and
// the device/network interfaces the app reads. The Android device itself lives in stubs/Android.
using System;
using System.Collections.Generic;

namespace XLabs.Ioc
{
    public interface IResolver
    {
        T Resolve<T>() where T : class;
    }

    /// <summary>
    /// The app-wide resolver, set once at start.
    /// </summary>
    public static class Resolver
    {
        private static IResolver current;

        public static bool IsSet => current != null;

        public static void SetResolver(IResolver resolver)
        {
            current = resolver ?? throw new ArgumentNullException(nameof(resolver));
        }

        public static T Resolve<T>() where T : class
        {
            var resolver = current ?? throw new InvalidOperationException("XLabs.Ioc.Resolver has not been set");
            return resolver.Resolve<T>();
        }
    }

    /// <summary>
    /// Factories by type; each Resolve calls the registered factory.
    /// </summary>
    public class SimpleContainer
    {
        private readonly Dictionary<Type, Func<IResolver, object>> factories = new Dictionary<Type, Func<IResolver, object>>();
        private readonly object sync = new object();

        public SimpleContainer Register<T>(Func<IResolver, T> factory) where T : class
        {
            lock (sync)
            {
                factories[typeof(T)] = r => factory(r);
            }
            return this;
        }

        public IResolver GetResolver()
        {
            return new ContainerResolver(this);
        }

        private sealed class ContainerResolver : IResolver
        {
            private readonly SimpleContainer container;

            public ContainerResolver(SimpleContainer container)
            {
                this.container = container;
            }

            public T Resolve<T>() where T : class
            {
                Func<IResolver, object> factory;
                lock (container.sync)
                {
                    if (!container.factories.TryGetValue(typeof(T), out factory))
                    {
                        throw new InvalidOperationException("Nothing is registered for " + typeof(T).FullName);
                    }
                }
                return (T)factory(this);
            }
        }
    }
}

namespace XLabs.Platform.Services
{
    public enum NetworkStatus
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaWiFiNetwork,
        ReachableViaUnknownNetwork
    }

    public interface INetwork
    {
        NetworkStatus InternetConnectionStatus();

        event Action<NetworkStatus> ReachabilityChanged;
    }
}

namespace XLabs.Platform.Services.Media
{
    /// <summary>
    /// Only here so the namespace exists for ScheduleItemView's using; nothing calls it.
    /// </summary>
    public interface IMediaPicker
    {
    }
}

namespace XLabs.Platform.Device
{
    using XLabs.Platform.Services;

    public interface IDevice
    {
        INetwork Network { get; }
    }
}
