// Stand-in for the Unity engine (Vector2, Vector3, Rect, Color, Mathf, Random): not Unity's code, only what the game calls.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;
		
		public Vector2 (float _x, float _y) { x = _x; y = _y; }
		
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 one { get { return new Vector2(1, 1); } }
		
		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2(v.x, v.y); }
		
		public static float Distance (Vector2 a, Vector2 b)
		{
			return (float) System.Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
		}
		
		public static Vector2 Lerp (Vector2 a, Vector2 b, float t)
		{
			return a + (b - a) * Mathf.Clamp01(t);
		}
	}
	
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;
		
		public Vector3 (float _x, float _y, float _z) { x = _x; y = _y; z = _z; }
		
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
	}
	
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;
		
		public Rect (float _x, float _y, float _width, float _height) { x = _x; y = _y; width = _width; height = _height; }
		
		public Vector2 center { get { return new Vector2(x + width / 2, y + height / 2); } }
		
		public static Rect MinMaxRect (float _xMin, float _yMin, float _xMax, float _yMax)
		{
			return new Rect(_xMin, _yMin, _xMax - _xMin, _yMax - _yMin);
		}
		
		public bool Contains (Vector2 _point)
		{
			return _point.x >= x && _point.x < x + width && _point.y >= y && _point.y < y + height;
		}
	}
	
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;
		
		public Color (float _r, float _g, float _b, float _a = 1) { r = _r; g = _g; b = _b; a = _a; }
		
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
	}
	
	public static class Mathf
	{
		public static int Clamp (int _value, int _min, int _max) { return _value < _min ? _min : _value > _max ? _max : _value; }
		public static float Clamp01 (float _value) { return _value < 0 ? 0 : _value > 1 ? 1 : _value; }
		public static float Ceil (float _value) { return (float) System.Math.Ceiling(_value); }
	}
	
	public static class Random
	{
		private static System.Random generator = new System.Random();
		
		/// <summary>
		/// The seed drives System.Random, so the sequence differs from Unity's for the same seed.
		/// </summary>
		public static void InitState (int _seed) { generator = new System.Random(_seed); }
		
		//max excluded
		public static int Range (int _min, int _max) { return _max <= _min ? _min : generator.Next(_min, _max); }
		
		/// <summary>
		/// NextDouble stays below 1, so max is never returned, unlike Unity's float Range, which
		/// includes max.
		/// </summary>
		public static float Range (float _min, float _max) { return _min + (float) generator.NextDouble() * (_max - _min); }
	}
}
