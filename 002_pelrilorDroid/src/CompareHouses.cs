using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace pelrilor.Droid
{
    /// <summary>
    /// Sort orders of the compare list (ASCompareActivity sort menu, options 1 to 8).
    /// </summary>
    public static class CompareHouses
    {
        // The number in a field such as "850萬元", "30.5坪" or "12年"; 0 when there is none.
        public static double Value(string text)
        {
            Match match = Regex.Match(text ?? "", @"-?\d+(\.\d+)?");
            return match.Success ? double.Parse(match.Value, CultureInfo.InvariantCulture) : 0;
        }

        // Price cut as the compare table shows it: (prePrice - totalPrice) / prePrice, and none
        // when a price is no number (e.g. "面議").
        public static double Discount(ASHbHouse house)
        {
            double prePrice = Value(house.prePrice);
            return prePrice > 0 && Regex.IsMatch(house.totalPrice ?? "", @"\d") ? (prePrice - Value(house.totalPrice)) / prePrice : 0;
        }
    }

    public class ComparePriceDecending : IComparer<ASHbHouse>
    {
        public int Compare(ASHbHouse x, ASHbHouse y)
        {
            return CompareHouses.Value(y.totalPrice).CompareTo(CompareHouses.Value(x.totalPrice));
        }
    }

    public class ComparePrice : IComparer<ASHbHouse>
    {
        public int Compare(ASHbHouse x, ASHbHouse y)
        {
            return CompareHouses.Value(x.totalPrice).CompareTo(CompareHouses.Value(y.totalPrice));
        }
    }

    public class CompareFloorSpaceDecending : IComparer<ASHbHouse>
    {
        public int Compare(ASHbHouse x, ASHbHouse y)
        {
            return CompareHouses.Value(y.floorSpace).CompareTo(CompareHouses.Value(x.floorSpace));
        }
    }

    public class CompareFloorSpace : IComparer<ASHbHouse>
    {
        public int Compare(ASHbHouse x, ASHbHouse y)
        {
            return CompareHouses.Value(x.floorSpace).CompareTo(CompareHouses.Value(y.floorSpace));
        }
    }

    public class CompareHouseAgeDecending : IComparer<ASHbHouse>
    {
        public int Compare(ASHbHouse x, ASHbHouse y)
        {
            return CompareHouses.Value(y.houseAge).CompareTo(CompareHouses.Value(x.houseAge));
        }
    }

    public class CompareHouseAge : IComparer<ASHbHouse>
    {
        public int Compare(ASHbHouse x, ASHbHouse y)
        {
            return CompareHouses.Value(x.houseAge).CompareTo(CompareHouses.Value(y.houseAge));
        }
    }

    // Largest price cut first.
    public class CompareDiscount : IComparer<ASHbHouse>
    {
        public int Compare(ASHbHouse x, ASHbHouse y)
        {
            return CompareHouses.Discount(y).CompareTo(CompareHouses.Discount(x));
        }
    }

    // Newest listing first.
    public class CompareUpdateTime : IComparer<ASHbHouse>
    {
        public int Compare(ASHbHouse x, ASHbHouse y)
        {
            return y.UpdateTime2Int().CompareTo(x.UpdateTime2Int());
        }
    }
}
