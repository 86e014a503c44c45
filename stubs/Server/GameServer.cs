// The game server stand-in: a TCP socket (JSON messages with an "action" field, SanNiuSignal framing)
// and HTTP (index.aspx with DES fields, appmanage/..., the upload pages, server time, update check,
// QR images) on 127.0.0.1. It keeps users, merchants, packets, claims, orders and trades in memory,
// seeded from data.json beside it. Plain, but it does the work; unknown requests get an error answer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

namespace Stubs.Server
{
    public class User
    {
        public string openid = "", nickname = "", serverId = "", phone = "", parent = "";
        public int props, distance = 3000;
        public double balance, withdrawn;
    }
    public class Merchant
    {
        public string id = "", unionId = "", name = "", code = "", phone = "", contact = "", address = "", city = "";
        public string positionX = "", positionY = "";
        public int auditState = 1;
    }
    public class Packet
    {
        public string sn = "", owner = "", ownerName = "", instruction = "", remark = "", pic = "", giveType = "0";
        public string city = "", positionX = "", positionY = "", claimedBy = "", createTime = "", useDate = "";
        public int ownerType = 1, isMoney = 1, state = 1;
        public double money;
        public bool pub;
    }
    public class Member { public string user = "", nickName = "", time = "", state = "1"; public int level = 1; public double getMoney; }
    public class MerchantCommission { public string user = "", merchantPhone = ""; public double extract; public List<Member> details = new List<Member>(); }
    public class Trade { public string user = "", payType = "", time = ""; public double amount; }
    public class Order { public string prepayid = "", user = "", action = ""; public double money; public int propCount; public bool paid; }
    public class Data
    {
        public string city = "";
        public List<User> users = new List<User>();
        public List<Merchant> merchants = new List<Merchant>();
        public List<Packet> packets = new List<Packet>();
        public List<Member> members = new List<Member>();
        public List<MerchantCommission> commissions = new List<MerchantCommission>();
        public List<Trade> trades = new List<Trade>();
    }

    public class GameServer
    {
        public static string DataFile { get { return Path.Combine(AppContext.BaseDirectory, "data.json"); } }
        public Data data;
        public readonly List<Order> orders = new List<Order>();
        public readonly List<string> claims = new List<string>();
        public readonly Dictionary<string, string> smsCodes = new Dictionary<string, string>();
        readonly Dictionary<string, DateTime> smsSent = new Dictionary<string, DateTime>();
        public readonly Dictionary<string, byte[]> images = new Dictionary<string, byte[]>();
        readonly List<Stream> clients = new List<Stream>();
        public readonly List<string> received = new List<string>();
        public string offeredVersion = "1.0";
        public bool auditing;
        public TimeSpan clockOffset;
        public int HttpPort { get; private set; }
        public int SocketPort { get; private set; }
        HttpListener http;
        TcpListener tcp;
        volatile bool stopped;
        int nextSn = 9000, nextId = 100;

        public DateTime Now { get { return DateTime.Now + clockOffset; } }

        public static GameServer Start(int httpPort, int socketPort, string dataFile)
        {
            var s = new GameServer { data = JsonMapper.ToObject<Data>(File.ReadAllText(dataFile)) };
            s.claims.AddRange(s.data.packets.Where(p => p.claimedBy != "").Select(p => p.sn));
            // A seed use date "+N" is N days after the server's clock at start.
            foreach (Packet p in s.data.packets.Where(p => p.useDate.StartsWith("+"))) p.useDate = s.UseDate(int.Parse(p.useDate.Substring(1)));
            s.tcp = new TcpListener(IPAddress.Loopback, socketPort);
            s.tcp.Start();
            s.SocketPort = ((IPEndPoint)s.tcp.LocalEndpoint).Port;
            if (httpPort == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                httpPort = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            s.HttpPort = httpPort;
            s.http = new HttpListener();
            s.http.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
            s.http.Start();
            new Thread(s.AcceptSockets) { IsBackground = true }.Start();
            new Thread(s.ServeHttp) { IsBackground = true }.Start();
            return s;
        }
        public void Stop()
        {
            stopped = true;
            try { tcp.Stop(); } catch (Exception) { }
            try { http.Close(); } catch (Exception) { }
            lock (clients) { foreach (Stream c in clients) try { c.Close(); } catch (Exception) { } clients.Clear(); }
        }

        // ---------------- socket ----------------
        void AcceptSockets()
        {
            while (!stopped)
            {
                TcpClient c;
                try { c = tcp.AcceptTcpClient(); } catch (Exception) { return; }
                Stream s = c.GetStream();
                lock (clients) clients.Add(s);
                new Thread(() =>
                {
                    try
                    {
                        for (string msg; (msg = SanNiuSignal.Framing.Read(s)) != null;)
                        {
                            lock (received) received.Add(msg);
                            string answer;
                            lock (this) answer = Socket(JsonMapper.ToObject(msg));
                            if (answer != null) SanNiuSignal.Framing.Write(s, answer);
                        }
                    }
                    catch (Exception) { }
                    lock (clients) clients.Remove(s);
                    c.Close();
                }) { IsBackground = true }.Start();
            }
        }
        void PushAll(string text)
        {
            lock (clients) foreach (Stream c in clients.ToArray()) try { SanNiuSignal.Framing.Write(c, text); } catch (Exception) { }
        }
        static string S(JsonData d, string key) { return d.ContainsKey(key) && d[key] != null ? d[key].ToString() : ""; }
        static string Money(double m) { return m.ToString("0.00", CultureInfo.InvariantCulture); }
        User FindUser(string openid) { return data.users.FirstOrDefault(u => u.openid == openid); }
        Merchant MerchantOf(Packet p) { return data.merchants.FirstOrDefault(m => p.ownerType == 1 && m.unionId == p.owner); }
        IEnumerable<Packet> Open() { return data.packets.Where(p => p.state == 1); }
        bool InCity(string ownerCity, string city) { return !string.IsNullOrEmpty(city) && (ownerCity.Contains(city) || city.Contains(ownerCity)); }

        string Socket(JsonData m)
        {
            string action = S(m, "action");
            var r = new JsonData();
            r["action"] = action;
            switch (action)
            {
                case "UserProps":
                    r["propCount"] = (FindUser(S(m, "ID")) ?? new User()).props;
                    break;
                case "RecordUserProp":
                    {
                        User u = FindUser(S(m, "UserId"));
                        if (u != null && int.TryParse(S(m, "PropCount"), out int n)) u.props = Math.Max(0, u.props + n);
                        return null;
                    }
                case "CurrentCityMerchantRedPacket":
                    {
                        string city = S(m, "city");
                        r["merchantredpacketitem"] = Arr(data.merchants.Where(x => x.auditState == 1 && InCity(x.city, city)).Select(x => Obj(
                            "Name", x.name, "unionId", x.unionId, "merchantCode", x.code, "merchantAddress", x.address,
                            "positionX", x.positionX, "positionY", x.positionY, "redCount", Open().Count(p => p.ownerType == 1 && p.owner == x.unionId && !p.pub))));
                        r["userredpacketitem"] = Arr(Open().Where(p => p.ownerType == 2 && InCity(p.city, city)).GroupBy(p => p.owner + "," + p.positionX + "," + p.positionY)
                            .Select(g => Obj("userId", g.First().owner, "Name", g.First().ownerName, "positionX", g.First().positionX, "positionY", g.First().positionY, "redCount", g.Count())));
                        break;
                    }
                case "GetCurrentMerchantReds":
                    {
                        string owner = S(m, "ID"), type = S(m, "RedType");
                        r["redItem"] = Arr(Open().Where(p => p.owner == owner && p.ownerType.ToString() == type && !p.pub).Select(p => Obj(
                            "redSn", p.sn, "isMoney", p.isMoney, "redMoney", Money(p.money), "instruction", p.instruction, "propCount", 1,
                            "Remark", p.remark, "redPic", p.pic, "Name", p.ownerName, "giveType", p.giveType)));
                        break;
                    }
                case "IncCurrentCityMerchantRedPacket":
                    {
                        string city = S(m, "city");
                        r["merchantredpacketitem"] = Arr(data.merchants.Where(x => InCity(x.city, city)).Select(x => Obj(
                            "merchantName", x.name, "merchantCode", x.code, "merchantPhone", x.phone, "positionX", x.positionX, "positionY", x.positionY,
                            "redCount", Open().Count(p => p.pub && p.owner == x.unionId), "merchantAddress", x.address)));
                        break;
                    }
                case "IncGetCurrentMerchantReds":
                    {
                        Merchant x = data.merchants.FirstOrDefault(y => y.phone == S(m, "ID"));
                        r["redItem"] = Arr(Open().Where(p => p.pub && x != null && p.owner == x.unionId).Select(p => Obj(
                            "redSn", p.sn, "isMoney", p.isMoney, "redMoney", Money(p.money), "instruction", p.instruction,
                            "positionX", p.positionX, "positionY", p.positionY, "propCount", 1)));
                        break;
                    }
                case "ReduceRedPacket":
                case "IncReduceRedPacket":
                    {
                        Packet p = data.packets.FirstOrDefault(x => x.sn == S(m, "RedPacketID"));
                        User u = FindUser(S(m, "UserId"));
                        bool ok = p != null && u != null && p.state == 1 && p.pub == (action == "IncReduceRedPacket");
                        if (ok)
                        {
                            p.state = 2; p.claimedBy = u.openid;
                            claims.Insert(0, p.sn);
                            var notice = new JsonData();
                            notice["action"] = "RedNotice";
                            notice["redSN:"] = p.sn;
                            ThreadPool.QueueUserWorkItem(_ => PushAll(notice.ToJson()));
                        }
                        r["result"] = ok ? "success" : "fail";
                        break;
                    }
                case "AllUserGetRedPacket":
                    r["allusergetredpacket"] = Arr(claims.Take(10).Select(sn => data.packets.First(p => p.sn == sn)).Where(p => p.isMoney == 1).Select(p => Obj(
                        "userId", p.claimedBy, "redMoney", Money(p.money), "NickName", (FindUser(p.claimedBy) ?? new User()).nickname)));
                    break;
                case "GetUserReds":
                    r["redItem"] = Arr(data.packets.Where(p => p.claimedBy == S(m, "UserId") && p.state >= 2).Select(p =>
                    {
                        Merchant x = MerchantOf(p) ?? new Merchant { name = p.ownerName };
                        return Obj("redSn", p.sn, "isMoney", p.isMoney, "redMoney", Money(p.money), "instruction", p.instruction,
                            "merchantPhone", x.phone, "receiveState", p.state == 3 ? 2 : 1, "merchantName", x.name, "merchantAddress", x.address,
                            "merchantCode", x.code, "redType", p.ownerType == 2 ? "3" : p.isMoney == 1 ? "1" : "2", "remark", p.remark, "picUrl", p.pic, "useDate", p.useDate);
                    }));
                    break;
                case "ChangeRed":
                    {
                        Packet p = data.packets.FirstOrDefault(x => x.sn == S(m, "RedPacketID"));
                        bool ok = p != null && p.state == 2 && p.claimedBy == S(m, "UserId");
                        if (ok)
                        {
                            p.state = 3;
                            User u = FindUser(p.claimedBy);
                            if (p.isMoney == 1 && u != null) u.balance += p.money;
                        }
                        r["result"] = ok ? "success" : "fail";
                        break;
                    }
                case "GetUserAccount":
                    {
                        User u = FindUser(S(m, "UserId"));
                        r["result"] = u == null ? "fail" : "success";
                        if (u != null) { r["UserAccount"] = Money(u.balance); r["UserCash"] = Money(u.withdrawn); }
                        break;
                    }
                case "GetUserCommission":
                    {
                        string user = S(m, "UserId");
                        var mine = data.members.Where(x => x.user == user).ToList();
                        double total = mine.Sum(x => x.getMoney), extract = data.commissions.Where(x => x.user == user).Sum(x => x.extract);
                        r["TotalCommison"] = Money(total); r["TotalExtract"] = Money(extract); r["CanExtract"] = Money(total - extract);
                        r["LevelACount"] = mine.Count(x => x.level == 1).ToString();
                        r["LevelBCount"] = mine.Count(x => x.level == 2).ToString();
                        r["LevelCCount"] = mine.Count(x => x.level == 3).ToString();
                        r["commissionItem"] = Arr(new[] { 1, 2, 3 }.Select(l => Obj("TotalMoeny", Money(mine.Where(x => x.level == l).Sum(x => x.getMoney)), "SubLevel", l.ToString())));
                        break;
                    }
                case "GetUserSubLevel":
                    r["subLevelItem"] = Arr(data.members.Where(x => x.user == S(m, "UserId") && (S(m, "SubLevel") == "0" || x.level.ToString() == S(m, "SubLevel"))).Select(MemberRow));
                    break;
                case "GetUserCommissionByMerchant":
                    r["CommissionItem"] = Arr(data.commissions.Where(x => x.user == S(m, "UserId")).Select(x =>
                    {
                        Merchant y = data.merchants.FirstOrDefault(z => z.phone == x.merchantPhone) ?? new Merchant();
                        return Obj("TotalMoeny", Money(x.details.Sum(d => d.getMoney)), "MerchantPhone", x.merchantPhone, "MerchantName", y.name, "MerchantAddress", y.address, "Extract", Money(x.extract));
                    }));
                    break;
                case "GetDetailCommissionByMerchant":
                    r["DetailItem"] = Arr(data.commissions.Where(x => x.user == S(m, "UserId") && x.merchantPhone == S(m, "MerchantPhone")).SelectMany(x => x.details).Select(MemberRow));
                    break;
                default:
                    r["result"] = "error";
                    r["msg"] = "unknown action";
                    break;
            }
            return r.ToJson();
        }
        static JsonData MemberRow(Member x) { return Obj("GetMoney", Money(x.getMoney), "NickName", x.nickName, "InvalidTime", x.time, "State", x.state); }
        static JsonData Obj(params object[] kv)
        {
            var d = new JsonData();
            d.SetJsonType(JsonType.Object);
            for (int i = 0; i < kv.Length; i += 2)
            {
                object v = kv[i + 1];
                d[(string)kv[i]] = v is int n ? new JsonData(n) : v is bool b ? new JsonData(b) : new JsonData(v?.ToString() ?? "");
            }
            return d;
        }
        static JsonData Arr(IEnumerable<JsonData> items)
        {
            var d = new JsonData();
            d.SetJsonType(JsonType.Array);
            foreach (JsonData i in items) d.Add(i);
            return d;
        }

        // ---------------- HTTP ----------------
        void ServeHttp()
        {
            while (!stopped)
            {
                HttpListenerContext ctx;
                try { ctx = http.GetContext(); } catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => { try { Handle(ctx); } catch (Exception) { } });
            }
        }
        static Dictionary<string, string> ParseQuery(string q)
        {
            var d = new Dictionary<string, string>();
            foreach (string part in (q ?? "").TrimStart('?').Split('&'))
            {
                if (part.Length == 0) continue;
                int i = part.IndexOf('=');
                string k = i < 0 ? part : part.Substring(0, i), v = i < 0 ? "" : part.Substring(i + 1);
                d[Uri.UnescapeDataString(k)] = Uri.UnescapeDataString(v);
            }
            return d;
        }
        void Handle(HttpListenerContext ctx)
        {
            byte[] body;
            using (var ms = new MemoryStream()) { ctx.Request.InputStream.CopyTo(ms); body = ms.ToArray(); }
            string raw = ctx.Request.RawUrl;
            int qi = raw.IndexOf('?');
            string path = Uri.UnescapeDataString(qi < 0 ? raw : raw.Substring(0, qi)).TrimStart('/');
            var q = ParseQuery(qi < 0 ? "" : raw.Substring(qi));
            if ((ctx.Request.ContentType ?? "").StartsWith("application/x-www-form-urlencoded"))
                foreach (var kv in ParseQuery(Encoding.UTF8.GetString(body))) q[kv.Key] = kv.Value;
            int slash = path.IndexOf('/');
            string host = slash < 0 ? path : path.Substring(0, slash), page = slash < 0 ? "" : path.Substring(slash + 1);
            byte[] answer; string type = "application/json; charset=utf-8"; int status = 200;
            try
            {
                lock (this)
                {
                    if (images.TryGetValue(path, out byte[] img) || page.EndsWith(".jpg") || page.EndsWith(".png") || host == "avatar.example" || host == "images.example")
                    { answer = img ?? Blank(); type = "image/png"; }
                    else if (page.ToLowerInvariant() == "ajax/getqrcode.ashx") { answer = QrPng(q["payurl"]); type = "image/png"; }
                    else if (page.ToLowerInvariant() == "api/qrcode/code")
                    {
                        string key = "images.example/qr/" + (++nextId) + ".png";
                        images[key] = QrPng(q["text"]);
                        answer = Encoding.UTF8.GetBytes("<html><body><img src=\"//" + key + "\" alt=\"qrcode\"></body></html>");
                        type = "text/html";
                    }
                    else { string text = Page(page.ToLowerInvariant(), q, body); answer = text == null ? null : Encoding.UTF8.GetBytes(text); }
                }
            }
            catch (Exception e) { status = 400; answer = Encoding.UTF8.GetBytes(Err(e.Message)); }
            if (answer == null) { status = 404; answer = Encoding.UTF8.GetBytes(Err("unknown request " + path)); }
            ctx.Response.StatusCode = status;
            ctx.Response.KeepAlive = false;
            ctx.Response.ContentType = type;
            ctx.Response.OutputStream.Write(answer, 0, answer.Length);
            ctx.Response.Close();
        }
        static string Err(string msg) { var d = new JsonData(); d["id"] = "-1"; d["success"] = false; d["msg"] = msg; return d.ToJson(); }
        static string Json(params object[] kv) { return Obj(kv).ToJson(); }

        static string D(Dictionary<string, string> q, string key) { return q.TryGetValue(key, out string v) && v != "" ? Hash.DecryptDES(v) : ""; }
        static bool Signed(Dictionary<string, string> q, string plain) { return q.TryGetValue("sign", out string s) && s != "" && Hash.DecryptDES(s) == Hash.GetMd5Hash(plain); }
        static string Q(Dictionary<string, string> q, string key) { return q.TryGetValue(key, out string v) ? v : ""; }

        string Page(string page, Dictionary<string, string> q, byte[] body)
        {
            switch (page)
            {
                case "cgi-bin/cgi_svrtime": return Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                case "apiv2/app/check":
                    {
                        if (string.IsNullOrEmpty(offeredVersion)) return Json("code", 1, "message", "no build offered");
                        var d = new JsonData();
                        d["code"] = 0;
                        d["data"] = Obj("buildVersion", offeredVersion, "downloadURL", "http://download.example/redcity-" + offeredVersion + ".apk");
                        return d.ToJson();
                    }
                case "index.aspx": return Index(D(q, "action"), q);
                case "pay/notify":
                    {
                        Order o = orders.FirstOrDefault(x => x.prepayid == Q(q, "prepayid"));
                        if (o == null || o.paid) return Json("id", "-1", "msg", "no such order");
                        o.paid = true;
                        User u = FindUser(o.user);
                        if (o.action == "AppPay" && u != null) { u.props += o.propCount; AddTrade(u.openid, "3", o.money); }
                        return Json("id", "100", "msg", "paid");
                    }
                case "appmanage/getuserinfo":
                    {
                        User u = FindUser(Q(q, "userId"));
                        if (u == null) return Json("success", false, "msg", "no such user");
                        var d = new JsonData(); d["success"] = true; d["Data"] = Obj("Distance", u.distance); return d.ToJson();
                    }
                case "appmanage/getmerchant":
                    {
                        Merchant x = data.merchants.FirstOrDefault(y => y.unionId == Q(q, "unionId"));
                        if (x == null) return Json("success", false, "msg", "no merchant");
                        var d = new JsonData(); d["success"] = true;
                        d["Data"] = Obj("AduitState", x.auditState, "Id", x.id, "Name", x.name, "Phone", x.phone, "Address", x.address, "ContactsPhone", x.contact,
                            "UnionId", x.unionId, "City", x.city, "PositionX", x.positionX, "PositionY", x.positionY);
                        return d.ToJson();
                    }
                case "uploadfile.aspx":
                    {
                        if (data.merchants.Any(y => y.unionId == Q(q, "unionId"))) return Json("success", false, "msg", "already applied");
                        string id = (++nextId).ToString();
                        data.merchants.Add(new Merchant
                        {
                            id = id, unionId = Q(q, "unionId"), name = Q(q, "name"), address = Q(q, "address"), contact = Q(q, "contact"), phone = Q(q, "phone"),
                            city = Q(q, "city"), positionX = Q(q, "positionX"), positionY = Q(q, "positionY"), code = "M" + id, auditState = 0
                        });
                        images["images.example/merchant/" + id + ".jpg"] = Convert.FromBase64String(Encoding.UTF8.GetString(body));
                        return Json("success", true, "msg", "ok");
                    }
                case "generatereds.aspx":
                    return Publish(Q(q, "uniondId"), 1, 1, Q(q, "redCount"), Q(q, "money"), Q(q, "giveType"), Q(q, "remark"), Q(q, "postionX"), Q(q, "positionY"), Q(q, "city"), Q(q, "name"), "现金红包", body, "RedPay");
                case "userred.aspx":
                    return Publish(Q(q, "uniondId"), 2, 1, Q(q, "redCount"), Q(q, "money"), Q(q, "giveType"), Q(q, "remark"), Q(q, "positionX"), Q(q, "positionY"), Q(q, "city"), Q(q, "name"), "现金红包", body, "RedPay");
                case "generateyoureds.aspx":
                    return Publish(Q(q, "uniondId"), 1, 0, Q(q, "redCount"), "0", Q(q, "giveType"), Q(q, "remark"), Q(q, "positionX"), Q(q, "positionY"), Q(q, "city"), Q(q, "name"), Q(q, "youName"), body, null);
                case "appmanage/getreds":
                    {
                        string owner = Q(q, "uniondId"), sn = Q(q, "redId");
                        int index = Math.Max(1, int.Parse(Q(q, "pageIndex"))), size = int.Parse(Q(q, "pageSize"));
                        var rows = data.packets.Where(p => p.owner == owner && (sn == "" || p.sn == sn)).Skip((index - 1) * size).Take(size).ToList();
                        if (rows.Count == 0) return Json("success", false, "msg", sn == "" ? "没有更多数据" : "没有找到红包");
                        var d = new JsonData(); d["success"] = true;
                        d["Data"] = Arr(rows.Select(p => Obj("SN", p.sn, "Instruction", p.instruction, "IsMoneyString", p.isMoney == 1 ? "是" : "否",
                            "RedTypeSting", new[] { "", "未领取", "已领取", "已使用", "已删除" }[p.state], "CreateTime", "/Date(" + p.createTime + ")/")));
                        return d.ToJson();
                    }
                case "appmanage/getusertradedetail":
                    {
                        var rows = data.trades.Where(t => t.user == Q(q, "userId")).ToList();
                        if (rows.Count == 0) return Json("success", false, "msg", "no trades");
                        var d = new JsonData(); d["success"] = true;
                        d["Data"] = Arr(rows.Select(t => Obj("PayType", t.payType, "Amount", Money(t.amount), "CreateTime", "/Date(" + t.time + ")/")));
                        return d.ToJson();
                    }
            }
            return null;
        }

        string Index(string action, Dictionary<string, string> q)
        {
            switch (action)
            {
                case "login":
                    {
                        string openid = D(q, "userid");
                        if (!Signed(q, "action=login&userid=" + openid)) return Json("id", "101", "msg", "签名错误");
                        User u = FindUser(openid);
                        if (u == null) data.users.Add(u = new User { openid = openid, nickname = D(q, "nickname"), serverId = (++nextId + 100000).ToString() });
                        return Json("id", "100", "msg", "登录成功", "serverId", u.serverId);
                    }
                case "sendcode":
                    {
                        string phone = D(q, "phone");
                        if (!Signed(q, "action=sendcode&phone=" + phone)) return Json("id", "101", "msg", "签名错误", "code", null);
                        // As the SMS service does, one code a phone a minute; a limited request gets no code.
                        if (smsSent.TryGetValue(phone, out DateTime sent) && Now - sent < TimeSpan.FromMinutes(1)) return Json("id", "100", "msg", "触发业务流控");
                        smsSent[phone] = Now;
                        string code = new System.Random().Next(100000, 1000000).ToString();
                        smsCodes[phone] = code;
                        return Json("id", "100", "msg", "OK", "code", code);
                    }
                case "IsAuditing":
                    return Json("id", "100", "msg", "", "isauditing", auditing ? "true" : "false");
                case "UserCash":
                    {
                        string user = D(q, "userid"), cash = D(q, "Cashmoney");
                        if (!Signed(q, "action=UserCash&userid=" + user + "&cashmoney=" + cash)) return Json("id", "101", "msg", "签名错误");
                        User u = FindUser(user);
                        if (u == null || !double.TryParse(cash, NumberStyles.Float, CultureInfo.InvariantCulture, out double money) || money <= 0 || money > u.balance)
                            return Json("id", "102", "msg", "余额不足");
                        u.balance -= money; u.withdrawn += money;
                        AddTrade(u.openid, "1", money);
                        return Json("id", "100", "msg", "提现成功");
                    }
                case "AppPay":
                case "RedPay":
                    {
                        string appid = D(q, "appid"), money = D(q, "money"), user = D(q, "userid"), props = D(q, "propcount");
                        string plain = "action=" + action + "&appid=" + appid + "&money=" + money + "&userid=" + user + (action == "AppPay" ? "&propcount=" + props : "");
                        if (!Signed(q, plain)) return Json("id", "101", "msg", "签名错误");
                        // The prepay id is made up locally, where a real one comes back from
                        // WeChat Pay's unified order call.
                        var o = new Order { prepayid = "wx" + Guid.NewGuid().ToString("N").Substring(0, 20), user = user, action = action, money = double.Parse(money, CultureInfo.InvariantCulture), propCount = action == "AppPay" ? int.Parse(props) : 0 };
                        orders.Add(o);
                        // The sign is only an MD5 of the prepay id and the partner id is a fixed
                        // value, where WeChat Pay signs all of the payment fields together with
                        // the merchant's key.
                        return Json("id", "100", "msg", "ok", "prepayid", o.prepayid, "appid", appid, "noncestr", Guid.NewGuid().ToString("N"), "package", "Sign=WXPay",
                            "partnerid", "1000000001", "timestamp", ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString(), "sign", Hash.GetMd5Hash(o.prepayid));
                    }
            }
            return Json("id", "-1", "msg", "unknown action");
        }

        /// <summary>Cash packets need a paid order of the same amount by the same user; the order is used up.</summary>
        string Publish(string owner, int ownerType, int isMoney, string count, string money, string giveType, string remark, string x, string y, string city, string name, string instruction, byte[] pic, string payAction)
        {
            if (!int.TryParse(count, out int n) || n <= 0) return Json("success", false, "msg", "count");
            double total = double.Parse(money, CultureInfo.InvariantCulture);
            if (payAction != null)
            {
                Order o = orders.FirstOrDefault(z => z.paid && z.user == owner && z.action == payAction && Math.Abs(z.money - total) < 0.001);
                if (o == null) return Json("success", false, "msg", "未支付");
                orders.Remove(o);
                AddTrade(owner, "2", total);
            }
            string picKey = "images.example/red/" + (++nextId) + ".jpg";
            images[picKey] = Convert.FromBase64String(Encoding.UTF8.GetString(pic));
            long created = Millis();
            double each = Math.Floor(total / n * 100) / 100, left = total;
            for (int i = 0; i < n; i++)
            {
                double m = isMoney == 1 ? (i == n - 1 ? Math.Round(left, 2) : each) : 0;
                left -= m;
                data.packets.Add(new Packet
                {
                    sn = (++nextSn).ToString(), owner = owner, ownerType = ownerType, ownerName = name, isMoney = isMoney, money = m,
                    instruction = isMoney == 1 ? Money(m) + "元现金红包" : instruction, remark = remark, pic = picKey, giveType = giveType == "" ? "0" : giveType,
                    city = city, positionX = x, positionY = y, createTime = created.ToString(), useDate = UseDate(30)
                });
            }
            return Json("success", true, "msg", "ok");
        }
        string UseDate(int days) { return Now.AddDays(days).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
        long Millis() { return (long)(Now.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalMilliseconds; }
        /// <summary>Trade types: 1 cash-out, 2 packets sent, 3 arrows bought; time in ms since 1970.</summary>
        void AddTrade(string user, string type, double amount)
        {
            data.trades.Add(new Trade { user = user, payType = type, amount = amount, time = Millis().ToString() });
        }

        static byte[] Png(byte[] rgba, int w, int h)
        {
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(rgba, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }
        static byte[] Blank() { return Png(Enumerable.Repeat((byte)200, 4 * 4 * 4).ToArray(), 4, 4); }
        static byte[] QrPng(string text)
        {
            var writer = new ZXing.BarcodeWriterPixelData { Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.Common.EncodingOptions { Width = 200, Height = 200, Margin = 1 } };
            var pd = writer.Write(text);
            byte[] rgba = new byte[pd.Pixels.Length];
            for (int i = 0; i < rgba.Length; i += 4) { rgba[i] = pd.Pixels[i + 2]; rgba[i + 1] = pd.Pixels[i + 1]; rgba[i + 2] = pd.Pixels[i]; rgba[i + 3] = pd.Pixels[i + 3]; }
            return Png(rgba, pd.Width, pd.Height);
        }
    }
}
