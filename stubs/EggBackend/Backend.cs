// Part of the backend stand-in (see Program.cs): the host, the session check and the endpoints.
using System.Security.Cryptography;
using Egg.Forms.Shared.Net;
using Egg.Wire.Domain.Customers;
using Egg.Wire.ErrorCode;

namespace EggBackend;

public static partial class Backend
{
    public const string SessionCookie = "EggSession";

    private static readonly string[] OpenPaths = { "/api/Auth/Login", "/api/Auth/OtpLogin", "/api/Auth/RequestOtpWithApiKey",
        "/api/WarehouseOps/GetLatestAppUpdate" };

    /// <summary>
    /// The stand-in on the given address ("http://127.0.0.1:0" for a free port), with the data of
    /// the given seed file (seed.json beside the program by default).
    /// </summary>
    public static WebApplication Create(string[] args, string url, string seedPath = null)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.WebHost.UseUrls(url);
        builder.Logging.AddFilter("Microsoft", LogLevel.Warning);
        // The servers answer with the DTOs' own property names.
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
        var store = Store.Load(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
        builder.Services.AddSingleton(store);
        var app = builder.Build();
        // Every request waits on this one gate, so requests are handled one at a time, unlike a
        // plain ASP.NET host, which runs them in parallel. The in-memory store is read and changed
        // without locks and relies on this.
        var gate = new SemaphoreSlim(1);

        app.Use(async (context, next) =>
        {
            await gate.WaitAsync();
            try
            {
                // An empty query value ("key=") stands for null, as the app's path builder writes it.
                context.Request.Query = new Microsoft.AspNetCore.Http.QueryCollection(context.Request.Query
                    .Where(q => !string.IsNullOrEmpty(q.Value)).ToDictionary(q => q.Key, q => q.Value, StringComparer.OrdinalIgnoreCase));
                var path = context.Request.Path.Value;
                if (!OpenPaths.Contains(path, StringComparer.OrdinalIgnoreCase) && User(store, context) == null)
                {
                    context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }
                await next();
            }
            finally
            {
                gate.Release();
            }
        });

        MapAuth(app, store);
        MapSession(app, store);
        MapShipments(app, store);
        MapProducts(app, store);
        MapExport(app, store);
        MapAudits(app, store);
        MapReturns(app, store);
        MapCrossDock(app, store);
        MapIntra(app, store);
        MapTransport(app, store);
        return app;
    }

    public static SeedUser User(Store store, HttpContext context) =>
        context.Request.Cookies.TryGetValue(SessionCookie, out var token) ? store.Sessions.GetValueOrDefault(token) : null;

    public static IResult Refuse(Enum errorCode) =>
        Results.Json(new { Error = $"{errorCode.GetType().Name}:{errorCode}", IsErrorCode = true }, statusCode: 400);

    private static IResult StartSession(Store store, HttpContext context, SeedUser user)
    {
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
        store.Sessions[token] = user;
        context.Response.Cookies.Append(SessionCookie, token, new CookieOptions { Path = "/", HttpOnly = true });
        return Results.Ok(new UserDto
        {
            Id = user.Id, Name = user.Name, Email = user.Email, PhoneNumber = user.PhoneNumber, Permissions = user.Permissions
        });
    }

    private static void MapAuth(WebApplication app, Store store)
    {
        app.MapPost("/api/Auth/Login", (AuthDto auth, HttpContext context) =>
        {
            var user = store.Users.SingleOrDefault(u =>
                string.Equals(u.Email, auth.Email, StringComparison.OrdinalIgnoreCase) && u.Password == auth.Password);
            return user == null ? Refuse(AuthErrorCode.InvalidCredentials) : StartSession(store, context, user);
        });

        app.MapPost("/api/Auth/RequestOtpWithApiKey", (string phoneNumber, ILogger<Store> log) =>
        {
            if (store.Users.All(u => u.PhoneNumber != phoneNumber))
                return Refuse(AuthErrorCode.UnknownPhoneNumber);
            var otp = RandomNumberGenerator.GetInt32(1000, 10000).ToString();
            store.OtpsByPhoneNumber[phoneNumber] = otp;
            // The code is only written to the log and sent nowhere, yet the answer still reports
            // it as sent.
            log.LogWarning("OTP for {PhoneNumber}: {Otp}", phoneNumber, otp);
            return Results.Ok(new OtpResultDto { IsSent = true, Message = $"OTP sent to {phoneNumber}" });
        });

        app.MapPost("/api/Auth/OtpLogin", (MobileLoginRegisterDto login, HttpContext context) =>
        {
            if (login.Otp == null || store.OtpsByPhoneNumber.GetValueOrDefault(login.PhoneNumber ?? "") != login.Otp)
                return Refuse(AuthErrorCode.InvalidOtp);
            store.OtpsByPhoneNumber.Remove(login.PhoneNumber);
            return StartSession(store, context, store.Users.Single(u => u.PhoneNumber == login.PhoneNumber));
        });

        app.MapPost("/api/Auth/Logout", (HttpContext context) =>
        {
            store.Sessions.Remove(context.Request.Cookies[SessionCookie]);
            context.Response.Cookies.Delete(SessionCookie);
            return Results.Ok(new { });
        });
    }

    private static void MapSession(WebApplication app, Store store)
    {
        var ops = app.MapGroup("/api/WarehouseOps");
        ops.MapGet("/GetAllMetropolitanAreas", () => store.MetropolitanAreas);
        ops.MapGet("/GetWarehouseById", (int warehouseId) => store.Warehouse(warehouseId));
        ops.MapGet("/GetAllWarehousesInMetropolitanArea", (int metropolitanAreaId) =>
            store.Warehouses.Where(w => w.MetropolitanAreaId == metropolitanAreaId));
        ops.MapGet("/GetImportWarehousesForExportWarehouse", (int exportWarehouseId) =>
            store.WarehousesWithIds(store.ImportWarehouses, exportWarehouseId));
        ops.MapGet("/GetRecipientWarehousesForNonPerishableSourcingWarehouse", (int warehouseId) =>
            store.WarehousesWithIds(store.RecipientWarehouses, warehouseId));
        ops.MapGet("/GetEmployeePerformanceTrackingData", (HttpContext context) => User(store, context).Performance);
        ops.MapGet("/GetLatestAppUpdate", () => store.LatestAppUpdate);
    }
}
