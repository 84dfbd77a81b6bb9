using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace TorroNor
{
	/// <summary>
	/// The value of a TreeItem: a string read as other types (invariant culture, an empty string
	/// giving the type's default) and a store of objects kept by type.
	/// </summary>
	public class Value
	{
		private string stringValue = "";
		private DTKeyedByTypeCollection<object> store = new DTKeyedByTypeCollection<object>();
		public bool isDirty;

		public string String
		{
			get { return stringValue; }
			set { stringValue = value; isDirty = true; }
		}

		public int Int
		{
			get { return stringValue.Length == 0 ? 0 : int.Parse(stringValue, CultureInfo.InvariantCulture); }
			set { String = value.ToString(CultureInfo.InvariantCulture); }
		}

		public float Float
		{
			get { return stringValue.Length == 0 ? 0f : float.Parse(stringValue, CultureInfo.InvariantCulture); }
			set { String = value.ToString(CultureInfo.InvariantCulture); }
		}

		public bool Bool
		{
			get { return stringValue.Length != 0 && bool.Parse(stringValue); }
			set { String = value.ToString(); }
		}

		/// <summary>"x,y,w,h"</summary>
		public Rect Rect
		{
			get { float[] f = floats(); return f == null ? new Rect() : new Rect(f[0], f[1], f[2], f[3]); }
			set { String = join(value.x, value.y, value.width, value.height); }
		}

		/// <summary>"x,y,z"</summary>
		public Vector3 Vector3
		{
			get { float[] f = floats(); return f == null ? new Vector3() : new Vector3(f[0], f[1], f[2]); }
		}

		/// <summary>"r,g,b,a"; "r,g,b" has alpha 1.</summary>
		public Color Colour
		{
			get { float[] f = floats(); return f == null ? new Color() : new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f); }
			set { String = join(value.r, value.g, value.b, value.a); }
		}

		/// <summary>The stored GameItem, else the scene item named by the string.</summary>
		public GameItem GameItem
		{
			get { GameItem item = GetValue<GameItem>(); return item != null ? item : GameItem.RetrieveInstance(stringValue); }
			set { SetValue<GameItem>(value); }
		}

		public GameObject GameObject { get { return GetValue<GameObject>(); } }
		public GUISkin GUISkin { get { return GetValue<GUISkin>(); } }
		public Material Material { get { return GetValue<Material>(); } }

		/// <summary>The TreeItems in the store (the facades registered on the FacadeManager).</summary>
		public IEnumerable<TreeItem> Items { get { return store.FindAll<TreeItem>(); } }

		public T GetValue<T>()
		{
			return store.Find<T>();
		}

		/// <summary>Replaces what the store holds of T; null only removes it.</summary>
		public void SetValue<T>(T value)
		{
			store.RemoveAll<T>();
			if (value != null)
			{
				store.Add(value);
			}
		}

		public void copyFieldsFrom(Value other)
		{
			stringValue = other.stringValue;
			isDirty = other.isDirty;
			store = new DTKeyedByTypeCollection<object>(other.store);
		}

		private float[] floats()
		{
			return stringValue.Length == 0 ? null : Array.ConvertAll(stringValue.Split(','), s => float.Parse(s, CultureInfo.InvariantCulture));
		}

		private static string join(params float[] values)
		{
			return string.Join(",", Array.ConvertAll(values, v => v.ToString(CultureInfo.InvariantCulture)));
		}
	}
}
