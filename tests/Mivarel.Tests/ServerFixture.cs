using GameServer;
using Microsoft.AspNetCore.Builder;

namespace Mivarel.Tests
{
    /// <summary>The game server stand-in, started once per test class; the engine's https requests reach it through https_proxy
    /// and trust its certificate through SSL_CERT_FILE. No http_proxy is set: a request in plain http fails.</summary>
    public sealed class ServerFixture : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port, and Address reads back the one that was
        /// bound.
        /// </summary>
        public readonly WebApplication App = GameServerHost.Start("http://127.0.0.1:0");
        public ServerFixture()
        {
            Environment.SetEnvironmentVariable("https_proxy", GameServerHost.Address(App));
            Environment.SetEnvironmentVariable("SSL_CERT_FILE", HttpsTunnel.CertificateFile);
        }
        public GameState State => GameServerHost.State(App);

        /// <summary>
        /// Reads under State.Sync, so a read never interleaves with other code that holds that
        /// lock.
        /// </summary>
        public T Read<T>(Func<GameState, T> read) { lock (State.Sync) return read(State); }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("https_proxy", null);
            Environment.SetEnvironmentVariable("SSL_CERT_FILE", null);
            App.StopAsync().Wait();
        }
    }
}
