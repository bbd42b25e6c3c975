using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Web.Services.Protocols;
using System.Xml;
using AlriLin.Core.Events;
using OccultWatcher.Config;
using OccultWatcher.Planning;
using Shared;
using StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The planner jobs through Planning.Service and the V2 proxy, against the stand-in planner
    /// service on 127.0.0.1.
    /// </summary>
    [Collection("OWConfig")]
    public class PlannerTests : IDisposable
    {
        private readonly StandInServer m_Server;
        private readonly string m_OldUrl, m_OldAccount, m_OldHash;
        private readonly int m_OldVersion;

        public PlannerTests()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            m_Server = new StandInServer(port, Path.Combine(Path.GetTempPath(), "ow-planner-" + Guid.NewGuid().ToString("N")));
            m_Server.AddHandler(new PlannerService(Service.OCCULT_PLANNER_PASS));
            m_Server.Start();

            OWConfig cfg = OWConfig.Instance;
            m_OldUrl = cfg.PlannerWebServiceUrl;
            m_OldVersion = cfg.UseServiceVersion;
            m_OldAccount = cfg.PlannerAccountName;
            m_OldHash = cfg.PlannerPasswordHash;
            cfg.PlannerWebServiceUrl = m_Server.BaseUrl + "OccultPlanner/Service.asmx";
            cfg.UseServiceVersion = 2;
            Service.s_LastAccountInfo = null;
        }

        public void Dispose()
        {
            OWConfig cfg = OWConfig.Instance;
            cfg.PlannerWebServiceUrl = m_OldUrl;
            cfg.UseServiceVersion = m_OldVersion;
            cfg.PlannerAccountName = m_OldAccount;
            cfg.PlannerPasswordHash = m_OldHash;
            Service.s_LastAccountInfo = null;
            m_Server.Dispose();
        }

        /// <summary>Creates an account on the stand-in and makes it the configured one.</summary>
        private static void LogIn(string email, string password)
        {
            Assert.True(new Service().AddOrUpdateUserAccount(email, "Observer", null, password, true));
            string hash;
            CryptoHelper.EncryptSymetric(password, Service.OCCULT_PLANNER_PASS, out hash);
            OWConfig.Instance.PlannerAccountName = email;
            OWConfig.Instance.PlannerPasswordHash = hash;
            Service.s_LastAccountInfo = null;
        }

        [Fact]
        public void AccountIsCreatedAndItsSettingsReadBack()
        {
            LogIn("jane@example.org", "secret");
            Service service = new Service();
            Assert.True(service.IsConnectionAvailable);
            service.UpdateAccountSettings(Service.SETTING_OBSERVER_NAME, "Jane Doe");
            service.UpdateAccountSettings(Service.SETTING_COUNTRY, "Chile");

            Assert.Equal("Jane Doe", service.AccountInfo["ObserverName"]);
            Assert.Equal("Chile", service.AccountInfo["Country"]);
            Assert.False(service.IsAdmin());
        }
    }
}
