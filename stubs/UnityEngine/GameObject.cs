// A plain stand-in for the Unity engine: objects, their components and the messages sent to scripts.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class SerializeField : Attribute
	{
	}

	public class RequireComponent : Attribute
	{
		public readonly Type requiredType;

		public RequireComponent(Type requiredType)
		{
			this.requiredType = requiredType;
		}
	}

	/// <summary>
	/// Holds its components; a Transform is added on creation.
	/// </summary>
	public class GameObject
	{
		private readonly List<Component> components = new List<Component>();
		public string name;

		public GameObject(string name)
		{
			this.name = name;
			Add(new Transform());
		}

		public bool activeSelf { get; private set; } = true;

		public Transform transform { get; private set; }

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T GetComponent<T>() where T : class
		{
			return components.Find(c => c is T) as T;
		}

		/// <summary>
		/// Adds the component, and first each component its RequireComponent names that is missing.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			foreach (RequireComponent required in typeof(T).GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!components.Exists(c => required.requiredType.IsInstanceOfType(c)))
				{
					Add((Component)Activator.CreateInstance(required.requiredType));
				}
			}
			return (T)Add(new T());
		}

		private Component Add(Component component)
		{
			component.gameObject = this;
			if (component is Transform t)
			{
				transform = t;
			}
			components.Add(component);
			return component;
		}

		/// <summary>
		/// A copy of the object with a copy of each of its components.
		/// </summary>
		public static GameObject Instantiate(GameObject original)
		{
			GameObject copy = new GameObject(original.name) { activeSelf = original.activeSelf };
			copy.components.Clear();
			foreach (Component component in original.components)
			{
				copy.Add(component.Copy());
			}
			return copy;
		}

		/// <summary>
		/// Calls the method of that name, whatever its access, on each component that has one.
		/// </summary>
		public void SendMessage(string methodName)
		{
			foreach (Component component in components.ToArray())
			{
				MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
				method?.Invoke(component, null);
			}
		}
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}

		internal Component Copy()
		{
			return (Component)MemberwiseClone();
		}
	}

	public class MonoBehaviour : Component
	{
	}

	/// <summary>
	/// Position, scale and rotation; with no parents, local and world rotation are the same.
	/// </summary>
	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;

		public Vector3 localEulerAngles
		{
			get { return eulerAngles; }
			set { eulerAngles = value; }
		}
	}

	public class RectTransform : Transform
	{
	}
}
