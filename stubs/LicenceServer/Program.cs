// Stand-in for the vendor's licence server: `dotnet run --project stubs/LicenceServer [port]`.
// Listens on 127.0.0.1 (default port 4717) and refuses every request until stopped.
using LicenceServer;

var port = args.Length > 0 && int.TryParse(args[0], out var p) ? p : 4717;
using var server = new Ablehnungsserver(port);
Console.WriteLine($"Licence server stand-in on 127.0.0.1:{server.Port}, refusing every request. Ctrl+C ends it.");
var ende = new TaskCompletionSource();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; ende.TrySetResult(); };
AppDomain.CurrentDomain.ProcessExit += (_, _) => ende.TrySetResult();
await ende.Task;
