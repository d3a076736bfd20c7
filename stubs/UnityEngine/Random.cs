// Stand-in for the Unity engine's Random (UnityEngine): a seeded xorshift128 generator.
using System;

namespace UnityEngine
{
	public static class Random
	{
		[Serializable]
		public struct State
		{
			[SerializeField] internal uint s0;
			[SerializeField] internal uint s1;
			[SerializeField] internal uint s2;
			[SerializeField] internal uint s3;
		}

		static State s_State;
		static int s_Seed;

		static Random() { InitState(Environment.TickCount); }

		public static void InitState(int seed)
		{
			s_Seed = seed;
			uint s = (uint)seed;
			s_State.s0 = s;
			s_State.s1 = s = s * 1812433253u + 1u;
			s_State.s2 = s = s * 1812433253u + 1u;
			s_State.s3 = s * 1812433253u + 1u;
			if ((s_State.s0 | s_State.s1 | s_State.s2 | s_State.s3) == 0)
				s_State.s0 = 1;
		}

		public static State state { get { return s_State; } set { s_State = value; } }

		public static int seed { get { return s_Seed; } set { InitState(value); } }

		static uint Next()
		{
			uint t = s_State.s0 ^ (s_State.s0 << 11);
			s_State.s0 = s_State.s1;
			s_State.s1 = s_State.s2;
			s_State.s2 = s_State.s3;
			s_State.s3 = s_State.s3 ^ (s_State.s3 >> 19) ^ t ^ (t >> 8);
			return s_State.s3;
		}

		// In [0, 1], both ends included.
		public static float value { get { return (Next() & 0x7FFFFF) / 8388607f; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max)
		{
			if (max <= min)
				return min;
			ulong span = (ulong)((long)max - min);
			return (int)(min + (long)(Next() % span));
		}
	}
}
