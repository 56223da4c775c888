// Stand-in for the CodeStage Anti-Cheat Toolkit's obscured types and ObscuredPrefs: a small working
// replacement that keeps plain values (no obfuscation) with the conversions and operators the scripts use,
// and typed prefs kept in a file under Application.persistentDataPath, like PlayerPrefs.
using System;
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt : IFormattable, IComparable<ObscuredInt>, IEquatable<ObscuredInt>
	{
		/// <summary>
		/// The number is held as is. The toolkit's own type stores it encrypted with a key and can
		/// report a memory change to its cheating detector; nothing here hides or checks the value.
		/// </summary>
		readonly int value;
		ObscuredInt(int value) { this.value = value; }
		public static implicit operator ObscuredInt(int v) { return new ObscuredInt(v); }
		public static implicit operator int(ObscuredInt v) { return v.value; }
		public static ObscuredInt operator ++(ObscuredInt v) { return new ObscuredInt(v.value + 1); }
		public static ObscuredInt operator --(ObscuredInt v) { return new ObscuredInt(v.value - 1); }
		public bool Equals(ObscuredInt other) { return value == other.value; }
		public int CompareTo(ObscuredInt other) { return value.CompareTo(other.value); }
		public override bool Equals(object obj) { return obj is ObscuredInt o ? value == o.value : obj is int i && value == i; }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
		public string ToString(string format) { return value.ToString(format); }
		public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredLong : IFormattable, IComparable<ObscuredLong>, IEquatable<ObscuredLong>
	{
		readonly long value;
		ObscuredLong(long value) { this.value = value; }
		public static implicit operator ObscuredLong(long v) { return new ObscuredLong(v); }
		public static implicit operator long(ObscuredLong v) { return v.value; }
		public static ObscuredLong operator ++(ObscuredLong v) { return new ObscuredLong(v.value + 1); }
		public static ObscuredLong operator --(ObscuredLong v) { return new ObscuredLong(v.value - 1); }
		public bool Equals(ObscuredLong other) { return value == other.value; }
		public int CompareTo(ObscuredLong other) { return value.CompareTo(other.value); }
		public override bool Equals(object obj) { return obj is ObscuredLong o ? value == o.value : obj is long l && value == l; }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
		public string ToString(string format) { return value.ToString(format); }
		public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredFloat : IFormattable, IComparable<ObscuredFloat>, IEquatable<ObscuredFloat>
	{
		readonly float value;
		ObscuredFloat(float value) { this.value = value; }
		public static implicit operator ObscuredFloat(float v) { return new ObscuredFloat(v); }
		public static implicit operator float(ObscuredFloat v) { return v.value; }
		public static ObscuredFloat operator ++(ObscuredFloat v) { return new ObscuredFloat(v.value + 1); }
		public static ObscuredFloat operator --(ObscuredFloat v) { return new ObscuredFloat(v.value - 1); }
		public bool Equals(ObscuredFloat other) { return value.Equals(other.value); }
		public int CompareTo(ObscuredFloat other) { return value.CompareTo(other.value); }
		public override bool Equals(object obj) { return obj is ObscuredFloat o ? value.Equals(o.value) : obj is float f && value.Equals(f); }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
		public string ToString(string format) { return value.ToString(format); }
		public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		readonly bool value;
		ObscuredBool(bool value) { this.value = value; }
		public static implicit operator ObscuredBool(bool v) { return new ObscuredBool(v); }
		public static implicit operator bool(ObscuredBool v) { return v.value; }
		public bool Equals(ObscuredBool other) { return value == other.value; }
		public override bool Equals(object obj) { return obj is ObscuredBool o ? value == o.value : obj is bool b && value == b; }
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(); }
	}

	/// <summary>Typed prefs in their own file; a missing key gives 0, 0f, false or "".</summary>
	public static class ObscuredPrefs
	{
		static readonly PlayerPrefs.Store store = new PlayerPrefs.Store("obscuredprefs.txt");
		static readonly CultureInfo inv = CultureInfo.InvariantCulture;

		public static bool HasKey(string key) { return store.Has(key); }
		public static void DeleteKey(string key) { store.Delete(key); }
		public static void DeleteAll() { store.Clear(); }
		public static void Save() { PlayerPrefs.Flush(); }

		public static void SetInt(string key, int value) { store.Set(key, 'i', value.ToString(inv)); }
		public static void SetLong(string key, long value) { store.Set(key, 'l', value.ToString(inv)); }
		public static void SetFloat(string key, float value) { store.Set(key, 'f', value.ToString("R", inv)); }
		public static void SetBool(string key, bool value) { store.Set(key, 'b', value ? "1" : "0"); }
		public static void SetString(string key, string value) { store.Set(key, 's', value ?? ""); }
		public static void SetVector3(string key, Vector3 value)
		{
			store.Set(key, 'v', string.Join("|", value.x.ToString("R", inv), value.y.ToString("R", inv), value.z.ToString("R", inv)));
		}

		public static int GetInt(string key, int defaultValue = 0) { string v = store.Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, inv); }
		public static long GetLong(string key, long defaultValue = 0) { string v = store.Get(key, 'l'); return v == null ? defaultValue : long.Parse(v, inv); }
		public static float GetFloat(string key, float defaultValue = 0f) { string v = store.Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, inv); }
		public static bool GetBool(string key, bool defaultValue = false) { string v = store.Get(key, 'b'); return v == null ? defaultValue : v == "1"; }
		public static string GetString(string key, string defaultValue = "") { return store.Get(key, 's') ?? defaultValue; }
		public static Vector3 GetVector3(string key) { return GetVector3(key, Vector3.zero); }
		public static Vector3 GetVector3(string key, Vector3 defaultValue)
		{
			string v = store.Get(key, 'v');
			if (v == null) return defaultValue;
			string[] p = v.Split('|');
			return new Vector3(float.Parse(p[0], inv), float.Parse(p[1], inv), float.Parse(p[2], inv));
		}
	}
}
