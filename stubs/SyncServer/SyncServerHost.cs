// Stand-in for the MiraDor app's sync web API (the real server can't be had).
// It answers the calls the app's REST clients make, on loopback only:
//   GET  api/auth/begin                  -> the API token (Basic auth with the app credentials)
//   GET  api/sync/GetSyncEntitiesOrdered -> the entity names in apply order (Basic + WebApiToken)
//   GET  api/sync/getsync?EntityTypes=&SyncTypes=&DateFrom= -> NEW/UPDATED/DELETED groups (Basic + token)
//   POST api/calculations/email?...      -> records the mail in mails.log, answers `true` (Basic + token)
//   GET/POST api/auth/login              -> an engineer user from the data file's optional "users"
// The data file (shape of seed-data.json) is re-read on every request, so edits show at once.
// Options: --urls <url;...> (default http://localhost:5080, loopback hosts only),
//          --data <path> or env SYNCSERVER_DATA (default <project dir>/data/data.json, created from the seed).
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace SyncServer;

public static class SyncServerHost
{
    public const string DefaultUrl = "http://localhost:5080";
    static readonly string[] SyncTypeNames = { "NEW", "UPDATED", "DELETED" };
    static readonly string[] MetaFields = { "AddedWhen", "AddedBy", "LastModified" };
    static readonly DateTime BeginningOfTime = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
    static readonly JsonSerializerOptions JsonOut = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly Regex DateFromRx = new(@"^\s*([0-9]{4})-([0-9]{1,2})-([0-9]{1,2})[ T]([0-9]{1,2})[:.]([0-9]{1,2})(?:[:.]([0-9]{1,2}))?");
    static readonly object FileLock = new();

    /// <summary>Builds the server (not started). Tests: Create(["--urls","http://127.0.0.1:0","--data",path]),
    /// then StartAsync() and read the bound address from app.Urls.</summary>
    public static WebApplication Create(string[] args)
    {
        var root = ProjectDir();
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args, ContentRootPath = root, ApplicationName = typeof(SyncServerHost).Assembly.GetName().Name,
        });
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

        var urls = builder.Configuration["urls"];
        if (string.IsNullOrWhiteSpace(urls)) urls = DefaultUrl;
        foreach (var url in urls.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            if (!IsLoopback(url)) throw new ArgumentException($"SyncServer binds to loopback only; refusing '{url}'.");
        builder.WebHost.UseUrls(urls);

        var dataArg = new ConfigurationBuilder().AddCommandLine(args).Build()["data"];
        var dataPath = Path.GetFullPath(dataArg ?? Environment.GetEnvironmentVariable("SYNCSERVER_DATA")
                                        ?? Path.Combine(root, "data", "data.json"));
        EnsureData(dataPath, root);
        Console.WriteLine($"SyncServer data file: {dataPath}");

        var app = builder.Build();
        app.Use(async (ctx, next) =>
        {
            try { await next(); }
            finally { Console.WriteLine($"{ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} -> {ctx.Response.StatusCode}"); }
        });

        app.MapGet("/api/auth/begin", (HttpRequest req) => Guarded(req, dataPath, root, false, d =>
            Json(new JsonObject { ["UserName"] = Str(d, "apiUser"), ["Role"] = "App", ["WebApiToken"] = Str(d, "webApiToken") })));

        app.MapGet("/api/sync/GetSyncEntitiesOrdered", (HttpRequest req) => Guarded(req, dataPath, root, true, d =>
        {
            var list = (d["entityOrder"] as JsonArray ?? new JsonArray()).DeepClone().AsArray();
            return Json(new JsonObject { ["Success"] = true, ["Message"] = "", ["ItemCount"] = list.Count, ["ItemList"] = list });
        }));

        app.MapGet("/api/sync/getsync", (HttpRequest req) => Guarded(req, dataPath, root, true, d => Json(GetSync(d, req.Query))));

        app.MapPost("/api/calculations/email", (HttpRequest req) => Guarded(req, dataPath, root, true, d =>
        {
            var mail = new JsonObject { ["receivedUtc"] = Iso(DateTime.UtcNow) };
            foreach (var (key, value) in req.Query) mail[key] = value.ToString();
            var line = mail.ToJsonString(JsonOut);
            lock (FileLock) File.AppendAllText(Path.Combine(Path.GetDirectoryName(dataPath)!, "mails.log"), line + "\n");
            Console.WriteLine("MAIL " + line);
            return Results.Text("true", "text/plain");
        }));

        app.MapMethods("/api/auth/login", new[] { "GET", "POST" }, (HttpRequest req) =>
        {
            var d = Load(dataPath, root);
            var (user, password) = BasicCredentials(req);
            var match = (d["users"] as JsonArray)?.OfType<JsonObject>()
                .FirstOrDefault(u => user != null && Str(u, "userName") == user && Str(u, "password") == password);
            return match is null ? Results.Unauthorized()
                : Json(new JsonObject { ["UserName"] = user, ["Role"] = Str(match, "role") ?? "Engineer" });
        });
        return app;
    }

    // ---- getsync ---------------------------------------------------------------------------------

    static JsonObject GetSync(JsonObject d, IQueryCollection q)
    {
        var records = d["records"] as JsonObject ?? new JsonObject();
        var deleted = d["deleted"] as JsonObject ?? new JsonObject();
        var topAdded = ToDate(d["addedWhen"]);

        var types = Split(q["EntityTypes"]).Distinct().Where(t => records.ContainsKey(t) || deleted.ContainsKey(t)).ToList();
        var asked = Split(q["SyncTypes"]).Select(s => s.ToUpperInvariant()).ToList();
        var syncTypes = asked.Count == 0 || asked.Contains("ALL") ? SyncTypeNames : SyncTypeNames.Where(asked.Contains).ToArray();
        var from = ParseDateFrom(q["DateFrom"]);
        // Safety margin: the app may send its last sync time shifted by the device's UTC offset
        // (up to 14 h), and a record sent twice is harmless.
        var df = from == BeginningOfTime ? from : from.AddHours(-24);

        var groups = new JsonArray();
        foreach (var type in types)
        {
            var live = (records[type] as JsonArray ?? new JsonArray()).OfType<JsonObject>().Select(r => Complete(r, topAdded)).ToList();
            foreach (var syncType in syncTypes)
            {
                var items = syncType switch
                {
                    "NEW" => live.Where(r => r.Added is null || r.Added >= df).Select(r => r.Json),
                    "UPDATED" => live.Where(r => r.Modified >= df && (r.Added is null || r.Modified > r.Added)).Select(r => r.Json),
                    _ => (deleted[type] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                        .Where(t => ToDate(Field(t, "DeletedWhen")) is not { } w || w >= df)
                        .Select(t => new JsonObject { ["ID"] = Field(t, "ID")?.DeepClone() }),
                };
                var list = new JsonArray(items.Select(i => i.DeepClone()).ToArray());
                if (list.Count > 0)
                    groups.Add(new JsonObject
                    {
                        ["Success"] = true, ["Message"] = "", ["EntityType"] = type, ["SyncType"] = syncType,
                        ["ItemCount"] = list.Count, ["ItemList"] = list,
                    });
            }
        }
        return new JsonObject
        {
            ["Success"] = true, ["Message"] = "", ["ItemCount"] = groups.Count, ["ItemList"] = groups,
            ["EntityTypes"] = StrArray(types), ["SyncTypes"] = StrArray(syncTypes),
            ["DateFrom"] = Iso(df), ["DateTo"] = Iso(DateTime.UtcNow),
        };
    }

    /// <summary>A record with all its fields plus AddedWhen (default: top-level addedWhen), AddedBy
    /// (default "seed") and LastModified (default: the record's AddedWhen).</summary>
    static (JsonObject Json, DateTime? Added, DateTime? Modified) Complete(JsonObject r, DateTime? topAdded)
    {
        var added = Field(r, "AddedWhen", out var a) ? ToDate(a) : topAdded;
        var modified = Field(r, "LastModified", out var m) ? ToDate(m) : added;
        var by = Field(r, "AddedBy", out var b) && b is not null ? b.DeepClone() : "seed";
        var o = new JsonObject();
        foreach (var (key, value) in r)
            if (!MetaFields.Contains(key, StringComparer.OrdinalIgnoreCase)) o[key] = value?.DeepClone();
        o["AddedWhen"] = Iso(added);
        o["AddedBy"] = by;
        o["LastModified"] = Iso(modified);
        return (o, added, modified);
    }

    /// <summary>DateFrom as the app sends it (culture-formatted UTC, ':' or '.' in the time). Unparseable,
    /// missing, before 1900 (Hijri/Persian years) or later than now + 1 day (Thai years) = beginning of time.</summary>
    static DateTime ParseDateFrom(string? s)
    {
        DateTime d = default;
        var ok = false;
        var m = DateFromRx.Match(s ?? "");
        if (m.Success)
        {
            int G(int i) => m.Groups[i].Success ? int.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture) : 0;
            try { d = new DateTime(G(1), G(2), G(3), G(4), G(5), G(6), DateTimeKind.Utc); ok = true; }
            catch (ArgumentOutOfRangeException) { }
        }
        else ok = DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out d);
        return ok && d.Year >= 1900 && d <= DateTime.UtcNow.AddDays(1) ? d : BeginningOfTime;
    }

    // ---- auth, data file, helpers ----------------------------------------------------------------

    static IResult Guarded(HttpRequest req, string dataPath, string root, bool needsToken, Func<JsonObject, IResult> answer)
    {
        var d = Load(dataPath, root);
        var (user, password) = BasicCredentials(req);
        var token = Str(d, "webApiToken");
        var ok = user != null && user == Str(d, "apiUser") && password == Str(d, "apiPassword")
                 && (!needsToken || !string.IsNullOrEmpty(token) && req.Headers["WebApiToken"].ToString() == token);
        return ok ? answer(d) : Results.Unauthorized();
    }

    static (string? User, string? Password) BasicCredentials(HttpRequest req)
    {
        var h = req.Headers.Authorization.ToString();
        if (!h.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return default;
        try
        {
            var s = Encoding.UTF8.GetString(Convert.FromBase64String(h[6..].Trim()));
            var i = s.IndexOf(':');
            return i < 0 ? default : (s[..i], s[(i + 1)..]);
        }
        catch (FormatException) { return default; }
    }

    static JsonObject Load(string path, string root)
    {
        EnsureData(path, root);
        using var f = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
        return JsonNode.Parse(f, documentOptions: options) as JsonObject
               ?? throw new InvalidDataException($"{path}: the data file must hold a JSON object.");
    }

    /// <summary>Creates the data file as a copy of the seed if it does not exist.</summary>
    static void EnsureData(string path, string root)
    {
        lock (FileLock)
        {
            if (File.Exists(path)) return;
            var seed = new[] { root, AppContext.BaseDirectory }.Select(dir => Path.Combine(dir, "seed-data.json")).FirstOrDefault(File.Exists)
                       ?? throw new FileNotFoundException("seed-data.json not found next to the server.");
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            File.Copy(seed, path);
            Console.WriteLine($"SyncServer: created {path} from {seed}");
        }
    }

    static string ProjectDir()
    {
        var dir = typeof(SyncServerHost).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
            .FirstOrDefault(a => a.Key == "ProjectDir")?.Value;
        return dir != null && Directory.Exists(dir) ? dir : AppContext.BaseDirectory;
    }

    static bool IsLoopback(string url) =>
        Uri.TryCreate(url, UriKind.Absolute, out var u)
        && (u.Host.Equals("localhost", StringComparison.OrdinalIgnoreCase)
            || IPAddress.TryParse(u.Host.Trim('[', ']'), out var ip) && IPAddress.IsLoopback(ip));

    static bool Field(JsonObject o, string name, out JsonNode? value)
    {
        foreach (var (key, v) in o)
            if (key.Equals(name, StringComparison.OrdinalIgnoreCase)) { value = v; return true; }
        value = null;
        return false;
    }

    static JsonNode? Field(JsonObject o, string name) => Field(o, name, out var v) ? v : null;

    static string? Str(JsonObject o, string name) =>
        Field(o, name) is JsonValue v && v.TryGetValue<string>(out var s) ? s : null;

    static DateTime? ToDate(JsonNode? n) =>
        n is JsonValue v && v.TryGetValue<string>(out var s)
        && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var d)
            ? d : null;

    static JsonNode? Iso(DateTime? d) =>
        d?.ToString("yyyy-MM-dd'T'HH:mm:ss.FFFFFFF'Z'", CultureInfo.InvariantCulture);

    static IEnumerable<string> Split(string? s) =>
        (s ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

    static JsonArray StrArray(IEnumerable<string> items) => new(items.Select(i => (JsonNode?)i).ToArray());

    static IResult Json(JsonNode n) => Results.Text(n.ToJsonString(JsonOut), "application/json");
}
