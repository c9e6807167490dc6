// Stand-in for the Unity engine (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour): not Unity's code, only what the game calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;
		
		public static implicit operator bool (Object _object)
		{
			return _object != null && !_object.destroyed;
		}
		
		//copy the GameObject of _original with its children and components; returns the copy's counterpart of _original
		public static T Instantiate<T> (T _original) where T : Object
		{
			GameObject _source = _original as GameObject ?? (_original as Component).gameObject;
			// The copy keeps the original's name, unlike Unity, which appends (Clone).
			GameObject _copy = _source.Copy(null);
			if (_original is GameObject) return _copy as T;
			return _copy.components[_source.components.IndexOf(_original as Component)] as T;
		}
		
		public static void DestroyImmediate (Object _object)
		{
			GameObject _gameObject = _object as GameObject;
			// A destroyed component stays in its object's list, unlike Unity, which removes it.
			if (_gameObject == null) { _object.destroyed = true; return; }
			_gameObject.transform.SetParent(null);
			_gameObject.Destroy();
		}
	}
	
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		private bool active = true;
		
		public GameObject (string _name = "New Game Object")
		{
			name = _name;
			// Every object gets a RectTransform, unlike Unity, where a new GameObject has a plain
			// Transform.
			AddComponent<RectTransform>();		//each GameObject carries a RectTransform as its transform
			Engine.objects.Add(this);
		}
		
		public Transform transform { get { return (Transform) components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		
		public void SetActive (bool _value)
		{
			active = _value;
		}
		
		public T AddComponent<T> () where T : Component, new()
		{
			// No Awake or OnEnable is called here, unlike Unity, which calls Awake as the
			// component is added; Start comes in the next Engine.Frame.
			T _component = new T();
			_component.gameObject = this;
			components.Add(_component);
			return _component;
		}
		
		public T GetComponent<T> () where T : class
		{
			foreach (Component _component in components) if (_component is T) return _component as T;
			return null;
		}
		
		internal GameObject Copy (Transform _parent)
		{
			GameObject _copy = new GameObject(name);
			_copy.active = active;
			_copy.components.Clear();
			foreach (Component _component in components) _copy.components.Add(_component.CopyTo(_copy));
			_copy.transform.children = new List<Transform>();
			_copy.transform.parent = _parent;
			foreach (Transform _child in transform.children) _copy.transform.children.Add(_child.gameObject.Copy(_copy.transform).transform);
			return _copy;
		}
		
		internal void Destroy ()
		{
			destroyed = true;
			foreach (Component _component in components) _component.destroyed = true;
			foreach (Transform _child in transform.children) _child.gameObject.Destroy();
			Engine.objects.Remove(this);
		}
	}
	
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		
		public T GetComponent<T> () where T : class
		{
			return gameObject.GetComponent<T>();
		}
		
		//components of _type on itself first, then on its children in order
		public Component[] GetComponentsInChildren (Type _type)
		{
			List<Component> _found = new List<Component>();
			Collect(gameObject, _type, _found);
			return _found.ToArray();
		}
		
		private static void Collect (GameObject _object, Type _type, List<Component> _found)
		{
			foreach (Component _component in _object.components) if (_type.IsInstanceOfType(_component)) _found.Add(_component);
			foreach (Transform _child in _object.transform.children) Collect(_child.gameObject, _type, _found);
		}
		
		internal Component CopyTo (GameObject _owner)
		{
			Component _copy = (Component) MemberwiseClone();
			_copy.gameObject = _owner;
			return _copy;
		}
	}
	
	public class Behaviour : Component
	{
		public bool enabled = true;
	}
	
	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		
		//call the parameterless method _methodName after _delay seconds of game time
		public void Invoke (string _methodName, float _delay)
		{
			Engine.invokes.Add(new Engine.Call { owner = this, method = Engine.Method(GetType(), _methodName), due = Time.gameTime + _delay });
		}
		
		public void StartCoroutine (IEnumerator _routine)
		{
			Engine.Routine _coroutine = new Engine.Routine { owner = this, routine = _routine };
			Engine.coroutines.Add(_coroutine);
			Engine.Step(_coroutine);
		}
		
		public void StopAllCoroutines ()
		{
			foreach (Engine.Routine _coroutine in Engine.coroutines) if (_coroutine.owner == this) _coroutine.done = true;
			Engine.coroutines.RemoveAll(c => c.owner == this);
		}
	}
}
