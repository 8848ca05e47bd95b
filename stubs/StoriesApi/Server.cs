// Stand-in for the Stories platform REST API, the server that src/Jalnolin/Common/RestManager.cs calls:
// OAuth2 tokens, projects, episodes, assets, saved statuses and asset bundles, served from a data folder
// (layout in README.md beside this file).
using System.Collections.Specialized;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Web;

namespace StoriesApi;

public class Server
{
    record User(string Username, string Password);
    record ProjectData(int Id, string Title, int? Cover, List<int> Episodes);
    record EpisodeData(int Id, string Title, string State, List<int> Assets);
    record AssetData(int Id, string Name, string Type, string File, string Thumbnail);
    record StatusData(int Id, string Name, string Status, string Created);
    record Issued(string User, DateTime Expires);
    record Reply(int Code, string Type, byte[] Body);

    static readonly JsonSerializerOptions Json = new()
    {
        PropertyNameCaseInsensitive = true,
        WriteIndented = true,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
    };

    readonly string data;
    readonly object gate = new();
    readonly Dictionary<string, Issued> accessTokens = new();
    readonly Dictionary<string, string> refreshTokens = new();
    HttpListener listener;

    public Server(string dataFolder)
    {
        data = Path.GetFullPath(dataFolder);
    }

    /// <summary>How long an access token is accepted after it is issued.</summary>
    public TimeSpan TokenLifetime { get; set; } = TimeSpan.FromHours(1);

    /// <summary>Where each request is logged ("GET /api/v2/projects -> 200"); none when null.</summary>
    public TextWriter Log { get; set; }

    /// <summary>Requests whose line ("GET /api/v2/projects") begins with this have their answer
    /// broken off, as in a network failure. None when null.</summary>
    public string Unanswered { get; set; }

    /// <summary>"http://127.0.0.1:PORT/" once started.</summary>
    public string BaseUrl { get; private set; }

    /// <summary>Listens on 127.0.0.1:port (0: a free port) and returns the base URL.</summary>
    public string Start(int port = 0)
    {
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        BaseUrl = $"http://127.0.0.1:{port}/";
        var l = listener;
        Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = await l.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(context));
            }
        });
        return BaseUrl;
    }

    public void Stop()
    {
        listener?.Close();
        listener = null;
    }

    void Serve(HttpListenerContext context)
    {
        var request = context.Request;
        if (Unanswered != null && $"{request.HttpMethod} {request.Url.PathAndQuery}".StartsWith(Unanswered))
        {
            // Promises a body, sends a byte of it and drops the connection.
            context.Response.ContentLength64 = 2;
            context.Response.OutputStream.Write(new byte[1]);
            context.Response.Abort();
            return;
        }
        Reply reply;
        try
        {
            lock (gate) reply = Route(request);
        }
        catch (Exception e)
        {
            reply = Error(500, "server_error", e.Message);
        }
        Log?.WriteLine($"{request.HttpMethod} {request.Url.PathAndQuery} -> {reply.Code}");
        try
        {
            context.Response.StatusCode = reply.Code;
            context.Response.ContentType = reply.Type;
            context.Response.ContentLength64 = reply.Body.Length;
            context.Response.OutputStream.Write(reply.Body);
            context.Response.Close();
        }
        catch (Exception) { } // the client went away
    }

    Reply Route(HttpListenerRequest request)
    {
        // Empty segments are dropped: RestManager writes "/oauth/v2/token" after a host ending in "/".
        var s = request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
        bool get = request.HttpMethod == "GET", post = request.HttpMethod == "POST";
        string[] a;

        if (post && Match(s, "oauth/v2/token") != null)
            return Token(Form(request));
        if (get && (a = Match(s, "assetbundles/*")) != null)
            return FileReply(Path.Combine(data, "assetbundles", a[0]));
        // A video player streams this without an Authorization header.
        if (get && (a = Match(s, "api/v2/episode/*/asset/*/stream")) != null)
            return AssetFile(a[0], a[1], false);

        var denied = Authorize(request);
        if (denied != null)
            return denied;

        if (get && Match(s, "api/v2/projects") != null)
            return Ok(Load<ProjectData>("projects.json").Select(ProjectJson));
        if (get && (a = Match(s, "api/v2/project/*")) != null)
            return FindProject(a[0]) is { } project ? Ok(ProjectJson(project)) : NotFound("Project " + a[0]);
        if (get && (a = Match(s, "api/v2/episode/*")) != null)
            return FindEpisode(a[0]) is { } episode ? Ok(EpisodeJson(episode, true)) : NotFound("Episode " + a[0]);
        if (get && (a = Match(s, "api/v2/episode/*/statuses")) != null)
            return FindEpisode(a[0]) is { } withStatuses ? Ok(Statuses(withStatuses.Id)) : NotFound("Episode " + a[0]);
        if (get && (a = Match(s, "api/v2/episode/*/assets/*")) != null)
            return FindEpisode(a[0]) is { } withTyped ? Ok(AssetsOf(withTyped, a[1])) : NotFound("Episode " + a[0]);
        if (get && (a = Match(s, "api/v2/episode/*/asset/*")) != null)
            return AssetFile(a[0], a[1], false);
        if (get && (a = Match(s, "api/v2/episode/*/asset/*/thumbnail")) != null)
            return AssetFile(a[0], a[1], true);
        if (post && (a = Match(s, "api/v2/episode/*/status/*")) != null && (a[1] == "save" || a[1] == "autosave"))
            return Save(a[0], a[1] == "autosave", Form(request));
        return NotFound(request.HttpMethod + " " + request.Url.AbsolutePath);
    }

    /// <summary>The '*' segments of the path when it matches the pattern, else null.</summary>
    static string[] Match(string[] segments, string pattern)
    {
        var p = pattern.Split('/');
        if (p.Length != segments.Length) return null;
        var args = new List<string>();
        for (int i = 0; i < p.Length; i++)
        {
            if (p[i] == "*") args.Add(segments[i]);
            else if (p[i] != segments[i]) return null;
        }
        return args.ToArray();
    }

    // Tokens: password and refresh_token grants. A refresh token is used once.
    Reply Token(NameValueCollection form)
    {
        string user;
        switch (form["grant_type"])
        {
            case "password":
                user = Load<User>("users.json").FirstOrDefault(u => u.Username == form["username"] && u.Password == form["password"])?.Username;
                if (user == null)
                    return Error(400, "invalid_grant", "Invalid username and password combination");
                break;
            case "refresh_token":
                if (form["refresh_token"] == null || !refreshTokens.Remove(form["refresh_token"], out user))
                    return Error(400, "invalid_grant", "Invalid refresh token");
                break;
            default:
                return Error(400, "unsupported_grant_type", "Invalid grant_type parameter or parameter missing");
        }
        string access = NewToken(), refresh = NewToken();
        accessTokens[access] = new Issued(user, DateTime.UtcNow + TokenLifetime);
        refreshTokens[refresh] = user;
        return Ok(new
        {
            access_token = access,
            expires_in = (int)TokenLifetime.TotalSeconds,
            token_type = "bearer",
            refresh_token = refresh
        });
    }

    static string NewToken() => Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLowerInvariant();

    Reply Authorize(HttpListenerRequest request)
    {
        var header = request.Headers["Authorization"];
        var token = header != null && header.StartsWith("Bearer ") ? header.Substring(7) : null;
        if (token == null || !accessTokens.TryGetValue(token, out var issued))
            return Error(401, "invalid_grant", "The access token provided is invalid.");
        if (issued.Expires <= DateTime.UtcNow)
            return Error(401, "invalid_grant", "The access token provided has expired.");
        return null;
    }

    // Saves: each one is appended to statuses/{episode}.json; a save without a name (not an
    // autosave) also overwrites the episode's book, its current state.
    Reply Save(string episodeId, bool autosave, NameValueCollection form)
    {
        var episode = FindEpisode(episodeId);
        if (episode == null)
            return NotFound("Episode " + episodeId);
        var book = form["status"];
        if (string.IsNullOrEmpty(book))
            return Error(400, "invalid_request", "The status is missing");
        var name = string.IsNullOrEmpty(form["name"]) ? (autosave ? "autosave" : null) : form["name"];
        var statuses = Statuses(episode.Id);
        var created = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        statuses.Add(new StatusData(statuses.Count == 0 ? 1 : statuses.Max(x => x.Id) + 1, name, book, created));
        Directory.CreateDirectory(Path.Combine(data, "statuses"));
        File.WriteAllText(Path.Combine(data, "statuses", episode.Id + ".json"), JsonSerializer.Serialize(statuses, Json));
        if (!autosave && name == null)
            File.WriteAllText(Path.Combine(data, "books", episode.Id + ".json"), book);
        return Ok(statuses[^1]);
    }

    List<StatusData> Statuses(int episodeId) => Load<StatusData>(Path.Combine("statuses", episodeId + ".json"));

    // Data and JSON shapes
    List<T> Load<T>(string file)
    {
        var path = Path.Combine(data, file);
        return File.Exists(path) ? JsonSerializer.Deserialize<List<T>>(File.ReadAllText(path), Json) : new List<T>();
    }

    ProjectData FindProject(string id) => Load<ProjectData>("projects.json").FirstOrDefault(p => p.Id.ToString() == id);

    EpisodeData FindEpisode(string id) => Load<EpisodeData>("episodes.json").FirstOrDefault(e => e.Id.ToString() == id);

    object ProjectJson(ProjectData p) => new
    {
        p.Id,
        p.Title,
        Cover = p.Cover == null ? null : new { Id = p.Cover.ToString() },
        Episodes = (p.Episodes ?? new List<int>()).Select(id => FindEpisode(id.ToString())).Where(e => e != null).Select(e => EpisodeJson(e, false))
    };

    object EpisodeJson(EpisodeData e, bool full)
    {
        var state = new { Description = e.State };
        if (!full)
            return new { e.Id, e.Title, State = state };
        var book = Path.Combine(data, "books", e.Id + ".json");
        return new { e.Id, e.Title, State = state, Book = File.Exists(book) ? File.ReadAllText(book) : null, Assets = AssetsOf(e, null) };
    }

    /// <summary>The episode's assets of one type ("image" takes gifs too), or all of them.</summary>
    IEnumerable<object> AssetsOf(EpisodeData e, string type) =>
        Load<AssetData>("assets.json")
            .Where(a => (e.Assets ?? new List<int>()).Contains(a.Id) && (type == null || a.Type == type || (type == "image" && a.Type == "gif")))
            .Select(a => new { a.Id, a.Name, Type = new { Name = a.Type } });

    /// <summary>An asset's file or thumbnail. Episode -1 stands for any episode (the project chooser's covers).</summary>
    Reply AssetFile(string episodeId, string assetId, bool thumbnail)
    {
        var asset = Load<AssetData>("assets.json").FirstOrDefault(a => a.Id.ToString() == assetId);
        var episode = FindEpisode(episodeId);
        if (asset == null || (episodeId != "-1" && (episode == null || !(episode.Assets ?? new List<int>()).Contains(asset.Id))))
            return NotFound($"Asset {assetId} of episode {episodeId}");
        var file = thumbnail ? asset.Thumbnail : asset.File;
        return file == null ? NotFound($"Thumbnail of asset {assetId}") : FileReply(Path.Combine(data, "files", file));
    }

    static Reply FileReply(string path)
    {
        if (!File.Exists(path))
            return NotFound(Path.GetFileName(path));
        var type = Path.GetExtension(path).ToLowerInvariant() switch
        {
            ".png" => "image/png",
            ".jpg" or ".jpeg" => "image/jpeg",
            ".gif" => "image/gif",
            ".mp3" => "audio/mpeg",
            ".mp4" => "video/mp4",
            _ => "application/octet-stream"
        };
        return new Reply(200, type, File.ReadAllBytes(path));
    }

    static NameValueCollection Form(HttpListenerRequest request)
    {
        using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
        return HttpUtility.ParseQueryString(reader.ReadToEnd());
    }

    static Reply Ok(object value) => new Reply(200, "application/json", JsonSerializer.SerializeToUtf8Bytes(value, Json));

    static Reply NotFound(string what) => Error(404, "not_found", what + " not found");

    /// <summary>The error body: {"error": code, "error_description": text, "message": text}.</summary>
    static Reply Error(int code, string error, string description) =>
        new Reply(code, "application/json", JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, string>
        {
            ["error"] = error,
            ["error_description"] = description,
            ["message"] = description
        }, Json));
}
