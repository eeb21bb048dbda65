/*
 * Holds the server base address, read from the GAME_API_URL environment variable with a fixed
 * fallback, and the full endpoint addresses built from it.
 */
namespace HttpManager {
    public class UrlHeader {

        public UrlHeader() {
        }

        public static string HTTP_URL = System.Environment.GetEnvironmentVariable("GAME_API_URL") ?? "https://api.game.example";
        /// <summary>
        /// Each endpoint is concatenated once, in declaration order during static initialization,
        /// from HTTP_URL's value at that moment; assigning HTTP_URL later does not change these
        /// strings.
        /// </summary>
        public static string HTTP_AUTH_URL = HTTP_URL + "/api/sign-oauth.api";
        public static string HTTP_UPLOAD_LEVELINFO_URL = HTTP_URL + "/api/user-uploadLevels.api";
        public static string HTTP_UPDATE_DATA_URL = HTTP_URL + "/api/service-updateData.api";
        public static string HTTP_UPDATE_URL = HTTP_URL + "/api/service-updates.api";
        public static string HTTP_GAME_INFO_URL = HTTP_URL + "/api/service-gameInfo.api";
        public static string HTTP_COUNTRY_RANKING_URL = HTTP_URL + "/api/ranking-country.api";
        public static string HTTP_PERSION_RANKING_URL = HTTP_URL + "/api/ranking-individual.api";
        public static string HTTP_RENAME_URL = HTTP_URL + "/api/user-rename.api";
        public static string HTTP_UPLOAD_DATA_URL = HTTP_URL + "/api/user-upload.api";
        public static string HTTP_USER_INFO_URL = HTTP_URL + "/api/user-info.api";
    }
}
