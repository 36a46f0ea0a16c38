/*
 * Holds one property-search condition set as public text and flag fields, and turns some of those
 * fields into short codes for web query parameters. Price, area, house age and room count are each
 * a start/end text pair, and the values in mExceptions mean "no bound". The four range methods
 * join a pair into "start_end", or return empty text when neither side is set. Function, type and
 * county go through exact-match lookups to short codes. Every method reads the fields when it is
 * called, so callers set the fields first and then ask for parameters; nothing is cached.
 */
using System;
using System.Collections.Generic;
using System.Linq; // LINQ

namespace pelrilor
{
    /// <summary>
    /// Field initialisers give a new instance a complete default search: a Taipei district, sale, a
    /// 500 distance and open-ended ranges. Because of this, no string or list field of a freshly
    /// built instance is null.
    /// </summary>
    public class ASCondition // 物件搜尋條件集合
    {
        // SET PROPERTIES AS : 搜尋設定值
        public string name = Consts.COND_BY_LOCATION; // 清單名稱
        /// <summary>
        /// Coordinates are kept as text like the other criteria, so any parsing is left to the code
        /// that reads them.
        /// </summary>
        public string latitude = "0";
        public string longitude = "0";
        public string county = "台北市";
        public string region = "大安區";
        /// <summary>
        /// No method in this class reads this list; GetWebParamWithCounty uses only the single
        /// county field.
        /// </summary>
        public List<ASCheckboxData> regionDataArray = new List<ASCheckboxData>(); // 多區域行政區
        public string street = "";
        public string addr_x = "無路段";
        public string addr_a = "";
        public string addr_b = "";
        public string addr_c = "";
        public string transactionType = "sale";
        public string distance = "500";
        public string priceStart = "0";
        public string priceEnd = "不拘"; // 不拘
        /// <summary>
        /// Utilities.GetAreaCountTypeArray() is called once for every new instance, and its first
        /// entry becomes the default unit.
        /// </summary>
        public string areaCountType = Utilities.GetAreaCountTypeArray()[0]; // [坪|公畝|平方公尺|公頃]
        public string areaStart = "0";
        public string areaEnd = "不拘"; // 不拘
        public string function = "不拘"; // 不拘
        /// <summary>
        /// GetWebParamWithFunction looks only at the single function string, so entries in this
        /// list do not change its result.
        /// </summary>
        public List<ASCheckboxData> functionDataArray = new List<ASCheckboxData>(); // 用途複選
        public string type = "不拘"; // 不拘
        /// <summary>
        /// GetWebParamWithType reads only type, so this list does not affect it.
        /// </summary>
        public List<ASCheckboxData> typeDataArray = new List<ASCheckboxData>(); // 型態複選
        public ASLivingArea livingArea = new ASLivingArea(); // 生活圈
        public string roomNumberStart = "1"; // 最小為一
        public string roomNumberEnd = "不拘"; // 不拘
        public string houseAgeStart = "0";
        public string houseAgeEnd = "不拘"; // 不拘
        public string transactionDateStart = "0";
        public string transactionDateEnd = "不拘"; // 不拘
        public string keyword = "";
        public bool parkingSpace = false; // 是否需要車位
        public bool vr = false; // 是否需要 VR
        public bool showStore = false; // 是否顯示門店
        public bool moreSameHouse = false; // 多戶同一棟
        /// <summary>
        /// limit and simple are also text ("150", "false"), and no method here reads them.
        /// </summary>
        public string limit = "150";
        public string simple = "false";

        /// <summary>
        /// Leaves every field at its initialiser value, including name.
        /// </summary>
        public ASCondition()
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="transactionType">Transaction type.</param>
        public ASCondition(string name, string transactionType = "sale")
        {
            // Field initialisers have already run before this body, so only name and
            // transactionType differ from a default instance.
            this.name = name;
            this.transactionType = transactionType;
        }

        /// <summary>
        /// A start or end equal to one of these counts as "no bound". The match is exact and
        /// case-sensitive, so " 0" or "0.0" counts as a real value. The four range methods share
        /// this list.
        /// </summary>
        private readonly string[] mExceptions = new string[]{ "", "0", "不拘", "以上", "以下" };

        /// <summary>
        /// Example: "500" and "不拘" give "500_0", "0" and "1000" give "0_1000", and two
        /// placeholders, including "0" and "0", give empty text. The both-open check has to come
        /// first; without it, the next branch would produce text such as "0_不拘".
        /// </summary>
        public string GetWebParamWithPrice()
        {
            if (mExceptions.Contains(priceStart) && mExceptions.Contains(priceEnd))
            {
                return "";
            }

            if (mExceptions.Contains(priceStart))
            {
                return ("0" + "_" + priceEnd);
            }

            if (mExceptions.Contains(priceEnd))
            {
                return (priceStart + "_" + "0");
            }

            return (priceStart + "_" + priceEnd);
        }

        /// <summary>
        /// Uses the same rules as the price method on areaStart/areaEnd. The unit in areaCountType
        /// is not part of the output, so "10" and "30" give "10_30" whatever the unit.
        /// </summary>
        public string GetWebParamWithArea()
        {
            if (mExceptions.Contains(areaStart) && mExceptions.Contains(areaEnd))
            {
                return "";
            }

            if (mExceptions.Contains(areaStart))
            {
                return ("0" + "_" + areaEnd);
            }

            if (mExceptions.Contains(areaEnd))
            {
                return (areaStart + "_" + "0");
            }

            return (areaStart + "_" + areaEnd);
        }

        /// <summary>
        /// Follows the same pattern: "0" to "10" gives "0_10", and "20" to "不拘" gives "20_0".
        /// </summary>
        public string GetWebParamWithHouseAge()
        {
            if (mExceptions.Contains(houseAgeStart) && mExceptions.Contains(houseAgeEnd))
            {
                return "";
            }

            if (mExceptions.Contains(houseAgeStart))
            {
                return ("0" + "_" + houseAgeEnd);
            }

            if (mExceptions.Contains(houseAgeEnd))
            {
                return (houseAgeStart + "_" + "0");
            }

            return (houseAgeStart + "_" + houseAgeEnd);
        }

        /// <summary>
        /// Only an open end is rewritten, and the start is passed through as stored. So "1" to "不拘"
        /// gives "1_0" and "1" to "3" gives "1_3". Because "0" is a placeholder, a start of "0"
        /// with an end of "0" gives empty text.
        /// </summary>
        public string GetWebParamWithRoomNumber()
        {
            if (mExceptions.Contains(roomNumberStart) && mExceptions.Contains(roomNumberEnd))
            {
                return "";
            }

            if (mExceptions.Contains(roomNumberEnd))
            {
                return (roomNumberStart + "_" + "0");
            }

            return (roomNumberStart + "_" + roomNumberEnd);
        }

        /// <summary>
        /// Returns "1" only when a parking space is required. False gives empty text rather than a
        /// "0" code.
        /// </summary>
        public string GetWebParamWithParkingSpace()
        {
            if (parkingSpace)
            {
                return "1";
            }

            return "";
        }

        /// <summary>
        /// Matches the string exactly against nine use labels, each giving one code. Any other
        /// value, including the default "不拘" and null, gives empty text.
        /// </summary>
        public string GetWebParamWithFunction()
        {
            if (function == "住宅")
            {
                return "1";
            }
            else if (function == "店面")
            {
                return "2";
            }
            else if (function == "辦公")
            {
                return "3";
            }
            else if (function == "廠房")
            {
                return "4";
            }
            else if (function == "住商")
            {
                return "5";
            }
            else if (function == "車位")
            {
                return "6";
            }
            else if (function == "土地")
            {
                return "7";
            }
            else if (function == "其他")
            {
                return "8";
            }
            else if (function == "農舍")
            {
                return "C";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Six labels map to codes. The default "不拘", null and any unknown label give empty text.
        /// </summary>
        public string GetWebParamWithType()
        {
            if (type == "無電梯公寓")
            {
                return "2";
            }
            else if (type == "電梯大樓")
            {
                return "3";
            }
            else if (type == "透天")
            {
                return "4";
            }
            else if (type == "別墅")
            {
                return "5";
            }
            else if (type == "土地")
            {
                return "11";
            }
            else if (type == "其他")
            {
                return "12";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Twenty-two labels are matched exactly, all written with 台 rather than 臺. Unlike the
        /// other lookups, an unmatched value falls back to "3", the same code as 台北市, which is also
        /// the field's default. So "臺中市", a misspelling or null returns "3", not "9" and not empty
        /// text.
        /// </summary>
        public string GetWebParamWithCounty()
        {
            if (county == "宜蘭縣")
            {
                return "1";
            }
            else if (county == "基隆市")
            {
                return "2";
            }
            else if (county == "台北市")
            {
                return "3";
            }
            else if (county == "新北市")
            {
                return "4";
            }
            else if (county == "桃園市")
            {
                return "5";
            }
            else if (county == "新竹市")
            {
                return "6";
            }
            else if (county == "新竹縣")
            {
                return "7";
            }
            else if (county == "苗栗縣")
            {
                return "8";
            }
            else if (county == "台中市")
            {
                return "9";
            }
            else if (county == "南投縣")
            {
                return "11";
            }
            else if (county == "彰化縣")
            {
                return "12";
            }
            else if (county == "雲林縣")
            {
                return "13";
            }
            else if (county == "嘉義市")
            {
                return "14";
            }
            else if (county == "嘉義縣")
            {
                return "15";
            }
            else if (county == "台南市")
            {
                return "16";
            }
            else if (county == "高雄市")
            {
                return "18";
            }
            else if (county == "屏東縣")
            {
                return "20";
            }
            else if (county == "台東縣")
            {
                return "21";
            }
            else if (county == "花蓮縣")
            {
                return "22";
            }
            else if (county == "澎湖縣")
            {
                return "23";
            }
            else if (county == "金門縣")
            {
                return "24";
            }
            else if (county == "連江縣")
            {
                return "25";
            }
            else
            {
                return "3";
            }
        }
    }
}
