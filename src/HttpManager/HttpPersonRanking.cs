/*
 * Requests one page of the individual ranking by GET, adding the signed-in player's uid and token
 * from AppData when the parameters lack "uid", and passes the parsed PersonRankingModel on only
 * for code "1" with data present.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HttpManager {
    public class HttpPersonRanking {
        private Action<PersonRankingModel> personRankingCallBack;

        public HttpPersonRanking() {
        }

        // * 请求个人排行榜
        // * pWidth 页面宽度
        // * pHeight 页面高度
        // * page 请求页面
        // * uid 玩家ID
        // * token 验证
        public void request(Dictionary<string, string> dic, Action<PersonRankingModel> PersonRankingCallBack) {
            string url = UrlHeader.HTTP_PERSION_RANKING_URL;
            // Only "uid" is checked, so parameters that carry "token" without "uid" make the
            // second Add throw ArgumentException; in every case the caller's dictionary itself
            // gains the entries.
            if (!dic.ContainsKey("uid")) {
                UserModel userModel = AppData.Instance().userModel;
                dic.Add("uid", userModel.uid);
                dic.Add("token", userModel.token);
            }
            HttpCommon.Instance().HttpGet(url, dic, Callback);
            personRankingCallBack = PersonRankingCallBack;
        }

        private void Callback(string result) {
            PersonRankingResult personRankingResult = JsonUtility.FromJson<PersonRankingResult>(result);
            if (personRankingResult.code == "1" && personRankingResult.data != null) {
                if (personRankingCallBack != null) {
                    personRankingCallBack(personRankingResult.data);
                }
            }
        }
    }
}
