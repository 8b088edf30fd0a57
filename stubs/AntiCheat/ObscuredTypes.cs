// Stand-in for the Anti-Cheat Toolkit's obscured types (CodeStage.AntiCheat.ObscuredTypes): each holds
// its plain value, with the conversions, comparisons and formatting the game uses.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>
	{
		readonly int m_Value;

		ObscuredInt(int value) { m_Value = value; }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.m_Value; }

		public bool Equals(ObscuredInt other) { return m_Value == other.m_Value; }
		public override bool Equals(object obj) { return obj is ObscuredInt o && Equals(o); }
		public override int GetHashCode() { return m_Value.GetHashCode(); }
		public override string ToString() { return m_Value.ToString(); }
		public string ToString(string format) { return m_Value.ToString(format); }
	}

	[Serializable]
	public struct ObscuredUInt : IEquatable<ObscuredUInt>
	{
		readonly uint m_Value;

		ObscuredUInt(uint value) { m_Value = value; }

		/// <summary>
		/// Only the conversion from uint is defined here, whereas the toolkit's ObscuredUInt also
		/// converts implicitly back to uint.
		/// </summary>
		public static implicit operator ObscuredUInt(uint value) { return new ObscuredUInt(value); }

		public bool Equals(ObscuredUInt other) { return m_Value == other.m_Value; }
		public override bool Equals(object obj) { return obj is ObscuredUInt o && Equals(o); }
		public override int GetHashCode() { return m_Value.GetHashCode(); }
		public override string ToString() { return m_Value.ToString(); }
	}

	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>
	{
		readonly float m_Value;

		ObscuredFloat(float value) { m_Value = value; }

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value.m_Value; }

		/// <summary>The plain value (read by GameplayMgr).</summary>
		public float InterpretableValue { get { return m_Value; } }

		public bool Equals(ObscuredFloat other) { return m_Value.Equals(other.m_Value); }
		public override bool Equals(object obj) { return obj is ObscuredFloat o && Equals(o); }
		public override int GetHashCode() { return m_Value.GetHashCode(); }
		public override string ToString() { return m_Value.ToString(); }
	}

	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		readonly bool m_Value;

		ObscuredBool(bool value) { m_Value = value; }

		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
		public static implicit operator bool(ObscuredBool value) { return value.m_Value; }

		public bool Equals(ObscuredBool other) { return m_Value == other.m_Value; }
		public override bool Equals(object obj) { return obj is ObscuredBool o && Equals(o); }
		public override int GetHashCode() { return m_Value.GetHashCode(); }
		public override string ToString() { return m_Value.ToString(); }
	}

	[Serializable]
	public sealed class ObscuredString : IEquatable<ObscuredString>
	{
		readonly string m_Value;

		ObscuredString(string value) { m_Value = value; }

		public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
		public static implicit operator string(ObscuredString value) { return (object)value == null ? null : value.m_Value; }

		public static bool operator ==(ObscuredString a, ObscuredString b) { return (string)a == (string)b; }
		public static bool operator !=(ObscuredString a, ObscuredString b) { return (string)a != (string)b; }

		public bool Equals(ObscuredString other) { return (object)other != null && m_Value == other.m_Value; }
		public override bool Equals(object obj) { return Equals(obj as ObscuredString); }
		public override int GetHashCode() { return m_Value.GetHashCode(); }
		public override string ToString() { return m_Value; }
	}
}
