/*
 * Exposes three HTTP endpoints over WCF, each answering with a JSON body carrying retcode and
 * retdesc. SyncConfig decodes a posted database connection string and stores it per unit through
 * CenterDBServerModel. version resolves which package a client product should run for a tenant,
 * falling back to the row whose unit_code is "common", and returns that package. Both version
 * tables live in static lists shared by every session: the first version call fills them, and
 * update reloads them. Exceptions are caught and turned into negative retcodes instead of HTTP
 * faults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using QueuingSystem.Common.Service;
using QueuingSystem.Common.Utils;
using QueuingSystem.Common.Database.Center;
using QueuingSystem.Common.Database.Model;
using System.Data.SqlClient;

namespace QueuingSystem.UpdateService
{
    /// <summary>
    /// PerSession gives each client session its own instance, so the static lists are what carry
    /// the cache across sessions.
    /// </summary>
    [ServiceContract(Namespace = "")]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class UpdateService
    {
        /// <summary>
        /// Cached version rows. Null means not loaded yet, and the next version call loads them.
        /// </summary>
        private static List<CenterVersions> Versions;
        /// <summary>
        /// Cached package rows, matched by product_key and version; they are loaded and refreshed
        /// together with Versions.
        /// </summary>
        private static List<CenterVersionsPackage> Packages;

        /// <summary>
        /// The body becomes a key/value dictionary; if it has no cs key, nothing is stored and OK
        /// is still returned.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "version/syncconfig")]
        public Message SyncConfig(System.IO.Stream stream)
        {
            // Stays 0/OK unless something throws; a failure in decoding, validation or storage
            // becomes -9 with the exception message.
            int code = 0;
            string desc = "OK";
            try
            {
                /*
                 * 保存从主数据库发来的数据库连接信息
                 * `POST`http://ip:port/version/syncconfig
                 */
                string content = ServiceManagr.ReadRequest(stream);
                // Only the body length is logged, because the body holds the encoded connection
                // string.
                Logger.Trace("version/syncconfig 请求，长度：" + (content ?? "").Length);
                var dict = ServiceManagr.AnalysisHttpContent(content);

                if (dict.ContainsKey("cs"))
                {//连接串，经过了DES和Base64加密
                    // cs is Base64-decoded, then DES-decrypted, then parsed as a SQL Server
                    // connection string; a malformed value at any step throws and yields -9.
                    SqlConnectionStringBuilder conn = new System.Data.SqlClient.SqlConnectionStringBuilder(EncryptHelper.DesDecrypt(EncryptHelper.DecodeBase64(dict["cs"])));

                    //单位标识
                    string unit_id = dict.ContainsKey("unit_id") ? dict["unit_id"] : "";
                    //单位名-经过base64加密
                    string unit_name = dict.ContainsKey("unit_name") ? dict["unit_name"] : "";

                    // unit_id keys the stored record, so a missing one aborts before anything is
                    // written; a bad cs has already failed above.
                    if (string.IsNullOrWhiteSpace(unit_id))
                    {
                        throw new Exception("unit_id 为空");
                    }

                    // unit_name is optional and Base64-encoded; an empty value stays empty here.
                    if (!string.IsNullOrWhiteSpace(unit_name))
                    {
                        unit_name = EncryptHelper.DecodeBase64(unit_name);
                    }
                    // Only server, database, user and password are taken from the connection
                    // string; other keywords are dropped.
                    CenterDBServer model = new CenterDBServer()
                    {
                        unit_code = unit_id,
                        unit_name = unit_name,
                        server = conn.DataSource,
                        dbname = conn.InitialCatalog,
                        dbuser = conn.UserID,
                        dbpass = conn.Password
                    };

                    // Insert or update, keyed by unit code.
                    if (!CenterDBServerModel.Exists(unit_id))
                    {
                        CenterDBServerModel.Add(model, "UpdateService");
                    }
                    else
                    {
                        var oldModel = CenterDBServerModel.Get(unit_id);
                        // An empty unit_name keeps the stored name, so a sync without one does not
                        // blank it; the connection fields are always overwritten.
                        if (string.IsNullOrWhiteSpace(model.unit_name))
                        {
                            model.unit_name = oldModel.unit_name;
                        }
                        CenterDBServerModel.Update(model, "UpdateService");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
                code = -9;
                desc = e.Message;
            }
            string json = JsonUtils.JsonSerializer(new { retcode = code, retdesc = desc });
            return WebOperationContext.Current.CreateTextResponse(json, "application/json; charset=utf-8", Encoding.UTF8);
        }

        /// <summary>
        /// Returns retcode, retdesc and versionpack, and versionpack is null whenever retcode is
        /// negative. For example, GET version/TVClient/U1 with no U1 row and a common tvclient_ver
        /// of "2.0" looks up the package with product_key "tvclient" and version "2.0".
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "version/{clientid}/{tenantid}")]
        public Message version(string clientid, string tenantid)
        {
            //配置不存在时返回值
            int code = 0;
            // desc stays empty on success, and code 0 means a package was found.
            string desc = "";
            CenterVersionsPackage pack = null;

            try
            {
                // FaultException marks expected request errors, which are logged at Info with code
                // -1; any other exception gives -9.
                if (string.IsNullOrWhiteSpace(clientid))
                {
                    throw new FaultException("产品标识不能为空。");
                }

                // Lazy load on first use; once set, the lists are not reread until update replaces
                // them.
                if (Versions == null)
                {
                    Versions = CenterVersionsModel.GetList();
                }
                if (Packages == null)
                {
                    Packages = CenterVersionsPackageModel.GetList();
                }
                // A null result is cached as an empty list, so later calls do not retry the load;
                // every call then fails on the missing common row until update runs.
                if (Versions == null) { Versions = new List<CenterVersions>(); }
                if (Packages == null) { Packages = new List<CenterVersionsPackage>(); }

                //获取common版本
                var commonversion = Versions.FirstOrDefault(o => o.unit_code == "common");
                // The common row is required even when the tenant has its own row, because it
                // supplies the per-product fallbacks.
                if (commonversion == null)
                {//common版本不存在时提醒管理员
                    throw new FaultException("未配置common版本，请联系管理员。");
                }

                //租户配置的版本
                var info = Versions.FirstOrDefault(o => o.unit_code == tenantid);
                // tenantid must equal unit_code exactly; with no match, the common row answers for
                // every product.
                if (info == null) //租户版本未配置，则采用公共version表配置的版本。
                {
                    info = commonversion;
                }

                string version = "";
                // Lowering makes clientid case-insensitive, and the lowered form is also the
                // product_key used in the package lookup.
                string product_key = clientid.ToLower();
                // Each product reads its own version column, and a blank tenant column falls back
                // to the common column. For example, a tenant callclient_ver of "" with a common
                // value of "1.2" gives "1.2"; if both are blank, the blank value is what gets
                // looked up.
                switch (product_key)
                {
                    case "callclient":
                        {
                            version = string.IsNullOrWhiteSpace(info.callclient_ver) ? commonversion.callclient_ver : info.callclient_ver;
                        }
                        break;
                    case "androidrankclient":
                        {
                            version = string.IsNullOrWhiteSpace(info.androidrankclient_ver) ? commonversion.androidrankclient_ver : info.androidrankclient_ver;
                        }
                        break;
                    case "windowrankclient":
                        {
                            version = string.IsNullOrWhiteSpace(info.windowrankclient_ver) ? commonversion.windowrankclient_ver : info.windowrankclient_ver;
                        }
                        break;
                    case "tvclient":
                        {
                            version = string.IsNullOrWhiteSpace(info.tvclient_ver) ? commonversion.tvclient_ver : info.tvclient_ver;
                        }
                        break;

                    case "ticketclient":
                        {
                            version = string.IsNullOrWhiteSpace(info.ticketclient_ver) ? commonversion.ticketclient_ver : info.ticketclient_ver;
                        }
                        break;
                    case "syncscreen":
                        {
                            version = string.IsNullOrWhiteSpace(info.syncscreen_ver) ? commonversion.syncscreen_ver : info.syncscreen_ver;
                        }
                        break;
                    case "synczhscreen":
                        {
                            version = string.IsNullOrWhiteSpace(info.synczhscreen_ver) ? commonversion.synczhscreen_ver : info.synczhscreen_ver;
                        }
                        break;
                    case "windowscreen":
                        {
                            version = string.IsNullOrWhiteSpace(info.windowscreen_ver) ? commonversion.windowscreen_ver : info.windowscreen_ver;
                        }
                        break;
                    case "ledaudioserivce":
                        {
                            version = string.IsNullOrWhiteSpace(info.ledaudioserivce_ver) ? commonversion.ledaudioserivce_ver : info.ledaudioserivce_ver;
                        }
                        break;
                    case "dataservice":
                        {
                            version = string.IsNullOrWhiteSpace(info.dataservice_ver) ? commonversion.dataservice_ver : info.dataservice_ver;
                        }
                        break;
                    default:
                        {
                            // Clearing product_key lets the check after the switch reject unknown
                            // products.
                            product_key = "";//错误标识
                        }
                        break;
                }
                if (string.IsNullOrWhiteSpace(product_key))
                {
                    throw new FaultException("未知的产品标识：" + clientid + "。");
                }

                // Product and version must both match exactly, and if several rows match, the
                // first one wins.
                pack = Packages.FirstOrDefault(o => o.product_key == product_key && o.version == version);
                if (pack == null)
                {
                    throw new FaultException(string.Format("此产品所配置的版本不存在。product_key={0},version={1}",
                           product_key, version));
                }
            }
            catch (FaultException e)
            {
                // Expected errors are logged at Info without a stack trace.
                Logger.Info(e.Message);
                code = -1;
                desc = e.Message;
            }
            catch (Exception e)
            {
                Logger.Error(e);
                code = -9;
                desc = e.Message;
            }

            //返回客户端最新的版本信息。
            string json = JsonUtils.JsonSerializer(new { retcode = code, retdesc = desc, versionpack = pack });
            return WebOperationContext.Current.CreateTextResponse(json, "application/json; charset=utf-8", Encoding.UTF8);
        }

        /// <summary>
        /// Reloads both caches from the database so later version calls see new configuration.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "version/update")]
        public Message update()
        {
            // The catch assigns an anonymous object with the same property names and types, so
            // both share one type and the reassignment compiles.
            var result = new { retcode = 0, retdesc = "缓存更新成功" };

            try
            {
                // A null result is stored as null, so the next version call retries the load. If
                // the second load throws, Versions is already replaced while Packages keeps its
                // previous list.
                Versions = CenterVersionsModel.GetList();
                Packages = CenterVersionsPackageModel.GetList();
            }
            catch (Exception e)
            {
                Logger.Error(e);
                result = new { retcode = -1, retdesc = e.Message };
            }

            string json = JsonUtils.JsonSerializer(result);
            return WebOperationContext.Current.CreateTextResponse(json, "application/json; charset=utf-8", Encoding.UTF8);
        }
    }
}
