/*
 * Builds MonoBehaviour components from tree data. The TreeItem's id names the component type, and
 * each of its non-attribute children names a public field or property to set from that child's
 * value. Values are written through reflection, and the member's type code picks the Value
 * accessor: Bool, String, Float or Int for the primitive kinds, and the generic GetValue for
 * anything else.
 */
using UnityEngine;
using System;
using System.Reflection;


namespace TorroNor
{
	public class TreeItemToMono : TreeItem
	{
		public static void createMonoBehaviorOnObjectFromTreeItem(GameObject objectToAddScriptTo, TreeItem scriptInfo)
		{
			createMonoBehaviorOnObjectFromTreeItem(objectToAddScriptTo, scriptInfo, false);
		}


		public static void createMonoBehaviorOnObjectFromTreeItem(GameObject objectToAddScriptTo, TreeItem scriptInfo, bool ifAlreadyExistsDoDuplicate)
		{
			// Unless a duplicate is requested, an existing component of that name is reused and
			// only its members are overwritten.
			Component behavior = ifAlreadyExistsDoDuplicate ? null : objectToAddScriptTo.GetComponent(scriptInfo.getId());

			if (behavior == null)
			{
				behavior = objectToAddScriptTo.AddComponent(scriptInfo.getId());
				// AddComponent by name gives null when no such script type exists, so nothing is
				// added and no members are set.
				if (behavior == null)
				{
					Debug.LogWarning ("MonoBehavior script [" + scriptInfo.getId() + "] does not exist in namespace.");
					return;
				}
			}

			foreach (TreeItem property in scriptInfo.items)
			{
				if (!property.isAttribute)
				{
					// A public field takes precedence, and a property is tried only when no field
					// of that name is found. Both lookups log when the member is missing.
					if (!setFieldOn(behavior, property, scriptInfo.getId()))
					{
						setPropertyOn(behavior, property, scriptInfo.getId());
					}				
				}
			}
		}

		private static bool setPropertyOn(Component script, TreeItem propertyInfoTreeItem, string scriptId)
		{
			// GetProperty and GetField with only a name find public instance or static members by
			// exact, case-sensitive name.
			PropertyInfo propertyInfo = script.GetType().GetProperty(propertyInfoTreeItem.getId());
			if (propertyInfo == null) 
			{
				Debug.Log ("Property [" + propertyInfoTreeItem.getId () + "] not found on MonoBehavior script [" + scriptId + "]");
				return false;
			}

			// The type is taken from the property's current value, so a property that holds null
			// throws a NullReferenceException here. Like the indexed case, it is caught as a
			// SystemException and logged, and the property is left unset.
			Type type = null;
			try
			{
				type = propertyInfo.GetValue(script,null).GetType();
			}
			catch(System.SystemException e)
			{
				Debug.Log (e.Message + ": Indexed properties are currently not supported.");
				return false;
			}
			switch(Type.GetTypeCode(type))
			{
			case TypeCode.Boolean:
				propertyInfo.SetValue(script, propertyInfoTreeItem.Value.Bool, null);
				Debug.Log ("Field [" + propertyInfoTreeItem.getId () + "] was set on MonoBehavior script [" + scriptId + "]");
				return true;
			case TypeCode.Char:
			case TypeCode.String:
				// For Char the string must be exactly one character long, or Convert.ChangeType
				// throws.
				propertyInfo.SetValue(script, Convert.ChangeType(propertyInfoTreeItem.Value.String, Type.GetTypeCode(type)), null);
				Debug.Log ("Field [" + propertyInfoTreeItem.getId () + "] was set on MonoBehavior script [" + scriptId + "]");
				return true;
			case TypeCode.Decimal:
			case TypeCode.Double:
			case TypeCode.Single:
				propertyInfo.SetValue(script, Convert.ChangeType(propertyInfoTreeItem.Value.Float, Type.GetTypeCode(type)), null);
				Debug.Log ("Field [" + propertyInfoTreeItem.getId () + "] was set on MonoBehavior script [" + scriptId + "]");
				return true;
			case TypeCode.Int16:
			case TypeCode.UInt16:
			case TypeCode.Int32:
			case TypeCode.UInt32:
			case TypeCode.Int64:
			case TypeCode.UInt64:
				// Value.Int is converted to the declared width. A number out of range, such as
				// 70000 for an Int16, makes Convert.ChangeType throw an OverflowException.
				propertyInfo.SetValue(script, Convert.ChangeType(propertyInfoTreeItem.Value.Int, Type.GetTypeCode(type)), null);
				Debug.Log ("Field [" + propertyInfoTreeItem.getId () + "] was set on MonoBehavior script [" + scriptId + "]");
				return true;
			default:
				// Any type code not listed above, including Byte, SByte, structs and classes, is
				// read with Value.GetValue built for that exact type.
				MethodInfo getValue = typeof(Value).GetMethod("GetValue").MakeGenericMethod(new System.Type[] {type} );
				propertyInfo.SetValue(script, getValue.Invoke(propertyInfoTreeItem.Value, null), null);
				Debug.Log ("Field [" + propertyInfoTreeItem.getId () + "] was set on MonoBehavior script [" + scriptId + "]");
				return true;
			}

		}

		private static bool setFieldOn(Component script, TreeItem fieldInfoTreeItem, string scriptId)
		{
			FieldInfo fieldInfo = script.GetType().GetField(fieldInfoTreeItem.getId());
			if (fieldInfo == null) 
			{
				Debug.Log ("Field [" + fieldInfoTreeItem.getId () + "] not found on MonoBehavior script [" + scriptId + "]");
				return false;
			}

			// The type comes from the field's declaration, so a field holding null is set too.
			Type type = fieldInfo.FieldType;
			switch(Type.GetTypeCode(type))
			{
			case TypeCode.Boolean:
				fieldInfo.SetValue(script, fieldInfoTreeItem.Value.Bool);
				Debug.Log ("Field [" + fieldInfoTreeItem.getId () + "] was set on MonoBehavior script [" + scriptId + "]");
				return true;
			case TypeCode.Char:
			case TypeCode.String:
				fieldInfo.SetValue(script, Convert.ChangeType(fieldInfoTreeItem.Value.String, Type.GetTypeCode(type)));
				Debug.Log ("Field [" + fieldInfoTreeItem.getId () + "] was set on MonoBehavior script [" + scriptId + "]");
				return true;
			case TypeCode.Decimal:
			case TypeCode.Double:
			case TypeCode.Single:
				fieldInfo.SetValue(script, Convert.ChangeType(fieldInfoTreeItem.Value.Float, Type.GetTypeCode(type)));
				Debug.Log ("Field [" + fieldInfoTreeItem.getId () + "] was set on MonoBehavior script [" + scriptId + "]");
				return true;
			case TypeCode.Int16:
			case TypeCode.UInt16:
			case TypeCode.Int32:
			case TypeCode.UInt32:
			case TypeCode.Int64:
			case TypeCode.UInt64:
				fieldInfo.SetValue(script, Convert.ChangeType(fieldInfoTreeItem.Value.Int, Type.GetTypeCode(type)));
				Debug.Log ("Field [" + fieldInfoTreeItem.getId () + "] was set on MonoBehavior script [" + scriptId + "]");
				return true;
			default:
				MethodInfo getValue = typeof(Value).GetMethod("GetValue").MakeGenericMethod(new System.Type[] {type} );
				fieldInfo.SetValue(script, getValue.Invoke(fieldInfoTreeItem.Value, null));
				Debug.Log ("Field [" + fieldInfoTreeItem.getId () + "] was set on MonoBehavior script [" + scriptId + "]");
				return true;
			}
		}
	}

}
