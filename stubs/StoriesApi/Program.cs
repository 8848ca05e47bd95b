// Console start of the Stories API stand-in (see Server.cs):
// dotnet run --project stubs/StoriesApi -- [--port 5080] [--data DIR] [--token-lifetime SECONDS]
int port = 5080;
string data = Path.Combine(AppContext.BaseDirectory, "storiesapi-data");
double? lifetime = null;
for (int i = 0; i < args.Length; i += 2)
{
    string value = i + 1 < args.Length ? args[i + 1] : null;
    switch (args[i])
    {
        case "--port" when value != null: port = int.Parse(value); break;
        case "--data" when value != null: data = value; break;
        case "--token-lifetime" when value != null: lifetime = double.Parse(value, System.Globalization.CultureInfo.InvariantCulture); break;
        default:
            Console.Error.WriteLine("usage: StoriesApi [--port 5080] [--data DIR] [--token-lifetime SECONDS]");
            return 2;
    }
}

var server = new StoriesApi.Server(data) { Log = Console.Out };
if (lifetime != null)
    server.TokenLifetime = TimeSpan.FromSeconds(lifetime.Value);
Console.WriteLine($"Stories API stand-in on {server.Start(port)} with data {Path.GetFullPath(data)}");

var stop = new ManualResetEventSlim();
Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
stop.Wait();
server.Stop();
return 0;
