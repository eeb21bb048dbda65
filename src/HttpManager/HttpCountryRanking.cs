/*
 * Requests one page of the country ranking by GET, filling in the signed-in player's uid and token
 * when they are missing, and passes the parsed CountryRankingModel to the stored callback only
 * when the reply's code is "1" and data is present.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HttpManager {
    public class HttpCountryRanking {
        private Action<CountryRankingModel> countryRankingCallBack;

        public HttpCountryRanking() {
        }

        // * 请求国家排行榜
        // * pWidth 页面宽度
        // * pHeight 页面高度
        // * page 请求页面
        // * uid 玩家ID
        // * token 验证
        public void request(Dictionary<string, string> dic, Action<CountryRankingModel> CountryRankingCallBack) {
            string url = UrlHeader.HTTP_COUNTRY_RANKING_URL;
            // The caller's dictionary is changed in place; if it already holds "token" but no
            // "uid", the second Add throws ArgumentException.
            if (!dic.ContainsKey("uid")) {
                UserModel userModel = AppData.Instance().userModel;
                dic.Add("uid", userModel.uid);
                dic.Add("token", userModel.token);
            }
            HttpCommon.Instance().HttpGet(url, dic, Callback);
            countryRankingCallBack = CountryRankingCallBack;
        }

        private void Callback(string result) {
            CountryRankingResult countryRankingResult = JsonUtility.FromJson<CountryRankingResult>(result);
            if (countryRankingResult.code == "1" && countryRankingResult.data != null) {
                if (countryRankingCallBack != null) {
                    countryRankingCallBack(countryRankingResult.data);
                }
            }
        }
    }
}
