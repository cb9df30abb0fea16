// Stand-in for the game's server, one request as the client sends it (HTTPOperation, NetUtils.AddDefaultFields): its path under
// the CGI root, its Syhm-* headers, and its form, decrypted with the key it came under (null when it came plain).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class Request
    {
        public string Path;
        public string Key;
        // The server's players, for the login that finds or makes one
        public Accounts Players;
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>();
        public readonly Dictionary<string, string> Form = new Dictionary<string, string>();

        // The sender's uid: the Syhm-Uid header of an encrypted request, the form's _uid of a plain one; 0 before login
        public int Uid
        {
            get
            {
                string uid;
                if (!Headers.TryGetValue("Syhm-Uid", out uid)) Form.TryGetValue("_uid", out uid);
                int value;
                return int.TryParse(uid, out value) ? value : 0;
            }
        }

        public string this[string field]
        {
            get
            {
                string value;
                return Form.TryGetValue(field, out value) ? value : string.Empty;
            }
        }

        public int Int(string field, int defaultValue = 0)
        {
            int value;
            return int.TryParse(this[field], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        // The form as WWWForm sends it without files: url-encoded pairs joined by '&'
        internal void ReadForm(string text)
        {
            foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string name = equals < 0 ? pair : pair.Substring(0, equals);
                Form[WebUtility.UrlDecode(name)] = equals < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(equals + 1));
            }
        }
    }

    // The payloads the client reads under "_d": "ret" 0 for OK, another code for a refusal
    public static class Reply
    {
        public static JsonObject Ok()
        {
            return new JsonObject { ["ret"] = 0 };
        }

        public static JsonObject Refused(int ret)
        {
            return new JsonObject { ["ret"] = ret };
        }
    }
}
