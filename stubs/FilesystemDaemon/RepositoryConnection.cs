// Stand-in for the local source-control daemon: its session with a team repository.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    /// <summary>
    /// The daemon's own session with one repository, opened with the credentials the client gives
    /// in <c>postLogin</c>: the form login of the repository (<c>j_security_check</c>), then its
    /// service calls with the session cookie. The source-control operations go to the stand-in's
    /// operations service (<see cref="OperationsService"/>), which takes one JSON request and
    /// answers one JSON object.
    /// </summary>
    internal sealed class RepositoryConnection
    {
        /// <summary>The service of the repository stand-in that the daemon stand-in uses.</summary>
        public const string OperationsService = "stand-in.IScmOperations";

        private CookieContainer cookies = new CookieContainer();

        public RepositoryConnection(string repositoryUrl, string userId, string password, string name, int timeoutSeconds)
        {
            RepositoryUrl = Normalize(repositoryUrl);
            GivenUrl = repositoryUrl;
            UserId = userId;
            Password = password;
            Name = name;
            TimeoutSeconds = timeoutSeconds > 0 ? timeoutSeconds : 120;
        }

        /// <summary>The repository URL without a trailing slash.</summary>
        public string RepositoryUrl { get; private set; }

        /// <summary>The repository URL as the client gave it (the form it knows the repository by).</summary>
        public string GivenUrl { get; private set; }
        public string UserId { get; private set; }
        public string Password { get; private set; }
        public string Name { get; private set; }
        public int TimeoutSeconds { get; private set; }
        public bool LoggedIn { get; private set; }
        public string RepositoryId { get; private set; }
        public string ContributorItemId { get; private set; }
        public string ContributorName { get; private set; }
        public string LastError { get; private set; }

        public static string Normalize(string url)
        {
            return (url ?? string.Empty).Trim().TrimEnd('/');
        }

        /// <summary>Logs in; false (with <see cref="LastError"/>) when the repository says no.</summary>
        public bool Login()
        {
            cookies = new CookieContainer();
            LoggedIn = false;
            try
            {
                string body = "j_username=" + HttpUtility.UrlEncode(UserId ?? string.Empty) + "&j_password=" + HttpUtility.UrlEncode(Password ?? string.Empty);
                HttpWebResponse response = Send("POST", RepositoryUrl + "/j_security_check", body);
                using (response)
                {
                    if (response.Headers["X-com-ibm-team-repository-web-auth-msg"] == "authfailed" || (int)response.StatusCode >= 400)
                    {
                        LastError = "Authentication failed for " + UserId;
                        return false;
                    }
                }
                using (HttpWebResponse idResponse = Send("GET", RepositoryUrl + "/repo/repositoryId", null))
                using (StreamReader reader = new StreamReader(idResponse.GetResponseStream(), Encoding.UTF8))
                    RepositoryId = reader.ReadToEnd().Trim();
                LoggedIn = true;
                JObject me = (JObject)Operation("whoAmI", new JObject());
                ContributorItemId = (string)me["itemId"];
                ContributorName = (string)me["name"];
                LastError = null;
                return true;
            }
            catch (WebException e)
            {
                LastError = e.Message;
                LoggedIn = false;
                return false;
            }
        }

        public void Logout()
        {
            LoggedIn = false;
            cookies = new CookieContainer();
        }

        /// <summary>
        /// One operation of the stand-in's operations service: the request goes as the form member
        /// <c>request</c>, the answer is the <c>value</c> of the reply (null for nothing).
        /// </summary>
        public JToken Operation(string name, JObject request)
        {
            if (!LoggedIn)
                throw DaemonFault.NotLoggedIn(RepositoryUrl);
            string body = "request=" + HttpUtility.UrlEncode(request.ToString(Formatting.None), Encoding.UTF8);
            using (HttpWebResponse response = Send("POST", RepositoryUrl + "/service/" + OperationsService + "/" + name, body))
            {
                string text;
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    text = reader.ReadToEnd();
                int status = (int)response.StatusCode;
                if (status == 401)
                {
                    LoggedIn = false;
                    throw DaemonFault.NotLoggedIn(RepositoryUrl);
                }
                JObject json = string.IsNullOrEmpty(text) ? new JObject() : JObject.Parse(text);
                if (status < 200 || status > 299)
                {
                    JToken fault = json.SelectToken("['soapenv:Body']['soapenv:Fault']");
                    string message = fault != null ? (string)fault["faultstring"] : "HTTP " + status;
                    string errorClass = fault != null ? (string)fault.SelectToken("detail.errorClass") : DaemonFault.TeamRepositoryClass;
                    JObject errorData = fault != null ? fault.SelectToken("detail.errorData") as JObject : null;
                    throw new RepositoryFault(status, errorClass, message, errorData);
                }
                JToken returnValue = json.SelectToken("['soapenv:Body'].response.returnValue");
                return returnValue == null ? null : returnValue["value"];
            }
        }

        private HttpWebResponse Send(string method, string url, string body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.CookieContainer = cookies;
            request.Accept = "text/json";
            request.Timeout = TimeoutSeconds * 1000;
            request.AllowAutoRedirect = false;
            if (body != null)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                request.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
                request.ContentLength = bytes.Length;
                using (Stream stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                HttpWebResponse response = e.Response as HttpWebResponse;
                if (response == null)
                    throw;
                return response;
            }
        }
    }
}
