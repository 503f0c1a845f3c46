// Stand-in for the game's iap server: "gem_recharge" (a purchase just bought) and "operate_gem_recharge" (a stored
// purchase sent again), with the parameters IapPurchase.FillNetParam sends. The reply carries only the error code
// IapPurchase reads: 0 credited; a data folder file iap/<command>.json with a ret_code marks a failure (10000: busy,
// the client keeps the record for a retry); a request without token or item, or whose gem count is not a number,
// gets INVALID; a token credited before gets CREDITED (the client drops its record).
using System.Collections.Generic;

namespace GameServer
{
    public static class Iap
    {
        public const int INVALID = 10001, CREDITED = 10002;

        public static void Add(Server server)
        {
            Dictionary<string, int> credited = new Dictionary<string, int>();
            System.Func<Request, Reply> recharge = req =>
            {
                Reply reply = server.Load(req.Endpoint, req.Command);
                if (reply.RetCode != 0) return reply;
                string token, item, gems;
                int gem_num;
                req.Params.TryGetValue("purchase_token", out token);
                req.Params.TryGetValue("item_id", out item);
                req.Params.TryGetValue("key0", out gems);
                lock (credited)
                {
                    if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(item) || !int.TryParse(gems, out gem_num)) reply.RetCode = INVALID;
                    else if (credited.ContainsKey(token)) reply.RetCode = CREDITED;
                    else credited[token] = gem_num;
                }
                return reply;
            };
            lock (server.Handlers)
            {
                server.Handlers["gem_recharge"] = recharge;
                server.Handlers["operate_gem_recharge"] = recharge;
            }
        }
    }
}
