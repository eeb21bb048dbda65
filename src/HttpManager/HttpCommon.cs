/*
 * Builds form-encoded GET and POST requests and sends them through one shared HttpClient. Each
 * successful reply text is wrapped as a closure and put in a locked queue. A lazily created
 * component that survives scene loads drains that queue every frame.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;

namespace HttpManager {
    /// <summary>
    /// Sends requests off the main thread and hands each reply text to its callback in Update, on
    /// the main thread, so a callback never answers synchronously and never races the frame loop.
    /// A failed request is logged and not called back.
    /// </summary>
    public class HttpCommon : MonoBehaviour {
        private static HttpCommon instance;
        private static readonly HttpClient client = new HttpClient();
        private readonly Queue<Action> replies = new Queue<Action>();

        /// <summary>
        /// Makes the carrying GameObject on the first call and keeps it across scene loads, so
        /// queued replies are still delivered after a scene switch.
        /// </summary>
        public static HttpCommon Instance() {
            if (instance == null) {
                GameObject obj = new GameObject("HttpCommon");
                instance = obj.AddComponent<HttpCommon>();
                DontDestroyOnLoad(obj);
            }
            return instance;
        }

        public void HttpGet(string url, Dictionary<string, string> dic, Action<string> callback) {
            // FormUrlEncodedContent encodes the dictionary, so page=2 and pageSize=20 give
            // url?page=2&pageSize=20. An empty dictionary gives an empty string, and the URL is
            // then sent with no "?".
            string query = new FormUrlEncodedContent(dic).ReadAsStringAsync().Result;
            Send(new HttpRequestMessage(HttpMethod.Get, query == string.Empty ? url : url + "?" + query), callback);
        }

        public void HttpPost(string url, Dictionary<string, string> dic, Action<string> callback) {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Content = new FormUrlEncodedContent(dic);
            Send(request, callback);
        }

        private async void Send(HttpRequestMessage request, Action<string> callback) {
            try {
                // ConfigureAwait(false) lets the rest of this method run on a thread-pool thread,
                // which is why the result is queued here instead of passed to the callback
                // directly.
                HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);
                // A non-success status throws here, so the catch below logs it and the callback is
                // never queued.
                response.EnsureSuccessStatusCode();
                string result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                // The queue is filled from pool threads and drained in Update, so both sides lock
                // it.
                lock (replies) {
                    replies.Enqueue(() => callback(result));
                }
            } catch (Exception e) {
                Debug.Log("http " + request.RequestUri + " failed: " + e.Message);
            }
        }

        void Update() {
            // Drains every reply queued so far in one frame. The lock is released before reply()
            // runs, so a callback can start another request without blocking on the queue.
            while (true) {
                Action reply;
                lock (replies) {
                    if (replies.Count == 0) {
                        return;
                    }
                    reply = replies.Dequeue();
                }
                reply();
            }
        }
    }
}
