// Stand-in for BestHTTP's HTTPRequest and HTTPResponse: sent through HttpClient on the thread pool, finished callbacks run in the frame loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        List<KeyValuePair<string, string>> fields;
        readonly Uri uri;
        readonly HTTPMethods method;
        readonly OnRequestFinishedDelegate callback;

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            this.uri = uri; method = methodType; this.callback = callback;
        }

        /// <summary>The body as it is sent; when set, the form fields are not sent.</summary>
        public byte[] RawData { get; set; }
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
        public HTTPRequestStates State { get; private set; }
        public Exception Exception { get; private set; }
        public HTTPResponse Response { get; private set; }

        public void AddHeader(string name, string value) { headers.Add(new KeyValuePair<string, string>(name, value)); }
        public void SetHeader(string name, string value)
        {
            headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            AddHeader(name, value);
        }

        /// <summary>A form field; the fields are sent url-encoded as the body.</summary>
        public void AddField(string fieldName, string value)
        {
            (fields ?? (fields = new List<KeyValuePair<string, string>>())).Add(new KeyValuePair<string, string>(fieldName, value));
        }

        /// <summary>Starts the request. It counts in EngineHost.Busy until its callback has run; on a transport error the
        /// callback gets no response, State is Error and Exception says why (TimedOut after Timeout, with no Exception).</summary>
        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            EngineHost.Busy++;
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                HTTPRequestStates state;
                Exception error = null;
                using (var cancel = new CancellationTokenSource(Timeout))
                {
                    try
                    {
                        var message = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), uri);
                        if (RawData != null) message.Content = new ByteArrayContent(RawData);
                        else if (fields != null) message.Content = new FormUrlEncodedContent(fields);
                        // A header the request rejects, such as Content-Type, is moved onto the
                        // body; when there is no body it is dropped silently. BestHTTP sends every
                        // added header as given.
                        foreach (KeyValuePair<string, string> h in headers)
                            if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                            {
                                message.Content.Headers.Remove(h.Key);
                                message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                        using (HttpResponseMessage reply = await client.SendAsync(message, cancel.Token))
                            response = new HTTPResponse((int)reply.StatusCode, await reply.Content.ReadAsByteArrayAsync(cancel.Token));
                        state = HTTPRequestStates.Finished;
                    }
                    catch (OperationCanceledException) when (cancel.IsCancellationRequested) { state = HTTPRequestStates.TimedOut; }
                    catch (Exception ex) { state = HTTPRequestStates.Error; error = ex; }
                }
                EngineHost.Post(() =>
                {
                    State = state; Exception = error; Response = response;
                    try { callback?.Invoke(this, response); }
                    finally { EngineHost.Busy--; }
                });
            });
            return this;
        }
    }

    public class HTTPResponse
    {
        internal HTTPResponse(int statusCode, byte[] data) { StatusCode = statusCode; Data = data; }
        public int StatusCode { get; }
        public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300 || StatusCode == 304; } }
        public byte[] Data { get; }
        public string DataAsText { get { return Encoding.UTF8.GetString(Data); } }
    }
}
