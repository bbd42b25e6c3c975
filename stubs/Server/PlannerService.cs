// Stand-in for the Occult Planner SOAP web service (Service.asmx), as the program's V2 proxy calls
// it: accounts, announced stations and the feed catalogue. Everything is kept in planner.xml
// under the server's data folder. Credentials come the way the client sends them: the account
// password encrypted with a random password, and the random password encrypted with the shared
// key the handler is given (the client's own Service.OCCULT_PLANNER_PASS).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Xml;

namespace StandIn
{
    public class PlannerService : IServiceHandler
    {
        private const string NS = "http://www.occultation-service.example/OccultWatcher";
        private const string SOAP_NS = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string BAD_CREDENTIALS = "The listed email address and password do not match any records in the database.";
        private const int MAX_SITES_PER_EVENT = 20;

        // Account settings by the id UpdateAccountSettings gets.
        private static readonly string[] SETTINGS = { "Notify", "PublicEmail", "Country", "City", "Affiliation", "ObserverName", "Extra", "RemindEmail" };

        private readonly string m_SharedKey;
        private readonly object m_SyncRoot = new object();

        public PlannerService(string sharedKey)
        {
            m_SharedKey = sharedKey;
        }

        public bool Handles(HttpListenerRequest request)
        {
            return request.HttpMethod == "POST" && request.Url.AbsolutePath.EndsWith("/Service.asmx", StringComparison.OrdinalIgnoreCase);
        }

        public void Handle(HttpListenerContext context, StandInServer server)
        {
            XmlDocument request = new XmlDocument();
            request.XmlResolver = null;
            request.Load(context.Request.InputStream);
            XmlElement call = (XmlElement)request.DocumentElement.SelectSingleNode("*[local-name()='Body']/*");

            Args args = new Args();
            foreach (XmlNode node in call.ChildNodes)
                if (node is XmlElement)
                    args[node.LocalName] = ((XmlElement)node).GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance") == "true" ? null : node.InnerText;

            string result;
            try
            {
                lock (m_SyncRoot)
                {
                    string file = Path.Combine(server.DataFolder, "planner.xml");
                    XmlDocument store = Load(file);
                    result = Call(call.LocalName, args, store, server.DataFolder);
                    store.Save(file);
                }
            }
            catch (PlannerFault fault)
            {
                Reply(context, 500, "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + Escape(fault.Message) +
                    "</faultstring><detail>" + Escape(fault.Message) + "</detail></soap:Fault>");
                return;
            }

            string response = "<" + call.LocalName + "Response xmlns=\"" + NS + "\">" +
                (result == null ? "" : "<" + call.LocalName + "Result>" + Escape(result) + "</" + call.LocalName + "Result>") +
                "</" + call.LocalName + "Response>";
            Reply(context, 200, response);
        }

        /// <summary>The call's arguments by name; one the client left out (a null) reads as null.</summary>
        private class Args : Dictionary<string, string>
        {
            public new string this[string name]
            {
                get { string value; return TryGetValue(name, out value) ? value : null; }
                set { base[name] = value; }
            }
        }

        private class PlannerFault : Exception
        {
            public PlannerFault(string message) : base(message) { }
        }

        private string Call(string method, Args a, XmlDocument store, string dataFolder)
        {
            switch (method)
            {
                case "GetVersion":
                    return "2";

                case "CreateOrUpdateAccount":
                    return CreateOrUpdateAccount(store, a["displayName"], a["emailAddress"], a["oldPassword"], a["password"], a["key"]);

                case "GetAccountInfo":
                    {
                        XmlElement account = Authenticate(store, a["emailAddress"], a["password"], a["key"]);
                        StringBuilder info = new StringBuilder();
                        foreach (XmlAttribute attribute in account.Attributes)
                            if (attribute.Name != "Password" && attribute.Name != "Email")
                                info.AppendFormat("{0}{1}={2}", info.Length > 0 ? "&" : "", HttpUtility.UrlEncode(attribute.Name), HttpUtility.UrlEncode(attribute.Value));
                        return info.ToString();
                    }

                case "UpdateAccountSettings":
                    {
                        XmlElement account = Authenticate(store, a["emailAddress"], a["password"], a["key"]);
                        int settingId = int.Parse(a["settingId"], CultureInfo.InvariantCulture);
                        if (settingId < 0 || settingId >= SETTINGS.Length)
                            throw new PlannerFault("Unknown setting " + settingId + ".");
                        account.SetAttribute(SETTINGS[settingId], a["value"] ?? string.Empty);
                        return null;
                    }

                case "AnnounceSiteEx":
                case "AnnounceSiteEx2":
                    return SaveSite(store, a, 0).ToString(CultureInfo.InvariantCulture);

                case "UpdateSite":
                    return SaveSite(store, a, int.Parse(a["stationId"], CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);

                case "CancelSubmittedSite":
                    {
                        XmlElement account = Authenticate(store, a["emailAddress"], a["password"], a["key"]);
                        XmlElement site = (XmlElement)store.SelectSingleNode(string.Format("/Planner/Sites/Site[@PositionId='{0}']", int.Parse(a["siteId"], CultureInfo.InvariantCulture)));
                        if (site == null || site.GetAttribute("EventKey") != a["eventKey"] || site.GetAttribute("AccountId") != account.GetAttribute("Id"))
                            return "false";
                        site.ParentNode.RemoveChild(site);
                        return "true";
                    }

                case "GetSubmittedSites":
                    return GetSubmittedSites(store, a);

                case "GetSubmittedSitesCount":
                    return SitesOfEvent(store, a["eventKey"]).Count.ToString(CultureInfo.InvariantCulture);

                case "GetAllEventsInfo":
                    {
                        XmlElement account = Authenticate(store, a["emailAddress"], a["password"], a["key"]);
                        // Per event with stations: "newEventKey;allStations;myStations;".
                        Dictionary<string, int[]> counts = new Dictionary<string, int[]>();
                        foreach (XmlElement site in store.SelectNodes("/Planner/Sites/Site"))
                        {
                            string key = NewEventKey(site.GetAttribute("EventKey"));
                            if (!counts.ContainsKey(key))
                                counts[key] = new int[2];
                            counts[key][0]++;
                            if (site.GetAttribute("AccountId") == account.GetAttribute("Id"))
                                counts[key][1]++;
                        }
                        StringBuilder info = new StringBuilder();
                        foreach (KeyValuePair<string, int[]> pair in counts)
                            info.AppendFormat("{0};{1};{2};", pair.Key, pair.Value[0], pair.Value[1]);
                        return info.ToString();
                    }

                case "GetAvailableFeeds":
                    {
                        string path = Path.Combine(dataFolder, "Feeds.xml");
                        return File.Exists(path) ? File.ReadAllText(path) : "<Feeds />";
                    }

                case "GetFeedConfig":
                    {
                        string path = Path.Combine(dataFolder, "Feed" + int.Parse(a["feedId"], CultureInfo.InvariantCulture) + ".config");
                        return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
                    }
            }
            throw new PlannerFault("Server did not recognize the value of HTTP Header SOAPAction: " + NS + "/" + method + ".");
        }

        private string CreateOrUpdateAccount(XmlDocument store, string displayName, string email, string oldPassword, string password, string key)
        {
            string random = Decrypt(key, m_SharedKey);
            string oldClear = Decrypt(oldPassword, random);
            string newClear = Decrypt(password, random);
            if (string.IsNullOrEmpty(email) || random == null)
                throw new PlannerFault("The parameters are invalid.");

            XmlElement account = FindAccount(store, email);
            if (account == null)
            {
                if (string.IsNullOrEmpty(newClear))
                    throw new PlannerFault("The parameters are invalid.");
                XmlElement accounts = (XmlElement)store.SelectSingleNode("/Planner/Accounts");
                account = store.CreateElement("Account");
                account.SetAttribute("Id", NextId(accounts, "LastId").ToString(CultureInfo.InvariantCulture));
                account.SetAttribute("Email", email);
                account.SetAttribute("Password", Hash(newClear));
                account.SetAttribute("DisplayName", displayName ?? string.Empty);
                foreach (string setting in new string[] { "Admin", "Coordinator", "PowerUser" })
                    account.SetAttribute(setting, "0");
                accounts.AppendChild(account);
                return account.GetAttribute("Id");
            }

            // An existing account is updated when the old (or the given) password is its own; an
            // empty reply tells the client it was not created.
            if (Hash(oldClear ?? string.Empty) != account.GetAttribute("Password") && Hash(newClear ?? string.Empty) != account.GetAttribute("Password"))
                throw new PlannerFault(BAD_CREDENTIALS);
            if (!string.IsNullOrEmpty(newClear))
                account.SetAttribute("Password", Hash(newClear));
            account.SetAttribute("DisplayName", displayName ?? string.Empty);
            return string.Empty;
        }

        /// <summary>
        /// Adds a station (siteId 0) or updates an own one. Returns its id, or the error codes of
        /// the service: 0 invalid parameters, -1 credentials, -3 too many stations.
        /// </summary>
        private int SaveSite(XmlDocument store, Args a, int siteId)
        {
            XmlElement account;
            try
            {
                account = Authenticate(store, a["emailAddress"], a["password"], a["key"]);
            }
            catch (PlannerFault)
            {
                if ("true".Equals(a["errorsAsIntCodes"]))
                    return -1;
                throw;
            }
            string eventKey = a["eventKey"];
            if (string.IsNullOrEmpty(eventKey) || eventKey.Split('-').Length != 3 || string.IsNullOrEmpty(a["siteName"]))
                return 0;

            XmlElement site;
            if (siteId == 0)
            {
                int own = 0;
                foreach (XmlElement other in SitesOfEvent(store, eventKey))
                    if (other.GetAttribute("AccountId") == account.GetAttribute("Id"))
                        own++;
                if (own >= MAX_SITES_PER_EVENT)
                    return -3;
                XmlElement sites = (XmlElement)store.SelectSingleNode("/Planner/Sites");
                site = store.CreateElement("Site");
                site.SetAttribute("PositionId", NextId(sites, "LastId").ToString(CultureInfo.InvariantCulture));
                site.SetAttribute("EventKey", eventKey);
                site.SetAttribute("AccountId", account.GetAttribute("Id"));
                sites.AppendChild(site);
            }
            else
            {
                site = (XmlElement)store.SelectSingleNode(string.Format("/Planner/Sites/Site[@PositionId='{0}']", siteId));
                if (site == null || site.GetAttribute("EventKey") != eventKey || site.GetAttribute("AccountId") != account.GetAttribute("Id"))
                    return 0;
            }
            site.SetAttribute("SiteName", a["siteName"]);
            site.SetAttribute("ObservingMethod", a["obsMethod"] ?? string.Empty);
            site.SetAttribute("TimingMethod", a["timingMethod"] ?? string.Empty);
            site.SetAttribute("Longitude", a["lng"]);
            site.SetAttribute("Latitude", a["lat"]);
            site.SetAttribute("DistanceFP", a["distance"]);
            return int.Parse(site.GetAttribute("PositionId"), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The stations of an event. Exact coordinates go only to their owner; others get them
        /// rounded to 0.01 degree, or to 0.1 degree when the owner asked for extra privacy. The
        /// e-mail address is shown only when its owner made it public.
        /// </summary>
        private string GetSubmittedSites(XmlDocument store, Args a)
        {
            string ownerId = null;
            if (!string.IsNullOrEmpty(a["emailAddress"]))
                ownerId = Authenticate(store, a["emailAddress"], a["password"], a["key"]).GetAttribute("Id");

            XmlDocument reply = new XmlDocument();
            reply.AppendChild(reply.CreateElement("Sites"));
            foreach (XmlElement site in SitesOfEvent(store, a["eventKey"]))
            {
                XmlElement account = (XmlElement)store.SelectSingleNode(string.Format("/Planner/Accounts/Account[@Id='{0}']", site.GetAttribute("AccountId")));
                XmlElement entry = reply.CreateElement("Site");
                foreach (string name in new string[] { "PositionId", "SiteName", "AccountId", "ObservingMethod", "TimingMethod", "DistanceFP" })
                    entry.SetAttribute(name, site.GetAttribute(name));

                int decimals = account != null && account.GetAttribute("Extra") == "1" ? 1 : 2;
                foreach (string name in new string[] { "Longitude", "Latitude" })
                {
                    double value = double.Parse(site.GetAttribute(name), CultureInfo.InvariantCulture);
                    entry.SetAttribute(name + "Degraded", Math.Round(value, decimals).ToString(CultureInfo.InvariantCulture));
                    if (site.GetAttribute("AccountId") == ownerId)
                        entry.SetAttribute(name, site.GetAttribute(name));
                }

                if (account != null)
                {
                    string name = account.GetAttribute("ObserverName");
                    entry.SetAttribute("ObserverName", string.IsNullOrEmpty(name) ? account.GetAttribute("DisplayName") : name);
                    entry.SetAttribute("PublicEmail", account.GetAttribute("PublicEmail") == "1" ? "1" : "0");
                    if (account.GetAttribute("PublicEmail") == "1")
                        entry.SetAttribute("ObserverLogin", account.GetAttribute("Email"));
                    entry.SetAttribute("ObserverCountry", account.GetAttribute("Country"));
                    entry.SetAttribute("ObserverCity", account.GetAttribute("City"));
                    entry.SetAttribute("ObserverAffiliation", account.GetAttribute("Affiliation"));
                }
                reply.DocumentElement.AppendChild(entry);
            }
            return reply.OuterXml;
        }

        private static List<XmlElement> SitesOfEvent(XmlDocument store, string eventKey)
        {
            List<XmlElement> sites = new List<XmlElement>();
            foreach (XmlElement site in store.SelectNodes("/Planner/Sites/Site"))
                if (site.GetAttribute("EventKey") == eventKey)
                    sites.Add(site);
            return sites;
        }

        private static XmlElement FindAccount(XmlDocument store, string email)
        {
            foreach (XmlElement account in store.SelectNodes("/Planner/Accounts/Account"))
                if (string.Equals(account.GetAttribute("Email"), email, StringComparison.OrdinalIgnoreCase))
                    return account;
            return null;
        }

        private XmlElement Authenticate(XmlDocument store, string email, string password, string key)
        {
            XmlElement account = email == null ? null : FindAccount(store, email);
            string clear = Decrypt(password, Decrypt(key, m_SharedKey));
            if (account == null || clear == null || Hash(clear) != account.GetAttribute("Password"))
                throw new PlannerFault(BAD_CREDENTIALS);
            return account;
        }

        private static int NextId(XmlElement parent, string counter)
        {
            int id = parent.HasAttribute(counter) ? int.Parse(parent.GetAttribute(counter), CultureInfo.InvariantCulture) + 1 : 1;
            parent.SetAttribute(counter, id.ToString(CultureInfo.InvariantCulture));
            return id;
        }

        /// <summary>
        /// The event key the client uses in its event list ("date-asteroidNumber-starDigits"),
        /// made from the one stations are announced with ("asteroid-star-date").
        /// </summary>
        private static string NewEventKey(string oldKey)
        {
            string[] tokens = oldKey.Split('-');
            int open = tokens[0].IndexOf('('), close = tokens[0].IndexOf(')');
            string number = open == -1 || close == -1 ? "0" : tokens[0].Substring(open + 1, close - open - 1);
            string star = tokens[1].StartsWith("UCAC2") || tokens[1].StartsWith("2UCAC") ? tokens[1].Substring(5) : tokens[1];
            StringBuilder digits = new StringBuilder();
            foreach (char c in star)
                if (char.IsDigit(c))
                    digits.Append(c);
            if (digits.Length == 0)
                foreach (char c in star)
                    if ("IVXLM".IndexOf(c) != -1)
                        digits.Append(c);
            return string.Format("{0}-{1}-{2}", tokens[2], number, digits);
        }

        private static XmlDocument Load(string file)
        {
            XmlDocument store = new XmlDocument();
            if (File.Exists(file))
                store.Load(file);
            else
                store.LoadXml("<Planner><Accounts /><Sites /></Planner>");
            return store;
        }

        private static string Hash(string password)
        {
            using (SHA256 sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password)));
        }

        /// <summary>The client's symmetric scheme (Shared.CryptoHelper), read side; null when it fails.</summary>
        private static string Decrypt(string base64, string password)
        {
            if (base64 == null || password == null)
                return null;
            try
            {
                byte[] crypted = Convert.FromBase64String(base64);
                PasswordDeriveBytes keygen = new PasswordDeriveBytes(password, Encoding.ASCII.GetBytes("This salt value is by design hardcoded"));
                byte[] iv = keygen.GetBytes(16);
                byte[] key = keygen.GetBytes(32);
                using (RijndaelManaged rijndael = new RijndaelManaged { KeySize = 256, Key = key, IV = iv })
                using (ICryptoTransform decryptor = rijndael.CreateDecryptor())
                    return Encoding.ASCII.GetString(decryptor.TransformFinalBlock(crypted, 0, crypted.Length));
            }
            catch (CryptographicException)
            {
                return null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static string Escape(string text)
        {
            return System.Security.SecurityElement.Escape(text);
        }

        private static void Reply(HttpListenerContext context, int status, string body)
        {
            StandInServer.Reply(context, status, "text/xml; charset=utf-8",
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SOAP_NS + "\"><soap:Body>" + body + "</soap:Body></soap:Envelope>");
        }
    }
}
