// Stand-in for the syvarix.httpcommunication HTTP helper library, written from the converter's calls.
// It does the real requests on HttpWebRequest with a CookieContainer. Errors are recorded on the
// session, never thrown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace syvarix.httpcommunication
{
	/// <summary>
	/// One browsing session: cookies are kept across requests, and each request records its
	/// response or its error.
	/// </summary>
	public class HttpSession
	{
		private readonly Encoding m_Encoding;
		private readonly string m_UserAgent;
		private readonly CookieContainer m_Cookies = new CookieContainer();
		private readonly List<KeyValuePair<string, string>> m_FormPairs = new List<KeyValuePair<string, string>>();

		/// <summary>Request timeout in milliseconds.</summary>
		public int TimeOut { get; set; }
		public string RequestUrl { get; set; }
		public string ReferrerUrl { get; set; }
		public string ResponseFromServer { get; private set; }
		/// <summary>The response's media type, without parameters such as the charset.</summary>
		public string ResponseContentType { get; private set; }
		public bool ErrorOccurred { get; private set; }
		public string ErrorMessage { get; private set; }
		public WebExceptionStatus SpecificErrorStatus { get; private set; }
		public HttpStatusCode TransferStatus { get; private set; }

		public HttpSession(Encoding encoding, string userAgent)
		{
			m_Encoding = encoding;
			m_UserAgent = userAgent;
			TimeOut = 30000;
		}

		public void AddCookie(Cookie cookie, string scheme)
		{
			m_Cookies.Add(new Uri(scheme + Uri.SchemeDelimiter + cookie.Domain + "/"), cookie);
		}

		public void AddNameValuePair(string name, string value)
		{
			m_FormPairs.Add(new KeyValuePair<string, string>(name, value));
		}

		public void SendGETrequest()
		{
			SendRequest("GET", null, null);
		}

		/// <summary>Posts the pairs added since the last request as an urlencoded form.</summary>
		public void sendPOSTrequestFromForm()
		{
			StringBuilder form = new StringBuilder();
			foreach (KeyValuePair<string, string> pair in m_FormPairs)
			{
				if (form.Length > 0)
					form.Append('&');
				form.Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value));
			}
			SendRequest("POST", m_Encoding.GetBytes(form.ToString()), null);
		}

		/// <summary>Saves the response body to the file; nothing is written when the request fails.</summary>
		public void SendGETrequestForDownload(string filePath, bool overwrite)
		{
			if (!overwrite && File.Exists(filePath))
				return;
			SendRequest("GET", null, filePath);
		}

		/// <summary>
		/// Builds "scheme://[subDomain.]domain[/path][/]".
		/// </summary>
		public static string BuildUrl(string scheme, string subDomain, string domain, string path, bool trailingSlash)
		{
			StringBuilder url = new StringBuilder(scheme).Append(Uri.SchemeDelimiter);
			if (!String.IsNullOrEmpty(subDomain))
				url.Append(subDomain).Append('.');
			url.Append(domain);
			if (!String.IsNullOrEmpty(path))
				url.Append('/').Append(path);
			if (trailingSlash)
				url.Append('/');
			return url.ToString();
		}

		private void SendRequest(string method, byte[] body, string downloadPath)
		{
			ResponseFromServer = null;
			ResponseContentType = null;
			ErrorOccurred = false;
			ErrorMessage = null;
			SpecificErrorStatus = WebExceptionStatus.Success;
			TransferStatus = 0;
			m_FormPairs.Clear();
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(RequestUrl);
				request.Method = method;
				request.UserAgent = m_UserAgent;
				request.CookieContainer = m_Cookies;
				request.Timeout = TimeOut;
				request.ReadWriteTimeout = TimeOut;
				if (!String.IsNullOrEmpty(ReferrerUrl))
					request.Referer = ReferrerUrl;
				if (body != null)
				{
					request.ContentType = "application/x-www-form-urlencoded";
					request.ContentLength = body.Length;
					using (Stream requestStream = request.GetRequestStream())
						requestStream.Write(body, 0, body.Length);
				}
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					TransferStatus = response.StatusCode;
					ResponseContentType = (response.ContentType ?? String.Empty).Split(';')[0].Trim().ToLowerInvariant();
					using (Stream responseStream = response.GetResponseStream())
					{
						if (downloadPath != null)
						{
							using (FileStream file = File.Create(downloadPath))
								responseStream.CopyTo(file);
						}
						else
						{
							using (StreamReader reader = new StreamReader(responseStream, m_Encoding))
								ResponseFromServer = reader.ReadToEnd();
						}
					}
				}
			}
			catch (WebException e)
			{
				ErrorOccurred = true;
				ErrorMessage = e.Message;
				SpecificErrorStatus = e.Status;
				HttpWebResponse response = e.Response as HttpWebResponse;
				if (response != null)
				{
					TransferStatus = response.StatusCode;
					response.Close();
				}
			}
			catch (Exception e)
			{
				ErrorOccurred = true;
				ErrorMessage = e.Message;
				SpecificErrorStatus = WebExceptionStatus.UnknownError;
			}
		}
	}
}
