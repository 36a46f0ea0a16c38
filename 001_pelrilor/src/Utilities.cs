/*
 * Holds the fixed option lists the search screens offer: counties with their districts, and the
 * lower and upper choices for price, floor space, room count and house age, plus use, building
 * type, road section and transaction period. Counties and districts live in two private parallel
 * arrays, looked up by county name. Every public getter hands out a fresh array, so a caller may
 * change what it gets without touching what the next caller receives.
 */
using System.Collections.Generic;

namespace pelrilor
{
	/// <summary>
	/// The option lists of the search screens. Lower lists start at ASCondition's default start,
	/// upper lists end with its "不拘".
	/// </summary>
	public static class Utilities
	{
		static readonly string[] mCounties = { "宜蘭縣", "基隆市", "台北市", "新北市", "桃園市", "新竹市", "新竹縣", "苗栗縣", "台中市", "南投縣", "彰化縣",
			"雲林縣", "嘉義市", "嘉義縣", "台南市", "高雄市", "屏東縣", "台東縣", "花蓮縣", "澎湖縣", "金門縣", "連江縣" };

		/// <summary>
		/// Entry i holds the districts of mCounties[i], separated by single spaces, so both arrays
		/// must keep the same order and length (22 each). A district name such as 中正區 appears under
		/// more than one county, so a district alone does not identify its county.
		/// </summary>
		static readonly string[] mRegions = {
			"宜蘭市 頭城鎮 礁溪鄉 壯圍鄉 員山鄉 羅東鎮 三星鄉 大同鄉 五結鄉 冬山鄉 蘇澳鎮 南澳鄉",
			"仁愛區 信義區 中正區 中山區 安樂區 暖暖區 七堵區",
			"中正區 大同區 中山區 松山區 大安區 萬華區 信義區 士林區 北投區 內湖區 南港區 文山區",
			"板橋區 三重區 中和區 永和區 新莊區 新店區 樹林區 鶯歌區 三峽區 淡水區 汐止區 瑞芳區 土城區 蘆洲區 五股區 泰山區 林口區 深坑區 石碇區 坪林區 三芝區 石門區 八里區 平溪區 雙溪區 貢寮區 金山區 萬里區 烏來區",
			"桃園區 中壢區 大溪區 楊梅區 蘆竹區 大園區 龜山區 八德區 龍潭區 平鎮區 新屋區 觀音區 復興區",
			"東區 北區 香山區",
			"竹北市 竹東鎮 新埔鎮 關西鎮 湖口鄉 新豐鄉 芎林鄉 橫山鄉 北埔鄉 寶山鄉 峨眉鄉 尖石鄉 五峰鄉",
			"苗栗市 苑裡鎮 通霄鎮 竹南鎮 頭份市 後龍鎮 卓蘭鎮 大湖鄉 公館鄉 銅鑼鄉 南庄鄉 頭屋鄉 三義鄉 西湖鄉 造橋鄉 三灣鄉 獅潭鄉 泰安鄉",
			"中區 東區 南區 西區 北區 西屯區 南屯區 北屯區 豐原區 東勢區 大甲區 清水區 沙鹿區 梧棲區 后里區 神岡區 潭子區 大雅區 新社區 石岡區 外埔區 大安區 烏日區 大肚區 龍井區 霧峰區 太平區 大里區 和平區",
			"南投市 埔里鎮 草屯鎮 竹山鎮 集集鎮 名間鄉 鹿谷鄉 中寮鄉 魚池鄉 國姓鄉 水里鄉 信義鄉 仁愛鄉",
			"彰化市 鹿港鎮 和美鎮 線西鄉 伸港鄉 福興鄉 秀水鄉 花壇鄉 芬園鄉 員林市 溪湖鎮 田中鎮 大村鄉 埔鹽鄉 埔心鄉 永靖鄉 社頭鄉 二水鄉 北斗鎮 二林鎮 田尾鄉 埤頭鄉 芳苑鄉 大城鄉 竹塘鄉 溪州鄉",
			"斗六市 斗南鎮 虎尾鎮 西螺鎮 土庫鎮 北港鎮 古坑鄉 大埤鄉 莿桐鄉 林內鄉 二崙鄉 崙背鄉 麥寮鄉 東勢鄉 褒忠鄉 台西鄉 元長鄉 四湖鄉 口湖鄉 水林鄉",
			"東區 西區",
			"太保市 朴子市 布袋鎮 大林鎮 民雄鄉 溪口鄉 新港鄉 六腳鄉 東石鄉 義竹鄉 鹿草鄉 水上鄉 中埔鄉 竹崎鄉 梅山鄉 番路鄉 大埔鄉 阿里山鄉",
			"中西區 東區 南區 北區 安平區 安南區 永康區 歸仁區 新化區 左鎮區 玉井區 楠西區 南化區 仁德區 關廟區 龍崎區 官田區 麻豆區 佳里區 西港區 七股區 將軍區 學甲區 北門區 新營區 後壁區 白河區 東山區 六甲區 下營區 柳營區 鹽水區 善化區 大內區 山上區 新市區 安定區",
			"新興區 前金區 苓雅區 鹽埕區 鼓山區 旗津區 前鎮區 三民區 楠梓區 小港區 左營區 仁武區 大社區 岡山區 路竹區 阿蓮區 田寮區 燕巢區 橋頭區 梓官區 彌陀區 永安區 湖內區 鳳山區 大寮區 林園區 鳥松區 大樹區 旗山區 美濃區 六龜區 內門區 杉林區 甲仙區 桃源區 那瑪夏區 茂林區 茄萣區",
			"屏東市 三地門鄉 霧台鄉 瑪家鄉 九如鄉 里港鄉 高樹鄉 鹽埔鄉 長治鄉 麟洛鄉 竹田鄉 內埔鄉 萬丹鄉 潮州鎮 泰武鄉 來義鄉 萬巒鄉 崁頂鄉 新埤鄉 南州鄉 林邊鄉 東港鎮 琉球鄉 佳冬鄉 新園鄉 枋寮鄉 枋山鄉 春日鄉 獅子鄉 車城鄉 牡丹鄉 恆春鎮 滿州鄉",
			"台東市 綠島鄉 蘭嶼鄉 延平鄉 卑南鄉 鹿野鄉 關山鎮 海端鄉 池上鄉 東河鄉 成功鎮 長濱鄉 太麻里鄉 金峰鄉 大武鄉 達仁鄉",
			"花蓮市 新城鄉 秀林鄉 吉安鄉 壽豐鄉 鳳林鎮 光復鄉 豐濱鄉 瑞穗鄉 萬榮鄉 玉里鎮 卓溪鄉 富里鄉",
			"馬公市 西嶼鄉 望安鄉 七美鄉 白沙鄉 湖西鄉",
			"金沙鎮 金湖鎮 金寧鄉 金城鎮 烈嶼鄉 烏坵鄉",
			"南竿鄉 北竿鄉 莒光鄉 東引鄉"
		};

		public static string[] GetCountyArray() { return (string[])mCounties.Clone (); }

		/// <summary>
		/// The districts of a county; empty for a name that is not a county.
		/// </summary>
		public static string[] GetRegionArray(string county)
		{
			// IndexOf gives -1 for any name missing from mCounties, null included, and that yields
			// the empty array. For example, 嘉義市 is at index 12, whose entry splits into 東區 and 西區.
			int index = System.Array.IndexOf (mCounties, county);
			return index < 0 ? new string[0] : mRegions [index].Split (' ');
		}

		public static string[] GetAreaCountTypeArray() { return new string[] { "坪", "公畝", "平方公尺", "公頃" }; }

		/// <summary>
		/// Index i of the lower list and index i of the upper list bound one bracket, for example 0
		/// to 100 or 3000 to 不拘. The last upper entry is the word 不拘, not a number, so code that
		/// parses these values must handle it separately.
		/// </summary>
		public static string[] GetPriceLowerArray() { return new string[] { "0", "100", "200", "300", "500", "800", "1000", "1500", "2000", "3000" }; }
		public static string[] GetPriceUpperArray() { return new string[] { "100", "200", "300", "500", "800", "1000", "1500", "2000", "3000", "不拘" }; }

		public static string[] GetSpaceLowerArray() { return new string[] { "0", "10", "20", "30", "40", "50", "60", "80", "100" }; }
		public static string[] GetSpaceUpperArray() { return new string[] { "10", "20", "30", "40", "50", "60", "80", "100", "不拘" }; }

		/// <summary>
		/// Here and for house age the lower and upper lists differ in length (five against six, six
		/// against seven), so an index chosen in one list cannot be reused in the other.
		/// </summary>
		public static string[] GetHouseLayoutLowerArray() { return new string[] { "1", "2", "3", "4", "5" }; }
		public static string[] GetHouseLayoutUpperArray() { return new string[] { "1", "2", "3", "4", "5", "不拘" }; }

		public static string[] GetHouseAgeLowerArray() { return new string[] { "0", "5", "10", "15", "20", "30" }; }
		public static string[] GetHouseAgeUpperArray() { return new string[] { "5", "10", "15", "20", "30", "40", "不拘" }; }

		public static string[] GetHouseFunctionArray() { return new string[] { "住宅", "辦公", "店面", "農舍", "廠房", "住商", "車位", "土地", "其他" }; }
		public static string[] GetHouseTypeArray() { return new string[] { "無電梯公寓", "電梯大樓", "透天", "別墅", "土地", "其他" }; }

		public static string[] GetRoadSection() { return new string[] { "無路段", "一段", "二段", "三段", "四段", "五段", "六段", "七段", "八段" }; }

		/// <summary>
		/// The first entry, 不拘, is the no-limit choice; the rest are month ranges.
		/// </summary>
		public static string[] GetTransRange() { return new string[] { "不拘", "1-3個月", "3-6個月", "6-12個月", "12-24個月" }; }
	}
}
