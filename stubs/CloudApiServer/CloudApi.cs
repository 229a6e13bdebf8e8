// Stand-in for the cloud web API (not to be had here): the resources the web API clients call,
// kept in memory. Users register (user/individual, with the "individual" role when none is given)
// and log in (login) for a token; with it,
// whatever is put or posted to a resource (container, asset, measurementgroup, report, ...) is
// kept and given back by later reads, filtered by the path's parents and the query. Nothing is
// answered that was not posted first: no subscription, product or licence exists unless posted.
// S3 objects are kept under s3/{bucket}/{key}. The Google and Apple sign-in: SignIn.cs.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudApiServer
{
    public sealed class Reply
    {
        public int Code = 200;
        public string ContentType = "application/json";
        public byte[] Body = new byte[0];
        public Dictionary<string, string> Headers = new Dictionary<string, string>();

        public static Reply Json(HttpStatusCode code, JObject json)
        {
            return new Reply { Code = (int)code, Body = Encoding.UTF8.GetBytes(json.ToString(Formatting.None)) };
        }
    }

    public sealed partial class CloudApi
    {
        // Status numbers of the API's reply codes (Ok, ObjectExists, BadRequest, InvalidLogin,
        // InvalidToken, NotFound).
        private const int Ok = 0, ObjectExists = 1, BadRequest = 2, InvalidLogin = 8, InvalidToken = 11, NotFound = 13;

        // kind -> id field, key of one item in a reply (null: replies always carry a list), key of a list.
        private static readonly Dictionary<string, string[]> Kinds = new Dictionary<string, string[]>
        {
            { "container", new[] { "containerId", "container", "containerList" } },
            { "asset", new[] { "assetId", "asset", "asset" } },
            { "measurementgroup", new[] { "measGroupId", null, "measurementGroup" } },
            { "measurementheader", new[] { "measHeaderId", "measurementHeader", "measurementHeader" } },
            { "measurementdetail", new[] { "measDetailId", "measurementDetail", "measurementDetail" } },
            { "report", new[] { "reportId", "report", "report" } },
            { "textnote", new[] { "textNoteId", "textNote", "textNote" } },
            { "compositeview", new[] { "compositeViewId", "compositeView", "compositeView" } },
            { "assetseverity", new[] { "assetSeverityId", "severity", "severity" } },
            { "assetfeed", new[] { "assetId", null, "assetFeeds" } },
            { "role", new[] { "roleId", "role", "roles" } },
            { "productlevel", new[] { "productLevelId", "productLevel", "productlevellist" } },
            { "featuretoggles", new[] { "feature", "feature", "features" } },
            { "issues", new[] { "issue", null, "data" } },
        };

        // Other names the paths use for a kind, with the list key they reply under.
        private static readonly Dictionary<string, string[]> Aliases = new Dictionary<string, string[]>
        {
            { "seriesreadings", new[] { "measurementdetail", "measurementDetail" } },
            { "measurementdetails", new[] { "measurementdetail", "measurementDetail" } },
            { "measurement", new[] { "measurementheader", "assetMeasurement" } },
        };

        // Parents in a path (parent/{id}/kind) and the field of the kind they filter on.
        private static readonly Dictionary<string, string> Parents = new Dictionary<string, string>
        {
            { "organization", "organizationId" }, { "container", "containerId" }, { "asset", "assetId" },
            { "measurementheader", "measHeaderId" }, { "insulation", "measHeaderId" }, { "user", Owner },
        };

        // Resources read without a token (the clients send none for them).
        private static readonly HashSet<string> Open = new HashSet<string> { "version", "country", "jobrole", "featuretoggles" };

        // The other resources the clients name, kept with the default fields ({kind}Id, {kind}).
        private static readonly HashSet<string> Others = new HashSet<string>
        {
            "subscription", "product", "measurementtype", "measurementcategory", "measurementmagnitude",
            "objectstatus", "feedback", "useremailverification", "ti",
        };

        private const string Owner = "#owner";

        private readonly object _lock = new object();
        private readonly Dictionary<string, List<JToken>> _documents = new Dictionary<string, List<JToken>>();
        private readonly Dictionary<JToken, string> _owners = new Dictionary<JToken, string>();
        private readonly Dictionary<string, JObject> _users = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _tokens = new Dictionary<string, string>();
        private readonly Dictionary<string, byte[]> _objects = new Dictionary<string, byte[]>();

        public Reply Handle(string method, string path, NameValueCollection query, string token, byte[] body)
        {
            var segments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            lock (_lock)
            {
                if (segments.Length > 1 && segments[0] == "s3")
                {
                    return Storage(method, string.Join("/", segments.Skip(1)), body);
                }
                var route = string.Join("/", segments).ToLowerInvariant();
                if (SignInPaths.Contains(route))
                {
                    return SignIn(route, query, token, body);
                }
                var json = body.Length > 0 ? JToken.Parse(Encoding.UTF8.GetString(body)) : null;
                var first = segments.Length > 0 ? segments[0].ToLowerInvariant() : string.Empty;
                if (first == "status")
                {
                    return Reply.Json(HttpStatusCode.OK, new JObject { ["status"] = Ok, ["message"] = "running" });
                }
                if (first == "login" && method == "POST")
                {
                    return (json as JObject)?["authUser"] is JObject auth ? SocialLogin(auth) : Login(json as JObject);
                }
                if (first == "user" && segments.Length == 2 && segments[1] == "individual" && method == "PUT")
                {
                    return Register(json as JObject);
                }
                if (first == "user" && segments.Length == 3 && segments[2] == "setpassword" && method == "POST")
                {
                    return SetPassword(segments[1], json as JObject);
                }
                string email = null;
                if (!(token != null && _tokens.TryGetValue(token, out email)) && !(method == "GET" && Open.Contains(first)))
                {
                    return Reply.Json(HttpStatusCode.Unauthorized, new JObject { ["status"] = InvalidToken, ["message"] = "invalid token" });
                }
                var user = email != null ? _users[email] : null;
                if (first == "user" && segments.Length == 1 && method == "POST")
                {
                    // An update keeps the stored values of the fields it leaves out or sends as null.
                    foreach (var property in ((JObject)json).Properties().Where(p => p.Name != "pword" && p.Name != "userAccountId" && p.Value.Type != JTokenType.Null))
                    {
                        user[property.Name] = property.Value;
                    }
                    return Reply.Json(HttpStatusCode.OK, new JObject { ["status"] = Ok, ["user"] = Public(user) });
                }
                return Documents(method, segments, query, user, json);
            }
        }

        private Reply Register(JObject body)
        {
            var user = (JObject)body?["user"];
            var email = (string)user?["emailAddr"];
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty((string)user["pword"]))
            {
                return Reply.Json(HttpStatusCode.BadRequest, new JObject { ["status"] = BadRequest, ["message"] = "email and password are required" });
            }
            if (_users.ContainsKey(email))
            {
                return Reply.Json(HttpStatusCode.Conflict, new JObject { ["status"] = ObjectExists, ["message"] = "user exists", ["user"] = Public(_users[email]) });
            }
            user = (JObject)user.DeepClone();
            user["userAccountId"] = (string)user["userAccountId"] ?? NewId();
            user["organizationId"] = (string)user["organizationId"] ?? (string)body["organization"]?["organizationId"] ?? NewId();
            // A user registered through user/individual has the individual role unless one is given.
            user["roleId"] = (string)user["roleId"] ?? "individual";
            _users[email] = user;
            return Reply.Json(HttpStatusCode.OK, new JObject { ["status"] = Ok, ["user"] = Public(user) });
        }

        private Reply Login(JObject body)
        {
            var email = (string)body?["email"];
            JObject user;
            if (email == null || !_users.TryGetValue(email, out user) || user["pword"] == null || (string)user["pword"] != (string)body["password"])
            {
                return Reply.Json(HttpStatusCode.Unauthorized, new JObject { ["status"] = InvalidLogin, ["message"] = "invalid login" });
            }
            var token = Guid.NewGuid().ToString("N");
            _tokens[token] = email;
            return Reply.Json(HttpStatusCode.OK, new JObject { ["status"] = Ok, ["token"] = token, ["user"] = new JArray(Public(user)) });
        }

        private Reply SetPassword(string userId, JObject body)
        {
            var user = _users.Values.FirstOrDefault(u => (string)u["userAccountId"] == userId);
            if (user == null || (string)user["pword"] != (string)body?["oldPword"] || string.IsNullOrEmpty((string)body["newPword"]))
            {
                return Reply.Json(HttpStatusCode.BadRequest, new JObject { ["status"] = BadRequest, ["message"] = "password not changed" });
            }
            user["pword"] = body["newPword"];
            return Reply.Json(HttpStatusCode.OK, new JObject { ["status"] = Ok });
        }

        private Reply Documents(string method, string[] segments, NameValueCollection query, JObject user, JToken body)
        {
            // The last kind named in the path is the target; a kind before it with an id is a
            // parent filter (organization/{id}/container); a kind before it without an id takes
            // the id that follows the target (container/asset/{containerId}).
            string kind = null, id = null, listKey = null, pendingParent = null;
            var filters = new List<KeyValuePair<string, string>>();
            foreach (var segment in segments)
            {
                var name = segment.ToLowerInvariant();
                if (IsKind(name))
                {
                    if (kind != null)
                    {
                        if (id != null && Parents.ContainsKey(kind))
                        {
                            filters.Add(new KeyValuePair<string, string>(Parents[kind], id));
                        }
                        pendingParent = id == null ? kind : null;
                    }
                    string[] alias;
                    kind = Aliases.TryGetValue(name, out alias) ? alias[0] : name;
                    listKey = alias != null ? alias[1] : Info(kind)[2];
                    id = null;
                }
                else if (kind != null && id == null)
                {
                    id = segment;
                }
            }
            if (kind == null)
            {
                return Reply.Json(HttpStatusCode.NotFound, new JObject { ["status"] = NotFound, ["message"] = "no such resource" });
            }
            var info = Info(kind);
            if (id != null && method == "GET" && pendingParent != null && Parents.ContainsKey(pendingParent))
            {
                filters.Add(new KeyValuePair<string, string>(Parents[pendingParent], id));
                id = null;
            }
            else if (id != null && method == "GET" && info[1] == null)
            {
                filters.Add(new KeyValuePair<string, string>(info[0], id));
                id = null;
            }
            var items = List(kind);
            var reply = new JObject { ["status"] = Ok };
            switch (method)
            {
                case "DELETE":
                    var removed = items.RemoveAll(d => Id(d, info[0]) == id);
                    if (removed == 0)
                    {
                        return Reply.Json(HttpStatusCode.NotFound, new JObject { ["status"] = NotFound, ["message"] = "not found" });
                    }
                    return Reply.Json(HttpStatusCode.OK, reply);
                case "PUT":
                case "POST":
                    if (body is JArray && id != null)
                    {
                        // A list posted to kind/{field} looks items up: by the named field for
                        // plain values (asset/serialnum), by all fields for objects (asset/tagging).
                        var found = items.Where(d => body.Any(example => Matches(d, id, example))).ToList();
                        reply[listKey] = new JArray(found);
                        return Reply.Json(HttpStatusCode.OK, reply);
                    }
                    var written = (body is JObject && body["payload"] is JArray ? body["payload"] : body is JArray ? body : new JArray(body))
                        .Select(d => Write(kind, d, filters, user)).ToList();
                    if (info[1] == null || written.Count != 1)
                    {
                        reply[listKey] = new JArray(written);
                    }
                    else
                    {
                        reply[info[1]] = written[0];
                    }
                    return Reply.Json(HttpStatusCode.OK, reply);
                default:
                    if (id != null)
                    {
                        var item = items.FirstOrDefault(d => Id(d, info[0]) == id);
                        if (item == null)
                        {
                            return Reply.Json(HttpStatusCode.NotFound, new JObject { ["status"] = NotFound, ["message"] = "not found" });
                        }
                        reply[info[1]] = item;
                        return Reply.Json(HttpStatusCode.OK, reply);
                    }
                    int total;
                    var selected = Select(kind, items, filters, query, out total);
                    reply[listKey] = new JArray(selected);
                    reply["count"] = total;
                    reply["lastModified"] = selected.OfType<JObject>().Select(d => (long?)d["modifiedDate"]).Max() ?? 0;
                    return Reply.Json(HttpStatusCode.OK, reply);
            }
        }

        private JToken Write(string kind, JToken document, List<KeyValuePair<string, string>> filters, JObject user)
        {
            var info = Info(kind);
            var items = List(kind);
            var item = document as JObject;
            if (item == null)
            {
                items.Add(document);
                return document;
            }
            item = (JObject)item.DeepClone();
            foreach (var filter in filters.Where(f => f.Key != Owner && item[f.Key] == null))
            {
                item[filter.Key] = filter.Value;
            }
            if (string.IsNullOrEmpty((string)item[info[0]]))
            {
                item[info[0]] = NewId();
            }
            var now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var existing = items.FirstOrDefault(d => Id(d, info[0]) == (string)item[info[0]]) as JObject;
            if (existing != null)
            {
                existing.Merge(item, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
                item = existing;
            }
            else
            {
                if (item["createdDate"] == null || item["createdDate"].Type == JTokenType.Null)
                {
                    item["createdDate"] = now;
                }
                items.Add(item);
                _owners[item] = user != null ? (string)user["userAccountId"] : null;
            }
            item["modifiedDate"] = now;
            // Items listed inside an item (the headers of a group, the details of a header) are
            // kept under their own kind too, so they can be read by their own paths.
            foreach (var property in item.Properties().Where(p => p.Value is JArray && Kinds.ContainsKey(p.Name.ToLowerInvariant()) && p.Name.ToLowerInvariant() != kind).ToList())
            {
                foreach (var child in property.Value.OfType<JObject>())
                {
                    Write(property.Name.ToLowerInvariant(), child, new List<KeyValuePair<string, string>>(), user);
                }
            }
            return item;
        }

        private List<JToken> Select(string kind, List<JToken> items, List<KeyValuePair<string, string>> filters, NameValueCollection query, out int total)
        {
            var info = Info(kind);
            IEnumerable<JToken> selected = items.Where(d => filters.All(f => f.Key == Owner
                ? _owners.TryGetValue(d, out var owner) && owner == f.Value
                : (string)d[f.Key] == f.Value));
            long since;
            if (long.TryParse(query["ifModifiedSince"], out since) && since > 0)
            {
                selected = selected.Where(d => ((long?)d["modifiedDate"] ?? 0) > since);
            }
            if (!string.IsNullOrEmpty(query["orgId"]))
            {
                selected = selected.Where(d => (string)d["organizationId"] == query["orgId"]);
            }
            if (!string.IsNullOrEmpty(query["mhIds"]))
            {
                var ids = query["mhIds"].Split(',');
                selected = selected.Where(d => ids.Contains(Id(d, info[0])));
            }
            if (!string.IsNullOrEmpty(query["assetIds"]) && kind == "container")
            {
                var assetIds = query["assetIds"].Split(',');
                var containerIds = List("asset").Where(a => assetIds.Contains(Id(a, "assetId"))).Select(a => (string)a["containerId"]).ToList();
                selected = selected.Where(d => containerIds.Contains(Id(d, info[0])));
            }
            // count answers the total of the list, the page cut from it below.
            total = selected.Count();
            int offset, count;
            selected = selected.Skip(int.TryParse(query["offset"], out offset) ? offset : 0);
            if (int.TryParse(query["count"], out count))
            {
                selected = selected.Take(count);
            }
            return selected.ToList();
        }

        private Reply Storage(string method, string key, byte[] body)
        {
            byte[] content;
            switch (method)
            {
                // Nothing here checks a request signature, whereas S3 refuses an unsigned PUT, GET
                // or DELETE on a private bucket.
                case "PUT":
                    _objects[key] = body;
                    return new Reply { ContentType = "application/xml", Headers = { { "ETag", ETag(body) } } };
                case "DELETE":
                    _objects.Remove(key);
                    return new Reply { Code = 204, ContentType = "application/xml" };
                default:
                    // On a missing key, a HEAD request gets the same XML error body as a GET,
                    // whereas S3 sends no body with any HEAD reply. S3's error XML also carries
                    // RequestId and HostId, which are left out here.
                    if (!_objects.TryGetValue(key, out content))
                    {
                        return new Reply
                        {
                            Code = 404,
                            ContentType = "application/xml",
                            Body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?><Error><Code>NoSuchKey</Code><Message>The specified key does not exist.</Message><Key>" + key + "</Key></Error>")
                        };
                    }
                    // Every object comes back as application/octet-stream because the uploaded
                    // Content-Type is not kept. S3 returns the Content-Type given when the object
                    // was put.
                    return new Reply { ContentType = "application/octet-stream", Body = method == "HEAD" ? new byte[0] : content, Headers = { { "ETag", ETag(content) } } };
            }
        }

        /// <summary>The objects kept under s3/{bucket}/{key}, for a look at what was uploaded.</summary>
        public byte[] GetObject(string bucket, string key)
        {
            lock (_lock)
            {
                byte[] content;
                return _objects.TryGetValue(bucket + "/" + key, out content) ? content : null;
            }
        }

        private static bool IsKind(string name)
        {
            return Kinds.ContainsKey(name) || Aliases.ContainsKey(name) || Parents.ContainsKey(name) || Open.Contains(name) || Others.Contains(name);
        }

        private static string[] Info(string kind)
        {
            string[] info;
            return Kinds.TryGetValue(kind, out info) ? info : new[] { kind + "Id", kind, kind };
        }

        private List<JToken> List(string kind)
        {
            List<JToken> items;
            if (!_documents.TryGetValue(kind, out items))
            {
                _documents[kind] = items = new List<JToken>();
            }
            return items;
        }

        private static string Id(JToken document, string idField)
        {
            var item = document as JObject;
            if (item == null)
            {
                return (string)document;
            }
            var property = item.Properties().FirstOrDefault(p => string.Equals(p.Name, idField, StringComparison.OrdinalIgnoreCase));
            return property != null ? (string)property.Value : null;
        }

        private static bool Matches(JToken document, string field, JToken example)
        {
            var examples = example as JObject;
            if (examples == null)
            {
                return Id(document, field) == (string)example;
            }
            return examples.Properties().All(p => Id(document, p.Name) == (string)p.Value);
        }

        private static JObject Public(JObject user)
        {
            var copy = (JObject)user.DeepClone();
            copy.Remove("pword");
            return copy;
        }

        private static string NewId()
        {
            return Guid.NewGuid().ToString();
        }

        private static string ETag(byte[] content)
        {
            using (var md5 = MD5.Create())
            {
                return "\"" + BitConverter.ToString(md5.ComputeHash(content)).Replace("-", string.Empty).ToLowerInvariant() + "\"";
            }
        }
    }
}
