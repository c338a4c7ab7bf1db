// Stand-in for Microsoft Graph v1.0 / OneDrive (a service that can't be had here): a loopback
// server for the drive calls that OneDriveFileHelper makes through Microsoft.Graph 4.x, under
// <server>/v1.0/. The bearer token "norranex.<user>" says who asks; that user's drive is the
// folder <data>/<user>, made empty on first use. Upload sessions take ranged PUTs at /upload/<id>.
// Collections (children, sharedWithMe) come a page of 200 at a time, as Graph's do, each page but
// the last with an @odata.nextLink to the next.
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace NorraNex.OneDrive;

public sealed class OneDriveServer : IDisposable
{
    public WebApplication App { get; }

    /// <summary>The address the server listens on, e.g. http://127.0.0.1:5080.</summary>
    public string Url { get; }

    /// <summary>The Graph base URL for GraphServiceClient / NORRANEX_GRAPH_URL: Url + "/v1.0".</summary>
    public string GraphUrl => Url + "/v1.0";

    private OneDriveServer(WebApplication app)
    {
        App = app;
        Url = app.Urls.First().TrimEnd('/');
    }

    /// <summary>Starts a server over dataDir; the default url picks a free loopback port.</summary>
    public static OneDriveServer Start(string dataDir, string url = "http://127.0.0.1:0")
    {
        var app = Build(new[] { "--data", dataDir, "--urls", url });
        app.StartAsync().GetAwaiter().GetResult();
        return new OneDriveServer(app);
    }

    public void Dispose()
    {
        App.StopAsync().GetAwaiter().GetResult();
        ((IDisposable)App).Dispose();
    }

    /// <summary>
    /// --urls (or ASPNETCORE_URLS; default http://127.0.0.1:5080) and --data DIR (or
    /// NORRANEX_ONEDRIVE_DATA; default the sample folder stubs/OneDrive/data, used in place).
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (string.IsNullOrEmpty(builder.Configuration["urls"]))
        {
            builder.WebHost.UseUrls("http://127.0.0.1:5080");
        }

        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var data = builder.Configuration["data"] ?? Environment.GetEnvironmentVariable("NORRANEX_ONEDRIVE_DATA") ?? SampleData();
        var graph = new Graph(new Store(data));
        var app = builder.Build();
        app.Map("/v1.0/{**rest}", (Func<HttpContext, Task<IResult>>)graph.Handle);
        app.Map("/upload/{session}", graph.Upload);
        return app;
    }

    private static string SampleData() =>
        typeof(OneDriveServer).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(a => a.Key == "SampleData")?.Value
        ?? Path.Combine(AppContext.BaseDirectory, "data");
}

internal sealed class Graph
{
    private const StringComparison IgnoreCase = StringComparison.OrdinalIgnoreCase;
    private readonly Store store;
    private readonly ConcurrentDictionary<string, Session> sessions = new();

    private sealed class Session
    {
        public string Owner;
        public string Rel;
        public DateTime Expires;
        public MemoryStream Data = new();
    }

    public Graph(Store store) => this.store = store;

    private static IResult Json(JsonNode body, int status = 200) => Results.Json(body, (JsonSerializerOptions)null, null, status);

    private static IResult Error(int status, string code, string message) =>
        Json(new JsonObject { ["error"] = new JsonObject { ["code"] = code, ["message"] = message } }, status);

    private static IResult NotFound() => Error(404, "itemNotFound", "The resource could not be found.");

    private static string Caller(HttpRequest req)
    {
        // Any "Bearer norranex.<name>" header is accepted with no signature, audience or expiry
        // check, unlike Graph. The lower-cased name is taken as the caller. An empty name, a name
        // starting with a dot or a name holding a slash gives null, which Handle answers with 401.
        var parts = req.Headers.Authorization.ToString().Split(' ', 2, StringSplitOptions.TrimEntries);
        if (parts.Length != 2 || !parts[0].Equals("bearer", IgnoreCase) || !parts[1].StartsWith("norranex.", StringComparison.Ordinal))
        {
            return null;
        }

        var user = parts[1]["norranex.".Length..].ToLowerInvariant();
        return user.Length == 0 || user.StartsWith('.') || user.IndexOfAny(new[] { '/', '\\' }) >= 0 ? null : user;
    }

    public async Task<IResult> Handle(HttpContext ctx)
    {
        var req = ctx.Request;
        var me = Caller(req);
        if (me == null)
        {
            return Error(401, "InvalidAuthenticationToken", "Access token validation failure. Invalid audience.");
        }

        store.EnsureDrive(me);
        var path = req.Path.Value ?? "";
        var rest = path.Length > 6 ? path[6..].TrimEnd('/') : "";

        if (rest.Equals("me", IgnoreCase))
        {
            return Json(Store.User(me));
        }

        if (rest.StartsWith("users/", IgnoreCase))
        {
            var user = store.UserById(rest[6..]);
            return user == null
                ? Error(404, "Request_ResourceNotFound", $"Resource '{rest[6..]}' does not exist or one of its queried reference-property objects are not present.")
                : Json(Store.User(user));
        }

        // Which drive: me/drive or drives/{id}; then the drive, sharedWithMe, root or items/{id}.
        string owner, tail;
        if (rest.StartsWith("me/drive", IgnoreCase))
        {
            owner = me;
            tail = rest[8..];
        }
        else if (rest.StartsWith("drives/", IgnoreCase))
        {
            int slash = rest.IndexOf('/', 7);
            owner = store.UserByDriveId(slash < 0 ? rest[7..] : rest[7..slash]);
            tail = slash < 0 ? "" : rest[slash..];
            if (owner == null || !store.CanSee(me, owner, null))
            {
                return NotFound();
            }
        }
        else
        {
            return Error(400, "BadRequest", "Unsupported request: " + rest);
        }

        if (tail == "")
        {
            return Json(Store.Drive(owner));
        }

        if (Regex.IsMatch(tail, @"^/(microsoft\.graph\.)?sharedWithMe(\(\))?$", RegexOptions.IgnoreCase))
        {
            return Json(Page(req, SharedWithMe(me)));
        }

        string baseRel, after;
        if (tail.StartsWith("/root", IgnoreCase))
        {
            baseRel = "";
            after = tail[5..];
        }
        else if (tail.StartsWith("/items/", IgnoreCase))
        {
            int end = tail.IndexOfAny(new[] { ':', '/' }, 7);
            var id = end < 0 ? tail[7..] : tail[7..end];
            after = end < 0 ? "" : tail[end..];
            baseRel = store.FindById(owner, id);
            if (baseRel == null)
            {
                return NotFound();
            }
        }
        else
        {
            return Error(400, "BadRequest", "Unsupported request: " + rest);
        }

        // ItemWithPath: ":/a/b:" then maybe "/content" etc., or ":/a/b" at the end.
        string subPath = null;
        if (after.StartsWith(':'))
        {
            int colon = after.IndexOf(':', 1);
            subPath = colon < 0 ? after[1..] : after[1..colon];
            after = colon < 0 ? "" : after[(colon + 1)..];
        }

        var verb = after.TrimStart('/');
        if (verb.StartsWith("microsoft.graph.", IgnoreCase))
        {
            verb = verb["microsoft.graph.".Length..];
        }

        var target = subPath == null ? baseRel : Store.Join(baseRel, subPath.Trim('/')).Trim('/');
        if (!store.CanSee(me, owner, target))
        {
            return NotFound();
        }

        var method = req.Method.ToUpperInvariant();
        bool writes = (method == "PUT" && verb.Equals("content", IgnoreCase)) || (method == "POST" && verb.Equals("createUploadSession", IgnoreCase));
        var rel = store.Locate(owner, target, create: writes && subPath != null);
        if (rel == null)
        {
            return NotFound();
        }

        var full = store.Full(owner, rel);
        switch (verb.ToLowerInvariant(), method)
        {
            case ("", "GET"):
                return Json(store.Item(owner, rel));
            case ("", "DELETE"):
                if (rel == "")
                {
                    return Error(403, "accessDenied", "The drive root can't be deleted.");
                }

                // The item is removed from disk at once, and a folder goes with everything it
                // holds; Graph moves a deleted item to the recycle bin instead.
                if (Directory.Exists(full))
                {
                    Directory.Delete(full, true);
                }
                else
                {
                    File.Delete(full);
                }

                return Results.NoContent();
            case ("children", "GET"):
                return Json(Page(req, store.Children(owner, rel).Select(c => (JsonNode)store.Item(owner, c))));
            case ("children", "POST"):
                return await CreateFolder(req, owner, rel);
            case ("content", "GET"):
                // The file's bytes come back in this response; Graph instead answers a content GET
                // with a 302 redirect to a pre-authenticated download URL.
                return File.Exists(full) ? Results.Bytes(await File.ReadAllBytesAsync(full), Store.Mime(rel)) : NotFound();
            case ("content", "PUT"):
                if (Directory.Exists(full))
                {
                    return Error(409, "nameAlreadyExists", "A folder with the same name already exists.");
                }

                bool existed = File.Exists(full);
                await using (var file = File.Create(full))
                {
                    await req.Body.CopyToAsync(file);
                }

                return Json(store.Item(owner, rel), existed ? 200 : 201);
            case ("createuploadsession", "POST"):
                if (Directory.Exists(full))
                {
                    return Error(409, "nameAlreadyExists", "A folder with the same name already exists.");
                }

                var key = Guid.NewGuid().ToString("N");
                // Expires is only reported in the status and Upload never checks it, so a session
                // here lasts until it completes or is deleted; Graph stops accepting an expired
                // session.
                var session = new Session { Owner = owner, Rel = rel, Expires = DateTime.UtcNow.AddHours(1) };
                sessions[key] = session;
                var status = SessionStatus(session);
                status["uploadUrl"] = $"{req.Scheme}://{req.Host}/upload/{key}";
                return Json(status);
            default:
                return Error(405, "invalidRequest", $"{method} is not supported on {rest}.");
        }
    }

    private async Task<IResult> CreateFolder(HttpRequest req, string owner, string parent)
    {
        JsonObject body;
        try
        {
            body = await JsonNode.ParseAsync(req.Body) as JsonObject;
        }
        catch (JsonException)
        {
            body = null;
        }

        var name = body?["name"]?.GetValue<string>();
        if (string.IsNullOrWhiteSpace(name) || name.Contains('/') || name.StartsWith('.'))
        {
            return Error(400, "invalidRequest", "A folder name is required.");
        }

        if (!Directory.Exists(store.Full(owner, parent)))
        {
            return Error(400, "invalidRequest", "The parent item is not a folder.");
        }

        // The app sends no conflict behaviour: Graph's default, fail.
        if (store.Locate(owner, Store.Join(parent, name)) != null)
        {
            return Error(409, "nameAlreadyExists", "An item with the same name already exists under the parent.");
        }

        var rel = Store.Join(parent, name);
        Directory.CreateDirectory(store.Full(owner, rel));
        return Json(store.Item(owner, rel), 201);
    }

    private const int PageSize = 200;

    /// <summary>The page that $skiptoken (an item count) starts, with the link to the next one.</summary>
    private static JsonObject Page(HttpRequest req, IEnumerable<JsonNode> items)
    {
        int.TryParse(req.Query["$skiptoken"], out var skip);
        var all = items.ToList();
        var page = new JsonObject { ["value"] = new JsonArray(all.Skip(skip).Take(PageSize).ToArray()) };
        if (skip + PageSize < all.Count)
        {
            page["@odata.nextLink"] = $"{req.Scheme}://{req.Host}{req.PathBase}{req.Path}?$skiptoken={skip + PageSize}";
        }

        return page;
    }

    private List<JsonNode> SharedWithMe(string me)
    {
        var list = new List<JsonNode>();
        foreach (var owner in store.Users().Where(u => u != me))
        {
            foreach (var share in store.Shares(owner).Where(s => s.With.Contains(me, StringComparer.OrdinalIgnoreCase)))
            {
                var rel = store.Locate(owner, share.Path);
                if (rel == null)
                {
                    continue;
                }

                var remote = store.Item(owner, rel);
                remote["shared"] = new JsonObject { ["owner"] = Store.Identity(owner) };
                list.Add(new JsonObject
                {
                    ["id"] = remote["id"].GetValue<string>(),
                    ["name"] = remote["name"].GetValue<string>(),
                    ["size"] = remote["size"].GetValue<long>(),
                    ["remoteItem"] = remote,
                });
            }
        }

        return list;
    }

    private static JsonObject SessionStatus(Session s) => new JsonObject
    {
        ["expirationDateTime"] = Store.Time(s.Expires),
        ["nextExpectedRanges"] = new JsonArray(s.Data.Length + "-"),
    };

    /// <summary>The upload URL: ranged PUTs (Content-Range: bytes a-b/total), in order.</summary>
    public async Task<IResult> Upload(HttpContext ctx, string session)
    {
        var req = ctx.Request;
        if (!sessions.TryGetValue(session, out var s))
        {
            return NotFound();
        }

        if (HttpMethods.IsDelete(req.Method))
        {
            sessions.TryRemove(session, out _);
            return Results.NoContent();
        }

        if (!HttpMethods.IsPut(req.Method))
        {
            return Json(SessionStatus(s));
        }

        var range = Regex.Match(req.Headers.ContentRange.ToString(), @"^bytes (\d+)-(\d+)/(\d+)$");
        if (!range.Success || long.Parse(range.Groups[1].Value) != s.Data.Length)
        {
            return Error(416, "invalidRange", "The Content-Range does not start at the next expected byte.");
        }

        long start = s.Data.Length, end = long.Parse(range.Groups[2].Value), total = long.Parse(range.Groups[3].Value);
        await req.Body.CopyToAsync(s.Data);
        if (s.Data.Length != end + 1 || end >= total)
        {
            s.Data.SetLength(start);
            return Error(400, "invalidRequest", "The body length does not match the Content-Range.");
        }

        if (s.Data.Length < total)
        {
            return Json(SessionStatus(s), 202);
        }

        sessions.TryRemove(session, out _);
        var rel = store.Locate(s.Owner, s.Rel, create: true);
        if (rel == null)
        {
            return NotFound();
        }

        var full = store.Full(s.Owner, rel);
        bool existed = File.Exists(full);
        await File.WriteAllBytesAsync(full, s.Data.ToArray());
        return Json(store.Item(s.Owner, rel), existed ? 200 : 201);
    }
}
