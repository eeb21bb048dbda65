/*
 * Posts the caller's form fields to the sign-in endpoint through HttpCommon, then parses the reply
 * as an AuthResult and passes its data to the stored callback only when code is "1" and data is
 * present; any other reply reaches no callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HttpManager {
    public class HttpAuth {
        private Action<AuthModel> authCallBack;

        public HttpAuth() {
        }

        public void request(Dictionary<string, string> dic, Action<AuthModel> AuthCallBack) {
            string url = UrlHeader.HTTP_AUTH_URL;
            HttpCommon.Instance().HttpPost(url, dic, Callback);
            authCallBack = AuthCallBack;
        }

        private void Callback(string result) {
            AuthResult authResult = JsonUtility.FromJson<AuthResult>(result);
            if (authResult.code == "1" && authResult.data != null) {
                if (authCallBack != null) {
                    Debug.Log("authResult.data.rename = " + authResult.data.rename);
                    authCallBack(authResult.data);
                }
            }
        }
    }
}
