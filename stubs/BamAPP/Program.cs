// Stand-in for BamAPP, the maker's service: `dotnet run --project stubs/BamAPP [port] [folder]`.
// Listens on 127.0.0.1 (default port 4718) and stores each uploaded ZIP in the folder (default ./BamAPP-Uploads) until stopped.
using BamAPP;

var port = args.Length > 0 && int.TryParse(args[0], out var p) ? p : 4718;
using var server = new Ablageserver(port, args.Length > 1 ? args[1] : "BamAPP-Uploads");
Console.WriteLine($"BamAPP stand-in on 127.0.0.1:{server.Port}, storing uploads in {server.Ordner}. Ctrl+C ends it.");
var ende = new TaskCompletionSource();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; ende.TrySetResult(); };
AppDomain.CurrentDomain.ProcessExit += (_, _) => ende.TrySetResult();
await ende.Task;
