/*
 * Fetches the current game version by GET, logging the endpoint, and passes the parsed UpdateModel
 * to the stored callback only for code "1" with data present.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HttpManager {
    public class HttpUpdate {
        private Action<UpdateModel> updateCallBack;

        public HttpUpdate() {
        }

        public void request(Dictionary<string, string> dic, Action<UpdateModel> UpdateCallBack) {
            string url = UrlHeader.HTTP_UPDATE_URL;
            Debug.Log("url = " + url);
            HttpCommon.Instance().HttpGet(url, dic, Callback);
            // The field holds one callback per instance, so a second request on the same instance
            // replaces it for any reply handled afterwards.
            updateCallBack = UpdateCallBack;
        }

        private void Callback(string result) {
            UpdateResult updateResult = JsonUtility.FromJson<UpdateResult>(result);
            if (updateResult.code == "1" && updateResult.data != null) {
                if (updateCallBack != null) {
                    updateCallBack(updateResult.data);
                }
            }
        }
    }
}
