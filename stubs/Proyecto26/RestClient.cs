// Stand-in for Proyecto26's RestClient, RequestHelper, ResponseHelper and RequestException (written
// for this project from its callers; not the library's code). Real HTTP through HttpClient; the
// request finishes inside Request, so the promise it returns has already settled.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using RSG;
using UnityEngine;

namespace Proyecto26
{
    public class RequestHelper
    {
        public string Uri;
        public string Method = "GET";
        public Dictionary<string, string> Headers = new Dictionary<string, string>();
        // Sent as JsonUtility JSON when BodyString is not set.
        public object Body;
        public string BodyString;
        public bool EnableDebug;
        // Seconds; null waits as long as the server takes.
        public int? Timeout;
    }

    public class ResponseHelper
    {
        public long StatusCode;
        public string Text;
    }

    public class RequestException : Exception
    {
        public RequestException(string message, Exception inner = null) : base(message, inner) { }
    }

    public static class RestClient
    {
        static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        // Resolves with the answer; rejects with a RequestException when the server cannot be
        // reached, the time runs out, or the status is 400 or more.
        public static IPromise<ResponseHelper> Request(RequestHelper options)
        {
            var promise = new Promise<ResponseHelper>();
            string body = options.BodyString ?? (options.Body != null ? JsonUtility.ToJson(options.Body) : null);
            if (options.EnableDebug) Debug.Log("RestClient " + options.Method + " " + options.Uri + (body != null ? " " + body : ""));
            ResponseHelper response;
            string reason;
            try
            {
                response = Send(options, body, out reason);
            }
            catch (Exception e)
            {
                var error = new RequestException(options.Method + " " + options.Uri + " failed: " + e.Message, e);
                if (options.EnableDebug) Debug.Log("RestClient " + error.Message);
                promise.Reject(error);
                return promise;
            }
            if (options.EnableDebug) Debug.Log("RestClient " + response.StatusCode + " " + response.Text);
            if (response.StatusCode >= 400)
                promise.Reject(new RequestException("HTTP/1.1 " + response.StatusCode + " " + reason + (response.Text != "" ? ": " + response.Text : "")));
            else
                promise.Resolve(response);
            return promise;
        }

        static ResponseHelper Send(RequestHelper options, string body, out string reason)
        {
            var request = new HttpRequestMessage(new HttpMethod(options.Method ?? "GET"), options.Uri);
            if (body != null) request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            if (options.Headers != null)
                foreach (var h in options.Headers)
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                    {
                        request.Content.Headers.Remove(h.Key);
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
            using var cancel = options.Timeout.HasValue ? new CancellationTokenSource(TimeSpan.FromSeconds(options.Timeout.Value)) : new CancellationTokenSource();
            HttpResponseMessage answer;
            try
            {
                answer = client.Send(request, cancel.Token);
            }
            catch (OperationCanceledException)
            {
                throw new TimeoutException("no answer within " + options.Timeout + " s");
            }
            reason = answer.ReasonPhrase;
            return new ResponseHelper { StatusCode = (long)answer.StatusCode, Text = Encoding.UTF8.GetString(answer.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult()) };
        }
    }
}
