/*
 * Turns a coordinate into province, city, district and formatted address by calling Baidu's
 * reverse-geocoding web service. Its JSON reply is read into the nested Location,
 * AddressComponent, Result and BaiduResponse classes. The class also computes the great-circle
 * distance in metres between two coordinates, using the haversine formula on a sphere of radius
 * 6378137 m. The decimal/string distance overload converts and validates its inputs, then
 * delegates to the double overload, which uses Rad to convert degrees.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace QueuingSystem.Common.Utils
{
    public class GPSHelper
    {
        /// <summary>
        /// Metres, so GetDistance results are in metres.
        /// </summary>
        private const double EARTH_RADIUS = 6378137; //地球半径  

        public class Location
        {
            public double lng { get; set; }
            public double lat { get; set; }
        }


        //行政区划信息
        public class AddressComponent
        {
            public string country { get; set; }//国家
            public int country_code { get; set; }//国家代码
            public string country_code_iso { get; set; }//国家码
            public string country_code_iso2 { get; set; }//国家码 ( ISO2字母码)
            public string province { get; set; }//省
            public string city { get; set; }//市
            public int city_level { get; set; }//城市级别	种类：整数 1-8 城市级别 1:市、区级（天津市、永康市） 2:地市级（厦门市、福州市） 3:市级（老河口市） 4: 区级 (荔湾区) 5: 县级 (路南区) 6: 镇级 7:乡级 8:村社级
            public string district { get; set; }//区
            public string town { get; set; }//镇
            public string town_code { get; set; }//镇代码
            public string adcode { get; set; }//行政区划代码
            public string street { get; set; }//街道
            public string street_number { get; set; }//街道门牌号
            public string direction { get; set; }//地址所在的行政区划
            public string distance { get; set; }//自门牌号 距离根据地址解析的结果	种类：字符串	若请求参数传入地址描述支持门牌号或建筑物名的语义化解析，且地址匹配到门牌号或建筑物标准地址，则返回；用于描述匹配到的门牌或建筑物标准地址分别距离用户传入地址描述的直线距离，格式 “XXm or XXkm，单位：米/公里" 示例：“418m”
        }
        //返回结果
        public class Result
        {
            public Location location { get; set; }
            public string formatted_address { get; set; }//结构化地址信息
            public string business { get; set; }//商圈
            public AddressComponent addressComponent { get; set; }//地址解析库
            public List<string> pois { get; set; }//用于输出周边poi列表
            public List<string> roads { get; set; }//用于描述离坐标点最近的道路信息
            public List<string> poiRegions { get; set; }//	用于输出poi行政区划
            public string sematic_description { get; set; }//用于输出当前位置的一个语义化的解释
            public int cityCode { get; set; }//	百度定义的城市ID
        }
        public class BaiduResponse
        {
            /// <summary>
            /// 0 means OK according to the code table below. GetAddressFromGPS does not read this
            /// field.
            /// </summary>
            public int status { get; set; }
            public Result result { get; set; }
        }

        //结果返回码	状态值	说明
        //OK	0	正常
        //APP IS NOT EXIST , AK IS NOT EXIST	240	APP不存在，AK有误请检查再重试
        //APP service DISABLED	241	APP服务被禁用
        //APP_NOT_EXIST	242	APP不存在
        //APP INVALID DOMAIN	243	APP请求IP校验失败
        //APP IP CHECK FAIL	210	IP非法
        //APP MCODE CHECK FAIL	250	所传Mcode值校验失败
        //VerifyMcode_Invalid_Time	254	所传Mcode已经超过服务器配置时间误差范围，请检查设备时间是否正确。

        public static bool GetAddressFromGPS(decimal lng, decimal lat, out string province, out string city, out string district, out string geoaddress)
        {
            try
            {
                string appKey = "YOUR_BAIDU_MAP_AK";
                // The location parameter gives latitude first, then longitude, with coordtype
                // bd09ll.
                string url = "http://api.map.baidu.com/reverse_geocoding/v3/?ak=" + appKey + "&output=json&coordtype=bd09ll&location=" + lat + "," + lng;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                //使用Get方法获取服务器端返回信息
                request.KeepAlive = false;
                //请求方式
                request.Method = "GET";
                request.ContentType = "application/json";
                // GetResponse throws on a network failure or an error HTTP status, and the catch
                // turns this into a false return with empty outputs.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                System.IO.Stream stream = response.GetResponseStream();
                System.IO.StreamReader streamReader = new System.IO.StreamReader(stream, System.Text.Encoding.GetEncoding("utf-8"));
                string retString = streamReader.ReadToEnd();
                //关闭资源
                streamReader.Close();
                stream.Close();
                response.Close();
                request.Abort();
                //解析JSON
                var res = JsonUtils.JsonDeserialize<BaiduResponse>(retString);
                // Success is judged only by the presence of result.addressComponent; the status
                // field is not checked.
                if (res != null && res.result != null && res.result.addressComponent != null)
                {
                    province = res.result.addressComponent.province;
                    city = res.result.addressComponent.city;
                    district = res.result.addressComponent.district;
                    geoaddress = res.result.formatted_address;
                    return true;
                }
                // Every false return sets all four out values to empty strings rather than null.
                province = "";
                city = "";
                district = "";
                geoaddress = "";
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                province = "";
                city = "";
                district = "";
                geoaddress = "";
                return false;
            }
        }

        public static double GetDistance(decimal lat1, decimal lng1, string lat2, string lng2)
        {
            try
            {
                // -1 in either first coordinate, or an empty second coordinate, marks "no
                // location". This case and any conversion failure return -1, which cannot be a
                // real distance.
                if (lat1 == -1 || lng1 == -1 || string.IsNullOrEmpty(lat2) || string.IsNullOrEmpty(lng2))
                {
                    return -1;
                }
                var lat2new = Convert.ToDouble(lat2);
                var lng2new = Convert.ToDouble(lng2);
                return GetDistance(Convert.ToDouble(lat1), Convert.ToDouble(lng1), lat2new, lng2new);
            }
            catch (Exception ex)
            {
                return -1;
            }
        }
        public static double GetDistance(double lat1, double lng1, double lat2, double lng2)
        {
            double radLat1 = Rad(lat1);
            double radLng1 = Rad(lng1);
            double radLat2 = Rad(lat2);
            double radLng2 = Rad(lng2);
            double a = radLat1 - radLat2;
            double b = radLng1 - radLng2;
            // Haversine formula, where a and b are the latitude and longitude differences in
            // radians. Example: from (lat 1, lng 0) to (lat 0, lng 0), a = 0.0174533 and b = 0, so
            // 2·asin(sin(0.0087266)) = 0.0174533 rad, times 6378137 ≈ 111319 m.
            double result = 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(a / 2), 2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Pow(Math.Sin(b / 2), 2))) * EARTH_RADIUS;
            return result;
        }

        /**
         * 经纬度转化成弧度
         */
        private static double Rad(double d)
        {
            // For example, 180 degrees gives π and 90 gives π/2.
            return (double)d * Math.PI / 180.0;
        }
    }
}
