// Stand-in for the Unity engine (its frame loop, Time, Input, Debug, Application): the host calls Engine.Frame for each frame of 1/60 s, sets Input for one frame and loads levels through Engine.sceneLoader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float frameTime = 1f / 60;
		public static Action<int> sceneLoader;		//builds the objects of a level
		
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Call> invokes = new List<Call>();
		internal static List<Routine> coroutines = new List<Routine>();
		private static int? levelToLoad;
		private static int frameCount;
		
		internal class Call { public MonoBehaviour owner; public MethodInfo method; public double due; }
		internal class Routine { public MonoBehaviour owner; public IEnumerator routine; public double due; public int frame; public bool done; }
		
		public static bool invokePending { get { return invokes.Count > 0; } }
		
		//drop the old scene's objects and hand the level to the scene loader
		public static void Load (int _level)
		{
			foreach (GameObject _object in objects.ToArray()) _object.Destroy();
			objects.Clear();
			invokes.Clear();
			coroutines.Clear();
			levelToLoad = null;
			Application.loadedLevel = _level;
			if (sceneLoader != null) sceneLoader(_level);
		}
		
		internal static void LoadAtFrameEnd (int _level)
		{
			levelToLoad = _level;
		}
		
		public static void Frame ()
		{
			frameCount++;
			// Each frame is a fixed 1/60 s scaled by timeScale, unlike Unity, where deltaTime
			// follows the real length of each frame.
			Time.deltaTime = frameTime * Time.timeScale;
			Time.gameTime += Time.deltaTime;
			
			List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
			foreach (GameObject _object in objects.ToArray())
				if (_object.activeInHierarchy)
					foreach (Component _component in _object.components)
						if (_component is MonoBehaviour && (_component as MonoBehaviour).enabled) _behaviours.Add(_component as MonoBehaviour);
			
			foreach (MonoBehaviour _behaviour in _behaviours)
				if (!_behaviour.started)
				{
					_behaviour.started = true;
					IEnumerator _routine = Run(_behaviour, "Start") as IEnumerator;
					if (_routine != null) _behaviour.StartCoroutine(_routine);
				}
			// FixedUpdate runs once per frame and not at all at timeScale 0, unlike Unity, which
			// runs it on its own fixed timestep, zero or more times per frame.
			if (Time.timeScale > 0) foreach (MonoBehaviour _behaviour in _behaviours) if (_behaviour) Run(_behaviour, "FixedUpdate");
			foreach (MonoBehaviour _behaviour in _behaviours) if (_behaviour) Run(_behaviour, "Update");
			
			foreach (Routine _coroutine in coroutines.ToArray())
				if (!_coroutine.done && _coroutine.frame < frameCount && _coroutine.due <= Time.gameTime + 1e-6) Step(_coroutine);
			coroutines.RemoveAll(c => c.done);
			
			foreach (Call _call in invokes.FindAll(c => c.due <= Time.gameTime + 1e-6))
			{
				invokes.Remove(_call);
				if (_call.owner) Catch(delegate { _call.method.Invoke(_call.owner, null); });
			}
			
			Input.Clear();
			if (levelToLoad.HasValue) Load(levelToLoad.Value);
		}
		
		//advance a coroutine to its next yield: null waits a frame, WaitForSeconds that much game time
		internal static void Step (Routine _coroutine)
		{
			bool _going = false;
			if (_coroutine.owner) Catch(delegate { _going = _coroutine.routine.MoveNext(); });
			if (!_going) { _coroutine.done = true; return; }
			// Any yield other than WaitForSeconds waits just one frame, unlike Unity, where
			// yielding an IEnumerator first runs it as a nested coroutine.
			WaitForSeconds _wait = _coroutine.routine.Current as WaitForSeconds;
			_coroutine.frame = frameCount;
			_coroutine.due = _wait == null ? 0 : Time.gameTime + _wait.seconds;
		}
		
		internal static MethodInfo Method (Type _type, string _name)
		{
			return _type.GetMethod(_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
		}
		
		private static object Run (MonoBehaviour _behaviour, string _name)
		{
			MethodInfo _method = Method(_behaviour.GetType(), _name);
			object _result = null;
			if (_method != null) Catch(delegate { _result = _method.Invoke(_behaviour, null); });
			return _result;
		}
		
		//an exception is logged and the frame goes on, as in Unity
		private static void Catch (Action _action)
		{
			try { _action(); }
			catch (Exception _exception)
			{
				Debug.LogError((_exception is TargetInvocationException ? _exception.InnerException : _exception).ToString());
			}
		}
	}
	
	public class WaitForSeconds
	{
		internal float seconds;
		
		public WaitForSeconds (float _seconds) { seconds = _seconds; }
	}
	
	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime;
		internal static double gameTime;
	}
	
	public enum KeyCode { Return = 13, Escape = 27 }
	
	//set by the host for one frame
	public static class Input
	{
		public static Vector3 mousePosition;
		private static HashSet<int> mouseButtonsUp = new HashSet<int>();
		private static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		
		public static bool GetMouseButtonUp (int _button) { return mouseButtonsUp.Contains(_button); }
		public static bool GetKeyDown (KeyCode _key) { return keys.Contains(_key); }
		/// <summary>
		/// One Press makes GetKeyDown and GetKeyUp both true in the same frame, unlike Unity, which
		/// reports a key's down and up in separate frames.
		/// </summary>
		public static bool GetKeyUp (KeyCode _key) { return keys.Contains(_key); }
		
		public static void Click (int _button, Vector2 _position) { mouseButtonsUp.Add(_button); mousePosition = _position; }
		public static void Press (KeyCode _key) { keys.Add(_key); }
		
		internal static void Clear () { mouseButtonsUp.Clear(); keys.Clear(); }
	}
	
	public static class Debug
	{
		public static void LogWarning (object _message) { Console.WriteLine("Warning: " + _message); }
		public static void LogError (object _message) { Console.WriteLine("Error: " + _message); }
	}
	
	public static class Application
	{
		public static int loadedLevel;
		
		public static void LoadLevel (int _level) { Engine.LoadAtFrameEnd(_level); }
	}
	
	public class ExecuteInEditMode : Attribute { }
	
	public class RequireComponent : Attribute
	{
		public RequireComponent (Type _type) { }
	}
	
	public class Sprite : Object { }
	
	public class AudioClip : Object { }
	
	//stands in for the sound device: playing prints one line naming the clip
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		
		public void Play ()
		{
			if (enabled && clip) Console.WriteLine("audio: " + clip.name + (loop ? " (loop)" : ""));
		}
		
		public void PlayOneShot (AudioClip _clip)
		{
			if (enabled && _clip) Console.WriteLine("audio: " + _clip.name);
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}
	
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}
	
	public class Button : Behaviour { }
	
	public class Toggle : Behaviour
	{
		public bool isOn = true;
	}
	
	public class Outline : Behaviour
	{
		public Color effectColor;
	}
}

namespace Boo.Lang
{
	public interface ICallable
	{
		object Call (object[] args);
	}
}
