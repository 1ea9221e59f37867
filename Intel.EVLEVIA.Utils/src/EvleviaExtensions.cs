/*
 * Extension helpers that compare two RSA public keys by their exponent and modulus bytes, and test
 * whether one string list shares any or all of its items with another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace Intel.EVLEVIA.Utils
{
    public static class EvleviaExtensions
    {
        public static bool IsKeyEqual(this RSAParameters firstPair, RSAParameters secondPair)
        {
            try
            {
                // Both arrays are compared byte by byte, so the keys match only when both arrays
                // are identical. A null exponent or modulus makes SequenceEqual throw, and the
                // catch turns that into false.
                return firstPair.Exponent.SequenceEqual(secondPair.Exponent) && firstPair.Modulus.SequenceEqual(secondPair.Modulus);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool ContainsAny(this List<string> firstList, List<string> secondList)
        {
            foreach (var item in secondList)
            {
                if(firstList.Contains(item))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool ContainsAll(this List<string> firstList, List<string> secondList)
        {
            if (firstList != null)
            {
                // Except yields the distinct items of firstList that are absent from secondList,
                // so an empty result means every item of firstList is in secondList. For example,
                // {a,b} against {a,b,c} gives true, while {a,d} gives false. A null firstList
                // gives false.
                var diff = firstList.Except(secondList);
                if (diff==null || diff.Count() < 1)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
