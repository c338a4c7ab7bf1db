// Stand-in for Microsoft Graph v1.0 / OneDrive: the drives, kept as folders on disk. One folder per
// user (named by the sign-in name, e.g. data/alice@contoso.com), files and folders as they are.
// Ids are derived from the user and the path. Names starting with '.' are never drive items; a
// drive's ".shared" file says what its owner shares: one line per shared path (from the drive
// root), "PATH: USER USER ...".
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace NorraNex.OneDrive;

public sealed class Store
{
    private const StringComparison IgnoreCase = StringComparison.OrdinalIgnoreCase;

    public string Root { get; }

    public Store(string root)
    {
        Root = Path.GetFullPath(root);
        Directory.CreateDirectory(Root);
    }

    // ---- users, drives, ids ----

    public IEnumerable<string> Users() =>
        Directory.EnumerateDirectories(Root).Select(Path.GetFileName).Where(n => !n.StartsWith('.')).OrderBy(n => n, StringComparer.Ordinal);

    public void EnsureDrive(string user) => Directory.CreateDirectory(Full(user, ""));

    public static string DriveId(string user) => Hash("drive:" + user).ToLowerInvariant();

    public static string ItemId(string user, string rel) => Hash(user + ":" + rel);

    public static string UserId(string user) => new Guid(MD5.HashData(Encoding.UTF8.GetBytes("user:" + user))).ToString();

    /// <summary>"alice@contoso.com" gives "Alice", "mary.jones@x.com" gives "Mary Jones".</summary>
    public static string DisplayName(string user) =>
        string.Join(" ", user.Split('@')[0].Split('.', '_', '-').Where(p => p.Length > 0).Select(p => char.ToUpperInvariant(p[0]) + p[1..]));

    private static string Hash(string text) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text)), 0, 8);

    public string UserByDriveId(string driveId) => Users().FirstOrDefault(u => DriveId(u) == driveId);

    public string UserById(string id) => Users().FirstOrDefault(u => UserId(u) == id || string.Equals(u, id, IgnoreCase));

    // ---- paths ----

    public string Full(string user, string rel) => rel == "" ? Path.Combine(Root, user) : Path.Combine(Root, user, rel);

    public static string Join(string rel, string name) => rel == "" ? name : rel + "/" + name;

    /// <summary>
    /// Resolves a path from the drive root, ignoring case as OneDrive does, and returns it as it is
    /// stored, or null. With create, missing folders on the way are made and a missing last name
    /// comes back as given.
    /// </summary>
    public string Locate(string user, string rel, bool create = false)
    {
        var parts = rel.Split('/', StringSplitOptions.RemoveEmptyEntries);
        var cur = "";
        for (int i = 0; i < parts.Length; i++)
        {
            var dir = Full(user, cur);
            if (parts[i].StartsWith('.') || !Directory.Exists(dir))
            {
                return null;
            }

            var found = Directory.EnumerateFileSystemEntries(dir).Select(Path.GetFileName)
                .Where(n => string.Equals(n, parts[i], IgnoreCase)).OrderBy(n => n != parts[i]).FirstOrDefault();
            if (found == null)
            {
                if (!create)
                {
                    return null;
                }

                found = parts[i];
                if (i < parts.Length - 1)
                {
                    Directory.CreateDirectory(Full(user, Join(cur, found)));
                }
            }

            cur = Join(cur, found);
        }

        return cur;
    }

    public string FindById(string user, string id)
    {
        if (id == "root" || id == ItemId(user, ""))
        {
            return "";
        }

        var drive = Full(user, "");
        return Directory.EnumerateFileSystemEntries(drive, "*", SearchOption.AllDirectories)
            .Select(f => Path.GetRelativePath(drive, f).Replace('\\', '/'))
            .FirstOrDefault(rel => !rel.Split('/').Any(p => p.StartsWith('.')) && ItemId(user, rel) == id);
    }

    public IEnumerable<string> Children(string user, string rel)
    {
        var dir = Full(user, rel);
        if (!Directory.Exists(dir))
        {
            return Enumerable.Empty<string>();
        }

        return Directory.EnumerateFileSystemEntries(dir).Select(Path.GetFileName).Where(n => !n.StartsWith('.'))
            .OrderBy(n => n, StringComparer.OrdinalIgnoreCase).Select(n => Join(rel, n)).ToList();
    }

    // ---- sharing ----

    public IEnumerable<(string Path, string[] With)> Shares(string owner)
    {
        var file = Path.Combine(Full(owner, ""), ".shared");
        if (!File.Exists(file))
        {
            yield break;
        }

        foreach (var line in File.ReadAllLines(file))
        {
            int colon = line.LastIndexOf(':');
            if (colon > 0 && !line.TrimStart().StartsWith('#'))
            {
                yield return (line[..colon].Trim().Trim('/'),
                    line[(colon + 1)..].Split(new[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }
    }

    /// <summary>
    /// The owner sees the whole drive; another user sees what is shared with them and what lies
    /// under it. A null path asks about the drive itself: visible when anything in it is shared.
    /// </summary>
    public bool CanSee(string caller, string owner, string rel)
    {
        return caller == owner || Shares(owner).Any(s => s.With.Contains(caller, StringComparer.OrdinalIgnoreCase)
            && (rel == null || s.Path == "" || (rel + "/").StartsWith(s.Path + "/", IgnoreCase)));
    }

    // ---- Graph JSON ----

    public static JsonObject Identity(string user) =>
        new JsonObject { ["user"] = new JsonObject { ["id"] = UserId(user), ["displayName"] = DisplayName(user) } };

    public static JsonObject User(string user) => new JsonObject
    {
        ["id"] = UserId(user),
        ["displayName"] = DisplayName(user),
        ["mail"] = user.Contains('@') ? user : null,
        ["userPrincipalName"] = user,
    };

    public static JsonObject Drive(string user) => new JsonObject
    {
        ["id"] = DriveId(user),
        ["driveType"] = "personal",
        ["name"] = "OneDrive",
        ["owner"] = Identity(user),
    };

    public JsonObject Item(string user, string rel)
    {
        var full = Full(user, rel);
        bool isFolder = Directory.Exists(full);
        FileSystemInfo info = isFolder ? new DirectoryInfo(full) : new FileInfo(full);
        var item = new JsonObject
        {
            ["id"] = ItemId(user, rel),
            ["name"] = rel == "" ? "root" : info.Name,
            ["size"] = isFolder ? Directory.EnumerateFiles(full, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length) : ((FileInfo)info).Length,
            ["createdDateTime"] = Time(info.CreationTimeUtc),
            ["lastModifiedDateTime"] = Time(info.LastWriteTimeUtc),
            ["createdBy"] = Identity(user),
            ["lastModifiedBy"] = Identity(user),
            ["parentReference"] = new JsonObject { ["driveId"] = DriveId(user), ["driveType"] = "personal" },
        };

        if (rel != "")
        {
            int slash = rel.LastIndexOf('/');
            var parent = slash < 0 ? "" : rel[..slash];
            item["parentReference"]["id"] = ItemId(user, parent);
            item["parentReference"]["path"] = "/drive/root:" + (parent == "" ? "" : "/" + parent);
        }
        else
        {
            item["root"] = new JsonObject();
        }

        if (isFolder)
        {
            item["folder"] = new JsonObject { ["childCount"] = Children(user, rel).Count() };
        }
        else
        {
            item["file"] = new JsonObject { ["mimeType"] = Mime(rel) };
        }

        return item;
    }

    public static string Mime(string name) => Path.GetExtension(name).ToLowerInvariant() switch
    {
        ".json" => "application/json",
        ".jpg" or ".jpeg" => "image/jpeg",
        ".png" => "image/png",
        ".txt" => "text/plain",
        _ => "application/octet-stream",
    };

    public static string Time(DateTime utc) => utc.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
}
