using GameServer;
using Microsoft.AspNetCore.Builder;

namespace Mivarel.Tests
{
    /// <summary>The game server stand-in, started once per test class; the engine's requests reach it through http_proxy.</summary>
    public sealed class ServerFixture : IDisposable
    {
        public readonly WebApplication App = GameServerHost.Start("http://127.0.0.1:0");
        public ServerFixture() => Environment.SetEnvironmentVariable("http_proxy", GameServerHost.Address(App));
        public GameState State => GameServerHost.State(App);

        public T Read<T>(Func<GameState, T> read) { lock (State.Sync) return read(State); }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("http_proxy", null);
            App.StopAsync().Wait();
        }
    }
}
