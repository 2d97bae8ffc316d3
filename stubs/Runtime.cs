// Stand-in for the UnityScript and Boo runtimes that the converted scripts call: UnityBuiltins.parseInt/
// parseFloat (invariant culture), Extensions.get_length, the Boo generator base classes that the
// converted coroutine state machines extend, and RuntimeServices.UnboxInt32. Also one empty placeholder
// type each for the SmoothMoves, Rewired and InControl plug-ins and for Unity's UnityEngine.UI, which the
// scripts name only in `using` lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static int parseInt(string s) => int.Parse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
		public static double parseFloat(string s) => double.Parse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	public static class Extensions
	{
		public static int get_length(Array a) => a.Length;
	}
}

namespace Boo.Lang
{
	[Serializable]
	public abstract class GenericGenerator<T> : IEnumerable<T>
	{
		public abstract IEnumerator<T> GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	// A state machine: MoveNext switches on _state; Yield moves to a state and yields a value.
	[Serializable]
	public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
	{
		protected int _state;
		protected T _current;
		public T Current => _current;
		object IEnumerator.Current => _current;
		public abstract bool MoveNext();
		public void Reset() => throw new NotSupportedException();
		public void Dispose() { }
		protected bool Yield(int state, T value) { _state = state; _current = value; return true; }
		protected bool YieldDefault(int state) { _state = state; _current = default(T); return true; }
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static int UnboxInt32(object o) => Convert.ToInt32(o, CultureInfo.InvariantCulture);
	}
}

// Placeholders for third-party plug-ins that the scripts name only in `using` lines.
namespace SmoothMoves { public class BoneAnimation { } }
namespace Rewired { public class Player { } }
namespace InControl { public class InputDevice { } }
namespace UnityEngine.UI { public class Text { } }
