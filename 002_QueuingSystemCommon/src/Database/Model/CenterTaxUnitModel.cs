/*
 * Reads and writes rows of the tax_unit table on the central database through the shared
 * CenterDB.Default helper, and turns result rows into CenterTaxUnit objects with the private
 * DataRowToModel mapper. Lookups work by unit code, by region code (resolved through
 * CenterRegionModel to a province, city or district level) or by page with keyword and region
 * filters. Add, Update and Delete also keep the unit's dbserver record in step through
 * CenterDBServerModel. Add, Update, Delete and RefrashTaxUnit call StartTrans on CenterDB.Default
 * and end every path with Commit or Rollback, while the two logical deletes run without a
 * transaction. Every write returns 0 on success, 1 when the tax_unit statement changed no row, and
 * 2 when the dbserver step failed.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using QueuingSystem.Common.Database.Common;
using QueuingSystem.Common.Database.Center;
using QueuingSystem.Common.Utils;
using System.Collections.Generic;

namespace QueuingSystem.Common.Database.Model
{
    /// <summary>
    /// 数据访问类:CenterTaxUnitModel
    /// </summary>
    public class CenterTaxUnitModel
    {
        /// <summary>
        /// 得到对象实体(中心平台)
        /// </summary>
        public static CenterTaxUnit Get(string unit_code)
        {
  
            // Builds a left join so a unit without a dbserver row is still found. Only the first
            // row is mapped, so if several dbserver rows match, the rest are ignored; no row gives
            // null.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select  A.*, B.server ");
            strSql.Append(" from tax_unit A ");
            strSql.Append(" left join dbserver B on A.unit_code = B.unit_code ");
            strSql.Append(" where A.unit_code=@unit_code ");
            SqlParameter[] parameters = {
					new SqlParameter("@unit_code", SqlDbType.NVarChar,50)};
            parameters[0].Value = unit_code;
            DataSet ds = CenterDB.Default.Query(strSql.ToString(), parameters);
            if (ds.Tables[0].Rows.Count > 0)
            {
                return DataRowToModel(ds.Tables[0].Rows[0]);
            }
            else
            {
                return null;
            }
        }

        public static List<CenterTaxUnit> GetTaxUnit(string unit_code)
        {
            // Runs the same join as Get, but maps every matching row and also copies the joined
            // server column into database_ip, which DataRowToModel does not read. An empty list,
            // not null, means no match.
            List<CenterTaxUnit> resultList = new List<CenterTaxUnit>();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ");
            strSql.Append(" A.*, B.server ");
            strSql.Append(" from tax_unit A ");
            strSql.Append(" left join dbserver B on B.unit_code = A.unit_code ");
            strSql.Append(" where A.unit_code = @unit_code");
            SqlParameter[] parameters = {
					new SqlParameter("@unit_code", SqlDbType.NVarChar,50)};
            parameters[0].Value = unit_code;
            DataSet ds = CenterDB.Default.Query(strSql.ToString(), parameters);
            // The Rows[0] null check sits behind the count check, so an empty result is tested by
            // count alone.
            if(ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0]!=null)
            {
                foreach (DataRow row in ds.Tables[0].Rows) 
                {
                    CenterTaxUnit currentUnit = DataRowToModel(row);
                    // When no dbserver row matches, the left join yields DBNull rather than null,
                    // so this test passes and database_ip becomes an empty string.
                    if(row["server"] != null)
                    {
                        currentUnit.database_ip = row["server"].ToString();
                    }
                    resultList.Add(currentUnit);
                }
            }
            return resultList;
        }

        public static List<CenterTaxUnit> GetTaxUnitBySqxjdm(string Sqxjdm)
        {
            // Resolves the region code first, then picks the tax_unit filter from the region's
            // level; an unknown code or a level outside 0 to 2 returns an empty list without
            // querying tax_unit.
            List<CenterTaxUnit> resultList = new List<CenterTaxUnit>();

            CenterRegion region = CenterRegionModel.Get(Sqxjdm);
            if (region == null)
            {
                return resultList;
            }

            // All three parameters are always passed, even when the chosen where clause uses only
            // one or two of them.
            SqlParameter[] parameters = {
					new SqlParameter("@subject_province", SqlDbType.NVarChar,9),
                    new SqlParameter("@subject_city", SqlDbType.NVarChar,9),
                    new SqlParameter("@subject_district", SqlDbType.NVarChar,9)};


            StringBuilder strSql = new StringBuilder();
            strSql.Append("select A.*");
            strSql.Append(" from tax_unit A ");

            // Level 0 treats the code as a province and matches only units tied to that province
            // alone, with no city or district set.
            if (region.level == 0)
            {
                strSql.Append(" where A.subject_province = @subject_province and A.subject_city is null and A.subject_district is null");

                parameters[0].Value = Sqxjdm;
                parameters[1].Value = DBNull.Value;
                parameters[2].Value = DBNull.Value;
            }
            else if (region.level == 1)
            {
                strSql.Append(" where A.subject_province = @subject_province and A.subject_city = @subject_city");

                parameters[0].Value = region.pid;
                parameters[1].Value = Sqxjdm;
                parameters[2].Value = DBNull.Value;
            }
            else if (region.level == 2)
            {
                strSql.Append(" where A.subject_province = @subject_province and A.subject_city = @subject_city and A.subject_district = @subject_district");

                parameters[0].Value = region.provincedm;
                parameters[1].Value = region.pid;
                parameters[2].Value = Sqxjdm;
            }
            else
            {
                return resultList;
            }


            DataSet ds = CenterDB.Default.Query(strSql.ToString(), parameters);
            // No dbserver join here, so database_ip is not filled on these results.
            if (ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0] != null)
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    CenterTaxUnit currentUnit = DataRowToModel(row);
                    resultList.Add(currentUnit);
                }
            }
            return resultList;
        }

        /// <summary>
        /// 是否存在该记录(中心平台)
        /// </summary>
        public static bool Exists(string unit_code)
        {
            // Counts rows with the given code, including rows flagged with del=1 by the logical
            // deletes.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select count(1) from tax_unit");
            strSql.Append(" where unit_code=@unit_code ");

            SqlParameter[] parameters = {
					new SqlParameter("@unit_code", SqlDbType.NVarChar,50)};
            parameters[0].Value = unit_code;
            return CenterDB.Default.Exists(strSql.ToString(), parameters);
        }

        /// <summary>
        /// 增加一条数据(中心平台)
        /// </summary>
        public static int Add(CenterTaxUnit model, string last_update_user)
        {
            // Inserts only the basic unit fields; region, opening hours, flags and statistics are
            // not written here, and last_update_date takes the database server's clock.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into tax_unit(");
            strSql.Append("unit_code,unit_name,unit_address,unit_ip,govt_code,govt_name,last_update_user,last_update_date)");
            strSql.Append(" values (");
            strSql.Append("@unit_code,@unit_name,@unit_address,@unit_ip,@govt_code,@govt_name,@last_update_user,getdate())");

            SqlParameter[] parameters = {
					new SqlParameter("@unit_code", SqlDbType.NVarChar,50),
					new SqlParameter("@unit_name", SqlDbType.NVarChar,-1),
					new SqlParameter("@unit_address", SqlDbType.NVarChar,-1),
					new SqlParameter("@unit_ip", SqlDbType.NVarChar,50),
                    new SqlParameter("@govt_code", SqlDbType.NVarChar,50),
					new SqlParameter("@govt_name", SqlDbType.NVarChar,-1),
					new SqlParameter("@last_update_user", SqlDbType.NVarChar,50)
			};
            parameters[0].Value = model.unit_code;
            parameters[1].Value = model.unit_name;
            parameters[2].Value = model.unit_address;
            // An empty unit_ip falls back to database_ip, so a unit entered with only a database
            // server still gets an IP.
            parameters[3].Value = string.IsNullOrEmpty(model.unit_ip) ? model.database_ip : model.unit_ip;
            parameters[4].Value = model.govt_code;
            parameters[5].Value = model.govt_name;
            parameters[6].Value = last_update_user;

            // The transaction has to be open before the insert, so that a later Rollback can undo
            // the insert when the dbserver step fails.
            CenterDB.Default.StartTrans();

            int rows = CenterDB.Default.ExecuteSql(strSql.ToString(), parameters);
            //如果插入纳税单位信息成功再添加相应的纳税人数据库
            if (rows > 0)
            {
                // A dbserver record is created only when a database server was given; otherwise
                // the unit alone is committed and 0 is returned.
                if (!string.IsNullOrEmpty(model.database_ip))
                {
                    CenterDBServer dbserver = new CenterDBServer();
                    dbserver.unit_code = model.unit_code;
                    dbserver.unit_name = model.unit_name;
                    dbserver.server = model.database_ip;
                    // Database name and user are derived from the unit code, for example "QS1001"
                    // for unit_code "1001"; the password is random.
                    dbserver.dbname = "QS" + model.unit_code;
                    dbserver.dbuser = "QS" + model.unit_code;
                    dbserver.dbpass = EncryptHelper.CreateToken(16);
                    
                    // A false result rolls back the whole transaction, so the new tax_unit row is
                    // removed again and 2 is returned.
                    if (!CenterDBServerModel.Add(dbserver, last_update_user))
                    {
                        CenterDB.Default.Rollback();
                        return 2;//纳税人数据库添加失败
                    }
                    else
                    {
                        CenterDB.Default.Commit();
                        return 0;//添加成功
                    }
                }
                else
                {
                    CenterDB.Default.Commit();
                    return 0;//添加成功
                }
            }
            else
            {
                CenterDB.Default.Rollback();
                return 1;//纳税单位添加失败
            }
        }
        /// <summary>
        /// 更新一条数据(中心平台)
        /// </summary>
        public static int Update(CenterTaxUnit model, string last_update_user)
        {
            // Builds the SET list from fields that are not null, so a null field keeps its stored
            // value while an empty string overwrites it. For example, a model with only unit_name
            // set gives "set unit_name=@unit_name, last_update_user=@last_update_user,
            // last_update_date=getdate()".
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update tax_unit set ");
            if (model.unit_name != null)
                strSql.Append("  unit_name=@unit_name,");
            if(model.unit_address!=null)
                strSql.Append("  unit_address=@unit_address,");
            if (model.unit_ip != null)
                strSql.Append("  unit_ip=@unit_ip,");
            if(model.govt_code!=null)
                strSql.Append("  govt_code=@govt_code,");
            if(model.govt_name!=null)
                strSql.Append("  govt_name=@govt_name,");
            // These two assignments are always present, and last_update_date comes last, so the
            // SET list never ends with a trailing comma.
            strSql.Append("  last_update_user=@last_update_user,");
            strSql.Append("  last_update_date=getdate()");
            strSql.Append(" where unit_code=@unit_code ");

            // All seven parameters are passed whatever the SET list holds; the ones for skipped
            // fields are simply not referenced by the statement.
            SqlParameter[] parameters = {
					new SqlParameter("@unit_name", SqlDbType.NVarChar,-1),
					new SqlParameter("@unit_address", SqlDbType.NVarChar,-1),
					new SqlParameter("@unit_ip", SqlDbType.NVarChar,50),
                    new SqlParameter("@govt_code", SqlDbType.NVarChar,50),
					new SqlParameter("@govt_name", SqlDbType.NVarChar,-1),
					new SqlParameter("@unit_code", SqlDbType.NVarChar,50),
					new SqlParameter("@last_update_user", SqlDbType.NVarChar,50)
			};
            parameters[0].Value = model.unit_name;
            parameters[1].Value = model.unit_address;
            parameters[2].Value = model.unit_ip;
            parameters[3].Value = model.govt_code;
            parameters[4].Value = model.govt_name;
            parameters[5].Value = model.unit_code;
            parameters[6].Value = last_update_user;

            // Opened before the update so a failing dbserver step can undo the tax_unit change as
            // well.
            CenterDB.Default.StartTrans();

            int rows = CenterDB.Default.ExecuteSql(strSql.ToString(), parameters);
            
            //如果更新成功 更新本地服务器信息
            if (rows > 0)
            {
                // Once the unit row is updated, its dbserver record is fetched; a unit without one
                // gets a new record here, named from the unit code like in Add, even if
                // database_ip is empty.
                CenterDBServer model1 = CenterDBServerModel.Get(model.unit_code);
                if (model1 == null)
                {
                    model1 = new CenterDBServer();
                    model1.unit_code = model.unit_code;
                    model1.unit_name = model.unit_name;
                    model1.server = model.database_ip;
                    model1.dbname = "QS" + model.unit_code;
                    model1.dbuser = "QS" + model.unit_code;
                    model1.dbpass = EncryptHelper.CreateToken(16);
                    if (!CenterDBServerModel.Add(model1, last_update_user))
                    {
                        CenterDB.Default.Rollback();
                        return 2;//纳税人数据库添加失败
                    }
                    else
                    {
                        CenterDB.Default.Commit();
                        return 0;//添加成功
                    }
                }
                else
                {
                    // An existing record takes the model's unit_name and database_ip exactly as
                    // given, including null, unlike the tax_unit columns, which skip null fields.
                    model1.unit_name = model.unit_name;
                    model1.server = model.database_ip;
                    if (!CenterDBServerModel.Update(model1, last_update_user))
                    {
                        CenterDB.Default.Rollback();
                        return 2;//纳税人数据库更新失败
                    }
                    else
                    {
                        CenterDB.Default.Commit();
                        return 0;//更新成功
                    }
                }
                
            }
            else
            {
                // No tax_unit row matched the code, so nothing was changed and the empty
                // transaction is rolled back.
                CenterDB.Default.Rollback();
                return 1;//纳税单位更新失败
            }
        }

        /// <summary>
        /// 删除一条数据(中心平台)
        /// </summary>
        public static int Delete(string unit_code)
        {
            // Removes the row for good, unlike DeleteLogic, which only sets del.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from tax_unit ");
            strSql.Append(" where unit_code=@unit_code ");
            SqlParameter[] parameters = {
					new SqlParameter("@unit_code", SqlDbType.NVarChar,50)};
            parameters[0].Value = unit_code;

            CenterDB.Default.StartTrans();

            // The dbserver record is deleted only after a tax_unit row was actually removed, and
            // its failure rolls back the tax_unit delete.
            int rows = CenterDB.Default.ExecuteSql(strSql.ToString(), parameters);
            //如果删除成功 删除服务器配置
            if (rows > 0)
            {
                if (!CenterDBServerModel.Delete(unit_code))
                {
                    CenterDB.Default.Rollback();
                    return 2;//纳税人数据库删除失败
                }
                else
                {
                    CenterDB.Default.Commit();
                    return 0;//删除成功
                }
                  
            }
            else
            {
                // A code that matches no row returns 1 without touching dbserver.
                CenterDB.Default.Rollback();
                return 1;//纳税单位删除失败
            }

        }

        /// <summary>
        /// 删除一条数据(中心平台)（逻辑删除）
        /// </summary>
        public static int DeleteLogic(string unit_code, string last_update_user)
        {
            // Marks the row with del=1 and records who changed it, leaving the row in place so Get
            // and Exists still find it.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update tax_unit set del=1,last_update_user=@last_update_user,last_update_date=getdate() ");
            strSql.Append(" where unit_code=@unit_code ");
            SqlParameter[] parameters = {
					new SqlParameter("@unit_code", SqlDbType.NVarChar,50),
					new SqlParameter("@last_update_user", SqlDbType.NVarChar,50)
			};
            parameters[0].Value = unit_code;
            parameters[1].Value = last_update_user;

            // Runs without StartTrans, so a failing dbserver step returns 2 while the tax_unit row
            // stays flagged.
            int rows = CenterDB.Default.ExecuteSql(strSql.ToString(), parameters);
            //如果删除成功 删除服务器配置
            if (rows > 0)
            {
                if (!CenterDBServerModel.DeleteLogic(unit_code,last_update_user))
                {
                    return 2;//纳税人数据库删除失败
                }
                else
                {
                    return 0;//删除成功
                }
            }
            else
            {
                return 1;//纳税单位删除失败
            }
        }
        /// <summary>
        /// Flags several units at once from a comma-separated code list; each code becomes its own
        /// parameter, so list text never enters the SQL string.
        /// </summary>
        public static int DeleteLogicList(string idlist, string last_update_user)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update tax_unit set del=1,last_update_user=@last_update_user,last_update_date= GETDATE()");
            List<SqlParameter> parameters = new List<SqlParameter>();
            SqlParameter userParameter = new SqlParameter("@last_update_user", SqlDbType.NVarChar, 50);
            // A null user is sent as DBNull, because a parameter whose Value is null is not passed
            // to SQL Server.
            userParameter.Value = (object)last_update_user ?? DBNull.Value;
            parameters.Add(userParameter);

            StringBuilder inList = new StringBuilder();
            // Parses each entry: whitespace is trimmed, empty entries are skipped, and an entry
            // wrapped in single quotes loses them, with doubled quotes reduced to one. For example
            // "'A1', 'B''2',,C3" gives A1 as @id0, B'2 as @id1 and C3 as @id3.
            string[] ids = (idlist ?? string.Empty).Split(',');
            for (int i = 0; i < ids.Length; i++)
            {
                string id = ids[i].Trim();
                if (id.Length == 0)
                {
                    continue;
                }
                if (id.Length >= 2 && id[0] == '\'' && id[id.Length - 1] == '\'')
                {
                    id = id.Substring(1, id.Length - 2).Replace("''", "'");
                }
                // The name takes the entry's original position, so skipped entries leave gaps but
                // names stay unique.
                string name = "@id" + i;
                if (inList.Length > 0)
                {
                    inList.Append(",");
                }
                inList.Append(name);
                SqlParameter idParameter = new SqlParameter(name, SqlDbType.NVarChar, 50);
                idParameter.Value = id;
                parameters.Add(idParameter);
            }
            // No code at all would leave an empty "in ()"; that is a failure like no row updated.
            if (inList.Length == 0)
            {
                return 1;//纳税单位删除失败
            }
            // Every part of the IN list is a generated parameter name, and only the values travel
            // as parameters.
            strSql.Append(" where unit_code in (" + inList.ToString() + ")  ");

            // The update counts as a success when at least one listed code matched, even if others
            // matched nothing.
            int rows = CenterDB.Default.ExecuteSql(strSql.ToString(), parameters.ToArray());
            //如果删除成功 删除服务器配置
            if (rows > 0)
            {
                // The dbserver step receives the raw idlist, not the parsed codes, and also runs
                // outside a transaction, so a failure leaves the tax_unit rows flagged.
                if (!CenterDBServerModel.DeleteLogicList(idlist, last_update_user))
                {
                    return 2;//纳税人数据库删除失败
                }
                else
                {
                    return 0;//删除成功
                }
            }
            else
            {
                return 1;//纳税单位删除失败
            }
        }

        /// <summary>
        /// 得到一个对象实体（通过对象行）
        /// </summary>
        private static CenterTaxUnit DataRowToModel(DataRow row)
        {
            // Each column is read only when the result contains it and it is not DBNull, so the
            // same mapper serves both the A.* queries and the explicit column list of
            // GetListByPage; a null row gives an empty model.
            CenterTaxUnit model = new CenterTaxUnit();
            if (row != null)
            {
                if (row.Table.Columns.Contains("unit_code") && row["unit_code"] != DBNull.Value)
                {
                    model.unit_code = row["unit_code"].ToString();
                }
                if (row.Table.Columns.Contains("unit_name") && row["unit_name"] != DBNull.Value)
                {
                    model.unit_name = row["unit_name"].ToString();
                }
                if (row.Table.Columns.Contains("unit_address") && row["unit_address"] != DBNull.Value)
                {
                    model.unit_address = row["unit_address"].ToString();
                }
                if (row.Table.Columns.Contains("unit_ip") && row["unit_ip"] != DBNull.Value)
                {
                    model.unit_ip = row["unit_ip"].ToString();
                }
                if (row.Table.Columns.Contains("unit_phone") && row["unit_phone"] != DBNull.Value)
                {
                    model.unit_phone = row["unit_phone"].ToString();
                }
                if (row.Table.Columns.Contains("govt_code") && row["govt_code"] != DBNull.Value)
                {
                    model.govt_code = row["govt_code"].ToString();
                }
                if (row.Table.Columns.Contains("govt_name") && row["govt_name"] != DBNull.Value)
                {
                    model.govt_name = row["govt_name"].ToString();
                }
                if (row.Table.Columns.Contains("subject_province") && row["subject_province"] != DBNull.Value)
                {
                    model.subject_province = row["subject_province"].ToString();
                }
                if (row.Table.Columns.Contains("subject_province_name") && row["subject_province_name"] != DBNull.Value)
                {
                    model.subject_province_name = row["subject_province_name"].ToString();
                }
                if (row.Table.Columns.Contains("subject_city") && row["subject_city"] != DBNull.Value)
                {
                    model.subject_city = row["subject_city"].ToString();
                }
                if (row.Table.Columns.Contains("subject_city_name") && row["subject_city_name"] != DBNull.Value)
                {
                    model.subject_city_name = row["subject_city_name"].ToString();
                }
                if (row.Table.Columns.Contains("subject_district") && row["subject_district"] != DBNull.Value)
                {
                    model.subject_district = row["subject_district"].ToString();
                }
                if (row.Table.Columns.Contains("subject_district_name") && row["subject_district_name"] != DBNull.Value)
                {
                    model.subject_district_name = row["subject_district_name"].ToString();
                }
                if (row.Table.Columns.Contains("subject_street") && row["subject_street"] != DBNull.Value)
                {
                    model.subject_street = row["subject_street"].ToString();
                }
                if (row.Table.Columns.Contains("longitude") && row["longitude"] != DBNull.Value)
                {
                    model.longitude = row["longitude"].ToString();
                }
                if (row.Table.Columns.Contains("latitude") && row["latitude"] != DBNull.Value)
                {
                    model.latitude = row["latitude"].ToString();
                }
                if (row.Table.Columns.Contains("business_description") && row["business_description"] != DBNull.Value)
                {
                    model.business_description = row["business_description"].ToString();
                }
                if (row.Table.Columns.Contains("work_time_am") && row["work_time_am"] != DBNull.Value)
                {
                    model.work_time_am = row["work_time_am"].ToString();
                }
                if (row.Table.Columns.Contains("work_time_pm") && row["work_time_pm"] != DBNull.Value)
                {
                    model.work_time_pm = row["work_time_pm"].ToString();
                }
                if (row.Table.Columns.Contains("traffic_routes") && row["traffic_routes"] != DBNull.Value)
                {
                    model.traffic_routes = row["traffic_routes"].ToString();
                }
                if (row.Table.Columns.Contains("visitors_flowrate_flg") && row["visitors_flowrate_flg"] != DBNull.Value)
                {
                    // Numeric columns are converted by int.Parse on their text, so a value that is
                    // not a whole number throws here.
                    model.visitors_flowrate_flg = int.Parse(row["visitors_flowrate_flg"].ToString());
                }
                if (row.Table.Columns.Contains("order_ticket_flg") && row["order_ticket_flg"] != DBNull.Value)
                {
                    // The order_ticket_flg column maps to book_ticket_flg; order_number_day and
                    // order_time_period likewise map to book_ fields further down.
                    model.book_ticket_flg = int.Parse(row["order_ticket_flg"].ToString());
                }
                if (row.Table.Columns.Contains("phone_ticket_flg") && row["phone_ticket_flg"] != DBNull.Value)
                {
                    model.phone_ticket_flg = int.Parse(row["phone_ticket_flg"].ToString());
                }
                if (row.Table.Columns.Contains("ticket_info_flg") && row["ticket_info_flg"] != DBNull.Value)
                {
                    model.ticket_info_flg = int.Parse(row["ticket_info_flg"].ToString());
                }
                if (row.Table.Columns.Contains("today_book_flg") && row["today_book_flg"] != DBNull.Value)
                {
                    model.today_book_flg = int.Parse(row["today_book_flg"].ToString());
                }
                if (row.Table.Columns.Contains("cur_wait_num") && row["cur_wait_num"] != DBNull.Value)
                {
                    model.cur_wait_num = int.Parse(row["cur_wait_num"].ToString());
                }
                if (row.Table.Columns.Contains("average_wait_time") && row["average_wait_time"] != DBNull.Value)
                {
                    model.average_wait_time = int.Parse(row["average_wait_time"].ToString());
                }
                if (row.Table.Columns.Contains("evaluate_wait_time") && row["evaluate_wait_time"] != DBNull.Value)
                {
                    model.evaluate_wait_time = int.Parse(row["evaluate_wait_time"].ToString());
                }
                if (row.Table.Columns.Contains("last_statistical_date") && row["last_statistical_date"] != DBNull.Value)
                {
                    // The date is rendered to text with the current culture and parsed back with
                    // the same culture.
                    model.last_statistical_date = DateTime.Parse(row["last_statistical_date"].ToString());
                }
                if (row.Table.Columns.Contains("order_number_day") && row["order_number_day"] != DBNull.Value)
                {
                    model.book_number_day = int.Parse(row["order_number_day"].ToString());
                }
                if (row.Table.Columns.Contains("order_time_period") && row["order_time_period"] != DBNull.Value)
                {
                    model.book_time_period = row["order_time_period"].ToString();
                }
                if (row.Table.Columns.Contains("del") && row["del"] != DBNull.Value)
                {
                    model.del = int.Parse(row["del"].ToString());
                }
            }
            // The joined server column is not mapped here; GetTaxUnit sets database_ip from it
            // separately.
            return model;
        }

        public static List<CenterTaxUnit> GetListByPage(string keyword, string province, string city, string county, int startIndex, int endIndex)
        {
            // Returns one page of units ordered by govt_code and then unit_code, with province,
            // city and district names joined from region.
            List<CenterTaxUnit> resultlist = new List<CenterTaxUnit>();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT * FROM ( ");
            // ROW_NUMBER starts at 1 and is computed after the filters inside the subquery, so
            // rows are numbered among matching units only.
            strSql.Append("select ROW_NUMBER() OVER(order by A.govt_code, A.unit_code) AS Row, ");
            strSql.Append(" A.unit_code as unit_code, A.unit_name as unit_name, A.unit_ip, A.unit_address, A.unit_phone, A.govt_code, A.govt_name ");
            strSql.Append(", B.server, A.longitude, A.latitude, A.business_description, A.work_time_am, A.work_time_pm, A.traffic_routes ");
            strSql.Append(", A.visitors_flowrate_flg,A.order_ticket_flg,A.phone_ticket_flg,A.ticket_info_flg,A.cur_wait_num,A.average_wait_time,A.evaluate_wait_time,A.last_statistical_date,A.order_number_day,A.order_time_period ");
            strSql.Append(", A.subject_province, C.name as subject_province_name, A.subject_city, D.name as subject_city_name, A.subject_district, E.name as subject_district_name, A.del ");
            strSql.Append(" FROM [tax_unit] A ");
            strSql.Append(" left join dbserver B on A.unit_code = B.unit_code ");
            strSql.Append(" left join region C on A.subject_province = C.id ");
            strSql.Append(" left join region D on A.subject_city = D.id ");
            strSql.Append(" left join region E on A.subject_district = E.id ");
            // "where 1=1" lets each optional filter start with "and" whatever filters come before
            // it.
            strSql.Append("where 1=1 ");

            // The keyword matches anywhere in unit_name or govt_name; an empty keyword adds no
            // filter.
            if (!string.IsNullOrEmpty(keyword))
            {
                strSql.Append(" and (");
                strSql.Append(" A.unit_name like '%' + @keyword + '%' or ");
                strSql.Append(" A.govt_name like '%' + @keyword + '%'");
                strSql.Append(" )");
            }
            // Empty province, city or county values add no condition, and del is never filtered,
            // so logically deleted units are listed too.
            if (!string.IsNullOrEmpty(province))
            {
                strSql.Append(" and ( A.subject_province = @province )");
            }
            if (!string.IsNullOrEmpty(city))
            {
                strSql.Append(" and ( A.subject_city = @city )");
            }
            if (!string.IsNullOrEmpty(county))
            {
                strSql.Append(" and ( A.subject_district = @county )");
            }
            // The bounds are inclusive row numbers, for example startIndex 11 and endIndex 20 give
            // the second page of ten.
            strSql.Append(") TT WHERE TT.Row between " + startIndex + " and " + endIndex);
            strSql.Append(" order by TT.govt_code, TT.unit_code");

            // All four parameters are always passed, including the ones whose filters were left
            // out.
            SqlParameter[] parameters = {
					new SqlParameter("@province", SqlDbType.NVarChar,50),
					new SqlParameter("@city", SqlDbType.NVarChar,50),
                    new SqlParameter("@county", SqlDbType.NVarChar,50),
                    new SqlParameter("@keyword", SqlDbType.NVarChar,-1)
			};
            parameters[0].Value = province;
            parameters[1].Value = city;
            parameters[2].Value = county;
            // The keyword is the only value turned into DBNull here; the region values go in as
            // given.
            parameters[3].Value = (object)keyword ?? DBNull.Value;

            DataSet ds = CenterDB.Default.Query(strSql.ToString(), parameters);
            if (ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    resultlist.Add(DataRowToModel(row));
                }
            }
            return resultlist;
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static int RefrashTaxUnit(CenterTaxUnit model)
        {
            // Stores the unit's latest queue statistics and stamps last_statistical_date with the
            // database server's clock.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update tax_unit set ");
            strSql.Append("  cur_wait_num=@cur_wait_num,");
            strSql.Append("  average_wait_time=@average_wait_time,");
            strSql.Append("  evaluate_wait_time=@evaluate_wait_time,");
            strSql.Append("  last_statistical_date=getdate()");
            strSql.Append(" where unit_code=@unit_code ");

            SqlParameter[] parameters = {
					new SqlParameter("@cur_wait_num", SqlDbType.NVarChar,-1),
					new SqlParameter("@average_wait_time", SqlDbType.NVarChar,-1),
					new SqlParameter("@evaluate_wait_time", SqlDbType.NVarChar,50),
					new SqlParameter("@unit_code", SqlDbType.NVarChar,50)
			};
            parameters[0].Value = model.cur_wait_num;
            parameters[1].Value = model.average_wait_time;
            parameters[2].Value = model.evaluate_wait_time;
            parameters[3].Value = model.unit_code;

            // Wraps the single update so every path ends the transaction: a commit with 0 when a
            // row changed, a rollback with 1 when the code matched nothing.
            CenterDB.Default.StartTrans();

            int rows = CenterDB.Default.ExecuteSql(strSql.ToString(), parameters);

            if (rows > 0)
            {
                CenterDB.Default.Commit();
                return 0;//更新成功
            }
            else
            {
                CenterDB.Default.Rollback();
                return 1;//纳税单位更新失败
            }
        }
    }
}
