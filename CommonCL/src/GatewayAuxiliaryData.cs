/*
 * Splits a '#'-separated string into four-character tokens, each with the data that follows it.
 */
using System;
using System.Collections.Generic;

namespace CommonCL
{
    public class GatewayAuxiliaryData
    {
        public string Token { get; set; }

        public string Data { get; set; }

        //#Data
        //Input
        //string s = "#Tag1Value1#Tag2Value2"
        //
        //Output
        //[Tag] [ Value]
        //Tag1  Value1
        //Tag2  Value2
        //
        public static List<GatewayAuxiliaryData> FromString(string s)
        {
            List<GatewayAuxiliaryData> gwTagValues = new List<GatewayAuxiliaryData>();

            // Segments under 4 characters are dropped, including the empty one before a leading
            // '#', so "#ABCDxy#EF" gives one item, ABCD with xy. A null string throws.
            foreach (var s2 in s.Split('#'))
            {
                if (s2.Length >= 4)
                {
                    gwTagValues.Add(new GatewayAuxiliaryData() { Token = s2.Substring(0, 4), Data = s2.Length > 4 ? s2.Substring(4) : "" });
                }
            }

            return gwTagValues;
        }
    }
}
