// Stand-in for CodeStage Anti-Cheat Toolkit: the obscured value types hold their value plainly, and ObscuredPrefs
// keeps its values in UnityEngine.PlayerPrefs.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Unlike the toolkit's ObscuredInt, this stub keeps no encrypted copy and does no cheat
	/// detection.
	/// </summary>
	public struct ObscuredInt
	{
		int _value;
		ObscuredInt(int value) { _value = value; }
		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value._value; }
		public static ObscuredInt operator ++(ObscuredInt v) { return v._value + 1; }
		public static ObscuredInt operator --(ObscuredInt v) { return v._value - 1; }
		public override string ToString() { return _value.ToString(); }
		public string ToString(string format) { return _value.ToString(format); }
	}

	public struct ObscuredFloat
	{
		float _value;
		ObscuredFloat(float value) { _value = value; }
		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value._value; }
		public override string ToString() { return _value.ToString(); }
	}

	public struct ObscuredBool
	{
		bool _value;
		ObscuredBool(bool value) { _value = value; }
		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
		public static implicit operator bool(ObscuredBool value) { return value._value; }
		public override string ToString() { return _value.ToString(); }
	}

	public sealed class ObscuredString
	{
		readonly string _value;
		ObscuredString(string value) { _value = value; }
		public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
		public static implicit operator string(ObscuredString value) { return value == null ? null : value._value; }
		public override bool Equals(object o) { return o is ObscuredString ? _value == ((ObscuredString)o)._value : _value.Equals(o); }
		public override int GetHashCode() { return _value.GetHashCode(); }
		public override string ToString() { return _value; }
	}

	public static class ObscuredPrefs
	{
		/// <summary>
		/// All of these write and read plain PlayerPrefs values, while the toolkit's ObscuredPrefs
		/// encrypts what it stores.
		/// </summary>
		public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
		public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
		public static float GetFloat(string key, float defaultValue = 0) { return PlayerPrefs.GetFloat(key, defaultValue); }
		public static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }
		public static string GetString(string key, string defaultValue = "") { return PlayerPrefs.GetString(key, defaultValue); }
		public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
		public static bool GetBool(string key, bool defaultValue = false) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0; }
		public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
	}
}
