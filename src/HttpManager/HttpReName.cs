/*
 * Posts a rename request, adding the stored uid and token when "uid" is absent, and returns the
 * whole parsed RenameResult.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HttpManager {
    public class HttpReName {
        private Action<RenameResult> renameCallBack;

        public HttpReName() {
        }

        public void request(Dictionary<string, string> dic, Action<RenameResult> RenameCallBack) {
            string url = UrlHeader.HTTP_RENAME_URL;
            if (!dic.ContainsKey("uid")) {
                UserModel userModel = AppData.Instance().userModel;
                dic.Add("uid", userModel.uid);
                dic.Add("token", userModel.token);
            }

            HttpCommon.Instance().HttpPost(url, dic, Callback);
            renameCallBack = RenameCallBack;
        }

        private void Callback(string result) {
            RenameResult renameResult = JsonUtility.FromJson<RenameResult>(result);
            if (renameResult.code == "1") {
            }
            // Unlike the other request classes, the callback runs for every reply whatever its
            // code, so the caller must read code and message itself to tell success from failure.
            if (renameCallBack != null) {
                renameCallBack(renameResult);
            }
        }
    }
}
