using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using UnityEngine;

namespace TorroNor
{
	/// <summary>
	/// A node of the data tree: an id, a Value and ordered children reached by dotted paths.
	/// </summary>
	public class TreeItem
	{
		public enum CreationMode { Create, CreateIfNotExist, LEAVE }

		protected string id;
		private List<TreeItem> children = new List<TreeItem>();

		public TreeItem parent { get; private set; }
		public Value Value { get; } = new Value();
		public bool isAttribute;
		/// <summary>'H' keeps the item out of saved XML.</summary>
		public char saveRule;
		public bool doBubbleSort;
		/// <summary>Name of a parameterless method called once a frame (XML attribute "update").</summary>
		public string updateMethodName;

		public TreeItem()
		{
		}

		/// <summary>A copy of the children, so callers may add or remove children while looping.</summary>
		public TreeItem[] items { get { return children.ToArray(); } }

		public int numItems { get { return children.Count; } }

		public string getId()
		{
			return id;
		}

		public bool IdEquals(string otherId)
		{
			return id == otherId;
		}

		public static TreeItem createTreeItem(string id)
		{
			return createTreeItem(id, typeof(TreeItem));
		}

		/// <summary>Makes an item of the type with this full name, looked up in the loaded assemblies.</summary>
		public static TreeItem createTreeItem(string id, string typeName)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(typeName);
				if (type != null)
				{
					return createTreeItem(id, type);
				}
			}
			Debug.LogError("TreeItem type not found: " + typeName);
			return createTreeItem(id);
		}

		public static TreeItem createTreeItem(string id, Type type)
		{
			TreeItem item = (TreeItem)Activator.CreateInstance(type);
			item.id = id;
			return item;
		}

		/// <summary>Follows a dotted path; null when a step is missing.</summary>
		public TreeItem getItem(string path)
		{
			return findItem(path.Split('.'), null, null);
		}

		public TreeItem getItem(string path, CreationMode mode)
		{
			return getItem(path, mode, true, null);
		}

		public TreeItem getItem(string path, CreationMode mode, bool isPath)
		{
			return getItem(path, mode, isPath, null);
		}

		/// <summary>
		/// Missing steps are made; Create always makes the last step anew, of type typeName when
		/// given. With isPath false the whole string is one id.
		/// </summary>
		public TreeItem getItem(string path, CreationMode mode, bool isPath, string typeName)
		{
			return findItem(isPath ? path.Split('.') : new string[] { path }, mode, typeName);
		}

		private TreeItem findItem(string[] steps, CreationMode? mode, string typeName)
		{
			TreeItem item = this;
			for (int i = 0; i < steps.Length && item != null; i++)
			{
				bool last = i == steps.Length - 1;
				TreeItem child = last && mode == CreationMode.Create ? null : item.children.Find(c => c.IdEquals(steps[i]));
				if (child == null && mode != null)
				{
					child = item.addItem(last && typeName != null ? createTreeItem(steps[i], typeName) : createTreeItem(steps[i]));
				}
				item = child;
			}
			return item;
		}

		public TreeItem addItem(TreeItem item)
		{
			if (item.parent != null)
			{
				item.parent.children.Remove(item);
			}
			item.parent = this;
			children.Add(item);
			return item;
		}

		/// <summary>
		/// With merge, a child with the same id takes the item's value and, recursively, its
		/// children; otherwise the item is added.
		/// </summary>
		public TreeItem addItem(TreeItem item, bool merge)
		{
			TreeItem existing = merge ? children.Find(c => c.IdEquals(item.id)) : null;
			if (existing == null)
			{
				return addItem(item);
			}
			existing.Value.copyFieldsFrom(item.Value);
			foreach (TreeItem child in item.items)
			{
				existing.addItem(child, true);
			}
			return existing;
		}

		/// <summary>Puts the item in the place of the child with the same id, or adds it.</summary>
		public void overlayItem(TreeItem item)
		{
			int index = children.FindIndex(c => c.IdEquals(item.id));
			addItem(item);
			if (index >= 0)
			{
				children.RemoveAt(children.Count - 1);
				children[index].parent = null;
				children[index] = item;
			}
		}

		public void removeItem(TreeItem item)
		{
			if (children.Remove(item))
			{
				item.parent = null;
			}
		}

		public void removeItem(string childId)
		{
			removeItem(children.Find(c => c.IdEquals(childId)));
		}

		public void clearAllItems()
		{
			foreach (TreeItem child in children)
			{
				child.parent = null;
			}
			children.Clear();
		}

		/// <summary>This subtree as XML (value and type as attributes), leaving out saveRule 'H' items.</summary>
		public XmlDocument createSaveXML(string rootName)
		{
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(fillSaveXML(doc.CreateElement(rootName), false));
			return doc;
		}

		private XmlElement fillSaveXML(XmlElement element, bool withType)
		{
			// type goes first: XMLData drops the attributes read before it.
			if (withType && GetType() != typeof(TreeItem))
			{
				element.SetAttribute("type", GetType().FullName);
			}
			if (Value.String.Length > 0)
			{
				element.SetAttribute("value", Value.String);
			}
			if (updateMethodName != null)
			{
				element.SetAttribute("update", updateMethodName);
			}
			foreach (TreeItem child in children)
			{
				if (child.saveRule == 'H')
				{
					continue;
				}
				if (child.isAttribute)
				{
					element.SetAttribute(child.id, child.Value.String);
				}
				else
				{
					element.AppendChild(child.fillSaveXML(element.OwnerDocument.CreateElement(child.id), true));
				}
			}
			return element;
		}

		public virtual void init()
		{
			initChildren();
		}

		/// <summary>Inits each child and registers the update method a child names with the FacadeManager.</summary>
		protected void initChildren()
		{
			foreach (TreeItem child in items)
			{
				child.init();
				if (child.updateMethodName != null)
				{
					MethodInfo method = child.GetType().GetMethod(child.updateMethodName, Type.EmptyTypes);
					FacadeManager.Instance.updatePairs.Add(new UpdatePair(child, method));
				}
			}
		}

		public virtual void receiveEvent(TreeItem evt)
		{
		}

		/// <summary>Hands each action under events.&lt;path&gt; to the item its target path names.</summary>
		public void dispatchEvent(string path)
		{
			TreeItem evt = FacadeManager.Instance.getItem("events." + path);
			if (evt == null)
			{
				Debug.Log("Event not found: events." + path);
				return;
			}
			Debug.Log("Event: " + path);
			foreach (TreeItem action in evt.items)
			{
				string targetPath = action.getItem("target").Value.String;
				TreeItem target = FacadeManager.Instance.getItem(targetPath);
				if (target == null)
				{
					Debug.LogWarning("Event " + path + ": target not found " + targetPath);
					continue;
				}
				target.receiveEvent(action);
			}
		}

		/// <summary>Hands evt to this item and every item below it.</summary>
		public void dispatchEvent(TreeItem evt)
		{
			receiveEvent(evt);
			foreach (TreeItem child in items)
			{
				child.dispatchEvent(evt);
			}
		}
	}
}
