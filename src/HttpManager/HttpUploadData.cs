/*
 * Posts the player's upload parameters and passes back the parsed UploadDataModel, holding the
 * player's and the total energy, only when code is "1" and data is present.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HttpManager {
    public class HttpUploadData {
        private Action<UploadDataModel> uploadDataCallBack;

        public HttpUploadData() {
        }

        public void request(Dictionary<string, string> dic, Action<UploadDataModel> UploadDataCallBack) {
            string url = UrlHeader.HTTP_UPLOAD_DATA_URL;
            HttpCommon.Instance().HttpPost(url, dic, Callback);
            uploadDataCallBack = UploadDataCallBack;
        }

        private void Callback(string result) {
            UploadDataResult uploadDataResult = JsonUtility.FromJson<UploadDataResult>(result);
            // Rejected or empty replies are dropped here without a callback, so a caller waiting
            // on it gets nothing.
            if (uploadDataResult.code == "1" && uploadDataResult.data != null) {
                if (uploadDataCallBack != null) {
                    uploadDataCallBack(uploadDataResult.data);
                }
            }
        }
    }
}
