// Stand-in for the account server (Const.s_account_url, endpoint "account_sys"): the "login" and "forget_passwd"
// commands of AccountLoginModel, answered from <data>/account_sys/accounts.json:
//   {"unknown_email": <ret_code>, "wrong_password": <ret_code>,
//    "accounts": {"<email>": {"password": "<md5 the client sends as key1>", "rid": "<rid>"}}}
// login (key0 email, key1 password md5): the table "account_user_node" {"rid": ...} for a known account with its
// password, else the error code. forget_passwd (key0): ret_code 0 for a known e-mail (no mail is sent), else the code.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace GameServer
{
    public static class Account
    {
        public static void Add(Server server)
        {
            server.Handlers["login"] = req => Answer(server, req);
            server.Handlers["forget_passwd"] = req => Answer(server, req);
        }

        static Reply Answer(Server server, Request req)
        {
            string file = Path.Combine(server.DataDir, "account_sys", "accounts.json");
            if (req.Endpoint != "account_sys" || !File.Exists(file)) return server.Load(req.Endpoint, req.Command);
            JsonElement data = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
            Reply reply = new Reply();
            string email, password;
            JsonElement account;
            req.Params.TryGetValue("key0", out email);
            if (email == null || !data.GetProperty("accounts").TryGetProperty(email, out account))
            {
                reply.RetCode = data.GetProperty("unknown_email").GetInt32();
                return reply;
            }
            if (req.Command == "forget_passwd") return reply;
            req.Params.TryGetValue("key1", out password);
            if (password != account.GetProperty("password").GetString())
            {
                reply.RetCode = data.GetProperty("wrong_password").GetInt32();
                return reply;
            }
            string node = JsonSerializer.Serialize(new Dictionary<string, string> { { "rid", account.GetProperty("rid").GetString() } });
            reply.Tables.Add(new KeyValuePair<string, byte[]>("account_user_node", Encoding.UTF8.GetBytes(node)));
            return reply;
        }
    }
}
