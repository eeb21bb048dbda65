/*
 * Fetches game info by GET with the caller's parameters and hands the parsed GameInfoModel to the
 * stored callback only when code is "1" and data is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HttpManager {
    public class HttpGameInfo {
        private Action<GameInfoModel> gameInfoCallBack;

        public HttpGameInfo() {
        }

        public void request(Dictionary<string, string> dic, Action<GameInfoModel> GameInfoCallBack) {
            string url = UrlHeader.HTTP_GAME_INFO_URL;
            HttpCommon.Instance().HttpGet(url, dic, Callback);
            gameInfoCallBack = GameInfoCallBack;
        }

        private void Callback(string result) {
            GameInfoResult gameInfoResult = JsonUtility.FromJson<GameInfoResult>(result);
            // A reply that fails this check invokes nothing, so the caller gets no signal of
            // failure.
            if (gameInfoResult.code == "1" && gameInfoResult.data != null) {
                if (gameInfoCallBack != null) {
                    gameInfoCallBack(gameInfoResult.data);
                }
            }
        }
    }
}
