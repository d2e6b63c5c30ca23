// Stand-in for the Mivarel game's HTTP server: the command-line start.
// dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:5080 [--data path/to/state.json]
namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var app = GameServerHost.Build(args);
            app.Lifetime.ApplicationStarted.Register(() => System.Console.WriteLine("Mivarel game server stand-in listening on " + string.Join(", ", app.Urls)
                + "; its https certificate: " + HttpsTunnel.CertificateFile));
            app.Run();
        }
    }
}
