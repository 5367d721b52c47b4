using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.json;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.@internal.dto;
using com.ibm.team.repository.service.rest;
using Xunit;

namespace Tests.transport
{
    // Modeled REST calls through ServiceInterfaceManager and the HTTP engine against a loopback
    // HttpListener that answers as tools/WIRE.md says.
    public class RestEngineTests : IDisposable
    {
        private const string StatusService = "com.ibm.team.repository.service.internal.IServerStatusRestService";

        private readonly HttpListener listener = new HttpListener();
        private readonly Thread serverThread;
        private readonly List<Seen> requests = new List<Seen>();
        private readonly string root;

        private class Seen
        {
            public string Method;
            public string Path;
            public string Query;
            public string Body;
            public string ContentType;
            public string Accept;
            public string Session;
        }

        public RestEngineTests()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            root = "http://127.0.0.1:" + port + "/ccm";
            listener.Prefixes.Add(root + "/");
            listener.Start();
            serverThread = new Thread(Serve) { IsBackground = true };
            serverThread.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                HttpListenerRequest request = context.Request;
                Seen seen = new Seen
                {
                    Method = request.HttpMethod,
                    Path = request.Url.AbsolutePath,
                    Query = request.Url.Query,
                    ContentType = request.ContentType,
                    Accept = request.Headers["Accept"],
                    Session = request.Cookies["JSESSIONID"] != null ? request.Cookies["JSESSIONID"].Value : null,
                };
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    seen.Body = reader.ReadToEnd();
                }
                lock (requests)
                {
                    requests.Add(seen);
                }

                int status = 200;
                string body;
                string method = seen.Path.Substring(seen.Path.LastIndexOf('/') + 1);
                if (method == "serviceStatus")
                {
                    string name = WebUtility.UrlDecode(seen.Query.Substring(seen.Query.IndexOf('=') + 1));
                    body = Reply(method, "{\"type\":\"dto.StatusDTO\",\"value\":{\"interfaceName\":\"" + name + "\",\"code\":\"OK\",\"id\":7}}");
                }
                else if (method == "statusForServices")
                {
                    body = Reply(method, "{\"type\":\"dto.StatusDTO\",\"values\":[{\"interfaceName\":\"a\",\"code\":\"OK\"},{\"interfaceName\":\"b\",\"code\":\"FAILED\",\"message\":\"down\"}]}");
                }
                else
                {
                    status = 500;
                    body = "{\"soapenv:Body\":{\"soapenv:Fault\":{\"faultcode\":\"soapenv:Server\",\"faultstring\":\"Database gone\","
                        + "\"detail\":{\"errorMessage\":\"Database gone\",\"errorClass\":\"com.ibm.team.repository.common.TeamRepositoryException\","
                        + "\"errorTrace\":\"at Server.run\",\"errorData\":{\"table\":\"ITEMS\",\"retry\":false}}}}}";
                }

                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private static string Reply(string method, string returnValue)
        {
            return "{\"soapenv:Body\":{\"response\":{\"interface\":\"" + StatusService + "\",\"method\":\"" + method
                + "\",\"returnValue\":" + returnValue + "}}}";
        }

        private IServerStatusRestService StatusServiceProxy()
        {
            TestRepository repository = new TestRepository(root);
            CookieContainer cookies = new CookieContainer();
            cookies.Add(new Uri(root + "/"), new Cookie("JSESSIONID", "s-42", "/ccm"));
            ServiceInterfaceManager manager = new ServiceInterfaceManager(repository, r => cookies);
            return manager.GetModeledRestServiceInterface<IServerStatusRestService>();
        }

        private Seen LastRequest()
        {
            lock (requests)
            {
                return requests[requests.Count - 1];
            }
        }

        [Fact]
        public void GetSendsTheWrapperFieldsAsQueryAndDecodesTheReply()
        {
            StatusDTO status = StatusServiceProxy().getServiceStatus(
                new ParamsSingleInterfaceName { interfaceName = "com.example.IFoo Bar&Baz" }, new NullProgressMonitor());

            Seen seen = LastRequest();
            Assert.Equal("GET", seen.Method);
            Assert.Equal("/ccm/service/" + StatusService + "/serviceStatus", seen.Path);
            Assert.Equal("?interfaceName=com.example.IFoo+Bar%26Baz", seen.Query);
            Assert.Equal("text/json", seen.Accept);
            Assert.Equal("s-42", seen.Session);
            Assert.Equal("com.example.IFoo Bar&Baz", status.InterfaceName);
            Assert.Equal("OK", status.Code);
            Assert.Equal(7L, status.Id);
        }

        [Fact]
        public void PostSendsTheWrapperFieldsAsFormBodyAndDecodesAnArray()
        {
            StatusDTO[] statuses = StatusServiceProxy().postStatusForServices(
                new ParamsServiceNames { jsonString = "[\"a\",\"b\"]" }, null);

            Seen seen = LastRequest();
            Assert.Equal("POST", seen.Method);
            Assert.Equal("/ccm/service/" + StatusService + "/statusForServices", seen.Path);
            Assert.Equal("", seen.Query);
            Assert.StartsWith("application/x-www-form-urlencoded", seen.ContentType);
            Assert.Equal("jsonString=%5b%22a%22%2c%22b%22%5d", seen.Body);
            Assert.Equal(2, statuses.Length);
            Assert.Equal("b", statuses[1].InterfaceName);
            Assert.Equal("down", statuses[1].Message);
        }

        [Fact]
        public void FaultReplyBecomesTeamRepositoryException()
        {
            TeamRepositoryException e = Assert.Throws<TeamRepositoryException>(
                () => StatusServiceProxy().getServerInfo(new NullProgressMonitor()));

            Assert.Equal("Database gone", e.Message);
            Assert.Equal(500, e.StatusCode);
            Assert.Equal("com.ibm.team.repository.common.TeamRepositoryException", e.RemoteExceptionType);
            Assert.Equal("at Server.run", e.RemoteStackTrace);
            Assert.Equal(root + "/service/" + StatusService + "/serverInfo", e.RequestURI);
            JSONObject data = Assert.IsType<JSONObject>(e.ErrorData);
            Assert.Equal("ITEMS", data.Get("table"));
            Assert.Equal(false, data.Get("retry"));
        }

        // The repository a service interface manager serves; only its connection details are
        // read by the engine.
        private class TestRepository : ITeamRepository
        {
            public TestRepository(string uri)
            {
                ConnectionInfo = new TeamRepositoryConnectionInfo { RepositoryURI = uri, AuthType = ConnectionInformation.AuthenticationType.FORM };
                State = TeamRepositoryState.LOGGED_IN;
            }

            public string RepositoryId { get; set; }
            public TeamRepositoryState State { get; set; }
            public TeamRepositoryErrorState ErrorState { get; set; }
            public string ErrorMessage { get; set; }
            public ConnectionInformation ConnectionInfo { get; set; }
            public ServerInformation ServerInfo { get; set; }
            public bool VirtualEndpoint { get; set; }
            public void Login(ILoginHandler loginHandler) { throw new NotSupportedException(); }
            public void Login(ILoginHandler loginHandler, IProgressMonitor monitor) { throw new NotSupportedException(); }
            public bool CanReauthenticate() { return false; }
            public void ReAuthenticate() { throw new NotSupportedException(); }
            public void CancelLogin() { }
            public void Logout() { }
            public void InvalidateRepository() { }
            public bool IsARenamedRepository() { return false; }
            public void SetProxyAuthenticationHandler(IProxyAuthenticationHandler proxyAuthHandler) { }
        }
    }
}
