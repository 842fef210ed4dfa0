// Stand-in for Steamworks.NET's Callback<T>: keeps the handler that is registered for one kind of
// platform callback. With no Steam client (see SteamAPI) none is ever delivered to it.
namespace Steamworks
{
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private readonly DispatchDelegate _func;

        private Callback(DispatchDelegate func)
        {
            _func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }
    }
}
