/*
 * Builds requests for the app's back-end from the shared search condition and posts them with
 * HttpClient. The request bodies are query XML, JSON, form fields or a query string. Replies are
 * not returned; they are broadcast through Xamarin.Forms MessagingCenter. Each public Do… method
 * builds its request synchronously and starts a private async method without awaiting it. That
 * async method makes the HTTP call, parses the reply, updates the shared lists or badge counts
 * and, in most cases, sends a success or failure message. ASRequestManager is a process-wide
 * singleton, so mCondition, the result lists and the menu badges are shared by every caller and
 * every reply.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using System.Json;

namespace pelrilor
{
    /// <summary>
    /// Obtained only through Instance(); the private constructor blocks other instances, and all
    /// state below lives as long as the process. Results arrive as MessagingCenter messages keyed
    /// by Consts names. MessagingCenter does not queue messages, so a listener that subscribes
    /// after a reply has been sent never sees it.
    /// </summary>
    public class ASRequestManager
    {
        /// <summary>
        /// The search condition is read by BuildXmlString, parseHouse, DoTransactedRequest,
        /// GetHTMLStringAsync and the settings check at the moment each of them runs. It is public
        /// and mutable, so it must be filled in before a request starts. Changing it while a reply
        /// is pending changes how parseHouse filters that reply.
        /// </summary>
        public ASCondition mCondition = new ASCondition();

        /// <summary>
        /// Filled by parseHouse: ASHbHouse items for sale searches and ASTransaction items for
        /// price searches. The same list object is cleared and refilled on every reply, and it is
        /// the object sent with N_GET_HOUSES_OK. A subscriber that keeps it will see later replies
        /// replace its contents.
        /// </summary>
        private List<ASHb> mHouseList = new List<ASHb>();
        /// <summary>
        /// Store results, filled by parseHouse when stores are shown and by
        /// GetHBStoreResponseString; each of them clears the list first.
        /// </summary>
        private List<ASHb> mShopList = new List<ASHb>();

        /// <summary>
        /// Maps a region name to its street names for the county last asked for with
        /// DoGetRegionsRequest, and is read by GetStreetsBy. It stays empty until a region reply
        /// has been parsed.
        /// </summary>
        private Dictionary<string, string[]> mRegions = new Dictionary<string, string[]>();

        /// <summary>
        /// Living areas from the last GetLivingArea reply; the list is cleared before each parse
        /// and sent with N_GET_LIVING_AREA.
        /// </summary>
        private List<ASLivingArea> mLivingAreaList = new List<ASLivingArea>();

        /// <summary>
        /// volatile makes the write in Instance() visible to threads that read _instance outside
        /// the lock.
        /// </summary>
        private static volatile ASRequestManager _instance;
        /// <summary>
        /// Guards the one-time creation of the instance.
        /// </summary>
        private static readonly object _lockObj = new Object();    
		/// <summary>
		/// Sent as the deviceToken field with appointment requests; it stays empty unless
		/// SetDeviceToken was called before.
		/// </summary>
		private string mDeviceToken = "";
		/// <summary>
		/// Six menu slots of badge counts; slot mMenuSuggestIndex holds the sum of the search and
		/// suggest unread counts.
		/// </summary>
		int[] mMenuBadges = new int[6];
        /// <summary>
        /// The search and suggest unread counts are kept apart so that either can change and the
        /// shared slot can be recomputed as their sum.
        /// </summary>
        private int mMenuSearchBadge;
        private int mMenuSuggestBadge;
		/// <summary>
		/// Index of the menu slot that shows the combined search and suggest badge.
		/// </summary>
		private int mMenuSuggestIndex = 4;

        private ASRequestManager()
        {
        }

        /// <summary>
        /// Double-checked locking. The outer null test skips the lock once the instance exists. The
        /// inner test stops a thread that waited on the lock from creating a second instance.
        /// </summary>
        public static ASRequestManager Instance()
        {
            if (_instance == null)
            {
                lock (_lockObj)
                {
                    if (_instance == null)
                    {
                        _instance = new ASRequestManager();
                    }
                }
            }

            return _instance;
        }

		public void SetDeviceToken(string deviceToken)
		{
			mDeviceToken = deviceToken;
		}

		public void SetMenuBadge(int position, int badge)
		{
			// Positions of 6 or more are ignored, so an out-of-range slot never reaches the array.
			if (position < mMenuBadges.Length) {
				mMenuBadges [position] = badge;
			}
		}

		public int GetMenuBadge(int position)
		{
			// Slots past the end read as 0, matching the writes that SetMenuBadge ignores.
			if (position < mMenuBadges.Length) {
				return mMenuBadges [position];
			}

			return 0;
		}

		/// <summary>
		/// Returns the stored array itself, not a copy, so a caller writing into it changes the
		/// badges kept here.
		/// </summary>
		public int[] GetMenuBagdes() {
			return mMenuBadges;
		}

        public void SetMenuSearchBadge(int badge)
        {
            mMenuSearchBadge = badge;
            // The shared slot always shows the sum: with search 3 and suggest 2 stored, slot 4
            // becomes 5.
            int newBadge = mMenuSearchBadge + mMenuSuggestBadge;
			SetMenuBadge (mMenuSuggestIndex, newBadge);
		}

		public int GetMenuSearchBadge()
		{
			return mMenuSearchBadge;
		}

        public void SetMenuSuggestBadge(int badge)
        {
            mMenuSuggestBadge = badge;
            // Same recomputation as in SetMenuSearchBadge, so the order in which the two counts
            // are set does not change slot 4.
            int newBadge = mMenuSearchBadge + mMenuSuggestBadge;
			SetMenuBadge (mMenuSuggestIndex, newBadge);
		}

		public int GetMenuSuggestBadge()
		{
			return mMenuSuggestBadge;
		}

		public List<ASHb> GetHouseList()
        {
            return mHouseList;
        }

        public List<ASHb> GetShopList()
        {
            return mShopList;
        }

        public string[] GetStreetsBy(string region) //鎮市區
        {
            // An unknown region, or a region stored with a null array, yields a one-element array
            // holding an empty string, so callers always get at least one entry.
            if (mRegions.Keys.Contains(region))
            {
                string[] streets = mRegions[region];
                if (streets == null)
                {
                    streets = new string[] { "" };
                }

                return streets;
            }

            return new string[] { "" };
        }

        public string AddToXmlString(string xmlstring, ASHbHouse house)
        {
            // Malformed input throws from XDocument.Parse; it is not caught here.
            XElement root = XDocument.Parse(xmlstring).Root;
            XElement newNode = house.ToElement();
            // AddFirst puts the new house at the top of the saved list.
            root.AddFirst(newNode);
            
            // Only the root element is serialized, so an XML declaration in the input is not
            // carried into the result.
            return root.ToString();
        }

        public string CheckAndLimitFromXmlString(string xmlstring, int limit)
        {
            // Elements is a lazy query, so every Count and ElementAt call below reads the tree
            // again as it currently stands.
            IEnumerable<XElement> delNodes = XDocument.Parse(xmlstring).Root.Elements("object");
            if (delNodes.Count() > limit)
            {
                // Deleting from the end backwards keeps the positions of the items not yet
                // removed. Example: with 7 objects and limit 5, k runs 6 then 5, and two elements
                // are removed.
                for (int k = delNodes.Count() - 1; k >= limit; k--)
                {
                    delNodes.ElementAt(k).Remove();
                }
            }

            // A new objects root is built from the remaining elements. They still belong to the
            // parsed document, so XContainer.Add clones them into the new root. Any child of the
            // old root that is not an object element is dropped.
            XElement root = new XElement("objects");
            root.Add(delNodes);

            return root.ToString();
        }

        public string RemoveFromXmlString(string xmlstring, ASHbHouse house)
        {
            // Finds the first object whose id child equals house.uid. An object with no id child
            // makes Element return null, so reading .Value throws.
            IEnumerable<XElement> nodes = XDocument.Parse(xmlstring).Root.Elements("object");

            foreach (XElement node in nodes)
            {
                if (node.Element("id").Value == house.uid)
                {
                    node.Remove();
                    // The break comes right after Remove because the lazy query is being
                    // enumerated while the tree under it has just changed.
                    break;
                }
            }

            XElement root = new XElement("objects");
            // The query is evaluated again here, so the removed element is no longer among the
            // copied nodes. If no id matched, every object is kept unchanged.
            root.Add(nodes);

            return root.ToString();
        }

        public string ReplaceFromXmlString(string xmlstring, ASHbHouse house)
        {
            IEnumerable<XElement> nodes = XDocument.Parse(xmlstring).Root.Elements("object");

            foreach (XElement node in nodes)
            {
                if (node.Element("id").Value == house.uid)
                {
                    XElement newNode = house.ToElement();
                    // ReplaceWith keeps the replaced house at the same position in the list. The
                    // loop then breaks, for the same reason as in RemoveFromXmlString.
                    node.ReplaceWith(newNode);

                    break;
                }
            }

            XElement root = new XElement("objects");
            // Re-reading the query here picks up the replacement element, not the old one.
            root.Add(nodes);

            return root.ToString();
        }

        /// <summary>
        /// Parses every object element into an ASHbHouse with no filtering, unlike parseHouse, and
        /// returns a new list without touching mHouseList.
        /// </summary>
        public List<ASHb> ParseHouse(string xmlstring)
        {
            List<ASHb> list = new List<ASHb>();
            IEnumerable<XElement> nodes = XDocument.Parse(xmlstring).Root.Elements("object");
            foreach (XElement item in nodes)
            {
                ASHbHouse house = new ASHbHouse();
                house.parse(item);
                list.Add(house);
            }

            return list;
        }

        /// <summary>
        /// Refills mHouseList and mShopList from a reply's object elements, and
        /// mCondition.transactionType decides how each element is read. For sale, plain objects
        /// become houses and objects with an HBShop child become stores. For price, objects become
        /// transactions and are kept only if they pass the region and building-type filters. Any
        /// other transaction type leaves both lists empty. Exceptions are swallowed, so a failure
        /// part-way leaves the items read up to that point.
        /// </summary>
        private void parseHouse(IEnumerable<XElement> nodes)
        {
            try 
            {
                // Clearing first makes each reply replace the earlier results instead of adding to
                // them.
                this.mHouseList.Clear();
                this.mShopList.Clear();

                string transactionType = this.mCondition.transactionType;
                bool showStore = this.mCondition.showStore;
                foreach (XElement item in nodes)
                {
                    if (transactionType == "sale")
                    {
                        if (item.Element("HBShop") == null)
                        { 
                            var houseItem = new ASHbHouse();
                            houseItem.parse(item);

                            // Sale results drop any item whose own type is rent, even when the
                            // server returns it.
                            if (houseItem.type != "rent")
                            {
                                this.mHouseList.Add(houseItem);
                              
                            }
                           
                        }
                        else if (showStore)
                        {
                            // Store elements are parsed only when mCondition.showStore is set;
                            // otherwise they are skipped.
                            var storeItem = new ASHbStore();
                            storeItem.parse(item);
                            this.mShopList.Add(storeItem);
                        }
                    }
                    else if (transactionType == "price" && item.Element("HBShop") == null)
                    {
                        ASTransaction transaction = new ASTransaction();
                        transaction.parse(item);
                        var transactionAddress = transaction.address;
                        var region = mCondition.region;
                        var street = mCondition.street;

                        // By-location queries keep every transaction. By-region queries keep a
                        // transaction only if its address contains both the region text and the
                        // street text. string.Contains with an empty string is true, so an empty
                        // street matches every address in the region. Any other condition name
                        // keeps nothing.
                        if (mCondition.name == Consts.COND_BY_LOCATION || 
                            (mCondition.name == Consts.COND_BY_REGION &&    
                             transactionAddress.Contains(region) &&
                             transactionAddress.Contains(street)))
                        {
                            string transBuildingType = transaction.buildingType;

                            // The building-type filter keeps a transaction if any checked box
                            // matches it. Two titles map to the server's wording: 無電梯公寓 matches 公寓
                            // and 電梯大樓 matches 大廈. Any other title must equal the building type
                            // exactly.
                            List<ASCheckboxData> arrData = mCondition.typeDataArray;
                            // countOn counts the checked boxes visited. It stays 0 only when the
                            // array is null or no box is checked, and in that case the type filter
                            // does not apply.
                            int countOn = 0;
                            if (arrData != null)
                            {
                                foreach (ASCheckboxData checkBoxData in arrData)
                                {
                                    if (checkBoxData.isOn)
                                    {
                                        countOn++;

                                        string typeTitle = checkBoxData.title;

                                        if (typeTitle.Equals("無電梯公寓") && transBuildingType.Equals("公寓"))
                                        {
                                            this.mHouseList.Add(transaction);
                                            // Each branch breaks on its first match, so a
                                            // transaction is added at most once.
                                            break;
                                        }
                                        else if (typeTitle.Equals("電梯大樓") && transBuildingType.Equals("大廈"))
                                        {
                                            this.mHouseList.Add(transaction);
                                            break;
                                        }
                                        else if (typeTitle.Equals(transBuildingType))
                                        {
                                            this.mHouseList.Add(transaction);
                                            break;
                                        }
                                    }
                                }
                            }

                            // With no checked type, every transaction is kept. If boxes are
                            // checked but none match, the transaction is dropped. Example: with
                            // only 電梯大樓 checked and building type 公寓, countOn is 1, nothing
                            // matched and nothing is added.
                            if (countOn == 0)
                            {
                                this.mHouseList.Add(transaction);
                            }
                        }
                    }
                }

            }
            catch (Exception) 
            {
            }
        }

        /// <summary>
        /// Builds the house-search query XML by concatenating strings in a fixed order. The order
        /// is: name, then the location or region conditions, transactionType, the checked types for
        /// sale, the limit, and finally the filters specific to sale or price. isSingleRegionQuery
        /// makes a sale search send a single region element instead of one per checked region.
        /// </summary>
        public string BuildXmlString(bool isSingleRegionQuery)
        {
            string requestXmlString = "<query tag=\"23434567\">" + "<name>" + this.mCondition.name + "</name>";

            requestXmlString += "<conditions>";
            if (this.mCondition.name == Consts.COND_BY_LOCATION)
            {
                // Location searches send the condition's coordinates with a fixed distance value
                // of 2500.
                requestXmlString += "<condition name=\"latitude\">" + this.mCondition.latitude + "</condition>" + "<condition name=\"longitude\">" + this.mCondition.longitude + "</condition>";
                requestXmlString += "<condition name=\"distance\">2500</condition>";
            }
            else if (this.mCondition.name == Consts.COND_BY_REGION)
            {
                requestXmlString += "<condition name=\"county\">" + this.mCondition.county + "</condition>";

                string transactionType = this.mCondition.transactionType;
                // A multi-region sale search sends one region condition per checked box; for
                // example, regions A and B checked give two region elements. A single-region sale
                // query, and every price query, send mCondition.region instead.
                if (transactionType == "sale" && !isSingleRegionQuery)
                { 
                    var regionDataArray = this.mCondition.regionDataArray;
                    if (regionDataArray != null)
                    {
                        foreach (ASCheckboxData checkboxData in regionDataArray)
                        {
                            if (checkboxData.isOn)
                            {
                                requestXmlString += "<condition name=\"region\">";
                                requestXmlString += checkboxData.title;
                                requestXmlString += "</condition>";
                            }
                        }
                    }
                }
                else 
                { 
                    requestXmlString += "<condition name=\"region\">" + this.mCondition.region + "</condition>";

                    // Price queries under a region condition also carry the street in this block.
                    if (transactionType == "price")
                    {
                        requestXmlString += "<condition name=\"street\">" + this.mCondition.street + "</condition>";
                    }
                }
                
            }

            requestXmlString += "<condition name=\"transactionType\">";
            requestXmlString += this.mCondition.transactionType;
            requestXmlString += "</condition>";

            if (this.mCondition.transactionType == "sale")
            {
                var typeDataArray = this.mCondition.typeDataArray;
                if (typeDataArray != null)
                {
                    foreach (ASCheckboxData checkboxData in typeDataArray)
                    {
                        if (checkboxData.isOn)
                        {
                            requestXmlString += "<condition name=\"type\">";
                            requestXmlString += checkboxData.title;
                            requestXmlString += "</condition>";
                        }
                    }
                }
            }

            // Region searches always ask for at most 1000 results; other searches use
            // mCondition.limit.
            if (this.mCondition.name == Consts.COND_BY_REGION)
            {
                requestXmlString += "<condition name=\"limit\">1000</condition>";
            }
            else 
            {
                requestXmlString += "<condition name=\"limit\">";
                requestXmlString += this.mCondition.limit;
                requestXmlString += "</condition>";
            }

            // The price, area, function, room, age, living-area, keyword and flag conditions apply
            // only to sale searches.
            if (this.mCondition.transactionType == "sale")
            {
                requestXmlString += "<condition name=\"priceStart\">";
                requestXmlString += this.mCondition.priceStart;
                requestXmlString += "</condition>";

                requestXmlString += "<condition name=\"priceEnd\">";
                requestXmlString += this.mCondition.priceEnd;
                requestXmlString += "</condition>";

                requestXmlString += "<condition name=\"areaCountType\">";// 1坪數 0平方公尺
                requestXmlString += this.mCondition.areaCountType;
                requestXmlString += "</condition>";

                requestXmlString += "<condition name=\"areaStart\">";
                requestXmlString += this.mCondition.areaStart;
                requestXmlString += "</condition>";

                requestXmlString += "<condition name=\"areaEnd\">";
                requestXmlString += this.mCondition.areaEnd;
                requestXmlString += "</condition>";
                
                var functionDataArray = this.mCondition.functionDataArray;
                if (functionDataArray != null)
                {
                    foreach (ASCheckboxData checkboxData in functionDataArray)
                    {
                        if (checkboxData.isOn)
                        {
                            requestXmlString += "<condition name=\"function\">";
                            requestXmlString += checkboxData.title;
                            requestXmlString += "</condition>";
                        }
                    }
                }

                // Rooms are sent only when they differ from the default range of 1 to 不拘, so an
                // untouched room filter adds nothing to the query.
                if (this.mCondition.roomNumberStart != "1" ||
                    this.mCondition.roomNumberEnd != "不拘")
                {
                    requestXmlString += "<condition name=\"roomNumberStart\">";
                    requestXmlString += this.mCondition.roomNumberStart;
                    requestXmlString += "</condition>";
                    requestXmlString += "<condition name=\"roomNumberEnd\">";
                    requestXmlString += this.mCondition.roomNumberEnd;
                    requestXmlString += "</condition>";
                }

                // House age follows the same rule, with 0 to 不拘 as the default range.
                if (this.mCondition.houseAgeStart != "0" ||
                    this.mCondition.houseAgeEnd != "不拘")
                {
                    requestXmlString += "<condition name=\"houseAgeStart\">";
                    requestXmlString += this.mCondition.houseAgeStart;
                    requestXmlString += "</condition>";

                    requestXmlString += "<condition name=\"houseAgeEnd\">";
                    requestXmlString += this.mCondition.houseAgeEnd;
                    requestXmlString += "</condition>";
                }
                
                // An empty living-area number means none was chosen; livingArea itself has to be
                // non-null here or this line throws.
                if (this.mCondition.livingArea.num != "")
                {
                    requestXmlString += "<condition name=\"livingArea\">";
                    requestXmlString += this.mCondition.livingArea.num;
                    requestXmlString += "</condition>";
                }

                if (this.mCondition.keyword != "")
                {
                    requestXmlString += "<condition name=\"keyword\">";
                    // XText.ToString escapes characters such as < and & in the keyword, so the
                    // keyword cannot break the surrounding XML.
                    requestXmlString += new XText(this.mCondition.keyword).ToString();
                    requestXmlString += "</condition>";
                }

                // The parking and VR flags are sent as empty condition elements; the element being
                // present is the value.
                if (this.mCondition.parkingSpace)
                {
                    requestXmlString += "<condition name=\"parkingSpace\">";
                    requestXmlString += "</condition>";
                }

                if (this.mCondition.vr)
                {
                    requestXmlString += "<condition name=\"vr\">";
                    requestXmlString += "</condition>";
                }
            }
            else if (this.mCondition.transactionType == "price")
            {
                // Price queries add each address part only when it is set.
                if (this.mCondition.street != "")
                {
                    requestXmlString += "<condition name=\"street\">";
                    requestXmlString += this.mCondition.street;
                    requestXmlString += "</condition>";
                }

                // addr_x is left out when it holds 無路段.
                if (this.mCondition.addr_x != "無路段")
                {
                    requestXmlString += "<condition name=\"addr_x\">";
                    requestXmlString += this.mCondition.addr_x;
                    requestXmlString += "</condition>";
                }

                if (this.mCondition.addr_a != "")
                {
                    requestXmlString += "<condition name=\"addr_a\">";
                    requestXmlString += this.mCondition.addr_a;
                    requestXmlString += "</condition>";
                }

                if (this.mCondition.addr_b != "")
                {
                    requestXmlString += "<condition name=\"addr_b\">";
                    requestXmlString += this.mCondition.addr_b;
                    requestXmlString += "</condition>";
                }

                if (this.mCondition.addr_c != "")
                {
                    requestXmlString += "<condition name=\"addr_c\">";
                    requestXmlString += this.mCondition.addr_c;
                    requestXmlString += "</condition>";
                }

                // The date range is sent only when its end is not 不拘; when it is sent, the start
                // goes with it even if unchanged.
                if (this.mCondition.transactionDateEnd != "不拘")
                {
                    requestXmlString += "<condition name=\"transactionDateStart\">";
                    requestXmlString += this.mCondition.transactionDateStart;
                    requestXmlString += "</condition>";

                    requestXmlString += "<condition name=\"transactionDateEnd\">";
                    requestXmlString += this.mCondition.transactionDateEnd;
                    requestXmlString += "</condition>";
                }
            }

            requestXmlString += "</conditions></query>";

            return requestXmlString;
        }

        private string ReplaceHexadecimalSymbols(string txt)
        {
            // Matches the C0 control characters that XML 1.0 forbids: U+0000–U+0008, U+000B,
            // U+000C and U+000E–U+001F. Tab, line feed and carriage return are kept. Stripping the
            // rest lets XDocument.Parse accept replies that contain them.
            string r = "[\x00-\x08\x0B\x0C\x0E-\x1F]";
            return Regex.Replace(txt, r, "", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Starts a house search from mCondition. The returned task is discarded, so this catch
        /// only sees errors thrown while the XML is built; network and parse errors are handled
        /// inside GetResponseString. tag comes back with N_GET_HOUSES_REQUEST_TAG so the caller can
        /// match the reply to its request.
        /// </summary>
        public void DoHbHouseRequest(int tag = -1, bool isSingleRegionQuery = false, bool isGetDateGroup = false)
        {
            try
            {
                string requestXmlString = this.BuildXmlString(isSingleRegionQuery);
                _ = this.GetResponseString(requestXmlString, tag, isGetDateGroup);
            }
            catch (Exception)
            { 
                MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
            }
        }

        public void DoHbHouseRequest(string[] ids, bool isGetDateGroup = false)
        {
            try
            {
                DateTime now = DateTime.Now;

                // The query tag is GetObjectsById followed by the current local time as 14 digits
                // in the yyyyMMddHHmmss pattern.
                string dateTimeStr = string.Format("{0:yyyyMMddHHmmss}", now);

                string requestXmlString = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
                requestXmlString += "<query tag=\"GetObjectsById" + dateTimeStr + "\">";

                requestXmlString += "<name>GetObjectsById</name><conditions>";
                // Each id becomes its own condition; an empty array sends a query with no
                // conditions.
                foreach (string idstr in ids)
                {
                    requestXmlString += "<condition name=\"id\">" + idstr + "</condition>";
                }
                requestXmlString += "</conditions></query>";

                // The reply passes through the same parseHouse filtering as a normal search, with
                // tag 0.
                _ = this.GetResponseString(requestXmlString, 0, isGetDateGroup);
            }
            catch (Exception)
            { 
                MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
            }
        }

        /// <summary>
        /// Posts the query to HOST_01 and reads objects/object from the reply. Every ampersand is
        /// removed and control characters are stripped before parsing, so a stray &amp; cannot make
        /// XDocument.Parse throw. After parseHouse has refilled mHouseList, it sends either the
        /// plain list or the date groups, then the tag message. A non-success status or any
        /// exception sends N_GET_HOUSES_FAILED instead. The task's result is null on every path.
        /// </summary>
        private async Task<string> GetResponseString(string requestXML, int tag = 0, bool isGetDateGroup = false)
        {
            try
            {
                HttpClient client = new HttpClient();
                // The whole query travels as one URL-encoded form field named param1.
                var values = new[] { new KeyValuePair<string, string>("param1", requestXML) };                                     
                var content = new FormUrlEncodedContent(values); 
                var response = await client.PostAsync(Consts.HOST_01, content);
                if (response.IsSuccessStatusCode)
                {
                    string resStr = response.Content.ReadAsStringAsync().Result;
                    resStr = resStr.Replace("&", "");
                    resStr = ReplaceHexadecimalSymbols(resStr);
                    IEnumerable<XElement> items = XDocument.Parse(resStr).
                                              Root.
                                              Element("objects").
                                              Elements("object");
                    this.parseHouse(items);

                    // Date grouping sorts houses newest first and starts a new ASHbDate whenever
                    // UpdateTimeFormat changes. A group is added to dateArray when the next
                    // different time appears, or after the last house. Example: times A, A, B give
                    // group A with two houses, marked expanded because it is the first group, then
                    // group B with one house.
                    if (isGetDateGroup)
                    {
                        List<ASHbDate> dateArray = new List<ASHbDate>();
                        if (this.mHouseList != null)
                        {
                            int index = 0;
                            string updateTime = "";
                            ASHbDate hbDate = null;
                            List<ASHb> houseArray = this.OrderBy(Consts.SORT_BY_HOUSE_TIME_DESC, this.mHouseList);
                            int count = houseArray.Count;
                            foreach (ASHb house in houseArray)
                            {
                                string visibleTime = house.UpdateTimeFormat();
                                if (updateTime == "" || updateTime != visibleTime)
                                {
                                    if (updateTime != "" && updateTime != visibleTime)
                                    {
                                        dateArray.Add(hbDate);
                                    }
                                    updateTime = visibleTime;

                                    hbDate = new ASHbDate();
                                    hbDate.update_date = updateTime;
                                    if (dateArray.Count == 0)
                                    {
                                        hbDate.isExpand = true;
                                    }
                                }

                                if (hbDate != null)
                                {
                                    hbDate.groups.Add(house);
                                    // count == index + 1 marks the last house, whose open group
                                    // has no later time to close it.
                                    if (count == index + 1)
                                    {
                                        dateArray.Add(hbDate);
                                    }
                                }

                                index++;
                            }
                        }

                        // An empty result gives an empty dateArray, which is still sent with the
                        // OK message.
                        MessagingCenter.Send(this, Consts.N_GET_HOUSES_BY_DATE_OK, dateArray);
                    }
                    else 
                    { 
                        MessagingCenter.Send(this, Consts.N_GET_HOUSES_OK, mHouseList);
                    }

                    // The tag message is sent after the data message, in both the plain and the
                    // grouped case.
                    MessagingCenter.Send(this, Consts.N_GET_HOUSES_REQUEST_TAG, tag);

                }
                else
                {
                    MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
                }
            }
            catch (Exception)
            {
                MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
            }

            return null;
        }

        /// <summary>
        /// Starts a nearby-transactions query. It sends the location with distance 2500, the
        /// checked types, the optional date range and a fixed transactionType condition of 0. The
        /// reply goes through parseHouse, which still branches on mCondition.transactionType. So
        /// what kind of items it produces depends on the current condition, not on this request.
        /// </summary>
        public void DoTransactedRequest(int tag = -1)
        {
            try
            {
                string requestXmlString = "<query tag=\"23434567\">";


                requestXmlString += "<name>GetTransactedObjects</name><conditions><condition name=\"latitude\">" + this.mCondition.latitude + "</condition><condition name=\"longitude\">" + this.mCondition.longitude + "</condition>";
                requestXmlString += "<condition name=\"distance\">2500</condition>";

                var typeDataArray = this.mCondition.typeDataArray;
                if (typeDataArray != null)
                {
                    foreach (ASCheckboxData checkboxData in typeDataArray)
                    {
                        if (checkboxData.isOn)
                        {
                            requestXmlString += "<condition name=\"type\">";
                            requestXmlString += checkboxData.title;
                            requestXmlString += "</condition>";
                        }
                    }
                }

                if (this.mCondition.transactionDateEnd != "不拘")
                {
                    requestXmlString += "<condition name=\"transactionDateStart\">";
                    requestXmlString += this.mCondition.transactionDateStart;
                    requestXmlString += "</condition>";

                    requestXmlString += "<condition name=\"transactionDateEnd\">";
                    requestXmlString += this.mCondition.transactionDateEnd;
                    requestXmlString += "</condition>";
                }

                requestXmlString += "<condition name=\"transactionType\">0</condition>";

                requestXmlString += "</conditions></query>";

                _ = this.GetTransactResponseString(requestXmlString, tag);

            }
            catch (Exception)
            {
                MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
            }
        }

        /// <summary>
        /// Same flow as GetResponseString, but it reads transactedObjects/transactedObject and
        /// always sends the plain list, never date groups.
        /// </summary>
        private async Task<string> GetTransactResponseString(string requestXML, int tag)
        {
            try
            {
                HttpClient client = new HttpClient();
                var values = new[] { new KeyValuePair<string, string>("param1", requestXML) };
                var content = new FormUrlEncodedContent(values); 
                var response = await client.PostAsync(Consts.HOST_01, content);
                if (response.IsSuccessStatusCode)
                {
                    string resStr = response.Content.ReadAsStringAsync().Result;
                    resStr = resStr.Replace("&", "");
                    resStr = ReplaceHexadecimalSymbols(resStr);

                    IEnumerable<XElement> items = XDocument.Parse(resStr).
                                              Root.
                                              Element("transactedObjects").
                                              Elements("transactedObject");
                    this.parseHouse(items);

                    MessagingCenter.Send(this, Consts.N_GET_HOUSES_OK, mHouseList);

                    MessagingCenter.Send(this, Consts.N_GET_HOUSES_REQUEST_TAG, tag);

                }
                else
                {
                    MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
                }
            }
            catch (Exception)
            {
                MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
            }

            return null;
        }


        public void DoGetHbStoreRequest(double latitude, double longitude, string activity_id)
        {
            try
            {
                string requestXmlString = "<query tag=\"23434567\">" + "<name>GetStoresByLocation</name>";
                requestXmlString += "<conditions>";
                // Coordinates are formatted with the invariant culture, so the decimal separator
                // is a dot on every device locale; 25.03 stays 25.03 and never becomes 25,03.
                requestXmlString += "<condition name=\"latitude\">" + latitude.ToString(CultureInfo.InvariantCulture) + "</condition>" + "<condition name=\"longitude\">" + longitude.ToString(CultureInfo.InvariantCulture) + "</condition>";

                // The activity condition is added only for a non-null, non-empty id.
                if (activity_id != null && !activity_id.Equals(""))
                {
                    requestXmlString += "<condition name=\"activity\">";
                    requestXmlString += activity_id;
                    requestXmlString += "</condition>";
                }

                requestXmlString += "</conditions></query>";

                _ = this.GetHBStoreResponseString(requestXmlString);
            }
            catch (Exception)
            {
                MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
            }
        }

        /// <summary>
        /// Clears mShopList, fills it with every store element without filtering and sends it with
        /// N_GET_HB_STORE. Failures reuse the house failure message.
        /// </summary>
        private async Task<string> GetHBStoreResponseString(string requestXML)
        { 
            try
            {
                var values = new[] { new KeyValuePair<string, string>("param1", requestXML) };
                var content = new FormUrlEncodedContent(values);
                var response = await new HttpClient().PostAsync(Consts.HOST_01, content);
                if (response.IsSuccessStatusCode)
                {
                    string resStr = response.Content.ReadAsStringAsync().Result;
                    resStr = resStr.Replace("&", "");
                    resStr = ReplaceHexadecimalSymbols(resStr);
                    IEnumerable<XElement> items = XDocument.Parse(resStr).
                                              Root.
                                              Element("stores").
                                              Elements("store");

                    mShopList.Clear();
                    foreach (XElement item in items)
                    {
                        var storeItem = new ASHbStore();
                        storeItem.parse(item);
                        mShopList.Add(storeItem);
                    }

                    MessagingCenter.Send(this, Consts.N_GET_HB_STORE, mShopList);
                }
                else
                {
                    MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
                }
            }
            catch (Exception)
            {
                MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
            }

            return null;
        }

        public void DoGetLivingAreaRequest(string county, string region)
        { 
            try
            {
                // Unlike the search queries, this one begins with an XML declaration.
                string requestXmlString = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                                          "<query tag=\"23434567\">" +
                                          "<name>GetLivingArea</name><conditions>";

                requestXmlString += "<condition name=\"county\">" + county + "</condition>" + "<condition name=\"region\">" + region + "</condition>";

                requestXmlString += "</conditions></query>";

                _ = this.GetLivingAreaResponseString(requestXmlString);
            }
            catch (Exception)
            {
                MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
            }
        }

        /// <summary>
        /// The root may hold several living_areas containers; the living_area entries of all of
        /// them are flattened into one list. A missing num or name child throws, sends the failure
        /// message and leaves the list partly filled.
        /// </summary>
        private async Task<string> GetLivingAreaResponseString(string requestXML)
        { 
            try
            {
                var values = new[] { new KeyValuePair<string, string>("param1", requestXML) };                  
                var content = new FormUrlEncodedContent(values);
                var response = await new HttpClient().PostAsync(Consts.HOST_01, content);
                if (response.IsSuccessStatusCode)
                {
                	string resStr = response.Content.ReadAsStringAsync().Result;
                    resStr = resStr.Replace("&", "");
                    resStr = ReplaceHexadecimalSymbols(resStr);
                    IEnumerable<XElement> items = XDocument.Parse(resStr).
                                              Root.
                                              Elements("living_areas");

                    // Cleared before parsing, so each reply replaces the previous areas.
                    mLivingAreaList.Clear();

                    foreach (XElement areas in items)
                    {
                        IEnumerable<XElement> nodes = areas.Elements("living_area");

                        foreach (XElement node in nodes)
                        {
                            ASLivingArea areaItem = new ASLivingArea();
                            areaItem.num = node.Element("num").Value;
                            areaItem.name = node.Element("name").Value;

                            mLivingAreaList.Add(areaItem);
                        }
                    }

                    MessagingCenter.Send(this, Consts.N_GET_LIVING_AREA, mLivingAreaList);
                }
                else
                {
                    MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
                }

            }
            catch (Exception)
            { 
                MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
            }

            return null;
        }

        /// <summary>
        /// Region and street lookup for one county. Errors while building the query are ignored,
        /// and no failure message exists for this request.
        /// </summary>
        public void DoGetRegionsRequest(string county)
        { 
            try
            {
                string requestXmlString = "<query tag=\"23434567\">"  +
                                          "<name>GetRegions</name><conditions>";

                requestXmlString += "<condition name=\"county\">" + county + "</condition>";

                requestXmlString += "</conditions></query>";

                _ = this.GetRegionsResponseString(requestXmlString);
            }
            catch (Exception)
            { 
            }
        }

        /// <summary>
        /// Reads county/regions/region and rebuilds mRegions with each region's street names.
        /// Dictionary.Add throws on a repeated region name, and a region without a streets child
        /// throws too. Either case ends in the empty catch, with mRegions partly rebuilt and no
        /// N_GET_REGIONS sent. A non-success status sends nothing either.
        /// </summary>
        private async Task<string> GetRegionsResponseString(string requestXML)
        {
            try
            {
                var values = new[] { new KeyValuePair<string, string>("param1", requestXML) };                 
                var content = new FormUrlEncodedContent(values);
                var response = await new HttpClient().PostAsync(Consts.HOST_01, content);
                if (response.IsSuccessStatusCode)
                {
                	string resStr = response.Content.ReadAsStringAsync().Result;
                    resStr = resStr.Replace("&", "");
                    resStr = ReplaceHexadecimalSymbols(resStr);
                    IEnumerable<XElement> items = XDocument.Parse(resStr).
                                              Root.
                                              Element("county").
                                              Element("regions").
                                              Elements("region");

                    mRegions.Clear();
                    foreach (XElement item in items)
                    {
                        string region = item.Element("name").Value;
                        IEnumerable<XElement> xStreets = item.Element("streets").Elements("street");
                        // ToList counts the streets to size the array; the loop below then
                        // enumerates the query a second time to fill it.
                        string[] streets = new string[xStreets.ToList().Count];
                        int i = 0;
                        foreach (XElement xStreet in xStreets)
                        {
                            streets[i] = xStreet.Element("name").Value;
                            i++;
                        }
                        mRegions.Add(region, streets);
                    }

                    // The message carries no data; subscribers read the map through GetStreetsBy.
                    MessagingCenter.Send(this, Consts.N_GET_REGIONS);
                }

            }
            catch (Exception)
            {
                
            }

            return null;
        }

        /// <summary>
        /// Books a viewing for object uid. The outcome arrives as N_APPOINTMENT, carrying the raw
        /// reply text or the word fail.
        /// </summary>
        public void DoAppointmentRequest(string name, string sex, string phone, string deviceID, string uid)
        { 
            try
            {
                _ = this.GetAppointmentResponseString(name, sex, phone, deviceID, uid, Consts.N_APPOINTMENT);
            }
            catch (Exception)
            { 
            }
        }

        private async Task<string> GetAppointmentResponseString(string name, string sex, string phone, string deviceID, string uid, string consts_name)
        {
            try
            {
				// The form carries fixed Id and Pass fields, the caller's details, and the device
				// token stored by SetDeviceToken; the same phone number fills both reply fields.
				var values = new[] {
    				new KeyValuePair<string, string>("Id", "<APPOINT_API_ID>"),
    				new KeyValuePair<string, string>("Pass", "<APPOINT_API_PASSWORD>"),
    				new KeyValuePair<string, string>("Name", name),
    				new KeyValuePair<string, string>("Sex", sex),
    				new KeyValuePair<string, string>("reply _tel", phone),
    				new KeyValuePair<string, string>("reply_mobile", phone),
    				new KeyValuePair<string, string>("deviceToken", this.mDeviceToken),
    				new KeyValuePair<string, string>("deviceID", deviceID),
                    new KeyValuePair<string, string>("objno", uid)
				};

				var content = new FormUrlEncodedContent(values);
				var response = await new HttpClient().PostAsync(Consts.HOST_01 + "/appoint/", content);
				// The body is passed on whatever the status code; only an exception produces fail.
				string result = response.Content.ReadAsStringAsync().Result;
                MessagingCenter.Send(this, consts_name, result);
            }
            catch (Exception)
            { 
                MessagingCenter.Send(this, consts_name, "fail");
            }

            return null;
        }

        public void DoMsgListRequest(string queryName, string deviceID)
        { 
            try
            {
                DateTime now = DateTime.Now;
                string dateTimeStr = string.Format("{0:yyyyMMddHHmmss}", now);

                // queryName serves as both the query name and the start of the tag, followed by
                // the 14-digit timestamp. The day condition is fixed at 365.
                string requestXmlString = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" +
                                          "<query tag=\"" + queryName + dateTimeStr + "\">" +
                                          "<deviceID>" + deviceID + "</deviceID>" +
                                          "<name>" + queryName + "</name>" +
                                          "<conditions><condition name=\"day\">365</condition></conditions></query>";

                _ = this.GetMsgListResponseString(requestXmlString);
            }
            catch (Exception)
            {
            }
        }

        private async Task<string> GetMsgListResponseString(string requestXML)
        { 
            try
            {
                HttpClient client = new HttpClient();
                // The message, detail, VR and house-detail requests send the XML in a form field
                // named parameter1, not param1 as the search requests do.
                var values = new[] { new KeyValuePair<string, string>("parameter1", requestXML) };
                var content = new FormUrlEncodedContent(values);
                var response = await client.PostAsync(Consts.HOST_01, content);
                if (response.IsSuccessStatusCode)
                {
                    string resStr = response.Content.ReadAsStringAsync().Result;
                    resStr = resStr.Replace("&", "");
                    resStr = ReplaceHexadecimalSymbols(resStr);
                    IEnumerable<XElement> items = XDocument.Parse(resStr).
                                              Root.
                                              Element("notifyObjects").
                                              Elements("notifyObject");

                    // Each reply gets a new list, unlike the shared house results, so earlier
                    // subscribers keep what they received.
                    List<ASNotification> listArticle = new List<ASNotification>();

                    foreach (XElement node in items)
                    {
                        ASNotification article = new ASNotification();
                        // notifyID, objectID, type, date and title are required; a missing one
                        // throws and sends the failure message. thumbnail is optional and stays
                        // unset when absent.
                        article.notifyID = node.Element("notifyID").Value;
                        article.objectID = node.Element("objectID").Value;
                        article.type = node.Element("type").Value;
                        article.date = node.Element("date").Value;
                        article.title = node.Element("title").Value;
                        XElement thumb = node.Element("thumbnail");
                        if (thumb != null)
                        {
                            article.thumbnail = thumb.Value;
                        }

                        listArticle.Add(article);
                    }

                    MessagingCenter.Send(this, Consts.N_GET_NOTIFY_OBJECT, listArticle);
                }
                else
                {
                    MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
                }

            }
            catch (Exception)
            {
                MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
            }

            return null;
        }

        public void DoMsgDetailRequest(string queryName, string notifyID)
        { 
            try
            {
                DateTime now = DateTime.Now;
                string dateTimeStr = string.Format("{0:yyyyMMddHHmmss}", now);

                // The detail query has the same tag scheme as the list query, with the
                // notification id as its only condition.
                string requestXmlString = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" +
                                          "<query tag=\"" + queryName + dateTimeStr + "\">" +
                                          "<name>" + queryName + "</name><conditions><condition name=\"id\">" + notifyID + "</condition></conditions></query>";

                _ = this.GetMsgDetailResponseString(requestXmlString);
            }
            catch (Exception)
            { 
                MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
            }
        }

        private async Task<string> GetMsgDetailResponseString(string requestXML)
        {
            try
            {
                HttpClient client = new HttpClient();
                var values = new[] { new KeyValuePair<string, string>("parameter1", requestXML) };
                var content = new FormUrlEncodedContent(values);    
                var response = await client.PostAsync(Consts.HOST_01, content);
                if (response.IsSuccessStatusCode)
                {
                    string resStr = response.Content.ReadAsStringAsync().Result;
                    resStr = resStr.Replace("&", "");
                    resStr = ReplaceHexadecimalSymbols(resStr);
                    IEnumerable<XElement> items = XDocument.Parse(resStr).
                                              Root.
                                              Element("notifyObjects").
                                              Elements("notifyObject");

                    ASNotification article = new ASNotification();
                    // Only the first notifyObject is read, with its text child used as the
                    // content. An empty reply still sends N_GET_NOTIFY_DETAIL, carrying a blank
                    // ASNotification.
                    if (items.Count() > 0)
                    {
                        XElement node = items.ElementAt(0);
                        article.notifyID = node.Element("notifyID").Value;
                        article.objectID = node.Element("objectID").Value;
                        article.type = node.Element("type").Value;
                        article.date = node.Element("date").Value;
                        article.title = node.Element("title").Value;
                        article.content = node.Element("text").Value;
                    }

                    MessagingCenter.Send(this, Consts.N_GET_NOTIFY_DETAIL, article);
                }
                else
                {
                    MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
                }

            }
            catch (Exception)
            {
                MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
            }

            return null;
        }

		//取得單戶房屋資訊
		public void DoGetHouseDetailRequest(string houseID)
		{
			try
			{
				DateTime now = DateTime.Now;
				string dateTimeStr = string.Format("{0:yyyyMMddHHmmss}", now);

				// Same GetObjectsById query as the id-list search but with a single id. Its reply
				// goes to a separate handler that bypasses parseHouse and its filters.
				string requestXmlString = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
					"<query tag=\"GetObjectsById" + dateTimeStr + "\">" +
					"<name>GetObjectsById</name><conditions>" +
					"<condition name=\"id\">" + houseID + "</condition>" +
					"</conditions></query>";

				_ = this.GetHouseDetailResponseString(requestXmlString, Consts.N_GET_OBJECTS_BY_ID);
			}
			catch (Exception)
			{
				MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
			}
		}

		private async Task<string> GetHouseDetailResponseString(string requestXML, string name)//房屋明細
		{
			try
			{
				HttpClient client = new HttpClient();
				var values = new[] { new KeyValuePair<string, string>("parameter1", requestXML) };
				var content = new FormUrlEncodedContent(values);
				var response = await client.PostAsync(Consts.HOST_01, content);
				if (response.IsSuccessStatusCode)
				{
					string resStr = response.Content.ReadAsStringAsync().Result;
					resStr = resStr.Replace("&", "");
					resStr = ReplaceHexadecimalSymbols(resStr);
					IEnumerable<XElement> items = XDocument.Parse(resStr).
												  Root.
												  Element("objects").
												  Elements("object");
					
					ASHbHouse house = new ASHbHouse();
					// Only the first object is parsed. An empty reply still sends
					// N_GET_OBJECTS_BY_ID with a new, unparsed ASHbHouse.
					if (items.Count() > 0)
					{
						XElement node = items.ElementAt(0);
						house.parse(node);
					}

					MessagingCenter.Send(this, Consts.N_GET_OBJECTS_BY_ID, house);
				}
				else
				{
					MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
				}
			}
			catch (Exception)
			{
				MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
			}

			return null;
		}

        //取得待售物件VR連結
        public void DoGetVrLinkRequest(string houseID)
        {
            try
            {
                DateTime now = DateTime.Now;
                string dateTimeStr = string.Format("{0:yyyyMMddHHmmss}", now);

                // VR link query for one object; errors while building it are ignored.
                string requestXmlString = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                    "<query tag=\"GetVRLinkByObject" + dateTimeStr + "\">" +
                    "<name>GetVRLinkByObject</name><conditions>" +
                    "<condition name=\"id\">" + houseID + "</condition>" +
                    "</conditions></query>";

                _ = this.GetVrLinkResponseString(requestXmlString);
            }
            catch (Exception)
            {
            }
        }

        private async Task<string> GetVrLinkResponseString(string requestXML)
        {
            try
            {
                HttpClient client = new HttpClient();
                var values = new[] { new KeyValuePair<string, string>("parameter1", requestXML) };
                var content = new FormUrlEncodedContent(values);
                var response = await client.PostAsync(Consts.HOST_01, content);
                if (response.IsSuccessStatusCode)
                {
                    // The dictionary may end up with uid, url, both or neither. It is sent only on
                    // a successful status; a non-success status or an exception sends nothing.
                    Dictionary<string, string> dict = new Dictionary<string, string>();

                    string resStr = response.Content.ReadAsStringAsync().Result;
                    resStr = resStr.Replace("&", "");
                    resStr = ReplaceHexadecimalSymbols(resStr);

                    // uid comes from an id child directly under the root and is added only if that
                    // element exists.
                    XElement element = XDocument.Parse(resStr).Root.Element("id");
                    if (element != null)
                    {
                        dict.Add("uid", element.Value);
                    }

                    IEnumerable<XElement> items = XDocument.Parse(resStr).
                                              Root.
                                              Element("vrlinks").
                                              Elements("vrlink");

                    // url comes from the first vrlink only, and only when that vrlink has a url
                    // child.
                    if (items.Count() > 0)
                    {
                        XElement node = items.ElementAt(0);
                        node = node.Element("url");
                        if (node != null)
                        {
                            dict.Add("url", node.Value);
                        }
                    }

                    MessagingCenter.Send(this, Consts.N_GET_VR_LINK_OK, dict);
                }

            }
            catch (Exception)
            {
            }

            return null;
        }
        
        public void DoGetActivitiesRequest()
        { 
            try
            {
                // The whole request and reply are handled in GetActivitiesResponseString.
                _ = this.GetActivitiesResponseString();
            }
            catch (Exception)
            { 
            }
        }


        private async Task<string> GetActivitiesResponseString()
        {
            try
            {
				var client = new System.Net.Http.HttpClient();
                string url = Consts.BASE_URL_STRING + "getActivities/";
                // A plain GET of getActivities/ under BASE_URL_STRING; the reply is expected to be
                // a JSON array.
                var response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    JsonValue json = JsonValue.Parse(response.Content.ReadAsStringAsync().Result);

                    List<ASActivity> list = new List<ASActivity>();
                    // Each element is cast to JsonObject; a non-object element throws and sends
                    // the failed message.
                    foreach (JsonObject subJson in json)
                    {
                        ASActivity activity = new ASActivity();

                        if (subJson.ContainsKey("activityId"))
                        {
                            // activityId is read with ToString, which gives the value's JSON text,
                            // so a number 12 becomes 12. The other fields use a string cast. Each
                            // field is set only when its key is present.
                            activity.activityId = subJson["activityId"].ToString();
                        }
                        if (subJson.ContainsKey("activityId2"))
                        {
                            activity.activityId2 = (string)subJson["activityId2"];
                        }
                        if (subJson.ContainsKey("name"))
                        {
                            activity.name = (string)subJson["name"];
                        }
                        if (subJson.ContainsKey("date"))
                        {
                            activity.date = (string)subJson["date"];
                        }
                        if (subJson.ContainsKey("time"))
                        {
                            activity.time = (string)subJson["time"];
                        }
                        if (subJson.ContainsKey("address"))
                        {
                            activity.address = (string)subJson["address"];
                        }
                        if (subJson.ContainsKey("intro"))
                        {
                            activity.introduction = (string)subJson["intro"];
                        }
                        if (subJson.ContainsKey("registration"))
                        {
                            activity.registration_website = (string)subJson["registration"];
                        }
                        if (subJson.ContainsKey("youtube"))
                        {
                            activity.youtube_url = (string)subJson["youtube"];
                        }
                        if (subJson.ContainsKey("thumb_url"))
                        {
                            JsonValue subJson2 = subJson["thumb_url"];
                            // Thumbnail and picture paths are made absolute by prefixing
                            // BASE_URL_STRING_2.
                            activity.thumb_url = Consts.BASE_URL_STRING_2 + (string)subJson2;
                        }
                        if (subJson.ContainsKey("pic_url"))
                        {
                            JsonValue subJson2 = subJson["pic_url"];
                            activity.pic_url = Consts.BASE_URL_STRING_2 + (string)subJson2;
                        }

                        list.Add(activity);
                    }

                    MessagingCenter.Send(this, Consts.N_GET_ACTIVIES_OK, list);
                }
                else
                {
                    MessagingCenter.Send(this, Consts.N_GET_ACTIVIES_FAILED);
                }
            }
            catch (Exception)
            {
                MessagingCenter.Send(this, Consts.N_GET_ACTIVIES_FAILED);
            }

            return null;
        }

        /// <summary>
        /// Starts a fetch of the search settings stored on the server for a device. With
        /// isFromCheck set and a non-null settings, the reply handler uploads those settings when
        /// the server holds none.
        /// </summary>
        public void DoGetSettingsRequest(string playId, string ostype, bool isFromCheck = false, ASSettings settings = null)
        {
            try
            {
                _ = this.GetSettingsResponseString(playId, ostype, isFromCheck, settings);
            }
            catch (Exception)
            { 
            }
        }

        //以裝置ID取回APP後台的搜尋設定值
        private async Task<string> GetSettingsResponseString(string playId, string ostype, bool isFromCheck, ASSettings settings)
        {
            try
            {
                // Posts uid, appname hb and ostype as JSON. A reply with status 1 is sent whole
                // with N_GET_SEARCH_SETTINGS_OK; other statuses send the failed message.
                // Exceptions send nothing.
                string url = Consts.BASE_URL_STRING + "getSearchSettings/";
                var jsonObject = new JsonObject
                {
                    { "uid", playId },
                    { "appname", "hb" },
                    { "ostype", ostype }
                };
                // The JSON body is sent as UTF-8 with content type application/json.
                var content = new StringContent(jsonObject.ToString(), Encoding.UTF8, "application/json");
                var response = await new HttpClient().PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    JsonValue json = JsonValue.Parse(response.Content.ReadAsStringAsync().Result);
                    // status is compared through ToString, its JSON text, so only a numeric 1
                    // passes; a string "1" serializes with quotes and does not equal 1.
                    if (json["status"].ToString() == "1")
                    {
                        MessagingCenter.Send(this, Consts.N_GET_SEARCH_SETTINGS_OK, json);

                        // When the check finds an empty output, the given settings are uploaded
                        // and the county and region in mCondition are registered. Both calls start
                        // their own requests without waiting and report through their own
                        // messages.
                        if (isFromCheck && settings != null && json["output"].Count == 0)
                        {
                            DoSetSettingsRequest(playId, ostype, settings);
                            DoSetUserQueryRequest(playId, ostype, mCondition.county, mCondition.region);
                        }
                    }
                    else
                    {
                        MessagingCenter.Send(this, Consts.N_GET_SEARCH_SETTINGS_FAILED);
                    }
                }
                else
                {
                    MessagingCenter.Send(this, Consts.N_GET_SEARCH_SETTINGS_FAILED);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        public void CheckIsGetSettingsRequest(string playId, string ostype, ASSettings settings)
        {
            // Same as DoGetSettingsRequest with isFromCheck set.
            DoGetSettingsRequest(playId, ostype, true, settings);
        }

        public void DoSetSettingsRequest(string playId, string ostype, ASSettings settings)
        { 
            try
            {
                _ = this.SetSettingsResponseString(playId, ostype, settings);
            }
            catch (Exception)
            { 
            }
        }

        private async Task<string> SetSettingsResponseString(string playId, string ostype, ASSettings settings)
        {
            try
            {
                string url = Consts.BASE_URL_STRING + "setSearchSettings/";
                // Uploads county and region, the price range as min_price and max_price, the area
                // range as min_pin and max_pin, and push_interval from dateInterval. A null
                // settings throws inside the try and is swallowed without any message.
                var jsonObject = new JsonObject
                {
                    { "uid", playId },
                    { "appname", "hb" },
                    { "ostype", ostype },
                    { "county", settings.county },
                    { "region", settings.region },
                    { "min_price", settings.priceStart },
                    { "max_price", settings.priceEnd },
                    { "min_pin", settings.areaStart },
                    { "max_pin", settings.areaEnd },
                    { "push_interval", settings.dateInterval }
                };
                var content = new StringContent(jsonObject.ToString(), Encoding.UTF8, "application/json");
                var response = await new HttpClient().PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    JsonValue json = JsonValue.Parse(response.Content.ReadAsStringAsync().Result);
                    if (json["status"].ToString() == "1")
                    {  
                        MessagingCenter.Send(this, Consts.N_SET_SEARCH_SETTINGS_OK);
                    }
                    else
                    {
                        MessagingCenter.Send(this, Consts.N_SET_SEARCH_SETTINGS_FAILED);
                    }
                }
                else
                {
                    MessagingCenter.Send(this, Consts.N_SET_SEARCH_SETTINGS_FAILED);
                }
            }
            catch (Exception)
            { 
            }
            return null;
        }

		public void DoSetUserQueryRequest(string playId, string ostype, string county, string region)
		{
			try
			{
				_ = this.SetUserQueryResponseString(playId, ostype, county, region);
			}
			catch (Exception)
			{
			}
		}

		private async Task<string> SetUserQueryResponseString(string playId, string ostype, string county, string region)
		{
			try
			{
				// This endpoint names the device id deviceuid rather than uid.
				string url = Consts.BASE_URL_STRING + "setUserQueryArea/";
				var jsonObject = new JsonObject
				{
					{ "deviceuid", playId },
					{ "appname", "hb" },
					{ "ostype", ostype },
					{ "county", county },
					{ "region", region }
				};
				var content = new StringContent(jsonObject.ToString(), Encoding.UTF8, "application/json");
				var response = await new HttpClient().PostAsync(url, content);
				if (response.IsSuccessStatusCode)
				{
					JsonValue json = JsonValue.Parse(response.Content.ReadAsStringAsync().Result);
					if (json["status"].ToString() == "1")
					{
						MessagingCenter.Send(this, Consts.N_SET_USER_QUERY_OK);
					}
					else
					{
						MessagingCenter.Send(this, Consts.N_SET_USER_QUERY_FAILED);
					}
				}
				else
				{
					MessagingCenter.Send(this, Consts.N_SET_USER_QUERY_FAILED);
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

        public void DoSetNotificationSubscribedRequest(string playId, string ostype, bool search, bool suggest)
        {
            try
            {
                _ = this.SetNotificationSubscribedResponseString(playId, ostype, search, suggest);
            }
            catch (Exception)
            { 
            }
        }

        private async Task<string> SetNotificationSubscribedResponseString(string playId, string ostype, bool search, bool suggest)
        { 
            try
            {
                string url = Consts.BASE_URL_STRING + "setSubscribeStatus/";
                // The booleans become the strings 1 and 0 for the two subscription flags.
                string subscribed_search = search ? "1" : "0";
                string subscribed_suggest = suggest ? "1" : "0";
                var jsonObject = new JsonObject
                {
                    { "uid", playId },
                    { "appname", "hb" },
                    { "ostype", ostype },
                    { "subscribed_search", subscribed_search },
                    { "subscribed_suggest", subscribed_suggest }
                };
                var content = new StringContent(jsonObject.ToString(), Encoding.UTF8, "application/json");
                var response = await new HttpClient().PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    JsonValue json = JsonValue.Parse(response.Content.ReadAsStringAsync().Result);
                    if (json["status"].ToString() == "1")
                    { 
                        MessagingCenter.Send(this, Consts.N_SET_NOTIFICATION_SUBSCRIBED_OK);
                    }
                    else
                    {
                        MessagingCenter.Send(this, Consts.N_SET_NOTIFICATION_SUBSCRIBED_ERR);
                    }
                }
                else
                {
                    MessagingCenter.Send(this, Consts.N_SET_NOTIFICATION_SUBSCRIBED_ERR);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        public void DoGetNotificationSubscribedRequest(string playId, string ostype)
        { 
            try
            {
                _ = this.GetNotificationSubscribedResponseString(playId, ostype);
            }
            catch (Exception)
            { 
            }
        }

        /// <summary>
        /// Reads the subscription state and the unread counts. The reply also updates the menu
        /// badges before the OK message goes out.
        /// </summary>
        private async Task<string> GetNotificationSubscribedResponseString(string playId, string ostype)
        {
            try
            {
                string url = Consts.BASE_URL_STRING + "getSubscribeStatus/";
                var jsonObject = new JsonObject
                {
                    { "uid", playId },
                    { "appname", "hb" },
                    { "ostype", ostype }
                };
                var content = new StringContent(jsonObject.ToString(), Encoding.UTF8, "application/json");
                var response = await new HttpClient().PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    JsonValue json = JsonValue.Parse(response.Content.ReadAsStringAsync().Result);
                    if (json["status"].ToString() == "1")
                    { 
						// Each count present in output replaces the stored value; a missing one
						// keeps the previous value.
						var jsonOutput = json ["output"];
						if (jsonOutput.ContainsKey ("unread_obj_count_search")) {
							// The fields are written directly rather than through the setters, so
							// slot 4 is written once below instead of twice.
							mMenuSearchBadge = (int)jsonOutput ["unread_obj_count_search"];
						}
						if (jsonOutput.ContainsKey ("unread_obj_count_suggest")) {
							mMenuSuggestBadge = (int)jsonOutput ["unread_obj_count_suggest"];
						}
						// Example: search 2 and suggest 5 give 7 in the shared slot, before the
						// full JSON and a menu refresh message are sent.
						int newBadge = mMenuSearchBadge + mMenuSuggestBadge;

						SetMenuBadge (mMenuSuggestIndex, newBadge);

						MessagingCenter.Send(this, Consts.N_GET_NOTIFICATION_SUBSCRIBED_OK, json);
                        MessagingCenter.Send(this, Consts.N_MENU_NOTIFY_DATA_SET_CHANGED);
                    }
                    else
                    {
                        MessagingCenter.Send(this, Consts.N_GET_NOTIFICATION_SUBSCRIBED_ERR);
                    }
                }
                else
                {
                    MessagingCenter.Send(this, Consts.N_GET_NOTIFICATION_SUBSCRIBED_ERR);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        public void DoCleanSubscribeUnreadRequest(string playId, string ostype, string target)
        { 
            try
            {
                _ = this.CleanSubscribeUnreadResponseString(playId, ostype, target);
            }
            catch (Exception)
            { 
            }
        }

        /// <summary>
        /// Clears the server's unread count for target. On success, search or suggest resets that
        /// counter through its setter, which recomputes slot 4: with search 2 and suggest 5,
        /// clearing search leaves 5. Any other target changes no local badge but still sends the OK
        /// and menu messages.
        /// </summary>
        private async Task<string> CleanSubscribeUnreadResponseString(string playId, string ostype, string target)
        {
            try
            {
                string url = Consts.BASE_URL_STRING + "cleanUnread/";
                var jsonObject = new JsonObject
                {
                    { "uid", playId },
                    { "appname", "hb" },
                    { "ostype", ostype },
                    { "target", target }
                };
                var content = new StringContent(jsonObject.ToString(), Encoding.UTF8, "application/json");
                var response = await new HttpClient().PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    JsonValue json = JsonValue.Parse(response.Content.ReadAsStringAsync().Result);
                    if (json["status"].ToString() == "1")
                    { 
						if (target == "search") 
						{
							SetMenuSearchBadge (0);
						} 
						if (target == "suggest") 
						{
							SetMenuSuggestBadge (0);
						} 

                        MessagingCenter.Send(this, Consts.N_CLEAN_SUBSCRIBE_UNREAD_OK);
                        MessagingCenter.Send(this, Consts.N_MENU_NOTIFY_DATA_SET_CHANGED);
                    }
                    else
                    {
                        MessagingCenter.Send(this, Consts.N_CLEAN_SUBSCRIBE_UNREAD_ERR);
                    }
                }
                else
                {
                    MessagingCenter.Send(this, Consts.N_CLEAN_SUBSCRIBE_UNREAD_ERR);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        public void DoSetNotificationSubscribedRequestByNews(string playId, string ostype, bool article, bool activity, bool new_message)
        {
            try
            {
                _ = this.SetNotificationSubscribedResponseStringByNews(playId, ostype, article, activity, new_message);
            }
            catch (Exception)
            { 
            }
        }

        /// <summary>
        /// Sets the news subscription flags for articles, activities and new messages as 1 or 0.
        /// Replies use the same OK and ERR message names as the search and suggest subscription.
        /// </summary>
        private async Task<string> SetNotificationSubscribedResponseStringByNews(string playId, string ostype, bool article, bool activity, bool new_message)
        { 
            try
            {
                string url = Consts.BASE_URL_STRING + "setSubscribeStatusByNews/";
                string subscribed_article = article ? "1" : "0";
                string subscribed_activity = activity ? "1" : "0";
                string subscribed_new_message = new_message ? "1" : "0";
                var jsonObject = new JsonObject
                {
                    { "uid", playId },
                    { "appname", "hb" },
                    { "ostype", ostype },
                    { "subscribed_article", subscribed_article },
                    { "subscribed_activity", subscribed_activity },
                    { "subscribed_new_message", subscribed_new_message }
                };
                var content = new StringContent(jsonObject.ToString(), Encoding.UTF8, "application/json");
                var response = await new HttpClient().PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    JsonValue json = JsonValue.Parse(response.Content.ReadAsStringAsync().Result);
                    if (json["status"].ToString() == "1")
                    { 
                        MessagingCenter.Send(this, Consts.N_SET_NOTIFICATION_SUBSCRIBED_OK);
                    }
                    else
                    {
                        MessagingCenter.Send(this, Consts.N_SET_NOTIFICATION_SUBSCRIBED_ERR);
                    }
                }
                else
                {
                    MessagingCenter.Send(this, Consts.N_SET_NOTIFICATION_SUBSCRIBED_ERR);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        public void DoGetNotificationSubscribedRequestByNews(string playId, string ostype)
        { 
            try
            {
                _ = this.GetNotificationSubscribedResponseStringByNews(playId, ostype);
            }
            catch (Exception)
            { 
            }
        }

        /// <summary>
        /// Reports the news subscription state under the same N_GET_NOTIFICATION_SUBSCRIBED_OK name
        /// as the search and suggest getter, so one subscriber receives both. No badge counts are
        /// read here.
        /// </summary>
        private async Task<string> GetNotificationSubscribedResponseStringByNews(string playId, string ostype)
        {
            try
            {
                string url = Consts.BASE_URL_STRING + "getSubscribeStatusByNews/";
                var jsonObject = new JsonObject
                {
                    { "uid", playId },
                    { "appname", "hb" },
                    { "ostype", ostype }
                };
                var content = new StringContent(jsonObject.ToString(), Encoding.UTF8, "application/json");
                var response = await new HttpClient().PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    JsonValue json = JsonValue.Parse(response.Content.ReadAsStringAsync().Result);
                    if (json["status"].ToString() == "1")
                    {                         
                        MessagingCenter.Send(this, Consts.N_GET_NOTIFICATION_SUBSCRIBED_OK, json);
                        MessagingCenter.Send(this, Consts.N_MENU_NOTIFY_DATA_SET_CHANGED);
                    }
                    else
                    {
                        MessagingCenter.Send(this, Consts.N_GET_NOTIFICATION_SUBSCRIBED_ERR);
                    }
                }
                else
                {
                    MessagingCenter.Send(this, Consts.N_GET_NOTIFICATION_SUBSCRIBED_ERR);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Sends one analytics log entry. The parameter string is built synchronously inside the
        /// try, so a null field in data throws there and nothing is sent.
        /// </summary>
        public void ReportBigData(BigData data, string pvdata, string iv = "")
        {
            try
            {
                string param = this.CreateBigDataParamString(data);
                _ = this.GetBigDataResponseString(data.logType, data.action, param, pvdata, iv);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the Param text for event logs as name=value pairs joined with &amp;. Pageview
        /// logs and unknown actions return an empty string. Only non-empty fields are added, and
        /// the first pair has no leading &amp;, so when the first field is empty the result starts
        /// with &amp;. The whole string later becomes one form value and is URL-encoded then, so
        /// its &amp; separators stay inside Param.
        /// </summary>
        private string CreateBigDataParamString(BigData data)
        {
            string param = "";

            string logType = data.logType;
            string action = data.action;
            if (logType == "pageview")
            {

            }
            else if (logType == "event")
            {
                // 首頁搜尋
                if (action == Consts.kBdAction_Search)
                {
                    if (data.type.Length > 0)
                    {
                        param += "Type=" + data.type;
                    }
                    if (data.city.Length > 0)
                    {
                        param += "&City=" + data.city;
                    }
                    if (data.zip.Length > 0)
                    {
                        param += "&Zip=" + data.zip;
                    }
                    if (data.kw.Length > 0)
                    {
                        param += "&kw=" + data.kw;
                    }
                    if (data.price.Length > 0)
                    {
                        param += "&Price=" + data.price;
                    }
                    if (data.pin.Length > 0)
                    {
                        param += "&pin=" + data.pin;
                    }
                    if (data.sprice.Length > 0)
                    {
                        param += "&SPrice=" + data.sprice;
                    }
                    if (data.age.Length > 0)
                    {
                        param += "&Age=" + data.age;
                    }
                    if (data.room.Length > 0)
                    {
                        param += "&Room=" + data.room;
                    }
                    if (data.rs.Length > 0)
                    {
                        param += "&RS=" + data.rs;
                    }
                    if (data.face.Length > 0)
                    {
                        param += "&Face=" + data.face;
                    }
                    if (data.layer.Length > 0)
                    {
                        param += "&Layer=" + data.layer;
                    }
                    if (data.life.Length > 0)
                    {
                        param += "&Life=" + data.life;
                    }
                    // Property use is reduced to one letter. Empty or 不拘 becomes O, and a title
                    // not in the list adds nothing. Example: 店面 is at index 2, giving &objUse=C.
                    if (data.objuse == "" || data.objuse == "不拘")
                    {
                        param += "&objUse=O";
                    }
                    else
                    {
                        string[] arr = { "住宅", "辦公", "店面", "農舍", "廠房", "住商", "車位", "土地", "其他" };
                        string[] arrValue = { "O", "B", "C", "D", "K", "A", "H", "I", "J" };
                        for (int i = 0; i < arr.Length; i++)
                        {
                            if (data.objuse == arr[i])
                            {
                                param += "&objUse=" + arrValue[i];
                                break;
                            }
                        }
                    }

                    {
                        // Building type maps the same way; for example 透天 at index 2 gives
                        // &objType=G. When nothing matches, no default is added.
                        string[] arr = { "無電梯公寓", "電梯大樓", "透天", "別墅", "土地", "其他" };
                        string[] arrValue = { "C", "B", "G", "E", "I", "O" };
                        for (int i = 0; i < arr.Length; i++)
                        {
                            if (data.objtype == arr[i])
                            {
                                param += "&objType=" + arrValue[i];
                                break;
                            }
                        }
                    }
                }
                else if (action == Consts.kBdAction_Bargain ||
                        action == Consts.kBdAction_Bookseeing ||
                        action == Consts.kBdAction_Contactm)
                {
                    // Contact-style actions send the object id, manager id and the contact's name,
                    // email and phone, each only when non-empty.
                    if (data.objid.Length > 0)
                    {
                        param += "objid=" + data.objid;
                    }
                    if (data.managerid.Length > 0)
                    {
                        param += "&managerid=" + data.managerid;
                    }

                    if (data.name.Length > 0)
                    {
                        param += "&name=" + data.name;
                    }

                    if (data.email.Length > 0)
                    {
                        param += "&email=" + data.email;
                    }

                    if (data.phone.Length > 0)
                    {
                        param += "&phone=" + data.phone;
                    }
                }
                else if (action == Consts.kBdAction_AddFavorite ||
                         action == Consts.kBdAction_Reducenotify ||
                         action == Consts.kBdAction_Caseview)
                {
                    // These actions need only the object id.
                    if (data.objid.Length > 0)
                    {
                        param += "objid=" + data.objid;
                    }
                }
                else if (action == Consts.kBdAction_Login)
                {
                    // Login sends only the member id.
                    if (data.memberid.Length > 0)
                    {
                        param += "memberid=" + data.memberid;
                    }
                }
                else if (action == Consts.kBdAction_Callagent)
                {
                    // Calling an agent sends the object id and the phone.
                    if (data.objid.Length > 0)
                    {
                        param += "objid=" + data.objid;
                    }

                    if (data.phone.Length > 0)
                    {
                        param += "&phone=" + data.phone;
                    }
                }
            }

            return param;
        }

        private async Task<string> GetBigDataResponseString(string logtype, string action, string param, string pvdata, string iv)
        {
            try
            { 
                string url = "http://www.realty.example/bd_api/log.ashx";

                
                HttpClient client = new HttpClient();
                // The client times out after 5 seconds.
                client.Timeout = TimeSpan.FromSeconds(5);
                var values = (new [] {
                    new KeyValuePair<string, string>("LogType", logtype),
                    new KeyValuePair<string, string>("Pvdata", pvdata),
                    new KeyValuePair<string, string>("iv", iv)
                });

                // Pageview logs send LogType, Pvdata and iv. Event logs replace that set with one
                // that also carries Action and Param.
                if (logtype == "event")
                {
                    values = (new [] {
                        new KeyValuePair<string, string>("LogType", logtype),
                        new KeyValuePair<string, string>("Action", action),
                        new KeyValuePair<string, string>("Param", param),
                        new KeyValuePair<string, string>("Pvdata", pvdata),
                        new KeyValuePair<string, string>("iv", iv)
                    });
                }
                
                var content = new FormUrlEncodedContent(values);     
                var response = await client.PostAsync(url, content);    
                if (response.IsSuccessStatusCode)
                { 
                    // The reply body is read but not used, and every error is swallowed.
                    string resStr = response.Content.ReadAsStringAsync().Result;
                }
            } 
            catch (Exception)
            {
            }

            return null;
        }

		/// <summary>
		/// Takes the condition as an argument instead of reading mCondition. The objects it finds
		/// are still filtered later by parseHouse under mCondition.
		/// </summary>
		public void DoGetSuggestObjsRequest(ASCondition condition, bool isGetDateGroup = false)
		{
			try
			{
				_ = this.GetSuggestObjsResponseString(condition, isGetDateGroup);
			}
			catch (Exception)
			{
			}
		}

		private async Task<string> GetSuggestObjsResponseString(ASCondition condition, bool isGetDateGroup = false)
		{
			try
			{
				HttpClient client = new HttpClient();
				UriBuilder uri = new UriBuilder("http://www.realty.example/bd_api/getRcmd.ashx");
				// The condition is sent as a query string on an empty POST; all of the data is in
				// the URL.
				string queryString = this.createQueryString(condition);
				uri.Query = queryString;
				var response = await client.PostAsync(uri.ToString(), null);
				if(response.IsSuccessStatusCode)
				{
					
					JsonValue json = JsonValue.Parse(response.Content.ReadAsStringAsync().Result);
					if (!json.ContainsKey("Result"))
					{
						MessagingCenter.Send(this, Consts.N_GET_SUGGEST_OBJS_FAILED);
						return null;
					}
					// Result must equal ok once quote characters are removed, compared without
					// regard to case; a missing Result or any other value sends the failed
					// message.
					string result = json["Result"].ToString().Replace("\"", string.Empty);
					if (!"ok".Equals(result.ToLower()))
					{
						MessagingCenter.Send(this, Consts.N_GET_SUGGEST_OBJS_FAILED);
						return null;
					}

					List<string> objIdList = new List<string>();

					foreach (JsonValue obj in json["data"])
					{
						// ToString gives JSON text, so string ids arrive wrapped in quotes;
						// removing them turns "123" into 123.
						string objId =  obj["objId"].ToString().Replace("\"", string.Empty);
						objIdList.Add(objId);
					}
					// The OK message carries an empty string. The objects themselves arrive later
					// from the id request below, as N_GET_HOUSES_OK or N_GET_HOUSES_BY_DATE_OK.
					MessagingCenter.Send(this, Consts.N_GET_SUGGEST_OBJS_OK,"");
					this.DoHbHouseRequest(objIdList.ToArray(), isGetDateGroup);
				}					
				else
				{
					MessagingCenter.Send(this, Consts.N_GET_SUGGEST_OBJS_FAILED);
				}
			}
			catch (Exception)
			{
				MessagingCenter.Send(this, Consts.N_GET_SUGGEST_OBJS_FAILED);
			}

			return null;
		}

        /// <summary>
        /// Builds the query string for the recommendation service. Sale sends City plus one Zip per
        /// checked region; price sends City and the single region. Each range is sent as start_end.
        /// When the end is 不拘, the range goes out only if the start has left its default, with a
        /// large fixed upper bound. Example: priceStart 500 and priceEnd 不拘 give
        /// &amp;Price=500_999999, while 0 and 不拘 send nothing.
        /// </summary>
        private string createQueryString(ASCondition condition)
        {
            string queryString = string.Empty;
            string transactionType = condition.transactionType;
            if (transactionType == "sale")
            {
                queryString += string.Format("City={0}", condition.county);
                List<ASCheckboxData> regionDataArray = condition.regionDataArray;
                if (regionDataArray != null)
                {
                    foreach (ASCheckboxData checkboxData in regionDataArray)
                    {
                        if (checkboxData.isOn)
                        {
                            queryString += string.Format("&Zip={0}", checkboxData.title);
                        }
                    }
                }
            }
            else if (transactionType == "price")
            {
                queryString += string.Format("City={0}&Zip={1}", condition.county, condition.region);
            }
            if (condition.priceEnd != "不拘")
            {
                queryString += string.Format("&Price={0}_{1}", condition.priceStart, condition.priceEnd);
            } 
            else if (condition.priceStart != "0")
            {
                queryString += string.Format("&Price={0}_{1}", condition.priceStart, 999999);
            }
            if (condition.areaEnd != "不拘")
            {
                queryString += string.Format("&Area={0}_{1}", condition.areaStart, condition.areaEnd);
            } 
            else if (condition.areaStart != "0")
            {
                // Area uses 99999 as its open upper bound, and house age and rooms use 999. The
                // default room start is 1 rather than 0.
                queryString += string.Format("&Area={0}_{1}", condition.areaStart, 99999);
            }
            if (condition.houseAgeEnd != "不拘")
            {
                queryString += string.Format("&HouseAge={0}_{1}", condition.houseAgeStart, condition.houseAgeEnd);
            }
            else if (condition.houseAgeStart != "0")
            {
                queryString += string.Format("&HouseAge={0}_{1}", condition.houseAgeStart, 999);
            }
            if (condition.roomNumberEnd != "不拘")
            {
                queryString += string.Format("&Room={0}_{1}", condition.roomNumberStart, condition.roomNumberEnd);
            }
            else if (condition.roomNumberStart != "1")
            {
                queryString += string.Format("&Room={0}_{1}", condition.roomNumberStart, 999);
            }           
			List<ASCheckboxData> functionDataArray = condition.functionDataArray;
            // A null or empty function list sends &Use=O. Otherwise one &Use is sent per checked
            // title, in the order of arrTitle rather than the list's order. A non-empty list with
            // nothing checked sends no Use at all.
            if (functionDataArray == null || functionDataArray.Count == 0)
            {
                queryString +=  "&Use=O";
            }
            else 
            {
                string[] arrTitle = { "住宅", "辦公", "店面", "農舍", "廠房", "住商", "車位", "土地", "其他" };
                string[] arrValue = { "O", "B", "C", "D", "K", "A", "H", "I", "J" };
                for (int i = 0; i < arrTitle.Length; i++)
                {
                    foreach (ASCheckboxData checkboxData in functionDataArray)
                    {
                        if (checkboxData.isOn && checkboxData.title == arrTitle[i])
                        {
                            queryString += string.Format("&Use={0}", arrValue[i]);
                            break;
                        }
                    }
                }
            }


            List<ASCheckboxData> typeDataArray = condition.typeDataArray;
            // Types map the same way but have no default: a null list, or no checked box, sends no
            // Type.
            if (typeDataArray != null)
            {
                string[] arrTitle = { "無電梯公寓", "電梯大樓", "透天", "別墅", "土地", "其他" };
                string[] arrValue = { "C", "B", "G", "E", "I", "O" };
                for (int i = 0; i < arrTitle.Length; i++)
                {
                    foreach (ASCheckboxData checkboxData in typeDataArray)
                    {
                        if (checkboxData.isOn && checkboxData.title == arrTitle[i])
                        {
                            queryString += string.Format("&Type={0}", arrValue[i]);
                            break;
                        }
                    }
                }
            }



            return queryString;
        }

        /// <summary>
        /// Sorts by the key that order names and returns a new list; SORT_BY_DEFAULT and any
        /// unrecognised order return the same list instance. House keys cast each item to ASHbHouse
        /// and transaction keys cast to ASTransaction, so the list must hold only that type or the
        /// cast throws. Numeric keys go through String2Double, so unparsable values sort as 0. LINQ
        /// ordering is stable, so items with equal keys keep their input order.
        /// </summary>
        public List<ASHb> OrderBy(string order, List<ASHb> houseList)
        {
            if (order == Consts.SORT_BY_DEFAULT)
            {
                return houseList;
            }
            else if (order == Consts.SORT_BY_HOUSE_PRICE_ASC)
            {
                return houseList.OrderBy(arg => String2Double(((ASHbHouse)arg).totalPrice)).ToList<ASHb>();
            }
            else if (order == Consts.SORT_BY_HOUSE_PRICE_DESC)
            {
                return houseList.OrderByDescending(arg => String2Double(((ASHbHouse)arg).totalPrice)).ToList<ASHb>();
            }
            if (order == Consts.SORT_BY_HOUSE_SPACE_ASC)
            {
                return houseList.OrderBy(arg => String2Double(((ASHbHouse)arg).floorSpace)).ToList<ASHb>();
            }
            else if (order == Consts.SORT_BY_HOUSE_SPACE_DESC)
            {
                return houseList.OrderByDescending(arg => String2Double(((ASHbHouse)arg).floorSpace)).ToList<ASHb>();
            }
            else if (order == Consts.SORT_BY_HOUSE_AGE_ASC)
            {
                return houseList.OrderBy(arg => String2Double(((ASHbHouse)arg).houseAge)).ToList<ASHb>();
            }
            else if (order == Consts.SORT_BY_HOUSE_AGE_DESC)
            {
                return houseList.OrderByDescending(arg => String2Double(((ASHbHouse)arg).houseAge)).ToList<ASHb>();
            }
            else if (order == Consts.SORT_BY_HOUSE_DISCOUNT_ASC)
            {
                return houseList.OrderBy(arg => String2Double(((ASHbHouse)arg).discount)).ToList<ASHb>();
            }
            else if (order == Consts.SORT_BY_HOUSE_DISCOUNT_DESC)
            {
                return houseList.OrderByDescending(arg => String2Double(((ASHbHouse)arg).discount)).ToList<ASHb>();
            }
            else if (order == Consts.SORT_BY_HOUSE_TIME_ASC)
            {
                // Time sorts use UpdateTime2Int on the base type, so they work on houses and
                // transactions alike.
                return houseList.OrderBy(arg => arg.UpdateTime2Int()).ToList<ASHb>();
            }
            else if (order == Consts.SORT_BY_HOUSE_TIME_DESC)
            {
                return houseList.OrderByDescending(arg => arg.UpdateTime2Int()).ToList<ASHb>();
            }
            else if (order == Consts.SORT_BY_TRANS_PRICE_ASC)
            {
                return houseList.OrderBy(arg => String2Double(((ASTransaction)arg).price)).ToList<ASHb>();
            }
            else if (order == Consts.SORT_BY_TRANS_PRICE_DESC)
            {
                return houseList.OrderByDescending(arg => String2Double(((ASTransaction)arg).price)).ToList<ASHb>();
            }
            if (order == Consts.SORT_BY_TRANS_SPACE_ASC)
            {
                return houseList.OrderBy(arg => String2Double(((ASTransaction)arg).floorSpace)).ToList<ASHb>();
            }
            else if (order == Consts.SORT_BY_TRANS_SPACE_DESC)
            {
                return houseList.OrderByDescending(arg => String2Double(((ASTransaction)arg).floorSpace)).ToList<ASHb>();
            }
            else if (order == Consts.SORT_BY_TRANS_AGE_ASC)
            {
                return houseList.OrderBy(arg => String2Double(((ASTransaction)arg).age)).ToList<ASHb>();
            }
            else if (order == Consts.SORT_BY_TRANS_AGE_DESC)
            {
                return houseList.OrderByDescending(arg => String2Double(((ASTransaction)arg).age)).ToList<ASHb>();
            }
            else if (order == Consts.SORT_BY_TRANS_TIME_ASC)
            {
                return houseList.OrderBy(arg => ((ASTransaction)arg).YearMonth2Int()).ToList<ASHb>();
            }
            else if (order == Consts.SORT_BY_TRANS_TIME_DESC)
            {
                return houseList.OrderByDescending(arg => ((ASTransaction)arg).YearMonth2Int()).ToList<ASHb>();
            }

            return houseList;
        }

        /// <summary>
        /// Strips spaces and the unit suffixes 萬元, 坪 and 年, then parses with the current culture.
        /// Example: 1280 萬元 gives 1280 and 35.5坪 gives 35.5. Null, empty, or text that still fails
        /// to parse gives 0.
        /// </summary>
        private double String2Double(string str)
        {
            if (str == null || str == "")
            {
                return 0;
            }

            string trimStr = str.Replace(" ", "").Replace("萬元", "").Replace("坪", "").Replace("年", "");
            double v;
            if (!double.TryParse(trimStr, out v))
            {
                return 0;
            }

            return double.Parse(trimStr);
        }

        public void DoHTMLStringRequest(System.Collections.Generic.List<string> uids)
        {
            try
            {
                // Ids are joined with commas, so a and b become a,b. A null list throws here, and
                // the catch sends N_GET_HOUSES_FAILED.
                string uidsJoinString = string.Join(",", uids.ToArray());
                _ = this.GetHTMLStringAsync(uidsJoinString);
        	}
            catch (Exception)
            {
                MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
            }
        }

		/// <summary>
		/// Posts a multipart form with fields q0 to q22, filled from mCondition plus the joined ids
		/// in q22, with a client-platform header of app. On success the body is sent as
		/// N_GET_HTML_STRING. A non-success status sends nothing, and an exception sends the house
		/// failure message. The using blocks dispose the client and the content when the call ends.
		/// </summary>
		private async Task<string> GetHTMLStringAsync(string uidsJoinString)
		{
			try
			{
                using (HttpClient client = new HttpClient()) {
                    client.DefaultRequestHeaders.Add("client-platform", "app");
                    using (var content = new MultipartFormDataContent()) {
                        content.Add(new StringContent("2"), "q0");
                        content.Add(new StringContent("1"), "q1");
                        content.Add(new StringContent(mCondition.GetWebParamWithCounty()), "q2");
                        content.Add(new StringContent(""), "q3");
                        content.Add(new StringContent(mCondition.GetWebParamWithPrice()), "q4");
                        content.Add(new StringContent(mCondition.GetWebParamWithArea()), "q5");
                        content.Add(new StringContent(mCondition.GetWebParamWithFunction()), "q6");
                        content.Add(new StringContent(mCondition.GetWebParamWithType()), "q7");
                        content.Add(new StringContent(mCondition.GetWebParamWithHouseAge()), "q8");
                        content.Add(new StringContent(mCondition.GetWebParamWithRoomNumber()), "q9");
                        content.Add(new StringContent(""), "q10");
                        content.Add(new StringContent(""), "q11");
                        content.Add(new StringContent(""), "q12");
                        content.Add(new StringContent(""), "q13");
                        content.Add(new StringContent(mCondition.GetWebParamWithParkingSpace()), "q14");
                        content.Add(new StringContent(""), "q15");
                        content.Add(new StringContent(""), "q16");
                        content.Add(new StringContent(mCondition.keyword), "q17");
                        content.Add(new StringContent(""), "q18");
                        content.Add(new StringContent("1"), "q19");
                        content.Add(new StringContent(""), "q20");
                        content.Add(new StringContent("1"), "q21");
                        content.Add(new StringContent(uidsJoinString), "q22");

                        var response = await client.PostAsync(Consts.WEB_URL_HOUSE_LIST, content);
                        if(response != null && response.IsSuccessStatusCode)
                        {
                            string responseValue = await response.Content.ReadAsStringAsync();

                            MessagingCenter.Send(this, Consts.N_GET_HTML_STRING, responseValue);
                        }
                    }
                }
			}
			catch (Exception)
			{
				MessagingCenter.Send(this, Consts.N_GET_HOUSES_FAILED);
			}

			return null;
		}

        public void DoGetHbVersionFromAppStore()
        { 
            try
            {
                // The whole lookup runs in the async method below; its errors never reach this
                // catch.
                _ = this.DoGetHbVersionResponseStringFromAppStore();
            }
            catch (Exception)
            { 
            }
        }

        private async Task<string> DoGetHbVersionResponseStringFromAppStore()
        {
            try
            {
                var client = new System.Net.Http.HttpClient();
                string url = "https://itunes.apple.com/lookup?bundleId=com.jalmevia.hb";
                var response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    // Takes results[0].version from the lookup reply. An empty version sends the
                    // failed message; a reply with no results or no version throws, and the catch
                    // sends the failed message too.
                    JsonValue json = JsonValue.Parse(response.Content.ReadAsStringAsync().Result)["results"][0]["version"];
                    string version = (string)json;
                    if (version == "")
                    {
                        MessagingCenter.Send(this, Consts.N_GET_HB_VERSION_FROM_APP_STORE_FAILED);
                    }
                    else
                    {
                        MessagingCenter.Send(this, Consts.N_GET_HB_VERSION_FROM_APP_STORE_OK, version);
                    }
                }
                else
                {
                    MessagingCenter.Send(this, Consts.N_GET_HB_VERSION_FROM_APP_STORE_FAILED);
                }
            }
            catch (Exception)
            {
                MessagingCenter.Send(this, Consts.N_GET_HB_VERSION_FROM_APP_STORE_FAILED);
            }

            return null;
        }
        
        public void DoGetHbVersionFromGooglePlayStore(string app_id)
        { 
            try
            {
                _ = this.DoGetHbVersionResponseStringFromGooglePlayStore(app_id);
            }
            catch (Exception)
            { 
            }
		}

		/// <summary>
		/// Asks getAppVer/ under BASE_URL_STRING for the store version of app_id. Status 1 sends
		/// store_ver as a string; anything else, including an exception, sends the failed message.
		/// </summary>
		private async Task<string> DoGetHbVersionResponseStringFromGooglePlayStore(string app_id)
		{
			try
            {
                string url = Consts.BASE_URL_STRING + "getAppVer/";

                var jsonObject = new JsonObject
                {
                    { "app_id", app_id }
                };
                var content = new StringContent(jsonObject.ToString(), Encoding.UTF8, "application/json");
                var response = await new HttpClient().PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    JsonValue json = JsonValue.Parse(response.Content.ReadAsStringAsync().Result);
                    if (json["status"].ToString() == "1")
                    {
                        JsonValue version = json["store_ver"];
                        MessagingCenter.Send(this, Consts.N_GET_HB_VERSION_FROM_GOOGLE_PLAY_STORE_OK, (string)version);
                    }
                    else
                    {
                        MessagingCenter.Send(this, Consts.N_GET_HB_VERSION_FROM_GOOGLE_PLAY_STORE_FAILED);
                    }
                }
                else
                {
                    MessagingCenter.Send(this, Consts.N_GET_HB_VERSION_FROM_GOOGLE_PLAY_STORE_FAILED);
                }
            }
            catch (Exception)
            {
                MessagingCenter.Send(this, Consts.N_GET_HB_VERSION_FROM_GOOGLE_PLAY_STORE_FAILED);
            }

            return null;
        }
        
    }
}
