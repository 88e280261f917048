/*
 * Holds one application's credential record as a serializable data holder: an ID, a secret key, an
 * access token and its expiry. Each value is kept as a string, and the setters do no checking.
 */
namespace QueuingSystem.Common.Database.Center 
{
    /// <summary>
    /// n_center_application:由代码生成器自动生成的类。
    /// </summary>
    [System.Serializable]
    public class CenterApplication {
        /// <summary>
        /// The parameterless constructor leaves every field null until the properties are assigned.
        /// </summary>
        public CenterApplication() { }
        #region Model
        private string _appid;
        private string _secret_key;
        private string _access_token;
        private string _expire_date;
        /// <summary>
        /// App ID
        /// </summary>
        public string Appid {
            set { _appid = value; }
            get { return _appid; }
        }
        /// <summary>
        /// App Key
        /// </summary>
        public string SecretKey {
            set { _secret_key = value; }
            get { return _secret_key; }
        }
        /// <summary>
        /// 访问凭证 
        /// </summary>
        public string AccessToken {
            set { _access_token = value; }
            get { return _access_token; }
        }
        /// <summary>
        /// 过期时间（32位时间戳）
        /// </summary>
        public string ExpireDate {
            // The expiry is stored as text rather than a number or date, so any caller comparing
            // it with the current time must parse it first.
            set { _expire_date = value; }
            get { return _expire_date; }
        }
        #endregion Model

    }
}
