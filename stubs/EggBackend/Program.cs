// Stand-in for the Egg servers, which cannot be had here: the Yolk auth server (api/Auth/*), the
// Farm warehouse-ops server (api/WarehouseOps/*) and the Transport server (api/Task/*), all in one
// process on one loopback port (http://127.0.0.1:5080 unless EGG_BACKEND_URL or --urls says
// otherwise). Its data lives in memory, loaded from seed.json at start; every endpoint reads and
// changes that data. Login sets a session cookie, and any other call without one answers 401.
// Refusals use the body the app's HttpClientWithState reads:
// {"Error":"<ErrorCodeEnum>:<Member>","IsErrorCode":true}, status 400.
using EggBackend;

var app = Backend.Create(args, Environment.GetEnvironmentVariable("EGG_BACKEND_URL") ?? "http://127.0.0.1:5080");
app.Run();
