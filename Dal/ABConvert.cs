using System;
using System.Collections.Generic;

namespace Dal;

public static class ABConvert
{
    private static readonly ulong Const_Bv;
    private static readonly ulong ADD_N;
    /// <summary>
    /// Filled by the static constructor with each table character's position, giving the base-58
    /// digit value of a character.
    /// </summary>
    private static readonly Dictionary<char, ushort> jsTable;
    /// <summary>
    /// Digit i is stored at this string position; ToBVString shifts each position down by 2, so
    /// ToAVNumber expects two leading characters ahead of the ten digits.
    /// </summary>
    private static readonly ushort[] index_bv;
    private static readonly string _bvTable;

    static ABConvert()
    {
        _bvTable = "fZodR9XQDSUm21yCkr6zBqiveYah8bt4xsWpHnJE7jL5VG3guMTKNPAwcF";
        Const_Bv = 177451812;
        ADD_N = 100618342136696320;
        index_bv = new ushort[] { 11, 10, 3, 8, 4, 6, 2, 9, 5, 7 };
        jsTable = new Dictionary<char, ushort>();
        for (ushort i = 0; i < _bvTable.Length; i++)
        {
            jsTable.Add(_bvTable[i], i);
        }
    }

    private static string AVFormat => ResourceProvider.Messages.Lookup(120);
    private static string BVFormat => ResourceProvider.Messages.Lookup(134);

    public static string BVTable => _bvTable;
    //BV转AV
    public static string ToAVString(string bv) => string.Format(AVFormat, ToAVNumber(bv));
    public static ulong ToAVNumber(string bv)
    {
        ulong av = 0;
        for (ushort i = 0; i < 10; i++)
        {
            // Digit i carries weight 58^i, for example 3364 when i is 2; a character missing from
            // the table throws KeyNotFoundException.
            av += jsTable[bv[index_bv[i]]] * Pow(58, i);
        }
        // Reverses ToBVString's steps in opposite order: remove the offset first, then undo the
        // XOR.
        return (av - ADD_N) ^ Const_Bv;
    }
    //AV转BV
    public static string ToBVString(string av) => ToBVString(ulong.Parse(av));
    public static string ToBVString(ulong av)
    {
        char[] bv;
        av = (av ^ Const_Bv) + ADD_N;
        bv = new char[10];
        for (ushort i = 0; i < 10; i++)
        {
            // Dividing by 58^i and taking the remainder gives digit i.
            bv[index_bv[i] - 2] = _bvTable[Convert.ToInt32(av / Pow(58, i) % 58)];
        }
        return string.Concat(BVFormat,new string(bv));
    }

    /// <summary>
    /// Repeated multiplication; an exponent of 0 returns 1.
    /// </summary>
    private static ulong Pow(ulong value, ulong exponent)
    {
        ulong result = 1;
        for (uint i = 0; i < exponent; i++)
        {
            result *= value;
        }
        return result;
    }
}
