/*
 * Holds a four-part version a.b.c.d as four bytes, as one int with the first part in the top byte,
 * and as a cached dotted string. Each entry point fills one form and derives the others: an int
 * goes through SetVersion, a string goes through SetString, and each part setter repacks the int
 * via WithPart and reformats the string via FmtVerStr. Ordering and the int conversions use only
 * the packed int.
 */
using System;
using System.Linq;

namespace Bus.Tools
{
  /// <summary>
  /// 4字节版本号系统
  /// </summary>
  public class XVersion : IComparable, IComparable<XVersion>
  {
    /// <summary>
    /// 版本数字
    /// </summary>
    private int _version;
    public int VersionNumber { get { return _version; } }

    private byte _part1;
    /// <summary>
    /// version的1/4 也就是第一段
    /// </summary>
    public byte Part1 { get { return _part1; } set { _part1 = value; WithPart(); FmtVerStr(); } }
    private byte _part2;
    public byte Part2 { get { return _part2; } set { _part2 = value; WithPart(); FmtVerStr(); } }
    private byte _part3;
    public byte Part3 { get { return _part3; } set { _part3 = value; WithPart(); FmtVerStr(); } }
    private byte _part4;
    public byte Part4 { get { return _part4; } set { _part4 = value; WithPart(); FmtVerStr(); } }

    /// <summary>
    /// 版本号字符串 a.b.c.d
    /// </summary>
    private string _verStr;

    public XVersion() { }
    public XVersion(int ver)
    {
      SetVersion(ver);
    }
    public XVersion(string verString)
    {
      SetString(verString);
    }

    /// <summary>
    /// 格式化版本字符串
    /// </summary>
    private void FmtVerStr()
    {
      _verStr = string.Format("{0}.{1}.{2}.{3}", _part1, _part2, _part3, _part4);
    }

    /// <summary>
    /// 设置字符串
    /// </summary>
    /// <param name="str"></param>
    private void SetString(string str)
    {
      // Each dot-separated piece must parse as 0–255, or byte.Parse throws; input with fewer than
      // four pieces resets everything to 0.0.0.0.
      var sary = str.Split('.');
      var bary = sary.Select(s => byte.Parse(s)).ToArray();
      if (bary.Length < 4)
      {
        _part1 = _part2 = _part3 = 0;
        _part4 = 0;
        _verStr = "0.0.0.0";
      }
      else
      {
        _part1 = bary[0];
        _part2 = bary[1];
        _part3 = bary[2];
        _part4 = bary[3];
        // The input is stored as given, so with more than four pieces ToString still shows the
        // extra ones while only the first four count.
        _verStr = str;
      }
      WithPart();
    }
    private void SetVersion(int ver)
    {
      _version = ver;
      _part1 = (byte)((_version & 0xff000000) >> 24);
      _part2 = (byte)((_version & 0x00ff0000) >> 16);
      _part3 = (byte)((_version & 0x0000ff00) >> 8);
      _part4 = (byte)(_version & 0x000000ff);
      FmtVerStr();
    }

    private void WithPart()
    {
      // A first part of 128 or more sets the sign bit, so such versions pack to negative ints and
      // sort below versions with lower first parts.
      _version = (_part1 << 24) | _part2 << 16 | _part3 << 8 | _part4;
    }

    public override string ToString()
    {
      return _verStr;
    }

    public int CompareTo(object obj)
    {
      return CompareTo(obj as XVersion);
    }

    public int CompareTo(XVersion other)
    {
      // A null, or in the object overload any non-XVersion, makes this instance compare as
      // smaller.
      if (other == null) return -1;
      return _version.CompareTo(other._version);
    }

    public static implicit operator int(XVersion xver)
    {
      return xver._version;
    }

    public static implicit operator XVersion(int ver)
    {
      return new XVersion(ver);
    }

    /// <summary>
    /// 将整型值转为版本字符串
    /// </summary>
    /// <param name="ver"></param>
    /// <returns></returns>
    public static string IntToVersionString(int ver)
    {
      return string.Format("{0}.{1}.{2}.{3}", (byte)((ver & 0xff000000) >> 24),
        (byte)((ver & 0x00ff0000) >> 16), (byte)((ver & 0x0000ff00) >> 8), (byte)(ver & 0x000000ff));
    }
  }
}
